/*
 * Its only value is Variable, which is therefore also its default.
 */
namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumDataType
    {
        Variable
    }
}
