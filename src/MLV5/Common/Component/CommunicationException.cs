using System;

namespace TELRIVIA.MLV5.Common.Component
{
    public class CommunicationException : Exception
    {
        public CommunicationException(string p0, int p1) { throw new NotImplementedException(); }
        public CommunicationException() { throw new NotImplementedException(); }
        public static int COMMUNICATION_RESULT_HANDLELESS { get; set; }
        public static int COMMUNICATION_RESULT_NONE { get; set; }
        public static Int32 COMMUNICATION_RESULT_NOTREADY { get; set; }
        public static int COMMUNICATION_RESULT_STATUSNONE { get; set; }
        public static Int32 COMMUNICATION_RESULT_SUCCESS { get; set; }
        public static Int32 COMMUNICATION_RESULT_TIMEOUT { get; set; }
        public static int COMMUNICATION_RESULT_UNCONDITIONED { get; set; }
    }
}
