namespace UserProfileManager.RestClient.RequestObjects
{
    public class EmailInformation
    {
        public string ID { get; set; }

        public string Address { get; set; }

        public bool Primary { get; set; }

        public bool Verified { get; set; }
    }

    /// <summary>
    /// Sent when an email address is added to the user's profile.
    /// </summary>
    public class EmailInformationRequest
    {
        public string Address { get; set; }
    }
}
