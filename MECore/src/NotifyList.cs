using System.Collections.Generic;
using System.Collections.Specialized;
using MECore;
using MECore.Chart;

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

        public NotifyList()
        {
        }

        /// <summary>
        /// The lock is shared with whoever fills the list; readers lock on its Lock object.
        /// </summary>
        public NotifyList(UpdateLock updateLock)
        {
            UpdateLock = updateLock;
        }

        public UpdateLock UpdateLock { get; private set; }

        /// <summary>
        /// Tells the listeners that the list has been refilled.
        /// </summary>
        public void Notify()
        {
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
