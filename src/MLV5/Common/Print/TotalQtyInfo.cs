namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// The end of a group of written lines and the labels of the group.
    /// </summary>
    public class TotalQtyInfo
    {
        public TotalQtyInfo(int nRec, int nTotalQty)
        {
            this.Rec = nRec;
            this.TotaltQty = nTotalQty;
        }

        public int Rec { get; set; }
        public int TotaltQty { get; set; }
    }
}
