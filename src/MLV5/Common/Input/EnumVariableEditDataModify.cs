/*
 * Two data modify choices; an unset field of this type holds TrimAndPadding, value 0.
 */
namespace TELRIVIA.MLV5.Common.Input
{
    public enum EnumVariableEditDataModify
    {
        TrimAndPadding,
        Padding
    }
}
