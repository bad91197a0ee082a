namespace TELRIVIA.MLV5.Common.Variable.Data
{
    [System.Serializable]
    public class PriceRoundSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public bool IsAfterEditTax { get; set; }
    }
}
