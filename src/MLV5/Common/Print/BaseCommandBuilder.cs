using System;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public class BaseCommandBuilder : CommandBuilder
    {
        public bool BuildFooterCommand(EnumBaseCommandType p0, int p1, int p2, int p3, DesignSettings p4, PrintOperationSettings p5, string[] p6, bool p7, bool p8) { throw new NotImplementedException(); }
        public bool BuildHeaderCommand(EnumBaseCommandType p0, int p1, int p2, DesignSettings p3, PrintOperationSettings p4, string[] p5) { throw new NotImplementedException(); }
    }
}
