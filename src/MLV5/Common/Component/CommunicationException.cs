using System;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// A port that cannot be opened or closed. The code is kept as the exception's HResult.
    /// The result constants are the codes ComponentController.ConvertCommunicationError maps.
    /// </summary>
    public class CommunicationException : Exception
    {
        public const int COMMUNICATION_RESULT_SUCCESS = 0;
        public const int COMMUNICATION_RESULT_HANDLELESS = -1;      // port not open
        public const int COMMUNICATION_RESULT_TIMEOUT = -4;         // nothing received in time
        public const int COMMUNICATION_RESULT_NOTREADY = -5;        // NAK, printer not ready
        public const int COMMUNICATION_RESULT_UNCONDITIONED = -17;  // unexpected reply
        public const int COMMUNICATION_RESULT_STATUSNONE = -18;     // no status received
        public const int COMMUNICATION_RESULT_NONE = -99;           // no protocol

        public CommunicationException()
        {
        }

        public CommunicationException(string sMessage, int nErrorCode)
            : base(sMessage)
        {
            HResult = nErrorCode;
        }
    }
}
