using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Garmevo.Interface.App;
using Intuit.Dalvevik.Quicken.Interface.Commanding;

namespace EvmeFen.Reports.ViewModels
{
    /// <summary>
    /// Shared part of the customization tabs that list report items with a check box each
    /// (accounts, tags, securities, security types, goals, category groups): the list is filled
    /// from the report model and Select all / Clear all set every item's flag on the model's items.
    /// </summary>
    public abstract class SelectableListTabVm<T> : ViewModelBase
    {
        private readonly Func<T, bool> isSelected;
        private readonly Action<T, bool> setSelected;

        protected SelectableListTabVm(ReportCustomizationVm reportCustomizationVm, Func<T, bool> isSelected, Action<T, bool> setSelected)
        {
            this.ReportCustomizationVm = reportCustomizationVm;
            this.isSelected = isSelected;
            this.setSelected = setSelected;
            SelectAllItemCommand = new DelegateCommand(OnSelectAllItemCommand);
            ClearAllItemCommand = new DelegateCommand(OnClearAllItemCommand);
            FillItems(false, true);
        }

        public ReportCustomizationVm ReportCustomizationVm { get; set; }

        public ObservableCollection<T> Items { get; set; }

        public DelegateCommand SelectAllItemCommand { get; set; }

        public DelegateCommand ClearAllItemCommand { get; set; }

        /// <summary>
        /// The report model's list the tab shows; null when the report sent none.
        /// </summary>
        protected abstract List<T> SourceItems { get; }

        /// <summary>
        /// With useDefaultValue the stored selections are kept; otherwise every item is set to
        /// selectAll.
        /// </summary>
        public void FillItems(bool selectAll = false, bool useDefaultValue = false)
        {
            Items = new ObservableCollection<T>();
            if (SourceItems != null)
            {
                foreach (T item in SourceItems)
                {
                    if (!useDefaultValue)
                    {
                        setSelected(item, selectAll);
                    }

                    Items.Add(item);
                }
            }

            RaisePropertyChanged(nameof(Items));
        }

        /// <summary>
        /// True when every listed item is checked; an empty list counts as all checked.
        /// </summary>
        public bool IsAllItemSelected()
        {
            return Items.All(isSelected);
        }

        public bool IsAnyItemSelected()
        {
            return Items.Any(isSelected);
        }

        public virtual void SaveData()
        {
        }

        private void OnSelectAllItemCommand()
        {
            FillItems(true);
        }

        private void OnClearAllItemCommand()
        {
            FillItems();
        }
    }
}
