using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class SecurityQRSettings : BaseQRSettings
    {
        public object /*?*/ CellSize { get; set; }
        public object /*?*/ EncryptionKey { get; set; }
        public object /*?*/ ErrorCorrectionLevel { get; set; }
        public string SeparatorSymbol { get; set; }
    }
}
