using System;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 値のチェック
    /// </summary>
    public class MLCheck
    {
        /// <summary>
        /// クロスチェック: whether a joined variable's value is the same as the value it is checked
        /// against; the spaces that pad either to its field length do not count.
        /// </summary>
        /// <param name="sValue">結合変数の値</param>
        /// <param name="sCompareValue">比較変数の値</param>
        /// <returns>true: the same, so the joined value is to be changed</returns>
        public bool ExecuteCrossCheck(string sValue, string sCompareValue)
        {
            return string.Equals(sValue.TrimEnd(' '), sCompareValue.TrimEnd(' '), StringComparison.Ordinal);
        }
    }
}
