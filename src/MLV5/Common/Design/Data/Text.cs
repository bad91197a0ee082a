using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// A text: the value of its variable, drawn in its font and printed as an image.
    /// </summary>
    [Serializable]
    public class Text : DesignObject
    {
        /// <summary>The text of the label being printed (SetPrintTextData).</summary>
        [NonSerialized]
        private string m_sPrintText;
        /// <summary>Its print image (CreatePrintGraphicData) and the image's size in dots.</summary>
        [NonSerialized]
        private byte[] m_abPrintGraphicData;
        [NonSerialized]
        private int m_nPrintWidth;
        [NonSerialized]
        private int m_nPrintHeight;

        public Text()
            : base(EnumObjectType.Text)
        {
        }

        /// <summary>
        /// Forgets the print image, so that a label whose text does not print draws none.
        /// </summary>
        public void ClearPrintGraphicData()
        {
            this.m_abPrintGraphicData = null;
            this.m_nPrintWidth = 0;
            this.m_nPrintHeight = 0;
        }

        /// <summary>
        /// Draws the print text in the font (FontName, FontSize points at the printer's dots per
        /// millimetre) into the print image, black on white without smoothing, from the top left
        /// corner. A Windows font whose drawing is traced (IsOutputWinFontLog) is drawn
        /// WinFontLogDrawingNumOfTimes times: DrawingTraceData tells of each drawing,
        /// DrawingBitmapTraceData holds each as a PNG file, and IsWinFontCmpError is set when a
        /// drawing differs from the first.
        /// </summary>
        public void CreatePrintGraphicData(TELRIVIA.MLV5.Common.Printer.Printer oPrinter)
        {
            bool bIsTrace = this.IsOutputWinFontLog && this.FontType == EnumFontType.WindowsGDI;
            int nTimes = bIsTrace ? Math.Max(1, this.WinFontLogDrawingNumOfTimes) : 1;
            List<string> oTraceData = new List<string>();
            List<byte[]> oTraceBitmaps = new List<byte[]>();
            this.IsWinFontCmpError = false;
            float fSize = (float)(this.FontSize / 72 * 25.4 * oPrinter.PrinterInfo.Device.Dpm);
            using (System.Drawing.Font oFont = new System.Drawing.Font(string.IsNullOrEmpty(this.FontName) ? System.Drawing.FontFamily.GenericSansSerif.Name : this.FontName, fSize, System.Drawing.GraphicsUnit.Pixel))
            {
                for (int i = 0; i < nTimes; i++)
                {
                    System.Drawing.SizeF oSize;
                    using (System.Drawing.Bitmap oMeasure = new System.Drawing.Bitmap(1, 1))
                    using (System.Drawing.Graphics oGraphics = System.Drawing.Graphics.FromImage(oMeasure))
                    {
                        oSize = oGraphics.MeasureString(this.m_sPrintText, oFont, System.Drawing.PointF.Empty, System.Drawing.StringFormat.GenericTypographic);
                    }
                    int nWidth = Math.Max(8, ((int)Math.Ceiling(oSize.Width) + 7) / 8 * 8);
                    int nHeight = Math.Max(8, ((int)Math.Ceiling(oSize.Height) + 7) / 8 * 8);
                    using (System.Drawing.Bitmap oBitmap = new System.Drawing.Bitmap(nWidth, nHeight))
                    {
                        using (System.Drawing.Graphics oGraphics = System.Drawing.Graphics.FromImage(oBitmap))
                        {
                            oGraphics.Clear(System.Drawing.Color.White);
                            oGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                            oGraphics.DrawString(this.m_sPrintText, oFont, System.Drawing.Brushes.Black, System.Drawing.PointF.Empty, System.Drawing.StringFormat.GenericTypographic);
                        }
                        byte[] abData = LibImage.GetPrintData(oBitmap);
                        if (i == 0)
                        {
                            this.m_abPrintGraphicData = abData;
                            this.m_nPrintWidth = nWidth;
                            this.m_nPrintHeight = nHeight;
                        }
                        bool bIsSame = nWidth == this.m_nPrintWidth && nHeight == this.m_nPrintHeight && abData.SequenceEqual(this.m_abPrintGraphicData);
                        this.IsWinFontCmpError |= !bIsSame;
                        if (bIsTrace)
                        {
                            oTraceData.Add(string.Format("{0}: {1} by {2} dots, {3}", i + 1, nWidth, nHeight, bIsSame ? "as the first" : "differs from the first"));
                            using (System.IO.MemoryStream oStream = new System.IO.MemoryStream())
                            {
                                oBitmap.Save(oStream, System.Drawing.Imaging.ImageFormat.Png);
                                oTraceBitmaps.Add(oStream.ToArray());
                            }
                        }
                    }
                }
            }
            if (bIsTrace)
            {
                this.DrawingTraceData = oTraceData;
                this.DrawingBitmapTraceData = oTraceBitmaps;
            }
        }

        /// <summary>
        /// The text that the label prints.
        /// </summary>
        public void SetPrintTextData(string sText)
        {
            this.m_sPrintText = sText;
        }

        /// <summary>
        /// The print image that CreatePrintGraphicData drew; null when there is none.
        /// </summary>
        public override byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
        {
            nPixelWidth = this.m_nPrintWidth;
            nPixelHeight = this.m_nPrintHeight;
            return this.m_abPrintGraphicData;
        }

        public override void ClearTraceData()
        {
            this.DrawingTraceData = null;
            this.DrawingBitmapTraceData = null;
        }

        /// <summary>Each drawing of a traced Windows font as a PNG file (byte[]).</summary>
        [XmlIgnore]
        public List<byte[]> DrawingBitmapTraceData { get; set; }
        /// <summary>A line on each drawing of a traced Windows font.</summary>
        [XmlIgnore]
        public List<string> DrawingTraceData { get; set; }
        /// <summary>
        /// The text is the value of a variable (VariableReference1, VariableNumber1), as a 2D
        /// code's data is.
        /// </summary>
        public EnumDataType DataType { get; set; }
        /// <summary>The font's name; empty for the sans serif font of the system.</summary>
        public string FontName { get; set; }
        /// <summary>The font's size in points.</summary>
        public double FontSize { get; set; }
        public EnumFontType FontType { get; set; }
        [XmlIgnore]
        public bool IsWinFontCmpError { get; set; }
        public VariableNumber VariableNumber1 { get; set; }
        public EnumVariableReference? VariableReference1 { get; set; }
        [XmlIgnore]
        public int WinFontLogDrawingNumOfTimes { get; set; }
    }
}
