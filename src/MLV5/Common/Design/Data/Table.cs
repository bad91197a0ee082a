/*
 * A table design object; its constructor tags it with EnumObjectType.Table.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class Table : DesignObject
    {
        public Table()
            : base(EnumObjectType.Table)
        {
        }
    }
}
