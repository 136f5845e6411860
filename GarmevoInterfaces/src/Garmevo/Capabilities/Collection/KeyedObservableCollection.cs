using System.Collections.ObjectModel;
using System.Linq;

namespace Garmevo.Capabilities.Collection
{
    /// <summary>
    /// An observable collection whose items can also be found by their Qid.
    /// </summary>
    public class KeyedObservableCollection<T> : ObservableCollection<T> where T : KeyedObservableItemBase
    {
        public bool Contains(uint qid)
        {
            return this.Any(item => item.Qid == qid);
        }

        /// <summary>
        /// The first item with the Qid, or null when there is none.
        /// </summary>
        public T this[uint qid]
        {
            get { return this.FirstOrDefault(item => item.Qid == qid); }
        }
    }
}
