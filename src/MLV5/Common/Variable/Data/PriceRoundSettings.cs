using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// A price round: the price of the variable VariableNumber rounded (RoundType) at RoundPoint
    /// decimal places (-1: to tens), before or after the tax edits.
    /// </summary>
    [System.Serializable]
    public class PriceRoundSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public bool IsAfterEditTax { get; set; }
        public int RoundPoint { get; set; }
        public EnumTaxRoundType RoundType { get; set; }
        public VariableNumber VariableNumber { get; set; }
    }
}
