namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// A sequence counts from InitialValue by Increment in the digits of BaseType (Other: the
    /// characters of Characters, lowest first), written in the variable's length with leading
    /// lowest digits, and it starts again from the lowest value past the highest that length
    /// holds. A Layout or Char sequence counts once a record, a Printer sequence once a label.
    /// </summary>
    public class SequenceSettings : MLDataBase
    {
        public EnumSequenceBaseType BaseType { get; set; }
        public string Characters { get; set; }
        public int Increment { get; set; } = 1;
        /// <summary>The first value; the next print's first value when the count is kept (SaveMethod).</summary>
        public string InitialValue { get; set; }
        public EnumSequenceSaveMethod SaveMethod { get; set; }
        public SequencePrinterSettings SequencePrinterSettings { get; set; } = new SequencePrinterSettings();
        public EnumSequenceType SequenceType { get; set; }
    }
}
