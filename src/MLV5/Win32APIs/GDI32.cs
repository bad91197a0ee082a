using System;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.Win32APIs
{
    /// <summary>
    /// GDI32.dll: the logical fonts of the system.
    /// </summary>
    public static class GDI32
    {
        /// <summary>
        /// One font that EnumFontFamiliesEx reported.
        /// </summary>
        public class FontData
        {
            public ENUMLOGFONTEX LogFont { get; set; }
        }

        /// <summary>
        /// LOGFONT.lfCharSet; DEFAULT_CHARSET asks for every character set.
        /// </summary>
        public enum LogFontCharSet : byte
        {
            /// <summary>
            /// The enum is byte-sized so lfCharSet keeps the one-byte width of the LOGFONT field.
            /// Only the value used here is declared.
            /// </summary>
            DEFAULT_CHARSET = 1
        }

        /// <summary>
        /// Sequential and Unicode match LOGFONTW. lfFaceName marshals as 32 WCHARs with its
        /// terminator, so a face name holds at most 31 characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct LOGFONT
        {
            public int lfHeight;
            public int lfWidth;
            public int lfEscapement;
            public int lfOrientation;
            public int lfWeight;
            public byte lfItalic;
            public byte lfUnderline;
            public byte lfStrikeOut;
            public LogFontCharSet lfCharSet;
            public byte lfOutPrecision;
            public byte lfClipPrecision;
            public byte lfQuality;
            public byte lfPitchAndFamily;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string lfFaceName;
        }

        /// <summary>
        /// Matches ENUMLOGFONTEXW: the full name takes 64 WCHARs, style and script 32 each. The
        /// field order must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ENUMLOGFONTEX
        {
            public LOGFONT elfLogFont;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string elfFullName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string elfStyle;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string elfScript;
        }

        /// <summary>
        /// Called once per font; nonzero goes on with the enumeration.
        /// </summary>
        public delegate int EnumFontFamExProc(ref ENUMLOGFONTEX lpelfe, IntPtr lpntme, int FontType, IntPtr lParam);

        /// <summary>
        /// Unicode binds to EnumFontFamiliesExW, which these layouts match. dwFlags must be 0. The
        /// callback runs only during this call, so its delegate needs to live only that long.
        /// </summary>
        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        public static extern int EnumFontFamiliesEx(IntPtr hdc, ref LOGFONT lpLogfont, EnumFontFamExProc lpEnumFontFamExProc, IntPtr lParam, uint dwFlags);
    }
}
