using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public abstract class BaseQRSettings : TwoDimensionCodeSettingsBase
    {
        public EnumDataEncoding DataEncoding { get; set; }
        public EnumInputMode InputMode { get; set; }
    }
}
