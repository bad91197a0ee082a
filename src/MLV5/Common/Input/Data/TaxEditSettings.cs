/*
 * Settings of a tax edit: whether it is on, where its rate comes from, what it makes of the price,
 * and how it rounds the result.
 */
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    public class TaxEditSettings : MLDataBase
    {
        public bool IsEnabled { get; set; }
        public bool IsFixed { get; set; }
        /// <summary>The decimal places the result keeps (0: whole units, -1: tens ...).</summary>
        public int RoundPoint { get; set; }
        /// <summary>
        /// For example, RoundPoint -1 with RoundOff turns 1234 into 1230, and turns 1235 into 1240.
        /// </summary>
        public EnumTaxRoundType RoundType { get; set; }
        public decimal TaxRate { get; set; }
        public int TaxSelectionNumber { get; set; }
        public EnumTaxSelectionType TaxSelectionType { get; set; }
        public EnumVariableReference? TaxVariableReference { get; set; }
        public VariableNumber TaxVariableSelectionNumber { get; set; }
        public EnumTaxType Type { get; set; }
    }
}
