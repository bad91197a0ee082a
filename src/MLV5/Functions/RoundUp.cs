/*
 * Rounds a number away from zero at a given decimal position. It takes two or three string
 * arguments: the number, the digit position, and an optional 0 or 1 flag for fixed decimal output.
 * Any bad argument count, unparsable value or exception gives false with an empty result.
 */
using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Functions
{
    /// <summary>
    /// 1-5-13切り上げ処理
    /// </summary>
    public class RoundUp : IMLFunction
    {
        public bool Run(List<string> oArguments, out string sOutData)
        {
            sOutData = string.Empty;

            try
            {
                #region 1.引数の数

                if (oArguments == null)
                {
                    return false;
                }
                
                // Only two or three arguments are accepted.
                if (oArguments.Count != 2 && oArguments.Count != 3)
                {
                    return false;
                }

                #endregion

                #region 2.小数表示の有無

                int nFormat = 0;
                // Without a third argument nFormat stays 0; with one, it must parse as 0 or 1.
                if (oArguments.Count == 3 && !int.TryParse(oArguments[2], out nFormat))
                {
                    return false;
                }
                if (nFormat < 0 || 1 < nFormat)
                {
                    return false;
                }

                #endregion

                #region 3.桁位置

                int nOffset = 0;
                // Positive offsets round at that many decimal places, negative ones at tens,
                // hundreds and so on, and zero at the units.
                if (!int.TryParse(oArguments[1], out nOffset))
                {
                    return false;
                }

                #endregion

                #region 1.数値データ

                decimal dNumData = 0;
                if (!Library.TryParse(oArguments[0], out dNumData))
                {
                    return false;
                }

                #endregion
                
                #region 上記以外

                string sFormatString = string.Empty;
                decimal dRet = 0;

                // Positive numbers use Ceiling and all others Floor, so rounding is away from
                // zero: 2.1 gives 3, -2.1 gives -3, and 0 stays 0.
                if (nOffset == 0)
                {
                    //小数点以下整数化処理＋切り上げ
                    if (dNumData > 0)
                        dRet = Math.Ceiling(dNumData);
                    else
                        dRet = Math.Floor(dNumData);
                }
                else if (nOffset > 0)
                {
                    if (nFormat == 1)
                    {
                        // A fixed format is used only with flag 1 and a positive offset, so 1.2 at
                        // offset 2 prints as 1.20 instead of 1.2.
                        sFormatString = string.Format("F{0}", nOffset);
                    }

                    // Example with offset 2: 1.231 times 100 is 123.1, Ceiling gives 124, and
                    // dividing by 100 gives 1.24; -1.231 gives Floor(-123.1) = -124, so -1.24.
                    decimal nPow = Library.Pow(10, (uint)Math.Abs(nOffset));                   //桁数分10の乗数を取得

                    //入力値に取得した乗数をかけ、一旦切り上げ処理し再度乗数で除算（除算に関しては入力が正の場合のみ切り捨て）
                    if (dNumData > 0)
                        dRet = Math.Ceiling(dNumData * nPow) / nPow;
                    else
                        dRet = Math.Floor(dNumData * nPow) / nPow;                      //現状メソッドが無いので別処理 

                }
                else if (nOffset < 0)
                {
                    // Example with offset -2: 1234 divided by 100 is 12.34, Ceiling gives 13, and
                    // times 100 is 1300. The format flag has no effect here.
                    decimal nPow = Library.Pow(10, (uint)Math.Abs(nOffset));                   //桁数分10の乗数を取得

                    //少数点以下切り上げ →　整数化　→　入力値に乗数をかけて返す
                    if (dNumData > 0)
                        dRet = Math.Ceiling(dNumData / nPow) * nPow;
                    else
                        dRet = Math.Floor(dNumData / nPow) * nPow;                     //現状メソッドが無いので別処理 

                }
                if (string.IsNullOrEmpty(sFormatString))
                {
                    // Both branches format with the current culture, which sets the decimal
                    // separator.
                    sOutData = dRet.ToString();
                }
                else
                {
                    sOutData = dRet.ToString(sFormatString);
                }

                return true;

                #endregion

            }
            catch { }

            // Reached only when an exception was thrown, for example OverflowException from
            // Math.Abs on the smallest int offset.
            return false;
        }
    }
}
