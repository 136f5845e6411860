using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvmeFen.WebLinks.Helper;
using EvmeFen.WebLinks.ViewModel;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Interaction logic for WebLinksPage.xaml
    /// </summary>
    public partial class WebLinksPage : Window
    {
        public WebLinksPage()
        {
            InitializeComponent();
           
            this.DataContext = new WebLinksPageVM(this);
        }

        private void WebLinksPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Set the window position for first time and whenever the location is changed
            SetChildWindowPosition();
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // LocationChanged can fire before the visual tree is connected, when PointToScreen and
            // PresentationSource would fail.
            if (this.IsLoaded)
            {
                // Set the window position for first time and whenever the location is changed
                SetChildWindowPosition();
            }
        }

        /// <summary>
        /// Copies the panel's top-left corner, in device-independent units, into the view model so
        /// child windows can be placed against it.
        /// </summary>
        private void SetChildWindowPosition()
        {
            try
            {
                Point screenPoint = WebLinksPanel.PointToScreen(new Point(0, 0));
                // PointToScreen returns device pixels; TransformFromDevice converts them to WPF
                // units so placement stays right at non-100% DPI.
                Point unitPoint = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice.Transform(screenPoint);
                WebLinksPageVM viewModel = (WebLinksPageVM)this.DataContext;

                viewModel.top = unitPoint.Y;
                viewModel.left = unitPoint.X;           
            }
            catch(Exception ex)
            {
                Intuit.Dalvevik.Quicken.Interface.IoC.Resolve<Intuit.Dalvevik.Quicken.Interface.ErrorReport.IErrorReport>(Garmevo.Interface.ServiceNames.IErrorReport).LogData("WebLinksPage::SetChildWindowPosition - " + ex.Message, Intuit.Dalvevik.Quicken.Interface.ErrorReport.logType.Error);// Log the error message in the error file
            }

        }
    }
}
