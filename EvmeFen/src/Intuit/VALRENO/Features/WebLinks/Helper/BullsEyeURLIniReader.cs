using EvmeFen.Common.Resources;
using Garmevo.Interface.IniReader;

namespace EvmeFen.WebLinks.Helper
{
    /// <summary>
    /// Reads the PayPal base URL and merchant id from the Bullseye settings file; where the file
    /// holds none, the base URL is the Features setting and the merchant id the built-in one.
    /// </summary>
    internal class BullsEyeURLIniReader
    {
        private static readonly BullsEyeURLIniReader instance = new BullsEyeURLIniReader();

        public static BullsEyeURLIniReader Instance => instance;

        private BullsEyeURLIniReader()
        {
        }

        public string PayPalBaseURL => Read(FeaturesCommon.BullsEyeIniFilePaypalKeyName, Properties.Features.Default.PayPalBaseURL);

        public string PayPalMerchantID => Read(FeaturesCommon.BullsEyeIniFilePaypalMerchantIDKeyName, StringConstants.PayPalMerchantID);

        private static string Read(string key, string defaultValue)
        {
            string section = FeaturesCommon.BullsEyeIniFilePaypalSectionName;
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(section))
            {
                return defaultValue;
            }
            string value = new IniParser(IniEnum.BullseyeSetting).Read(key, section, defaultValue);
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
