namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// How a component reports an error to its caller (a COM component throws it with its HRESULT).
    /// </summary>
    public interface IComponentException
    {
        void ExceptionExecute(int nHResult, string sMessage);
    }
}
