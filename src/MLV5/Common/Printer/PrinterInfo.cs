using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// What a printer model can do and the commands it takes, read from its printer definition.
    /// Command text uses ^, { and } for ESC, STX and ETX.
    /// </summary>
    public class PrinterInfo
    {
        public class DeviceInfo
        {
            /// <summary>Dots per millimetre.</summary>
            public double Dpm { get; set; }
        }
        public class PrintInfo
        {
            public bool SortMark { get; set; }
            public bool FormOverlay { get; set; }
        }
        public class MLComponentInfo
        {
            /// <summary>The job that Cut sends.</summary>
            public string CutCommand { get; set; }
            /// <summary>The start and the end of a label job (STX ESC A, ESC Z ETX).</summary>
            public string JobStartCommand { get; set; }
            public string JobEndCommand { get; set; }
            /// <summary>The sort mark on a job's first label.</summary>
            public string SortMarkCommand { get; set; }
            /// <summary>After a job's objects: saves them as the form overlay, and prints nothing.</summary>
            public string FormoverlaySaveCommand { get; set; }
            /// <summary>Before a job's objects: prints the saved form overlay under them.</summary>
            public string FormoverlayLoadCommand { get; set; }
            /// <summary>The front and the back side job of a label of a two-sided printer.</summary>
            public string FrontSideCommand { get; set; }
            public string BackSideCommand { get; set; }
            /// <summary>The USB product ID, four hex digits.</summary>
            public string USBProductID { get; set; }
        }
        public class GraphicCommandInfo
        {
            public bool Exist { get; set; }
        }
        public class SymbolCommandInfo
        {
            public bool QRCodeVersionSupport { get; set; }
        }
        public class SupportSymbolInfo
        {
            public TELRIVIA.MLV5.Common.Design.EnumSymbolTypes Type { get; set; }
        }
        public ArcCommand ArcCommand { get; set; }
        /// <summary>
        /// The command templates of the objects, by Key (the symbol type, Graphic, Reverse) and
        /// SubKey; [..] marks the placeholders that the command builder fills.
        /// </summary>
        public TELRIVIA.MLV5.Common.Print.BodyCommandBuilder.ArrayOfBodyCommandFormat BodyCommandFormats { get; set; }
        /// <summary>How the values of each placeholder are written.</summary>
        public TELRIVIA.MLV5.Common.Print.BodyCommandBuilder.ArrayOfBodyCommandFormat ReplaceFormats { get; set; }
        /// <summary>The optional parts of templates, put in when their flag (SubKey) is set.</summary>
        public TELRIVIA.MLV5.Common.Print.BodyCommandBuilder.ArrayOfBodyCommandFormat ReplaceAnyFormats { get; set; }
        /// <summary>The printable area, in dots.</summary>
        public IntSize Area { get; set; }
        public PrinterInfo.DeviceInfo Device { get; set; }
        public PrinterInfo.GraphicCommandInfo GraphicCommand { get; set; }
        public PrinterInfo.MLComponentInfo MLComponent { get; set; }
        public PrinterInfo.PrintInfo Print { get; set; }
        public List<PrinterInfo.SupportSymbolInfo> SupportSymbols { get; set; }
        public PrinterInfo.SymbolCommandInfo SymbolCommand { get; set; }
    }
}
