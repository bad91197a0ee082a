/*
 * Four variable reference sources; Layout is 0 and so the default value.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    public enum EnumPrintVariableReference
    {
        Layout,
        Global,
        Head,
        Tail
    }
}
