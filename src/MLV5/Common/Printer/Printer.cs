namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// A printer model, read from its definition file (Definitions/&lt;model&gt;.xml, embedded).
    /// </summary>
    public class Printer
    {
        public PrinterBasicInfo BasicInfo { get; set; }
        public PrinterInfo PrinterInfo { get; set; }
    }
}
