using System;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public class TraceLogHandler
    {
        public TraceLogHandler(String p0) { throw new NotImplementedException(); }
        public void ClearTraceObject() { throw new NotImplementedException(); }
        public void SetDesingObject(int p0, DesignObject p1) { throw new NotImplementedException(); }
        public void SetLayoutPath(string p0) { throw new NotImplementedException(); }
        public void SetSheet(int p0, int p1) { throw new NotImplementedException(); }
    }
}
