using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EvmeFen.Reports.Models;

namespace EvmeFen.Reports.ViewModels
{
    /// <summary>
    /// Tags tab: which tags the report includes (flags set on the report model's tags), with the
    /// payee and tag names offered by the tab's filter boxes.
    /// </summary>
    public class TagsTabVm : SelectableListTabVm<Tag>
    {
        public TagsTabVm(ReportCustomizationVm reportCustomizationVm)
            : base(reportCustomizationVm, item => item.IsTagSelected, (item, value) => item.IsTagSelected = value)
        {
            PayeeNames = reportCustomizationVm.GetPayeeNamesList();
            TagNames = new ObservableCollection<string>(Items.Select(tag => tag.Name));
        }

        protected override List<Tag> SourceItems => ReportCustomizationVm.ReportModel.ReportData.Tags;

        public ObservableCollection<string> PayeeNames { get; set; }

        public ObservableCollection<string> TagNames { get; set; }
    }
}
