using System;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// One AI of a GS1 variable being edited: the AI's variable, its value (a fixed value or a
    /// variable) and the variables they were made from.
    /// </summary>
    [Serializable]
    public class EditAIItem : MLDataBase
    {
        public VariableItem AISetting { get; set; }
        public VariableItem Fix { get; set; }
        public VariableItem OrgAIVariable { get; set; }
        public VariableItem OrgDataVariable { get; set; }
        public EnumAIValueType ValueType { get; set; }
        public VariableItem Variable { get; set; }

        public override object Clone()
        {
            EditAIItem oNew = new EditAIItem();
            oNew.AISetting = CloneItem(this.AISetting);
            oNew.Fix = CloneItem(this.Fix);
            oNew.OrgAIVariable = CloneItem(this.OrgAIVariable);
            oNew.OrgDataVariable = CloneItem(this.OrgDataVariable);
            oNew.ValueType = this.ValueType;
            oNew.Variable = CloneItem(this.Variable);
            return oNew;
        }

        private static VariableItem CloneItem(VariableItem oItem)
        {
            return oItem == null ? null : oItem.Clone() as VariableItem;
        }
    }
}
