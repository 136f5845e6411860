using System.Collections.Generic;

namespace EvmeFen.LifeHub.Models
{
    /// <summary>
    /// A single linked contact reference: the LifeHub contact id and display name.
    /// </summary>
    public class LinkedContact
    {
        /// <summary>
        /// Both values come from the constructor and never change afterwards.
        /// </summary>
        public string Id { get; }
        public string DisplayName { get; }

        public LinkedContact(string id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }
    }

    /// <summary>
    /// A labeled group of linked contacts on a detail page.
    /// </summary>
    public class LinkedContactGroup
    {
        public string Label { get; set; }
        /// <summary>
        /// This list may be null; nothing here assigns it by default.
        /// </summary>
        public List<LinkedContact> Contacts { get; set; }
    }
}
