using System;

namespace TELRIVIA.MLV5.Common.Printer
{
    public class PrinterCollection
    {
        public Printer this[string sPrinterModel] { get { throw new NotImplementedException(); } }
    }
}
