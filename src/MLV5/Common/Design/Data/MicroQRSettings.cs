using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    [XmlType(Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
    public class MicroQRSettings : BaseQRSettings
    {
        public int CellSize { get; set; }
        public EnumErrorCorrectionLevel ErrorCorrectionLevel { get; set; }
        /// <summary>1 to 40 (Micro QR 1 to 4), 0 for the smallest that holds the data.</summary>
        public int Version { get; set; }
    }
}
