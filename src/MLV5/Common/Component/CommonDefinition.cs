namespace TELRIVIA.MLV5.Common.Component
{
    public static class CommonDefinition
    {
        public enum CHARACTER_CODE : byte
        {
            ENQ,
            ACK,
            NAK,
            STX,
            ETX
        }
    }
}
