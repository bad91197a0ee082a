/*
 * Holds a Security QR code's serializable settings; unlike the other QR settings it has no
 * Version, but it has a key and a separator symbol.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    [XmlType(Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
    public class SecurityQRSettings : BaseQRSettings
    {
        public int CellSize { get; set; }
        public string EncryptionKey { get; set; }
        public EnumErrorCorrectionLevel ErrorCorrectionLevel { get; set; }
        public string SeparatorSymbol { get; set; }
    }
}
