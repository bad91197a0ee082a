/*
 * Holds a MaxiCode's serializable settings; Mode decides, as EnumMAXICodeMode tells, whether the
 * country code, post code and service class are carried.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    [XmlType(Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
    public class MAXICodeSettings : TwoDimensionCodeSettingsBase
    {
        public int CountryCode { get; set; }
        public EnumMAXICodeMode Mode { get; set; }
        public string PostCode { get; set; }
        public int ServiceClass { get; set; }
    }
}
