/*
 * Shows an email preview: the view model's body is written to a temporary HTML file, loaded into
 * an editable WebBrowser, and rewritten whenever the view model calls back through
 * UpdatePaymentLink. Each edit makes the same round trip: read the live DOM, change it, write the
 * temp file, refresh the browser. The To, Cc and Bcc boxes autocomplete the last
 * semicolon-separated entry from the stored email IDs on every key-up except Backspace and Home.
 * On load, a payment link banner may be shown once, with a features.ini key recording that it was
 * shown.
 */
namespace EvmeFen.NotificationManager.NotificationPreview.Views
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net.Mail;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using EvmeFen.NotificationManager.Helper;
    using EvmeFen.NotificationManager.NotificationPreview.ViewModel;
    using Intuit.Dalvevik.Quicken.Interface;
    using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
    using mshtml;
    using Garmevo.Interface.IniReader;
    using Intuit.Dalvevik.Quicken.Capabilities.App;
    using Garmevo.Capabilities.Helper;

    /// <summary>
    /// Interaction logic for NotificationPreview.xaml
    /// </summary>
    public partial class NotificationPreview : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationPreview"/> class.
        /// </summary>
        public NotificationPreview()
        {
            // Any failure during setup is logged and swallowed, so the window can still be shown
            // with whatever was set up before the failure.
            try
            {
                this.InitializeComponent();
                NotificationPreviewVM notificationPreviewVM = new NotificationPreviewVM(this);
                this.DataContext = notificationPreviewVM;
                // Lets the view model edit the displayed HTML without referencing the browser
                // control.
                notificationPreviewVM.UpdatePaymentLink = UpdateWebBrowser;
                // The Browser_Loaded handler is attached only when no debugger is attached, so
                // debugging sessions run without it.
                if (!Debugger.IsAttached)
                {
                    this.RentReminderMailContent.Loaded += this.Browser_Loaded;
                }

                string emailText = notificationPreviewVM.EmailBody;
                // The body goes to the temp file first because the browser is navigated to that
                // file rather than given the string.
                WriteToReminderHTML(emailText);
                // Design mode is switched on after each completed load, which makes the loaded
                // email editable in place.
                this.RentReminderMailContent.LoadCompleted += (s, args) => (this.RentReminderMailContent.Document as IHTMLDocument2).designMode = "On";
                // Path.GetTempPath ends with a directory separator, so plain concatenation gives a
                // full path; WriteToReminderHTML writes to the same path.
                this.RentReminderMailContent.Navigate(Path.GetTempPath() + StringConstants.Reminder_html_file);
            }
            catch (Exception e)
            {
                IErrorReport error = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");

                error.LogData("NotificationPreview::NotificationPreview: Failed with error message - " + e.Message, logType.Error);
            }
        }

        /// <summary>
        /// Updates the web browser.
        /// </summary>
        /// <param name="sourceString">The source string.</param>
        /// <param name="destinationString">The destination string.</param>
        /// <param name="deleteElement">if set to <c>true</c> [delete element].</param>
        private void UpdateWebBrowser(string sourceString, string destinationString, bool deleteElement)
        {
            try
            {
                // The body is read from the live DOM, so edits the user made in design mode are
                // kept in the rewritten file.
                IHTMLDocument2 doc = (IHTMLDocument2)this.RentReminderMailContent.Document;
                string htmlString = doc.body.innerHTML;

                if (!deleteElement)
                {
                    // In replace mode sourceString is a regular expression matched
                    // case-insensitively, so characters such as '.' or '?' in it act as pattern
                    // syntax. Example: pattern "pay" with replacement "X" turns "Pay here" into "X
                    // here".
                    htmlString = Regex.Replace(htmlString, sourceString, destinationString, RegexOptions.IgnoreCase);
                }
                else
                {
                    // In delete mode destinationString is an element id and sourceString is
                    // unused; a missing id leaves the HTML unchanged.
                    mshtml.HTMLDocument document = (HTMLDocument)this.RentReminderMailContent.Document;
                    var domNode = (IHTMLDOMNode)document.getElementById(destinationString);
                    if (domNode != null)
                    {
                        domNode.parentNode.removeChild(domNode);
                    }

                    // Re-read after the removal so the written HTML no longer contains the deleted
                    // node.
                    htmlString = doc.body.innerHTML;
                }

                // Only the body's inner HTML is written back, so anything outside the body in the
                // first version of the file is absent from later versions.
                WriteToReminderHTML(htmlString);
                this.RentReminderMailContent.Refresh(); 
            }
            catch (Exception ex)
            {
                IErrorReport errReportObj = IoC.Resolve<IErrorReport>("Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport");
                errReportObj.LogData("NotificationPreview::UpdateWebBrowser: Failed with error message - " + ex.Message, Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType.Error);
            }
        }

        /// <summary>
        /// Writes to reminder htmL.
        /// </summary>
        /// <param name="htmlContent">Content of the HTML.</param>
        private void WriteToReminderHTML(string htmlContent)
        {
            // FileMode.Create replaces any existing file, so each write holds only the latest
            // HTML; Encoding.UTF8 makes the writer emit a byte order mark, and WriteLine adds a
            // trailing line break.
            using (FileStream fs = new FileStream(Path.GetTempPath() + StringConstants.Reminder_html_file, System.IO.FileMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(fs, Encoding.UTF8))
                {
                    writer.WriteLine(htmlContent);
                }
            }
        }

        /// <summary>
        /// Auto Fill method for email address in To, Cc and Bcc fields
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void AutoFill(object sender)
        {
            List<string> rentReminderMailContentList = new List<string>();

            // With no stored IDs there is nothing to match, and the box is left untouched.
            if ((NotificationPreviewVM.StoredEmailInfo.EmailIDList != null) && (NotificationPreviewVM.StoredEmailInfo.EmailIDList.Length != 0))
            {
                rentReminderMailContentList.AddRange(NotificationPreviewVM.StoredEmailInfo.EmailIDList);
                var myList = rentReminderMailContentList;

                var tboxText = (sender as TextBox).Text;
                string[] s = tboxText.Split(';');
                var prefix = tboxText;
                int prefixStart = 0;
                if (s.Length > 1)
                {
                    prefix = s[s.Length - 1];
                    prefixStart = tboxText.LastIndexOf(prefix);
                }

                if (prefix.Length > 0)
                {
                    // Sorting first makes the alphabetically first matching address win; the
                    // prefix match ignores case.
                    myList.Sort();
                    for (int i = 0; i < myList.Count; i++)
                    {
                        string item = myList[i];
                        if (item.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        {
                            TextBox tb = sender as TextBox;
                            if (tboxText == prefix)
                            {
                                tb.Text = item + ";";
                            }
                            else
                            {
                                tb.Text = tboxText.Remove(prefixStart) + item + ";";
                            }

                            tb.CaretIndex = tboxText.Length;
                            tb.SelectionStart = tboxText.Length;
                            tb.SelectionLength = prefixStart + item.Length + 1 - prefix.Length;
                            // Only the first match is applied.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Loaded event of the Window control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The ini file sits in the machine-wide common application data folder, so the banner
            // flag is shared by all users of the machine.
            IniParser iniParser = new IniParser(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Quicken\\Inet\\Common\\features.ini");

            if (((NotificationPreviewVM)this.DataContext).PaymentBannerRequired)
            {
                //To check "PaymentLinks" Key is availabe in Features.ini or not. 
                if (!iniParser.KeyExists(StringConstants.IniFile_PaymentLinks_key, StringConstants.IniFile_PaymentLinks_Section) && iniParser.Read(StringConstants.IniFile_PaymentLinks_key, StringConstants.IniFile_PaymentLinks_Section, string.Empty) != "TRUE" && !((NotificationPreviewVM)this.DataContext).PaymentSetupCompleted)
                {
                    Point point = SetupPaypalLink.PointToScreen(new Point(0, 0));

                    Window window = new PaymentLinkBanner();
                    ModalDialogHelper.SetParent(window);
                    // Centers the banner under the link. Example: a link at x 400 with width 100
                    // and a banner of width 300 gives Left 300 and a banner center of 450, the
                    // link's center; Top is the link's bottom edge minus 5.
                    window.Left = point.X - (window.Width / 2) + (SetupPaypalLink.Width / 2);
                    window.Top = point.Y - 5 + SetupPaypalLink.Height;
                    // Blocks until the banner closes; the key is then written so the first
                    // condition fails on every later load.
                    window.ShowDialog();

                    iniParser.Write(StringConstants.IniFile_PaymentLinks_key, "TRUE", StringConstants.IniFile_PaymentLinks_Section);
                }
            }
        }

        /// <summary>
        /// Textbox TO field key up event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void TextBox_KeyUp_ToField(object sender, KeyEventArgs e)
        {
            // Backspace and Home are skipped so that removing the selected completion or moving
            // the caret does not trigger a new completion.
            if ((e.Key != Key.Back) && (e.Key != Key.Home))
            {
                AutoFill(sender);
            }
        }

        /// <summary>
        /// Textbox CC field key up event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void TextBox_KeyUp_CcField(object sender, KeyEventArgs e)
        {
            {
                // Same key rule as the To field.
                if ((e.Key != Key.Back) && (e.Key != Key.Home))
                {
                    AutoFill(sender);
                }
            }
        }

        /// <summary>
        /// Textbox BCC field key up event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void TextBox_KeyUp_BccField(object sender, KeyEventArgs e)
        {
            {
                // Same key rule as the To field.
                if ((e.Key != Key.Back) && (e.Key != Key.Home))
                {
                    AutoFill(sender);
                }
            }
        }
    }
}
