using System;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Print
{
    public class OutputDocument
    {
        public OutputDocument(string p0, object p1, int? p2, string p3) { throw new NotImplementedException(); }
        public OutputDocument(string p0) { throw new NotImplementedException(); }
        public void Cancel(bool p0) { throw new NotImplementedException(); }
        public void End() { throw new NotImplementedException(); }
        public void Output(ContainerVisual p0, bool p1) { throw new NotImplementedException(); }
        public void Start() { throw new NotImplementedException(); }
    }
}
