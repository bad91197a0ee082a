/*
 * A QR code's input mode, with the same two values as EnumMicroPDFMode.
 */
namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumInputMode
    {
        Auto,
        Binary
    }
}
