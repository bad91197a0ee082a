/*
 * A rectangle design object; its constructor tags it with EnumObjectType.Rectangle.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class Rectangle : DesignObject
    {
        public Rectangle()
            : base(EnumObjectType.Rectangle)
        {
        }
    }
}
