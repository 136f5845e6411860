using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using EvmeFen.AddAccount.Utility;
using EvmeFen.AddAccount.ViewModel;

namespace EvmeFen.AddAccount.Views
{
    /// <summary>
    /// Interaction logic for ConnectedAccount.xaml
    /// </summary>
    public partial class ConnectedAccount : Page
    {
        /// <summary>
        /// searchAccountsVM is object of SearchAccountsVM class
        /// </summary>
        readonly SearchAccountsVm searchAccountsVm;

        /// <summary>
        /// addAccountsVM is object of AddAccountVM class
        /// </summary>
        readonly AddAccountVm addAccountsVm;

        /// <summary>
        /// connectedAccountVM is object of ConnectedAccountVM class
        /// </summary>
        readonly ConnectedAccountVm connectedAccountVm;

        /// <summary>
        /// Constructor of class ConnectedAccount
        /// </summary>
        /// <param name="parentWindow"> parent window reference </param>
        /// <param name="isLoanAccountFlow"> Added as part of Loan fix to determine whether flow is Loan account or not </param>
        public ConnectedAccount(Window parentWindow, bool isLoanAccountFlow)
        {
            this.InitializeComponent();

            this.connectedAccountVm = new ConnectedAccountVm(parentWindow, isLoanAccountFlow);

            this.DataContext = connectedAccountVm;

            // The popup is tied to the search box and placed by PlacePopupPositionCustom; it
            // starts closed.
            this.SearchResultDisplay = new SearchAccounts(parentWindow, isLoanAccountFlow)
            {
                Height = 322,
                Width = 744,
                HorizontalOffset = -1,
                PlacementTarget = this.dockSearchBox,
                Placement = System.Windows.Controls.Primitives.PlacementMode.Custom,
                IsOpen = false
            };

            this.SearchResultDisplay.CustomPopupPlacementCallback = new CustomPopupPlacementCallback(this.PlacePopupPositionCustom);

            this.SearchBoxTextBlock.Text = this.connectedAccountVm.WaterMarkText;

            this.searchAccountsVm = this.SearchResultDisplay.DataContext as SearchAccountsVm;

            if (parentWindow != null)
            {
                this.addAccountsVm = parentWindow.DataContext as AddAccountVm;

                parentWindow.LocationChanged += (object c, EventArgs d) =>
                {
                    if (this.SearchResultDisplay.IsOpen)
                    {
                        // Popup has no public way to re-place itself, so its non-public
                        // UpdatePosition is found by reflection; without it the open popup stays
                        // where it was when the window moves. If the method is not found, nothing
                        // is done.
                        MethodInfo m = typeof(System.Windows.Controls.Primitives.Popup).GetMethod("UpdatePosition", BindingFlags.NonPublic | BindingFlags.Instance);
                        m?.Invoke(this.SearchResultDisplay, null);
                    }
                };

                parentWindow.Loaded += (object c, RoutedEventArgs d) =>
                {
                    // Restores the earlier search only when the last-results flag is set and
                    // cached results exist; otherwise the flag is cleared so later typing runs a
                    // fresh search.
                    if (Utility.Utility.GetLastSearchResults() && AddAccountHelper.SearchResults.Count > 0)
                    {
                        this.SearchTextBox.Text = AddAccountHelper.SessionInfo.SelectedFIName;
                        // Puts the caret at the end of the restored name with nothing selected, so
                        // typing adds to it instead of replacing it.
                        this.SearchTextBox.Select(this.SearchTextBox.Text.Length, 0);
                        this.SearchResultDisplay.IsOpen = true;
                        // The popup is opened first and then filled from the cached results,
                        // without a new search.
                        this.searchAccountsVm.RebuildListFromLastSearchResults();
                    }
                    else
                    {
                        Utility.Utility.SetLastSearchResults(false);
                    }
                };
            }
        }

        /// <summary>
        /// If text changed, then call DoPerformSearch Method of SearchAccountVM class 
        /// At least 3 characters need to be entered before the search is performed
        /// </summary>
        /// <param name="sender"> sender reference </param>
        /// <param name="e"> Event arguments </param>
        private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox != null)
            {
                if (textBox.Text.Length > 0)
                {
                    ImageSource imgSource = new BitmapImage(new Uri(@"..\Resources\Images\Clear.png", UriKind.Relative));
                    this.SearchImage.Source = imgSource;
                }
                else
                {
                    ImageSource imgSource = new BitmapImage(new Uri(@"..\Resources\Images\SearchIcon.png", UriKind.Relative));
                    this.SearchImage.Source = imgSource;
                }

                // While cached results are being shown, text changes do not start a search or
                // close the popup; this also covers the text set when the window loads.
                if (!Utility.Utility.GetLastSearchResults() || AddAccountHelper.SearchResults.Count <= 0)
                {
                    // Searches only from three characters on, and only when the view model reports
                    // an internet connection; if not, the popup is left as it is.
                    if (textBox.Text.Length >= 3)
                    {
                        // Performs a check to see if internet is connected or not
                        if (this.connectedAccountVm != null && this.connectedAccountVm.CheckForInternet())
                        {
                            this.searchAccountsVm?.DoPerformSearch(textBox.Text);
                            this.SearchResultDisplay.IsOpen = true;
                        }
                    }
                    else
                    {
                        // Fewer than three characters clears the results, hides Next and closes
                        // the popup.
                        this.searchAccountsVm?.DoPerformCleanup();

                        if (this.addAccountsVm != null)
                        {
                            this.addAccountsVm.ShowNextButton = false;
                        }

                        this.SearchResultDisplay.IsOpen = false;
                    }
                }

                textBox.Focus();

                // Saved on every change, so the name can be put back into the box when the window
                // loads again.
                AddAccountHelper.SessionInfo.SelectedFIName = textBox?.Text;
            }
        }

        /// <summary>
        /// Clears the last search option
        /// </summary>
        /// <param name="sender"> sender reference </param>
        /// <param name="e"> Event arguments </param>
        private void SearchImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing the cache first means the TextChanged raised by the Clear below takes the
            // normal path and closes the popup.
            AddAccountHelper.SearchResults.Clear();

            this.SearchTextBox.Clear();
            this.SearchTextBox.Focus();

            if (this.addAccountsVm != null && this.addAccountsVm.ShowNextButton)
            {
                this.addAccountsVm.ShowNextButton = false;
            }
        }

        /// <summary>
        /// Key down events, Specifically called for Enter key
        /// </summary>
        /// <param name="sender"> sender reference </param>
        /// <param name="e"> Event arguments </param>
        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && this.searchAccountsVm != null)
            {
                // Enter acts only when an item is highlighted and the popup is open; the popup is
                // closed before the selection is handled.
                if (this.searchAccountsVm.SelectionIndex >= 0 && this.SearchResultDisplay.IsOpen)
                {
                    this.SearchResultDisplay.IsOpen = false;
                    this.searchAccountsVm.OnItemSelected();
                }
            }
        }

        /// <summary>
        /// Placement of search result popup related information
        /// </summary>
        /// <param name="popupSize"> Size of the popup </param>
        /// <param name="targetSize"> Size of the parent </param>
        /// <param name="offset"> Offset of the popup placement </param>
        /// <returns> CustomPopupPlacement is returned</returns>
        private CustomPopupPlacement[] PlacePopupPositionCustom(Size popupSize, Size targetSize, Point offset)
        {
            // The first placement puts the popup 58 units below the search box; the second, at the
            // box's own origin, is the fallback WPF uses when the first does not fit on screen.
            CustomPopupPlacement verticalPosition = new CustomPopupPlacement(new Point(0, 58), PopupPrimaryAxis.Vertical);
            CustomPopupPlacement horizontalPosition = new CustomPopupPlacement(new Point(0, 0), PopupPrimaryAxis.Horizontal);

            CustomPopupPlacement[] ttplaces = new[]
            {
                verticalPosition,
                horizontalPosition
            };

            return ttplaces;
        }
    }
}
