using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// String helpers: delimited text (CSV and the like), paths, hex.
    /// </summary>
    public static class LibString
    {
        /// <summary>
        /// Splits one record of delimited text into its fields. With quotes enabled, a field that
        /// starts with the quote character runs to the closing quote, may hold delimiters and line
        /// breaks, and a doubled quote stands for one. Returns false when a quoted field is not
        /// closed, that is when the record goes on in the next line.
        /// </summary>
        public static bool AnalyzeDelimitedText(string sText, char cDelimiter, char cQuote, bool bHasFieldsEnclosedInQuotes, bool bTrimWhiteSpace, out string[] asFields)
        {
            var oFields = new List<string>();
            var oField = new StringBuilder();
            bool bQuoted = false;
            bool bInQuotes = false;
            for (int i = 0; i < sText.Length; i++)
            {
                char c = sText[i];
                if (bInQuotes)
                {
                    if (c != cQuote)
                        oField.Append(c);
                    else if (i + 1 < sText.Length && sText[i + 1] == cQuote)
                        oField.Append(sText[++i]);
                    else
                        bInQuotes = false;
                }
                else if (c == cDelimiter)
                {
                    oFields.Add(EndField(oField, bQuoted, bTrimWhiteSpace));
                    bQuoted = false;
                }
                else if (c == cQuote && bHasFieldsEnclosedInQuotes && !bQuoted && oField.ToString().Trim().Length == 0)
                {
                    oField.Clear();
                    bQuoted = true;
                    bInQuotes = true;
                }
                else
                {
                    oField.Append(c);
                }
            }
            oFields.Add(EndField(oField, bQuoted, bTrimWhiteSpace));
            asFields = oFields.ToArray();
            return !bInQuotes;
        }

        private static string EndField(StringBuilder oField, bool bQuoted, bool bTrimWhiteSpace)
        {
            string sField = oField.ToString();
            oField.Clear();
            return bTrimWhiteSpace && !bQuoted ? sField.Trim() : sField;
        }

        /// <summary>
        /// Joins values into one record. With quotes enabled, a value holding the delimiter, the
        /// quote or a line break is quoted (every value when bAddQuoteMarkAllField), and its quotes
        /// are doubled.
        /// </summary>
        public static string MakeSeparatorText<T>(IEnumerable<T> oValues, char cDelimiter, char cQuote, bool bHasFieldsEnclosedInQuotes, bool bAddQuoteMarkAllField)
        {
            var sQuote = cQuote.ToString();
            return string.Join(cDelimiter.ToString(), oValues.Select(oValue =>
            {
                string sValue = oValue == null ? string.Empty : oValue.ToString();
                if (bHasFieldsEnclosedInQuotes && (bAddQuoteMarkAllField || sValue.IndexOfAny(new[] { cDelimiter, cQuote, '\r', '\n' }) >= 0))
                    return sQuote + sValue.Replace(sQuote, sQuote + sQuote) + sQuote;
                return sValue;
            }));
        }

        public static string MakeSeparatorText<T>(IEnumerable<T> oValues, char cDelimiter, char cQuote, bool bAddQuoteMarkAllField)
        {
            return MakeSeparatorText(oValues, cDelimiter, cQuote, true, bAddQuoteMarkAllField);
        }

        public static string MakeSeparatorText<T>(IEnumerable<T> oValues, string sSeparator)
        {
            return string.Join(sSeparator, oValues);
        }

        /// <summary>
        /// A relative path taken from the folder of the base file.
        /// </summary>
        public static string GetRootedPathFromBasePath(string sBaseFilePath, string sPath)
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(sBaseFilePath), sPath));
        }

        /// <summary>
        /// Two upper-case hex digits per byte, with no separator.
        /// </summary>
        public static string ToHexStringFromBytes(byte[] abValue)
        {
            return BitConverter.ToString(abValue).Replace("-", string.Empty);
        }
    }
}
