/*
 * A WPF window that lets a user preview collected log files and send them under an incident ID. It
 * owns one QWInformationCollector, which starts processing when the window loads. The list box
 * index picks which log text the collector fills in and shows. Send copies the typed ID into the
 * collector, calls ZipAndSend, reports the result and then closes the window. Send is enabled only
 * while the ID text matches the pattern, and keystrokes other than digits, dots and hyphens are
 * blocked.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QInformationSender
{
    public partial class AgentUploadWindow
    {
        /// <summary>
        /// Single collector for the window's lifetime; it holds both the loaded log texts and the
        /// incident ID used by the send step.
        /// </summary>
        private readonly QWInformationCollector qw;
        public AgentUploadWindow()
        {
            InitializeComponent();
            qw = new QWInformationCollector();
            // Wired here so every text change re-checks the ID pattern and toggles SendButton.
            IncidentIdTextBox.TextChanged += IncidentIdTextBox_TextChanged;
        }

       

        private void AppMainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            qw.StartProcessing();
        }

        /// <summary>
        /// This is the click event for sendButton
        /// </summary>
        private void SendButton_Click(object sender, RoutedEventArgs e)
        {
            ViewButton.IsEnabled = false;
            CloseButton.IsEnabled = false;
            qw.IncidentID = IncidentIdTextBox.Text;

            // The call is synchronous, so View and Close stay disabled until it returns true or
            // false.
            var result = qw.ZipAndSend();
            if (result)
            {
                MessageBox.Show("Your log files has been sent.", "Garmevo Log Files");
            }
            else
            {
                MessageBox.Show("Sorry, we were not able to send your log files.\nPlease work with Garmevo Support for next steps.",
                    "Garmevo Log Files");
            }
            //If done file uploading
            CloseButton_Click(null,null);

        }

        private void ViewButton_Click(object sender, RoutedEventArgs e)
        {
            //1.FiInfo.txt
            //2.conn.log
            //3.oldconn.log
            //4.ofx.log
            //5.oldofx.log
            //6.CloudSyncLogs
            //7.oldCloudSyncLogs
            //8.DotNetLog

            int selectedIndex = LogFilesListBox.SelectedIndex;

            int i = selectedIndex;

            // Each index maps to one collector property, and the log is read only while that
            // property is null or empty, so a log is loaded once and reused on later views.
            switch (i)
            {
                case 0:
                    if (string.IsNullOrEmpty(qw.FiInfo))
                    {
                        qw.GetLogFileContents(selectedIndex);
                    }
                    LogFileContentTextBlock.Text = qw.FiInfo;
                    break;
                case 1:
                    if (string.IsNullOrEmpty(qw.ConnLog))
                    {
                        qw.GetLogFileContents(selectedIndex);
                    }
                    LogFileContentTextBlock.Text = qw.ConnLog;
                    break;
                case 2:
                    if (string.IsNullOrEmpty(qw.OldConnLog))
                    {
                        qw.GetLogFileContents(selectedIndex);
                    }
                    LogFileContentTextBlock.Text = qw.OldConnLog;
                    break;
                case 3:
                    if (string.IsNullOrEmpty(qw.OfxLog))
                    {
                        qw.GetLogFileContents(selectedIndex);
                    }
                    LogFileContentTextBlock.Text = qw.OfxLog;
                    break;
                case 4:
                    if (string.IsNullOrEmpty(qw.OldOfxLog))
                    {
                        qw.GetLogFileContents(selectedIndex);
                    }
                    LogFileContentTextBlock.Text = qw.OldOfxLog;
                    break;
                case 5:
                    if (string.IsNullOrEmpty(qw.CloudSyncLog))
                    {
                        qw.GetLogFileContents(selectedIndex);
                    }
                    LogFileContentTextBlock.Text = qw.CloudSyncLog;
                    break;
                case 6:
                    if (string.IsNullOrEmpty(qw.OldCloudSyncLog))
                    {
                        qw.GetLogFileContents(selectedIndex);
                    }
                    LogFileContentTextBlock.Text = qw.OldCloudSyncLog;
                    break;
                case 7:
                    if (string.IsNullOrEmpty(qw.DotNetLoger))
                    {
                        qw.GetLogFileContents(selectedIndex);
                    }
                    LogFileContentTextBlock.Text = qw.DotNetLoger;
                    break;

                // With no selection SelectedIndex is -1, so this branch clears the display instead
                // of reading a log.
                default:
                    LogFileContentTextBlock.Text = "";
                    break;
            }

            LogContentExpander.IsExpanded = true;
            // Set directly because the Expanded handler may not run if the expander was already
            // open.
            LogContentExpander.Height = 300;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            AppMainWindow.Close();
        }

        private void IncidentIdTextBox_TextChanged(object sender, EventArgs e)
        {
            // Unanchored, so the pattern can match anywhere in the string, for example
            // "123456-654321".
            var regex = new Regex(@"\d{6}(-)\d{6}");
            SendButton.IsEnabled = regex.IsMatch(IncidentIdTextBox.ToString());
        }

        private void LogContentExpander_Expanded(object sender, RoutedEventArgs e)
        {
            LogContentExpander.Height = 300;
        }

        private void LogContentExpander_Collapsed(object sender, RoutedEventArgs e)
        {
            LogContentExpander.Height = 0;
        }

        private void IncidentIdTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled discards the typed text, so a key like "a" never reaches
            // the box.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private static bool IsTextAllowed(string text)
        {
            // Any run of characters other than digits, '.' or '-' fails the check; pasted text is
            // not handled here.
            var regex = new Regex("[^0-9.-]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }
    }
}
