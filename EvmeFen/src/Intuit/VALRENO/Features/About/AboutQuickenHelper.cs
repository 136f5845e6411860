/*
 * Opens the About dialogs as modal windows through one shared instance. Each Show method records
 * what it displays in the public properties, builds the view and then blocks in ShowDialog until
 * the user closes it. The Quicken and legal dialogs register their window handle with the app
 * manager resolved from IoC and call DimWindow around the modal show. The validator and converter
 * dialogs only set their parent.
 */
namespace Intuit.VALRENO.Features.About
{
    using Dalvevik.Quicken.Interface.App;
    using Dalvevik.Quicken.Interface.Commanding;
    using Dalvevik.Quicken.Interface;
    using Dalvevik.Services;
    using Dalvevik.Services.Mixpanel;

    using System;
    using System.Resources;
    using System.Windows;
    using System.Windows.Interop;

    using VALRENO.Features.About.Views;
    using Dalvevik.Quicken.Capabilities.App;
    using Garmevo.Capabilities.Helper;

    public class AboutQuickenHelper
    {
        //singleton...

        private static readonly AboutQuickenHelper aboutQuickenHelper = new AboutQuickenHelper();

        public static AboutQuickenHelper Instance
        {
            get
            {
                return aboutQuickenHelper;
            }
        }
        // hide
        private AboutQuickenHelper()
        {
        }

        public string BetaConkDateString
        {
            get;
            set;
        }

        public string SkuFullName
        {
            get;
            set;
        }
        public AboutDialogType AboutDialogType
        {
            get;
            set;
        }
        public string BuildInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Resolves the app manager on each call and returns its subscriber user name unchanged.
        /// </summary>
        public string GetSubscrUserName()
        {
            IQWAppManager mgr = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            return mgr.GetSubscrUserName();
        }

        public void ShowAboutQuickenDialog(String betaConkDate, String skuFullName)
        {
            this.AboutDialogType = AboutDialogType.Quicken;
            this.BetaConkDateString = betaConkDate;
            this.SkuFullName = skuFullName;

            AboutQuickenView dialog = new AboutQuickenView(betaConkDate,  skuFullName);

            ModalDialogHelper.SetParent(dialog);
            IQWAppManager mgr = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            // EnsureHandle creates the native handle before the dialog is shown, so the manager
            // can receive it while the window is not yet visible.
            mgr.SetManagedChildWindow(new WindowInteropHelper(dialog).EnsureHandle());

            mgr.DimWindow(false);
            dialog.ShowDialog();
            mgr.DimWindow(true);
            // This runs only after ShowDialog returns, and setting the handle to IntPtr.Zero
            // undoes the registration made before the show.
            mgr.SetManagedChildWindow(IntPtr.Zero);
        
        }

        public void ShowAboutQuickenLegalDialog()
        {

            AboutLegalView dialog = new AboutLegalView();

            IQWAppManager mgr = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            // Here a null manager still lets the dialog show; only the registration and dimming
            // are skipped.
            if (mgr != null)
            {
                mgr.SetManagedChildWindow(new WindowInteropHelper(dialog).EnsureHandle());
                mgr.DimWindow(false);
            }
            dialog.ShowDialog();

            if (mgr != null)
            {
                mgr.DimWindow(true);
                mgr.SetManagedChildWindow(IntPtr.Zero);
            }

        }
        public void ShowAboutQuickenValidator(String buildString)
        {
            this.AboutDialogType = AboutDialogType.QuickenValidator;
            this.BuildInfo = buildString;
            AboutQuickenView dialog = new AboutQuickenView(buildString, AboutDialogType.QuickenValidator);

            ModalDialogHelper.SetParent(dialog);

            // No app-manager registration or dimming happens for this dialog.
            dialog.ShowDialog();

        }

        public void ShowAboutQuickenConverter(String buildString)
        {
            this.AboutDialogType = AboutDialogType.QuickenConverter;
            this.BuildInfo = buildString;
            AboutQuickenView dialog = new AboutQuickenView(buildString, AboutDialogType.QuickenConverter);

            ModalDialogHelper.SetParent(dialog);

            dialog.ShowDialog();

        }
    }
}
