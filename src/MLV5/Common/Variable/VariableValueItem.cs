namespace TELRIVIA.MLV5.Common.Variable
{
    public class VariableValueItem
    {
        public int InputLength { get; set; }
        public TELRIVIA.MLV5.Common.Variable.Data.VariableNumber Number { get; set; }
        public EnumVariableReference Reference { get; set; }
        public string Value { get; set; }
    }
}
