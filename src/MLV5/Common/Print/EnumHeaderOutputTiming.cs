/*
 * Header output timings, five values from SortingCut (0) to ItemValue (4).
 */
namespace TELRIVIA.MLV5.Common.Print
{
    public enum EnumHeaderOutputTiming
    {
        SortingCut,
        Record,
        Row,
        Page,
        ItemValue
    }
}
