/*
 * A design object of the CompositeSymbol kind that holds the composite type, height,
 * magnification, segment and data type, with one variable number and an optional reference.
 */
using System;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class CompositeSymbol : DesignObject
    {
        public CompositeSymbol()
            : base(EnumObjectType.CompositeSymbol)
        {
        }

        public int CompositeHeight { get; set; }
        public EnumSymbolTypes CompositeType { get; set; }
        public EnumDataType DataType { get; set; }
        public int Magnification { get; set; }
        public int Segment { get; set; }
        public VariableNumber VariableNumber1 { get; set; }
        /// <summary>
        /// Left null when no reference is set.
        /// </summary>
        public EnumVariableReference? VariableReference1 { get; set; }
    }
}
