namespace TELRIVIA.MLV5.Common.Variable.Data
{
    public class EditAIItem : MLDataBase
    {
        public VariableItem AISetting { get; set; }
        public VariableItem Fix { get; set; }
        public VariableItem OrgAIVariable { get; set; }
        public VariableItem OrgDataVariable { get; set; }
        public EnumAIValueType ValueType { get; set; }
        public VariableItem Variable { get; set; }
    }
}
