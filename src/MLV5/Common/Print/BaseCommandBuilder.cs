using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Builds the header and the footer of a label job, STX ESC A ... ESC Z ETX (the printer's
    /// JobStartCommand and JobEndCommand), with the component's print options. The printer
    /// answers one ACK for the job, at its ETX.
    /// </summary>
    public class BaseCommandBuilder : CommandBuilder
    {
        /// <summary>Offsets above this many millimetres stand for "S", the printer's own setting.</summary>
        private const double OffsetPrinterSetting = 5000;
        /// <summary>MLComponentPrintInfo.OutCut: on, none.</summary>
        private const int OutCutOn = 1;
        private const int OutCutNone = 2;
        /// <summary>The job name takes 16 bytes.</summary>
        private const int JobNameLength = 16;

        private MLComponentPrintInfo m_oMLComponentPrintInfo;

        public BaseCommandBuilder(TELRIVIA.MLV5.Common.Printer.Printer oPrinter, MLComponentPrintInfo oMLComponentPrintInfo)
            : base(oPrinter)
        {
            this.m_oMLComponentPrintInfo = oMLComponentPrintInfo;
        }

        public byte[] HeaderCommand { get; private set; }
        public byte[] FooterCommand { get; private set; }
        public int HeaderAckCount { get; private set; }
        public int FooterAckCount { get; private set; }

        /// <summary>
        /// The job's start, the side for a layout with a back design (the back side job, or the
        /// front), the print offset (ESC A3, V then H in dots, signed), the label size (ESC A1,
        /// height then width in dots), the darkness (ESC #E) and the speed (ESC CS) unless they
        /// are the printer's setting "S", the sort mark when the record has one (nSortType 1) and
        /// the printer makes them, the status ID (ESC ID), the job name (ESC WK, 16 bytes in the
        /// printer's encoding) when there is one, and the saved form overlay for a job that loads it.
        /// </summary>
        public bool BuildHeaderCommand(EnumBaseCommandType eCommandType, int nSortType, int nCutType, DesignSettings oDesignSettings, PrintOperationSettings oPrintOperationSettings, string[] oObjectData)
        {
            double dDpm = this.m_oPrinter.PrinterInfo.Device.Dpm;
            string sCommand = this.m_oPrinter.PrinterInfo.MLComponent.JobStartCommand;
            if (eCommandType == EnumBaseCommandType.BackSide)
            {
                sCommand += this.m_oPrinter.PrinterInfo.MLComponent.BackSideCommand;
            }
            else if (oDesignSettings.BackSettings != null && oDesignSettings.BackSettings.DesignObjects != null && oDesignSettings.BackSettings.DesignObjects.Count > 0)
            {
                sCommand += this.m_oPrinter.PrinterInfo.MLComponent.FrontSideCommand;
            }
            if (this.m_oMLComponentPrintInfo.OffsetX <= OffsetPrinterSetting || this.m_oMLComponentPrintInfo.OffsetY <= OffsetPrinterSetting)
            {
                sCommand += string.Format("^A3V{0:+000;-000}H{1:+000;-000}", this.GetOffsetDot(this.m_oMLComponentPrintInfo.OffsetY), this.GetOffsetDot(this.m_oMLComponentPrintInfo.OffsetX));
            }
            sCommand += string.Format("^A1{0:0000}{1:0000}", Library.MmToDot(dDpm, oDesignSettings.SheetSettings.SheetHeight), Library.MmToDot(dDpm, oDesignSettings.SheetSettings.SheetWidth));
            if (!string.IsNullOrEmpty(this.m_oMLComponentPrintInfo.Darkness) && this.m_oMLComponentPrintInfo.Darkness != "S")
            {
                sCommand += "^#E" + this.m_oMLComponentPrintInfo.Darkness;
            }
            if (!string.IsNullOrEmpty(this.m_oMLComponentPrintInfo.Speed) && this.m_oMLComponentPrintInfo.Speed != "S")
            {
                sCommand += "^CS" + this.m_oMLComponentPrintInfo.Speed;
            }
            if (nSortType == 1 && this.m_oPrinter.PrinterInfo.Print.SortMark)
            {
                sCommand += this.m_oPrinter.PrinterInfo.MLComponent.SortMarkCommand;
            }
            sCommand += string.Format("^ID{0:00}", this.m_oMLComponentPrintInfo.StatusID);
            var oCommand = new List<byte>(this.m_oAscIIEncoding.Encoding.GetBytes(ToControlText(sCommand)));
            if (!string.IsNullOrEmpty(this.m_oMLComponentPrintInfo.JobName))
            {
                oCommand.AddRange(this.m_oAscIIEncoding.Encoding.GetBytes(ToControlText("^WK")));
                // The component allows no longer name; a shorter one is filled with spaces.
                byte[] abJobName = this.m_oPrinter.BasicInfo.PrinterEncoding.GetBytes(this.m_oMLComponentPrintInfo.JobName);
                oCommand.AddRange(abJobName.Concat(Enumerable.Repeat((byte)' ', JobNameLength - abJobName.Length)));
            }
            if (eCommandType == EnumBaseCommandType.FormoverlayLoad)
            {
                oCommand.AddRange(this.m_oAscIIEncoding.Encoding.GetBytes(ToControlText(this.m_oPrinter.PrinterInfo.MLComponent.FormoverlayLoadCommand)));
            }
            this.HeaderCommand = oCommand.ToArray();
            this.HeaderAckCount = 0;
            return true;
        }

        /// <summary>
        /// A job that saves the form overlay: the save, and no labels. Else the cut (ESC CT) after
        /// every nCutQty labels (all of them without a number) for a record that is cut, or after
        /// the job's labels for the eject cut at the end of the data and for every job with OutCut
        /// on; none at all with OutCut none; the quantity (ESC Q). Then the job's end.
        /// </summary>
        public bool BuildFooterCommand(EnumBaseCommandType eCommandType, int nPrintQty, int nCutType, int nCutQty, DesignSettings oDesignSettings, PrintOperationSettings oPrintOperationSettings, string[] oObjectData, bool bIsClearSheetSize, bool bIsEjectCut)
        {
            string sCommand = string.Empty;
            if (eCommandType == EnumBaseCommandType.FormoverlaySave)
            {
                sCommand += this.m_oPrinter.PrinterInfo.MLComponent.FormoverlaySaveCommand;
            }
            else
            {
                if (this.m_oMLComponentPrintInfo.OutCut != OutCutNone)
                {
                    if (nCutType == 1)
                    {
                        sCommand += "^CT" + (nCutQty > 0 ? nCutQty : nPrintQty);
                    }
                    else if (bIsEjectCut || this.m_oMLComponentPrintInfo.OutCut == OutCutOn)
                    {
                        sCommand += "^CT" + nPrintQty;
                    }
                }
                sCommand += "^Q" + nPrintQty;
            }
            sCommand += this.m_oPrinter.PrinterInfo.MLComponent.JobEndCommand;
            this.FooterCommand = this.m_oAscIIEncoding.Encoding.GetBytes(ToControlText(sCommand));
            this.FooterAckCount = 1;
            return true;
        }

        private int GetOffsetDot(double dOffset)
        {
            return dOffset > OffsetPrinterSetting ? 0 : Library.MmToDot(this.m_oPrinter.PrinterInfo.Device.Dpm, dOffset);
        }
    }
}
