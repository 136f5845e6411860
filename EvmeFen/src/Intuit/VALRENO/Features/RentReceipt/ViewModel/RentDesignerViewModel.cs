/*
 * Backs the rent receipt layout designer window, holding one DesignerData whose display flags the
 * UI toggles through the bound boolean properties. The constructor hooks the parent window's
 * Closing and Closed events, builds a fresh DesignerData with every flag switched on, and then
 * takes the shared designer list from RentReceiptHelper.Instance. When the window closes,
 * OnWindowClosing decides whether that list is republished to the helper with the current object
 * as its only entry. AutoSave skips the prompt, while otherwise a Yes/No/Cancel question decides
 * the outcome. The font command opens the layout font window and then recolours the font
 * foreground.
 */
using EvmeFen.Common.Utility;
using EvmeFen.RentReceipt.Model;
using EvmeFen.RentReceipt.Resources;
using EvmeFen.RentReceipt.Views.Base;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace EvmeFen.RentReceipt.ViewModel
{
    public class RentDesignerViewModel : ViewModelBase
    {
        //Private Members
        private Brush _fontColor;
        /// <summary>
        /// Owner window, kept so its Closing and Closed events can be handled.
        /// </summary>
        private Window _parentWindow;
        /// <summary>
        /// The layout being edited, and the object every Show* property reads and writes.
        /// </summary>
        public DesignerData DesignerDataObj;
        /// <summary>
        /// List taken from the helper in the constructor, rebuilt on close to hold only
        /// DesignerDataObj.
        /// </summary>
        public List<DesignerData> DesignerDataList;
        //Constructor
        public RentDesignerViewModel(Window parentWindow)
        {
            _parentWindow = parentWindow;
            _fontColor = Brushes.White;
            SetFontsCommand = new DelegateCommand(OnSetFonts);
            // Closing is handled because it can be cancelled through CancelEventArgs, which lets
            // the prompt keep the window open.
            _parentWindow.Closing += new CancelEventHandler(OnWindowClosing);
            _parentWindow.Closed += new EventHandler(OnWindowClose);

            // Flags and FontData must exist before the Show* setters below run, since each one
            // writes through DesignerDataObj.Flags.
            DesignerDataObj =  new DesignerData();
            DesignerDataObj.Flags = new DesignerFlags();
            DesignerDataObj.FontData = new FontInfo();
            DesignerDataObj.IsDefault = true;
            // Going through the properties rather than the flags object sets each flag to true and
            // also raises a change notification for each binding.
            ShowTitle = true;
            ShowDate = true;
            ShowNumber = true;
            ShowPropAddr = true;
            ShowBalance = true;
            ShowFromDate = true;
            ShowTillDate = true;
            ShowRcvdFromAddr = true;
            ShowRcvdByAddr = true;
            ShowCheque = true;
            ShowMoneyOrder = true;
            ShowOnlineTx = true;

            // Read after the defaults are set, and used only when the window closes.
            DesignerDataList = RentReceiptHelper.Instance.RentDesignerData;

        }

        // Event Handlers
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // When AutoSave is true no prompt is shown and the current layout is kept, as on Yes.
            if (!AutoSave)
            {
                // The list is emptied and the helper's reference set to null before asking, so
                // only the Yes branch puts data back.
                DesignerDataList.Clear();
                RentReceiptHelper.Instance.RentDesignerData = null;
                MessageBoxResult result = UtilityClass.ShowErrorMessage(RentReceiptResource.SaveDesignerFormConfirmation, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    // After Yes the list holds exactly one entry, the current layout, which is
                    // then handed back to the helper.
                    DesignerDataList.Add(DesignerDataObj);
                    RentReceiptHelper.Instance.RentDesignerData = DesignerDataList;
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    // Cancel keeps the window open, but the list has already been cleared and the
                    // helper's data is null at this point.
                    e.Cancel = true;
                }
                else
                    e.Cancel = false;
            }
            else
            {
                // Same end state as Yes, with a single-entry list holding DesignerDataObj, reached
                // without a prompt.
                DesignerDataList.Clear();
                DesignerDataList.Add(DesignerDataObj);
                RentReceiptHelper.Instance.RentDesignerData = DesignerDataList;
            }
        }
        private void OnWindowClose(object sender, EventArgs e)
        {
        }

        // Private Methods
        private void OnSetFonts()
        {
            // The font window is built with WindowType.SET_LAYOUT_FONTS and shown through the
            // helper, and the colour below changes only after this call returns.
            RentReceiptHelper.ShowDialog(new RentReceiptBaseWindow(WindowType.SET_LAYOUT_FONTS));
            FontForegroundColor = Brushes.Red;
        }

        // Public Properties
        public Brush FontForegroundColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                _fontColor = value;
                RaisePropertyChanged("FontForegroundColor");
            }
        }
        


        //From here these are the property binded with the UI
        #region UI Binded Properties
        public DelegateCommand SetFontsCommand
        {
            get;
            set;
        }
        /// <summary>
        /// Each Show* property maps to one flag on DesignerDataObj.Flags, sometimes under another
        /// name. For example, ShowDate maps to ShowReceiptDate and ShowCheque maps to ShowCheck.
        /// </summary>
        public bool ShowTitle
        {
            get
            {
                return DesignerDataObj.Flags.ShowTitle;
            }
            set
            {
                DesignerDataObj.Flags.ShowTitle = value;
                RaisePropertyChanged("ShowTitle");
            }
        }
        public bool ShowDate
        {
            get
            {
                return DesignerDataObj.Flags.ShowReceiptDate;
            }
            set
            {
                DesignerDataObj.Flags.ShowReceiptDate = value;
                RaisePropertyChanged("ShowDate");
            }
        }
        public bool ShowNumber
        {
            get
            {
                return DesignerDataObj.Flags.ShowReceiptNumber;
            }
            set
            {
                DesignerDataObj.Flags.ShowReceiptNumber = value;
                RaisePropertyChanged("ShowNumber");
            }
        }
        public bool ShowPropAddr
        {
            get
            {
                return DesignerDataObj.Flags.ShowAddrProp;
            }
            set
            {
                DesignerDataObj.Flags.ShowAddrProp = value;
                RaisePropertyChanged("ShowPropAddr");
            }
        }
        public bool ShowBalance
        {
            get
            {
                return DesignerDataObj.Flags.ShowBalance;
            }
            set
            {
                DesignerDataObj.Flags.ShowBalance = value;
                RaisePropertyChanged("ShowBalance");
            }
        }
        public bool ShowFromDate
        {
            get
            {
                return DesignerDataObj.Flags.ShowRentFromDate;
            }
            set
            {
                DesignerDataObj.Flags.ShowRentFromDate = value;
                RaisePropertyChanged("ShowFromDate");
            }
        }
        public bool ShowTillDate
        {
            get
            {
                return DesignerDataObj.Flags.ShowRentTillDate;
            }
            set
            {
                DesignerDataObj.Flags.ShowRentTillDate = value;
                RaisePropertyChanged("ShowTillDate");
            }
        }
        public bool ShowRcvdFromAddr
        {
            get
            {
                return DesignerDataObj.Flags.ShowAddrRcvdFrom;
            }
            set
            {
                DesignerDataObj.Flags.ShowAddrRcvdFrom = value;
                RaisePropertyChanged("ShowRcvdFromAddr");
            }
        }
        public bool ShowRcvdByAddr
        {
            get
            {
                return DesignerDataObj.Flags.ShowAddrRcvdBy;
            }
            set
            {
                DesignerDataObj.Flags.ShowAddrRcvdBy = value;
                RaisePropertyChanged("ShowRcvdByAddr");
            }
        }
        public bool ShowCheque
        {
            get
            {
                return DesignerDataObj.Flags.ShowCheck;
            }
            set
            {
                DesignerDataObj.Flags.ShowCheck = value;
                RaisePropertyChanged("ShowCheque");
            }
        }
        public bool ShowMoneyOrder
        {
            get
            {
                return DesignerDataObj.Flags.ShowMoneyOrder;
            }
            set
            {
                DesignerDataObj.Flags.ShowMoneyOrder = value;
                RaisePropertyChanged("ShowMoneyOrder");
            }
        }
        public bool ShowOnlineTx
        {
            get
            {
                return DesignerDataObj.Flags.ShowOnlineTxfr;
            }
            set
            {
                DesignerDataObj.Flags.ShowOnlineTxfr = value;
                RaisePropertyChanged("ShowOnlineTx");
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification. It only decides which branch
        /// OnWindowClosing takes.
        /// </summary>
        public bool AutoSave
        {
            get; set;
        }
        #endregion
    }
}
