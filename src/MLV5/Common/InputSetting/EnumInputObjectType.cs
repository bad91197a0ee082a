/*
 * Two input object kinds; a field left unset reads as Input, value 0.
 */
namespace TELRIVIA.MLV5.Common.InputSetting
{
    public enum EnumInputObjectType
    {
        Input,
        Circle
    }
}
