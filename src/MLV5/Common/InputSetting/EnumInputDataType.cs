/*
 * Input data types, Hex or Ascii; the default value 0 is Hex.
 */
namespace TELRIVIA.MLV5.Common.InputSetting
{
    public enum EnumInputDataType
    {
        Hex,
        Ascii
    }
}
