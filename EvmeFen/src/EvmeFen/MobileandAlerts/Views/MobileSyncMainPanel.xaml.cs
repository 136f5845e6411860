/*
 * Lets the user reorder dashboard tiles by dragging them in a RadTileView, then saves the new
 * order. Drag-initialize builds an adorner for the dragged element and finds its adorner layer.
 * Drag-start shows the adorner and records the tile's starting position. Preview position changes
 * record where the dragged tile lands, and drag-end shifts positions, copies them into the tile
 * view models and stores them through MobileandAlertsHelper. The adorner, its layer, the dragged
 * tile and the start and end positions are fields shared across these handlers, so they rely on
 * the control raising them in that order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using EvmeFen.Dashboard.Helper;
using EvmeFen.Dashboard.ViewModel;
using EvmeFen.Dashboard.ViewModel.TilesViewModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.DragDrop;

namespace EvmeFen.MobileandAlerts.Views
{
    /// <summary>
    /// Interaction logic for MobileSyncMainPanel.xaml
    /// </summary>
    public partial class MobileSyncMainPanel : UserControl
    {
        public Cursor GrabbingCursor { get; set; }
        private bool isDragging;
        /// <summary>
        /// -1 means no position change of the dragged tile has been seen during the current drag;
        /// drag-end only reorders and saves when this differs.
        /// </summary>
        private int endPosition        = -1;
        private int draggedElementInitialPosition;
        private RadTileViewItem dragElement;
        private TileViewAdorner tileViewAdorner;
        /// <summary>
        /// Set in OnInitialize, then used by drag-start to add the adorner and by drag-completed to
        /// remove it.
        /// </summary>
        private AdornerLayer             adornerLayerPlaceHolder;
        
        public MobileSyncMainPanel()
        {
            InitializeComponent();
            DataContext = MobileandAlertsHelper.Instance.DashboardVm;
            DragDropManager.AddGiveFeedbackHandler(RadTileViewName, OnGiveFeedBack);
            DragDropManager.AddDragInitializeHandler(RadTileViewName, OnInitialize);
            DragDropManager.AddDragDropCompletedHandler(RadTileViewName, OnDragCompleted);
            // Comes from the control's resources; OnGiveFeedBack only replaces the default
            // feedback cursor when this is non-null.
            GrabbingCursor = (Cursor) Resources["CursorGrabbing"];
        }

        private void RadTileView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            TilesViewModelBase.OnTileSizeChanged(sender);
        }
        private void OnInitialize(object sender, DragInitializeEventArgs e)
        {
            UIElement uiElement = e.OriginalSource as UIElement;
            tileViewAdorner = new TileViewAdorner(uiElement);
            if (uiElement != null)
            {
                this.adornerLayerPlaceHolder = AdornerLayer.GetAdornerLayer(uiElement);
            }
        }
        private void OnDragCompleted(object sender, DragDropCompletedEventArgs e)
        {
            this.adornerLayerPlaceHolder?.Remove(this.tileViewAdorner);
        }

        private void OnGiveFeedBack(object sender, GiveFeedbackEventArgs args)
        {
            if (GrabbingCursor != null)
            {
                args.SetCursor(GrabbingCursor);
                args.Handled = true;
            }
        }
        private void RadTileView_TileDragStarted(object sender, TileViewDragEventArgs args)
        {
            RadTileViewName.IsItemsAnimationEnabled = true;
            Mouse.OverrideCursor                    = GrabbingCursor;
            isDragging                              = true;
            // Clears an end position left from an earlier drag, so a drag with no position change
            // saves nothing.
            endPosition                             = -1;

            dragElement = args.DraggedItem as RadTileViewItem;
            if (dragElement == null)
            {
                return;
            }
            draggedElementInitialPosition = dragElement.Position;
            if (isDragging)
            {
                this.adornerLayerPlaceHolder.Add(this.tileViewAdorner);
            }
        }

        private void RadTileView_TileDragEnded(object sender, TileViewDragEventArgs args)
        {
            Mouse.OverrideCursor = null;
            RadTileView parent = args.Source as RadTileView;
            if (parent == null)
            {
                return;
            }
            isDragging = false;

            if (endPosition != -1)
            {

                // Moving forward: every container whose position lies in (start, end] drops by
                // one, e.g. start 1 and end 3 turn positions 2 and 3 into 1 and 2.
                if (draggedElementInitialPosition < endPosition)
                {
                    List<RadTileViewItem> containers = new List<RadTileViewItem>();
                    foreach (var item in parent.Items)
                    {
                        containers.Add(parent.ItemContainerGenerator.ContainerFromItem(item) as RadTileViewItem);
                    }

                    IEnumerable<RadTileViewItem> result = containers
                                                                .Where(c => c != null && c.Position > draggedElementInitialPosition && !(c.Position > this.endPosition))
                                                                .OrderBy(c => c.Position);

                    
                    foreach (RadTileViewItem tile in result)
                    {
                        tile.Position--;
                    }
                }
                else
                {
                    // Moving back or staying put: the dragged tile's position is lowered by start
                    // minus end, one step at a time, e.g. start 4 and end 1 give three decrements,
                    // and equal positions give none.
                    for (int i = 0; i < (draggedElementInitialPosition - endPosition); i++)
                    {
                        dragElement.Position--;
                    }
                }
                // Copies each realized container's final position into its TilesViewModelBase, so
                // the stored positions match what is shown.
                foreach (var item in parent.Items)
                {
                    var dataItemContainer = parent.ItemContainerGenerator.ContainerFromItem(item) as RadTileViewItem;
                    if (dataItemContainer != null)
                    {
                        var tvm = dataItemContainer.DataContext as TilesViewModelBase;
                        if (tvm != null)
                        {
                            tvm.Position = dataItemContainer.Position;
                        }
                    }
                }
                RadTileViewName.BringIntoView();
                MobileandAlertsHelper.Instance.StoreTilePositions();
            }
            // Reset even when nothing moved, and item animation is turned back off once the drag
            // is over.
            endPosition = -1;
            RadTileViewName.IsItemsAnimationEnabled = false;
        }

        private void RadTileView_PreviewTilePositionChanged(object sender, RadRoutedEventArgs e)
        {
            if (isDragging)
            {
                // While dragging, the event is marked handled and only the dragged tile's position
                // is kept as the end position; the tracking event fires on every such change.
                e.Handled = true;
                RadTileViewItem tile = e.OriginalSource as RadTileViewItem;
                if (tile != null && tile == dragElement)
                {
                    endPosition = tile.Position;
                }
                DashboardHelper.Tracker.TrackFeatureEvent( "dashboard:cardReorder;reorderMethod:Drag and drop");
            }
        }

        
    }
}
