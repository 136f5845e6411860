namespace EvmeFen.WebLinks.Helper
{
    using System;
    using System.Drawing;
    using System.Windows;
    using EvmeFen.Common.Utility;
    using EvmeFen.WebLinks.Model;
    using EvmeFen.WebLinks.Views;
    using Garmevo.Interface;
    using ErrorReporting = Garmevo.Interface.ErrorReport;

    /// <summary>
    /// Defines the <see cref="PaypalHelper" />.
    /// </summary>
    public class PaypalHelper
    {
        #region Members

        /// <summary>
        /// Defines the paypalHelperInstance.
        /// </summary>
        private static readonly PaypalHelper paypalHelperInstance = new PaypalHelper();

        /// <summary>
        /// Defines the _webLinksInfo.
        /// </summary>
        private WebLinksInfo _webLinksInfo;

        #endregion

        #region Getter/Setter

        /// <summary>
        /// Initializes a new instance of the <see cref="PaypalHelper"/> class.
        /// </summary>
        private PaypalHelper() { }

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static PaypalHelper Instance
        {
            get { return paypalHelperInstance; }
        }
        /// <summary>
        /// Opens the banner modally, centred on the parent with a fixed 125 offset and 300 above
        /// its top; for a rectangle from 100 to 500, Left is 100 + 200 - 125 = 175.
        /// </summary>
        public void LaunchWebLinksBanner(Rectangle parentControlRect)
        {
            Window window = new WebLinksBanner() { Left = parentControlRect.Left + (parentControlRect.Right - parentControlRect.Left)/2 - 125, Top = parentControlRect.Top - 300 };
            UtilityClass.ShowDialog(window);
        }


        /// <summary>
        /// The LaunchPaypalSetupDialog.
        /// </summary>
        /// <param name="webLinksInfo">The webLinksInfo<see cref="string"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        public string LaunchPaypalSetupDialog(string webLinksInfo)
        {
            // Parsed before the dialog opens so the WebLinksPage can read and edit it through
            // WebLinksInfoObj.
            _webLinksInfo = ReflectionUtils.JsonDeserializer<WebLinksInfo>(webLinksInfo);
    
            // Dialog failures are logged and swallowed, and whatever _webLinksInfo then holds is
            // still serialized and returned.
            try
            {
                Window w = new WebLinksPage();
                UtilityClass.ShowDialog(w);
            }
            catch (Exception e)
            {
                IoC.Resolve<ErrorReporting.IErrorReport>(typeof(ErrorReporting.IErrorReport).FullName).LogData($"PaypalHelper.LaunchPaypalSetupDialog : {e.Message}", ErrorReporting.logType.ERRORLOG);
            }
            // Serializing the returned
            return ReflectionUtils.JsonSerializer<WebLinksInfo>(_webLinksInfo);
        }

        /// <summary>
        /// Gets or sets the WebLinksInfoObj.
        /// </summary>
        public WebLinksInfo WebLinksInfoObj
        {
            // The single shared state between LaunchPaypalSetupDialog and the dialog it shows;
            // each launch overwrites it.
            get { return _webLinksInfo; }
            set { _webLinksInfo = value; }
        }

        #endregion
    }
}
