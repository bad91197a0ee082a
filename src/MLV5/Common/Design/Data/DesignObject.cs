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

        public virtual bool CanEditPos { get { throw new NotImplementedException(); } }
        public virtual string DataString { get { throw new NotImplementedException(); } }
        public virtual bool CanCompactSetting { get { throw new NotImplementedException(); } }
        public virtual bool CanBasicSetting { get { throw new NotImplementedException(); } }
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
        public virtual bool CanFormOverLay { get { throw new NotImplementedException(); } }
        public virtual void ExchangeDpm(double nOldDpm, double nNewDpm, TELRIVIA.MLV5.Common.Printer.PrinterInfo oNewPrinterInfo, TELRIVIA.MLV5.Common.InputSetting.EnumDeviceType oDeviceType) { throw new NotImplementedException(); }
        public virtual EnumPrintingMode GetPrintingMode(TELRIVIA.MLV5.Common.Printer.PrinterInfo oPrinterInfo) { throw new NotImplementedException(); }
        public virtual byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight) { throw new NotImplementedException(); }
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
        protected byte[] CreateGraphicDataCore(System.Windows.Media.Brush p0, EnumConvertMethod p1, bool p2, int p3, int p4, out int p5, out int p6) { throw new NotImplementedException(); }
        protected System.Windows.Media.Color GetOnColor() { throw new NotImplementedException(); }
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
