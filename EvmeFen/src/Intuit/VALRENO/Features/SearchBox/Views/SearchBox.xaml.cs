/*
 * Runs the search window. The user types into txtMyTextBox, the view model filters the Products
 * list, and Enter, double-click or Escape closes the window, usually after asking the app manager
 * to open a feature. The window captures the mouse for itself and its children, so it also
 * receives clicks that land outside its bounds, and OnMouseUp closes it when that happens.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Intuit.Dalvevik.Quicken.Capabilities.App;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;

namespace EvmeFen.SearchBox.Views
{

    public partial class SearchBox : Window
    {
        public SearchBox()
        {
            InitializeComponent();
            this.DataContext = new SearchAndSelectViewModel(this);
            txtMyTextBox.Focusable = true;
            txtMyTextBox.Focus();
            // OnMouseLeave and OnActivated both reset capture to this window's subtree, so mouse
            // input keeps arriving here after the pointer leaves or the window is activated again.
            Mouse.AddMouseLeaveHandler(this, OnMouseLeave);


            // The final true makes OnMouseUp run even for clicks that a child control has already
            // handled.
            AddHandler(Window.PreviewMouseUpEvent, new MouseButtonEventHandler(OnMouseUp), true);
            this.PreviewKeyDown += TextBox_PreviewKeyDown;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Down in the text box moves focus to the first list item. The key is ignored when it
            // comes from a list item, so the arrow keys still move within the list.
            if(e.Key == Key.Down && (Products.Items.Count >0) && !(e.OriginalSource is ListBoxItem))
            {
                Products.SelectedIndex = 0;
                Products.Focus();
            }
        }

        //Transfer the data to selection view and close search box
        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBox lstBox = sender as ListBox;
            if (lstBox == null || lstBox.SelectedItems.Count == 0)
            {
                return;
            }
            Product product = lstBox.SelectedItems[0] as Product;
            this.Close();

            IQWAppManager iAppMgr = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            // The list paths pass the entry's Menu, which is its INI section, together with false.
            iAppMgr.SetFeaturesFunctionality(product.Menu, false);
        }

        protected override void OnActivated(System.EventArgs e)
        {
            Mouse.Capture(this, CaptureMode.SubTree);
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.Capture(this, CaptureMode.SubTree);
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(this);
            // Positions are relative to the window, so a value below 0 or beyond ActualWidth or
            // ActualHeight means the click was outside it.
            if (position.X < 0 || position.X > this.ActualWidth || position.Y < 0 || position.Y > this.ActualHeight)
            {
                this.Close();
            }
        }


        private void OnKeyDownHandlerListBox(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ListBox lstBox = sender as ListBox;
                if (lstBox == null || lstBox.SelectedItems.Count == 0)
                {
                    return;
                }
                Product product = lstBox.SelectedItems[0] as Product;
                this.Close();
                IQWAppManager iAppMgr = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
                iAppMgr.SetFeaturesFunctionality(product.Menu, false);
            }
            else if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Return)
            {
                bool bFound = false;
                string strSelection = string.Empty;
                IQWAppManager iAppMgr = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
                // Enter with text and a non-empty list looks for the first item whose name
                // contains the text, or is contained in it, ignoring case. Typing "bill" with
                // "Online Bill Pay" listed tracks "uberSearch;listItemSearch:Online Bill Pay" and
                // passes that name with false. When no item qualifies, the typed text is sent
                // under textBoxSearch with true.
                if ((txtMyTextBox.Text.Length > 0) && (Products.Items.Count >0))
                {
                    //check whether sub string is present
                    foreach (Product singleProduct in Products.Items)
                    {
                        if (singleProduct.Name.ToUpperInvariant().Contains(txtMyTextBox.Text.ToUpperInvariant())
                            || (txtMyTextBox.Text.ToUpperInvariant().Contains(singleProduct.Name.ToUpperInvariant()))) 
                        {
                            strSelection = singleProduct.Name;
                            bFound = true;
                            break;
                        }
                    }

                  
                    this.Close();
                    if (bFound)
                    {
                        HelperKeyDownFunctionality("uberSearch;listItemSearch:", strSelection, false);   
                    }
                    else
                    {
                        HelperKeyDownFunctionality("uberSearch;textBoxSearch:", txtMyTextBox.Text, true);
                    }
                }
                else if (txtMyTextBox.Text.Length > 0)
                {
                    HelperKeyDownFunctionality("uberSearch;transactionSearch:", txtMyTextBox.Text, true);
                   

                } // end else

            } //Key return
            else if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void HelperKeyDownFunctionality(string sTracking, string sSearch, bool bFlag)
        {
            IQWAppManager iAppMgr = IoC.Resolve<IQWAppManager>("Intuit.Dalvevik.Quicken.Interface.App.ICQWAppManager");
            //Close the SearchBox before navigating to different location
            this.Close();

            // The tracked text is sTracking followed directly by sSearch, so each prefix ending in
            // ':' gives, for example, "uberSearch;textBoxSearch:word".
            string sTrackingText = sTracking;
            sTrackingText += sSearch;
            IBehaviorTracker pBehaviorTracker = IoC.Resolve<IBehaviorTracker>("Intuit.Dalvevik.Quicken.Interface.App.IBehaviorTracker");
            pBehaviorTracker.TrackUserEvent(sTrackingText);

            iAppMgr.SetFeaturesFunctionality(sSearch, bFlag);
        }

    }
}
