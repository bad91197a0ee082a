using System;
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    public class VariableItem : MLDataBase
    {
        public bool IsItemSequenceItem() { throw new NotImplementedException(); }
        /// <summary>
        /// Whether the variable is a sequence that counts on from record to record (#6 tells
        /// the kinds of sequence apart); no other variable is.
        /// </summary>
        public bool IsRecordSequenceItem()
        {
            if (this.Type != TELRIVIA.MLV5.Common.Variable.EnumVariableType.Sequence)
            {
                return false;
            }
            throw new NotImplementedException();
        }
        public CalculateSettings CalculateSettings { get; set; }
        public EditParameter EditParameter { get; set; }
        public EnumVariableEditParameterType EditParameterType { get; set; }
        public bool IsBinaryData { get; set; }
        public bool IsChild { get; set; }
        public JoinSettings JoinSettings { get; set; }
        public int Length { get; set; }
        public string Name { get; set; }
        public VariableNumber Number { get; set; }
        public VariableNumber OriginalVariableNumber { get; set; }
        public SequenceSettings SequenceSettings { get; set; }
        public EnumVariableType Type { get; set; }
    }
}
