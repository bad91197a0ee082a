using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common
{
    [Serializable]
    public abstract class MLDataCollectionBase<T> : List<T>
    {
        public virtual object Clone() { throw new NotImplementedException(); }
        protected void DisableCollectionChangedEvent() { throw new NotImplementedException(); }
        protected void EnableCollectionChangedEvent(bool p0) { throw new NotImplementedException(); }
    }
}
