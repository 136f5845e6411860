namespace UserProfileManager.RestClient.RequestObjects
{
    /// <summary>
    /// The signed-in user's profile as the user profile service returns and takes it
    /// (/userprofiles/me). Contact details are single entries: the one email, phone and address the
    /// program shows and edits.
    /// </summary>
    public class UserProfileInformation
    {
        public string ID { get; set; }

        public string UserID { get; set; }

        public string Username { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string UserType { get; set; }

        public EmailInformation EmailInfo { get; set; }

        public PhoneInformation PhoneInfo { get; set; }

        public AddressInformation AddressInfo { get; set; }

        /// <summary>
        /// Channel a security code goes to by default. Not part of the profile itself: the password
        /// reset flow fills it from a separate user-info call after reading the profile.
        /// </summary>
        public string DefaultOptChannel { get; set; }
    }
}
