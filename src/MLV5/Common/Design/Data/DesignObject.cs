using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public abstract class DesignObject : MLDataBase
    {
        public virtual bool CanEditPos { get { throw new NotImplementedException(); } }
        public virtual string DataString { get { throw new NotImplementedException(); } }
        public virtual bool CanCompactSetting { get { throw new NotImplementedException(); } }
        public virtual bool CanBasicSetting { get { throw new NotImplementedException(); } }
        public virtual int AreaShapeWidth { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual int AreaShapeHeight { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual IntSize AreaShapeSize { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual bool CanFormOverLay { get { throw new NotImplementedException(); } }
        public virtual void ExchangeDpm(double nOldDpm, double nNewDpm, TELRIVIA.MLV5.Common.Printer.PrinterInfo oNewPrinterInfo, TELRIVIA.MLV5.Common.InputSetting.EnumDeviceType oDeviceType) { throw new NotImplementedException(); }
        public virtual EnumPrintingMode GetPrintingMode(TELRIVIA.MLV5.Common.Printer.PrinterInfo oPrinterInfo) { throw new NotImplementedException(); }
        public virtual byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight) { throw new NotImplementedException(); }
        public virtual void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber) { throw new NotImplementedException(); }
        public virtual void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber) { throw new NotImplementedException(); }
        public virtual List<VariableNumber> GetGlobalVariableNumbers() { throw new NotImplementedException(); }
        public virtual List<VariableNumber> GetLocalVariableNumbers() { throw new NotImplementedException(); }
        public DesignObject(EnumObjectType p0) { throw new NotImplementedException(); }
        public DesignObject() { throw new NotImplementedException(); }
        public void ClearTraceData() { throw new NotImplementedException(); }
        protected byte[] CreateGraphicDataCore(System.Windows.Media.Brush p0, EnumConvertMethod p1, bool p2, int p3, int p4, out int p5, out int p6) { throw new NotImplementedException(); }
        protected System.Windows.Media.Color GetOnColor() { throw new NotImplementedException(); }
        public bool CanPreview { get; set; }
        public bool IsOutputTrace { get; set; }
        public bool IsOutputWinFontLog { get; set; }
        public string Name { get; set; }
        public EnumObjectType ObjectType { get; set; }
        public EnumPrintColor PrintColor { get; set; }
        public EnumPrintMode PrintMode { get; set; }
        public EnumRotation Rotation { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }
}
