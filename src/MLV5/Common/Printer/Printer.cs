namespace TELRIVIA.MLV5.Common.Printer
{
    public class Printer
    {
        public PrinterBasicInfo BasicInfo { get; set; }
        public PrinterInfo PrinterInfo { get; set; }
    }
}
