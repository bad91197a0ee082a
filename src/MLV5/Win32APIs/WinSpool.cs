using System;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.Win32APIs
{
    /// <summary>
    /// Spooler functions (winspool.drv) that the driver port sends RAW data through.
    /// </summary>
    public static class WinSpool
    {
        /// <summary>
        /// DOC_INFO_1
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class DOC_INFO
        {
            /// <summary>
            /// A class passed [In] marshals as the pointer DOC_INFO_1 expects. StartDocPrinter
            /// needs Level 1 for this layout.
            /// </summary>
            public string pDocName;
            public string pOutputFile;
            public string pDataType;
        }

        /// <summary>
        /// On false, Marshal.GetLastWin32Error gives the cause. A handle this returns must be given
        /// back to ClosePrinter.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

        [DllImport("winspool.drv", SetLastError = true)]
        public static extern bool ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// Calls go StartDocPrinter, StartPagePrinter, WritePrinter, EndPagePrinter, EndDocPrinter,
        /// each End after its Start.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool StartDocPrinter(IntPtr hPrinter, int Level, [In] DOC_INFO pDocInfo);

        [DllImport("winspool.drv", SetLastError = true)]
        public static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        public static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        public static extern bool EndPagePrinter(IntPtr hPrinter);

        /// <summary>
        /// pBytes must point at unmanaged or pinned memory; dwWritten can come back below dwCount.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true)]
        public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, int dwCount, out int dwWritten);
    }
}
