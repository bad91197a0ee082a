namespace TELRIVIA.MLV5.Common.Input
{
    public enum EnumAlignment
    {
        None
    }
}
