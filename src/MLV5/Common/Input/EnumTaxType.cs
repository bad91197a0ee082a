namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// What a tax edit makes of the price (TaxEditSettings.Type). The rate is in percent.
    /// </summary>
    public enum EnumTaxType
    {
        /// <summary>
        /// 税込: the price without tax becomes the price with tax, price * (100 + rate) / 100
        /// </summary>
        TaxIncluded = 0,
        /// <summary>
        /// 税額: the price without tax becomes its tax, price * rate / 100
        /// </summary>
        TaxAmount = 1,
        /// <summary>
        /// 税抜: the price with tax becomes the price without tax, price * 100 / (100 + rate)
        /// </summary>
        TaxExcluded = 2
    }
}
