using System;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public abstract class CommandBuilder
    {
        public class BodyCommandBuilderException : Exception
        {
            public BodyCommandBuilderException(string p0) { throw new NotImplementedException(); }
        }
        public static string ReplaceAiIndicator(string p0, bool p1) { throw new NotImplementedException(); }
        public static void SetPrintInputGraphicData(Graphic p0, string p1, MLFile p2, MLFile p3) { throw new NotImplementedException(); }
    }
}
