/*
 * A design object of the Command kind that also records whether it is a design area and its send
 * timing.
 */
using System;
using TELRIVIA.MLV5.Common.Print;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class Command : DesignObject
    {
        public Command()
            : base(EnumObjectType.Command)
        {
        }

        public bool IsDesignArea { get; set; }
        public EnumSendTiming SendTiming { get; set; }
    }
}
