using System;

namespace TELRIVIA.MLV5.Common.Print
{
    public class PrintCommandInfo
    {
        public byte[] GetBytes() { throw new NotImplementedException(); }
        public int FooterAckCount { get; set; }
        public bool FormoverlayClear { get; set; }
        public int HeaderAckCount { get; set; }
        public bool IsBackCommand { get; set; }
        public bool IsBothSide { get; set; }
    }
}
