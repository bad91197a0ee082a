/*
 * A red area design object; its constructor tags it with EnumObjectType.RedArea.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class RedArea : DesignObject
    {
        public RedArea()
            : base(EnumObjectType.RedArea)
        {
        }
    }
}
