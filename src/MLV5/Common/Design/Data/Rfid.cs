/*
 * An RFID design object; its constructor tags it with EnumObjectType.Rfid.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class Rfid : DesignObject
    {
        public Rfid()
            : base(EnumObjectType.Rfid)
        {
        }
    }
}
