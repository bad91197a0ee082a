using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [System.Serializable]
    public class MultipleSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        /// <summary>
        /// The number of labels on one sheet: HorizontalNumber columns of VerticalNumber rows, less
        /// the rows that do not fit in a sheet of nSheetHeightDot dots. SheetWidth, SheetHeight and
        /// the gaps are the size of one label and the space between labels, in dots.
        /// </summary>
        public int GetSheetAll(int nSheetHeightDot)
        {
            int nVerticalNumber = this.VerticalNumber;
            if (this.SheetHeight + this.GapHeight > 0)
            {
                nVerticalNumber = Math.Min(nVerticalNumber, (nSheetHeightDot + this.GapHeight) / (this.SheetHeight + this.GapHeight));
            }
            return nVerticalNumber * this.HorizontalNumber;
        }
        public int GapHeight { get; set; }
        public int GapWidth { get; set; }
        public int HorizontalNumber { get; set; }
        public bool IsMultiple { get; set; }
        public EnumOrientation Orientation { get; set; }
        public int SheetHeight { get; set; }
        public int SheetWidth { get; set; }
        public int VerticalNumber { get; set; }
    }
}
