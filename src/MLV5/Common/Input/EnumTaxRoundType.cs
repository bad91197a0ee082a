namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// How a tax edit rounds its result at TaxEditSettings.RoundPoint (TaxEditSettings.RoundType).
    /// </summary>
    public enum EnumTaxRoundType
    {
        /// <summary>
        /// 切り捨て: toward zero
        /// </summary>
        RoundDown = 0,
        /// <summary>
        /// 四捨五入: half away from zero
        /// </summary>
        RoundOff = 1,
        /// <summary>
        /// 切り上げ: away from zero
        /// </summary>
        RoundUp = 2
    }
}
