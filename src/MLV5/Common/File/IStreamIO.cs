
namespace TELRIVIA.MLV5.Common.File
{
    public interface IStreamIO
    {
    }
}
