using System;
using System.IO;
using System.Reflection;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File;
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
        /// <summary>
        /// The same members and numbers as PrnDataTypes.
        /// </summary>
        public enum PrnDataTypesBase
        {
            Tsv,
            Csv,
            Prn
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
        /// <summary>
        /// The serializer of MLFile is built once per process, in the background.
        /// </summary>
        protected static object m_oXmlSerializerSync = new object();
        protected static bool m_bXmlSerializerCreated = false;

        protected string m_sLayoutFile;
        protected string m_sOpenLayout;
        protected MLFile m_oLayoutFile;
        protected string m_sPrnData;
        protected bool m_bHeaderTailSetting;
        protected string m_sLayoutNameCaption;
        protected int m_nTotalQtyCaption;
        protected string m_sTaxRate;
        protected ArrayOfMLFileInfo m_oGlobalHeadTailFileInfos;
        protected ArrayOfMLFileInfo m_oGlobalTableFileInfos;
        protected ArrayOfMLFileInfo m_oGlobalCheckTableFileInfos;

        public ComponentControllerBase(EnumComponentType eComponentType)
        {
            this.ComponentType = eComponentType;
        }

        public EnumComponentType ComponentType { get; private set; }
        /// <summary>The last exception that a call turned into an error code.</summary>
        public Exception LastError { get; set; }
        public DateTime? LastPrintedBaseDateTime { get; set; }
        public DateTime? LastPrintedSystemDateTime { get; set; }

        public virtual string LayoutFile
        {
            get { return this.ConvertNullString(this.m_sLayoutFile); }
            set { this.m_sLayoutFile = this.ConvertNullString(value); }
        }

        public virtual string PrnData
        {
            get { return this.ConvertNullString(this.m_sPrnData); }
            set { this.m_sPrnData = this.ConvertNullString(value); }
        }

        public virtual bool HeaderTailSetting
        {
            get { return this.m_bHeaderTailSetting; }
            set { this.m_bHeaderTailSetting = value; }
        }

        public virtual string LayoutNameCaption
        {
            get { return this.ConvertNullString(this.m_sLayoutNameCaption); }
            set { this.m_sLayoutNameCaption = this.ConvertNullString(value); }
        }

        public virtual int TotalQtyCaption
        {
            get { return this.m_nTotalQtyCaption; }
            set { this.m_nTotalQtyCaption = value; }
        }

        public virtual string TaxRate
        {
            get { return this.ConvertNullString(this.m_sTaxRate); }
            set { this.m_sTaxRate = this.ConvertNullString(value); }
        }

        public string ConvertNullString(string sValue)
        {
            return sValue ?? string.Empty;
        }

        /// <summary>
        /// Splits one CSV record of print data.
        /// </summary>
        public void AnalyzeDelimitedText(string sText, out string[] asFields)
        {
            LibString.AnalyzeDelimitedText(sText, ',', '"', true, false, out asFields);
        }

        /// <summary>
        /// Joins the columns of one print data record: Tsv with tabs, Prn with spaces, Csv as CSV.
        /// </summary>
        public string ArrayToString(string[] asValues, PrnDataTypesBase eType)
        {
            switch (eType)
            {
                case PrnDataTypesBase.Tsv:
                    return LibString.MakeSeparatorText(asValues, "\t");
                case PrnDataTypesBase.Prn:
                    return LibString.MakeSeparatorText(asValues, " ");
                default:
                    return LibString.MakeSeparatorText(asValues, ',', '"', false);
            }
        }

        /// <summary>
        /// The tax rate that printing uses.
        /// </summary>
        public string GetPrintTaxRate(MLComponentSettings oSettings)
        {
            return this.ConvertNullString(this.m_sTaxRate);
        }

        /// <summary>
        /// Reads the common settings embedded in the component: the culture-neutral settings, then
        /// the tax table of the language resource.
        /// </summary>
        protected CommonSettings LoadCommonSettings(string sSettingResource, string sLanguageResource)
        {
            Assembly oAssembly = Assembly.GetExecutingAssembly();
            CommonSettings oSettings;
            using (Stream oStream = oAssembly.GetManifestResourceStream(sSettingResource))
            {
                oSettings = (CommonSettings)new StreamIO(oStream, typeof(CommonSettings), FileFormat.Xml).Deserialize();
            }
            using (Stream oStream = oAssembly.GetManifestResourceStream(sLanguageResource))
            {
                oSettings.TaxInfos = (ArrayOfTaxInfo)new StreamIO(oStream, typeof(ArrayOfTaxInfo), FileFormat.Xml).Deserialize();
            }
            return oSettings;
        }

        public PrinterManager LoadPrinterManager()
        {
            PrinterManager oPrinterManager = new PrinterManager();
            string sError;
            oPrinterManager.Initialize(out sError);
            return oPrinterManager;
        }

        public virtual bool IsColorPrinter() { throw new NotImplementedException(); }
        public int CreatePrintFile(ref MemoryMappedFile p0, MLFile p1, string p2, PrnDataTypesBase p3, bool p4, out int p5) { throw new NotImplementedException(); }
        public int CreatePrintFile(ref MemoryMappedFile p0, MLFile p1, string[] p2, PrnDataTypesBase p3, bool p4, ComponentControllerBase.OutputTypes p5, out int p6) { throw new NotImplementedException(); }
        public MLFile GetLayoutFile() { throw new NotImplementedException(); }
        protected string GetLayoutFullPath(string p0) { throw new NotImplementedException(); }
    }
}
