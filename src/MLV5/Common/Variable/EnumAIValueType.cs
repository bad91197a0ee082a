/*
 * Whether an AI's value comes from a fixed value or a variable.
 */
namespace TELRIVIA.MLV5.Common.Variable
{
    public enum EnumAIValueType
    {
        Fixed,
        Variable
    }
}
