namespace TELRIVIA.MLV5.Common.Variable.Data
{
    [System.Serializable]
    public class ReplaceSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public EnumReplaceDirection Direction { get; set; }
        public bool IsEnabled { get; set; }
        /// <summary>The text to replace: its repeats at the left or right end, or everywhere (Direction).</summary>
        public string SourceChar { get; set; }
        /// <summary>What each replaced SourceChar becomes.</summary>
        public string ReplaceChar { get; set; }
    }
}
