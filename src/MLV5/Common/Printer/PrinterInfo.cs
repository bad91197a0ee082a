using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Printer
{
    public class PrinterInfo
    {
        public class DeviceInfo
        {
            public double Dpm { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        }
        public class PrintInfo
        {
            public bool SortMark { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
            public bool FormOverlay { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        }
        public class MLComponentInfo
        {
            public string CutCommand { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
            public string USBProductID { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        }
        public class GraphicCommandInfo
        {
            public bool Exist { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        }
        public class SymbolCommandInfo
        {
            public bool QRCodeVersionSupport { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        }
        public class SupportSymbolInfo
        {
            public TELRIVIA.MLV5.Common.Design.EnumSymbolTypes Type { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        }
        public ArcCommand ArcCommand { get; set; }
        public IntSize Area { get; set; }
        public PrinterInfo.DeviceInfo Device { get; set; }
        public PrinterInfo.GraphicCommandInfo GraphicCommand { get; set; }
        public PrinterInfo.MLComponentInfo MLComponent { get; set; }
        public PrinterInfo.PrintInfo Print { get; set; }
        public List<PrinterInfo.SupportSymbolInfo> SupportSymbols { get; set; }
        public PrinterInfo.SymbolCommandInfo SymbolCommand { get; set; }
    }
}
