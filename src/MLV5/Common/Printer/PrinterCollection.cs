using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// The printer definitions, by printer model.
    /// </summary>
    public class PrinterCollection
    {
        private Dictionary<string, Printer> m_oPrinters = new Dictionary<string, Printer>();

        /// <summary>
        /// The definition of a printer model, or null for a model that has none.
        /// </summary>
        public Printer this[string sPrinterModel]
        {
            get
            {
                Printer oPrinter;
                this.m_oPrinters.TryGetValue(sPrinterModel, out oPrinter);
                return oPrinter;
            }
        }

        public void Add(string sPrinterModel, Printer oPrinter)
        {
            this.m_oPrinters.Add(sPrinterModel, oPrinter);
        }
    }
}
