using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class MAXICodeSettings : TwoDimensionCodeSettingsBase
    {
        public object /*?*/ CountryCode { get; set; }
        public EnumMAXICodeMode Mode { get; set; }
        public object /*?*/ PostCode { get; set; }
        public object /*?*/ ServiceClass { get; set; }
    }
}
