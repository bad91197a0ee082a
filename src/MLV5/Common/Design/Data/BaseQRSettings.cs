/*
 * Abstract two-dimension code settings that add a data encoding and an input mode, serialized
 * under the Design.Data XML namespace.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    [XmlType(Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
    public abstract class BaseQRSettings : TwoDimensionCodeSettingsBase
    {
        public EnumDataEncoding DataEncoding { get; set; }
        public EnumInputMode InputMode { get; set; }
    }
}
