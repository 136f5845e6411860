/*
 * Bundles one settings object per report-customization section into a single holder. Unlike the
 * section classes, its properties carry no JsonProperty attributes, so any serializer sees the C#
 * names as written. A section left unassigned stays null, so callers must check it before reading
 * its flags.
 */
using EvmeFen.Reports.Models.CustomTabData;

namespace EvmeFen.Reports.Models.CustomDataModel
{
    public class CustomData
    {
        public AccountData AccountData { get; set; }
        public AdvanceData AdvanceData { get; set; }
        public CategoryData CategoryData { get; set; }
        public DisplayData DisplayData { get; set; }
        public PayeeData PayeeData { get; set; }
        public SecuritiesData SecuritiesData { get; set; }
        public InvestingGoalsData InvestingGoalsData { get; set; }
        public SecurityTypeData SecurityTypeData { get; set; }
        public InvestmentActionsData InvestmentActionsData { get; set; }
        public SuperCategoryData SuperCategoryData { get; set; }
        public TagsData TagsData { get; set; }
        
        public CommonData CommonData { get; set; }
    }
}
