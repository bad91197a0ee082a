using System;
using System.Linq;

namespace TELRIVIA.MLV5.Common
{
    /// <summary>
    /// Text in one encoding, counted and cut by bytes (positions are 1-based, as in MidB).
    /// A cut never splits a character: one that would be split is left out.
    /// </summary>
    public class MLEncoding
    {
        private System.Text.Encoding m_oEncoding;

        public MLEncoding(string sEncodingName)
        {
            this.m_oEncoding = System.Text.Encoding.GetEncoding(sEncodingName);
        }

        public System.Text.Encoding Encoding
        {
            get { return this.m_oEncoding; }
        }

        /// <summary>
        /// Only the single-byte digits and letters 0-9, A-Z and a-z.
        /// </summary>
        public bool IsNumericAlpha(string sValue)
        {
            return sValue.All(c => (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'));
        }

        public string LeftB(string sValue, int nLength)
        {
            return this.MidB(sValue, 1, nLength);
        }

        public string MidB(string sValue, int nStart)
        {
            return this.MidB(sValue, nStart, int.MaxValue);
        }

        public string MidB(string sValue, int nStart, int nLength)
        {
            var oBuilder = new System.Text.StringBuilder();
            long nPosition = 1;
            foreach (char c in sValue)
            {
                int nBytes = this.m_oEncoding.GetByteCount(c.ToString());
                if (nPosition >= nStart && nPosition + nBytes <= (long)nStart + nLength)
                {
                    oBuilder.Append(c);
                }
                nPosition += nBytes;
            }
            return oBuilder.ToString();
        }
    }
}
