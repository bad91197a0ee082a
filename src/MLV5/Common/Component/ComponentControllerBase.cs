using System;
using System.IO.MemoryMappedFiles;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLWebComponent;

namespace TELRIVIA.MLV5.Common.Component
{
    internal abstract class ComponentControllerBase
    {
        public enum OutputTypes
        {
            Layout,
            Header,
            Tail
        }
        public enum PrnDataTypesBase
        {

        }
        protected class ConstBase
        {
        }
        protected class OutputParamBase
        {
            public string Darkness { get; set; }
            public bool EjectCut { get; set; }
            public ArrayOfMLFileInfo GlobalCheckTableFileInfos { get; set; }
            public ArrayOfMLFileInfo GlobalHeadTailFileInfos { get; set; }
            public ArrayOfMLFileInfo GlobalTableFileInfos { get; set; }
            public string HeaderFile { get; set; }
            public bool HeaderTailSetting { get; set; }
            public string JobName { get; set; }
            public MLFile LayoutFile { get; set; }
            public string LayoutNameCaption { get; set; }
            public string LayoutPath { get; set; }
            public int MultiCut { get; set; }
            public string Offset { get; set; }
            public double OffsetX { get; set; }
            public double OffsetY { get; set; }
            public string PrnData { get; set; }
            public string[] PrnDataArray { get; set; }
            public bool SortMark { get; set; }
            public string Speed { get; set; }
            public int StatusID { get; set; }
            public string TailFile { get; set; }
            public string TaxRate { get; set; }
            public int TotalQtyCaption { get; set; }
        }
        public virtual string LayoutFile { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual string PrnData { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual bool HeaderTailSetting { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual string LayoutNameCaption { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual int TotalQtyCaption { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual string TaxRate { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual bool IsColorPrinter() { throw new NotImplementedException(); }
        public ComponentControllerBase(EnumComponentType p0) { throw new NotImplementedException(); }
        public void AnalyzeDelimitedText(string p0, out string[] p1) { throw new NotImplementedException(); }
        public string ArrayToString(string[] p0, PrnDataTypesBase p1) { throw new NotImplementedException(); }
        public string ConvertNullString(String p0) { throw new NotImplementedException(); }
        public int CreatePrintFile(ref MemoryMappedFile p0, MLFile p1, string p2, PrnDataTypesBase p3, bool p4, out int p5) { throw new NotImplementedException(); }
        public int CreatePrintFile(ref MemoryMappedFile p0, MLFile p1, string[] p2, PrnDataTypesBase p3, bool p4, ComponentControllerBase.OutputTypes p5, out int p6) { throw new NotImplementedException(); }
        public MLFile GetLayoutFile() { throw new NotImplementedException(); }
        protected string GetLayoutFullPath(string p0) { throw new NotImplementedException(); }
        public string GetPrintTaxRate(MLComponentSettings p0) { throw new NotImplementedException(); }
        protected TELRIVIA.MLV5.Common.App.Data.CommonSettings LoadCommonSettings(string p0, string p1) { throw new NotImplementedException(); }
        public TELRIVIA.MLV5.Common.Component.PrinterManager LoadPrinterManager() { throw new NotImplementedException(); }
        public EnumComponentType ComponentType { get; set; }
        public Exception LastError { get; set; }
        public DateTime? LastPrintedBaseDateTime { get; set; }
        public DateTime? LastPrintedSystemDateTime { get; set; }
        public bool m_bHeaderTailSetting;
        protected bool m_bXmlSerializerCreated;
        public int m_nTotalQtyCaption;
        public ArrayOfMLFileInfo m_oGlobalCheckTableFileInfos;
        public ArrayOfMLFileInfo m_oGlobalHeadTailFileInfos;
        public ArrayOfMLFileInfo m_oGlobalTableFileInfos;
        public MLFile m_oLayoutFile;
        protected object m_oXmlSerializerSync;
        public string m_sLayoutFile;
        public string m_sLayoutNameCaption;
        public string m_sOpenLayout;
        public string m_sPrnData;
        public string m_sTaxRate;
    }
}
