/*
 * A WPF window that hosts a multi-step mobile connect wizard in the easyConnectPages content host.
 * The view model raises LoadPages, and the handler reads the page to show from the static
 * EasyConnectHelper.SessionInfo, which the page objects also use to share PageIndex, platform
 * choice, user id and token. When ShowUpdated is set, the sequence has five pages (0–4), with step
 * 3 asking an authentication service for a companion-app token; otherwise it has four pages (0–3).
 * The constructor resets the index before any page is shown, and the help tooltip is built in code
 * each time it opens.
 */
namespace EvmeFen.EasyConnect.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using EvmeFen.AddAccount.Utility;
    using EvmeFen.EasyConnect.ViewModel;
    using EvmeFen.EasyConnect.Resources;
    using Garmevo.Interface;
    using Garmevo.Interface.Controls;
    using CyroLix.Authentication;

    /// <summary>
    /// easy connect view
    /// </summary>
    public partial class EasyConnect : Window
    {
        /// <summary>
        /// easy connect VM object
        /// </summary>
        private readonly EasyConnectVm easyConnectVm;

        /// <summary>
        /// Initializes a new instance of the EasyConnect class
        /// </summary>
        public EasyConnect(bool FromMenu)
        {
            this.InitializeComponent();
            this.easyConnectVm = new EasyConnectVm(this);
            this.DataContext = this.easyConnectVm;
            // SessionInfo is static and outlives each dialog, so without this reset a new dialog
            // would start at whatever page the previous one reached.
            EasyConnectHelper.SessionInfo.PageIndex = 0;
            EasyConnectHelper.SessionInfo.TriggerFromMenu = FromMenu;
            // The first page is set directly because the LoadPages handler is only subscribed on
            // the next line; this matches case 0 in both sequences.
            this.easyConnectPages.Content = new EasyConnectOsSelectionScreen();
            this.easyConnectVm.LoadPages += this.LoadPagesEventHandler;
            // Plain concatenation is used, so the leading backslash of the relative segment
            // supplies the separator after the common application data folder.
            string file = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
                              @"\Quicken\Inet\Common\Localweb\Setup\Progress_Animation.avi";
            this.ProgressBarTimeline.Source = new Uri(file, UriKind.Absolute);

            if (EasyConnectHelper.SessionInfo.SignInOnly)
            {
                // Hidden, unlike Collapsed, keeps the heading's layout space, so the rest of the
                // window does not shift in sign-in-only mode.
                this.Heading.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Handler for DisplayPage event
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event args</param>
        private void LoadPagesEventHandler(object sender, EventArgs e)
        {
            // ShowUpdated picks the sequence; for example, PageIndex 2 shows
            // EasyConnectMobileSignInQR in the updated sequence but EasyConnectMobileSignInInfo
            // otherwise, and index 3 means the token step in one and the final screen in the
            // other.
            if (EasyConnectHelper.SessionInfo.ShowUpdated )
            {
                switch (EasyConnectHelper.SessionInfo.PageIndex)
                {
                    case 0:
                        // Each visit builds a new page instance, so going back re-runs its
                        // constructor and reloads values such as the platform-specific QR image
                        // from SessionInfo.
                        this.easyConnectPages.Content = new EasyConnectOsSelectionScreen();
                        this.NextBtn.Content = "Next";
                        break;
                    case 1:
                        this.easyConnectPages.Content = new EasyConnectQRScanScreen();
                        this.NextBtn.Content = "Next";
                        break;
                    case 2:
                        // No button text is set here, so the button keeps the text it had, which
                        // is "Next" when arriving from page 1.
                        this.easyConnectPages.Content = new EasyConnectMobileSignInQR();
                        break;
                    case 3:
                        this.DoTheThingForSignInQrCode();
                        break;
                    case 4:
                        this.easyConnectPages.Content = new EasyConnectFinalScreen();
                        this.NextBtn.Content = "Done";
                        break;
                    // An index outside the sequence leaves both the current page and the button
                    // text unchanged.
                    default:
                        break;
                }

            }
            else
            {
                switch (EasyConnectHelper.SessionInfo.PageIndex)
                {
                    case 0:
                        this.easyConnectPages.Content = new EasyConnectOsSelectionScreen();
                        this.NextBtn.Content = "Next";
                        break;
                    case 1:
                        this.easyConnectPages.Content = new EasyConnectQRScanScreen();
                        this.NextBtn.Content = "Next";
                        break;
                    case 2:
                        this.easyConnectPages.Content = new EasyConnectMobileSignInInfo();
                        this.NextBtn.Content = "Next";
                        break;
                    case 3:
                        this.easyConnectPages.Content = new EasyConnectFinalScreen();
                        this.NextBtn.Content = "Done";
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Populates image for Page where users can scan to sign in
        /// on their mobile device. 
        /// </summary>
        private void DoTheThingForSignInQrCode()
        {
            this.busyProgress.Visibility = Visibility.Visible; //Start animation for progress wheel    
            // IsAndroidSelected alone decides the platform, so a session where neither button was
            // pressed, with its constructor defaults, requests an iOS token.
            var token = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").GetCompanionAppToken(EasyConnectHelper.SessionInfo.IsAndroidSelected ?
                                                            MobilePlatform.Android : MobilePlatform.IOS);
            this.busyProgress.Visibility = Visibility.Hidden;
            // The token is stored even when empty, so later pages see the result of the most
            // recent request rather than an older token.
            EasyConnectHelper.SessionInfo.RefreshToken = token;
            // A null, empty or whitespace token skips the scan page and goes straight to the final
            // screen with "Done"; the cast gives both branches of the conditional a common type.
            this.easyConnectPages.Content = string.IsNullOrWhiteSpace(token) ? (object)new EasyConnectFinalScreen() : new EasyConnectScanToSignIn();
            if (string.IsNullOrWhiteSpace(token))
            {
                this.NextBtn.Content = "Done";
            }
            else
            {
                this.NextBtn.Content = "Next";
            }
        }

        /// <summary>
        /// This function will handle data to show on the tool tip when the question mark icon is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">event args</param>
        private void ToolTipOpens(object sender, RoutedEventArgs e)
        {
            // The tooltip content is rebuilt on every open, so changes to the resource strings
            // show without reopening the window.
            var converter = new BrushConverter();
            StackPanel panel = new StackPanel();
            panel.Width = 289;
            panel.Background = (Brush)converter.ConvertFrom("#FBFBFB");

            TextBlock header = new TextBlock();
            TextBlock content = new TextBlock();

            header.Foreground = (Brush)converter.ConvertFrom("#2B2B2B");
            header.FontSize = 16d;
            header.FontWeight = FontWeights.Bold;
            header.Margin = new Thickness(20d, 13d, 16d, 20d);
            header.FontFamily = new FontFamily("Segoe UI Regular");

            content.Foreground = (Brush)converter.ConvertFrom("#2B2B2B");

            content.FontSize = 12d;
            content.Margin = new Thickness(20d, 00d, 16d, 20d);
            content.FontFamily = new FontFamily("Segoe UI Regular");
            content.TextWrapping = TextWrapping.Wrap;

            header.Text = EasyConnectResource.ToolTipHeaderGarmevoMobileCompanion;
            // Blank lines after the first and fourth messages split the five resource strings into
            // three groups.
            content.Inlines.Add(EasyConnectResource.ToolTipBlockMobileCompanionMsg1 + "\n\n");
            content.Inlines.Add(EasyConnectResource.ToolTipBlockMobileCompanionMsg2 + "\n");
            content.Inlines.Add(EasyConnectResource.ToolTipBlockMobileCompanionMsg3 + "\n");
            content.Inlines.Add(EasyConnectResource.ToolTipBlockMobileCompanionMsg4 + "\n\n");
            content.Inlines.Add(EasyConnectResource.ToolTipBlockMobileCompanionMsg5 + "\n");

            panel.Children.Add(header);
            panel.Children.Add(content);

            this.EasyConnectToolTip.Content = panel;
            // Assigning the callback here only sets how the tooltip is placed; the sizes and
            // offset passed to it are not used.
            this.EasyConnectToolTip.CustomPopupPlacementCallback = this.PlacePopupPositionCustom;
        }

        /// <summary>
        /// On-close executed
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event args</param>
        private void OnCloseExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

        //position the popup
        /// <summary>
        /// PlacePopupPositionCustom
        /// </summary>
        /// <param name="popupSize">popup size</param>
        /// <param name="targetSize">target size</param>
        /// <param name="offset">popup offset</param>
        private System.Windows.Controls.Primitives.CustomPopupPlacement[] PlacePopupPositionCustom(Size popupSize, Size targetSize, Point offset)
        {
            // WPF tries the placements in order and uses the first that fits on screen, so the
            // popup sits 153 left and 25 below the target, falling back to the target's own
            // origin.
            var placement1 = new System.Windows.Controls.Primitives.CustomPopupPlacement(new Point(-153, 25), System.Windows.Controls.Primitives.PopupPrimaryAxis.Horizontal);
            var placement2 = new System.Windows.Controls.Primitives.CustomPopupPlacement(new Point(0, 0), System.Windows.Controls.Primitives.PopupPrimaryAxis.Vertical);
            return new System.Windows.Controls.Primitives.CustomPopupPlacement[] { placement1, placement2 };
        }
    }
}
