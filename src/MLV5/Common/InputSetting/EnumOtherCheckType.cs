/*
 * Other check kinds; None, value 0, is what an unset field holds.
 */
namespace TELRIVIA.MLV5.Common.InputSetting
{
    public enum EnumOtherCheckType
    {
        None,
        CheckDigit,
        CheckTable,
        PriceRound,
        DateRange,
        Special,
        Condition
    }
}
