using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// 演算変数の計算: an expression of numbers, variables named in brackets ("[Price]"), + - * /
    /// and parentheses, evaluated over the values of one record: "([Price]+10)*2" with Price 100
    /// gives "220". * and / go before + and -; operators of one level go from left to right.
    /// </summary>
    public class MLCalculateVariable
    {
        #region メンバ変数

        /// <summary>
        /// Never null: the constructor turns null into an empty string, which Run refuses with
        /// "Missing operator".
        /// </summary>
        private string m_sExpression;
        /// <summary>
        /// Searched by name in Analyze; it must not be null once the expression holds a bracket.
        /// </summary>
        private List<Data.VariableItem> m_oVariables;
        /// <summary>Positions in the expression (MLCalculateOperator.SPos/EPos, messages) are its bytes from 1 in this encoding.</summary>
        private MLEncoding m_oMLEncoding;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sExpression">計算式</param>
        /// <param name="oVariables">the variables the expression may name</param>
        /// <param name="sEncodingName">the encoding that counts positions in the expression</param>
        public MLCalculateVariable(string sExpression, List<Data.VariableItem> oVariables, string sEncodingName)
        {
            m_sExpression = sExpression ?? string.Empty;
            m_oVariables = oVariables;
            m_oMLEncoding = new MLEncoding(sEncodingName);
        }

        #region メソッド

        /// <summary>
        /// 計算を実行します。The result is written without trailing decimal zeros ("2.5", "7").
        /// </summary>
        /// <param name="oValues">the current value of each variable, by number</param>
        /// <param name="sValue">計算結果</param>
        /// <param name="sMessage">what failed and where, on failure</param>
        /// <returns>false on a syntax error, an unknown variable, a value that is no number,
        /// a division by zero or an overflow</returns>
        public bool Run(ArrayOfVariableValueItem oValues, out string sValue, out string sMessage)
        {
            sValue = string.Empty;
            List<MLCalculateOperator> oTokens;
            // Analyze runs on each call, so an unknown variable fails here before any value is
            // read.
            if (!Analyze(out oTokens, out sMessage))
            {
                return false;
            }

            // The tokens are put in postfix order: an operator waits on the stack until one of a
            // lower level, or a closing parenthesis, comes.
            List<MLCalculateOperator> oPostfix = new List<MLCalculateOperator>();
            Stack<MLCalculateOperator> oStack = new Stack<MLCalculateOperator>();
            foreach (MLCalculateOperator oToken in oTokens)
            {
                if (oToken.TokenClass != EnumTokenClass.Operator)
                {
                    oPostfix.Add(oToken);
                }
                else if (oToken.Token == "(")
                {
                    oStack.Push(oToken);
                }
                else if (oToken.Token == ")")
                {
                    // Operators back to the matching '(' are emitted; the pair itself never
                    // reaches the postfix list.
                    while (oStack.Count > 0 && oStack.Peek().Token != "(")
                    {
                        oPostfix.Add(oStack.Pop());
                    }
                    if (oStack.Count == 0)
                    {
                        sMessage = GetMessage("Unmatched ')'", oToken);
                        return false;
                    }
                    oStack.Pop();
                }
                else
                {
                    // The >= makes one level go left to right: "10-3-2" becomes 10 3 - 2 -, giving
                    // 5, not 9. A '(' stops the loop, so operators inside parentheses stay apart.
                    while (oStack.Count > 0 && oStack.Peek().Token != "(" && oStack.Peek().PrecedenceLevel >= oToken.PrecedenceLevel)
                    {
                        oPostfix.Add(oStack.Pop());
                    }
                    oStack.Push(oToken);
                }
            }
            // Whatever is left is emitted; a '(' still on the stack had no ')'.
            while (oStack.Count > 0)
            {
                if (oStack.Peek().Token == "(")
                {
                    sMessage = GetMessage("Unmatched '('", oStack.Peek());
                    return false;
                }
                oPostfix.Add(oStack.Pop());
            }

            Stack<decimal> oNumbers = new Stack<decimal>();
            try
            {
                foreach (MLCalculateOperator oToken in oPostfix)
                {
                    decimal decValue;
                    if (oToken.TokenClass == EnumTokenClass.Number)
                    {
                        // Literals allow only digits and a point, with no sign or separators.
                        // "1.2.3" is one token and fails here. A leading '-' is an operator, so
                        // "-5" fails with "Missing operand".
                        if (!decimal.TryParse(oToken.Token, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decValue))
                        {
                            sMessage = GetMessage("Not a number", oToken);
                            return false;
                        }
                        oNumbers.Push(decValue);
                    }
                    else if (oToken.TokenClass == EnumTokenClass.Variable)
                    {
                        // Values are found by the variable's number, not its name. Unlike
                        // literals, NumberStyles.Number lets a value carry a sign and thousands
                        // separators, so "-1,200.5" is read.
                        VariableValueItem oItem = oValues.FirstOrDefault(oValue => oValue.Number.Equals(oToken.Key));
                        if (oItem == null || oItem.Value == null || !decimal.TryParse(oItem.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decValue))
                        {
                            sMessage = GetMessage("The value is not a number", oToken);
                            return false;
                        }
                        oNumbers.Push(decValue);
                    }
                    else
                    {
                        if (oNumbers.Count < 2)
                        {
                            sMessage = GetMessage("Missing operand", oToken);
                            return false;
                        }
                        // The right operand is on top: "8 2 /" divides 8 by 2.
                        decimal decRight = oNumbers.Pop();
                        decimal decLeft = oNumbers.Pop();
                        switch (oToken.Token)
                        {
                            case "+":
                                oNumbers.Push(decLeft + decRight);
                                break;
                            case "-":
                                oNumbers.Push(decLeft - decRight);
                                break;
                            case "*":
                                oNumbers.Push(decLeft * decRight);
                                break;
                            // Only '/' reaches here.
                            default:
                                // A decimal division by zero would throw DivideByZeroException,
                                // which the catch below does not take.
                                if (decRight == 0)
                                {
                                    sMessage = GetMessage("Division by zero", oToken);
                                    return false;
                                }
                                oNumbers.Push(decLeft / decRight);
                                break;
                        }
                    }
                }
            }
            catch (OverflowException)
            {
                // Decimal + - * / throw OverflowException past about ±7.9e28; this message gives
                // no position.
                sMessage = "Overflow";
                return false;
            }

            // There are zero numbers for an empty expression, and two or more when operands stand
            // side by side, as in "2 3" or "(1)(2)".
            if (oNumbers.Count != 1)
            {
                sMessage = "Missing operator";
                return false;
            }
            // Up to 28 decimals, the most a decimal holds, so no digit is cut. Trailing zeros
            // drop: 2.50 gives "2.5", 7.0 gives "7". The invariant culture writes '.'.
            sValue = oNumbers.Pop().ToString("0.############################", CultureInfo.InvariantCulture);
            return true;
        }

        /// <summary>
        /// 計算式をトークンに分けます。
        /// </summary>
        /// <param name="oTokens">the numbers, variables and operators in order</param>
        /// <param name="sMessage">what failed and where, on failure</param>
        /// <returns>false on an unknown character, an unclosed bracket or an unknown variable</returns>
        private bool Analyze(out List<MLCalculateOperator> oTokens, out string sMessage)
        {
            oTokens = new List<MLCalculateOperator>();
            sMessage = string.Empty;
            int i = 0;
            while (i < m_sExpression.Length)
            {
                char c = m_sExpression[i];
                int nStart = i;
                MLCalculateOperator oToken = new MLCalculateOperator();
                // Only a space is skipped; a tab or a full-width space is an unknown character.
                if (c == ' ')
                {
                    i++;
                    continue;
                }
                if ((c >= '0' && c <= '9') || c == '.')
                {
                    // Digits and points are taken as one run, and the run's form is checked only
                    // in Run.
                    while (i < m_sExpression.Length && ((m_sExpression[i] >= '0' && m_sExpression[i] <= '9') || m_sExpression[i] == '.'))
                    {
                        i++;
                    }
                    oToken.TokenClass = EnumTokenClass.Number;
                }
                else if (c == '[')
                {
                    // The name runs to the first ']'; names match exactly, case included.
                    int nEnd = m_sExpression.IndexOf(']', i);
                    if (nEnd < 0)
                    {
                        sMessage = string.Format("Unclosed '[' at byte {0}", GetBytePosition(i));
                        return false;
                    }
                    string sName = m_sExpression.Substring(i + 1, nEnd - i - 1);
                    // When two variables share a name, the first wins.
                    Data.VariableItem oVariable = m_oVariables.FirstOrDefault(oItem => oItem.Name == sName);
                    if (oVariable == null)
                    {
                        sMessage = string.Format("Unknown variable '{0}' at byte {1}", sName, GetBytePosition(i));
                        return false;
                    }
                    oToken.TokenClass = EnumTokenClass.Variable;
                    // Run looks the value up by this number.
                    oToken.Key = oVariable.Number;
                    i = nEnd + 1;
                }
                else if ("+-*/()".IndexOf(c) >= 0)
                {
                    oToken.TokenClass = EnumTokenClass.Operator;
                    if (c == '+' || c == '-')
                    {
                        oToken.PrecedenceLevel = EnumPrecedence.Low;
                    }
                    else if (c == '*' || c == '/')
                    {
                        oToken.PrecedenceLevel = EnumPrecedence.High;
                    }
                    else
                    {
                        // '(' and ')' get Highest, but Run handles them by their text, not their
                        // level.
                        oToken.PrecedenceLevel = EnumPrecedence.Highest;
                    }
                    i++;
                }
                else
                {
                    sMessage = string.Format("Unknown character '{0}' at byte {1}", c, GetBytePosition(i));
                    return false;
                }
                // The token keeps its source text, brackets included: "[Price]".
                oToken.Token = m_sExpression.Substring(nStart, i - nStart);
                // SPos and EPos are the first and last byte, counted from 1. In "10+2" with one
                // byte per character, "10" spans 1 to 2. A last character of two bytes ends on its
                // second byte.
                oToken.SPos = GetBytePosition(nStart);
                oToken.EPos = GetBytePosition(i) - 1;
                oTokens.Add(oToken);
            }
            return true;
        }

        /// <summary>
        /// The byte position from 1 of the character at nIndex of the expression.
        /// </summary>
        private int GetBytePosition(int nIndex)
        {
            // Bytes of the text before nIndex, plus 1: index 0 gives 1.
            return m_oMLEncoding.Encoding.GetByteCount(m_sExpression.Substring(0, nIndex)) + 1;
        }

        /// <summary>
        /// Messages point at the token's first byte (SPos).
        /// </summary>
        private string GetMessage(string sError, MLCalculateOperator oToken)
        {
            return string.Format("{0} '{1}' at byte {2}", sError, oToken.Token, oToken.SPos);
        }

        #endregion
    }
}
