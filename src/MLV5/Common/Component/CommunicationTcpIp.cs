using System;

namespace TELRIVIA.MLV5.Common.Component
{
    public class CommunicationTcpIp : Communication
    {
        public override void Open() { throw new NotImplementedException(); }
        public override bool Close() { throw new NotImplementedException(); }
        public override int Output(byte[] byteArray, int ackCount) { throw new NotImplementedException(); }
        public override int StatusCheckOutput(byte[] byteArray, out byte[] status, int ackCount) { throw new NotImplementedException(); }
        public override int GetStatus(out byte[] status) { throw new NotImplementedException(); }
        public override byte[] GetInputData(int length) { throw new NotImplementedException(); }
        public override int GetInputCount() { throw new NotImplementedException(); }
        public CommunicationTcpIp(String p0) { throw new NotImplementedException(); }
        public CommunicationTcpIp(String p0, Int32 p1) { throw new NotImplementedException(); }
        public CommunicationTcpIp(String p0, Int32 p1, Int32 p2) { throw new NotImplementedException(); }
    }
}
