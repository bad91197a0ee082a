using System;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Base of the builders of printer commands for one printer model.
    /// </summary>
    public abstract class CommandBuilder
    {
        /// <summary>
        /// A command that cannot be built; the message is the error key.
        /// </summary>
        public class BodyCommandBuilderException : Exception
        {
            public BodyCommandBuilderException(string sKey)
                : base(sKey)
            {
            }
        }

        protected TELRIVIA.MLV5.Common.Printer.Printer m_oPrinter;
        /// <summary>The encoding of the command text (the parts other than data).</summary>
        protected MLEncoding m_oAscIIEncoding;

        protected CommandBuilder(TELRIVIA.MLV5.Common.Printer.Printer oPrinter)
        {
            this.m_oPrinter = oPrinter;
            this.m_oAscIIEncoding = new MLEncoding("us-ascii");
        }

        /// <summary>
        /// Command text as stored (^, { and } for ESC, STX and ETX) with the control characters
        /// in their place.
        /// </summary>
        protected static string ToControlText(string sCommand)
        {
            return sCommand.Replace('^', '\u001b').Replace('{', '\u0002').Replace('}', '\u0003');
        }

        public static string ReplaceAiIndicator(string p0, bool p1) { throw new NotImplementedException(); }
        public static void SetPrintInputGraphicData(Graphic p0, string p1, MLFile p2, MLFile p3) { throw new NotImplementedException(); }
    }
}
