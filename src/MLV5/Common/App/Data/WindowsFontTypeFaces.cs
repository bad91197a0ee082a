/*
 * Holds the process-wide font configuration in static fields, so every caller shares one copy of
 * the culture, default font, alternative font and fallback switch.
 */
using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// The Windows fonts that labels are designed with: the process keeps one default font.
    /// </summary>
    public static class WindowsFontTypeFaces
    {
        private static string m_sCultureName;
        private static string m_sDefaultFontName;
        private static double m_dDefaultFontSize;
        private static string m_sAlternativeFontName;
        private static int m_nAlternativeFontSize;
        private static bool m_bIsEnableFallBackFont;

        /// <summary>
        /// Each call replaces all six values together, with no way to change a single field. The
        /// values stay as set until the next call.
        /// </summary>
        public static void Setting(string sCultureName, string sDefaultFontName, double dDefaultFontSize, string sAlternativeFontName, int nAlternativeFontSize, bool bIsEnableFallBackFont)
        {
            m_sCultureName = sCultureName;
            m_sDefaultFontName = sDefaultFontName;
            m_dDefaultFontSize = dDefaultFontSize;
            m_sAlternativeFontName = sAlternativeFontName;
            m_nAlternativeFontSize = nAlternativeFontSize;
            m_bIsEnableFallBackFont = bIsEnableFallBackFont;
        }
    }
}
