using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using PrinterStandIn;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLWebComponent;
using Xunit;

namespace TELRIVIA.MLWebComponent.Tests
{
    /// <summary>
    /// J8 and J11: the layout Layouts/QrGraphic.mllayx (a QR code whose variable takes the input
    /// field "Code", and a fixed 16 by 16 dot graphic; it asks for the bad bitmap check, which
    /// passes here) printed through the program's own controller, built for an MLComponent (no
    /// licence asked on LAN and FILE), to a file and to the printer stand-in.
    /// </summary>
    public class PrintTests
    {
        private static readonly string LayoutFolder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(PrintTests).Assembly.EscapedCodeBase).LocalPath), "Layouts");
        private static readonly Encoding ShiftJis = Encoding.GetEncoding("Shift_JIS");
        private static readonly byte[] Logo = Convert.FromBase64String("8A8P8PAPD/DwDw/w8A8P8PAPD/DwDw/w8A8P8PAPD/A=");
        private const string Header = "^A3V+000H+000^A102400400^ID00";

        static PrintTests()
        {
            new MLWebComponent();   // loads the process's common settings
        }

        private static ComponentController Controller(string sSetting, Protocols eProtocol = Protocols.Status3)
        {
            return Setup(new ComponentController(EnumComponentType.MLComponent, new MLComponentSettings(), new ComponentException()), sSetting, eProtocol);
        }

        private static ComponentController Setup(ComponentController oController, string sSetting, Protocols eProtocol = Protocols.Status3)
        {
            oController.Setting = sSetting;
            oController.Protocol = eProtocol;
            oController.Timeout = 1;
            oController.LayoutFile = Path.Combine(LayoutFolder, "QrGraphic.mllayx");
            return oController;
        }

        /// <summary>
        /// Command text with ^, { and } for ESC, STX and ETX, in the printer's encoding.
        /// </summary>
        private static byte[] Bytes(string sCommand)
        {
            return ShiftJis.GetBytes(sCommand.Replace('^', '\u001b').Replace('{', '\u0002').Replace('}', '\u0003'));
        }

        /// <summary>
        /// The job of one label of QrGraphic.mllayx: the QR code at 40,24 and the graphic turned
        /// 90 degrees at 240,32 (2 by 2 blocks of 8 dots).
        /// </summary>
        private static byte[] LabelJob(string sHeader, string sCode, string sFooter)
        {
            return Bytes("{^A" + sHeader + "^%0^V0024^H0040^2D30,M,05,1,0,00^DS2," + sCode + "^%1^V0032^H0240^GB002002").Concat(Logo).Concat(Bytes(sFooter + "^Z}")).ToArray();
        }

        private static string Lan(Printer oPrinter)
        {
            return "LAN:127.0.0.1," + string.Join(",", oPrinter.Ports);
        }

        [Fact]
        public void Output_ToAFile_WritesOneJob_WithTheRowsCodeInTheQrCommand_AndTheGraphicsBits()
        {
            string sFile = Path.GetTempFileName();
            try
            {
                var oController = Controller("FILE:" + sFile + ",0");
                oController.PrnData = "HELLO123\t2";
                Assert.Equal(0, oController.OpenPort(1));
                Assert.Equal(0, oController.Output());
                oController.ClosePort();
                Assert.Equal(LabelJob(Header, "HELLO123", "^Q2"), System.IO.File.ReadAllBytes(sFile));
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }

        [Theory]
        [InlineData(0, true, "ROW1:^Q1|ラベル2:^CT3^Q3")]                   // the eject cut after the last job's labels
        [InlineData(2, false, "ROW1:^CT2^Q1|ラベル2:^CT2^Q2|ラベル2:^CT2^Q1")]  // MultiCut: jobs of at most 2 labels, cut
        public void Output_OfTwoRows_WritesAJobForEach_WithThePrintOptionsAsTheirCommands(int nMultiCut, bool bEjectCut, string sJobs)
        {
            string sFile = Path.GetTempFileName();
            try
            {
                var oController = Controller("FILE:" + sFile + ",0");
                oController.SetPrnDataRow("ROW1\t1");
                oController.SetPrnDataRow("ラベル2\t3");
                oController.Darkness = "5,A";
                oController.Speed = "3";
                oController.Offset = "1.5,-2";
                oController.StatusID = 7;
                oController.JobName = "ラベル";
                oController.MultiCut = nMultiCut;
                oController.EjectCut = bEjectCut;
                Assert.Equal(0, oController.OpenPort(1));
                Assert.Equal(0, oController.Output());
                oController.ClosePort();
                string sHeader = "^A3V-016H+012^A102400400^#E5,A^CS3^ID07^WKラベル          ";
                var oExpected = sJobs.Split('|').SelectMany(sJob => LabelJob(sHeader, sJob.Split(':')[0], sJob.Split(':')[1]));
                Assert.Equal(oExpected, System.IO.File.ReadAllBytes(sFile));
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }

        [Fact]
        public void Output_OfRowsLargerThanThePrintFileAtFirst_PrintsThemWhole()
        {
            string sFile = Path.GetTempFileName();
            try
            {
                var oController = Controller("FILE:" + sFile + ",0");
                string sCode = new string('A', 400000);       // three rows take more than the 1,024,000 bytes of the print file
                for (int i = 0; i < 3; i++)
                {
                    oController.SetPrnDataRow(sCode + i);
                }
                Assert.Equal(0, oController.OpenPort(1));
                Assert.Equal(0, oController.Output());
                oController.ClosePort();
                Assert.Equal(Enumerable.Range(0, 3).SelectMany(i => LabelJob(Header, sCode + i, "^Q1")), System.IO.File.ReadAllBytes(sFile));
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }

        [Theory]
        [InlineData(Protocols.Status3, "07A000000")]
        [InlineData(Protocols.Status4, "07A000000LABEL01         ")]
        public void Output_ToTheLanPrinter_SendsTheJob_WhoseIdAndNameThePrinterReports(Protocols eProtocol, string sStatus)
        {
            string sCapture = Path.GetTempFileName();
            var oPrinter = eProtocol == Protocols.Status4 ? new Printer(true, sCapture, 0, 0) : new Printer(false, sCapture, 0);
            try
            {
                var oController = Controller(Lan(oPrinter), eProtocol);
                oController.PrnData = "HELLO123";
                oController.StatusID = 7;
                oController.JobName = "LABEL01";
                Assert.Equal(0, oController.OpenPort(1));
                Assert.Equal(0, oController.Output());        // in Status3 after the job's ACK
                string sGot = null;
                Assert.True(SpinWait.SpinUntil(() => oController.GetStatus(ref sGot) == 0 && sGot == sStatus, 10000));
                oController.ClosePort();
                byte[] abJob = LabelJob("^A3V+000H+000^A102400400^ID07^WKLABEL01         ", "HELLO123", "^Q1");
                Assert.Equal(abJob, System.IO.File.ReadAllBytes(sCapture).Take(abJob.Length));
            }
            finally
            {
                oPrinter.Stop();
                System.IO.File.Delete(sCapture);
            }
        }

        [Fact]
        public void Output_GivesTheCodeOfWhatItCannotPrint()
        {
            string sFile = Path.GetTempFileName();
            string sLayout = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mllayx");
            try
            {
                var oController = Controller("FILE:" + sFile + ",0");
                Assert.Equal(1004, oController.Output());                       // UnopenedCommunicationPort
                Assert.Equal(0, oController.OpenPort(1));
                oController.PrnData = "HELLO123\tmany";
                Assert.Equal(1006, oController.Output());                       // InvalidInputData: the quantity
                oController.LayoutFile = Path.Combine(LayoutFolder, "None.mllayx");
                Assert.Equal(51, oController.Output());
                System.IO.File.WriteAllText(sLayout, System.IO.File.ReadAllText(Path.Combine(LayoutFolder, "QrGraphic.mllayx")).Replace("MODEL-203", "MODEL-999"));
                oController.LayoutFile = sLayout;
                Assert.Equal(52, oController.Output());
                oController.ClosePort();
                Assert.Equal(0, new FileInfo(sFile).Length);
            }
            finally
            {
                System.IO.File.Delete(sFile);
                System.IO.File.Delete(sLayout);
            }
        }

        /// <summary>
        /// The controller, with a printer definition whose jobs start without ESC A, so that the
        /// printer refuses them.
        /// </summary>
        private class RefusedJobController : ComponentController
        {
            public RefusedJobController()
                : base(EnumComponentType.MLComponent, new MLComponentSettings(), new ComponentException())
            {
                this.m_oPrinterManager.Printers["MODEL-203"].PrinterInfo.MLComponent.JobStartCommand = "{X";
            }
        }

        [Fact]
        public void Output_ToTheLanPrinter_RefusesRowsForALayoutThatIsNotMultiple_AndGivesTheCodeOfAJobThePrinterRefuses()
        {
            string sCapture = Path.GetTempFileName();
            var oPrinter = new Printer(false, sCapture, 0);
            try
            {
                var oController = Controller(Lan(oPrinter));
                Assert.Equal(0, oController.OpenPort(1));
                oController.SetPrnDataRow("ROW1");
                Assert.Equal(804, oController.Output());
                oController.ClosePort();

                oController = Setup(new RefusedJobController(), Lan(oPrinter));
                Assert.Equal(0, oController.OpenPort(1));
                Assert.Equal(11, oController.Output());                         // NAK
                oController.ClosePort();
            }
            finally
            {
                oPrinter.Stop();
                System.IO.File.Delete(sCapture);
            }
        }

        [Fact]
        public void Output_InAsyncMode_ReturnsAtOnce_AndItsResultArrivesWithTheStatusIdAndJobName()
        {
            string sFile = Path.GetTempFileName();
            try
            {
                var oController = Controller("FILE:" + sFile + ",0");
                var oEvents = new System.Collections.Concurrent.ConcurrentQueue<string>();
                oController.OutputStatus += (nStatusID, sJobName, nResult) => oEvents.Enqueue(nStatusID + " " + sJobName + " " + nResult);
                oController.PrnData = "HELLO123";
                oController.StatusID = 5;
                oController.JobName = "ASYNC";
                Assert.Equal(0, oController.OpenPort(0));
                Assert.Equal(0, oController.Output());
                oController.LayoutFile = Path.Combine(LayoutFolder, "None.mllayx");
                Assert.Equal(0, oController.Output());                          // queued: the result comes later
                Assert.True(SpinWait.SpinUntil(() => oEvents.Count == 2, 5000));
                Assert.Equal(new[] { "5 ASYNC 0", "5 ASYNC 51" }, oEvents.OrderBy(s => s, StringComparer.Ordinal));
                oController.ClosePort();
                Assert.Equal(LabelJob("^A3V+000H+000^A102400400^ID05^WKASYNC           ", "HELLO123", "^Q1"), System.IO.File.ReadAllBytes(sFile));
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }
    }
}
