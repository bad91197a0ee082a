using System;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// A sequence that the printer counts: the variable, its length and the characters of its
    /// parent to its right (MaskLeftLength), and its printer settings.
    /// </summary>
    public class SequencePrinterInfo
    {
        public SequencePrinterInfo(VariableNumber oNumber, EnumVariableReference eReference, int nLength, int nMaskLeftLength, SequencePrinterSettings oSequencePrinterSettings)
        {
            this.Number = oNumber;
            this.Reference = eReference;
            this.Length = nLength;
            this.MaskLeftLength = nMaskLeftLength;
            this.SequencePrinterSettings = oSequencePrinterSettings;
        }
        public int Length { get; set; }
        public int MaskLeftLength { get; set; }
        public VariableNumber Number { get; set; }
        public EnumVariableReference Reference { get; set; }
        public SequencePrinterSettings SequencePrinterSettings { get; set; }
    }
}
