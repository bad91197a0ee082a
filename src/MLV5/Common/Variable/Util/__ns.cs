namespace TELRIVIA.MLV5.Common.Variable.Util
{
    internal class __ns
    {
    }
}
