/*
 * Sends an email request built from caller-supplied JSON, either straight to the notification
 * service or after a modal preview that the user can confirm or cancel. SendNotification first
 * checks connectivity. In the preview path it hands the request and the stored email details to
 * the preview window through static NotificationPreviewVM properties, reads them back once the
 * dialog closes, sends, and saves the stored details again. SendMail makes the REST call and shows
 * the user the outcome. Every dialog goes through ShowDialog, which registers the window with the
 * host and brackets the modal call with DimWindow calls.
 */
namespace EvmeFen.NotificationManager
{
    using System;
    using System.Net.Mail;
    using EvmeFen.Common.RestClient;
    using EvmeFen.Common.Utility;
    using EvmeFen.NotificationManager.Helper;
    using EvmeFen.NotificationManager.NotificationPreview.ViewModel;
    using EvmeFen.NotificationManager.NotificationPreview.Views;
    using EvmeFen.NotificationManager.RestClientService;
    using EvmeFen.NotificationManager.RestClientService.RequestObjects;
    using Intuit.Dalvevik.Quicken.Capabilities.App;
    using Garmevo.Capabilities.Helper;
    using Intuit.Dalvevik.Quicken.Interface;
    using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
    using Newtonsoft.Json;

    using log = Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType;
    using System.Windows;
    using System.Windows.Interop;

    /// <summary>
    /// Notification Manger Class with methods to send Email Notification
    /// </summary>
    public class EmailNotificationManager : INotificationManager
    {
        /// <summary>
        /// Quicken Capabilities Manager Object
        /// </summary>
        private readonly IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");

        /// <summary>
        /// Function to Send Notification
        /// </summary>
        /// <param name="requestData">Request Json Object</param>
        /// <param name="notificationResponse">Notification Response</param>
        /// <param name="previewReqired">preview is required or not</param>
        /// <returns>True or False</returns>
        bool INotificationManager.SendNotification(string requestData, bool previewReqired, out string notificationResponse)
        {
            bool isSendSuccessful = false;
            string emailInformation = string.Empty;
            notificationResponse = string.Empty;
            EmailRequestResponse emailRequestResponse = new EmailRequestResponse();

            // With no connection the user sees a failure message and false is returned before any
            // JSON is parsed; notificationResponse stays empty and nothing is logged.
            if (!UtilityClass.IsConnectedToInternet())
            {
                Window message = new CustomMessagebox(MessageType.Failure, StringConstants.NoInternetConnectivity);
                if (message != null)
                {
                    ShowDialog(message);
                }

                return false;
            }

            if (previewReqired)
            {
                // The preview window reads its data from these static view model properties, so
                // they must be set before the window is constructed below.
                NotificationPreviewVM.EmailRequest = JsonConvert.DeserializeObject<EmailRequest>(requestData);
                emailInformation = qwAppManager.GetEmailConstuctionInfo();
                NotificationPreviewVM.StoredEmailInfo = JsonConvert.DeserializeObject<Email_StoredInfo>(emailInformation);
                // If the stored details deserialize to null, a blank object is used so the preview
                // and the later re-serialization always have an instance.
                if (NotificationPreviewVM.StoredEmailInfo == null)
                {
                    NotificationPreviewVM.StoredEmailInfo = new Email_StoredInfo();
                }

                Window notificationpreview = new NotificationPreview.Views.NotificationPreview();
                if (notificationpreview != null)
                {
                    // ShowDialog blocks until the preview closes, so the lines after it see the
                    // user's final choice.
                    ShowDialog(notificationpreview);
                }

                // The payment URL is copied back whether the user sent or cancelled, so the caller
                // gets it in notificationResponse either way.
                emailRequestResponse.PaymentURL = NotificationPreviewVM.EmailRequestResponse.PaymentURL;
                if (notificationpreview.DialogResult == true)
                {
                    // What is sent and stored is whatever the preview left in the static
                    // properties, not the original requestData; the stored details are saved only
                    // when the user confirms.
                    isSendSuccessful = this.SendMail(NotificationPreviewVM.EmailRequest);
                    emailInformation = JsonConvert.SerializeObject(NotificationPreviewVM.StoredEmailInfo);
                    qwAppManager.StoreEmailConstuctionInfo(emailInformation);
                }
                else
                {
                    // This marker is returned to the caller in the response JSON and is also
                    // checked below, so a cancel is not logged as a send failure.
                    emailRequestResponse.Canceled = "Canceled";
                }

                notificationResponse = JsonConvert.SerializeObject(emailRequestResponse);
            }
            else
            {
                // Without preview, notificationResponse stays empty and only the send result is
                // returned.
                EmailRequest emailRequest = JsonConvert.DeserializeObject<EmailRequest>(requestData);
                isSendSuccessful = this.SendMail(emailRequest);
            }

            // Example: the user cancels the preview, so isSendSuccessful is false and Canceled is
            // "Canceled", and nothing is logged; being offline inside SendMail or a failed REST
            // call is logged.
            if (!isSendSuccessful && (emailRequestResponse.Canceled != "Canceled"))
            {
                IErrorReport errorReport = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");

                errorReport.LogData("EmailNotificationManager::SendNotification: Failed to send email", log.Error);
            }

            return isSendSuccessful;
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        /// <param name="windowToShow">The window to show.</param>
        private static void ShowDialog(Window windowToShow)
        {
            try
            {
                // The handle is created before ShowDialog, so the host gets the real window
                // handle even though the window has not been shown yet.
                IQWAppManager qwAppManager = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
                qwAppManager.SetManagedChildWindow(new WindowInteropHelper(windowToShow).EnsureHandle());
                ////To fix TD 6279438 - Does not open new window, have to first dim and then model the dialog. After the dialog is closed UNdim the window
                qwAppManager.DimWindow(false);
                ModalDialogHelper.SetParent(windowToShow);
                windowToShow.ShowDialog();
                qwAppManager.DimWindow(true);
                // The host's child window is cleared after the dialog closes, so it refers to a
                // window only while that window is modal.
                qwAppManager.SetManagedChildWindow(IntPtr.Zero);

            }
            catch (Exception ex)
            {
                // If any step throws, the error is logged and the later steps in the try block,
                // including DimWindow(true) and clearing the child window, do not run.
                IErrorReport error = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                error.LogData("EmailNotificationManager::ShowDialog - " + ex.Message, log.Error);
            }         
        }

        /// <summary>
        /// To Send Email.
        /// </summary>
        /// <param name="emailRequest">Email Request Object</param>
        /// <returns>true if successfully sent, else false</returns>
        private bool SendMail(EmailRequest emailRequest)
        {
            bool isMailSent = false;

            // Connectivity is checked again here, after any preview has closed; when offline the
            // user sees the failure message and false is returned without calling the service.
            if (!UtilityClass.IsConnectedToInternet())
            {
                Window message = new CustomMessagebox(MessageType.Failure, StringConstants.NoInternetConnectivity);
                if (message != null)
                {
                    ShowDialog(message);
                }
            }
            else
            {
                NotificationRestClientService notificationRestClientService = new NotificationRestClientService();
                // A new service object is made for each send; its boolean result alone decides
                // which message the user sees and what is returned.
                isMailSent = notificationRestClientService.SendEmail(emailRequest);
                if (isMailSent)
                {
                    Window message = new CustomMessagebox(MessageType.Success, StringConstants.EmailSuccessMsg);
                    if (message != null)
                    {
                        ShowDialog(message);
                    }
                }
                else
                {
                    Window message = new CustomMessagebox(MessageType.Failure, StringConstants.EmailFailureMsg);
                    if (message != null)
                    {
                        ShowDialog(message);
                    }
                }
            }

            return isMailSent;
        }
    }
}
