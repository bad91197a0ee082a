using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace TELRIVIA.MLV5.Common
{
    [Serializable]
    public abstract class MLDataCollectionBase<T> : ObservableCollection<T>
    {
        /// <summary>
        /// While set, changes raise no CollectionChanged event.
        /// </summary>
        [NonSerialized]
        private bool m_bIsCollectionChangedEventDisabled;

        /// <summary>
        /// A new collection of the same type holding a copy of each element.
        /// </summary>
        public virtual object Clone()
        {
            MLDataCollectionBase<T> oNew = (MLDataCollectionBase<T>)Activator.CreateInstance(this.GetType());
            foreach (T oItem in this)
            {
                MLDataBase oData = oItem as MLDataBase;
                oNew.Add(oData != null ? (T)oData.Clone() : oItem);
            }
            return oNew;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!this.m_bIsCollectionChangedEventDisabled)
            {
                base.OnCollectionChanged(e);
            }
        }

        protected void DisableCollectionChangedEvent()
        {
            this.m_bIsCollectionChangedEventDisabled = true;
        }

        /// <summary>
        /// Raises the events again; bNotifyReset tells the listeners at once that the collection
        /// changed, for the changes made while they were off.
        /// </summary>
        protected void EnableCollectionChangedEvent(bool bNotifyReset)
        {
            this.m_bIsCollectionChangedEventDisabled = false;
            if (bNotifyReset)
            {
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
