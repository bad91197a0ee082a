/*
 * The cross check of a joined variable's part; JoinSettings creates one by default, so each
 * variable has it even when unset.
 */
namespace TELRIVIA.MLV5.Common.Variable.Data
{
    [System.Serializable]
    public class CrossCheckSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public VariableNumber CompareVariable { get; set; }
        public string ConvertChar { get; set; }
        public int ConvertPos { get; set; }
        public bool IsChangedExecuted { get; set; }
        public bool IsEnabled { get; set; }
    }
}
