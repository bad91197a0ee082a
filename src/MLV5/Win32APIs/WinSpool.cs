using System;

namespace TELRIVIA.MLV5.Win32APIs
{
    public static class WinSpool
    {
        public class DOC_INFO
        {
            public string pDataType { get; set; }
            public string pDocName { get; set; }
        }
        public static void ClosePrinter(IntPtr p0) { throw new NotImplementedException(); }
        public static void EndDocPrinter(IntPtr p0) { throw new NotImplementedException(); }
        public static void EndPagePrinter(IntPtr p0) { throw new NotImplementedException(); }
        public static bool OpenPrinter(string p0, out IntPtr p1, IntPtr p2) { throw new NotImplementedException(); }
        public static bool StartDocPrinter(IntPtr p0, int p1, WinSpool.DOC_INFO p2) { throw new NotImplementedException(); }
        public static bool StartPagePrinter(IntPtr p0) { throw new NotImplementedException(); }
        public static bool WritePrinter(IntPtr p0, IntPtr p1, int p2, out int p3) { throw new NotImplementedException(); }
    }
}
