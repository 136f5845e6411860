namespace UserProfileManager.RestClient.RequestObjects
{
    public class PhoneInformation
    {
        public string ID { get; set; }

        public string Number { get; set; }

        public bool Primary { get; set; }

        /// <summary>
        /// Kind of phone, e.g. "MOBILE".
        /// </summary>
        public string Type { get; set; }
    }
}
