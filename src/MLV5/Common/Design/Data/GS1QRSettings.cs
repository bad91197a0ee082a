using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class GS1QRSettings : BaseQRSettings
    {
        public object /*?*/ CellSize { get; set; }
        public object /*?*/ ErrorCorrectionLevel { get; set; }
        public object /*?*/ Version { get; set; }
    }
}
