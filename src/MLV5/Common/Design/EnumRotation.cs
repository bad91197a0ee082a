namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumRotation
    {
        Rotation90,
        Rotation180,
        Rotation270,
        Rotation0
    }
}
