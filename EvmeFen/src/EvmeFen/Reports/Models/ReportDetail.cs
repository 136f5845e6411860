/*
 * Acts as a bindable view model for one report entry in a report list, holding its labels,
 * date-range choices, panel visibility and toolbar state. Properties with backing fields raise a
 * change notification on every assignment, even when the value is unchanged, while auto-properties
 * and the public bool fields raise none. Callers therefore set those silent members first and then
 * call UpdatePropertyChanges, or UpdateSubDateChanges for the two sub-range collections, so
 * listeners re-read them. ReportFolder holds these objects and pushes toolbar state into them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Garmevo.Interface.App;
using System.Windows;
using System.Windows.Media.Imaging;
using System.ComponentModel;

namespace EvmeFen.Reports.Models
{
    /// <summary>
    /// Inherits RaisePropertyChanged from ViewModelBase; every call below passes the property name
    /// as a string literal, so a rename must update the string too or listeners stop hearing about
    /// that property.
    /// </summary>
    public class ReportDetail : ViewModelBase
    {
        private string primaryLabelText;
        private string fromText;
        private string toText;
        private string secondaryFromText;
        private string secondaryToText;
        private string asOfText;
        private int primaryDateSelectedIndex;
        private int secondaryDateSelectedIndex;
        private int primarySubDateSelectedIndex;
        private int secondarySubDateSelectedIndex;
        private int selectedSecondaryIndexOffSet;
        /// <summary>
        /// The four DateTime fields start at DateTime.MinValue until a caller assigns a custom
        /// date.
        /// </summary>
        private DateTime fromCustomDateValue;
        private DateTime toCustomDateValue;
        private DateTime secondaryFromCustomDateValue;
        private DateTime secondaryToCustomDateValue;
        /// <summary>
        /// Visibility fields default to Visibility.Visible, the enum's zero value, which is why the
        /// constructor collapses most of them.
        /// </summary>
        private Visibility showPrimarySubDateRange;
        private Visibility showCompareSubDateRange;
        private Visibility showFromDatePanel;
        private Visibility showCustomDatePanel;
        private Visibility showCompareFromDatePanel;
        private Visibility showCompareCustomDatePanel;
        private bool isReportExpanded;
        private bool isShowInToolbar;
        private bool isCheckboxEnabled;
        private bool enablePrimaryToDate;
        private bool enableCompareToDate;
        private bool showPayeePanel;
        private bool showCategoryPanel;
        private bool showSecurityPanel;
        private bool showEasyPayeePanel;
        /// <summary>
        /// These public fields skip notification when written directly; ShowPrimaryDateRange and
        /// ShowCompareDateRange read the first two as Visibility, and within this class only
        /// UpdatePropertyChanges tells listeners those changed.
        /// </summary>
        public bool showPrimaryDateRange;
        public bool showCompareDateRange;
        public bool showTaxDateRange;
        public bool showAsOfDateRange;
        public bool showEasyDateRange;
        public bool showEasyCompareDateRange;
        public int ReportId;
        public int MenuId;
        /// <summary>
        /// A public field, separate from the SecondaryDateDetails property; assigning it raises
        /// nothing.
        /// </summary>
        public List<DateSecondaryDateRangeString> AverageDateSecondaryDateRangeStrings;

        /// <summary>
        /// Collapses five of the six Visibility-backed panels and enables the report checkbox;
        /// ShowFromDatePanel is left at its default, so it starts Visible.
        /// </summary>
        public ReportDetail()
        {
            ShowPrimarySubDateRange = Visibility.Collapsed;
            ShowCompareSubDateRange = Visibility.Collapsed;
            ShowCompareFromDatePanel = Visibility.Collapsed;
            ShowCompareCustomDatePanel = Visibility.Collapsed;
            ShowCustomDatePanel = Visibility.Collapsed;
            // Goes through the setter, so the checkbox starts enabled while every other bool on a
            // new instance starts false.
            IsReportCheckboxEnabled = true;
        }

        //The report name
        public string ReportName { get; set; }

        //description property to store description text
        public string Description { get; set; }

        //Property to expose ShowReportIcon
        public bool ShowReportIcon { get; set; }

        //Property to expose ShowGraphIcon
        public bool ShowGraphIcon { get; set; }

        //Whether Customize button should be shown or not
        public bool ShowCustomizeButton { get; set; }

        /// <summary>
        /// ReportGroupID and ReportFolderID are auto-properties and raise no notification when set.
        /// </summary>
        public int ReportGroupID { get; set; }

        public int ReportFolderID { get; set; }

        //The report index in the list
        public int ReportIndex { get; set; }

        //Whether Datepanel should be shown or not
        public bool ShowDatePanel { get; set; }

        //The Report button text
        public string ShowReportButtonText { get; set; }

        /// <summary>
        /// Notifies from its own setter; UpdatePropertyChanges does not re-raise it.
        /// </summary>
        public bool ShowPayeePanel
        {
            get { return showPayeePanel; }
            set
            {
                showPayeePanel = value;
                RaisePropertyChanged("ShowPayeePanel");
            }
        }
        public bool ShowEasyPayeePanel
        {
            get { return showEasyPayeePanel; }
            set
            {
                showEasyPayeePanel = value;
                RaisePropertyChanged("ShowEasyPayeePanel");
            }
        }

        public bool ShowCategoryPanel
        {
            get { return showCategoryPanel; }
            set
            {
                showCategoryPanel = value;
                RaisePropertyChanged("ShowCategoryPanel");
            }
        }
        public bool ShowSecurityPanel
        {
            get { return showSecurityPanel; }
            set
            {
                showSecurityPanel = value;
                RaisePropertyChanged("ShowSecurityPanel");
            }
        }

        //The Primary combo label property
        public string PrimaryComboLabel
        {
            get
            {
                return primaryLabelText;
            }
            set
            {
                primaryLabelText = value;
                // The notification name is the property's, not the backing field primaryLabelText;
                // the string must match the property for bindings to update.
                RaisePropertyChanged("PrimaryComboLabel");
            }
        }

        /// <summary>
        /// Notifies on set but is not among the names UpdatePropertyChanges re-raises.
        /// </summary>
        public bool IsReportExpanded
        {
            get
            {
                return isReportExpanded;
            }
            set
            {
                isReportExpanded = value;
                RaisePropertyChanged("IsReportExpanded");
            }
        }
        
        /// <summary>
        /// Also written by ReportFolder's folder-checked command, which copies the folder's toolbar
        /// flag into each report of that folder.
        /// </summary>
        public bool IsShowInToolbar
        {
            get
            {
                return isShowInToolbar;
            }
            set
            {
                isShowInToolbar = value;
                RaisePropertyChanged("IsShowInToolbar");
            }
        }

        /// <summary>
        /// EnableCompareToDate and EnablePrimaryToDate are stored flags only; nothing in this class
        /// sets them from the date selections.
        /// </summary>
        public bool EnableCompareToDate
        {
            get
            {
                return enableCompareToDate;
            }
            set
            {
                enableCompareToDate = value;
                RaisePropertyChanged("EnableCompareToDate");
            }
        }
        public bool EnablePrimaryToDate
        {
            get
            {
                return enablePrimaryToDate;
            }
            set
            {
                enablePrimaryToDate = value;
                RaisePropertyChanged("EnablePrimaryToDate");
            }
        }

        /// <summary>
        /// The Names and SubDateRange collections are re-raised by UpdatePropertyChanges and the
        /// sub-ranges also by UpdateSubDateChanges; PrimaryDateDetails and SecondaryDateDetails are
        /// not raised anywhere here. ObservableCollection still reports its own item adds and
        /// removals without these calls.
        /// </summary>
        public List<DatePrimaryDateRangeString> PrimaryDateDetails { get; set; }
        public List<DateSecondaryDateRangeString> SecondaryDateDetails { get; set; }
        public ObservableCollection<object> PrimaryDateDetailsNames { get; set; }
        public ObservableCollection<object> SecondaryDateDetailsNames { get; set; }
        public ObservableCollection<object> PrimarySubDateRange { get; set; }
        public ObservableCollection<object> CompareSubDateRange { get; set; }

        /// <summary>
        /// PayeeNames, Categories and Securities raise nothing on set; UpdatePropertyChanges
        /// re-raises all three.
        /// </summary>
        public List<Payee> PayeeNames { get; set; }

        public List<Category> Categories { get; set; }

        public List<Security> Securities { get; set; }

        /// <summary>
        /// Selection indexes start at 0 and are not range-checked here, so a caller must keep them
        /// inside the matching list.
        /// </summary>
        public int PrimaryDateSelectedIndex
        {
            get { return primaryDateSelectedIndex; }
            set
            {
                primaryDateSelectedIndex = value;
                RaisePropertyChanged("PrimaryDateSelectedIndex");
            }
        }

        public int SecondaryDateSelectedIndex
        {
            get { return secondaryDateSelectedIndex; }
            set
            {
                secondaryDateSelectedIndex = value;
                RaisePropertyChanged("SecondaryDateSelectedIndex");
            }
        }

        public int PrimarySubDateSelectedIndex
        {
            get { return primarySubDateSelectedIndex; }
            set
            {
                primarySubDateSelectedIndex = value;
                RaisePropertyChanged("PrimarySubDateSelectedIndex");
            }
        }

        public int SecondarySubDateSelectedIndex
        {
            get { return secondarySubDateSelectedIndex; }
            set
            {
                secondarySubDateSelectedIndex = value;
                RaisePropertyChanged("SecondarySubDateSelectedIndex");
            }
        }

        public int SelectedSecondaryIndexOffSet
        {
            get { return selectedSecondaryIndexOffSet; }
            set
            {
                selectedSecondaryIndexOffSet = value;
                RaisePropertyChanged("SelectedSecondaryIndexOffSet");
            }
        }

        /// <summary>
        /// Custom dates are stored as given; nothing here checks that the from date precedes the to
        /// date.
        /// </summary>
        public DateTime FromCustomDateValue
        {
            get { return fromCustomDateValue; }
            set
            {
                fromCustomDateValue = value;
                RaisePropertyChanged("FromCustomDateValue");
            }
        }

        public DateTime ToCustomDateValue
        {
            get { return toCustomDateValue; }
            set
            {
                toCustomDateValue = value;
                RaisePropertyChanged("ToCustomDateValue");
            }
        }

        public DateTime SecondaryFromCustomDateValue
        {
            get { return secondaryFromCustomDateValue; }
            set
            {
                secondaryFromCustomDateValue = value;
                RaisePropertyChanged("SecondaryFromCustomDateValue");
            }
        }

        public DateTime SecondaryToCustomDateValue
        {
            get { return secondaryToCustomDateValue; }
            set
            {
                secondaryToCustomDateValue = value;
                RaisePropertyChanged("SecondaryToCustomDateValue");
            }
        }

        /// <summary>
        /// Read-only projection of the public showPrimaryDateRange field: false gives Collapsed,
        /// true gives Visible. With no setter, writing the field and then calling
        /// UpdatePropertyChanges is the way to refresh it.
        /// </summary>
        public Visibility ShowPrimaryDateRange
        {
            get
            {
                if (!showPrimaryDateRange)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Same projection for showCompareDateRange; for example, setting that field true and then
        /// calling UpdatePropertyChanges makes the compare range Visible.
        /// </summary>
        public Visibility ShowCompareDateRange
        {
            get
            {
                if (!showCompareDateRange)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Shares its field with the public showEasyDateRange, so writing the field directly skips
        /// this setter's notification.
        /// </summary>
        public bool ShowEasyDateRange
        {
            get
            {
                return showEasyDateRange;
            }
            set
            {
                showEasyDateRange = value;
                RaisePropertyChanged("ShowEasyDateRange");
            }
        }

        /// <summary>
        /// A plain auto-property that UpdatePropertyChanges does not raise.
        /// </summary>
        public bool IsReportTypeAverage { get; set; }

        /// <summary>
        /// Exposed as a bool, unlike ShowPrimaryDateRange and ShowCompareDateRange, so a view
        /// binding it to visibility needs its own conversion.
        /// </summary>
        public bool ShowAsOfDateRange
       {
            get
            {
                return showAsOfDateRange;
            }
            set
            {
                showAsOfDateRange = value;
                RaisePropertyChanged("ShowAsOfDateRange");
            }
        }


        public bool ShowEasyCompareDateRange
        {
            get
            {
                return showEasyCompareDateRange;
            }
            set
            {
                showEasyCompareDateRange = value;
                RaisePropertyChanged("ShowEasyCompareDateRange");
            }
        }

        /// <summary>
        /// Collapsed from construction until a caller sets it.
        /// </summary>
        public Visibility ShowPrimarySubDateRange
        {
            get { return showPrimarySubDateRange; }
            set
            {
                showPrimarySubDateRange = value;
                RaisePropertyChanged("ShowPrimarySubDateRange");
            }

        }

        public Visibility ShowCompareSubDateRange
        {
            get { return showCompareSubDateRange; }
            set
            {
                showCompareSubDateRange = value;
                RaisePropertyChanged("ShowCompareSubDateRange");
            }

        }

        /// <summary>
        /// The one Visibility panel the constructor leaves alone, so it is Visible on a new
        /// instance.
        /// </summary>
        public Visibility ShowFromDatePanel
        {
            get { return showFromDatePanel; }
            set
            {
                showFromDatePanel = value;
                RaisePropertyChanged("ShowFromDatePanel");
            }
        }

        public Visibility ShowCustomDatePanel
        {
            get { return showCustomDatePanel; }
            set
            {
                showCustomDatePanel = value;
                RaisePropertyChanged("ShowCustomDatePanel");
            }
        }

        public Visibility ShowCompareFromDatePanel
        {
            get { return showCompareFromDatePanel; }
            set
            {
                showCompareFromDatePanel = value;
                RaisePropertyChanged("ShowCompareFromDatePanel");
            }
        }

        public Visibility ShowCompareCustomDatePanel
        {
            get { return showCompareCustomDatePanel; }
            set
            {
                showCompareCustomDatePanel = value;
                RaisePropertyChanged("ShowCompareCustomDatePanel");
            }
        }

        /// <summary>
        /// Text properties start null; each setter notifies on every write.
        /// </summary>
        public string FromText
        {
            get { return fromText; }
            set
            {
                fromText = value;
                RaisePropertyChanged("FromText");
            }
        }

        public string ToText
        {
            get { return toText; }
            set
            {
                toText = value;
                RaisePropertyChanged("ToText");
            }
        }

        public string SecondaryFromText
        {
            get { return secondaryFromText; }
            set
            {
                secondaryFromText = value;
                RaisePropertyChanged("SecondaryFromText");
            }
        }

        public string SecondaryToText
        {
            get { return secondaryToText; }
            set
            {
                secondaryToText = value;
                RaisePropertyChanged("SecondaryToText");
            }
        }

        public string AsOfText
        {
            get { return asOfText; }
            set
            {
                asOfText = value;
                RaisePropertyChanged("AsOfText");
            }
        }

        /// <summary>
        /// ReportIconPath and GraphIconPath hold BitmapSource images, not strings, and notify
        /// nothing when replaced.
        /// </summary>
        public BitmapSource ReportIconPath { get; set; }

        public BitmapSource GraphIconPath { get; set; }
        /// <summary>
        /// ReportFolder sets this to the inverse of the folder's toolbar flag, so a report in a
        /// toolbar-checked folder has its checkbox disabled.
        /// </summary>
        public bool IsReportCheckboxEnabled
        {
            get { return isCheckboxEnabled; }
            set { isCheckboxEnabled = value; RaisePropertyChanged("IsReportCheckboxEnabled"); }
        }

        /// <summary>
        /// Raises nothing on set; UpdatePropertyChanges re-raises it.
        /// </summary>
        public int EasySelectedIndex { get; set; }

        /// <summary>
        /// Re-raises change notifications for a fixed list of names, covering auto-properties like
        /// ShowDatePanel and ShowReportButtonText, the field-backed ShowPrimaryDateRange and
        /// ShowCompareDateRange, and several properties that already notify. Call it after a batch
        /// of silent assignments; it reads no state and changes nothing, so extra calls only cost
        /// listener re-reads.
        /// </summary>
        public void UpdatePropertyChanges()
        {
            RaisePropertyChanged("ShowDatePanel");
            RaisePropertyChanged("PrimaryComboLabel");
            RaisePropertyChanged("ShowCustomizeButton");
            RaisePropertyChanged("ShowReportButtonText");
            RaisePropertyChanged("IsShowInToolbar");
            // The two Visibility projections of public fields; without these, setting the fields
            // would leave listeners showing the old visibility.
            RaisePropertyChanged("ShowPrimaryDateRange");
            RaisePropertyChanged("ShowCompareDateRange");
            RaisePropertyChanged("ShowAsOfDateRange");
            RaisePropertyChanged("ShowEasyDateRange");
            RaisePropertyChanged("ShowEasyCompareDateRange");
            RaisePropertyChanged("ShowEasyPayeePanel");
            RaisePropertyChanged("ShowCategoryPanel");
            RaisePropertyChanged("ShowSecurityPanel");
            RaisePropertyChanged("PrimaryDateDetailsNames");
            RaisePropertyChanged("SecondaryDateDetailsNames");
            RaisePropertyChanged("PrimarySubDateRange");
            RaisePropertyChanged("CompareSubDateRange");
            RaisePropertyChanged("EasySelectedIndex");
            RaisePropertyChanged("PayeeNames");
            RaisePropertyChanged("Categories");
            RaisePropertyChanged("Securities");
        }

        /// <summary>
        /// Narrower refresh that raises only the two sub-range collections, for when just those
        /// instances were replaced.
        /// </summary>
        public void UpdateSubDateChanges()
        {
            RaisePropertyChanged("PrimarySubDateRange");
            RaisePropertyChanged("CompareSubDateRange");
        }
    }
}
