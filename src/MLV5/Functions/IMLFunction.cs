namespace TELRIVIA.MLV5.Functions
{
    public interface IMLFunction
    {
    }
}
