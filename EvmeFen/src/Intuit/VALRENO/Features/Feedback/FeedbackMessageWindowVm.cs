/*
 * Sends a feedback request and uploads its attachments on a background worker, exposing progress
 * text and close-button visibility for binding. SendFeedback sets a wait cursor and starts the
 * worker. OnSendFeedback serializes the request to JSON and posts it through
 * FeedbackClientService. It then uploads each request attachment whose name matches one in the
 * response, to that response entry's upload URI. OnSendFeedbackCompleted raises the change for
 * ShowCloseButton and clears the cursor.
 */
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.Net;
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Input;

using EvmeFen.Feedback.Model;
using Newtonsoft.Json;

namespace EvmeFen.Feedback
{
    public class FeedbackMessageWindowVm : Garmevo.Interface.App.ViewModelBase
    {
        #region Private Variables

        private string progressMessage;
        private FeedbackRequestData requestData;

        private bool bServiceDown = false;

        /// <summary>
        /// Used to read the per-file upload timeout from a feedback ini file under the common
        /// application data folder.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string Section, string Key, 
    string Default, StringBuilder RetVal, int Size, string FilePath);
        #endregion

        #region Public Properties
        public FeedbackMessageWindowVm(FeedbackRequestData requestData)
        {
            this.requestData=requestData;
            // Stays hidden until the worker sets it visible at the end of the send.
            ShowCloseButton = Visibility.Collapsed;
            CloseCommand = new DelegateCommand<Window>(this.OnCloseCommandExecuted);
        }

        /// <summary>
        /// Progress information on sending the feedback
        /// </summary>
        public string ProgressMessage
        {
            get { return progressMessage; }
            // Raises change notification on every set, including the sets made from the worker
            // thread in OnSendFeedback.
            set { progressMessage = value; RaisePropertyChanged(() => ProgressMessage); }
        }

        /// <summary>
        /// Control to read whether to show the close button
        /// </summary>
        public Visibility ShowCloseButton { get; set; }

        /// <summary>
        /// Command to close the window
        /// </summary>
        public DelegateCommand<Window> CloseCommand { get; set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// Event for command to close the window
        /// </summary>
        /// <param name="obj">Window instance</param>
        private void OnCloseCommandExecuted(Window obj)
        {
            obj.Close();
        }
        /// <summary>
        /// Event on complete of the feedback send method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSendFeedbackCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            RaisePropertyChanged(() => ShowCloseButton);
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Logic to perform data collection, package preparation and sending to the service
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSendFeedback(object sender, DoWorkEventArgs e)
        {
            bool sendFeedback = false;
            this.ProgressMessage = "Please wait while we send the report to Quicken." + Environment.NewLine + "This can take some time.";
            // Serialized with Newtonsoft.Json default settings and used as the POST body.
            string requestBody = JsonConvert.SerializeObject(requestData);
            string responseBody = string.Empty;

            var feedbackClientService = new FeedbackClientService();

            try
            {
                if (feedbackClientService.FeedbackServiceRequest(requestBody, out responseBody))
                {
                    var feedbackResponseData = JsonConvert.DeserializeObject<FeedbackResponseData>(responseBody);
                    // Names are compared case-insensitively under the current culture. Because of
                    // the break, each response entry uploads at most the first matching request
                    // file, and unmatched entries on either side are skipped.
                    foreach (ResponseAttachment responseAttachment in feedbackResponseData.Attachments)
                    {
                        foreach (RequestAttachment requestAttachment in requestData.Attachments)
                        {
                            if (string.Compare(requestAttachment.Name, responseAttachment.Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                            {
                                StringBuilder value = new StringBuilder(255);

                                string strFIFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                                strFIFilePath += @"\Quicken\Inet\Common\Localweb\Feedback\feedback.ini";


                                // If the ini file or the key is missing, the given default is
                                // used. Convert.ToInt32 then parses it, so non-numeric text
                                // throws, is caught below, and the run ends as a failure.
                                GetPrivateProfileString("FEEDBACK", "TimeoutPerFileUpload",
                            "1800000", value, 255, strFIFilePath);
                                // The content type comes from the file's extension via
                                // MimeMapping.
                                string mineType = MimeMapping.GetMimeMapping(requestAttachment.FilePath);
                                var endPoint = new Endpoint
                                {
                                    Address = responseAttachment.UploadUri,
                                    BasicHttpBinding = new BasicHttpBindingType
                                    {
                                        Method = "PUT",
                                        Timeout = Convert.ToInt32(value.ToString()),
                                        Headers = new BasicHttpBindingTypeHeaders
                                        {
                                            ContentType = mineType,
                                        },
                                    },
                                };
                                var webResponse =
                                     IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
                                var response = webResponse.UploadFile(endPoint, requestAttachment.FilePath);
                                // A failed upload is only logged, and the loop goes on with the
                                // remaining attachments.
                                if (response.StatusCode != (WebExceptionStatus)HttpStatusCode.OK)
                                {
                                    IoC.Resolve<IErrorReport>(
                                    "Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport")
                                    .LogData("FeedbackClientService::UploadFile - did not succeed for file : " + requestAttachment.FilePath, logType.LOGTYPE_ERROR);
                                }

                                break;
                            }
                        }
                    }

                    sendFeedback = true;
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>(
                "Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport")
                .LogData("FeedbackMessageWindowVm::OnSendFeedback - Exception message" + ex.Message, logType.LOGTYPE_ERROR);
            }
            // The final text depends only on sendFeedback, which stays false if the POST failed or
            // anything threw.
            this.ProgressMessage = sendFeedback ? "Thank you for sending the report to Quicken." : "Unable to send report to Quicken, please try again.";
            ShowCloseButton = Visibility.Visible;
            
        }

        /// <summary>
        /// To send feedback report
        /// </summary>
        public void SendFeedback()
        {
            // The wait cursor is cleared in OnSendFeedbackCompleted, which BackgroundWorker raises
            // on the thread that started it when that thread has a UI synchronization context.
            Mouse.OverrideCursor = Cursors.Wait;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += OnSendFeedback;
            bw.RunWorkerCompleted += OnSendFeedbackCompleted;
            bw.RunWorkerAsync();
        }
        #endregion
    }
}
