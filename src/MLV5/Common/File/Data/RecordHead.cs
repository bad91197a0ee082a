using System;

namespace TELRIVIA.MLV5.Common.File.Data
{
    public class RecordHead
    {
        public RecordHead(string[] p0) { throw new NotImplementedException(); }
        public void SetField(string[] p0) { throw new NotImplementedException(); }
        public int CutQty { get; set; }
        public int CutType { get; set; }
        public int HeadLayout { get; set; }
        public int? MultiSheetNumber { get; set; }
        public int PrintQty { get; set; }
        public int RecordNum { get; set; }
        public int SortType { get; set; }
        public int TailLayout { get; set; }
        public int TotalPrintQty { get; set; }
    }
}
