/*
 * The settings of a price symbol edit, which EditParameter creates by default for each variable.
 */
namespace TELRIVIA.MLV5.Common.Variable.Data
{
    [System.Serializable]
    public class PriceSymbolSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public bool IsEnabled { get; set; }
        public bool IsZeroToEmpty { get; set; }
        public string PriceSymbol { get; set; }
    }
}
