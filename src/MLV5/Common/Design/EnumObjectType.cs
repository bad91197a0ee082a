namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumObjectType
    {
        Circle,
        Text,
        Command,
        Rfid,
        RedArea
    }
}
