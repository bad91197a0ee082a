namespace TELRIVIA.MLV5.Common.Variable.Data
{
    public class VariableNumber : MLDataBase
    {
        public int Child { get; set; }
        public bool IsValid { get; set; }
        public object /*?*/ Number { get; set; }
    }
}
