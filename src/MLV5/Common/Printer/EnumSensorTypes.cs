/*
 * Six sensor types, each named for a kind of label or tag.
 */
namespace TELRIVIA.MLV5.Common.Printer
{
    public enum EnumSensorTypes
    {
        IMarkLabel,
        GapLabel,
        CenterHoleTag,
        SideHoleTag,
        IMarkTag,
        RoundRectTag
    }
}
