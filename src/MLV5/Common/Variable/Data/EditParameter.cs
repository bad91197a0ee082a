using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    public class EditParameter : MLDataBase
    {
        public AddCharacterSettings AddCharacterSettings { get; set; }
        public EnumAlignment Alignment { get; set; }
        public TELRIVIA.MLV5.Common.Variable.EnumCommaEdit CommaEdit { get; set; }
        public PriceSymbolSettings PriceSymbolSettings { get; set; }
        public RemoveCharacterSettings RemoveCharacterSettings { get; set; }
        public bool RemoveLineFeed { get; set; }
        public ReplaceSettings ReplaceSettings { get; set; }
        public TaxEditSettings TaxEditSettings { get; set; }
        public bool ZeroFilling { get; set; }
    }
}
