namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumPrintColor
    {
        Reverse,
        Red
    }
}
