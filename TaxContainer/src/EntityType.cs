/*
 * Enumerations that pair each entity kind and relationship kind with a path string.
 */
using Ionic.Zip;

namespace Intuit.Dalvevik.Wte.TaxContainer
{
    /// <summary>
    /// Entity type list
    /// </summary>
    public enum EntityType
    {
        /// <summary>
        /// The path is held only in the attribute. Numeric values are the default zero-based ones,
        /// so TAXML is 0 and FUEGO_DASUE is 3.
        /// </summary>
        [StringValue("/tax/income/individual/taxreturn/taxml")]
        TAXML,

        [StringValue("/tax/income/individual/taxreturn/po")]
        PO,

        [StringValue("/tax/income/individual/taxreturn/efile")]
        EFILE,

        [StringValue("/tax/income/individual/taxreturn/experience/turbotax/xml")]
        FUEGO_DASUE
    }


    public enum RelationshipType
    {
        [StringValue("/relationship/taxreturn/turbotax/experience")]
        EXPERIENCE        
    }
}
