/*
 * An empty class: it declares no members and holds no state.
 */
namespace TELRIVIA.MLV5.Common.File.Data
{
    public class ArrayOfMLFileInfo
    {
    }
}
