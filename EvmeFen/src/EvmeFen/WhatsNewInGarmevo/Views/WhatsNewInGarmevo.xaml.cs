/*
 * Hosts a page that shows a series of new-content pages in a web browser control, with a row of
 * dots acting as a carousel to pick between them. The view model supplies the page paths, the
 * number of dots and the current index. The constructor binds the view model, builds the dots and
 * opens the first path. After that, the browser is driven two ways: by the user changing the list
 * box selection, and by the view model's LoadPagesAndCarousel event. Both routes recolour the dots
 * and load the path at the chosen index.
 */
using EvmeFen.WhatsNewInGarmevo.ViewModel;
using EvmeFen.WhatsNewInQuicken;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace EvmeFen.WhatsNewInGarmevo.Views
{
    /// <summary>
    /// Interaction logic for WhatsNewInGarmevo.xaml
    /// </summary>
    public partial class WhatsNewInGarmevo : Page
    {
        /// <summary>
        /// Backing items for CarouselListBox: the dot at position i stands for content index i.
        /// </summary>
        ObservableCollection<Ellipse> CarouselList = new ObservableCollection<Ellipse>();
        WhatsNewInGarmevoVM whatsNewInGarmevoVM = new WhatsNewInGarmevoVM();

        public WhatsNewInGarmevo()
        {
            // The DataContext is set before InitializeComponent, and the named controls used below
            // only exist once InitializeComponent has run.
            this.DataContext = whatsNewInGarmevoVM;
            InitializeComponent();
            //Creat Carosol
            if(whatsNewInGarmevoVM.MaxContentToShow > 1) //No need if only one content is there
                CreateCarosol(whatsNewInGarmevoVM.MaxContentToShow);
            // Assigned even when no dots were made, which leaves an empty list box with nothing to
            // select.
            CarouselListBox.ItemsSource = CarouselList;
            if(whatsNewInGarmevoVM.NewContentPaths.Count > 0)
            {
                 webBrowserControl.Source = new Uri(whatsNewInGarmevoVM.NewContentPaths[0]);
            }
            // Subscribed after the first page is loaded, so from here on the view model's index
            // changes drive navigation.
            whatsNewInGarmevoVM.LoadPagesAndCarousel += LoadPagesAndCarouselEventHandler;

        }

        //Load the webpage
        private void LoadWebURL(string urlToLaunch)
        {
            webBrowserControl.Source = new Uri(urlToLaunch);
        }

        //Creat And Set up the Carosol
        public void CreateCarosol(int numberOfCarosol)
        {
            // Example for 3: dot 0 gets the selected colour and dots 1 and 2 the unselected one,
            // each 12 by 12 with a stroke of 4.
            for (int i = 0; i < numberOfCarosol; i++)
            {
                Ellipse ellipse = new Ellipse();
                ellipse.Height = 12;
                ellipse.Width = 12;
                BrushConverter bc = new BrushConverter();
                if (i > 0)
                {
                    ellipse.Fill = (Brush)bc.ConvertFrom(UtilityWhatsNew.CarosolUnSelectedcolourCode);
                    ellipse.Stroke = (Brush)bc.ConvertFrom(UtilityWhatsNew.CarosolUnSelectedcolourCode);
                }
                else
                {
                    ellipse.Fill = (Brush)bc.ConvertFrom(UtilityWhatsNew.CarosolSelectedcolourCode);
                    ellipse.Stroke = (Brush)bc.ConvertFrom(UtilityWhatsNew.CarosolSelectedcolourCode);
                }
                ellipse.StrokeThickness = 4;
                CarouselList.Add(ellipse);
            }
        }
        //Method to set the Carosel if user selects a differnet New Content
        private void SetCarsolPositon(int position)
        {
            // Starts at -1 and is incremented only for Ellipse items, so it counts dots; a
            // position of -1 or past the end gives every dot the second colour.
            int index = -1;
            foreach (var item in CarouselListBox.Items)
            {
                Ellipse data = item as Ellipse;
                if (data != null)
                {
                    index++;
                    BrushConverter bc = new BrushConverter();
                    if (position == index)
                    {
                        data.Fill = (Brush)bc.ConvertFrom("#0052C9");
                        data.Stroke = (Brush)bc.ConvertFrom("#0052C9");
                    }
                    else
                    {
                        data.Fill = (Brush)bc.ConvertFrom("#D8D8D8");
                        data.Stroke = (Brush)bc.ConvertFrom("#D8D8D8");
                    }
                }
            }
            // When position differs from the current selection this raises SelectionChanged, so
            // calls that come from the view-model event also pass through
            // CarouselListBox_SelectionChanged.
            CarouselListBox.SelectedIndex = position;
        }

        //Event fires when new content is clicked by the user
        private void CarouselListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetCarsolPositon(CarouselListBox.SelectedIndex);
            //Recored the change of new content state as being turned on by the user
            whatsNewInGarmevoVM.SetStateChanged(CarouselListBox.SelectedIndex);
            // SelectedIndex is -1 when nothing is selected, and the number of dots may differ from
            // the number of paths, so the index is range-checked before use.
            if (CarouselListBox.SelectedIndex >= 0 && CarouselListBox.SelectedIndex < whatsNewInGarmevoVM.NewContentPaths.Count)
            {
                webBrowserControl.Source = new Uri(whatsNewInGarmevoVM.NewContentPaths[CarouselListBox.SelectedIndex]);
            }
        }

        private void LoadPagesAndCarouselEventHandler(object sender, EventArgs e)
        {
            int currentIndex = whatsNewInGarmevoVM.CurrentIndex;
            // CurrentIndex is checked only against the path list; an out-of-range value leaves
            // both the dots and the browser unchanged.
            if (currentIndex >= 0 && currentIndex < whatsNewInGarmevoVM.NewContentPaths.Count)
            {
                SetCarsolPositon(currentIndex);
                webBrowserControl.Source = new Uri(whatsNewInGarmevoVM.NewContentPaths[currentIndex]);
            }

        }
    }
}
