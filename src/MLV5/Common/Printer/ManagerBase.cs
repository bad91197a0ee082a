using System;
using System.IO;
using System.Management;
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
        /// The prefix of the maker's printer drivers: document mode prints only through them.
        /// </summary>
        private const string EnablePrinterDriverPrefix = "TELRIVIA";

        private PrinterCollection m_oPrinters;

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

        /// <summary>
        /// The driver of the installed Windows printer sPrinterName, or null when there is none.
        /// </summary>
        public string GetDriverName(String sPrinterName)
        {
            using (ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("Select Name,DriverName From Win32_Printer"))
            using (ManagementObjectCollection oPrinters = oSearcher.Get())
            {
                foreach (ManagementObject oPrinter in oPrinters)
                {
                    using (oPrinter)
                    {
                        if (string.Equals(oPrinter["Name"] as string, sPrinterName, StringComparison.OrdinalIgnoreCase))
                        {
                            return oPrinter["DriverName"] as string;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Whether sDriverName is an enabled printer driver, one of the maker's.
        /// </summary>
        public bool HasEnablePrinterDriver(string sDriverName)
        {
            return sDriverName != null && sDriverName.StartsWith(EnablePrinterDriverPrefix, StringComparison.Ordinal);
        }

        /// <summary>
        /// Whether Printers looks up the installed Windows printers with an enabled driver, by
        /// printer name (document mode), instead of the printer models.
        /// </summary>
        public bool EnablePrinterDriver { get; set; }

        public PrinterCollection Printers
        {
            get { return this.EnablePrinterDriver ? GetDriverPrinters() : this.m_oPrinters; }
            set { this.m_oPrinters = value; }
        }

        /// <summary>
        /// The installed Windows printers with an enabled driver. They print the label as a
        /// document, so they take no sort mark and no form overlay; their dots are the driver's;
        /// their text is counted in Shift_JIS, as the component's.
        /// </summary>
        private PrinterCollection GetDriverPrinters()
        {
            PrinterCollection oDriverPrinters = new PrinterCollection();
            using (ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("Select Name,DriverName,HorizontalResolution From Win32_Printer"))
            using (ManagementObjectCollection oPrinters = oSearcher.Get())
            {
                foreach (ManagementObject oPrinter in oPrinters)
                {
                    using (oPrinter)
                    {
                        if (HasEnablePrinterDriver(oPrinter["DriverName"] as string))
                        {
                            Printer oDriverPrinter = new Printer();
                            oDriverPrinter.BasicInfo = new PrinterBasicInfo() { EncodingName = "Shift_JIS" };
                            oDriverPrinter.PrinterInfo = new PrinterInfo();
                            oDriverPrinter.PrinterInfo.Device = new PrinterInfo.DeviceInfo() { Dpm = Convert.ToDouble(oPrinter["HorizontalResolution"]) / 25.4 };
                            oDriverPrinter.PrinterInfo.Print = new PrinterInfo.PrintInfo();
                            oDriverPrinters.Add(oPrinter["Name"] as string, oDriverPrinter);
                        }
                    }
                }
            }
            return oDriverPrinters;
        }
    }
}
