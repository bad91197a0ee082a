/*
 * Holds a data type and the reference and number of a variable; EnumDataType has Variable as its
 * only value.
 */
using System;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class ObjectColorSettings : MLDataBase
    {
        public EnumDataType DataType { get; set; }
        public VariableNumber VariableNumber { get; set; }
        public EnumVariableReference VariableReference { get; set; }
    }
}
