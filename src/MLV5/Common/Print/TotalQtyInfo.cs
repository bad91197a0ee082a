using System;

namespace TELRIVIA.MLV5.Common.Print
{
    public class TotalQtyInfo
    {
        public TotalQtyInfo(int p0, int p1) { throw new NotImplementedException(); }
        public int Rec { get; set; }
        public int TotaltQty { get; set; }
    }
}
