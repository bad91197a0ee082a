/*
 * An abstract kind of input object that adds no members to InputObjectBase.
 */
namespace TELRIVIA.MLV5.Common.Input.Data
{
    public abstract class FigureBase : InputObjectBase
    {
    }
}
