/*
 * A line design object; its constructor tags it with EnumObjectType.Line.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class Line : DesignObject
    {
        public Line()
            : base(EnumObjectType.Line)
        {
        }
    }
}
