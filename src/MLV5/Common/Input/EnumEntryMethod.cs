namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 画像の入力方式
    /// </summary>
    public enum EnumEntryMethod
    {
        /// <summary>ファイルのパス（画像は保存しない）</summary>
        Path,
        /// <summary>画像のバイト列を保存する</summary>
        Embedded
    }
}
