using System.Collections.Generic;
using System.Collections.Specialized;
using MECore;

namespace MECore
{
    /// <summary>
    /// List which offers INotifyCollectionChanged
    /// </summary>
    public class NotifyList<T> : List<T>, System.Collections.Specialized.INotifyCollectionChanged
    {
        /// <summary>
        /// Indicates if the underlying collection changed
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
