/*
 * Lets the user drag a fixed set of named fields around a receipt canvas, keeps each field inside
 * the canvas, and records its new position and size in the view model's layout data. At
 * construction every canvas child gets a move cursor and press/release handlers, and its XAML
 * position is snapshotted for a later restore. After that, the first saved layout flagged as
 * default, if there is one, is applied by element name. A press stores the element, the cursor
 * point and the offset of whichever side anchors the element. Each move with the button held turns
 * the cursor delta into a clamped new offset, writes it to the element and copies it into the
 * layout data. The drag fields are shared state that is valid only from a press until the next
 * release on the element or the next press on the canvas.
 */
namespace EvmeFen.RentReceipt.Views
{
    #region using statements
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Input;
	using System.Windows.Media.Animation;
	using Model;
	using ViewModel;
    #endregion using statements

    /// <summary>
    /// Interaction logic for RentDesignerView.xaml
    /// </summary>
    public partial class RentDesignerView : UserControl
    {
        /// <summary>
        /// Element under drag. A non-null value means a drag is in progress; it is cleared by a
        /// button release on the element or by any new press on the canvas.
        /// </summary>
        private FrameworkElement _elementBeingDragged;
        /// <summary>
        /// Cursor position at the press, in canvas coordinates, from which each move's delta is
        /// measured.
        /// </summary>
        private Point _origCursorLocation;
        /// <summary>
        /// Value of the anchoring horizontal property at the press: Canvas.Left, or Canvas.Right
        /// when only that one is set, or 0 when neither is set.
        /// </summary>
        private double _origHorizOffset;
        /// <summary>
        /// Same as the horizontal offset, but for Canvas.Top or Canvas.Bottom.
        /// </summary>
        private double _origVertOffset;
        /// <summary>
        /// True when Canvas.Left is the horizontal anchor and is the property written during the
        /// drag; false means Canvas.Right is written instead.
        /// </summary>
        private bool _modifyLeftOffset;
        /// <summary>
        /// True when Canvas.Top is the vertical anchor; false means Canvas.Bottom is written
        /// instead.
        /// </summary>
        private bool _modifyTopOffset;
        /// <summary>
        /// Positions of each canvas child as declared in XAML, taken before any saved layout is
        /// applied; the restore-defaults menu item reads them back.
        /// </summary>
        List<CanvasControls> _AllCanvasItems;
        private Window _parentWindow;
        #region Private Variable
        /// <summary>
        /// Created in the constructor and also set as the DataContext. It supplies the saved
        /// layouts to apply and the DesignerDataObj that drags write into.
        /// </summary>
        RentDesignerViewModel viewModel;
        #endregion

        /// <summary>
        /// Constructor to initialize component 
        /// </summary>
        public RentDesignerView(Window parentWindow)
        {
            _parentWindow = parentWindow;
            // InitializeComponent must run first, so that DesigningCanvas and its children exist
            // for the loop below.
            InitializeComponent();
            
            viewModel = new RentDesignerViewModel(parentWindow);
            this.DataContext = viewModel;
            _AllCanvasItems = new List<CanvasControls>();
            // Every child must be a FrameworkElement, because the result of the as-cast is used
            // directly.
            foreach (UIElement UIElement in DesigningCanvas.Children)
            {
                FrameworkElement element = UIElement as FrameworkElement;
                element.Cursor = Cursors.SizeAll;
                element.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnMouseLeftButtonDown);
                element.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(OnPreviewMouseLeftButtonUp);
                // The snapshot is taken before SetLayoutControls runs, so the stored defaults are
                // the XAML positions and not the saved layout.
                SaveControlsDefaultPosition(element);
            }
            // Moves are handled on the canvas rather than on each element, so a drag keeps going
            // when the cursor runs ahead of the element, as long as it stays over the canvas.
            DesigningCanvas.PreviewMouseMove += new MouseEventHandler(OnMouseMove);
            // A press anywhere on the canvas tunnels here before reaching a child, so any earlier
            // drag is ended before a new one may start.
            DesigningCanvas.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnPreviewMouseLeftButtonUp);
            // Runs after the handlers are wired, and it writes only Left and Top.
            SetLayoutControls();
        }

        /// <summary>
        /// This method is used for Setting Layout COntrols
        /// </summary>
        private void SetLayoutControls()
        {
            // Only layouts flagged IsDefault count. When several are flagged, the first in list
            // order is used; when none are, the XAML positions stay.
            List<DesignerData> designerDataList = viewModel.DesignerDataList.Where(x => x.IsDefault == true).ToList();
            if (designerDataList != null && designerDataList.Count > 0)
            {
                DesignerData designerData = designerDataList.ElementAtOrDefault(0);
                if (designerData != null)
                {
                    // Elements are matched by name. A child whose name is not one of the eleven
                    // listed keeps its position, and so does a listed child whose rect is null.
                    foreach (UIElement UIElement in DesigningCanvas.Children)
                    {
                        FrameworkElement element = UIElement as FrameworkElement;
                        if (element.Name.CompareTo("Title") == 0)
                        {
                            if (designerData.RectTitle != null)
                            {
                                // Only Left and Top are written. If the XAML places the element
                                // with Right or Bottom, those values remain set as well, and
                                // Canvas gives Left and Top precedence over them.
                                element.SetValue(Canvas.LeftProperty, designerData.RectTitle.x);
                                element.SetValue(Canvas.TopProperty, designerData.RectTitle.y);
                            }
                        }
                        else if (element.Name.CompareTo("Date") == 0)
                        {
                            if (designerData.RectReceiptDate != null)
                            {
                                element.SetValue(Canvas.LeftProperty, designerData.RectReceiptDate.x);
                                element.SetValue(Canvas.TopProperty, designerData.RectReceiptDate.y);
                            }
                        }
                        else if (element.Name.CompareTo("ReceiptNumber") == 0)
                        {
                            if (designerData.RectReceiptNum != null)
                            {
                                element.SetValue(Canvas.LeftProperty, designerData.RectReceiptNum.x);
                                element.SetValue(Canvas.TopProperty, designerData.RectReceiptNum.y);
                            }
                        }
                        else if (element.Name.CompareTo("RentFrom") == 0)
                        {
                            if (designerData.RectRentFromDate != null)
                            {
                                element.SetValue(Canvas.LeftProperty, designerData.RectRentFromDate.x);
                                element.SetValue(Canvas.TopProperty, designerData.RectRentFromDate.y);
                            }
                        }
                        else if (element.Name.CompareTo("RentTill") == 0)
                        {
                            if (designerData.RectRentTillDate != null)
                            {
                                element.SetValue(Canvas.LeftProperty, designerData.RectRentTillDate.x);
                                element.SetValue(Canvas.TopProperty, designerData.RectRentTillDate.y);
                            }
                        }
                        else if (element.Name.CompareTo("RentForProperty") == 0)
                        {
                            if (designerData.RectPropertyAddr != null)
                            {
                                element.SetValue(Canvas.LeftProperty, designerData.RectPropertyAddr.x);
                                element.SetValue(Canvas.TopProperty, designerData.RectPropertyAddr.y);
                            }
                        }
                        else if (element.Name.CompareTo("LayoutRentDetail") == 0)
                        {
                            if (designerData.RectRentDetails != null)
                            {
                                element.SetValue(Canvas.LeftProperty, designerData.RectRentDetails.x);
                                element.SetValue(Canvas.TopProperty, designerData.RectRentDetails.y);
                            }
                        }
                        else if (element.Name.CompareTo("LayoutReceivedFrom") == 0)
                        {
                            if (designerData.RectRcvdFromAddr != null)
                            {
                                element.SetValue(Canvas.LeftProperty, designerData.RectRcvdFromAddr.x);
                                element.SetValue(Canvas.TopProperty, designerData.RectRcvdFromAddr.y);
                            }
                        }
                        else if (element.Name.CompareTo("LayoutReceivedBy") == 0)
                        {
                            if (designerData.RectRcvdByAddr != null)
                            {
                                element.SetValue(Canvas.LeftProperty, designerData.RectRcvdByAddr.x);
                                element.SetValue(Canvas.TopProperty, designerData.RectRcvdByAddr.y);
                            }
                        }
                        else if (element.Name.CompareTo("LayoutMOP") == 0)
                        {
                            if (designerData.RectModeOfPayment != null)
                            {
                                element.SetValue(Canvas.LeftProperty, designerData.RectModeOfPayment.x);
                                element.SetValue(Canvas.TopProperty, designerData.RectModeOfPayment.y);
                            }
                        }
                        else if (element.Name.CompareTo("Message") == 0)
                        {
                            if (designerData.RectMessage != null)
                            {
                                element.SetValue(Canvas.LeftProperty, designerData.RectMessage.x);
                                element.SetValue(Canvas.TopProperty, designerData.RectMessage.y);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Even handler for Mouse PreviewMouseLeftButtonUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ending a drag only drops the element reference. The position and layout data were
            // already written on each move, so nothing else needs saving here.
            _elementBeingDragged = null;
        }

        /// <summary>
        /// Method to start dragging a control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender is the child the handler was attached to, not the inner element that was
            // clicked, so a press on any part of a composite field drags the whole field.
            _elementBeingDragged = sender as FrameworkElement;
            // Both the press and each move use canvas coordinates, so the delta does not depend on
            // where inside the element the press lands.
            _origCursorLocation = e.GetPosition(DesigningCanvas);

            // An unset Canvas attached property reads as NaN, and ResolveOffset uses that to tell
            // which sides are actually set.
            double left = Canvas.GetLeft(_elementBeingDragged);
            double right = Canvas.GetRight(_elementBeingDragged);
            double top = Canvas.GetTop(_elementBeingDragged);
            double bottom = Canvas.GetBottom(_elementBeingDragged);

            // For example, with Left unset and Right at 40, the offset is 40 and _modifyLeftOffset
            // is false, so the drag then writes Canvas.Right.
            _origHorizOffset = ResolveOffset(left, right, out _modifyLeftOffset);
            _origVertOffset = ResolveOffset(top, bottom, out _modifyTopOffset);
        }

        /// <summary>
        /// Method to Control move on the editor screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnMouseMove(object sender, MouseEventArgs e)
        {
            // The button state is checked too, because a release outside the element does not
            // clear _elementBeingDragged. Moves made without the button held do nothing.
            if (_elementBeingDragged != null && e.LeftButton == MouseButtonState.Pressed)
            {
                Point cursorLocation = e.GetPosition(DesigningCanvas);

                // Get the current horizontal drag delta
                double newHorizOffset;
                // With a Left anchor the offset grows with the cursor, but with a Right anchor it
                // shrinks, since Canvas.Right is measured from the right edge. For example, offset
                // 50 and a cursor move from X 100 to 130 give Left 80, or Right 20; both move the
                // element 30 units right.
                if (_modifyLeftOffset)
                {
                    newHorizOffset = _origHorizOffset + (cursorLocation.X - _origCursorLocation.X);
                }
                else
                {
                    newHorizOffset = _origHorizOffset - (cursorLocation.X - _origCursorLocation.X);
                }

                // Get the current vertical drag delta
                double newVertOffset;
                // The same rule applies vertically: Top follows the cursor's Y delta, while Bottom
                // moves opposite to it.
                if (_modifyTopOffset)
                {
                    newVertOffset = _origVertOffset + (cursorLocation.Y - _origCursorLocation.Y);
                }
                else
                {
                    newVertOffset = _origVertOffset - (cursorLocation.Y - _origCursorLocation.Y);
                }

                // The rect is the element's would-be bounds in canvas coordinates, whichever side
                // anchors it, so the bounds checks below need no separate anchor cases.
                Rect translatedRect = CalculateDragElementRect(newHorizOffset, newVertOffset);

                // An overflow pins the element to that canvas edge, with the offset translated for
                // the anchor. For example, on a 500-wide canvas a 100-wide element with a Left
                // offset of 450 would reach 550, so the offset becomes 400. Because of the
                // else-if, an element wider than the canvas is pinned to the left edge.
                bool xExceedsLeft = translatedRect.Left < 0;
                bool xExceedsRight = translatedRect.Right > DesigningCanvas.ActualWidth;

                if (xExceedsLeft)
                {
                    newHorizOffset = _modifyLeftOffset ? 0 : DesigningCanvas.ActualWidth - translatedRect.Width;
                }
                else if (xExceedsRight)
                {
                    newHorizOffset = _modifyLeftOffset ? DesigningCanvas.ActualWidth - translatedRect.Width : 0;
                }

                // The vertical check works the same way; if the element is taller than the canvas,
                // the top edge wins.
                bool yExceedsTop = translatedRect.Top < 0;
                bool yExceedsBottom = translatedRect.Bottom > DesigningCanvas.ActualHeight;

                if (yExceedsTop)
                {
                    newVertOffset = _modifyTopOffset ? 0 : DesigningCanvas.ActualHeight - translatedRect.Height;
                }
                else if (yExceedsBottom)
                {
                    newVertOffset = _modifyTopOffset ? DesigningCanvas.ActualHeight - translatedRect.Height : 0;
                }

                // Only the anchoring property is written, so the opposite side keeps whatever
                // value it had.
                if (_modifyLeftOffset)
                {
                    _elementBeingDragged.SetValue(Canvas.LeftProperty, newHorizOffset);
                }
                else
                {
                    _elementBeingDragged.SetValue(Canvas.RightProperty, newHorizOffset);
                }

                if (_modifyTopOffset)
                {
                    _elementBeingDragged.SetValue(Canvas.TopProperty, newVertOffset);
                }
                else
                {
                    _elementBeingDragged.SetValue(Canvas.BottomProperty, newVertOffset);
                }

                // Layout data is updated on every move rather than on release, so the stored rect
                // always matches the last drawn position.
                SaveElementPositions(_elementBeingDragged);
            }
        }

        /// <summary>
        /// this method used for saving the Rec position.
        /// </summary>
        /// <param name="_elementBeingDragged"></param>
        private void SaveElementPositions(FrameworkElement _elementBeingDragged)
        {
            // These names match those in SetLayoutControls. A missing rect is created on the
            // element's first drag; an element with any other name moves on screen, but nothing is
            // recorded for it.
            if (_elementBeingDragged.Name.CompareTo("Title") == 0)
            {
                if (viewModel.DesignerDataObj.RectTitle == null)
                {
                    viewModel.DesignerDataObj.RectTitle = new ControlRect();
                }
                SetPositions(viewModel.DesignerDataObj.RectTitle, _elementBeingDragged);
            }
            else if (_elementBeingDragged.Name.CompareTo("Date") == 0)
            {
                if (viewModel.DesignerDataObj.RectReceiptDate == null)
                {
                    viewModel.DesignerDataObj.RectReceiptDate = new ControlRect();
                }
                SetPositions(viewModel.DesignerDataObj.RectReceiptDate, _elementBeingDragged);
            }
            else if (_elementBeingDragged.Name.CompareTo("ReceiptNumber") == 0)
            {
                if (viewModel.DesignerDataObj.RectReceiptNum == null)
                {
                    viewModel.DesignerDataObj.RectReceiptNum = new ControlRect();
                }
                SetPositions(viewModel.DesignerDataObj.RectReceiptNum, _elementBeingDragged);
            }
            else if (_elementBeingDragged.Name.CompareTo("RentFrom") == 0)
            {
                if (viewModel.DesignerDataObj.RectRentFromDate == null)
                {
                    viewModel.DesignerDataObj.RectRentFromDate = new ControlRect();
                }
                SetPositions(viewModel.DesignerDataObj.RectRentFromDate, _elementBeingDragged);
            }
            else if (_elementBeingDragged.Name.CompareTo("RentTill") == 0)
            {
                if (viewModel.DesignerDataObj.RectRentTillDate == null)
                {
                    viewModel.DesignerDataObj.RectRentTillDate = new ControlRect();
                }
                SetPositions(viewModel.DesignerDataObj.RectRentTillDate, _elementBeingDragged);
            }
            else if (_elementBeingDragged.Name.CompareTo("RentForProperty") == 0)
            {
                if (viewModel.DesignerDataObj.RectPropertyAddr == null)
                {
                    viewModel.DesignerDataObj.RectPropertyAddr = new ControlRect();
                }
                SetPositions(viewModel.DesignerDataObj.RectPropertyAddr, _elementBeingDragged);
            }
            else if (_elementBeingDragged.Name.CompareTo("LayoutRentDetail") == 0)
            {
                if (viewModel.DesignerDataObj.RectRentDetails == null)
                {
                    viewModel.DesignerDataObj.RectRentDetails = new ControlRect();
                }
                SetPositions(viewModel.DesignerDataObj.RectRentDetails, _elementBeingDragged);
            }
            else if (_elementBeingDragged.Name.CompareTo("LayoutReceivedFrom") == 0)
            {
                if (viewModel.DesignerDataObj.RectRcvdFromAddr == null)
                {
                    viewModel.DesignerDataObj.RectRcvdFromAddr = new ControlRect();
                }
                SetPositions(viewModel.DesignerDataObj.RectRcvdFromAddr, _elementBeingDragged);
            }
            else if (_elementBeingDragged.Name.CompareTo("LayoutReceivedBy") == 0)
            {
                if (viewModel.DesignerDataObj.RectRcvdByAddr == null)
                {
                    viewModel.DesignerDataObj.RectRcvdByAddr = new ControlRect();
                }
                SetPositions(viewModel.DesignerDataObj.RectRcvdByAddr, _elementBeingDragged);
            }
            else if (_elementBeingDragged.Name.CompareTo("LayoutMOP") == 0)
            {
                if (viewModel.DesignerDataObj.RectModeOfPayment == null)
                {
                    viewModel.DesignerDataObj.RectModeOfPayment = new ControlRect();
                }
                SetPositions(viewModel.DesignerDataObj.RectModeOfPayment, _elementBeingDragged);
            }
            else if (_elementBeingDragged.Name.CompareTo("Message") == 0)
            {
                if (viewModel.DesignerDataObj.RectMessage == null)
                {
                    viewModel.DesignerDataObj.RectMessage = new ControlRect();
                }
                SetPositions(viewModel.DesignerDataObj.RectMessage, _elementBeingDragged);
            }
        }

        
        /// <summary>
        /// This method is used for Set the Position
        /// </summary>
        /// <param name="controlRect"></param>
        /// <param name="_elementBeingDragged"></param>
        private void SetPositions(ControlRect controlRect, FrameworkElement _elementBeingDragged)
        {
            // RenderSize is the size from the last layout pass, so cx and cy hold the rendered
            // size rather than any requested Width or Height.
            Size elementSize = _elementBeingDragged.RenderSize;

            controlRect.cx = elementSize.Width;
            controlRect.cy = elementSize.Height;
            // x and y are read from Canvas.Left and Canvas.Top only, so for an element placed
            // solely through Right or Bottom they read as NaN.
            controlRect.x = Canvas.GetLeft(_elementBeingDragged);
            controlRect.y = Canvas.GetTop(_elementBeingDragged);
        }

        #region Drag and Set Locations
        /// <summary>
        /// side1 wins whenever it is set, even if side2 is set as well. For example, (NaN, 40)
        /// returns 40 with useSide1 false, while (10, 40) returns 10 with useSide1 true.
        /// </summary>
        private static double ResolveOffset(double side1, double side2, out bool useSide1)
        {
            // Figure out which side we should use as the reference
            useSide1 = true;
            double result;
            if (double.IsNaN(side1))
            {
                if (double.IsNaN(side2))
                {
                    // Neither side1 nor side 2 is set; use the left side
                    result = 0;
                }
                else
                {
                    // Only side2 is set
                    result = side2;
                    useSide1 = false;
                }
            }
            else
            {
                // The left side is alone or primary
                result = side1;
            }
            return result;
        }

        /// <summary>
        /// Turns the anchor offsets into the element's bounds in canvas coordinates. With a right
        /// anchor, x is the canvas width minus the offset minus the element width: canvas 500,
        /// Right 20 and width 100 place the element from 380 to 480. With no element it returns an
        /// empty rect at the origin, which OnMouseMove never asks for.
        /// </summary>
        private Rect CalculateDragElementRect(double newHorizOffset, double newVertOffset)
        {
            Rect elementRect = new Rect();

            if (_elementBeingDragged != null)
            {
                Size elementSize = _elementBeingDragged.RenderSize;

                double x;
                if (_modifyLeftOffset)
                {
                    x = newHorizOffset;
                }
                else
                {
                    x = DesigningCanvas.ActualWidth - newHorizOffset - elementSize.Width;
                }

                double y;
                if (_modifyTopOffset)
                {
                    y = newVertOffset;
                }
                else
                {
                    y = DesigningCanvas.ActualHeight - newVertOffset - elementSize.Height;
                }

                elementRect.Size = elementSize;
                elementRect.Location = new Point(x, y);
            }

            return elementRect;
        }
        #endregion
        /// <summary>
        /// This method is used for saving the element defaults
        /// </summary>
        /// <param name="frameworkElement"></param>
        private void SaveControlsDefaultPosition(FrameworkElement frameworkElement)
        {
            // All four attached values are recorded, NaN for unset sides included, so a restore
            // also brings back the original anchoring.
            CanvasControls all = new CanvasControls();
            all.PanelElement = frameworkElement;
            all.Left = Convert.ToDouble(Canvas.GetLeft(frameworkElement));
            all.Right = Convert.ToDouble(Canvas.GetRight(frameworkElement));
            all.Top = Convert.ToDouble(Canvas.GetTop(frameworkElement));
            all.Bottom = Convert.ToDouble(Canvas.GetBottom(frameworkElement));
            _AllCanvasItems.Add(all);
        }

        /// <summary>
        /// this method is used for Setting the default values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Set_Default_Click(object sender, RoutedEventArgs e)
        {
            // Writing all four values back, NaN included, undoes a drag on either anchor and makes
            // the next press pick the same anchor as the XAML. Only the on-screen positions change
            // here; the rects in DesignerDataObj keep their last dragged values.
            foreach (CanvasControls CanvasItem in _AllCanvasItems)
            {
                CanvasItem.PanelElement.SetValue(Canvas.LeftProperty, CanvasItem.Left);
                CanvasItem.PanelElement.SetValue(Canvas.RightProperty, CanvasItem.Right);
                CanvasItem.PanelElement.SetValue(Canvas.TopProperty, CanvasItem.Top);
                CanvasItem.PanelElement.SetValue(Canvas.BottomProperty, CanvasItem.Bottom);
            }
        }
    }
}
