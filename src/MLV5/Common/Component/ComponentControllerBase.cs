using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File;
using System.IO.MemoryMappedFiles;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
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
            /// <summary>The input field that gives the labels to print.</summary>
            public const string PrintQuantityName = "Print quantity";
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
        /// <summary>The write time of the file that m_oLayoutFile was read from.</summary>
        protected DateTime m_dtOpenLayout;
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

        /// <summary>
        /// Whether the layout is made for a colour printer; false when it cannot be read.
        /// </summary>
        public virtual bool IsColorPrinter()
        {
            MLFile oMLFile = this.GetLayoutFile();
            return oMLFile != null && oMLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter;
        }
        /// <summary>
        /// Writes the print file for one row of print data, PrnData split into its columns by its
        /// type.
        /// </summary>
        public int CreatePrintFile(ref MemoryMappedFile oMappedFile, MLFile oLayoutFile, string sPrnData, PrnDataTypesBase ePrnDataType, bool bSheetError, out int nQuantityOfLabels)
        {
            return this.CreatePrintFile(ref oMappedFile, oLayoutFile, new string[] { sPrnData }, ePrnDataType, bSheetError, OutputTypes.Layout, out nQuantityOfLabels);
        }

        /// <summary>
        /// Writes the print file: one record line per row of print data, its 13 head fields
        /// (RecordHead: the row number from 1, the labels to print, the rest 0) and then, from
        /// field 13, one field for each variable of the layout that is not a part (child) of
        /// another, in the layout's order.
        /// The binding: the column of an input field is its place in input order
        /// (PrintFieldInfos), and an Input variable takes the column of the input field that has
        /// its name; the layout model has no other link between the two. The other variables stay
        /// empty here and are computed when the commands are made. The labels to print come from
        /// the input field named "Print quantity" (1 without one, or when it is empty); a value
        /// that is no number, or 0 when bSheetError, gives InvalidInputData.
        /// Returns 0 or an error code; nQuantityOfLabels is the labels of all rows.
        /// </summary>
        public int CreatePrintFile(ref MemoryMappedFile oMappedFile, MLFile oLayoutFile, string[] asPrnData, PrnDataTypesBase ePrnDataType, bool bSheetError, ComponentControllerBase.OutputTypes eOutputType, out int nQuantityOfLabels)
        {
            nQuantityOfLabels = 0;
            PrintFieldInfos oFieldInfos = PrintFieldInfos.Create(oLayoutFile.InputSettings.InputObjects);
            var oColumns = new Dictionary<string, int>();
            foreach (InputObjectBase oInput in oLayoutFile.InputSettings.InputObjects)
            {
                if (oInput.InputObjectType == EnumInputObjectType.Input && !oColumns.ContainsKey(oInput.Name))
                {
                    oColumns.Add(oInput.Name, oFieldInfos.Fields[oInput.ObjectID]);
                }
            }

            MemoryMappedViewStream oStream = oMappedFile.CreateViewStream();
            try
            {
                for (int nRow = 0; nRow < asPrnData.Length; nRow++)
                {
                    string[] asColumns = this.SplitPrnData(asPrnData[nRow], ePrnDataType);
                    Func<string, string> GetColumn = sName => oColumns.ContainsKey(sName) && oColumns[sName] < asColumns.Length ? asColumns[oColumns[sName]] : string.Empty;

                    int nQuantity = 1;
                    string sQuantity = GetColumn(ConstBase.PrintQuantityName);
                    if (sQuantity != string.Empty && (!int.TryParse(sQuantity, out nQuantity) || nQuantity < 0))
                    {
                        return (int)EnumMLComponentError.InvalidInputData;
                    }
                    if (bSheetError && nQuantity == 0)
                    {
                        return (int)EnumMLComponentError.InvalidInputData;
                    }
                    nQuantityOfLabels += nQuantity;

                    var oFields = new List<string> { (nRow + 1).ToString(), nQuantity.ToString(), "0", "0", "0", "0", "0", "0", "0", "", "", "", "" };
                    foreach (VariableItem oVariable in oLayoutFile.Variables.Where(oItem => !oItem.IsChild))
                    {
                        oFields.Add(oVariable.Type == EnumVariableType.Input ? GetColumn(oVariable.Name) : string.Empty);
                    }
                    MemoryMappedStreamController.WriteLine(ref oMappedFile, ref oStream, LibString.MakeSeparatorText(oFields, ',', '"', true, true));
                }
            }
            finally
            {
                oStream.Dispose();
            }
            return (int)EnumMLComponentError.Success;
        }

        /// <summary>
        /// The columns of one row of print data: Tsv split at tabs, Prn at spaces, Csv as CSV.
        /// </summary>
        private string[] SplitPrnData(string sPrnData, PrnDataTypesBase ePrnDataType)
        {
            string[] asColumns;
            if (ePrnDataType == PrnDataTypesBase.Tsv)
            {
                asColumns = sPrnData.Split('\t');
            }
            else if (ePrnDataType == PrnDataTypesBase.Prn)
            {
                asColumns = sPrnData.Split(' ');
            }
            else
            {
                this.AnalyzeDelimitedText(sPrnData, out asColumns);
            }
            return asColumns;
        }
        /// <summary>
        /// The layout named by LayoutFile, read again only when the path or the file's write time
        /// changed; null when it cannot be read.
        /// </summary>
        public MLFile GetLayoutFile()
        {
            try
            {
                string sPath = this.GetLayoutFullPath(this.m_sLayoutFile);
                DateTime dtWrite = System.IO.File.GetLastWriteTimeUtc(sPath);
                if (this.m_oLayoutFile == null || this.m_sOpenLayout != sPath || this.m_dtOpenLayout != dtWrite)
                {
                    using (FileStream oStream = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        this.m_oLayoutFile = (MLFile)new StreamIO(oStream, typeof(MLFile), FileFormat.Xml).Deserialize();
                    }
                    this.m_sOpenLayout = sPath;
                    this.m_dtOpenLayout = dtWrite;
                }
            }
            catch (Exception ex)
            {
                this.LastError = ex;
                this.m_sOpenLayout = "";
                this.m_oLayoutFile = null;
            }
            return this.m_oLayoutFile;
        }

        /// <summary>
        /// The full path of a layout file; a relative path is taken from the current folder, as
        /// the paths that are relative to a layout are.
        /// </summary>
        protected string GetLayoutFullPath(string sLayoutFile)
        {
            if (String.IsNullOrEmpty(sLayoutFile))
            {
                return String.Empty;
            }
            return Path.GetFullPath(sLayoutFile);
        }
    }
}
