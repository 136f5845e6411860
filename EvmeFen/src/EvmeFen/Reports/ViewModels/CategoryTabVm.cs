using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EvmeFen.Reports.Models;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Reports.ViewModels
{
    /// <summary>
    /// Categories tab: the category tree with a check box per node. Checking a node checks its
    /// subcategories; saving writes each node's check back to the report category it stands for.
    /// </summary>
    public class CategoryTabVm : ViewModelBase
    {
        public CategoryTabVm(ReportCustomizationVm reportCustomizationVm)
        {
            ReportCustomizationVm = reportCustomizationVm;
            CategoryItemList = new ObservableCollection<CategoryItem>(reportCustomizationVm.GetCategoryItemsList());
            PayeeNames = reportCustomizationVm.GetPayeeNamesList();
            SelectAllItemCommand = new DelegateCommand(() => SetAll(true));
            ClearAllItemCommand = new DelegateCommand(() => SetAll(false));
        }

        public ReportCustomizationVm ReportCustomizationVm { get; set; }

        public ObservableCollection<CategoryItem> CategoryItemList { get; set; }

        public ObservableCollection<string> PayeeNames { get; set; }

        public DelegateCommand SelectAllItemCommand { get; set; }

        public DelegateCommand ClearAllItemCommand { get; set; }

        /// <summary>
        /// Depth-first search for the first node whose name starts with the typed text, ignoring
        /// case; null when nothing matches.
        /// </summary>
        public CategoryItem SearchCategoryItemByName(List<CategoryItem> categoryItems, string categoryName)
        {
            if (categoryItems == null || string.IsNullOrEmpty(categoryName))
            {
                return null;
            }

            foreach (CategoryItem item in categoryItems)
            {
                if (item.CategoryName != null && item.CategoryName.StartsWith(categoryName, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }

                CategoryItem found = SearchCategoryItemByName(item.SubcategoryName, categoryName);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// A node's new check state goes to all of its subcategories.
        /// </summary>
        public void OnCategorySelectionCommand(CategoryItem categoryItem)
        {
            if (categoryItem?.SubcategoryName == null)
            {
                return;
            }

            foreach (CategoryItem subCategory in categoryItem.SubcategoryName)
            {
                subCategory.IsCategorySelected = categoryItem.IsCategorySelected;
                OnCategorySelectionCommand(subCategory);
            }
        }

        /// <summary>
        /// Each report category takes the check of the node with its Qid and its full name
        /// ("Parent:Child"); categories the tree leaves out keep their state.
        /// </summary>
        public void SaveData()
        {
            var nodes = new ObservableCollection<CategoryItem>();
            ReportCustomizationVm.GetCategoryNamesList(nodes, CategoryItemList.ToList());

            foreach (Category category in ReportCustomizationVm.ReportModel.ReportData.Categories)
            {
                CategoryItem node = nodes.FirstOrDefault(n => n.CategoryQid == category.Qid && (n.CategoryDisplayFullPath ?? n.CategoryName) == category.Name);
                if (node != null)
                {
                    category.IsCategorySelected = node.IsCategorySelected;
                }
            }

            if (ReportCustomizationVm.CustomData.CategoryData != null)
            {
                ReportCustomizationVm.CustomData.CategoryData.IncludeAllCategorySelection = nodes.All(n => n.IsCategorySelected);
            }
        }

        private void SetAll(bool selected)
        {
            var nodes = new ObservableCollection<CategoryItem>();
            ReportCustomizationVm.GetCategoryNamesList(nodes, CategoryItemList.ToList());
            foreach (CategoryItem node in nodes)
            {
                node.IsCategorySelected = selected;
            }
        }
    }
}
