using System;

namespace TELRIVIA.MLV5.Common.Print
{
    public class OutputCommand
    {
        public OutputCommand(string p0, string p1) { throw new NotImplementedException(); }
        public void Cancel() { throw new NotImplementedException(); }
        public void End() { throw new NotImplementedException(); }
        public void Start() { throw new NotImplementedException(); }
    }
}
