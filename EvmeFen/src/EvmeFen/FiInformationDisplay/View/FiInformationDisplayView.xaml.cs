using EvmeFen.FiInformationDisplay.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace EvmeFen.FiInformationDisplay.View
{
    /// <summary>
    /// Interaction logic for FiInformationDisplayView.xaml
    /// </summary>
    public partial class FiInformationDisplayView : UserControl
    {
        public double ToolTipHorizontalOffset { get; set; }

        public FiInformationDisplayView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Custom placement for the FI tooltip: beside the target on the side set by
        /// ShowRightArrow, centred vertically.
        /// </summary>
        public CustomPopupPlacement[] ToolTipPlacementCallback(Size popupSize, Size targetSize, Point offset)
        {
            // Defaults to placing on the left when the DataContext is not the expected view model.
            bool showRightArrow = true;

            if( DataContext is FiInformationDisplayVm  viewModel)
            {
                showRightArrow = viewModel.ShowRightArrow;
            }   

            // Calculate popup position
            // 1. Right-align the popup with the target (left side of the target)            
            double popupLeft = (showRightArrow ? (-popupSize.Width) : popupSize.Width) + ToolTipHorizontalOffset;

            // 2. Vertically center the popup with the target
            double popupTop = -(popupSize.Height - targetSize.Height) / 2;
            // Create a placement that positions the popup beside the target
            return new CustomPopupPlacement[]
            {
                new CustomPopupPlacement(
                    new Point((int)popupLeft, (int)popupTop),
                    PopupPrimaryAxis.Horizontal
                )
            };
        }

    }
}
