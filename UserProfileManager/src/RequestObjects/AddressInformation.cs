namespace UserProfileManager.RestClient.RequestObjects
{
    public class AddressInformation
    {
        public string ID { get; set; }

        /// <summary>
        /// Name of the person the address is for.
        /// </summary>
        public string FullName { get; set; }

        public string Line1 { get; set; }

        public string Line2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public bool Primary { get; set; }

        public bool DefaultForBilling { get; set; }

        public bool DefaultForShipping { get; set; }
    }
}
