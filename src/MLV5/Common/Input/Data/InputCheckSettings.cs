/*
 * Whether input is checked, with the type check and other check to apply.
 */
namespace TELRIVIA.MLV5.Common.Input.Data
{
    public class InputCheckSettings : MLDataBase
    {
        public TELRIVIA.MLV5.Common.InputSetting.EnumInputTypeCheck InputTypeCheck { get; set; }
        public bool IsInputCheck { get; set; }
        public TELRIVIA.MLV5.Common.InputSetting.EnumOtherCheckType OtherCheckType { get; set; }
    }
}
