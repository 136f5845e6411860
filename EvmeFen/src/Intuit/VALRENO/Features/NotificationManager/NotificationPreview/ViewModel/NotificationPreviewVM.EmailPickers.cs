using System;
using System.Collections.Generic;
using System.Linq;
using EvmeFen.NotificationManager.RestClientService.RequestObjects;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Newtonsoft.Json;

namespace EvmeFen.NotificationManager.NotificationPreview.ViewModel
{
    /// <summary>
    /// What the e-mail pickers (template and From address pop-ups) use: the host's e-mail
    /// templates, the selected one, and storing the chosen From address.
    /// </summary>
    public partial class NotificationPreviewVM
    {
        private EmailTemplateInfo selectedEmailTemplate;

        public IQWAppManager QWAppManager
        {
            get { return IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager"); }
        }

        public List<EmailTemplateInfo> EmailTemplateNameList { get; private set; } = new List<EmailTemplateInfo>();

        public EmailTemplateInfo SelectedEmailTemplate
        {
            get { return selectedEmailTemplate; }
            set
            {
                selectedEmailTemplate = value;
                this.RaisePropertyChanged(() => SelectedEmailTemplate);
            }
        }

        /// <summary>
        /// Selects the template with the given QID; null when the list holds none.
        /// </summary>
        public void SetSelectedEmailTemplate(int qid)
        {
            SelectedEmailTemplate = EmailTemplateNameList.FirstOrDefault(template => template.QID == qid);
        }

        /// <summary>
        /// Reloads the templates from the e-mail information the host stores ("allEmailTemplates").
        /// With no selection yet, the user's default template (else the first) is selected.
        /// </summary>
        public void UpdateEmailTemplateformation()
        {
            EmailTemplateNameList = new List<EmailTemplateInfo>();
            EmailTemplatesList templates = JsonConvert.DeserializeObject<EmailTemplatesList>(QWAppManager.GetEmailConstuctionInfo());
            if (templates != null && templates.EmailTemplates != null)
            {
                foreach (EmailTemplate template in templates.EmailTemplates)
                {
                    EmailTemplateNameList.Add(new EmailTemplateInfo()
                    {
                        QID = template.TemplateQid,
                        IsDefault = template.TemplateDefault,
                        IsQknDefault = template.TemplateQknDefault,
                        IsAddCC = template.TemplateAddCC,
                        IsAddBCC = template.TemplateAddBCC,
                        TemplateName = template.TemplateName,
                        TemplateMessage = template.TemplateMessage,
                    });
                }
            }

            if (SelectedEmailTemplate == null)
            {
                SelectedEmailTemplate = EmailTemplateNameList.FirstOrDefault(template => template.IsDefault) ?? EmailTemplateNameList.FirstOrDefault();
            }
        }

        /// <summary>
        /// Stores the current From address with the host's e-mail information at once, as a send
        /// does (StoreEmailInfo).
        /// </summary>
        public void StoreFromEmailIdToDB()
        {
            try
            {
                if (StoredEmailInfo == null)
                {
                    StoredEmailInfo = new Email_StoredInfo();
                }

                StoredEmailInfo.FromEmail = EmailFrom;
                QWAppManager.StoreEmailConstuctionInfo(JsonConvert.SerializeObject(StoredEmailInfo));
            }
            catch (Exception ex)
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errorReport.LogData("NotificationPreviewVM::StoreFromEmailIdToDB - " + ex.Message);
            }
        }
    }
}
