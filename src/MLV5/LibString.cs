using System;
using System.Collections.Generic;
using System.Text;

namespace TELRIVIA.MLV5
{
    public static class LibString
    {
        public static bool AnalyzeDelimitedText(string p0, char p1, char p2, bool p3, bool p4, out string[] p5) { throw new NotImplementedException(); }
        public static string GetRootedPathFromBasePath(string p0, string p1) { throw new NotImplementedException(); }

        /// <summary>
        /// Joins the values into one delimited line. A value is enclosed in the quote character
        /// when bQuoteAllFields is set or when it holds the delimiter, the quote or a line break;
        /// with bEscapeQuote a quote inside a value is doubled, so AnalyzeDelimitedText reads it back.
        /// </summary>
        public static string MakeSeparatorText<T>(IEnumerable<T> oValues, char cDelimiter, char cQuote, bool bQuoteAllFields, bool bEscapeQuote)
        {
            StringBuilder oText = new StringBuilder();
            bool bFirst = true;
            foreach (T oValue in oValues)
            {
                string sField = (oValue == null) ? string.Empty : oValue.ToString();
                bool bQuote = bQuoteAllFields || (sField.IndexOfAny(new char[] { cDelimiter, cQuote, '\r', '\n' }) >= 0);
                if (bEscapeQuote) { sField = sField.Replace(cQuote.ToString(), new string(cQuote, 2)); }

                if (!bFirst) { oText.Append(cDelimiter); }
                if (bQuote) { oText.Append(cQuote).Append(sField).Append(cQuote); }
                else { oText.Append(sField); }
                bFirst = false;
            }
            return oText.ToString();
        }

        public static string MakeSeparatorText<T>(IEnumerable<T> oValues, char cDelimiter, char cQuote, bool bQuoteAllFields)
        {
            return MakeSeparatorText(oValues, cDelimiter, cQuote, bQuoteAllFields, true);
        }

        public static string MakeSeparatorText<T0>(IEnumerable<T0> p0, string p1) { throw new NotImplementedException(); }
        public static string ToHexStringFromBytes(byte[] p0) { throw new NotImplementedException(); }
    }
}
