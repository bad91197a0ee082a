
namespace TELRIVIA.MLV5.Common.Component
{
    public interface IComponentException
    {
        void ExceptionExecute(int p0, string p1);
    }
}
