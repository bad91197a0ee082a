using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    public class ArrayOfVariable : MLDataCollectionBase<VariableItem>
    {
        /// <summary>
        /// The parts of a joined variable, in their order.
        /// </summary>
        public List<Variable.Data.VariableItem> GetChildVariables(VariableNumber oParentNumber)
        {
            return this.Where(oItem => oItem.IsChild && oItem.Number.Number == oParentNumber.Number).OrderBy(oItem => oItem.Number.Child).ToList();
        }

        /// <summary>
        /// The variable with this number, or null.
        /// </summary>
        public TELRIVIA.MLV5.Common.Variable.Data.VariableItem GetVariable(VariableNumber oNumber)
        {
            return this.FirstOrDefault(oItem => oItem.Number.Equals(oNumber));
        }
    }
}
