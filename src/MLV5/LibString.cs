using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5
{
    public static class LibString
    {
        public static bool AnalyzeDelimitedText(string p0, char p1, char p2, bool p3, bool p4, out string[] p5) { throw new NotImplementedException(); }
        public static string GetRootedPathFromBasePath(string p0, string p1) { throw new NotImplementedException(); }
        public static string MakeSeparatorText<T0>(IEnumerable<T0> p0, char p1, char p2, bool p3, bool p4) { throw new NotImplementedException(); }
        public static string MakeSeparatorText<T0>(IEnumerable<T0> p0, char p1, char p2, bool p3) { throw new NotImplementedException(); }
        public static string MakeSeparatorText<T0>(IEnumerable<T0> p0, string p1) { throw new NotImplementedException(); }
        public static string ToHexStringFromBytes(byte[] p0) { throw new NotImplementedException(); }
    }
}
