using System;

namespace TELRIVIA.MLV5.Common.Print
{
    public class MLCheck
    {
        public bool ExecuteCrossCheck(string p0, string p1) { throw new NotImplementedException(); }
    }
}
