using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class MicroQRSettings : BaseQRSettings
    {
        public object /*?*/ CellSize { get; set; }
        public object /*?*/ ErrorCorrectionLevel { get; set; }
        public object /*?*/ Version { get; set; }
    }
}
