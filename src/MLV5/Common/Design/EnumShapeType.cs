namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumShapeType
    {
        Unknown,
        Reverse,
        RedArea,
        OutCommand,
        OutRfid
    }
}
