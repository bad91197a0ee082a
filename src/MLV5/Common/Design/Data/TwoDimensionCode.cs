using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class TwoDimensionCode : DesignObject
    {
        public TwoDimensionCodeSettingsBase TwoDimensionCodeSettings { get; set; }
        public EnumSymbolTypes TwoDimensionCodeType { get; set; }
    }
}
