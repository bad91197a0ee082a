/*
 * The four Calculate kinds, one per settings property of CalculateSettings.
 */
namespace TELRIVIA.MLV5.Common.Variable
{
    public enum EnumCalculateType
    {
        PriceRound,
        PriceCheckCode,
        Expression,
        CheckDigit
    }
}
