namespace TELRIVIA.MLV5.Common.Print.Data
{
    internal class __ns
    {
    }
}
