using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    public class ArrayOfVariable : MLDataCollectionBase<VariableItem>
    {
        public List<Variable.Data.VariableItem> GetChildVariables(VariableNumber p0) { throw new NotImplementedException(); }
        public TELRIVIA.MLV5.Common.Variable.Data.VariableItem GetVariable(VariableNumber p0) { throw new NotImplementedException(); }
    }
}
