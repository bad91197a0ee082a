using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// Holds the printer definitions, by printer model.
    /// </summary>
    public abstract class ManagerBase
    {
        /// <summary>
        /// The printer definitions are embedded in the assembly, one XML file per model, named
        /// after the model.
        /// </summary>
        private const string DefinitionPrefix = "TELRIVIA.MLV5.Common.Printer.Definitions.";
        private const string DefinitionExtension = ".xml";

        /// <summary>
        /// Loads the printer definitions; false, with the reason in sError, when one cannot be read.
        /// </summary>
        public virtual bool Initialize(out string sError)
        {
            sError = string.Empty;
            this.Printers = new PrinterCollection();
            Assembly oAssembly = typeof(ManagerBase).Assembly;
            XmlSerializer oSerializer = new XmlSerializer(typeof(Printer));
            try
            {
                foreach (string sName in oAssembly.GetManifestResourceNames())
                {
                    if (sName.StartsWith(DefinitionPrefix) && sName.EndsWith(DefinitionExtension))
                    {
                        using (Stream oStream = oAssembly.GetManifestResourceStream(sName))
                        {
                            string sModel = sName.Substring(DefinitionPrefix.Length, sName.Length - DefinitionPrefix.Length - DefinitionExtension.Length);
                            this.Printers.Add(sModel, (Printer)oSerializer.Deserialize(oStream));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                return false;
            }
            return true;
        }
        public string GetDriverName(String p0) { throw new NotImplementedException(); }
        public bool HasEnablePrinterDriver(string p0) { throw new NotImplementedException(); }
        public bool EnablePrinterDriver { get; set; }
        public PrinterCollection Printers { get; set; }
    }
}
