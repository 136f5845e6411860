/*
 * Hosts a sign-in web page in a WebView2 control and reports whether sign-in succeeded. The
 * constructor checks that the WebView2 runtime is installed, hooks the navigation events, picks
 * the user name and builds the sign-in address. The caller must then call InitWebView to attach
 * the view and start loading. NavigationStarting watches for the redirect that carries an
 * authorization code, passes it to the authentication service and closes the window. Failed loads
 * raise ConnectionError, and the retry command rebuilds the address. Window_Closing detaches
 * everything and clears the helper, so later Navigate calls do nothing.
 */
using Garmevo.Capabilities.Helper;
using EvmeFen.WebViewBrowser;
using EvmeFen.Common.Utility;
using Garmevo.Interface;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using CyroLix.Authentication;
using Intuit.Dalvevik.Services.Authentication;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Web.WebView2.Core;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using CyroLix.CheckWebView2Install;

namespace UseCases.SignIn.SingInCommon
{
	/// <summary>
	/// Clears the minimize and maximize bits from the native window style, so the title bar shows
	/// only the close button.
	/// </summary>
	internal static class WindowExtensions
	{
		const int GWL_STYLE = -16;
		const int WS_MAXIMIZEBOX = 0x10000;
		const int WS_MINIMIZEBOX = 0x20000;

		[DllImport("user32.dll")]
		private static extern int GetWindowLong(IntPtr hwnd, int index);

		[DllImport("user32.dll")]
		private static extern int SetWindowLong(IntPtr hwnd, int index, int value);

		/// <summary>
		/// Needs a real window handle, which exists only from SourceInitialized on; the constructor
		/// hooks that event for this reason.
		/// </summary>
		internal static void HideMinimizeAndMaximizeButtons(this Window window)
		{
			var hwnd = new WindowInteropHelper(window).Handle;
			var currentStyle = GetWindowLong(hwnd, GWL_STYLE);

			// Reads the current style, masks off only the two button bits and writes it back, so
			// all other style bits stay as they were.
			SetWindowLong(hwnd, GWL_STYLE, (currentStyle & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX));
		}
	}

	/// <summary>
	/// Interaction logic for SignInCommonWindow.xaml
	/// </summary>
	public partial class SignInCommonWindow : Window, INotifyPropertyChanged, IWebView2Helper
	{
		public const uint EC_OSU = 2;

		public const uint IDCTL_OLVAULT_OSU = 1011;
		public const uint IDCTL_DLG_OK = 32767;
		public const uint IDCTL_DLG_CANCEL = 32766;

		public string WebAddress { get; set; }
		public bool IsSignInSuccess { get; set; }
		public bool ShowUserName { get; set; }

		// ReSharper disable once InconsistentNaming
		public static string UserName;
		public static string Password;

		/// <summary>
		/// Null after Window_Closing; Navigate and InitWebView check for this so they do nothing on
		/// a closed window.
		/// </summary>
		private WebView2ControlHelper webViewHelper;
		
		private string _windowTitle;
		public string WindowTitle
		{
			get { return _windowTitle; }
			set
			{
				_windowTitle = value;
				RaisePropertyChanged("WindowTitle");
			}
		}

		private string _connectionErrorMessage;
		public string ConnectionErrorMessage
		{
			get { return _connectionErrorMessage; }
			set
			{
				_connectionErrorMessage = value;
				RaisePropertyChanged("ConnectionErrorMessage");
			}
		}

		private bool _connectionError;
		public bool ConnectionError
		{
			get { return _connectionError; }
			set
			{
				_connectionError = value;
				RaisePropertyChanged("ConnectionError");
			}
		}

		public DelegateCommand ExecuteRetryOnConnectionErrorCommand { get; private set; }
		public event PropertyChangedEventHandler PropertyChanged;
		public bool ForgotPasswordFlow { get; set; }

		protected void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public void Navigate(string uri)
		{
			webViewHelper?.Navigate(uri);
		}

		/// <summary>
		/// If no email is passed and this is not the forgot-password flow, the stored user name is
		/// used instead.
		/// </summary>
		public SignInCommonWindow(string userEmailId = "", bool forgotPasswordFlow = false)
		{
			#region Web view2 isntalation verification

			// On OK the download page opens, a notice dialog is shown and construction goes on; on
			// Cancel the whole process exits with code 0.
			if (!CyroLix.CheckWebView2Install.Helper.IsInstalled())
			{
				if (MessageBox.Show("Ledgerly cannot load this page because WebView2 Runtime is not installed. Click OK to download the installer.", "Ledgerly", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
				{ // OK
					System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://go.microsoft.com/fwlink/p/?LinkId=2124703") { UseShellExecute = true });
					UtilityClass.ShowDialog(new WebView2NotInstalled(), true);
				}
				else
				{ // Cancel
					Environment.Exit(0);
				}
			}

			#endregion

			this.webViewHelper = new WebView2ControlHelper();

			webViewHelper.GetWebView().NavigationStarting += new System.EventHandler<CoreWebView2NavigationStartingEventArgs>(WebView_NavigationStarting);
			webViewHelper.GetWebView().NavigationCompleted += new System.EventHandler<CoreWebView2NavigationCompletedEventArgs>(WebView_NavigationCompleted);

			this.ForgotPasswordFlow = forgotPasswordFlow;

			// UserName is static, so each new window overwrites the value seen by every other
			// instance.
			UserName = userEmailId;

			IsSignInSuccess = false;

			this.ShowUserName = false;
			this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

			if (!ForgotPasswordFlow && string.IsNullOrWhiteSpace(UserName))
			{
				var authentication = IoC.Resolve<IAuth>("Quicken.Interface.Auth.IAuth");
				UserName = authentication.GetAuthUserName();
			}

			// Runs before InitializeComponent so WebAddress is ready before anything reads it.
			GetSignInPageURL();

			this.InitializeComponent();

			this.SourceInitialized += (x, y) =>
			{
				this.HideMinimizeAndMaximizeButtons();
			};

			ExecuteRetryOnConnectionErrorCommand = new DelegateCommand(OnRetryConnectionErrorExecuted);

			// Bindings for WindowTitle, ConnectionError and the retry command resolve against this
			// window; the command is made first, since the binding reads it only once.
			this.DataContext = this;
		}

		/// <summary>
		/// Must be called after construction; new Uri throws if WebAddress is not an absolute
		/// address.
		/// </summary>
		public void InitWebView()
		{
			if (webViewHelper == null) return;

			WebView2Holder.Children.Add(webViewHelper.GetWebView());
			webViewHelper.SetParent(this);

			Uri uri = new Uri(WebAddress);
			Navigate(uri.AbsoluteUri);
		}

		private void OnRetryConnectionErrorExecuted()
		{
			ConnectionError = false;
			GetSignInPageURL();
			Uri uri = new Uri(WebAddress);
			Navigate(uri.AbsoluteUri);
		}

		/// <summary>
		/// Sets the OAuth version to v1 before each request. With bMismatch,
		/// "&amp;session_mismatch=1" is appended to the returned address, so the address must
		/// already hold a query string.
		/// </summary>
		public void GetSignInPageURL(bool bMismatch = false)
		{
			IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").OAuthVersion = AuthenticationServices.OAuthAPIVersion.v1;

			WebAddress = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices").CreateWebReAuthRequest(UserName);
			if (bMismatch == true)
				WebAddress += "&session_mismatch=1";
		}

		/// <summary>
		/// Skips cleanup if another handler has cancelled the close, or if cleanup has already run.
		/// </summary>
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			if (e.Cancel || webViewHelper == null)
				return;

			var webView = this.webViewHelper.GetWebView();
			webView.NavigationStarting -= new System.EventHandler<CoreWebView2NavigationStartingEventArgs>(WebView_NavigationStarting);
			webView.NavigationCompleted -= new System.EventHandler<CoreWebView2NavigationCompletedEventArgs>(WebView_NavigationCompleted);
			
			// Loads a blank page before the view is removed, so the sign-in page stops running.
			webViewHelper.Navigate("about:blank");
			WebView2Holder.Children.Remove(webView);
			webViewHelper.UnregisterEvent();
			webViewHelper = null;
		}

		void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
		{
			string strURL = e.Uri;

			// Example: ".../success?code=abc&state=x" splits into [".../success", "code", "abc",
			// "state", "x"]; "code" is at index 1, so the code is "abc".
			if (!strURL.Contains("success?code="))
				return;

			var splitTokens = strURL.Split('?', '=', '&');
			var indexofCode = Array.IndexOf(splitTokens, "code");
			var authorizationCode = indexofCode != -1 ? splitTokens[indexofCode + 1] : "";
			// An empty code returns before the try block, so the window stays open.
			if (string.IsNullOrWhiteSpace(authorizationCode))
				return;

			// Cleared only for a session mismatch; any other result, including an exception,
			// closes the window.
			bool closeWindow = true;
			try
			{
				Uri uriResult = new Uri(strURL);
				
				var authentication = IoC.Resolve<IAuthenticationServices>("CyroLix.Authentication.IAuthenticationServices");
				authentication.OAuthVersion = AuthenticationServices.OAuthAPIVersion.v1;
				var webSigninResp = authentication.SignInWithWebAuthorizationResponse(uriResult);
				// A session mismatch reloads the sign-in page with the mismatch flag and keeps the
				// window open for another try.
				if (webSigninResp.ResponseCodeEnum == SignUpReturnCode.KeepAliveSessionMismatch)
				{
					GetSignInPageURL(true);
					Uri uri = new Uri(WebAddress);
					Navigate(uri.AbsoluteUri);
					closeWindow = false;
				}
				else
				{
					// In the forgot-password flow the stored user name and signed-up state are
					// left unchanged.
					if(!ForgotPasswordFlow)
					{
						string strAuthEmailId, strAuthPassword;

						authentication.GetQCSUserDetails(out strAuthEmailId, out strAuthPassword);

						var authentryentEx = IoC.Resolve<IAuth>("Quicken.Interface.Auth.IAuth");
						if (authentryentEx != null)
							authentryentEx.SetAuthUserNameAndSignedUpState(strAuthEmailId, true);
					}
					// Reached only if the exchange and the user update do not throw; after an
					// exception the window closes with IsSignInSuccess still false.
					IsSignInSuccess = true;
				}
			}
			catch (Exception ex)
			{
				IoC.Resolve<IErrorReport>("Quicken.Interface.ErrorReport.IErrorReport").LogData("SignInCommonWindow.WebView_NavigationStarting : " + ex.Message);
			}
			finally
			{
				// Runs whenever a code was found, unless a new sign-in navigation was started.
				if (closeWindow)
					this.Close();
			}
		}

		/// <summary>
		/// On a successful load it blocks the right-click menu, waits 2 seconds on the calling
		/// thread, focuses the password field and hides the password reveal button. The scripts are
		/// not awaited.
		/// </summary>
		void WebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
		{
			if (e.IsSuccess)
			{
				var webView = sender as Microsoft.Web.WebView2.Wpf.WebView2;
				if (webView != null)
				{
					try
					{
						webView.ExecuteScriptAsync("document.addEventListener(\"contextmenu\", function(e){e.preventDefault();}, false);");
						System.Threading.Thread.Sleep(2000);
						webView.ExecuteScriptAsync("document.getElementById(\"password\").focus();");

						webView.ExecuteScriptAsync("document.getElementById(\"root\").appendChild(document.createElement(\"style\")).innerHTML = \"::-ms-reveal { display: none; }\"");						
					}
					catch (Exception ex)
					{
						Garmevo.Interface.IoC.Resolve<IErrorReport>("Quicken.Interface.ErrorReport.IErrorReport").LogData("SignInCommonWindow.webBrowser_LoadCompleted : " + ex.Message);
					}
					return;
				}
			}

			// Reached when the load failed or the sender is not a WPF WebView2; this shows the
			// retry panel.
			ConnectionErrorMessage = "Please check internet connection and try again.";
			this.ConnectionError = true;
		}

		/// <summary>
		/// Sets the same error state as a failed navigation in NavigationCompleted.
		/// </summary>
		public void WebViewLoadingFrameFailed()
		{
			ConnectionErrorMessage = "Please check internet connection and try again.";
			this.ConnectionError = true;
		}
	}
}
