/*
 * Three text encodings, with IBM00858 first and so the default.
 */
namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumDataEncoding
    {
        IBM00858,
        ShiftJIS,
        UTF8
    }
}
