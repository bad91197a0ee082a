using System;
using TELRIVIA.MLV5.Common.Component;

namespace TELRIVIA.MLV5.Common.Design.UI.View
{
    public class DesignViewModelBase : IDisposable
    {
        public void Dispose() { throw new NotImplementedException(); }
        public event EventHandler PrinterChanged;
        public DesignViewModelBase(PrinterManager p0, bool p1, bool p2, double p3, TELRIVIA.MLV5.Common.Design.Data.DesignSettings p4) { throw new NotImplementedException(); }
        public string BodyLayoutCodePage { get; set; }
        public string BodyLayoutFullPath { get; set; }
    }
}
