using System;
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// A variable of a layout. Its value comes from its kind (Type) and that kind's settings: Fix
    /// and AI from FixedData, Copy from the variable OriginalVariableNumber, Join and Symbol from
    /// their parts (the child variables), DateTime, Condition, Sequence and Calculate from their
    /// settings, System from SystemType, Character from CharacterCode.
    /// </summary>
    public class VariableItem : MLDataBase
    {
        /// <summary>
        /// Whether the variable holds a value for each label, joined by '\u0006'. No kind of
        /// variable does: a sequence holds the value of its record (the printer counts the labels
        /// of a Printer sequence).
        /// </summary>
        public bool IsItemSequenceItem()
        {
            return false;
        }

        /// <summary>
        /// Whether the variable is a sequence whose count is kept for the next print
        /// (SequenceSettings.SaveMethod); one kept by none starts each print at its first value.
        /// </summary>
        public bool IsRecordSequenceItem()
        {
            if (this.Type != TELRIVIA.MLV5.Common.Variable.EnumVariableType.Sequence)
            {
                return false;
            }
            return this.SequenceSettings.SaveMethod != EnumSequenceSaveMethod.None;
        }
        public CalculateSettings CalculateSettings { get; set; }
        /// <summary>The code of a Character variable's control character (13 for CR).</summary>
        public int CharacterCode { get; set; }
        public ConditionSettings ConditionSettings { get; set; }
        public DateTimeSettings DateTimeSettings { get; set; }
        public EditParameter EditParameter { get; set; }
        public EnumVariableEditParameterType EditParameterType { get; set; }
        /// <summary>A Fix variable's value; an AI variable's application identifier ("01").</summary>
        public string FixedData { get; set; }
        public bool IsBinaryData { get; set; }
        public bool IsChild { get; set; }
        /// <summary>Read for every joined variable and part, so it is there even when a layout file leaves it out.</summary>
        public JoinSettings JoinSettings { get; set; } = new JoinSettings();
        public int Length { get; set; }
        public string Name { get; set; }
        public VariableNumber Number { get; set; }
        /// <summary>The variable a Copy variable takes its value from.</summary>
        public VariableNumber OriginalVariableNumber { get; set; }
        public SequenceSettings SequenceSettings { get; set; }
        public EnumSystemType SystemType { get; set; }
        public EnumVariableType Type { get; set; }
    }
}
