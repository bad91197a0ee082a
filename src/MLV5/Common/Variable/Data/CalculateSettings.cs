/*
 * The settings of a Calculate variable: CalculateType names one of four kinds, each matched by one
 * settings property below.
 */
namespace TELRIVIA.MLV5.Common.Variable.Data
{
    public class CalculateSettings : MLDataBase
    {
        /// <summary>
        /// Unlike EditParameter's settings, these properties start null.
        /// </summary>
        public TELRIVIA.MLV5.Common.Variable.EnumCalculateType CalculateType { get; set; }
        public CheckDigitSettings CheckDigitSettings { get; set; }
        public ExpressionSettings ExpressionSettings { get; set; }
        public PriceCheckCodeSettings PriceCheckCodeSettings { get; set; }
        public PriceRoundSettings PriceRoundSettings { get; set; }
    }
}
