namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 計算式のトークンの種類
    /// </summary>
    public enum EnumTokenClass
    {
        /// <summary>演算子</summary>
        Operator,
        /// <summary>数値</summary>
        Number,
        /// <summary>変数（キーは変数番号）</summary>
        Variable,
        /// <summary>オブジェクト（キーはオブジェクトID）</summary>
        Object
    }
}
