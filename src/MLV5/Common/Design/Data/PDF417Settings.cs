/*
 * Holds a PDF417 code's serializable settings. DataCodeWord and SymbolLineCount each have an
 * IsAuto flag beside them; MicroPDFSettings keeps both counts but drops these flags.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    [XmlType(Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
    public class PDF417Settings : TwoDimensionCodeSettingsBase
    {
        public int DataCodeWord { get; set; }
        public bool IsAutoDataCodeWord { get; set; }
        public bool IsAutoSymbolLineCount { get; set; }
        public bool IsTruncationPrint { get; set; }
        public int MinModulePitch { get; set; }
        public int MinModuleWidth { get; set; }
        public int SecurityLevel { get; set; }
        public int SymbolLineCount { get; set; }
    }
}
