/*
 * A design object fixed to the Barcode kind, keeping every DesignObject default.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class Barcode : DesignObject
    {
        public Barcode()
            : base(EnumObjectType.Barcode)
        {
        }
    }
}
