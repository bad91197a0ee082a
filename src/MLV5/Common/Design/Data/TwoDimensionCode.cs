using System;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class TwoDimensionCode : DesignObject
    {
        public TwoDimensionCode()
            : base(EnumObjectType.TwoDimensionCode)
        {
        }

        public TwoDimensionCodeSettingsBase TwoDimensionCodeSettings { get; set; }
        public EnumSymbolTypes TwoDimensionCodeType { get; set; }
        /// <summary>
        /// The code's data is the value of a variable (VariableReference1, VariableNumber1), as a
        /// composite symbol's is.
        /// </summary>
        public EnumDataType DataType { get; set; }
        public VariableNumber VariableNumber1 { get; set; }
        public EnumVariableReference? VariableReference1 { get; set; }
    }
}
