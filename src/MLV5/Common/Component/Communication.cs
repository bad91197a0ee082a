using System;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// Base class of the printer ports. OpenPort sets Protocol and TimeOut before Open; the
    /// controller then sends through Output and reads through GetStatus and GetInputData.
    /// </summary>
    public abstract class Communication
    {
        /// <summary>
        /// Status protocol of the port. None is the value of a port that was never given one.
        /// </summary>
        public enum Protocols
        {
            None,
            Status3,
            Status4,
            IO
        }

        #region プロパティ

        public Protocols Protocol { get; set; }

        /// <summary>
        /// Time in milliseconds to wait for each reply; 0 only takes what is already waiting.
        /// </summary>
        public long TimeOut { get; set; }

        /// <summary>
        /// Output waits for the printer's ACK of each block when true.
        /// </summary>
        public bool OutputAckCheck { get; set; }

        #endregion

        #region メソッド

        public abstract void Open();
        public abstract bool Close();
        public abstract int Output(byte[] byteArray, int ackCount);
        public abstract int StatusCheckOutput(byte[] byteArray, out byte[] status, int ackCount);
        public abstract int GetStatus(out byte[] status);
        public abstract byte[] GetInputData(int length);
        public abstract int GetInputCount();

        /// <summary>
        /// Called before the blocks of one job are sent; a port that needs no document does nothing.
        /// </summary>
        public virtual void StartDoc()
        {
        }

        /// <summary>
        /// Called after the blocks of one job, also when a block failed.
        /// </summary>
        public virtual void EndDoc()
        {
        }

        /// <summary>
        /// Tells whether the printer takes data in the state of its status letter (byte 2 of the
        /// status). Online states are upper-case letters; offline (digits) and errors (lower case)
        /// give NOTREADY.
        /// </summary>
        protected int CheckStatus(byte nStatus)
        {
            if (nStatus >= 'A' && nStatus <= 'Z')
            {
                return CommunicationException.COMMUNICATION_RESULT_SUCCESS;
            }
            return CommunicationException.COMMUNICATION_RESULT_NOTREADY;
        }

        #endregion
    }
}
