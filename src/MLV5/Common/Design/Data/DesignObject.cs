using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// Base of the design objects of a layout; the kind is fixed by the constructor of the
    /// subclass.
    /// </summary>
    [Serializable]
    public abstract class DesignObject : MLDataBase
    {
        #region フィールド

        private EnumObjectType m_eObjectType;
        private IntSize m_oAreaShapeSize;

        #endregion

        /// <summary>
        /// What the designer may do with the object, and the text it shows for its data; the
        /// kinds that allow more (Circle) say so.
        /// </summary>
        public virtual bool CanEditPos
        {
            get { return false; }
        }
        public virtual string DataString
        {
            get { return string.Empty; }
        }
        public virtual bool CanCompactSetting
        {
            get { return false; }
        }
        public virtual bool CanBasicSetting
        {
            get { return false; }
        }
        /// <summary>
        /// The size of the drawing area, in dots.
        /// </summary>
        [XmlIgnore]
        public virtual int AreaShapeWidth
        {
            get { return this.m_oAreaShapeSize.Width; }
            set { this.AreaShapeSize = new IntSize(value, this.m_oAreaShapeSize.Height); }
        }
        [XmlIgnore]
        public virtual int AreaShapeHeight
        {
            get { return this.m_oAreaShapeSize.Height; }
            set { this.AreaShapeSize = new IntSize(this.m_oAreaShapeSize.Width, value); }
        }
        [XmlIgnore]
        public virtual IntSize AreaShapeSize
        {
            get { return this.m_oAreaShapeSize; }
            set
            {
                if (!value.Equals(this.m_oAreaShapeSize))
                {
                    this.m_oAreaShapeSize = value;
                    this.NotifyPropertyChanged("AreaShapeSize");
                }
            }
        }
        /// <summary>
        /// Whether the object goes into a form overlay (the part of the label the printer keeps
        /// and prints under the data of each label); only the kinds whose print does not change
        /// from label to label say so (Circle).
        /// </summary>
        public virtual bool CanFormOverLay
        {
            get { return false; }
        }
        /// <summary>
        /// Moves the object to a printer of another resolution: its position from dots at
        /// nOldDpm to dots at nNewDpm. The kinds with sizes scale them too (Circle).
        /// </summary>
        public virtual void ExchangeDpm(double nOldDpm, double nNewDpm, TELRIVIA.MLV5.Common.Printer.PrinterInfo oNewPrinterInfo, TELRIVIA.MLV5.Common.InputSetting.EnumDeviceType oDeviceType)
        {
            this.X = Library.ExchangeDpm(this.X, nOldDpm, nNewDpm);
            this.Y = Library.ExchangeDpm(this.Y, nOldDpm, nNewDpm);
        }
        /// <summary>
        /// Whether the object prints with its own printer command or as an image (GetGraphicData);
        /// with its command unless its kind says otherwise (Circle).
        /// </summary>
        public virtual EnumPrintingMode GetPrintingMode(TELRIVIA.MLV5.Common.Printer.PrinterInfo oPrinterInfo)
        {
            return EnumPrintingMode.Command;
        }
        /// <summary>
        /// The object's print image: rows of nPixelWidth / 8 bytes from the top, the leftmost dot
        /// in the highest bit, 1 for a printed dot; nPixelWidth and nPixelHeight, whole bytes, are
        /// its size in dots. Null for a kind that has none.
        /// </summary>
        public virtual byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
        {
            nPixelWidth = 0;
            nPixelHeight = 0;
            return null;
        }
        /// <summary>
        /// The base object refers to no variable; subclasses that do turn their references over.
        /// </summary>
        public virtual void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
        {
        }
        public virtual void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
        {
        }
        public virtual List<VariableNumber> GetGlobalVariableNumbers()
        {
            return new List<VariableNumber>();
        }
        public virtual List<VariableNumber> GetLocalVariableNumbers()
        {
            return new List<VariableNumber>();
        }
        public DesignObject(EnumObjectType eObjectType)
        {
            this.m_eObjectType = eObjectType;
        }
        /// <summary>
        /// Forgets what the object kept for the trace log while it was printed; the base object
        /// keeps nothing.
        /// </summary>
        public virtual void ClearTraceData()
        {
        }
        /// <summary>
        /// The print image (as GetGraphicData gives it) of oBrush drawn on white over nWidth by
        /// nHeight dots (a WPF unit is a dot here), brought to whole bytes with white; the only
        /// conversion method, HalfTone, is WPF's conversion to black and white. bDebugSaveFile
        /// also saves the image as a PNG file in the temporary folder.
        /// </summary>
        protected byte[] CreateGraphicDataCore(System.Windows.Media.Brush oBrush, EnumConvertMethod eConvertMethod, bool bDebugSaveFile, int nWidth, int nHeight, out int nPixelWidth, out int nPixelHeight)
        {
            nPixelWidth = (nWidth + 7) / 8 * 8;
            nPixelHeight = (nHeight + 7) / 8 * 8;
            System.Windows.Media.DrawingVisual oVisual = new System.Windows.Media.DrawingVisual();
            using (System.Windows.Media.DrawingContext oContext = oVisual.RenderOpen())
            {
                oContext.DrawRectangle(System.Windows.Media.Brushes.White, null, new System.Windows.Rect(0, 0, nPixelWidth, nPixelHeight));
                oContext.DrawRectangle(oBrush, null, new System.Windows.Rect(0, 0, nWidth, nHeight));
            }
            System.Windows.Media.Imaging.RenderTargetBitmap oBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(nPixelWidth, nPixelHeight, LibImage.DpiX, LibImage.DpiY, System.Windows.Media.PixelFormats.Pbgra32);
            oBitmap.Render(oVisual);
            System.Windows.Media.Imaging.FormatConvertedBitmap oImage = new System.Windows.Media.Imaging.FormatConvertedBitmap(oBitmap, System.Windows.Media.PixelFormats.BlackWhite, null, 0);
            if (bDebugSaveFile)
            {
                System.Windows.Media.Imaging.PngBitmapEncoder oEncoder = new System.Windows.Media.Imaging.PngBitmapEncoder();
                oEncoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(oImage));
                using (System.IO.FileStream oStream = System.IO.File.Create(System.IO.Path.Combine(System.IO.Path.GetTempPath(), this.Name + ".png")))
                {
                    oEncoder.Save(oStream);
                }
            }
            byte[] abData = new byte[nPixelWidth / 8 * nPixelHeight];
            oImage.CopyPixels(abData, nPixelWidth / 8, 0);
            // BlackWhite has 1 for white.
            for (int i = 0; i < abData.Length; i++)
            {
                abData[i] = (byte)~abData[i];
            }
            return abData;
        }
        /// <summary>
        /// The colour the object prints in: red for a red print, else black.
        /// </summary>
        protected System.Windows.Media.Color GetOnColor()
        {
            return this.PrintColor == EnumPrintColor.Red ? System.Windows.Media.Colors.Red : System.Windows.Media.Colors.Black;
        }
        /// <summary>
        /// Whether the object shows outside edit mode (in a preview, and under a printed reverse);
        /// it does unless the layout says otherwise.
        /// </summary>
        public bool CanPreview { get; set; } = true;
        public bool IsOutputTrace { get; set; }
        public bool IsOutputWinFontLog { get; set; }
        public string Name { get; set; }
        [XmlIgnore]
        public EnumObjectType ObjectType
        {
            get { return this.m_eObjectType; }
        }
        public EnumPrintColor PrintColor { get; set; }
        public EnumPrintMode PrintMode { get; set; }
        public EnumRotation Rotation { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }
}
