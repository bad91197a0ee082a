namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// How a Micro PDF417 takes its data, as a QR code's EnumInputMode: Auto up to the next
    /// command, Binary with its length in bytes.
    /// </summary>
    public enum EnumMicroPDFMode
    {
        Auto,
        Binary
    }
}
