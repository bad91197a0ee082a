/*
 * The settings of a remove-character edit, which EditParameter creates by default.
 */
namespace TELRIVIA.MLV5.Common.Variable.Data
{
    [System.Serializable]
    public class RemoveCharacterSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public bool IsEnabled { get; set; }
        public string RemoveChar { get; set; }
    }
}
