using System;

namespace TELRIVIA.MLV5.Common.Component
{
    public abstract class Communication
    {
        public enum Protocols
        {
            IO,
            Status4,
            Status3
        }
        public abstract void Open();
        public abstract bool Close();
        public abstract int Output(byte[] byteArray, int ackCount);
        public abstract int StatusCheckOutput(byte[] byteArray, out byte[] status, int ackCount);
        public abstract int GetStatus(out byte[] status);
        public abstract byte[] GetInputData(int length);
        public abstract int GetInputCount();
        protected int CheckStatus(byte p0) { throw new NotImplementedException(); }
        public void EndDoc() { throw new NotImplementedException(); }
        public void StartDoc() { throw new NotImplementedException(); }
        public bool OutputAckCheck { get; set; }
        public Protocols Protocol { get; set; }
        public long TimeOut { get; set; }
    }
}
