using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class Text : DesignObject
    {
        public Text()
            : base(EnumObjectType.Text)
        {
        }

        public void ClearPrintGraphicData() { throw new NotImplementedException(); }
        public void CreatePrintGraphicData(TELRIVIA.MLV5.Common.Printer.Printer p0) { throw new NotImplementedException(); }
        public void SetPrintTextData(string p0) { throw new NotImplementedException(); }
        public object /*?*/ DrawingBitmapTraceData { get; set; }
        public object /*?*/ DrawingTraceData { get; set; }
        public EnumFontType FontType { get; set; }
        public bool IsWinFontCmpError { get; set; }
        public int WinFontLogDrawingNumOfTimes { get; set; }
    }
}
