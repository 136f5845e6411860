using System.Collections.Generic;

namespace UserProfileManager.RestClient.RequestObjects
{
    /// <summary>
    /// All email addresses of the user (/userprofiles/me/emails), a list collection.
    /// </summary>
    public class UserEmailInformation
    {
        public MetaData metaData { get; set; }

        public List<EmailInformation> EmailList { get; set; }
    }
}
