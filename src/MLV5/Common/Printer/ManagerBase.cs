using System;

namespace TELRIVIA.MLV5.Common.Printer
{
    public abstract class ManagerBase
    {
        public virtual bool Initialize(out string sError) { throw new NotImplementedException(); }
        public string GetDriverName(String p0) { throw new NotImplementedException(); }
        public bool HasEnablePrinterDriver(string p0) { throw new NotImplementedException(); }
        public bool EnablePrinterDriver { get; set; }
        public PrinterCollection Printers { get; set; }
    }
}
