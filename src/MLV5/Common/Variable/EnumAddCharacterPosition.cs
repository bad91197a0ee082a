namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// Where an add-character edit puts its characters (AddCharacterSettings.Position).
    /// </summary>
    public enum EnumAddCharacterPosition
    {
        /// <summary>
        /// 先頭
        /// </summary>
        Head = 0,
        /// <summary>
        /// 末尾
        /// </summary>
        Tail = 1
    }
}
