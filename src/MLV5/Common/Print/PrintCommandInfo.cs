using System.Linq;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// One block of printer commands that the port sends at once: a job's header, body and
    /// footer, with the ACKs the printer answers for each part.
    /// </summary>
    public class PrintCommandInfo
    {
        private byte[] m_abHeader;
        private byte[] m_abBody;
        private byte[] m_abFooter;

        public PrintCommandInfo(byte[] abHeader, byte[] abBody, byte[] abFooter, int nHeaderAckCount, int nFooterAckCount)
        {
            this.m_abHeader = abHeader;
            this.m_abBody = abBody;
            this.m_abFooter = abFooter;
            this.HeaderAckCount = nHeaderAckCount;
            this.FooterAckCount = nFooterAckCount;
        }

        public byte[] GetBytes()
        {
            return this.m_abHeader.Concat(this.m_abBody).Concat(this.m_abFooter).ToArray();
        }

        public int FooterAckCount { get; set; }
        public bool FormoverlayClear { get; set; }
        public int HeaderAckCount { get; set; }
        public bool IsBackCommand { get; set; }
        public bool IsBothSide { get; set; }
    }
}
