using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Win32APIs;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// The fonts installed in Windows.
    /// </summary>
    public static class FontService
    {
        /// <summary>
        /// Every GDI font of the desktop, one entry per face name and character set.
        /// </summary>
        public static List<GDI32.FontData> GetAllGDIFonts()
        {
            List<GDI32.FontData> oFonts = new List<GDI32.FontData>();
            GDI32.LOGFONT oLogFont = new GDI32.LOGFONT() { lfCharSet = GDI32.LogFontCharSet.DEFAULT_CHARSET, lfFaceName = string.Empty };
            GDI32.EnumFontFamExProc fProc = (ref GDI32.ENUMLOGFONTEX oFont, IntPtr pMetric, int nFontType, IntPtr lParam) =>
            {
                oFonts.Add(new GDI32.FontData() { LogFont = oFont });
                return 1;
            };
            IntPtr hWnd = User32.GetDesktopWindow();
            IntPtr hDC = User32.GetDC(hWnd);
            try
            {
                GDI32.EnumFontFamiliesEx(hDC, ref oLogFont, fProc, IntPtr.Zero, 0);
            }
            finally
            {
                User32.ReleaseDC(hWnd, hDC);
            }
            return oFonts;
        }
    }
}
