/*
 * An input field of the input screen: its position and size, its input limits and flags, and
 * nested initial value, check and font settings.
 */
namespace TELRIVIA.MLV5.Common.Input.Data
{
    public class Input : InputObjectBase
    {
        public Input()
        {
            // InputObjectType is not serialized, so the kind must be set here, where it is set
            // again whenever an Input is created or read back.
            base.m_eInputObjectType = InputSetting.EnumInputObjectType.Input;
        }

        public bool CanDisplay { get; set; }
        public bool CanInput { get; set; }
        public int Height { get; set; }
        /// <summary>
        /// Creating the nested settings here means a new Input never starts with them null.
        /// </summary>
        public InitialValueSettings InitialValueSettings { get; set; } = new InitialValueSettings();
        public InputCheckSettings InputCheckSettings { get; set; } = new InputCheckSettings();
        public InputFontSettings InputFontSettings { get; set; } = new InputFontSettings();
        public int InputHeight { get; set; }
        public int InputLength { get; set; }
        public int InputWidth { get; set; }
        public bool IsClearAfterPrint { get; set; }
        public bool IsIMEStart { get; set; }
        public bool IsRow { get; set; }
        public bool IsSortingCutHeaderTailKey { get; set; }
        public int Width { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }
}
