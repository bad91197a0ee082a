/*
 * One item of a check digit's input, with its kind, fixed text, variable number and start and end
 * positions.
 */
using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    public class CheckDigitItemVariable : MLDataBase
    {
        public int EndPos { get; set; }
        public string FixedData { get; set; }
        public EnumCheckDigitItemType ItemType { get; set; }
        public VariableNumber Number { get; set; }
        public int StartPos { get; set; }
    }
}
