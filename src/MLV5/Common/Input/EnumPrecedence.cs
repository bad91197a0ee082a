namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 計算オペレータの優先順位（大きいほど先に計算）
    /// </summary>
    public enum EnumPrecedence
    {
        /// <summary>加算・減算</summary>
        Low,
        /// <summary>乗算・除算</summary>
        High,
        /// <summary>括弧</summary>
        Highest
    }
}
