/*
 * A triangle design object; its constructor tags it with EnumObjectType.Triangle.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class Triangle : DesignObject
    {
        public Triangle()
            : base(EnumObjectType.Triangle)
        {
        }
    }
}
