using System;
using System.IO.Ports;

namespace TELRIVIA.MLV5.Common.Component
{
    public class CommunicationSerial : Communication
    {
        public override void Open() { throw new NotImplementedException(); }
        public override bool Close() { throw new NotImplementedException(); }
        public override int Output(byte[] byteArray, int ackCount) { throw new NotImplementedException(); }
        public override int StatusCheckOutput(byte[] byteArray, out byte[] status, int ackCount) { throw new NotImplementedException(); }
        public override int GetStatus(out byte[] status) { throw new NotImplementedException(); }
        public override byte[] GetInputData(int length) { throw new NotImplementedException(); }
        public override int GetInputCount() { throw new NotImplementedException(); }
        public CommunicationSerial(String p0, Int32 p1, Parity p2, Int32 p3, StopBits p4) { throw new NotImplementedException(); }
    }
}
