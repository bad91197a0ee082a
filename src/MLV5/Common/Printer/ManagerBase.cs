using System;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// Holds the printer definitions, by printer model.
    /// </summary>
    public abstract class ManagerBase
    {
        public virtual bool Initialize(out string sError)
        {
            sError = string.Empty;
            this.Printers = new PrinterCollection();
            return true;
        }
        public string GetDriverName(String p0) { throw new NotImplementedException(); }
        public bool HasEnablePrinterDriver(string p0) { throw new NotImplementedException(); }
        public bool EnablePrinterDriver { get; set; }
        public PrinterCollection Printers { get; set; }
    }
}
