namespace TELRIVIA.MLV5.Common.InputSetting
{
    public enum EnumOtherCheckType
    {
        CheckDigit,
        CheckTable,
        PriceRound,
        DateRange,
        Special,
        Condition
    }
}
