using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Diagnostics;

using EvmeFen.PasswordResetHandler.ViewModel;
using System.Windows.Navigation;
using System.Windows.Data;

namespace EvmeFen.PasswordResetHandler.Views
{
    /// <summary>
    /// Interaction logic for SecurityQuestions.xaml
    /// </summary>
    public partial class SecurityQuestionsPage : Page
    {
        public SecurityQuestionsPage(Window mainModelWindow)
        {
            InitializeComponent();

            SecurityQuestionsPageVM viewModel = new SecurityQuestionsPageVM(mainModelWindow)
            {
                CurrentPage = this,
                MainModalWindow = mainModelWindow
            };
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Turns &lt;b&gt;...&lt;/b&gt; markers in the text into Bold and plain runs. For example,
        /// "&lt;b&gt;Q&lt;/b&gt; text" becomes a bold "Q" followed by a plain " text". Nested or
        /// unmatched tags are not handled.
        /// </summary>
        public void GetFormattedText(TextBlock tb)
        {
            //Getting formatted text from resource file.
            var runs = tb.Text.Split(new[] { "<b>", "</b>" }, System.StringSplitOptions.RemoveEmptyEntries);

            //Rendering plain text when no bold tag is added in the string.
            bool isbold = false;
            // Runs alternate between bold and plain, so the first run is bold only when the text
            // starts with a tag.
            if (tb.Text.StartsWith("<b>"))
            {
                isbold = true;
            }

            // Text is cleared before inlines are added. Otherwise the raw tagged string would stay
            // in front of the new runs.
            tb.Text = string.Empty;

            //Rendering text with bold formatting.
            foreach (var run in runs)
            {
                if (isbold)
                {
                    tb.Inlines.Add(new Bold(new Run(run)));
                }
                else
                {
                    tb.Inlines.Add(new Run(run));
                }

                isbold = !isbold;
            }
        }

        private void TextBlock_Securityque2_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            GetFormattedText(sender as TextBlock);
        }

        private void TextBlock_Securityque3_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            GetFormattedText(sender as TextBlock);
        }

        private void TextBlock_Securityque4_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            GetFormattedText(sender as TextBlock);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            //Track launch garmevo support page
            Utility.TrackEvent(StringConstants.Tracking_LaunchedGarmevoSupportPage_NoData);
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void TextBox_Securityque3_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Input is rejected when the resulting text would not match. For example, "12.3" is
            // accepted, but typing a third decimal digit ("12.345") is blocked.
            e.Handled = !IsNumeric(textBox.Text + e.Text);
        }

        private void TextBox_Securityque2_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            e.Handled = !IsNumeric(textBox.Text + e.Text);
        }

        /// <summary>
        /// Empty text matches. The pattern allows digits, an optional dot and at most two digits
        /// after it.
        /// </summary>
        private bool IsNumeric(string text)
        {
            Regex regex = new Regex(@"^\d*\.?\d{0,2}$");
            return regex.IsMatch(text);
        }
    }
}
