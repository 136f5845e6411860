using System.Collections.Generic;

namespace UserProfileManager.RestClient.RequestObjects
{
    /// <summary>
    /// The products registered to the user (/userprofiles/me/products), a list collection.
    /// </summary>
    public class UserProductInformation
    {
        public MetaData metaData { get; set; }

        public List<ProductInformation> ProductList { get; set; }
    }

    public class ProductInformation
    {
        public string ID { get; set; }

        /// <summary>
        /// False once the product's entitlement has lapsed.
        /// </summary>
        public bool Active { get; set; }
    }

    /// <summary>
    /// Sent when this install's product is exported to the user's profile: the registration
    /// survey answers (where the product was bought, which finance program was used before), empty
    /// when not asked.
    /// </summary>
    public class ProductInformationRequest
    {
        public string Channel { get; set; }

        public string PreviousFinanceManager { get; set; }
    }
}
