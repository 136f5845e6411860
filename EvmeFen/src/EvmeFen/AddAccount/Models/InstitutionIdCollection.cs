using System.Collections.ObjectModel;
using EvmeFen.Institutions;

namespace EvmeFen.AddAccount.Models
{
    /// <summary>
    /// A keyed collection based on the institution id.
    /// </summary>
    public class InstitutionIdCollection : KeyedCollection<ulong, Institution>
    {

        #region Non-Public Methods
        /// <summary>
        /// override GetKeyForItem used by the KeyedCollection base class.  This is a required override.
        /// </summary>
        /// <param name="item">the Institution object</param>
        /// <returns>the Institution Id</returns>
        protected override ulong GetKeyForItem(Institution item)
        {
            // The Id is the lookup key, so adding a second institution with the same Id throws,
            // and changing an Id after adding needs ChangeItemKey.
            return item.Id;
        }
        #endregion

    }
}
