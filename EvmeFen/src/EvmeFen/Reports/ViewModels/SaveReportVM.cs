/*
 * Backs the Save Report dialog. It loads the saved reports from the app manager as JSON, groups
 * them by BucketName into folders, and shows those folders in a list and in a combo box at
 * matching positions. The constructor builds the folders before restoring the last dialog
 * settings, because the saved folder position is checked against the folder count. FolderIndex and
 * FolderSelectorIndex copy each other on change, and each change reloads the contents shown for
 * that folder. Save and Save Copy write the user's choices into the SaveReportDialogData given by
 * the caller and close the parent window, while Cancel closes it without writing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Newtonsoft.Json;
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Garmevo.Capabilities.Helper;
using EvmeFen.Reports.Models;
using EvmeFen.Reports.Views;
using EvmeFen.Reports.Views.Popups;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Reports.ViewModels
{
    internal class SaveReportVM : ViewModelBase
    {
        #region 'Defines Members'

        private SaveReport parentWindow;
        /// <summary>
        /// Both indexes start at -1, so the first assignment of 0 counts as a change and loads that
        /// folder's contents.
        /// </summary>
        private int folderIndex = -1;
        private int folderSelectorIndex = -1;
        //Dictionary Stores Folder Name and its Child Report Contents
        private Dictionary<string, ObservableCollection<ListViewItem>> FolderContents = null;
        
        /// <summary>
        /// After a refresh, entry 0 is the "My saved reports" root, followed by each other bucket.
        /// </summary>
        public ObservableCollection<ListViewItem> Folders { get; set; }

        public ObservableCollection<ListViewItem> FolderContent { get; set; }//Report Folder Structure

        public ObservableCollection<ComboBoxItem> FoldersContextMenu { get; set; }//Report Folder List bind to Combobox

        public bool ShowSavedReportsContent { get; set; }//true = ShowView; false = HideView

        public bool ShowAdvancedSettings { get; set; }//true = ShowView; false = HideView
        
        public string ReportName { get; set; }

        public string Description { get; set; }

        public bool SaveReportHistory { get; set; }

        public bool ShowAlerts { get; set; }

        public bool LockReport { get; set; }

        public bool AutoUpdate { get; set; }

        public bool ShowSave { get; set; }

        public bool ShowSaveCopy { get; set; }

        public bool ShowNewFolder { get; set; }

        public bool ShowRenameFolder { get; set; }

        public string SaveHistoryToolTip { get; set; }
        public int FolderIndex
        {
            get
            {
                return folderIndex;
            }

            // A change first reloads FolderContent and the New/Rename flags, then copies the value
            // to FolderSelectorIndex. That setter calls back here with the same value, which the
            // equality check ignores, so the pair does not loop.
            set
            {
                if (folderIndex != value)
                {
                    folderIndex = value;
                    RaisePropertyChanged(() => FolderIndex);
                    GetFolderContent();
                    FolderSelectorIndex = value;
                }
            }
        }

        public int FolderSelectorIndex
        {
            get
            {
                return folderSelectorIndex;
            }

            set
            {
                // The combo box lists each folder at its Folders position, then a disabled
                // separator, then the create entry; with 3 folders, those sit at 0–2, 3 and 4.
                // Choosing the create entry starts the new-folder flow and leaves the stored index
                // unchanged.
                if (value >= 0 && value < FoldersContextMenu.Count && (FoldersContextMenu[value].Content.Equals("<create new report folder>")))
                {
                    OnNewFolderCommand();
                }
                else
                {
                    if (folderSelectorIndex != value)
                    {
                        folderSelectorIndex = value;
                        RaisePropertyChanged(() => FolderSelectorIndex);
                        FolderIndex = value;
                    }
                }
            }
        }

        /// <summary>
        /// Object supplied by the caller; SaveReportData writes the dialog's result into it.
        /// </summary>
        public SaveReportDialogData saveReportDialogData { get; set; }
        
        #endregion

        #region 'Command Declaration'
        public DelegateCommand SavedReportsContentCommand { get; set; }///<Command Link to "Show/Hide Saved Report Content" event

        public DelegateCommand AdvancedSettingsCommand { get; set; }///<Command Link to "Show/Hide Advanced Settings" event

        public DelegateCommand HelpCommand { get; set; }///<Command Link to "Help" event

        public DelegateCommand NewFolderCommand { get; set; }///<Command Link to "New Folder" event

        public DelegateCommand RenameFolderCommand { get; set; }///<Command Link to "Rename Folder" event

        public DelegateCommand CancelCommand { get; set; }///<Command Link to "Cancel" event

        public DelegateCommand SaveCommand { get; set; }///<Command Link to "Save" event

        public DelegateCommand SaveCopyCommand { get; set; }///<Command Link to "Save Copy" event

        public DelegateCommand ShowReportsInfoCommand { get; set; }///<Command Link to "You can always find your saved rports" event
        #endregion

        #region 'ShowView/HideView Status Variable'
        public string ShowSavedReportsImage { get; set; }

        public string HideSavedReportsImage { get; set; }

        public string ShowAdvancedSettingsImage { get; set; }

        public string HideAdvancedSettingsImage { get; set; }

        public string ReportFolderImage { get; set; }

        public string ReportIconImage { get; set; }

        public string ReportNodeImage { get; set; }

        public string FolderViewImage { get; set; }

        public string AdvancedSettingsImage { get; set; }

        #endregion

        #region'Rotation_Animation'
        //Angle Of Rotation for Rotate Animation--Folder View
        private double rotateAngleFolderView;
        public double RotateAngleFolderView
        {
            get
            {
                return rotateAngleFolderView;
            }

            set
            {
                if (rotateAngleFolderView != value)
                {
                    rotateAngleFolderView = value;
                    RaisePropertyChanged(() => RotateAngleFolderView);
                }
            }
        }

        //Angle Of Rotation for Rotate Animation--Advanced Settings
        private double rotateAngleAdvancedSettings;
        public double RotateAngleAdvancedSettings
        {
            get
            {
                return rotateAngleAdvancedSettings;
            }

            set
            {
                if (rotateAngleAdvancedSettings != value)
                {
                    rotateAngleAdvancedSettings = value;
                    RaisePropertyChanged(() => RotateAngleAdvancedSettings);
                }
            }
        }

        #endregion'Rotation_Animation'

        #region 'Constructor'
        public SaveReportVM(SaveReport parentWindow, string defaultRepName, int reportUpdates, string saveReportDlgSettings, SaveReportDialogData saveReportData, bool saveHistory)
        {
            //Init all Members
            this.parentWindow = parentWindow;
            Folders = new ObservableCollection<ListViewItem>();
            FolderContent = new ObservableCollection<ListViewItem>();
            FoldersContextMenu = new ObservableCollection<ComboBoxItem>();
            FolderContents = new Dictionary<string, ObservableCollection<ListViewItem>>();
            ReportName = defaultRepName;
            Description = "";
            SaveReportHistory = saveHistory;
            saveReportDialogData = saveReportData;

            // 0, 1 and 2 turn on alerts, lock and auto-update respectively. Any other value leaves
            // all three false, which SaveReportData later stores as 2.
            switch (reportUpdates)
            {
                case 0: ///<Report Updates=Alerts> @Create it                      
                    ShowAlerts = true;
                    break;

                case 1:///<Report Updates=Lock> @Create it 
                    LockReport = true;
                    break;

                case 2:///<Report Updates=AutoUpdate> @Create it 
                    AutoUpdate = true;
                    break;
            }

            SaveHistoryToolTip = "Enable this to save your report history.\nWhen you create several versions of a" +
                " single report with different criteria (for example, a transaction report with several different date" +
                " ranges), Garmevo creates a copy of each version with the specified criteria. You can access" +
                " any version in the report history from the report history list on the left of the report.";

            // Iniitialize Command Handlers
            SavedReportsContentCommand = new DelegateCommand(OnSavedReportsContentCommand);
            AdvancedSettingsCommand = new DelegateCommand(OnAdvancedSettingsCommand);
            HelpCommand = new DelegateCommand(OnHelpCommand);
            NewFolderCommand = new DelegateCommand(OnNewFolderCommand);
            RenameFolderCommand = new DelegateCommand(OnRenameFolderCommand);
            CancelCommand = new DelegateCommand(OnCancelCommand);
            SaveCommand = new DelegateCommand(OnSaveCommand);
            SaveCopyCommand = new DelegateCommand(OnSaveCopyCommand);
            ShowReportsInfoCommand = new DelegateCommand(OnShowReportsInfoCommand);

            //Init Image Path
            ReportFolderImage = "/EvmeFen;component/Reports/Resources/Images/ReportFolder.png";
            ReportIconImage = "/EvmeFen;component/Reports/Resources/Images/Report.png";
            ReportNodeImage = "/EvmeFen;component/Reports/Resources/Images/ReportNode.png";

            FolderViewImage = HideSavedReportsImage;
            AdvancedSettingsImage = ShowAdvancedSettingsImage;

            // Fills the folders before the saved settings are read, so LastSelectedBucket can be
            // checked against Folders.Count.
            RefreshSavedReportsView(false);

            #region 'Load Last Report Setting'
            if (saveReportDlgSettings.Length != 0)
            {
                SaveReportDialogSettings objSaveReportDlgSettings = JsonConvert.DeserializeObject<SaveReportDialogSettings>(saveReportDlgSettings);

                // A stored folder position past the end, for example 5 when only 3 folders exist
                // now, falls back to the root folder at 0.
                if (objSaveReportDlgSettings.LastSelectedBucket < Folders.Count)
                {
                    FolderIndex = objSaveReportDlgSettings.LastSelectedBucket;
                }
                else
                {
                    FolderIndex = 0;
                }

                ShowSavedReportsContent = objSaveReportDlgSettings.ShowFolderView;
                ShowAdvancedSettings = objSaveReportDlgSettings.ShowAdvancedSettings;
            }
            else
            {
                FolderIndex = 0;
                ShowAdvancedSettings = false;
                ShowSavedReportsContent = true;
            }
            #endregion

            // The image and the 180 / -180 angle must match the shown or hidden state, because the
            // toggle commands flip them together.
            if (ShowSavedReportsContent == true)
            {
                FolderViewImage = "/EvmeFen;component/Reports/Resources/Images/FolderView_Close.png";
                RotateAngleFolderView = 180;
            }
            else
            {
                FolderViewImage = "/EvmeFen;component/Reports/Resources/Images/FolderView_Open.png";
                RotateAngleFolderView = -180;
            }

            if (ShowAdvancedSettings == true)
            {
                AdvancedSettingsImage = "/EvmeFen;component/Reports/Resources/Images/Advanced_arrow_close.png";
                RotateAngleAdvancedSettings = 180;
            }
            else
            {
                AdvancedSettingsImage = "/EvmeFen;component/Reports/Resources/Images/Advanced_arrow_open.png";
                RotateAngleAdvancedSettings = -180;
            }
        }
        #endregion

        /// <summary>
        /// Returns false and keeps the dialog open when the name is empty; otherwise it copies
        /// every choice into saveReportDialogData and returns true.
        /// </summary>
        private bool SaveReportData(bool saveCopy)
        {
            if (ReportName.Length == 0)
            {
                EvmeFen.Common.Utility.UtilityClass.ShowDialog(new BlankField(), true);
                return false;
            }

            saveReportDialogData.ReportName = ReportName;
            saveReportDialogData.Description = Description;

            // If the combo box still points at the create entry, the report goes into the root
            // folder at 0.
            if ((FolderSelectorIndex < FoldersContextMenu.Count) && FoldersContextMenu[FolderSelectorIndex].Content.Equals("<create new report folder>"))
            {
                saveReportDialogData.BucketIndex = 0;
            }
            else
            {
                saveReportDialogData.BucketIndex = FolderSelectorIndex;
            }
            
            saveReportDialogData.SaveReportHistory = SaveReportHistory;
            saveReportDialogData.SaveCopy = saveCopy;

            //Save last selected report options
            saveReportDialogData.SaveRepDlgSettings = new SaveReportDialogSettings();
            // Stores the folder actually used, so the next dialog opens on it.
            saveReportDialogData.SaveRepDlgSettings.LastSelectedBucket = saveReportDialogData.BucketIndex;
            saveReportDialogData.SaveRepDlgSettings.ShowAdvancedSettings = ShowAdvancedSettings;
            saveReportDialogData.SaveRepDlgSettings.ShowFolderView = ShowSavedReportsContent;

            // Checked in this order, so if more than one flag is set, alerts win over lock and
            // lock wins over auto-update.
            if (ShowAlerts)
            {
                saveReportDialogData.ReportUpdates = 0;
            }
            else if (LockReport)
            {
                saveReportDialogData.ReportUpdates = 1;
            }
            else
            {
                saveReportDialogData.ReportUpdates = 2;// AutoUpdate
            }

            return true;
        }

        /// <summary>
        /// Rebuilt in Folders order, so a combo box position equals the same folder's FolderIndex.
        /// </summary>
        private void GetFolderDataForComboBox()
        {
            FoldersContextMenu.Clear();

            ComboBoxItem cBitem;

            foreach (ListViewItem lvi in Folders)
            {
                cBitem = new ComboBoxItem
                {
                    Content = lvi.FolderOrRepName
                };

                FoldersContextMenu.Add(cBitem);

            }

            cBitem = new ComboBoxItem { Content = "------------------------", IsEnabled = false };

            FoldersContextMenu.Add(cBitem);

            cBitem = new ComboBoxItem { Content = "<create new report folder>" };
            
            FoldersContextMenu.Add(cBitem);
            RaisePropertyChanged(() => FoldersContextMenu);
        }

        /// <summary>
        /// Shows the reports and sub-folders stored in FolderContents under the selected folder's
        /// name. With no folders, nothing is loaded, but the button flags are still raised.
        /// </summary>
        private void GetFolderContent()
        {
            //Hide New Folder in other case
            ShowNewFolder = (FolderIndex == 0);

            //Hide Rename Folder in other case
            ShowRenameFolder = (FolderIndex != 0);

            if (Folders.Count != 0)
            {
                FolderContent.Clear();

                RaisePropertyChanged(() => FolderContent);

                // The lookup is by folder name, so Folders and FolderContents must be built
                // together, as RefreshSavedReportsView does.
                string key = Folders[FolderIndex].FolderOrRepName;

                foreach (ListViewItem lvi in FolderContents[key])
                {
                    FolderContent.Add(lvi);
                }

                RaisePropertyChanged(() => FolderContent);
            }

            RaisePropertyChanged(() => ShowNewFolder);
            RaisePropertyChanged(() => ShowRenameFolder);

        }

        #region 'ICommand: event -> methods'
        //Command Methods
        private void OnSavedReportsContentCommand()
        {
            // The angle flips between 180 and -180 alongside each show/hide toggle.
            ShowSavedReportsContent = (ShowSavedReportsContent == true) ? false : true;    // [Show/Hide] Saved Reports Contents

            RotateAngleFolderView = (RotateAngleFolderView == 180) ? -180 : 180;           // Toggle Animation for Saved Reports Contents

            RaisePropertyChanged(() => ShowSavedReportsContent);
        }

        private void OnAdvancedSettingsCommand()
        {
            ShowAdvancedSettings = (ShowAdvancedSettings == true) ? false : true;      // [Show/Hide] Advanced Settings

            RotateAngleAdvancedSettings = (RotateAngleAdvancedSettings == 180) ? -180 : 180;       // Toggle Animation for Advanced Settings

            RaisePropertyChanged(() => ShowAdvancedSettings);
        }

        private void OnHelpCommand()
        {
            IQWAppManager reportPluginDll = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            reportPluginDll?.OpenHelp(49014);
        }

        private void OnRenameFolderCommand()
        {
            IQWAppManager reportPluginDll = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            bool? response;

            // Passes the selected folder, with true only when it is not the root. On a true
            // response the folder list is rebuilt and the new or renamed folder is selected.
            response = reportPluginDll?.NewReportFolder((FolderIndex), (FolderIndex != 0));

            if (response.Value)
            {
                RefreshSavedReportsView(true);
            }
        }

        private void OnNewFolderCommand()
        {
            IQWAppManager reportPluginDll = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            bool? response;

            // Asks the app manager to create a folder. After success, the refresh selects the
            // folder name that was not known before.
            response = reportPluginDll?.NewReportFolder(0, false);

            if (response.Value)
            {
                RefreshSavedReportsView(true);
            }
        }

        private void OnCancelCommand()
        {
            parentWindow.Close();
        }

        private void OnSaveCommand()
        {
            // Save and Save Copy differ only in the saveCopy flag written into the dialog data.
            if (SaveReportData(false) == true)
            {
                parentWindow.Close();
            }
        }

        private void OnSaveCopyCommand()
        {
            if (SaveReportData(true) == true)
            {
                parentWindow.Close();
            }
        }

        private void OnShowReportsInfoCommand()
        {
            IQWAppManager reportPluginDll = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            reportPluginDll?.ShowReportsInfoDialog();
        }
        #endregion //'ICommand: event -> methods'

        /// <summary>
        /// Rebuilds Folders, FolderContents and the combo box from the saved-report JSON, then
        /// selects a folder. When the manager returns nothing or an empty string, the existing
        /// state is left as it is.
        /// </summary>
        private void RefreshSavedReportsView(bool NewOrRenameReport)
        {
            //Init Report Name
            var CustomReportFolderName = "My saved reports";

            //Get Report Info from service
            IQWAppManager reportPluginDll = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            var lastSavedReportsData = reportPluginDll?.GetReportAndGraphData(true);
            MemorizedReports memorizedReports = null;
            if (!string.IsNullOrEmpty(lastSavedReportsData))
            {
                memorizedReports = JsonConvert.DeserializeObject<MemorizedReports>(lastSavedReportsData);
            }

            if (memorizedReports != null)
            {
                // GroupBy keeps keys in the order they first appear, which sets the order of the
                // folders after the root.
                List<IGrouping<string, ReportData>> reportsGroup = memorizedReports.MemorizedReportData.GroupBy(x => x.BucketName).ToList();

                //Get Report Name and Folder Name
                if (NewOrRenameReport == true)
                {             
                    // Before the old FolderContents is cleared, the first bucket name it does not
                    // already contain is taken as the new or renamed folder to select afterwards.
                    foreach (var data in reportsGroup)
                    {
                        string folderKey = data.Key;

                        if (FolderContents.ContainsKey(folderKey) == false)
                        {
                            CustomReportFolderName = folderKey;
                            break;
                        }
                    }
                }
                
                // The root goes first at index 0, so the root-only button rules in
                // GetFolderContent apply to it.
                Folders.Clear();
                FolderContents.Clear();

                Folders.Add(new ListViewItem(ReportNodeImage, ReportFolderImage, "My saved reports"));

                if (FolderContents.ContainsKey("My saved reports") == false)
                {
                    FolderContents.Add("My saved reports", new ObservableCollection<ListViewItem>());
                }

                foreach (var data in reportsGroup)
                {
                    string folderKey = data.Key;

                    ListViewItem lvi = new ListViewItem(ReportNodeImage, ReportFolderImage, folderKey);

                    // A bucket with the root's name is not added to Folders a second time, but its
                    // reports are still filed under the root key.
                    if (folderKey != "My saved reports")
                    {
                        Folders.Add(lvi);
                    }

                    if (FolderContents.ContainsKey(folderKey) == false)
                    {
                        FolderContents.Add(folderKey, new ObservableCollection<ListViewItem>());
                    }

                    foreach (var reportData in data)
                    {
                        // Entries with a blank name are skipped, so a bucket that holds only such
                        // entries shows as an empty folder.
                        if (!string.IsNullOrWhiteSpace(reportData.Name))
                        {
                            FolderContents[folderKey].Add(new ListViewItem(ReportNodeImage, ReportIconImage, reportData.Name));
                        }
                    }
                }

                // The root's contents also list every other bucket as a folder entry.
                foreach (var item in reportsGroup)
                {
                    if (item.Key != "My saved reports")
                    {
                        FolderContents["My saved reports"].Add(new ListViewItem(ReportNodeImage, ReportFolderImage, item.Key));
                    }
                }


                RaisePropertyChanged(() => Folders);

                // Example: with Folders [My saved reports, A, B] and target B, the index ends at
                // 2. An unknown name runs the loop to 3, which equals Folders.Count, so 0 is used.
                int index = 0;
                foreach (ListViewItem folders in Folders)
                {
                    if (folders.FolderOrRepName.Equals(CustomReportFolderName))
                    {
                        break;
                    }
                    index += 1;
                }
                
                // The combo box is refilled before FolderIndex is set, because that setter passes
                // the index on to FolderSelectorIndex, which reads FoldersContextMenu.
                GetFolderDataForComboBox();

                FolderIndex = (index == Folders.Count) ? 0 : index;
            }
        }
    }

    /// <summary>
    /// Row item for both the folder list and the folder contents: a node icon path, a folder or
    /// report icon path, and the shown name.
    /// </summary>
    public class ListViewItem
    {
        public string NodeIcon { get; set; }
        public string FolderOrRepIcon { get; set; }
        public string FolderOrRepName { get; set; }

        public ListViewItem(string Image1, string Image2, string name)
        {
            NodeIcon = Image1;
            FolderOrRepIcon = Image2;
            FolderOrRepName = name;
        }
    }
}
