/*
 * Code-behind for the LifeHub panel: the constructor creates LifeHubMainPanelViewModel and sets it
 * as DataContext, most buttons forward to that view model, and the rest launch URLs through the
 * shell, save downloaded documents through a save dialog, toggle two popups or forward wheel
 * input. Opening the web app goes through single sign-on until it first succeeds: an app refresh
 * token from the authentication service is put into an /sso URL with an escaped redirect path, and
 * after that the ssoSessionEstablished flag makes later opens use plain URLs. The base URL depends
 * on the running environment. Launch and logging failures are caught and ignored.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using EvmeFen.LifeHub.Models;
using EvmeFen.LifeHub.Providers;
using EvmeFen.LifeHub.ViewModel;
using Garmevo.Interface;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Garmevo.Interface.GarmevoConfig;
using CyroLix.Authentication;

namespace EvmeFen.LifeHub.Views
{
    public partial class LifeHubMainPanel : UserControl
    {
        // Tracks whether an SSO session has been established, so later opens go
        // straight to the target URL instead of exchanging the app refresh token again.
        private bool ssoSessionEstablished;

        // Tracks whether the non-subscriber full-page view was shown this session,
        // so repeat visits can fire the "clicked" event instead of "viewed".
        private bool nonSubscriberTabShownTracked;

        /// <summary>
        /// Creates the view model before assigning DataContext, then applies the initial mode,
        /// which also records the first tab tracking event for this panel.
        /// </summary>
        public LifeHubMainPanel(bool isSubscriber)
        {
            InitializeComponent();
            ViewModel = new LifeHubMainPanelViewModel();
            DataContext = ViewModel;
            SetSubscriberMode(isSubscriber);
        }

        public LifeHubMainPanelViewModel ViewModel { get; }

        /// <summary>
        /// Can be called from any thread: off the UI thread it re-queues itself on the dispatcher
        /// and returns, so the tracking and view model update below run only on the UI thread.
        /// </summary>
        public void SetSubscriberMode(bool isSubscriber)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.InvokeAsync(() => SetSubscriberMode(isSubscriber));
                return;
            }

            // Installs a dispatcher synchronization context when a different one or none is
            // current, so awaits started from this point onward post their continuations back to
            // the dispatcher.
            if (System.Threading.SynchronizationContext.Current is not System.Windows.Threading.DispatcherSynchronizationContext)
                System.Threading.SynchronizationContext.SetSynchronizationContext(
                    new System.Windows.Threading.DispatcherSynchronizationContext(Dispatcher));

            // Subscribers fire the subscriber-click event on every call. Non-subscribers fire
            // "shown" on the first call for this panel and "clicked" on each later one. For
            // example, three non-subscriber calls give shown, clicked, clicked.
            if (isSubscriber)
                LifeHubMixpanelTracker.TrackSubscriberTabClicked();
            else if (!nonSubscriberTabShownTracked)
            {
                nonSubscriberTabShownTracked = true;
                LifeHubMixpanelTracker.TrackNonSubscriberTabShown();
            }
            else
                LifeHubMixpanelTracker.TrackNonSubscriberTabClicked();

            ViewModel.SetSubscriberMode(isSubscriber);
        }

        /// <summary>
        /// Opens the environment's base URL with no SSO step and leaves ssoSessionEstablished
        /// unchanged.
        /// </summary>
        private void OnOpenInAppClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(GetLifeHubBaseUrl())
                {
                    UseShellExecute = true,
                });
            }
            catch
            {
                // Ignore launch failures.
            }
        }

        private void OnOpenItemInLifeHubClick(object sender, RoutedEventArgs e)
        {
            var selected = ViewModel.SelectedGroupItem;
            // With nothing selected the handler returns before any tracking event is sent.
            if (selected == null) return;

            LifeHubMixpanelTracker.TrackOpenInLifeHub();

            var baseUrl = GetLifeHubBaseUrl();
            string url;

            // Only the first successful open uses SSO: the token goes into qcsUserRefreshToken and
            // the item path goes into redirect, both escaped. For example, Id 42 becomes
            // redirect=%2Fitems%2Fids%2F42.
            if (!this.ssoSessionEstablished)
            {
                // Ensure the main thread's user context is set before calling SSO.
                LifeHubApiService.EnsureAuthOnUiThread();
                try
                {
                    var authService = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
                    var refreshToken = authService?.GetProductAppToken(ProductPlatform.Lifehub);
                    // An empty token or any exception falls back to the item's own LifeHubUrl and
                    // leaves the flag false, so the next click tries SSO again.
                    if (!string.IsNullOrWhiteSpace(refreshToken))
                    {
                        url = $"{baseUrl}/sso?qcsUserRefreshToken={Uri.EscapeDataString(refreshToken!)}&redirect={Uri.EscapeDataString("/items/ids/" + selected.Id)}";
                        // The flag is set as soon as the SSO URL is built, before the launch below
                        // runs.
                        this.ssoSessionEstablished = true;
                    }
                    else
                    {
                        url = selected.LifeHubUrl;
                    }
                }
                catch
                {
                    url = selected.LifeHubUrl;
                }
            }
            else
            {
                url = selected.LifeHubUrl;
            }

            // The fallback LifeHubUrl may be blank, and in that case nothing is launched.
            if (!string.IsNullOrWhiteSpace(url))
            {
                try { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); }
                catch { /* ignore */ }
            }
        }

        private void OnLinkedContactClick(object sender, RoutedEventArgs e)
        {
            // Tag holds the linked item's id, and a missing or blank id ends the handler.
            if (sender is not Button btn || btn.Tag is not string id || string.IsNullOrWhiteSpace(id))
                return;

            // Re-read DataContext rather than ViewModel so the navigation is targeted
            // at the panel's current context.
            if (DataContext is not LifeHubMainPanelViewModel vm) return;

            vm.NavigateToLinkedItem(id);

            // Scrolling is queued at Loaded priority so it runs after the pending layout work from
            // the new selection. The selection is checked again at that point because
            // NavigateToLinkedItem may have left nothing selected.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
            {
                if (vm.SelectedGroupItem != null)
                    GroupItemsListView.ScrollIntoView(vm.SelectedGroupItem);
            }));
        }

        private void OnToggleRevealClick(object sender, RoutedEventArgs e)
        {
            // Tag carries the detail field object itself rather than its text, so the toggle acts
            // on that bound object.
            if (sender is not Button btn || btn.Tag is not LifeHubDetailField field)
                return;
            field.IsRevealed = !field.IsRevealed;
        }

        private void OnCopyFieldClick(object sender, RoutedEventArgs e)
        {
            // Empty values are skipped, but whitespace-only values are still copied, unlike the
            // whitespace checks in the other handlers.
            if (sender is not Button btn || btn.Tag is not string value || string.IsNullOrEmpty(value))
                return;

            System.Windows.Clipboard.SetText(value);
        }

        // Matches plain email addresses (user@host.tld) with no protocol or port so
        // they can be opened as mailto: links.
        private static readonly System.Text.RegularExpressions.Regex EmailAddressPattern =
            new(@"^[^@\s]+@[^@\s]+\.[^@\s]+$",
                System.Text.RegularExpressions.RegexOptions.Compiled);

        private void OnFieldLinkClick(object sender, RoutedEventArgs e)
        {
            if (sender is not Button btn || btn.Tag is not string rawUrl || string.IsNullOrWhiteSpace(rawUrl))
                return;

            // A plain email address has no explicit protocol or port, so Windows would
            // otherwise treat it as a URL with an unrecognised protocol. Prepend mailto:
            // so it opens in the default mail client; URLs that already carry a protocol
            // and/or port are left unchanged.
            var url = EmailAddressPattern.IsMatch(rawUrl) ? "mailto:" + rawUrl : rawUrl;

            try { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); }
            catch { /* ignore launch failures */ }
        }

        private void OnPreviewPrevClick(object sender, RoutedEventArgs e)
            => ViewModel.NavigatePrevPreview();

        private void OnPreviewNextClick(object sender, RoutedEventArgs e)
            => ViewModel.NavigateNextPreview();

        private void OnZoomPreviewClick(object sender, RoutedEventArgs e)
        {
            // The zoom button and a click on the preview image both open the lightbox and then
            // focus LightboxOverlay, so keyboard input such as Escape reaches the overlay.
            ViewModel.OpenLightbox();
            LightboxOverlay.Focus();
        }

        private void OnPreviewImageClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ViewModel.OpenLightbox();
            LightboxOverlay.Focus();
        }

        private void OnLearnMoreClick(object sender, RoutedEventArgs e)
        {
            // This fixed support page is the same in every environment, unlike the hosts chosen by
            // GetLifeHubBaseUrl.
            const string url = "https://www.vendor.example/support/lifehub";
            try { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); }
            catch { /* ignore launch failures */ }
        }

        // Forwards mouse wheel from the ListBox/ListView to the outer sidebar ScrollViewer
        // and sets e.Handled so the inner controls don't swallow the gesture.
        private void OnSidebarInnerControlPreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Skips events that are already handled. Otherwise it subtracts Delta because a
            // positive Delta (wheel forward) should move the content up. For example, offset 300
            // with Delta 120 gives 180.
            if (e.Handled) return;
            SidebarScrollViewer.ScrollToVerticalOffset(SidebarScrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }

        private void OnLightboxKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Escape is handled here, and other keys keep routing.
            if (e.Key == Key.Escape)
            {
                ViewModel.CloseLightbox();
                e.Handled = true;
            }
        }

        private void OnLightboxCloseClick(object sender, RoutedEventArgs e)
            => ViewModel.CloseLightbox();

        private void OnLightboxPrevClick(object sender, RoutedEventArgs e)
            => ViewModel.NavigatePrevDocument();

        private void OnLightboxNextClick(object sender, RoutedEventArgs e)
            => ViewModel.NavigateNextDocument();

        /// <summary>
        /// Because the handler is async void, exceptions are caught and logged here instead of
        /// reaching the dispatcher. The finally block clears the wait cursor on every path out of
        /// the try, including the early return.
        /// </summary>
        private async void OnLightboxDownloadClick(object sender, RoutedEventArgs e)
        {
            LifeHubMixpanelTracker.TrackAttachmentDownload();
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                var result = await ViewModel.GetLightboxDocumentBytesAsync();
                // A null result or an empty byte array ends quietly without showing a dialog.
                if (result?.Item1 == null || result.Item1.Length == 0) return;
                var (data, contentType) = result;

                // Only an exact "application/pdf" content type picks PDF defaults. Any other
                // value, null included, defaults to .png with PNG and JPEG filters, and the bytes
                // are written unchanged whatever extension the user picks.
                var isPdf = contentType == "application/pdf";
                var dlg = new SaveFileDialog
                {
                    FileName = ViewModel.SelectedGroupItem?.Name ?? "document",
                    DefaultExt = isPdf ? ".pdf" : ".png",
                    Filter = isPdf
                        ? "PDF files (*.pdf)|*.pdf|All files (*.*)|*.*"
                        : "PNG image (*.png)|*.png|JPEG image (*.jpg)|*.jpg|All files (*.*)|*.*",
                };
                // ShowDialog returns bool?, so only an explicit true writes the file, and
                // cancelling or closing the dialog writes nothing.
                if (dlg.ShowDialog() == true)
                    File.WriteAllBytes(dlg.FileName, data);
            }
            catch (Exception ex)
            {
                LogException("LifeHubMainPanel::" + nameof(OnLightboxDownloadClick), ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Follows the same flow as OnLightboxDownloadClick, but fetches the document selected in
        /// the main view through GetSelectedDocumentBytesAsync.
        /// </summary>
        private async void OnDownloadClick(object sender, RoutedEventArgs e)
        {
            LifeHubMixpanelTracker.TrackAttachmentDownload();
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                var result = await ViewModel.GetSelectedDocumentBytesAsync();
                if (result?.Item1 == null || result.Item1.Length == 0) return;
                var (data, contentType) = result;

                var isPdf = contentType == "application/pdf";
                var dlg = new SaveFileDialog
                {
                    FileName = ViewModel.SelectedGroupItem?.Name ?? "document",
                    DefaultExt = isPdf ? ".pdf" : ".png",
                    Filter = isPdf
                        ? "PDF files (*.pdf)|*.pdf|All files (*.*)|*.*"
                        : "PNG image (*.png)|*.png|JPEG image (*.jpg)|*.jpg|All files (*.*)|*.*",
                };
                if (dlg.ShowDialog() == true)
                    File.WriteAllBytes(dlg.FileName, data);
            }
            catch (Exception ex)
            {
                LogException("LifeHubMainPanel::" + nameof(OnDownloadClick), ex);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void OnSecureButtonClick(object sender, RoutedEventArgs e)
        {
            // The two popups are kept mutually exclusive, so opening one closes the other.
            if (QLHMenuPopup.IsOpen)
                QLHMenuPopup.IsOpen = false;

            // The security event fires only when this click is about to open the popup, not when
            // it closes it.
            if (!SecurityPopup.IsOpen)
                LifeHubMixpanelTracker.TrackDataSecurityClicked();

            SecurityPopup.IsOpen = !SecurityPopup.IsOpen;
        }

        private void OnSecurityPopupClose(object sender, RoutedEventArgs e)
            => SecurityPopup.IsOpen = false;

        private void OnQLHButtonClick(object sender, RoutedEventArgs e)
        {
            // Unlike the security button, toggling this menu sends no tracking event.
            if (SecurityPopup.IsOpen)
                SecurityPopup.IsOpen = false;

            QLHMenuPopup.IsOpen = !QLHMenuPopup.IsOpen;
        }

        private void OnQLHMenuOpenAppClick(object sender, MouseButtonEventArgs e)
        {
            // Each menu entry closes the menu, records the web-app open and hands its own path to
            // OpenInAppWithRedirect.
            QLHMenuPopup.IsOpen = false;
            LifeHubMixpanelTracker.TrackOpenLifeHubWebApp();
            OpenInAppWithRedirect("/");
        }

        private void OnQLHMenuAddItemClick(object sender, MouseButtonEventArgs e)
        {
            QLHMenuPopup.IsOpen = false;
            LifeHubMixpanelTracker.TrackOpenLifeHubWebApp();
            OpenInAppWithRedirect("/items/new");
        }

        private void OnQLHMenuSettingsClick(object sender, MouseButtonEventArgs e)
        {
            QLHMenuPopup.IsOpen = false;
            LifeHubMixpanelTracker.TrackOpenLifeHubWebApp();
            OpenInAppWithRedirect("/settings/members");
        }

        // Attempts SSO login when no established session exists, then opens the target path.
        // Falls back to opening the path directly when SSO is unavailable (not signed in, timeout, etc.).
        private void OpenInAppWithRedirect(string redirectPath)
        {
            var baseUrl = GetLifeHubBaseUrl();
            string url;

            // Follows the same SSO rule as OnOpenItemInLifeHubClick, but the fallback is the base
            // URL plus redirectPath rather than an item URL. For example, "/settings/members"
            // without a session opens the base host followed by /settings/members.
            if (!this.ssoSessionEstablished)
            {
                // Ensure the main thread's user context is set before calling SSO.
                LifeHubApiService.EnsureAuthOnUiThread();
                try
                {
                    var authService = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
                    var refreshToken = authService?.GetProductAppToken(ProductPlatform.Lifehub);
                    if (!string.IsNullOrWhiteSpace(refreshToken))
                    {
                        // The redirect path is escaped so its slashes survive inside the query
                        // string, and the SSO endpoint receives it as one value.
                        url = $"{baseUrl}/sso?qcsUserRefreshToken={Uri.EscapeDataString(refreshToken!)}&redirect={Uri.EscapeDataString(redirectPath)}";
                        this.ssoSessionEstablished = true;
                    }
                    else
                    {
                        url = baseUrl + redirectPath;
                    }
                }
                catch
                {
                    url = baseUrl + redirectPath;
                }
            }
            else
            {
                url = baseUrl + redirectPath;
            }

            OpenInBrowser(url);
        }

        /// <summary>
        /// Shared by the menu entries, and it catches and ignores shell launch failures just like
        /// the inline launches above.
        /// </summary>
        private static void OpenInBrowser(string url)
        {
            try { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); }
            catch { /* ignore launch failures */ }
        }

        private static void LogException(string context, Exception ex)
        {
            // Resolves the error reporter on every call and writes the context plus the
            // exception's ToString to file. Failure to resolve or to write is swallowed.
            try { IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>("Garmevo.Interface.ErrorReport.IErrorReport").LogData("Exception in " + context + ": " + ex, logType.File); }
            catch { /* no-op — logging must never throw */ }
        }

        private static string GetLifeHubBaseUrl()
        {
            // Staging, QA automation and development modes each map to their own host, and any
            // other mode falls through to the default host.
            return ConfigInfo.Instance.GetGarmevoRunningEnvironment() switch
            {
                ConfigInfo.EnvironmentMode.Staging      => "https://lifehub-stg.vendor-cs.example",
                ConfigInfo.EnvironmentMode.QaAutomation => "https://lifehub-qa.vendor-cs.example",
                ConfigInfo.EnvironmentMode.Develop      => "https://lifehub-bld.vendor-cs.example",
                _                                       => "https://lifehub.vendor.example",
            };
        }
    }
}
