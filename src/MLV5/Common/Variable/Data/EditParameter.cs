using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// The edits of a variable. Each edit's settings are there even when a layout file leaves them
    /// out, since the edit pass reads every one of them.
    /// </summary>
    public class EditParameter : MLDataBase
    {
        public AddCharacterSettings AddCharacterSettings { get; set; } = new AddCharacterSettings();
        public EnumAlignment Alignment { get; set; }
        public TELRIVIA.MLV5.Common.Variable.EnumCommaEdit CommaEdit { get; set; }
        public PriceSymbolSettings PriceSymbolSettings { get; set; } = new PriceSymbolSettings();
        public RemoveCharacterSettings RemoveCharacterSettings { get; set; } = new RemoveCharacterSettings();
        public bool RemoveLineFeed { get; set; }
        public ReplaceSettings ReplaceSettings { get; set; } = new ReplaceSettings();
        public TaxEditSettings TaxEditSettings { get; set; } = new TaxEditSettings();
        public bool ZeroFilling { get; set; }
    }
}
