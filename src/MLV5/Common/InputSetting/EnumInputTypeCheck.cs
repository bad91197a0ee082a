/*
 * Nine input type checks numbered 0 to 8 in order, Numeric being 0.
 */
namespace TELRIVIA.MLV5.Common.InputSetting
{
    public enum EnumInputTypeCheck
    {
        Numeric,
        Alpha,
        AlphaNumeric,
        SingleByte,
        MultiByte,
        Date,
        Hex,
        CODE39,
        CODEBER_NW7
    }
}
