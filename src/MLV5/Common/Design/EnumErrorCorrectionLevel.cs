namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// The error correction level of a QR code.
    /// </summary>
    public enum EnumErrorCorrectionLevel
    {
        L,
        M,
        Q,
        H
    }
}
