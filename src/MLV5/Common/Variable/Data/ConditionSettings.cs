using System;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// A condition variable: TrueData when the value of the variable VariableNumber compares with
    /// CompareValue as Operator says ("=", "&lt;&gt;", "&lt;", "&lt;=", "&gt;", "&gt;="), as numbers or
    /// as text (JudgeCondition), else FalseData. A value that is no number is no numeric match.
    /// </summary>
    [Serializable]
    public class ConditionSettings : MLDataBase
    {
        public string CompareValue { get; set; }
        public string FalseData { get; set; }
        public EnumJudgeCondition JudgeCondition { get; set; }
        public string Operator { get; set; }
        public string TrueData { get; set; }
        public VariableNumber VariableNumber { get; set; }
    }
}
