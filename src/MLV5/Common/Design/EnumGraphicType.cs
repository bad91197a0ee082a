namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumGraphicType
    {
        Input
    }
}
