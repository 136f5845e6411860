/*
 * Backs the search box. It loads entries from an INI file into a sorted list, exposes them through
 * a filtered collection view, and shows the list only while the typed filter matches at least one
 * entry. Setting Filter refreshes the view, which calls ContainsFilter for each entry.
 * ContainsFilter records any match in bListViewShow, and the setter reads that flag after the
 * refresh to set ListboxVisibility.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.IO;
using Intuit.Dalvevik.Quicken.Interface;
using Intuit.Dalvevik.Quicken.Interface.App;
using Garmevo.Interface.App;
using System.Text.RegularExpressions;

namespace EvmeFen.SearchBox
{
    public class SearchAndSelectViewModel : ViewModelBase
    {

        private ICollectionView products;
        private Product selectedProduct;
        private List<Product> myProducts;

        private Window parent;

        /// <summary>
        /// Set to true during a refresh when any entry matches, and reset by the Filter setter
        /// before each refresh.
        /// </summary>
        bool bListViewShow;

        //Trick for removing selection of list item after filter applied
       string filter = string.Empty;
        public string Filter 
       {
           get 
           {
               return filter;
           }
           set 
           {
               if (filter != value)
               {
                   filter = value;
                   bListViewShow = false;
                   // The view is only created when the INI file exists, so Products can be null
                   // here.
                   if (this.Products != null)
                   {
                       this.Products.Refresh();
                   }
                   if (bListViewShow)
                   {
                       ListboxVisibility = true;
                       this.RaisePropertyChanged(() => ListboxVisibility);
                       bListViewShow = false;
                   }
                   else
                   {
                       ListboxVisibility = false;
                       this.RaisePropertyChanged(() => ListboxVisibility);
                   }
                  

               }
           } 
       }

        //Show listbox only if match
       private bool ContainsFilter(object item)
        {

            Product product = item as Product;
            if (product== null)
            {
                return false;
            }
            //list should be visible only if search has data
            if (string.IsNullOrEmpty(this.Filter))
            {
                // An empty filter keeps every entry in the view but hides the list. It does not
                // set bListViewShow, so the setter hides the list as well.
                ListboxVisibility = false;
                this.RaisePropertyChanged(() => ListboxVisibility);
                return true;
            }
            // With several words, an entry matches if any one word matches a whole word of the
            // name, ignoring case, and empty pieces from repeated spaces are skipped. For "bill
            // pay", "Online Bill Pay" matches on BILL. The filter "bil" alone matches nothing,
            // because \b needs a word boundary after the L.
            string[] strArray = this.Filter.Split(' ');
            if (strArray.Length > 1)
            {
                for (int i = 0; i < strArray.Length; i++)
                {
                    if (strArray[i].Length > 0)
                    {
                        string strMatch = strArray[i];
                        if (ExactMatch(product.Name.ToUpperInvariant(), strMatch.ToUpperInvariant()))
                        {
                            this.bListViewShow = true;
                            return true;
                        }
                    }
                }
            }
            else if (SearchAndSelectViewModel.ExactMatch(product.Name.ToUpperInvariant(), this.Filter.ToUpperInvariant()))
            {
                this.bListViewShow = true;
                return true;
            }

            return false;
        }

       private static bool ExactMatch(string input, string match)
        {
            // Regex.Escape makes the typed text literal, so characters such as '.' or '(' only
            // match themselves.
            return Regex.IsMatch(input, string.Format(@"\b{0}\b", Regex.Escape(match)));
        }

       public bool ListboxVisibility { get; set; }

       //Constructor
        public SearchAndSelectViewModel(Window parent)
        {
            this.parent = parent;
            ListboxVisibility = false;
            this.RaisePropertyChanged(() => ListboxVisibility);

            myProducts = new List<Product>();

            // The file sits under the common application data folder. Each section name becomes an
            // entry's Menu and each key's value becomes its Name.
            string strPathFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            strPathFolder += "\\Quicken\\Inet\\Common\\Localweb\\Searchbox\\searchbox.ini";
            if (File.Exists(strPathFolder))
            {
                IniFileHelper pIni = new IniFileHelper(strPathFolder);
                // An exception stops the reading but keeps the entries already added, and the view
                // is still built from them.
                try
                {
                    string[] sections = pIni.GetSectionNames();
                    if (sections != null)
                    {
                        foreach (string sec in sections)
                        {
                            string[] data = pIni.GetEntryNames(sec);
                            if (data != null)
                            {
                                foreach (string str in data)
                                {
                                    // Each key becomes one entry. After every section the whole
                                    // list is sorted by Name with string.CompareTo, so the final
                                    // order is alphabetical across all sections.
                                    myProducts.Add(new Product { Name = pIni.GetEntryValue(sec, str), Menu = sec });
                                }

                                //Sort data alphabetically
                                myProducts.Sort(delegate(Product x, Product y)
                                { return x.Name.CompareTo(y.Name); });
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                // GetDefaultView returns the shared view for this list. The Filter predicate makes
                // the view call ContainsFilter on each refresh.
                products = CollectionViewSource.GetDefaultView(myProducts);
                products.Filter = new Predicate<object>(this.ContainsFilter);
            }
        }

        public ICollectionView Products
        {
            get
            {
                return products;
            }
        }

        public Product SelectedProduct
        {
            get
            {
                return selectedProduct;
            }
            set
            {
            }
        }
    }
}
