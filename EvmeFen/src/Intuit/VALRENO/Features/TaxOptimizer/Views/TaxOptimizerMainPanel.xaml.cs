/*
 * Code-behind for a panel that hosts a WebBrowser whose page and the app call each other. The page
 * reaches a ScriptManager through ObjectForScripting. The panel calls one page script function,
 * passing an action name, a new GUID and a data argument. A session check stores the pending
 * request in invokeType. When IsSessionActive is later set, true runs and clears that request,
 * while false raises StartSsoEventHandler asynchronously and leaves it pending. Navigation
 * handlers intercept one wizard address and silence dialogs on the browser.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using EvmeFen.TaxOptimizer.ViewModels;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;

namespace EvmeFen.TaxOptimizer.Views
{
    [ExcludeFromCodeCoverage]
    public partial class TaxOptimizerMainPanel : UserControl
    {
        /// <summary>
        /// Raised on a thread-pool thread by the IsSessionActive setter when the session is
        /// inactive, and synchronously by OnStartSsoEventHandler.
        /// </summary>
        public event EventHandler StartSsoEventHandler;
        readonly internal TaxOptimizerMainPanelVm TaxOptimizerMainPanelVm;

        private InvokeType invokeType = InvokeType.None;
        private bool isSessionActive = false;

        /// <summary>
        /// hiddenWindow is only passed on to the view model. Page script reaches the ScriptManager
        /// assigned here as window.external.
        /// </summary>
        public TaxOptimizerMainPanel(Boolean hiddenWindow=false)
        {
            InitializeComponent();
            TaxOptimizerMainPanelVm = new TaxOptimizerMainPanelVm(this, hiddenWindow);
            DataContext = this.TaxOptimizerMainPanelVm;
            this.WebBrowser.ObjectForScripting = new ScriptManager(this);
            this.WebBrowser.Navigating += OnBrowserNavigating;
            this.WebBrowser.Navigated += OnBrowserNavigated;            
        }

        /// <summary>
        /// Selects all the text when a text box gets focus, so typing replaces the old value.
        /// </summary>
        private void TextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox != null)
            {
                textbox.Focus();
                textbox.SelectAll();
            }
        }

        protected virtual void OnStartSsoEventHandler()
        {
            if (StartSsoEventHandler != null)
            {
                StartSsoEventHandler(this, EventArgs.Empty);
            }
        }        

        /// <summary>
        /// Setting false does not clear invokeType, so a pending request still runs the next time
        /// true is set. Only InvokeLocationAnalysisRequest triggers work; other values are left as
        /// they are.
        /// </summary>
        public Boolean IsSessionActive
        {
            get { return isSessionActive; }
            set
            {
                isSessionActive = value;
                if (!isSessionActive)
                {
                    if (StartSsoEventHandler != null)
                    {
                        StartSsoEventHandler.BeginInvoke(this, null, null, null);
                    }
                    return;
                }
                switch (invokeType)
                {
                    case InvokeType.InvokeLocationAnalysisRequest:
                        InvokeScriptForLocationAnalysisRequest();
                        invokeType = InvokeType.None;
                        break;
                    default:
                        break;
                }
            }
        }

        public void StartAlerts()
        {           
            InvokeScriptForAlerts();
        }

        /// <summary>
        /// Does nothing unless the payload XML file exists under the common application data
        /// folder. Percent-encoded sequences in the file become XML character references, for
        /// example A%26B becomes A&amp;amp;B, and a literal apostrophe becomes &amp;apos;. Any
        /// failure, in the file read or in the script call, is logged as an error and not rethrown.
        /// </summary>
        public void InvokeScriptForLocationAnalysisRequest()
        {
            try
            {
                if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Quicken\\Inet\\Common\\Localweb\\TaxOptimizer\\QuickenPayload.xml"))
                {
                    IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Sending Location analysis");
                    IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker").TrackFeatureEvent("sendingPayLoadInTaxOp");
                    string XMLContent = File.ReadAllText(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Quicken\\Inet\\Common\\Localweb\\TaxOptimizer\\QuickenPayload.xml");
                    XMLContent = XMLContent.Replace("%26", "&amp;");
                    XMLContent = XMLContent.Replace("'", "&apos;");
                    XMLContent = XMLContent.Replace("%22", "&quot;");
                    XMLContent = XMLContent.Replace("%5C", "&#92;");
                    XMLContent = XMLContent.Replace("%40", "&#64;");
                    XMLContent = XMLContent.Replace("%3C", "&lt;");
                    XMLContent = XMLContent.Replace("%3E", "&gt;");
                    XMLContent = XMLContent.Replace("%21", "&#33;");
                    XMLContent = XMLContent.Replace("%23", "&#35;");
                    XMLContent = XMLContent.Replace("%24", "&#36;");
                    XMLContent = XMLContent.Replace("%25", "&#37;");
                    XMLContent = XMLContent.Replace("%2A", "&#42;");
                    XMLContent = XMLContent.Replace("%28", "&#40;");
                    XMLContent = XMLContent.Replace("%29", "&#41;");
                    XMLContent = XMLContent.Replace("%3B", "&#59;");
                    XMLContent = XMLContent.Replace("%7B", "&#123;");
                    XMLContent = XMLContent.Replace("%7D", "&#125;");

                    this.WebBrowser.InvokeScript("CallLifeYieldAPI", new object[] { "SetLocationAnalysisRequestData", Guid.NewGuid().ToString(), XMLContent });
                }
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Exception while sending location analysis payload " + ex, logType.Error);
            }
        }

        /// <summary>
        /// Asks the page for alert status with an empty data argument. Errors are logged and not
        /// rethrown.
        /// </summary>
        public void InvokeScriptForAlerts()
        {
            try
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Invoking script for alerts check");
                IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker").TrackFeatureEvent("checkForAlertsInTaxOp");
                this.WebBrowser.InvokeScript("CallLifeYieldAPI", new object[] { "GetAlertStatus", Guid.NewGuid().ToString(), "" });
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Exception while sending alerts check " + ex, logType.Error);
            }
        }

        /// <summary>
        /// Treats the browser as ready only when its current address contains a fixed substring. A
        /// null Source throws inside the try and yields false.
        /// </summary>
        public bool IsBrowserReadyToRunningScripts()
        {
            try
            {
                var result = this.WebBrowser.Source.ToString().Contains("lifeyieldto");
                return result;
            }
            catch (Exception)
            { 
                return false;
            }
        }

        /// <summary>
        /// Stores the request to run once the session is known to be active, then asks the page for
        /// session status with null data. invokeType is set before the call, so it stays pending
        /// even if the call throws. True only means the script call did not throw.
        /// </summary>
        public bool InvokeScriptForSessionStatus(InvokeType invoke)
        {
            try
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Invoking script for session status");
                invokeType = invoke;
                this.WebBrowser.InvokeScript("CallLifeYieldAPI", new object[] { "GetSessionStatus", Guid.NewGuid().ToString(), null });
            }
            catch (Exception ex)
            {
                IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport").LogData("Exception while checking for SSO session " + ex, logType.Error);
                return false;
            }
            return true;            
        }
     
        /// <summary>
        /// Navigation to the fixed wizard address is cancelled and handled in the app by hiding the
        /// browser through the view model. The comparison ignores case.
        /// </summary>
        void OnBrowserNavigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            if (e.Uri.AbsoluteUri.Equals("http://Quicken/Wizard", StringComparison.CurrentCultureIgnoreCase))
            {
                e.Cancel = true;
                TaxOptimizerMainPanelVm.ShowBrowser = false;
            }
        }

        /// <summary>
        /// After each navigation, reads the WPF control's private field that holds the underlying
        /// browser COM object by reflection, then sets its Silent property to true so the browser
        /// shows no dialog boxes such as script error prompts. If the field is missing or empty, it
        /// returns unchanged.
        /// </summary>
        void OnBrowserNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            var webBrowser = this.WebBrowser;

            var fi = typeof(WebBrowser).GetField("_axIWebBrowser2", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (fi == null)
            {
                return;
            }

            object comOjb = fi.GetValue(webBrowser);

            if (comOjb == null)
            {
                return;
            }

            comOjb.GetType().InvokeMember(
                "Silent",
                System.Reflection.BindingFlags.SetProperty,
                null,
                comOjb,
                new object[] { true });
        }

        /// <summary>
        /// Opens the video tour link with the system's default handler.
        /// </summary>
        private void OnWatchVideoTour(object sender, RoutedEventArgs e)
        {
            Process.Start("https://www.youtube.com/watch?v=uak-HAVUcjI");
        }
    }
}
