/*
 * Four result values; a default EnumResult is Success, value 0.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    public enum EnumResult
    {
        Success,
        Error,
        OK,
        Cancel
    }
}
