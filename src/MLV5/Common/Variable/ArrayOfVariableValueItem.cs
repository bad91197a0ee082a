/*
 * A plain list of VariableValueItem that adds no members of its own.
 */
namespace TELRIVIA.MLV5.Common.Variable
{
    public class ArrayOfVariableValueItem : System.Collections.Generic.List<VariableValueItem>
    {
    }
}
