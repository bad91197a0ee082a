
namespace TELRIVIA.MLV5.Common.Component
{
    public static class CommonDefinition
    {
        /// <summary>
        /// Control characters of the printer protocol.
        /// </summary>
        public enum CHARACTER_CODE : byte
        {
            STX = 0x02,
            ETX = 0x03,
            ENQ = 0x05,
            ACK = 0x06,
            NAK = 0x15
        }
    }
}
