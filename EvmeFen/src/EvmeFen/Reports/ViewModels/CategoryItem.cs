using System.Collections.Generic;
using EvmeFen.Reports.Models;
using Garmevo.Interface.App;

namespace EvmeFen.Reports.ViewModels
{
    /// <summary>
    /// One node of the category tree shown by the Categories tab and the category pickers. A node
    /// is built from the report category it stands for; the tree is linked through SubcategoryName.
    /// </summary>
    public class CategoryItem : ViewModelBase
    {
        private bool isCategorySelected;

        /// <summary>
        /// Starts from the report category's own name, Qid, type and check; the tree builder then
        /// sets the values of the level the node stands for.
        /// </summary>
        public CategoryItem(Category category)
        {
            CategoryName = category.Name;
            CategoryDisplayName = category.DisplayName;
            CategoryQid = category.Qid;
            CategoryType = category.CategoryType;
            isCategorySelected = category.IsCategorySelected;
        }

        public string CategoryName { get; set; }

        public string CategoryDisplayName { get; set; }

        public string CategoryNameInPickerDisplayName { get; set; }

        public uint CategoryQid { get; set; }

        public int CategoryType { get; set; }

        /// <summary>
        /// The path of the node with "\" between levels, as the tree view finds items by path.
        /// </summary>
        public string CategoryFullPath { get; set; }

        /// <summary>
        /// The path of the node with ":" between levels, as the category names are written.
        /// </summary>
        public string CategoryDisplayFullPath { get; set; }

        public bool IsRootCategory { get; set; }

        public List<CategoryItem> SubcategoryName { get; set; }

        public bool IsCategorySelected
        {
            get { return this.isCategorySelected; }
            set
            {
                this.isCategorySelected = value;
                RaisePropertyChanged(nameof(IsCategorySelected));
            }
        }
    }
}
