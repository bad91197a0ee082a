/*
 * Holds a Micro PDF417 code's serializable settings, like PDF417Settings but with a Mode and
 * without its automatic flags, security level or truncation flag.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    [XmlType(Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
    public class MicroPDFSettings : TwoDimensionCodeSettingsBase
    {
        public int DataCodeWord { get; set; }
        public int MinModulePitch { get; set; }
        public int MinModuleWidth { get; set; }
        public EnumMicroPDFMode Mode { get; set; }
        public int SymbolLineCount { get; set; }
    }
}
