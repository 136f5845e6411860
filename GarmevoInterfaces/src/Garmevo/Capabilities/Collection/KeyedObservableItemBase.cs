namespace Garmevo.Capabilities.Collection
{
    /// <summary>
    /// An item of a KeyedObservableCollection: Qid, the host's id for the record, is its key.
    /// </summary>
    public abstract class KeyedObservableItemBase
    {
        public uint Qid { get; set; }
    }
}
