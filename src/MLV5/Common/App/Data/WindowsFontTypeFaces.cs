using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    public static class WindowsFontTypeFaces
    {
        public static void Setting(string p0, string p1, object p2, string p3, int p4, bool p5) { throw new NotImplementedException(); }
    }
}
