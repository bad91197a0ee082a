/*
 * Two print modes: Frame, which comes first and so is the default, and NotPrint.
 */
namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumPrintMode
    {
        Frame,
        NotPrint
    }
}
