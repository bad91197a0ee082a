using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common
{
    [Serializable]
    public abstract class MLDataCollectionBase<T> : List<T>
    {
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
        protected void DisableCollectionChangedEvent() { throw new NotImplementedException(); }
        protected void EnableCollectionChangedEvent(bool p0) { throw new NotImplementedException(); }
    }
}
