using System;

namespace TELRIVIA.MLV5.Common
{
    public class MLEncoding
    {
        public MLEncoding(string sEncodingName) { throw new NotImplementedException(); }
        public System.Text.Encoding Encoding { get { throw new NotImplementedException(); } }
        public bool IsNumericAlpha(string sValue) { throw new NotImplementedException(); }
        public string LeftB(string p0, int p1) { throw new NotImplementedException(); }
        public string MidB(string p0, int p1, int p2) { throw new NotImplementedException(); }
        public string MidB(string p0, int p1) { throw new NotImplementedException(); }
    }
}
