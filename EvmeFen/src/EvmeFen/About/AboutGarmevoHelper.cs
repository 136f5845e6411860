/*
 * Opens the About family of dialogs through one shared instance, and records the dialog kind and
 * the SKU name or build string on it before each dialog is built. Each Show method sets these
 * properties first and then passes a new view to the shared ShowDialog utility. The legal and
 * stats dialogs change none of them. The subscriber name is fetched on each call from the app
 * manager, which is resolved through IoC.
 */
using Garmevo.Capabilities.App;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using EvmeFen.About.Views;
using Garmevo.Interface;
using Garmevo.Interface.App;

namespace EvmeFen.About
{
    /// <summary>
    /// Process-wide singleton that opens the About family of dialogs and holds state those views
    /// may read.
    /// </summary>
    public class AboutGarmevoHelper
    {
        /// <summary>
        /// The instance is created in the static initializer. With the private constructor below,
        /// Instance always returns this one object, so every caller shares the properties it holds.
        /// </summary>
        private static readonly AboutGarmevoHelper aboutGarmevoHelper = new AboutGarmevoHelper();
        private AboutGarmevoHelper()
        {
        }

        public static AboutGarmevoHelper Instance => aboutGarmevoHelper;
        public string SkuFullName { get; set; }

        public AboutDialogType AboutDialogType { get; set; }

        public string BuildInfo
        {
            get;
            set;
        }

        public string GetSubscrUserName()
        {
            // The manager is resolved on each call instead of being kept in a field.
            var mAppManager = IoC.Resolve<IQWAppManager>("Garmevo.Interface.App.ICQWAppManager");
            return mAppManager.GetSubscrUserName();
        }
        public void ShowAboutGarmevoDialog(string skuFullName)
        {
            // The properties are set before the view is created, so they already hold this call's
            // values when it is built. BuildInfo keeps whatever the last validator or converter
            // call stored.
            AboutDialogType = AboutDialogType.Quicken;
            SkuFullName = skuFullName;
            Common.Utility.UtilityClass.ShowDialog(new AboutGarmevoView(skuFullName));
        }

        public void ShowAboutGarmevoLegalDialog()
        {
            Common.Utility.UtilityClass.ShowDialog(new AboutLegalView());
        }

        public void ShowAboutGarmevoValidator(string buildString)
        {
            AboutDialogType = AboutDialogType.QuickenValidator;
            BuildInfo = buildString;
            Common.Utility.UtilityClass.ShowDialog(new AboutGarmevoView(buildString, AboutDialogType.QuickenValidator));
        }

        public void ShowAboutGarmevoConverter(string buildString)
        {
            AboutDialogType = AboutDialogType.QuickenConverter;
            BuildInfo = buildString;
            Common.Utility.UtilityClass.ShowDialog(new AboutGarmevoView(buildString, AboutDialogType.QuickenConverter));
        }

        /// <summary>
        /// An empty content string does not show stats. It offers a crash prompt, and on OK it
        /// divides by zero, which throws DivideByZeroException. moreInfo is shown below the stats.
        /// </summary>
        public void ShowAboutGarmevoStatsDialog(string content, string moreInfo)
        {
            // Only an exactly empty string takes this branch. A null content is not equal to
            // string.Empty, so it goes to the stats view.
            if (content == string.Empty)
            {
                var result = System.Windows.MessageBox.Show("Garmevo will now end abruptly!!!", "Garmevo crash simulator", System.Windows.MessageBoxButton.OKCancel);
                if(result == System.Windows.MessageBoxResult.OK)
                {
                    int den = 100;
                    int val = 0;
                    int num = den / val;
                }
            }
            else
            {
                Common.Utility.UtilityClass.ShowDialog(new AboutGarmevoStats(content, moreInfo));
            }
        }
    }
}
