using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvmeFen.TaxOptimizer.Models
{
    /// <summary>
    /// The investment accounts handed to the planner, with the household's unclassified asset
    /// shares (fractions of 1).
    /// </summary>
    public class InvestmentAccountsData
    {
        [JsonProperty(PropertyName = "accounts")]
        public List<InvestmentAccountModel> InvestmentAccountModelList { get; set; } = new List<InvestmentAccountModel>();

        [JsonProperty(PropertyName = "household")]
        public HouseHoldData HouseHoldData { get; set; } = new HouseHoldData();

        [JsonProperty(PropertyName = "userInput")]
        public UserInputModel UserInputModel { get; set; } = new UserInputModel();
    }

    public class HouseHoldData
    {
        [JsonProperty(PropertyName = "actualUnclassified")]
        public double ActualUnclassified { get; set; }

        [JsonProperty(PropertyName = "targetUnclassified")]
        public double TargetUnclassified { get; set; }
    }
}
