/*
 * Tail output timings, with the same five names and order as EnumHeaderOutputTiming.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    public enum EnumTailOutputTiming
    {
        SortingCut,
        Record,
        Row,
        Page,
        ItemValue
    }
}
