/*
 * One timing only, Data, which is also the default value 0.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    public enum EnumSendTiming
    {
        Data
    }
}
