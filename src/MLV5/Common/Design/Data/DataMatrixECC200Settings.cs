using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class DataMatrixECC200Settings : TwoDimensionCodeSettingsBase
    {
        public int AutoNullCount { get; set; }
        public object /*?*/ CellParLine { get; set; }
        public object /*?*/ CellSizeH { get; set; }
        public object /*?*/ CellSizeV { get; set; }
        public object /*?*/ LineCount { get; set; }
    }
}
