using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class TwoDimensionCode : DesignObject
    {
        public TwoDimensionCode()
            : base(EnumObjectType.TwoDimensionCode)
        {
        }

        public TwoDimensionCodeSettingsBase TwoDimensionCodeSettings { get; set; }
        public EnumSymbolTypes TwoDimensionCodeType { get; set; }
    }
}
