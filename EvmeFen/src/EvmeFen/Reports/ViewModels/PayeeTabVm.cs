using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using EvmeFen.Reports.Models;

namespace EvmeFen.Reports.ViewModels
{
    /// <summary>
    /// Payees tab: which payees the report includes (flags set on the report model's payees), the
    /// payee search, and the category picker of the tab's filter boxes.
    /// </summary>
    public class PayeeTabVm : SelectableListTabVm<Payee>
    {
        private int payeeSelectedIndex = -1;
        private CategoryItem selectedCategoryItem;

        public PayeeTabVm(ReportCustomizationVm reportCustomizationVm)
            : base(reportCustomizationVm, item => item.IsPayeeSelected, (item, value) => item.IsPayeeSelected = value)
        {
            CategoryNames = new ObservableCollection<CategoryItem>();
            reportCustomizationVm.GetCategoryNamesList(CategoryNames, reportCustomizationVm.GetCategoryItemsList());
        }

        protected override List<Payee> SourceItems => ReportCustomizationVm.ReportModel.ReportData.Payees;

        public ObservableCollection<CategoryItem> CategoryNames { get; set; }

        public int PayeeSelectedIndex
        {
            get { return payeeSelectedIndex; }
            set
            {
                payeeSelectedIndex = value;
                RaisePropertyChanged(nameof(PayeeSelectedIndex));
            }
        }

        public CategoryItem SelectedCategoryItem
        {
            get { return selectedCategoryItem; }
            set
            {
                selectedCategoryItem = value;
                RaisePropertyChanged(nameof(SelectedCategoryItem));
            }
        }

        /// <summary>
        /// Index of the first listed payee whose name starts with the typed text, ignoring case;
        /// -1 when the text is empty or nothing matches.
        /// </summary>
        public int SearchPayee(string payeeText)
        {
            if (string.IsNullOrEmpty(payeeText))
            {
                return -1;
            }

            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].PayeeName != null && Items[i].PayeeName.StartsWith(payeeText, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        public override void SaveData()
        {
            if (ReportCustomizationVm.CustomData.PayeeData != null)
            {
                ReportCustomizationVm.CustomData.PayeeData.IncludeAllPayeesSelection = IsAllItemSelected();
            }
        }
    }
}
