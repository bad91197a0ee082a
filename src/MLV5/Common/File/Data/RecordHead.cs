using System;

namespace TELRIVIA.MLV5.Common.File.Data
{
    /// <summary>
    /// The fixed head of a print record: fields 0 to 12 of each record line of the print file,
    /// before the variable values (or, later, the object data) that start at field 13.
    /// Field 0 RecordNum, 1 PrintQty, 2 CutQty, 3 SortType, 4 CutType, 5 HeadLayout, 6 TailLayout,
    /// 7 TotalPrintQty, 8 MultiSheetNumber (empty for none); fields 9 to 12 are kept as they are.
    /// </summary>
    public class RecordHead
    {
        public const int FieldCount = 13;

        public RecordHead(string[] asFields)
        {
            this.RecordNum = int.Parse(asFields[0]);
            this.PrintQty = int.Parse(asFields[1]);
            this.CutQty = int.Parse(asFields[2]);
            this.SortType = int.Parse(asFields[3]);
            this.CutType = int.Parse(asFields[4]);
            this.HeadLayout = int.Parse(asFields[5]);
            this.TailLayout = int.Parse(asFields[6]);
            this.TotalPrintQty = int.Parse(asFields[7]);
            if (!string.IsNullOrEmpty(asFields[8]))
            {
                this.MultiSheetNumber = int.Parse(asFields[8]);
            }
        }

        /// <summary>
        /// Writes the values back into the head fields of a record.
        /// </summary>
        public void SetField(string[] asFields)
        {
            asFields[0] = this.RecordNum.ToString();
            asFields[1] = this.PrintQty.ToString();
            asFields[2] = this.CutQty.ToString();
            asFields[3] = this.SortType.ToString();
            asFields[4] = this.CutType.ToString();
            asFields[5] = this.HeadLayout.ToString();
            asFields[6] = this.TailLayout.ToString();
            asFields[7] = this.TotalPrintQty.ToString();
            asFields[8] = this.MultiSheetNumber.HasValue ? this.MultiSheetNumber.Value.ToString() : string.Empty;
        }

        /// <summary>The number of the data row the record comes from, from 1.</summary>
        public int RecordNum { get; set; }
        /// <summary>The labels to print.</summary>
        public int PrintQty { get; set; }
        /// <summary>The labels between two cuts.</summary>
        public int CutQty { get; set; }
        /// <summary>0 none, 1 sort mark, 2 the printer's setting.</summary>
        public int SortType { get; set; }
        /// <summary>0 none, 1 cut, 2 the printer's setting.</summary>
        public int CutType { get; set; }
        /// <summary>0 none, else the record is the n-th leading (header) label.</summary>
        public int HeadLayout { get; set; }
        /// <summary>0 none, else the record is the n-th trailing (tail) label.</summary>
        public int TailLayout { get; set; }
        /// <summary>The labels of the record's group.</summary>
        public int TotalPrintQty { get; set; }
        /// <summary>Records with the same number go on one sheet of a multiple layout.</summary>
        public int? MultiSheetNumber { get; set; }
    }
}
