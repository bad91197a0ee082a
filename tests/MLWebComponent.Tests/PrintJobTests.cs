using System;
using System.IO;
using System.Linq;
using System.Text;
using PrinterStandIn;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5.Common.Print;
using Xunit;

using static TELRIVIA.MLWebComponent.Tests.TestProgram;

namespace TELRIVIA.MLWebComponent.Tests
{
    /// <summary>
    /// J8, the jobs of a print: the head and tail layouts (Layouts/JobsBody.mllayx with JobsHead,
    /// JobsTail and the global layout JobsGlobal), sort marks and cuts, form overlays
    /// (JobsOverlay), multiple and two-sided layouts (JobsMultiple, JobsBothSide), the print
    /// history; through the program's own controller, built for an MLComponent, to a file and to
    /// the printer stand-in.
    /// </summary>
    public class PrintJobTests
    {
        private const string Header = "{^A^A3V+000H+000^A102400400";
        /// <summary>The circle of JobsOverlay by its command: its centre, radius 40, line 2.</summary>
        private const string Ring = "^%0^V0160^H0340^FC040,002,0,0";

        static PrintJobTests()
        {
            new MLWebComponent();   // loads the process's common settings
        }

        private static ComponentController Controller(string sSetting, string sLayout, MLComponentSettings oSettings = null)
        {
            var oController = TestProgram.Controller(sSetting, Protocols.Status3, oSettings);
            oController.LayoutFile = Path.Combine(LayoutFolder, sLayout);
            return oController;
        }

        /// <summary>
        /// Command text with ^, { and } for ESC, STX and ETX, in the printer's encoding.
        /// </summary>
        private static string Text(string sCommand)
        {
            return sCommand.Replace('^', '\u001b').Replace('{', '\u0002').Replace('}', '\u0003');
        }

        /// <summary>
        /// The QR code command of the layouts at H, V with its data.
        /// </summary>
        private static string Qr(int nH, int nV, string sData)
        {
            return string.Format("^%0^V{1:0000}^H{0:0000}^2D30,M,05,1,0,00^DS2,{2}", nH, nV, sData);
        }

        /// <summary>
        /// Prints to a file through oPrint and gives what the file got as command text.
        /// </summary>
        private static string PrintToFile(string sLayout, Func<ComponentController, int> oPrint, int nResult = 0, MLComponentSettings oSettings = null)
        {
            string sFile = Path.GetTempFileName();
            try
            {
                var oController = Controller("FILE:" + sFile + ",0", sLayout, oSettings);
                Assert.Equal(0, oController.OpenPort(1));
                Assert.Equal(nResult, oPrint(oController));
                oController.ClosePort();
                return ShiftJis.GetString(System.IO.File.ReadAllBytes(sFile));
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }

        [Fact]
        public void OutputHeaderAndTail_PrintTheHeadAndTailLayouts_WithTheRowsValuesInTheirVariables()
        {
            Assert.Equal(Text(Header + "^ID00" + Qr(8, 8, "HEAD1") + "^Q2^Z}"), PrintToFile("JobsBody.mllayx", o => { o.PrnData = "HEAD1\t2"; return o.OutputHeader(); }));
            Assert.Equal(Text(Header + "^ID00" + Qr(16, 16, "TAIL1") + "^Q1^Z}"), PrintToFile("JobsBody.mllayx", o => { o.PrnData = "TAIL1"; return o.OutputTail(); }));
            Assert.Equal(Text(Header + "^ID00" + Qr(40, 24, "BODY1") + "^Q1^Z}"), PrintToFile("JobsBody.mllayx", o => { o.PrnData = "BODY1"; return o.Output(); }));
        }

        [Fact]
        public void OutputHeaderAndTail_GiveTheCodesOfALayoutWithoutThem_AndOfTheirFilesMissingOrUnreadable()
        {
            Assert.Equal("", PrintToFile("QrGraphic.mllayx", o => o.OutputHeader(), 820));
            Assert.Equal("", PrintToFile("QrGraphic.mllayx", o => o.OutputTail(), 821));
            string sFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(sFolder);
            try
            {
                string sLayout = Path.Combine(sFolder, "JobsBody.mllayx");
                System.IO.File.Copy(Path.Combine(LayoutFolder, "JobsBody.mllayx"), sLayout);
                Assert.Equal("", PrintToFile(sLayout, o => o.OutputHeader(), 1014));      // NotExistHeaderLayoutFile
                Assert.Equal("", PrintToFile(sLayout, o => o.OutputTail(), 1015));        // NotExistTailLayoutFile
                Assert.Equal("", PrintToFile(sLayout, o => o.Output(), 470));             // the global layout cannot be read
                System.IO.File.Copy(Path.Combine(LayoutFolder, "JobsGlobal.mllayx"), Path.Combine(sFolder, "JobsGlobal.mllayx"));
                System.IO.File.WriteAllText(Path.Combine(sFolder, "JobsHead.mllayx"), "<MLFile>");
                System.IO.File.WriteAllText(Path.Combine(sFolder, "JobsTail.mllayx"), System.IO.File.ReadAllText(Path.Combine(LayoutFolder, "JobsTail.mllayx")).Replace("<FileVersion>1<", "<FileVersion>2<"));
                Assert.Equal("", PrintToFile(sLayout, o => o.OutputHeader(), 471));       // the head layout cannot be read
                Assert.Equal(Text(Header + "^ID00" + Qr(16, 16, "") + "^Q1^Z}"), PrintToFile(sLayout, o => o.OutputTail()));   // a newer tail layout, taken
                Assert.Equal("", PrintToFile(sLayout, o => o.OutputTail(), 64, new MLComponentSettings { IsFileForwardCompatibleError = true }));   // unless the settings refuse it
            }
            finally
            {
                Directory.Delete(sFolder, true);
            }
        }

        /// <summary>
        /// A copy of a layout of the Layouts folder, beside it, with a text replaced; deleted by the caller.
        /// </summary>
        private static string LayoutCopy(string sLayout, string sText, string sNewText)
        {
            string sCopy = Path.Combine(LayoutFolder, "Jobs" + Guid.NewGuid() + ".mllayx");
            System.IO.File.WriteAllText(sCopy, System.IO.File.ReadAllText(Path.Combine(LayoutFolder, sLayout)).Replace(sText, sNewText));
            return sCopy;
        }

        /// <summary>
        /// Three rows, codes A, A, B and 1, 2, 3 labels, with the layout's sort and cut type, the
        /// sort mark and the OutCut option (0 off, 1 on, 2 none): the sort mark on the first job,
        /// and the cuts of each job.
        /// </summary>
        [Theory]
        [InlineData("Disable", false, 0, ",,")]
        [InlineData("Disable", true, 1, "^CT1,^CT2,^CT3")]      // the sort mark on the first label; OutCut on: every job cut
        [InlineData("Row", false, 0, "^CT1,^CT2,^CT3")]
        [InlineData("Row", false, 2, ",,")]                     // OutCut none
        [InlineData("ItemValue", false, 0, ",^CT2,^CT3")]       // where the code changes, and at the end
        [InlineData("Page", false, 0, ",,^CT3")]                // one page: at the end
        [InlineData("Operation", true, 0, ",,^CT3")]
        [InlineData("PrinterSetting", false, 0, ",,")]          // the printer's own cuts
        public void Output_MarksAndCutsTheJobs_AsTheLayoutAndTheOptionsSay(string sType, bool bSortMark, int nOutCut, string sCuts)
        {
            string sLayout = LayoutCopy("JobsBody.mllayx", ">Disable<", ">" + sType + "<");
            try
            {
                string[] asCuts = sCuts.Split(',');
                string[] asCodes = { "A", "A", "B" };
                string sExpected = string.Concat(Enumerable.Range(0, 3).Select(i => Header + (i == 0 && bSortMark ? "^SM" : "") + "^ID00" + Qr(40, 24, asCodes[i]) + asCuts[i] + "^Q" + (i + 1) + "^Z}"));
                Assert.Equal(Text(sExpected), PrintToFile(sLayout, o =>
                {
                    o.SetPrnDataRow("A\t1");
                    o.SetPrnDataRow("A\t2");
                    o.SetPrnDataRow("B\t3");
                    o.SortMark = bSortMark;
                    o.OutCut = (OutCutTypes)nOutCut;
                    return o.Output();
                }));
            }
            finally
            {
                System.IO.File.Delete(sLayout);
            }
        }

        /// <summary>
        /// Prints to the printer stand-in in Status3 (each job acknowledged) through oPrint and gives
        /// what it got as command text.
        /// </summary>
        private static string PrintToLan(string sLayout, Func<ComponentController, int> oPrint)
        {
            string sCapture = Path.GetTempFileName();
            var oPrinter = new Printer(false, sCapture, 0);
            try
            {
                var oController = Controller("LAN:127.0.0.1," + oPrinter.Ports[0], sLayout);
                Assert.Equal(0, oController.OpenPort(1));
                Assert.Equal(0, oPrint(oController));
                oController.ClosePort();
                return ShiftJis.GetString(System.IO.File.ReadAllBytes(sCapture));
            }
            finally
            {
                oPrinter.Stop();
                System.IO.File.Delete(sCapture);
            }
        }

        [Fact]
        public void Output_OfAMultipleLayoutToTheLanPrinter_TakesAnArrayOfRows_FourLabelsASheet_DownThenAcross()
        {
            string sSheet1 = Header + "^ID00" + Qr(40, 24, "R1") + Qr(40, 140, "R2") + Qr(256, 24, "R3") + Qr(256, 140, "R4") + "^Q2^Z}";
            string sSheet2 = Header + "^ID00" + Qr(40, 24, "R5") + "^Q1^Z}";
            Assert.Equal(Text(sSheet1 + sSheet2), PrintToLan("JobsMultiple.mllayx", o =>
            {
                o.SetPrnDataRow("R1\t2");
                for (int i = 2; i <= 5; i++)
                {
                    o.SetPrnDataRow("R" + i);
                }
                return o.Output();
            }));
        }

        [Fact]
        public void Output_OfATwoSidedLayoutToTheLanPrinter_SendsTheFrontAndTheBackJob_AndWaitsForTheAcksOfBoth()
        {
            string sFront = "{^A^DP1^A3V+000H+000^A102400400^ID00" + Qr(40, 24, "BOTH") + "^Q2^Z}";
            string sBack = "{^A^DP2^A3V+000H+000^A102400400^ID00" + Qr(120, 64, "BOTH") + "^CT2^Q2^Z}";     // the eject cut after the back
            Assert.Equal(Text(sFront + sBack), PrintToLan("JobsBothSide.mllayx", o =>
            {
                o.PrnData = "BOTH\t2";
                o.EjectCut = true;
                return o.Output();
            }));
        }

        [Fact]
        public void Output_KeepsThePrintHistory_OfEachRecord()
        {
            var oHistory = new PrintHistoryHandler();
            DateTime dtStart = DateTime.Now;
            DateTime? dtBase = null;
            PrintToFile("JobsBody.mllayx", o =>
            {
                o.PrintHistoryHandler = oHistory;
                o.SetPrnDataRow("H1");
                o.SetPrnDataRow("H2\t3");
                int nResult = o.Output();
                dtBase = o.LastPrintedBaseDateTime;
                return nResult;
            });
            oHistory.Freeze();
            foreach (string sCode in new[] { "H1", "H2" })
            {
                PrintHistoryRecord oRecord = oHistory.DequeueRecord();
                Assert.Equal(new[] { sCode }, oRecord.DesignData.Select(o => o.Value));
                Assert.Equal(dtBase, oRecord.BaseDateTime);
                Assert.InRange(oRecord.PrintDateTime, dtStart, DateTime.Now);
            }
        }

        /// <summary>
        /// The form overlay option (0 none, 1 save, 2 load, 3 auto) on two rows of JobsOverlay:
        /// a job that saves clears the stored overlay first (the component's own job) and ends with
        /// the save and no labels; a job that loads starts with the load. Save and load build every
        /// object; auto saves the circle once and then loads it under each QR code.
        /// </summary>
        [Theory]
        [InlineData(0, "H!aQ|H!bQ")]
        [InlineData(1, "CH!aS|CH!bS")]
        [InlineData(2, "H/!aQ|H/!bQ")]
        [InlineData(3, "CH!S|H/aQ|H/bQ")]
        public void Output_WithAFormOverlay_SavesOrLoadsIt(int nFormoverlay, string sJobs)
        {
            var oParts = new System.Collections.Generic.Dictionary<char, string>
            {
                { 'C', "{^A^*&^Z}" }, { 'H', Header + "^ID00" }, { '/', "^/" }, { '!', Ring }, { 'a', Qr(40, 24, "O1") }, { 'b', Qr(40, 24, "O2") },
                { 'S', "^&^Z}" }, { 'Q', "^Q1^Z}" }, { '|', "" }
            };
            string sExpected = string.Concat(sJobs.Select(c => oParts[c]));
            Assert.Equal(Text(sExpected), PrintToFile("JobsOverlay.mllayx", o =>
            {
                o.SetPrnDataRow("O1");
                o.SetPrnDataRow("O2");
                o.Formoverlay = (FormoverlayTypes)nFormoverlay;
                return o.Output();
            }));
        }

        /// <summary>
        /// The controller, with a printer definition of a printer that takes no form overlay.
        /// </summary>
        private class NoOverlayController : ComponentController
        {
            public NoOverlayController()
                : base(EnumComponentType.MLComponent, new MLComponentSettings(), new ComponentException())
            {
                this.m_oPrinterManager.Printers["MODEL-203"].PrinterInfo.Print.FormOverlay = false;
            }
        }

        [Fact]
        public void Output_RefusesAFormOverlay_OfATwoSidedOrMultipleLayout_OrOnAPrinterWithout_WhereAutoPrintsTheStandardWay()
        {
            Assert.Equal("", PrintToFile("JobsMultiple.mllayx", o => { o.Formoverlay = FormoverlayTypes.Save; return o.Output(); }, 1016));
            Assert.Equal("", PrintToFile("JobsBothSide.mllayx", o => { o.Formoverlay = FormoverlayTypes.Load; return o.Output(); }, 1016));
            string sFile = Path.GetTempFileName();
            try
            {
                var oController = new NoOverlayController();
                oController.Setting = "FILE:" + sFile + ",0";
                oController.LayoutFile = Path.Combine(LayoutFolder, "JobsOverlay.mllayx");
                oController.PrnData = "O1";
                Assert.Equal(0, oController.OpenPort(1));
                oController.Formoverlay = FormoverlayTypes.Save;
                Assert.Equal(803, oController.Output());
                oController.Formoverlay = FormoverlayTypes.Auto;
                Assert.Equal(0, oController.Output());
                oController.ClosePort();
                Assert.Equal(Text(Header + "^ID00" + Ring + Qr(40, 24, "O1") + "^Q1^Z}"), ShiftJis.GetString(System.IO.File.ReadAllBytes(sFile)));
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }
    }
}
