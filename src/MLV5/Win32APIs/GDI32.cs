namespace TELRIVIA.MLV5.Win32APIs
{
    public static class GDI32
    {
        public class FontData
        {
            public TELRIVIA.MLV5.Win32APIs.GDI32.ENUMLOGFONTEX LogFont { get; set; }
        }
        public enum LogFontCharSet : byte
        {
            DEFAULT_CHARSET = 1
        }
        public struct ENUMLOGFONTEX
        {
            public GDI32.LOGFONT elfLogFont { get; set; }
        }
        public struct LOGFONT
        {
            public Win32APIs.GDI32.LogFontCharSet lfCharSet { get; set; }
            public string lfFaceName { get; set; }
        }
    }
}
