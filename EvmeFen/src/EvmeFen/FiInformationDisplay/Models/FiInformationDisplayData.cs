/*
 * Plain data carrier handed to the information display view model, which copies each property.
 */
namespace EvmeFen.FiInformationDisplay.Models
{
    public class FiInformationDisplayData
    {
        public string FiName { get; set; }
        public string FiUrl { get; set; }
        public int Bid { get; set; }
        public string ConnectionMethods { get; set; }
        public bool ShowPopupOnLHS { get; set; }
    }
}
