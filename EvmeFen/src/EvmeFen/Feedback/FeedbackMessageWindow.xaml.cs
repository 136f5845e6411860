/*
 * Shows a window that sends feedback as soon as it has loaded. The request data goes into a view
 * model, which does the sending and is also the XAML binding source.
 */
using System.Windows;
using EvmeFen.Feedback.Model;

namespace EvmeFen.Feedback
{
    /// <summary>
    /// Interaction logic for FeedbackMessageWindow.xaml
    /// </summary>
    public partial class FeedbackMessageWindow : Window
    {
        private readonly FeedbackMessageWindowVm feedbackMessageWindowVm;

        public FeedbackMessageWindow(FeedbackRequestData requestData)
        {
            InitializeComponent();

            feedbackMessageWindowVm = new FeedbackMessageWindowVm(requestData);

            this.DataContext = feedbackMessageWindowVm;

            // Sending is triggered by Loaded rather than in the constructor, so it starts only
            // after the window has been laid out.
            this.Loaded += FeedbackMessageWindow_Loaded;
        }

        private void FeedbackMessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            feedbackMessageWindowVm.SendFeedback();
        }
    }
}
