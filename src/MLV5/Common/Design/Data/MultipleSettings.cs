using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [System.Serializable]
    public class MultipleSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public int GetSheetAll(int p0) { throw new NotImplementedException(); }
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
