/*
 * The settings of an add-character edit: AddChar, an on switch, and Position, Head or Tail.
 */
namespace TELRIVIA.MLV5.Common.Variable.Data
{
    [System.Serializable]
    public class AddCharacterSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public string AddChar { get; set; }
        public bool IsEnabled { get; set; }
        public EnumAddCharacterPosition Position { get; set; }
    }
}
