namespace TELRIVIA.MLV5.Common.Variable.Data
{
    [System.Serializable]
    public class ReplaceSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public bool IsEnabled { get; set; }
    }
}
