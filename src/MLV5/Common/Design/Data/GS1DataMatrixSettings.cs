/*
 * Holds the serializable settings of a GS1 DataMatrix code; TwoDimensionCodeSettingsBase includes
 * this type so that XML serialization can name it.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    [XmlType(Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
    public class GS1DataMatrixSettings : TwoDimensionCodeSettingsBase
    {
        public int AutoNullCount { get; set; }
        public int CellParLine { get; set; }
        public int CellSizeH { get; set; }
        public int CellSizeV { get; set; }
        public int LineCount { get; set; }
    }
}
