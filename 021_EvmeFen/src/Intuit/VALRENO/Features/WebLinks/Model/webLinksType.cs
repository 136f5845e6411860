using Intuit.Dalvevik.Quicken.Interface.Bill;
using Intuit.Dalvevik.Quicken.Interface.OptionSetting;
using Intuit.Dalvevik.Quicken.Interface.Init;
using Intuit.Dalvevik.Quicken.Interface.App;
using Intuit.Dalvevik.Engines.Names;

using System.ComponentModel;

namespace Intuit.VALRENO.Features.WebLinks.Model
{
    public enum webLinksType
    {
        /// <summary>
        /// The Description attributes give display text. Custom has none, so a reader of the
        /// attribute must handle its absence.
        /// </summary>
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
