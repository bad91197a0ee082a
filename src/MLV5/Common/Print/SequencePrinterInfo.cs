using System;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public class SequencePrinterInfo
    {
        public SequencePrinterInfo(VariableNumber p0, EnumVariableReference p1, int p2, int p3, object p4) { throw new NotImplementedException(); }
    }
}
