/*
 * Window that shows progress while feedback is sent. It builds its view model from the request
 * data, binds it as DataContext, and starts the send from the Loaded event.
 */
#region Namespaces

using EvmeFen.Feedback.Model;
using System.Windows;

#endregion

namespace EvmeFen.Feedback
{
    /// <summary>
    /// Interaction logic for FeedbackMessageWindow.xaml
    /// </summary>
    public partial class FeedbackMessageWindow : Window
    {
        #region Private Variables

        private readonly FeedbackMessageWindowVm feedbackMessageWindowVm;

        #endregion

        #region Constructors

        public FeedbackMessageWindow(FeedbackRequestData requestData)
        {
            InitializeComponent();
            feedbackMessageWindowVm = new FeedbackMessageWindowVm(requestData);
            DataContext = feedbackMessageWindowVm;
            Loaded += FeedbackMessageWindow_Loaded;
        }

        /// <summary>
        /// The send itself runs on a background worker started by the view model, so this handler
        /// returns at once.
        /// </summary>
        private void FeedbackMessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            feedbackMessageWindowVm.SendFeedback();
        }
        #endregion

    }
}
