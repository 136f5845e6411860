/*
 * Each link kind has a display Description except Custom; values run from Payment at zero to
 * Custom at five.
 */
using System.ComponentModel;

namespace EvmeFen.WebLinks.Model
{
    public enum webLinksType
    {
        [Description("PayPal Payment")]
        Payment = 0,

        [Description("Yelp Listing")]
        Review,

        [Description("Map")]
        DirectionLink,

        [Description("Website")]
        WebsiteURL,

        [Description("Email")]
        Email,

        Custom,
    }
}
