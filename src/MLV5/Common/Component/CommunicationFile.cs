using System;

namespace TELRIVIA.MLV5.Common.Component
{
    public class CommunicationFile : Communication
    {
        public enum WritingModes
        {
            Overwrite,
            Append
        }
        public override void Open() { throw new NotImplementedException(); }
        public override bool Close() { throw new NotImplementedException(); }
        public override int Output(byte[] byteArray, int ackCount) { throw new NotImplementedException(); }
        public override int StatusCheckOutput(byte[] byteArray, out byte[] status, int ackCount) { throw new NotImplementedException(); }
        public override int GetStatus(out byte[] status) { throw new NotImplementedException(); }
        public override byte[] GetInputData(int length) { throw new NotImplementedException(); }
        public override int GetInputCount() { throw new NotImplementedException(); }
        public CommunicationFile(string p0, CommunicationFile.WritingModes p1) { throw new NotImplementedException(); }
    }
}
