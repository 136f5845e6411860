/*
 * Link kinds numbered 0 to 5; every member except Custom carries Description attribute text that
 * can be read through reflection.
 */
using Intuit.Dalvevik.Quicken.Interface.App;

using System.ComponentModel;

namespace EvmeFen.WebLinks.Model
{
    public enum webLinksType
    {
        [Description("PayPal Payment")]
        Payment,
        [Description("Yelp Listing")]
        Review,
        [Description("Map")]
        DirectionLink,
        [Description("Website")]
        WebsiteURL,
        [Description("Email")]
        Email,
        Custom
    };
}
