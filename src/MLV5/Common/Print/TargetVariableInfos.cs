using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// The variables whose values a print computes and edits; the component's print names none
    /// apart, so every variable is one of them.
    /// </summary>
    public class TargetVariableInfos
    {
        public bool CanEdit(EnumPrintVariableReference eReference, VariableNumber oNumber)
        {
            return true;
        }
    }
}
