/*
 * A reverse design object; its constructor tags it with EnumObjectType.Reverse.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class Reverse : DesignObject
    {
        public Reverse()
            : base(EnumObjectType.Reverse)
        {
        }
    }
}
