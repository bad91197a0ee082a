using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class MicroPDFSettings : TwoDimensionCodeSettingsBase
    {
        public object /*?*/ DataCodeWord { get; set; }
        public object /*?*/ MinModulePitch { get; set; }
        public object /*?*/ MinModuleWidth { get; set; }
        public EnumMicroPDFMode Mode { get; set; }
        public object /*?*/ SymbolLineCount { get; set; }
    }
}
