/*
 * Seven sorting mark cut types, from PrintNumber (0) to Operation (6).
 */
namespace TELRIVIA.MLV5.Common.Print
{
    public enum EnumSortingMarkCutType
    {
        PrintNumber,
        Disable,
        PrinterSetting,
        Row,
        Page,
        ItemValue,
        Operation
    }
}
