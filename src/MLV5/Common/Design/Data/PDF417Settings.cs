using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class PDF417Settings : TwoDimensionCodeSettingsBase
    {
        public object /*?*/ DataCodeWord { get; set; }
        public bool IsAutoDataCodeWord { get; set; }
        public bool IsAutoSymbolLineCount { get; set; }
        public bool IsTruncationPrint { get; set; }
        public object /*?*/ MinModulePitch { get; set; }
        public object /*?*/ MinModuleWidth { get; set; }
        public object /*?*/ SecurityLevel { get; set; }
        public object /*?*/ SymbolLineCount { get; set; }
    }
}
