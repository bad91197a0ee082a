/*
 * A list of area shapes that adds no members to the generic list.
 */
namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class ArrayOfAreaShape : System.Collections.Generic.List<AreaShapeBase>
    {
    }
}
