namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// The check digit a check digit variable calculates (CheckDigitSettings.CheckDigitType).
    /// </summary>
    public enum EnumCheckDigitType
    {
        /// <summary>
        /// モジュラス10/ウェイト3 (JAN, EAN, UPC, ITF): digits weighted 3,1,3... from the right
        /// </summary>
        Modulus10Weight3 = 0,
        /// <summary>
        /// モジュラス10/ウェイト2 (Luhn): digits weighted 2,1,2... from the right, products' digits added
        /// </summary>
        Modulus10Weight2 = 1,
        /// <summary>
        /// モジュラス43 (CODE39)
        /// </summary>
        Modulus43 = 2,
        /// <summary>
        /// モジュラス16 (NW7), over the whole data with its start and stop characters
        /// </summary>
        Modulus16 = 3,
        /// <summary>
        /// 7DR (NW7): the remainder of the number divided by 7
        /// </summary>
        SevenDR = 4,
        /// <summary>
        /// 7DSR (NW7): 7 minus the remainder of the number divided by 7
        /// </summary>
        SevenDSR = 5
    }
}
