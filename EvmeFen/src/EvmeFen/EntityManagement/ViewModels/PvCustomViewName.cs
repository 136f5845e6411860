namespace EvmeFen.EntityManagement.ViewModels
{
    /// <summary>
    /// Represents a custom owner view name (ordinal + name string).
    /// </summary>
    public class PvCustomViewName
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PvCustomViewName"/> class.
        /// </summary>
        /// <param name="ordinal">Custom ordinal index.</param>
        /// <param name="name">Custom owner view name string.</param>
        public PvCustomViewName(int ordinal, string name)
        {
            // Both values are fixed at construction and never validated. The ordinal can be any
            // int, and the name can be null.
            this.Ordinal = ordinal;
            this.Name = name;
        }

        /// <summary>Gets the custom ordinal index.</summary>
        public int Ordinal { get; }

        /// <summary>Gets the custom owner view name string.</summary>
        public string Name { get; }
    }
}
