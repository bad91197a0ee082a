using System;
using System.ComponentModel;

namespace TELRIVIA.MLV5.Common
{
    /// <summary>
    /// Base of the library's data classes: change notification and copying.
    /// </summary>
    [Serializable]
    public abstract class MLDataBase : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string sPropertyName)
        {
            PropertyChangedEventHandler oHandler = this.PropertyChanged;
            if (oHandler != null)
            {
                oHandler(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }

        /// <summary>
        /// A copy of the values; the copy has no listeners. Classes holding objects override it.
        /// </summary>
        public virtual object Clone()
        {
            MLDataBase oClone = (MLDataBase)this.MemberwiseClone();
            oClone.PropertyChanged = null;
            return oClone;
        }
    }
}
