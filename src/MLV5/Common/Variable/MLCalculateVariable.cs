using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Variable
{
    public class MLCalculateVariable
    {
        public MLCalculateVariable(string p0, List<TELRIVIA.MLV5.Common.Variable.Data.VariableItem> p1, string p2) { throw new NotImplementedException(); }
        public bool Run(ArrayOfVariableValueItem p0, out string p1, out string p2) { throw new NotImplementedException(); }
    }
}
