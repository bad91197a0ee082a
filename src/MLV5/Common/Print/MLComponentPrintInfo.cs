using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// The component's print options for one output, and the command blocks that the output
    /// makes (CommandInfos), which the component then sends to the port.
    /// </summary>
    public class MLComponentPrintInfo
    {
        public MLComponentPrintInfo(int nPrintType, int nStatusID, string sJobName, string sDarkness, string sSpeed, double dOffsetX, double dOffsetY, int nMultiCut, bool bSortMark, bool bEjectCut, bool bHeaderTailSetting, int nFormoverlay, string sLayoutNameCaption, int nTotalQtyCaption, string sTaxRate, int nOutCut, CommonSettings oCommonSettings, string sPortType, string sAlternativeFont, bool bIsFileForwardCompatibleError, bool bIsGraphicCommandConvert, ArrayOfMLFileInfo oGlobalHeadTailFileInfos, ArrayOfMLFileInfo oGlobalTableFileInfos, ArrayOfMLFileInfo oGlobalCheckTableFileInfos)
        {
            this.PrintType = (MLPrintType)nPrintType;
            this.StatusID = nStatusID;
            this.JobName = sJobName;
            this.Darkness = sDarkness;
            this.Speed = sSpeed;
            this.OffsetX = dOffsetX;
            this.OffsetY = dOffsetY;
            this.MultiCut = nMultiCut;
            this.SortMark = bSortMark;
            this.EjectCut = bEjectCut;
            this.HeaderTailSetting = bHeaderTailSetting;
            this.FormoverlayType = (MLComponentFormoverlayTypes)nFormoverlay;
            this.LayoutNameCaption = sLayoutNameCaption;
            this.TotalQtyCaption = nTotalQtyCaption;
            this.TaxRate = sTaxRate;
            this.OutCut = nOutCut;
            this.CommonSettings = oCommonSettings;
            this.PortType = sPortType;
            this.AlternativeFont = sAlternativeFont;
            this.IsFileForwardCompatibleError = bIsFileForwardCompatibleError;
            this.IsGraphicCommandConvert = bIsGraphicCommandConvert;
            this.GlobalHeadTailFileInfos = oGlobalHeadTailFileInfos;
            this.GlobalTableFileInfos = oGlobalTableFileInfos;
            this.GlobalCheckTableFileInfos = oGlobalCheckTableFileInfos;
            this.CommandInfos = new List<PrintCommandInfo>();
        }

        /// <summary>
        /// The user tax rate of that index (from 0) in TaxRate, the rates given to the print in
        /// percent and parted by commas ("8" or "8,10"); false when there is no such number.
        /// </summary>
        public bool GetUserTax(int nIndex, out decimal decTaxRate)
        {
            decTaxRate = 0;
            string[] asRates = (this.TaxRate ?? string.Empty).Split(',');
            return nIndex >= 0 && nIndex < asRates.Length && decimal.TryParse(asRates[nIndex], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decTaxRate);
        }
        public string AlternativeFont { get; set; }
        public List<PrintCommandInfo> CommandInfos { get; set; }
        public CommonSettings CommonSettings { get; set; }
        /// <summary>"S" (the printer's setting), or the darkness, e.g. "5" or "5,A".</summary>
        public string Darkness { get; set; }
        public bool EjectCut { get; set; }
        public MLComponentFormoverlayTypes FormoverlayType { get; set; }
        public ArrayOfMLFileInfo GlobalCheckTableFileInfos { get; set; }
        public ArrayOfMLFileInfo GlobalHeadTailFileInfos { get; set; }
        public ArrayOfMLFileInfo GlobalTableFileInfos { get; set; }
        public bool HeaderTailSetting { get; set; }
        public bool IsFileForwardCompatibleError { get; set; }
        public bool IsGraphicCommandConvert { get; set; }
        public string JobName { get; set; }
        public string LayoutNameCaption { get; set; }
        /// <summary>Above 0, a cut every that many labels; otherwise the layout's cut setting holds.</summary>
        public int MultiCut { get; set; }
        /// <summary>The print offsets in millimetres; above 5000 ("S") the printer's setting.</summary>
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        /// <summary>0 off: the cuts of the settings; 1 on: also a cut after each job's labels; 2 none: no cut.</summary>
        public int OutCut { get; set; }
        public string PortType { get; set; }
        public MLPrintType PrintType { get; set; }
        public bool SortMark { get; set; }
        /// <summary>"S" (the printer's setting), or the speed.</summary>
        public string Speed { get; set; }
        public int StatusID { get; set; }
        public string TaxRate { get; set; }
        public int TotalQtyCaption { get; set; }
    }
}
