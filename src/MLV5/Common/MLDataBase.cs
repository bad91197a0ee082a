using System;

namespace TELRIVIA.MLV5.Common
{
    [Serializable]
    public abstract class MLDataBase : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string sPropertyName) { throw new NotImplementedException(); }
        public virtual object Clone() { throw new NotImplementedException(); }
    }
}
