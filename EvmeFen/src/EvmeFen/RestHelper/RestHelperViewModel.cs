namespace EvmeFen.RestHelper
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Text;
    using System.Windows.Input;
    using Newtonsoft.Json;
    using Garmevo.Interface;
    using Garmevo.Interface.App;
    using Intuit.Dalvevik.Quicken.Interface.App;
    using Intuit.Dalvevik.Quicken.Interface.Commanding;
    using Garmevo.Interface.Net;
    using CyroLix.Authentication;

    /// <summary>
    /// View Model class for REST API Helper Dialog
    /// </summary>
    public class RestHelperViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RestHelperViewModel"/> class.
        /// </summary>
        public RestHelperViewModel()
        {
            // Order matters: SelectedModeIndex indexes this list to pick the HTTP method, and 0
            // means GET.
            this.RestApiModes = new List<string>() { "GET", "POST", "PUT", "DELETE" };
            this.SelectedModeIndex = 0;
            IAuth consoleAuth = IoC.Resolve<IAuth>("Garmevo.Interface.Auth.IAuth");
            DatasetId = consoleAuth.GetQCSDatasetID();
            IAuthenticationServices authenticationService = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
            ServerBaseUrl = authenticationService.GetIUSServerBaseURL();
            IOAuthServices OAuthServices = IoC.Resolve<IOAuthServices>("CyroLix.Authentication.IOAuthServices");
            AuthHeaderToken = OAuthServices.GetAllHeaderTokens();
            this.ExecuteCommand = new DelegateCommand(this.OnExecuteCommand);
        }

        /// <summary>
        /// Gets or sets ResponseHeader
        /// </summary>
        public string ResponseHeader { get; set; }

        /// <summary>
        /// Gets or sets ResponseBody
        /// </summary>
        public string ResponseBody { get; set; }

        /// <summary>
        /// Gets or sets RequestBody String
        /// </summary>
        public string Payload { get; set; }

        /// <summary>
        /// Gets or sets Authorization Access Token
        /// </summary>
        public string[] AuthHeaderToken { get; set; }

        /// <summary>
        /// Gets or sets User services base url
        /// </summary>
        public string ServerBaseUrl { get; set; }

        /// <summary>
        /// Gets or sets the dataset id
        /// </summary>
        public ulong DatasetId { get; set; }

        /// <summary>
        /// Gets or sets SelectedModeIndex
        /// </summary>
        public int SelectedModeIndex { get; set; }

        /// <summary>
        /// Gets or sets Collection of Rest API Mode Types
        /// </summary>
        public List<string> RestApiModes { get; set; }

        /// <summary>
        /// Gets or sets UserEnteredUrlExtension
        /// </summary>
        public string UserEnteredUrlExtension { get; set; }

        /// <summary>
        ///  Gets or sets Command for Execute Button
        /// </summary>
        public DelegateCommand ExecuteCommand { get; set; }

        /// <summary>
        /// Command will be trigerred on Execute Button Triggered
        /// </summary>
        private void OnExecuteCommand()
        {
            this.ResponseBody = string.Empty;
            this.ResponseHeader = string.Empty;
            // The view is notified explicitly because these auto-properties do not raise change
            // events themselves.
            this.RaisePropertyChanged(() => this.ResponseBody); //clear all textboxes
            this.RaisePropertyChanged(() => this.ResponseHeader); //clear all textboxes
            BackgroundWorker serviceCall = new BackgroundWorker();
            serviceCall.DoWork += this.OnRunWorker;
            serviceCall.RunWorkerCompleted += this.OnWorkerCompleted;
            // The wait cursor stays until OnWorkerCompleted clears it.
            Mouse.OverrideCursor = Cursors.Wait;
            serviceCall.RunWorkerAsync();
        }

        /// <summary>
        /// Called on Worker Thread Completed
        /// </summary>
        /// <param name="sender">background worker object</param>
        /// <param name="e">Run Worker Complete Result param</param>
        private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A null result (the worker failed or returned nothing) leaves both boxes as cleared
            // at start, but the cursor is still reset below.
            if (e.Error == null && e.Result != null)
            {
                if (e.Result is WebResult result)
                {
                    if (result.Headers != null)
                    {
                        List<string> responseHeaderKeyValuePair = new List<string>();
                        // Each header becomes "Name : v1,v2" on its own line; headers with no
                        // values are skipped.
                        for (int i = 0; i < result.Headers.Count; i++)
                        {
                            string headerName = result.Headers.GetKey(i);
                            string[] headerValues = result.Headers.GetValues(headerName);
                            if (headerValues != null && headerValues.Length > 0)
                            {
                                string headerValue = headerName + " : " + string.Join(",", headerValues);
                                responseHeaderKeyValuePair.Add(headerValue);
                            }
                        }
                        this.ResponseHeader = string.Join("\n", responseHeaderKeyValuePair);
                    }
                    //refomat response
                    try
                    {
                        using (StringReader reader = new StringReader(result.Response))
                        {
                            using (StringWriter writer = new StringWriter())
                            {
                                JsonTextReader jsonReader = new JsonTextReader(reader);
                                JsonTextWriter jsonWriter = new JsonTextWriter(writer);
                                jsonWriter.Formatting = Formatting.Indented;
                                jsonWriter.WriteToken(jsonReader);
                                this.ResponseBody = writer.ToString();
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        this.ResponseBody = result.Response ?? string.Empty;
                    }
                }
                this.RaisePropertyChanged(() => this.ResponseBody);
                this.RaisePropertyChanged(() => this.ResponseHeader);
            }
            // Reset on every completion so the wait cursor set before RunWorkerAsync never stays
            // stuck.
            Mouse.OverrideCursor = null; //reset cursor
        }
        
        /// <summary>
        /// Does Work on worker thread
        /// </summary>
        /// <param name="sender">background worker object</param>
        /// <param name="e">Do Work argument params</param>
        private void OnRunWorker(object sender, DoWorkEventArgs e)
        {
            // The extension is joined with a single slash, so a leading slash in the entered text
            // yields a double slash in the address.
            Endpoint endpoint = new Endpoint()
            {
                Address = this.ServerBaseUrl + "/" + this.UserEnteredUrlExtension,
                BasicHttpBinding = new BasicHttpBindingType()
                {
                    Method = this.RestApiModes[this.SelectedModeIndex],
                    Timeout = 30000,
                    Headers = new BasicHttpBindingTypeHeaders()
                    {
                        ContentType = "application/json",
                        Accept = "application/json",
                    }
                }
            };
            // The signed-in tokens are read once in the constructor, so a request reuses them even
            // if they change after the dialog opens.
            endpoint.BasicHttpBinding.CustomHeaders = this.AuthHeaderToken;

            // The proxy is resolved on the worker thread, so the request never blocks the UI
            // thread.
            IWebResponse WebAPIServiceProxy = IoC.Resolve<IWebResponse>(typeof(IWebResponse).ToString());
            WebResult webResult;
            // GET and DELETE send no body, so Payload is ignored for them; POST and PUT send
            // Payload as UTF-8.
            if (this.RestApiModes[this.SelectedModeIndex] == "GET" || this.RestApiModes[this.SelectedModeIndex] == "DELETE")
            {
                webResult = WebAPIServiceProxy.GetResponse(endpoint, false);
            }
            else
            {
                webResult = WebAPIServiceProxy.GetPostResponse(endpoint, this.Payload, Encoding.UTF8, false);
            }
            e.Result = webResult;
            return;
        }
    }
}
