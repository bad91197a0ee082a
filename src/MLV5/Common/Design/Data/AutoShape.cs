/*
 * A design object fixed to the AutoShape kind, keeping every DesignObject default.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class AutoShape : DesignObject
    {
        public AutoShape()
            : base(EnumObjectType.AutoShape)
        {
        }
    }
}
