namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// The number of a variable: Number from 1, and Child from 1 for the parts of a joined
    /// variable (0 for the variable itself).
    /// </summary>
    public class VariableNumber : MLDataBase
    {
        public int Number { get; set; }
        public int Child { get; set; }

        public bool IsValid
        {
            get { return this.Number > 0; }
        }

        public override bool Equals(object oObject)
        {
            VariableNumber oOther = oObject as VariableNumber;
            return oOther != null && oOther.Number == this.Number && oOther.Child == this.Child;
        }

        public override int GetHashCode()
        {
            return this.Number * 1000 + this.Child;
        }
    }
}
