using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 変数値の編集: the edits a variable's value goes through before it prints (characters removed,
    /// added and replaced, tax, comma and price symbol, alignment, zero fill) and the check digits
    /// calculated from values. Widths are bytes of Shift_JIS, as the printer's fields count them.
    /// </summary>
    public class MLEdit
    {
        #region 定数

        /// <summary>CODE39 characters in the order of their modulus 43 values</summary>
        private const string CODE39_CHARS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
        /// <summary>NW7 characters in the order of their modulus 16 values (A to D: 16 to 19)</summary>
        private const string NW7_CHARS = "0123456789-$:/.+ABCD";

        // The products of the price check digit's weights for the digits 0 to 9.
        private static readonly int[] WEIGHT_2MINUS = { 0, 2, 4, 6, 8, 9, 1, 3, 5, 7 };
        private static readonly int[] WEIGHT_3 = { 0, 3, 6, 9, 2, 5, 8, 1, 4, 7 };
        private static readonly int[] WEIGHT_5PLUS = { 0, 5, 1, 6, 2, 7, 3, 8, 4, 9 };
        private static readonly int[] WEIGHT_5MINUS = { 0, 5, 9, 4, 8, 3, 7, 2, 6, 1 };

        #endregion

        #region メンバ変数

        private MLEncoding m_oMLEncoding = new MLEncoding("Shift_JIS");

        #endregion

        #region 文字削除・付加・置換

        /// <summary>
        /// 改行削除: removes CR and LF.
        /// </summary>
        /// <param name="sValue">値</param>
        /// <param name="bIsBothEndsOnly">true: only at both ends, false: everywhere</param>
        /// <returns>編集後の値</returns>
        public string PackNewLine(string sValue, bool bIsBothEndsOnly)
        {
            if (bIsBothEndsOnly)
            {
                return sValue.Trim('\r', '\n');
            }
            return sValue.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        /// <summary>
        /// 文字削除: removes each of the characters of sRemoveChar.
        /// </summary>
        /// <param name="sValue">値</param>
        /// <param name="sRemoveChar">削除する文字</param>
        /// <param name="bIsBothEndsOnly">true: only at both ends, false: everywhere</param>
        /// <param name="sResult">編集後の値</param>
        /// <returns>false when no character to remove is given</returns>
        public bool PackString(string sValue, string sRemoveChar, bool bIsBothEndsOnly, out string sResult)
        {
            sResult = sValue;
            if (string.IsNullOrEmpty(sRemoveChar))
            {
                return false;
            }
            if (bIsBothEndsOnly)
            {
                sResult = sValue.Trim(sRemoveChar.ToCharArray());
            }
            else
            {
                sResult = new string(sValue.Where(c => sRemoveChar.IndexOf(c) < 0).ToArray());
            }
            return true;
        }

        /// <summary>
        /// 文字付加: puts sAddChar before or after the value; the spaces on that side of the
        /// value are dropped, so "1,980  " with "円" at the tail gives "1,980円".
        /// </summary>
        /// <param name="sValue">値</param>
        /// <param name="sAddChar">付加する文字</param>
        /// <param name="ePosition">付加位置</param>
        /// <param name="sResult">編集後の値</param>
        /// <returns>false when no character is given or the position is unknown</returns>
        public bool SupplyString(string sValue, string sAddChar, EnumAddCharacterPosition ePosition, out string sResult)
        {
            sResult = sValue;
            if (string.IsNullOrEmpty(sAddChar))
            {
                return false;
            }
            switch (ePosition)
            {
                case EnumAddCharacterPosition.Head:
                    sResult = sAddChar + sValue.TrimStart(' ');
                    return true;
                case EnumAddCharacterPosition.Tail:
                    sResult = sValue.TrimEnd(' ') + sAddChar;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 置換: replaces SourceChar by ReplaceChar: its repeats at the left end (Left, e.g. leading
        /// zeros to spaces), at the right end (Right), or every one (All).
        /// </summary>
        /// <param name="sValue">値</param>
        /// <param name="oSettings">置換設定</param>
        /// <param name="sResult">編集後の値</param>
        /// <returns>false when no text to replace is given or the direction is unknown</returns>
        public bool ReplaceString(string sValue, ReplaceSettings oSettings, out string sResult)
        {
            sResult = sValue;
            string sSource = oSettings.SourceChar;
            string sReplace = oSettings.ReplaceChar ?? string.Empty;
            if (string.IsNullOrEmpty(sSource))
            {
                return false;
            }

            string sRest = sValue;
            int nCount = 0;
            switch (oSettings.Direction)
            {
                case EnumReplaceDirection.All:
                    sResult = sValue.Replace(sSource, sReplace);
                    return true;
                case EnumReplaceDirection.Left:
                    while (sRest.StartsWith(sSource, StringComparison.Ordinal))
                    {
                        sRest = sRest.Substring(sSource.Length);
                        nCount++;
                    }
                    sResult = string.Concat(Enumerable.Repeat(sReplace, nCount)) + sRest;
                    return true;
                case EnumReplaceDirection.Right:
                    while (sRest.EndsWith(sSource, StringComparison.Ordinal))
                    {
                        sRest = sRest.Substring(0, sRest.Length - sSource.Length);
                        nCount++;
                    }
                    sResult = sRest + string.Concat(Enumerable.Repeat(sReplace, nCount));
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region 税額・カンマ・記号

        /// <summary>
        /// 税額編集: the price with or without tax, or its tax, rounded at nRoundPoint decimal places
        /// and written with that many decimals; 1980 at 8 percent, TaxIncluded, RoundDown, 0 gives
        /// "2138".
        /// </summary>
        /// <param name="sValue">価格</param>
        /// <param name="decTaxRate">税率（％）</param>
        /// <param name="eType">税額の種類</param>
        /// <param name="eRoundType">端数処理</param>
        /// <param name="nRoundPoint">小数点以下の桁数（負: 整数部の桁）</param>
        /// <param name="sResult">編集後の値</param>
        /// <returns>false when the value is no number or a setting is unknown</returns>
        public bool GetTaxString(string sValue, decimal decTaxRate, EnumTaxType eType, EnumTaxRoundType eRoundType, int nRoundPoint, out string sResult)
        {
            sResult = string.Empty;
            decimal decPrice;
            if (!decimal.TryParse(sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out decPrice))
            {
                return false;
            }

            decimal decAns;
            switch (eType)
            {
                case EnumTaxType.TaxIncluded:
                    decAns = decPrice * (100 + decTaxRate) / 100;
                    break;
                case EnumTaxType.TaxAmount:
                    decAns = decPrice * decTaxRate / 100;
                    break;
                case EnumTaxType.TaxExcluded:
                    decAns = decPrice * 100 / (100 + decTaxRate);
                    break;
                default:
                    return false;
            }

            // The value is scaled so that the place to round at becomes the units place.
            decimal decScale = 1;
            for (int i = 0; i < Math.Abs(nRoundPoint); i++)
            {
                decScale *= 10;
            }
            if (nRoundPoint < 0)
            {
                decScale = 1 / decScale;
            }
            decAns *= decScale;
            switch (eRoundType)
            {
                case EnumTaxRoundType.RoundDown:
                    decAns = decimal.Truncate(decAns);
                    break;
                case EnumTaxRoundType.RoundOff:
                    decAns = Math.Round(decAns, MidpointRounding.AwayFromZero);
                    break;
                case EnumTaxRoundType.RoundUp:
                    decAns = decAns < 0 ? decimal.Floor(decAns) : decimal.Ceiling(decAns);
                    break;
                default:
                    return false;
            }
            decAns /= decScale;

            sResult = decAns.ToString("F" + Math.Max(nRoundPoint, 0), CultureInfo.InvariantCulture);
            return true;
        }

        /// <summary>
        /// カンマ編集: a number with a comma every three digits and without leading zeros, in the
        /// value's width (KeepWidth); " 0001980" gives "1,980   ", "-12345.5" gives "-12,345.5".
        /// </summary>
        /// <param name="sValue">値</param>
        /// <param name="bCutLeft">true: a minus sign is cut off the left and reported in bIsMinusSign, for the price symbol to place</param>
        /// <param name="sResult">編集後の値</param>
        /// <param name="bIsMinusSign">true when a minus sign was cut off</param>
        /// <returns>false when the value is no number (digits, with a leading minus and decimals)</returns>
        public bool SupplyStringComma(string sValue, bool bCutLeft, out string sResult, out bool bIsMinusSign)
        {
            sResult = string.Empty;
            bIsMinusSign = false;
            Match oMatch = Regex.Match(sValue.Trim(' '), @"^(-?)([0-9]+)(\.[0-9]+)?$");
            if (!oMatch.Success)
            {
                return false;
            }

            string sInteger = oMatch.Groups[2].Value.TrimStart('0');
            if (sInteger.Length == 0)
            {
                sInteger = "0";
            }
            StringBuilder oBuilder = new StringBuilder();
            for (int i = 0; i < sInteger.Length; i++)
            {
                if (i > 0 && (sInteger.Length - i) % 3 == 0)
                {
                    oBuilder.Append(',');
                }
                oBuilder.Append(sInteger[i]);
            }

            bIsMinusSign = bCutLeft && oMatch.Groups[1].Length > 0;
            sResult = this.KeepWidth((bIsMinusSign ? string.Empty : oMatch.Groups[1].Value) + oBuilder.ToString() + oMatch.Groups[3].Value, sValue);
            return true;
        }

        /// <summary>
        /// 記号付加: the price symbol before the price, after its minus sign, in the value's width
        /// (KeepWidth): "1,980" gives "¥1,980", "-500" (or "500" with bIsMinusSign) gives "-¥500".
        /// </summary>
        /// <param name="bIsMinusSign">the price is negative, its sign already cut off</param>
        /// <param name="sValue">価格（カンマ付きも可）</param>
        /// <param name="sPriceSymbol">記号</param>
        /// <param name="bIsZeroToEmpty">true: a price of zero gives an empty string</param>
        /// <param name="sResult">編集後の値</param>
        /// <returns>false when the value is no price</returns>
        public bool SupplyStringPriceSymbol(bool bIsMinusSign, string sValue, string sPriceSymbol, bool bIsZeroToEmpty, out string sResult)
        {
            sResult = string.Empty;
            string sPrice = sValue.Trim(' ');
            bool bIsMinus = bIsMinusSign;
            if (sPrice.StartsWith("-"))
            {
                bIsMinus = true;
                sPrice = sPrice.Substring(1);
            }
            decimal decPrice;
            if (!decimal.TryParse(sPrice, NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decPrice))
            {
                return false;
            }
            if (bIsZeroToEmpty && decPrice == 0)
            {
                return true;
            }
            sResult = this.KeepWidth((bIsMinus ? "-" : string.Empty) + sPriceSymbol + sPrice, sValue);
            return true;
        }

        /// <summary>
        /// An edited value with spaces on the right up to the width in bytes of the value it was
        /// made from, so that the alignment after the edit has that width to move it in.
        /// </summary>
        private string KeepWidth(string sResult, string sValue)
        {
            return sResult + new string(' ', Math.Max(0, m_oMLEncoding.Encoding.GetByteCount(sValue) - m_oMLEncoding.Encoding.GetByteCount(sResult)));
        }

        #endregion

        #region 桁揃え

        /// <summary>
        /// 寄せ: moves the value's text to the left, centre or right of its own width in bytes;
        /// "  AB  " gives "AB    ", "  AB  " or "    AB".
        /// </summary>
        /// <param name="sValue">値</param>
        /// <param name="eAlignment">寄せ方</param>
        /// <param name="sResult">編集後の値</param>
        /// <returns>false when the alignment is unknown</returns>
        public bool JustifyString(string sValue, EnumAlignment eAlignment, out string sResult)
        {
            sResult = sValue;
            string sText = sValue.Trim(' ');
            int nSpace = m_oMLEncoding.Encoding.GetByteCount(sValue) - m_oMLEncoding.Encoding.GetByteCount(sText);
            switch (eAlignment)
            {
                case EnumAlignment.None:
                    return true;
                case EnumAlignment.Left:
                    sResult = sText + new string(' ', nSpace);
                    return true;
                case EnumAlignment.Center:
                    sResult = new string(' ', nSpace / 2) + sText + new string(' ', nSpace - nSpace / 2);
                    return true;
                case EnumAlignment.Right:
                    sResult = new string(' ', nSpace) + sText;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// ゼロ埋め: the spaces before the value become '0'; "  12" gives "0012".
        /// </summary>
        /// <param name="sValue">値</param>
        /// <param name="sResult">編集後の値</param>
        /// <returns>true</returns>
        public bool SpaceToZero(string sValue, out string sResult)
        {
            string sText = sValue.TrimStart(' ');
            sResult = new string('0', sValue.Length - sText.Length) + sText;
            return true;
        }

        /// <summary>
        /// The value cut or padded with spaces on the right to exactly nLength bytes; a
        /// double-byte character that the cut would split is left out.
        /// </summary>
        /// <param name="sValue">値</param>
        /// <param name="nLength">バイト数</param>
        /// <returns>nLength バイトの値</returns>
        public string GetLengthString(string sValue, int nLength)
        {
            string sAns = m_oMLEncoding.LeftB(sValue, nLength);
            return sAns + new string(' ', nLength - m_oMLEncoding.Encoding.GetByteCount(sAns));
        }

        #endregion

        #region チェックディジット

        /// <summary>
        /// 価格チェックデジット: the check digit of a 4 or 5 digit price in a JAN in-store code, with
        /// the weights 2-,2-,3,5- (4 digits: sum * 3, units digit) or 5+,2-,5-,5+,2- (5 digits: the
        /// digit whose 5- product is 10 minus the sum's units digit); "2875" gives "9", "14685" "6".
        /// </summary>
        /// <param name="sValue">価格</param>
        /// <param name="sResult">チェックデジット</param>
        /// <returns>false unless the value is 4 or 5 digits</returns>
        public bool CalculatePriceCd(string sValue, out string sResult)
        {
            sResult = string.Empty;
            if (!Regex.IsMatch(sValue, "^[0-9]{4,5}$"))
            {
                return false;
            }
            int[] anDigit = sValue.Select(c => c - '0').ToArray();
            int nSum;
            if (anDigit.Length == 4)
            {
                nSum = WEIGHT_2MINUS[anDigit[0]] + WEIGHT_2MINUS[anDigit[1]] + WEIGHT_3[anDigit[2]] + WEIGHT_5MINUS[anDigit[3]];
                sResult = (nSum * 3 % 10).ToString();
            }
            else
            {
                nSum = WEIGHT_5PLUS[anDigit[0]] + WEIGHT_2MINUS[anDigit[1]] + WEIGHT_5MINUS[anDigit[2]] + WEIGHT_5PLUS[anDigit[3]] + WEIGHT_2MINUS[anDigit[4]];
                sResult = Array.IndexOf(WEIGHT_5MINUS, (10 - nSum % 10) % 10).ToString();
            }
            return true;
        }

        /// <summary>
        /// チェックデジット: the check character of the data by the settings' kind:
        /// modulus 10 weight 3 ("490123456789" gives "4"), modulus 10 weight 2 (Luhn), modulus 43
        /// (CODE39), modulus 16 (NW7, start and stop characters included), 7DR, 7DSR.
        /// </summary>
        /// <param name="sValue">チェック対象データ</param>
        /// <param name="oSettings">チェックデジット設定</param>
        /// <param name="sResult">チェックデジット</param>
        /// <returns>false when the data is empty or holds a character the kind does not take</returns>
        public bool CalculateCheckDigit(string sValue, CheckDigitSettings oSettings, out string sResult)
        {
            sResult = string.Empty;
            if (sValue.Length == 0)
            {
                return false;
            }
            bool bIsNumeric = Regex.IsMatch(sValue, "^[0-9]+$");
            int nSum = 0;
            switch (oSettings.CheckDigitType)
            {
                case EnumCheckDigitType.Modulus10Weight3:
                case EnumCheckDigitType.Modulus10Weight2:
                    if (!bIsNumeric)
                    {
                        return false;
                    }
                    // The weights start at the rightmost digit, next to where the check digit goes.
                    for (int i = 0; i < sValue.Length; i++)
                    {
                        int nDigit = sValue[sValue.Length - 1 - i] - '0';
                        if (i % 2 == 0)
                        {
                            nDigit = oSettings.CheckDigitType == EnumCheckDigitType.Modulus10Weight3 ? nDigit * 3 : nDigit * 2 / 10 + nDigit * 2 % 10;
                        }
                        nSum += nDigit;
                    }
                    sResult = ((10 - nSum % 10) % 10).ToString();
                    return true;
                case EnumCheckDigitType.Modulus43:
                    foreach (char c in sValue)
                    {
                        if (CODE39_CHARS.IndexOf(c) < 0)
                        {
                            return false;
                        }
                        nSum += CODE39_CHARS.IndexOf(c);
                    }
                    sResult = CODE39_CHARS[nSum % 43].ToString();
                    return true;
                case EnumCheckDigitType.Modulus16:
                    foreach (char c in sValue)
                    {
                        if (NW7_CHARS.IndexOf(c) < 0)
                        {
                            return false;
                        }
                        nSum += NW7_CHARS.IndexOf(c);
                    }
                    sResult = NW7_CHARS[(16 - nSum % 16) % 16].ToString();
                    return true;
                case EnumCheckDigitType.SevenDR:
                case EnumCheckDigitType.SevenDSR:
                    if (!bIsNumeric)
                    {
                        return false;
                    }
                    // The remainder is taken digit by digit, so any length of number fits.
                    foreach (char c in sValue)
                    {
                        nSum = (nSum * 10 + (c - '0')) % 7;
                    }
                    sResult = (oSettings.CheckDigitType == EnumCheckDigitType.SevenDR ? nSum : 7 - nSum).ToString();
                    return true;
                default:
                    return false;
            }
        }

        #endregion
    }
}
