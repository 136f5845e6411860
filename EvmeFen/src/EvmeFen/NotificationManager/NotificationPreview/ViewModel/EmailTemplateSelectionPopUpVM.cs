/*
 * View model for a popup that lists email templates and tracks which one is selected. The
 * constructor and both refresh methods run the same sequence: ask the shared NotificationPreviewVM
 * to reload its template list, rebuild a local copy that marks default templates in their names,
 * wrap that copy in a new ListCollectionView, and set SelectionIndex to the position of the
 * preview's selected template. After templates are edited in an external dialog, the previously
 * selected QID is restored if it still exists, or else a fallback QID is chosen. All template data
 * is read from the preview view model's EmailTemplateNameList and SelectedEmailTemplate.
 */
using EvmeFen.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Interop;

namespace EvmeFen.NotificationManager.NotificationPreview.ViewModel
{
    class EmailTemplateSelectionPopUpVM : NavigationVm
    {
        #region Member variables
        private NotificationPreviewVM notificationPreviewVM;
        #endregion

        #region Constructor variabless
        public EmailTemplateSelectionPopUpVM(NotificationPreviewVM notifPreviewVM)
        {
            notificationPreviewVM = notifPreviewVM;
            LocalEmailTemplateNameList = new List<EmailTemplateInfo>();
            notificationPreviewVM.UpdateEmailTemplateformation();
            PopulateLocalEmailTemplateNameList();
            EmailTemplateItemList = new ListCollectionView(LocalEmailTemplateNameList);
            SelectionIndex = GetEmailTemplateIndex();
        }
        #endregion

        #region Internal functions
        /// <summary>
        /// The index is counted over the preview's source list, which lines up with the local list
        /// because the local list is rebuilt with one entry per source entry in the same order.
        /// Matching uses Contains, so a selected name of "Welcome (default)" matches the entry
        /// named "Welcome". The first entry whose name appears anywhere in the selected name wins.
        /// A null or empty list gives -1.
        /// </summary>
        internal int GetEmailTemplateIndex()
        {
            int index = -1;
            if (notificationPreviewVM.EmailTemplateNameList != null && notificationPreviewVM.EmailTemplateNameList.Count > 0)
            {
                foreach (EmailTemplateInfo templateInfo in notificationPreviewVM.EmailTemplateNameList)
                {
                    index++;
                    if (notificationPreviewVM.SelectedEmailTemplate.TemplateName.Contains(templateInfo.TemplateName))
                        return index;
                }
            }

            return index;
        }
        #endregion

        #region Properties
        public List<EmailTemplateInfo> LocalEmailTemplateNameList { get; set; }
        public ICollectionView EmailTemplateItemList { get; set; }
        private int selectedIndex;
        public int SelectionIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                RaisePropertyChanged(() => SelectionIndex);
            }
        }
        #endregion

        #region Command Methods
        public void OnManageEmailTemplateCommand(WindowInteropHelper windowInteropHelper)
        {
            // The QID is captured before the dialog runs, because the list reload that follows can
            // change SelectedEmailTemplate.
            int selectedEmpateQID = notificationPreviewVM.SelectedEmailTemplate.QID;
            // The parent window handle is passed so the dialog has an owner window. The list is
            // refreshed only when the call returns true.
            if (notificationPreviewVM.QWAppManager.ManageEmailTemplates(windowInteropHelper.Handle))
            {
                notificationPreviewVM.UpdateEmailTemplateformation();
                notificationPreviewVM.SetSelectedEmailTemplate(DefaultOrSelectedQidAvailable(selectedEmpateQID));
                PopulateLocalEmailTemplateNameList();
                EmailTemplateItemList = new ListCollectionView(LocalEmailTemplateNameList);
                SelectionIndex = GetEmailTemplateIndex();
                RaisePropertyChanged(() => SelectionIndex);
                // A new view instance replaces the old one, so the binding must be told to pick it
                // up.
                RaisePropertyChanged(() => EmailTemplateItemList);
            }
        }


        /// <summary>
        /// Runs the same refresh as after the dialog but leaves SelectedEmailTemplate unchanged.
        /// </summary>
        public void UpdateUIList()
        {
            notificationPreviewVM.UpdateEmailTemplateformation();
            PopulateLocalEmailTemplateNameList();
            EmailTemplateItemList = new ListCollectionView(LocalEmailTemplateNameList);
            SelectionIndex = GetEmailTemplateIndex();
            RaisePropertyChanged(() => SelectionIndex);
            RaisePropertyChanged(() => EmailTemplateItemList);
        }
        #endregion

        #region Utility methods
        /// <summary>
        /// Returns Qid when some entry has that QID. Otherwise it returns the QID of the last entry
        /// flagged IsQknDefault, or 0 if no entry has that flag. For example, with entries QID 3
        /// (IsQknDefault) and QID 5, input 7 gives 3.
        /// </summary>
        int DefaultOrSelectedQidAvailable(int Qid)
        {
            int defaultQid = 0;
            foreach (EmailTemplateInfo templateInfo in notificationPreviewVM.EmailTemplateNameList)
            {
                if (templateInfo.QID == Qid)
                    return Qid;
                else
                {
                    if (templateInfo.IsQknDefault)
                        defaultQid = templateInfo.QID;
                }
            }
            return defaultQid;
        }

        /// <summary>
        /// Default entries are copied before " (default)" is appended, so names in the shared
        /// source list stay unchanged. Non-default entries are added as the same objects.
        /// </summary>
        void PopulateLocalEmailTemplateNameList()
        {
            // The list is cleared first because this runs on every refresh.
            LocalEmailTemplateNameList.Clear();
            foreach (EmailTemplateInfo templateInfo in notificationPreviewVM.EmailTemplateNameList)
            {
                if (templateInfo.IsDefault)
                {
                    EmailTemplateInfo tempInfo = new EmailTemplateInfo()
                    {
                        QID = templateInfo.QID,
                        IsQknDefault = templateInfo.IsQknDefault,
                        IsDefault = templateInfo.IsDefault,
                        IsAddCC = templateInfo.IsAddCC,
                        IsAddBCC = templateInfo.IsAddBCC,
                        TemplateName = templateInfo.TemplateName + " (default)",
                        TemplateMessage= templateInfo.TemplateMessage,
                    };
                    LocalEmailTemplateNameList.Add(tempInfo);
                }
                else
                {
                    LocalEmailTemplateNameList.Add(templateInfo);
                }
            }
        }
        #endregion
    }
}
