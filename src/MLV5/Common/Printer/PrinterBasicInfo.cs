namespace TELRIVIA.MLV5.Common.Printer
{
    public class PrinterBasicInfo
    {
        public System.Text.Encoding PrinterEncoding { get; set; }
    }
}
