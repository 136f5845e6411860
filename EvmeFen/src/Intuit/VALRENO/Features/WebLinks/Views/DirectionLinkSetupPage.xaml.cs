/*
 * Window whose constructor builds its layout and then makes a new DirectionLinkSetupPageVM, given
 * the incoming data object and this window, its binding source.
 */
using Intuit.Dalvevik.Quicken.Interface.ErrorReport;
using Intuit.Dalvevik.Quicken.Interface;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.WebLinks.Views
{
    /// <summary>
    /// Direction Link Setup Page
    /// </summary>
    public partial class DirectionLinkSetupPage : System.Windows.Window
    {
        #region Constructors
        /// <summary>
        /// Constructor for DirectionLinkSetupPage class
        /// </summary>
        public DirectionLinkSetupPage(object data)
        {
            InitializeComponent();
            // Passing this gives the view model a reference to the window it serves.
            this.DataContext = new ViewModel.DirectionLinkSetupPageVM(data, this);
        }
        #endregion
    }
}
