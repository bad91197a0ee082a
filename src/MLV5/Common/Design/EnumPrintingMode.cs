/*
 * Two printing modes: Command, which comes first and so is the default, and Graphic.
 */
namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumPrintingMode
    {
        Command,
        Graphic
    }
}
