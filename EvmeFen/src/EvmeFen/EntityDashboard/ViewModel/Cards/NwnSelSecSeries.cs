/*
 * Holds a named per-year series and a read-only name/value pair.
 */
using System.Collections.Generic;
namespace EvmeFen.EntityDashboard.ViewModel.Cards
{
    public class NwnSelSecSeries
    {
        public string Name;
        public Dictionary<int, double> ByYear = new Dictionary<int, double>();
    }

    public struct NwnAclsEntry
    {
        public string Name { get; private set; }
        public double Value { get; private set; }

        /// <summary>
        /// Calling this() zero-initializes the struct first, so its auto-property setters can be
        /// used in the constructor.
        /// </summary>
        public NwnAclsEntry(string name, double value) : this()
        {
            Name = name;
            Value = value;
        }
    }
}
