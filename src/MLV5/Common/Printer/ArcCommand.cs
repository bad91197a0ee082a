using System;

namespace TELRIVIA.MLV5.Common.Printer
{
    public class ArcCommand
    {
        public bool InBounds(int p0, int p1, int p2) { throw new NotImplementedException(); }
    }
}
