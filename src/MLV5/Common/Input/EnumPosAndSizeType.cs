namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// ボタン画像の位置、サイズの扱い
    /// </summary>
    public enum EnumPosAndSizeType
    {
        /// <summary>ボタンに合わせる</summary>
        Auto,
        /// <summary>カスタマイズ設定に従う</summary>
        Custom
    }
}
