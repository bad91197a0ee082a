using System;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public class TargetVariableInfos
    {
        public bool CanEdit(EnumPrintVariableReference p0, VariableNumber p1) { throw new NotImplementedException(); }
    }
}
