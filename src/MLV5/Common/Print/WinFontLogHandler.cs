using System;
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public class WinFontLogHandler
    {
        public WinFontLogHandler(String p0) { throw new NotImplementedException(); }
        public void ClearTraceObject() { throw new NotImplementedException(); }
        public void Output() { throw new NotImplementedException(); }
        public void SetDesingObject(int p0, Text p1) { throw new NotImplementedException(); }
        public void SetDesingObject(DesignObject p0) { throw new NotImplementedException(); }
        public void SetLayoutPath(string p0) { throw new NotImplementedException(); }
        public void SetSheet(int p0, int p1) { throw new NotImplementedException(); }
        public void SetTextDrawingTraceBitmap(object p0) { throw new NotImplementedException(); }
        public void SetTextDrawingTraceData(object p0) { throw new NotImplementedException(); }
        public int CreateOrder { get; set; }
    }
}
