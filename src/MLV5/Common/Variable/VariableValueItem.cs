namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// The value a variable has in the record being printed, as handed to MLCalculateVariable.
    /// </summary>
    public class VariableValueItem
    {
        public int InputLength { get; set; }
        public TELRIVIA.MLV5.Common.Variable.Data.VariableNumber Number { get; set; }
        public EnumVariableReference Reference { get; set; }
        public string Value { get; set; }
    }
}
