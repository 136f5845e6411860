/*
 * Code-behind for the category tab: the constructor creates a CategoryTabVm, stores it on the
 * shared ReportCustomizationVm and binds it as the DataContext. The payee, category and memo text
 * boxes write their text straight into CustomData.CommonData. On Loaded the boxes are refilled
 * from those same fields, so the filter text is kept in the shared model rather than only in the
 * controls. Checkbox changes in the tree are passed to the view model's selection command, and the
 * search box scrolls the tree to the item returned by the view model's search.
 */
using System.Collections.ObjectModel;
using System.Linq;
using EvmeFen.Reports.ViewModels;
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Controls;

namespace EvmeFen.Reports.Views
{
    /// <summary>
    /// Interaction logic for CategoryTab.xaml
    /// </summary>
    public partial class CategoryTab : UserControl
    {
        public ReportCustomizationVm ReportCustomizationVm { get; set; } = null;
        public CategoryTab(ReportCustomizationVm reportCustomizationVm)
        {
            InitializeComponent();
            ReportCustomizationVm = reportCustomizationVm;
            reportCustomizationVm.TabCategoryVm = new CategoryTabVm(reportCustomizationVm);
            DataContext = reportCustomizationVm.TabCategoryVm;
            CategoryGroup.Height = ReportCustomizationVm.DynamicTabContentHeight();
        }

        /// <summary>
        /// The sender type check means the field is only updated when a TextBox raises the event.
        /// </summary>
        private void CategoryText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox catName)
            {
                ReportCustomizationVm.CustomData.CommonData.CategoryText = catName.Text;
            }
        }
        private void MemoText_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox catName)
            {
                ReportCustomizationVm.CustomData.CommonData.MemoText = catName.Text;
            }
        }

        /// <summary>
        /// Setting each box's Text here can raise its TextChanged handler, which writes the same
        /// value back to CommonData, so the stored filters stay as they were.
        /// </summary>
        private void CategoryUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PayeeName.Text = ReportCustomizationVm.CustomData.CommonData.PayeeText;
            CategoryText.Text = ReportCustomizationVm.CustomData.CommonData.CategoryText;
            MemoText.Text = ReportCustomizationVm.CustomData.CommonData.MemoText;
        }

        // Collapses all the nodes in the category tree view
        private void CollapseAllClick(object sender, RoutedEventArgs e)
        {
            CategoryTreeView.CollapseAll();
        }

        // Expands all the nodes in the category tree view
        private void ExpandAllClick(object sender, RoutedEventArgs e)
        {
            CategoryTreeView.ExpandAll();
        }

        /// <summary>
        /// Searches in TreeView
        /// </summary>
        private void CategorySearchTextChanged(object sender, TextChangedEventArgs e)
        {
            ObservableCollection<CategoryItem> categorySourceList = ReportCustomizationVm.TabCategoryVm.CategoryItemList;
            // A null or empty list leaves nothing to scroll to, and the check also guards the
            // index 0 access in the else branch.
            if (categorySourceList != null && categorySourceList.Count > 0)
            {
                // A non-empty search asks the view model for a matching item and scrolls the tree
                // to its full path; a null result leaves the tree where it is.
                if (CategorySearchTextBox.Text.Length > 0)
                {
                    CategoryItem catListIndex = ReportCustomizationVm.TabCategoryVm.SearchCategoryItemByName(categorySourceList.ToList(), CategorySearchTextBox.Text);
                    if (catListIndex != null)
                    {
                        CategoryTreeView.BringPathIntoView(catListIndex.CategoryFullPath);
                    }
                }
                else
                {
                    // Clearing the search box scrolls back to the first item in the list,
                    // addressed by its CategoryName rather than a full path.
                    CategoryTreeView.BringPathIntoView(categorySourceList[0].CategoryName);
                }
            }
        }

        /// <summary>
        /// Unlike the other text handlers, this one reads the named PayeeName box directly instead
        /// of checking the sender.
        /// </summary>
        private void PayeeName_TextChanged(object sender, TextChangedEventArgs e)
        {
            ReportCustomizationVm.CustomData.CommonData.PayeeText = PayeeName.Text;
        }

        private void CategoryTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // The tree is fully expanded as soon as it loads.
            CategoryTreeView.ExpandAll();
        }

        private void CategorySelectionStateChanged(object sender, RoutedEventArgs e)
        {
            // Raised for both checking and unchecking; the affected item comes from the checkbox's
            // DataContext, and events from other senders or with a non-CategoryItem context are
            // ignored.
            var checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                var catItem = checkBox.DataContext as CategoryItem;
                if (catItem != null)
                {
                    ReportCustomizationVm.TabCategoryVm.OnCategorySelectionCommand(catItem);
                }
            }
        }
    }
}
