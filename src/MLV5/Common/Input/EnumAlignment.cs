namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// Where an edited value is placed within its own width (EditParameter.Alignment).
    /// </summary>
    public enum EnumAlignment
    {
        /// <summary>
        /// not aligned
        /// </summary>
        None,
        /// <summary>
        /// 左寄せ
        /// </summary>
        Left,
        /// <summary>
        /// 中央
        /// </summary>
        Center,
        /// <summary>
        /// 右寄せ
        /// </summary>
        Right
    }
}
