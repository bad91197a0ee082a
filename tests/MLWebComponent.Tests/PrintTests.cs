using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using PrinterStandIn;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLWebComponent;
using Xunit;

using static TELRIVIA.MLWebComponent.Tests.TestProgram;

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
        /// <summary>
        /// The graphic's bits are appended raw after the ^GB command in LabelJob, not passed
        /// through Bytes, so no Shift_JIS conversion touches them.
        /// </summary>
        private static readonly byte[] Logo = Convert.FromBase64String("8A8P8PAPD/DwDw/w8A8P8PAPD/DwDw/w8A8P8PAPD/A=");
        /// <summary>
        /// Header for default print options: no Offset gives V+000H+000, StatusID 0 gives ID00, and
        /// no darkness, speed or job name command appears.
        /// </summary>
        private const string Header = "^A3V+000H+000^A102400400^ID00";

        /// <summary>
        /// Takes Setting, Protocol and Timeout 1 from TestProgram.Controller, then sets LayoutFile
        /// after them.
        /// </summary>
        private static ComponentController Controller(string sSetting, Protocols eProtocol = Protocols.Status3)
        {
            ComponentController oController = TestProgram.Controller(sSetting, eProtocol);
            oController.LayoutFile = Path.Combine(LayoutFolder, "QrGraphic.mllayx");
            return oController;
        }

        /// <summary>
        /// Used for controllers built elsewhere, such as RefusedJobController. TestProgram.Setup
        /// returns the same instance, so LayoutFile lands on oController.
        /// </summary>
        private static ComponentController Setup(ComponentController oController, string sSetting, Protocols eProtocol = Protocols.Status3)
        {
            TestProgram.Setup(oController, sSetting, eProtocol).LayoutFile = Path.Combine(LayoutFolder, "QrGraphic.mllayx");
            return oController;
        }

        /// <summary>
        /// The job of one label of QrGraphic.mllayx: the QR code at 40,24 and the graphic turned
        /// 90 degrees at 240,32 (2 by 2 blocks of 8 dots).
        /// </summary>
        private static byte[] LabelJob(string sHeader, string sCode, string sFooter)
        {
            // STX and ESC A come first, then the header (itself starting with ESC A), the QR at
            // V0024 H0040 with sCode after ^DS2, the ^GB graphic, the raw Logo bytes, the footer,
            // ESC Z and ETX. For example, LabelJob(Header, "HELLO123", "^Q2") is the whole file
            // expected by the first test.
            return Bytes("{^A" + sHeader + "^%0^V0024^H0040^2D30,M,05,1,0,00^DS2," + sCode + "^%1^V0032^H0240^GB002002").Concat(Logo).Concat(Bytes(sFooter + "^Z}")).ToArray();
        }

        [Fact]
        public void Output_ToAFile_WritesOneJob_WithTheRowsCodeInTheQrCommand_AndTheGraphicsBits()
        {
            // GetTempFileName creates an empty file, and the FILE port setting "FILE:path,0" makes
            // Output write into it.
            string sFile = Path.GetTempFileName();
            try
            {
                var oController = Controller("FILE:" + sFile + ",0");
                // Tab-separated row: the first field fills the QR's Code variable and the last is
                // the quantity. The test below shows that a non-number there gives 1006.
                oController.PrnData = "HELLO123\t2";
                Assert.Equal(0, oController.OpenPort(1));
                Assert.Equal(0, oController.Output());
                oController.ClosePort();
                // A quantity of 2 gives one job ending ^Q2, not two jobs.
                Assert.Equal(LabelJob(Header, "HELLO123", "^Q2"), System.IO.File.ReadAllBytes(sFile));
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }

        /// <summary>
        /// With EjectCut and no MultiCut, only the last job gets ^CT3. With MultiCut 2, the row of
        /// 3 labels splits into jobs of 2 and 1, each carrying ^CT2.
        /// </summary>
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
                // Options as commands: Offset "1.5,-2" becomes V-016H+012, Darkness becomes
                // ^#E5,A, Speed becomes ^CS3 and StatusID 7 becomes ^ID07. The JobName is padded
                // to 16 bytes in Shift_JIS: three kana of 2 bytes each plus 10 spaces.
                string sHeader = "^A3V-016H+012^A102400400^#E5,A^CS3^ID07^WKラベル          ";
                // Each "|"-separated entry is "code:footer", and the jobs are concatenated in that
                // order.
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
                    // The suffix i makes each row distinct, so a reordered or truncated row would
                    // fail the comparison.
                    oController.SetPrnDataRow(sCode + i);
                }
                Assert.Equal(0, oController.OpenPort(1));
                Assert.Equal(0, oController.Output());
                oController.ClosePort();
                // Each 400,001-character row must still come out whole, in its own job, in order.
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
                // The same 16-byte padding applies here: "LABEL01" plus 9 spaces.
                byte[] abJob = LabelJob("^A3V+000H+000^A102400400^ID07^WKLABEL01         ", "HELLO123", "^Q1");
                // The status requests (ENQ) may reach the capture before the job.
                Assert.Equal(abJob, System.IO.File.ReadAllBytes(sCapture).Where(b => b != 0x05).Take(abJob.Length));
            }
            finally
            {
                oPrinter.Stop();
                System.IO.File.Delete(sCapture);
            }
        }

        /// <summary>
        /// Layouts/Symbols.mllayx, its 2D code (of "Code") switched to each kind with its settings,
        /// printed with "AB|12" twice: the code's command, then the composite symbol (GS1 DataBar
        /// Expanded) of a Printer sequence from 0098 that the printer counts on by 2.
        /// </summary>
        [Theory]
        [InlineData("Pdf417", "PDF417Settings", "<MinModuleWidth>3</MinModuleWidth><MinModulePitch>9</MinModulePitch><SecurityLevel>2</SecurityLevel><IsAutoDataCodeWord>true</IsAutoDataCodeWord><SymbolLineCount>12</SymbolLineCount><IsTruncationPrint>true</IsTruncationPrint>", "^2D10,03,09,2,00,12,1^DN0005,AB|12")]
        [InlineData("MicroPdf", "MicroPDFSettings", "<Mode>Binary</Mode><MinModuleWidth>2</MinModuleWidth><MinModulePitch>6</MinModulePitch><DataCodeWord>3</DataCodeWord><SymbolLineCount>10</SymbolLineCount>", "^2D12,02,06,03,10^DN0005,AB|12")]
        [InlineData("MaxiCode", "MAXICodeSettings", "<Mode>Delivery_AlphaNumeric</Mode><ServiceClass>1</ServiceClass><CountryCode>392</CountryCode><PostCode>A1</PostCode>", "^2D20,3,001,392,A1    ^DN0005,AB|12")]
        [InlineData("MaxiCode", "MAXICodeSettings", "<Mode>Standard</Mode><ServiceClass>1</ServiceClass>", "^2D20,4^DN0005,AB|12")]
        [InlineData("DataMatrix", "DataMatrixECC200Settings", "<CellSizeH>4</CellSizeH><CellSizeV>5</CellSizeV><CellParLine>16</CellParLine><AutoNullCount>8</AutoNullCount>", "^2D50,04,05,016,000^DN0008,AB|12\0\0\0")]
        [InlineData("Gs1_DataMatrix", "GS1DataMatrixSettings", "<CellSizeH>4</CellSizeH><CellSizeV>4</CellSizeV><LineCount>16</LineCount><AutoNullCount>8</AutoNullCount>", "^2D51,04,04,000,016^DN0006,AB|12\0")]
        [InlineData("QrCode_Model1", "QRModelOneSettings", "<InputMode>Binary</InputMode><CellSize>4</CellSize><ErrorCorrectionLevel>H</ErrorCorrectionLevel><Version>3</Version>", "^2D31,H,04,0,0,03^DN0005,AB|12")]
        [InlineData("MicroQr", "MicroQRSettings", "<CellSize>3</CellSize><ErrorCorrectionLevel>L</ErrorCorrectionLevel><Version>2</Version>", "^2D32,L,03,1,02^DS2,AB|12")]
        [InlineData("Gs1_QrCode", "GS1QRSettings", "<DataEncoding>UTF8</DataEncoding><CellSize>5</CellSize><ErrorCorrectionLevel>Q</ErrorCorrectionLevel>", "^2D33,Q,05,00^DN0005,AB|12")]
        [InlineData("SecurityQr", "SecurityQRSettings", "<InputMode>Binary</InputMode><CellSize>5</CellSize><ErrorCorrectionLevel>M</ErrorCorrectionLevel><EncryptionKey>K1</EncryptionKey><SeparatorSymbol>|</SeparatorSymbol>", "^2D34,M,05,0,K1^DC0,0002,AB^DN0002,12")]
        [InlineData("SecurityQr", "SecurityQRSettings", "<CellSize>5</CellSize><ErrorCorrectionLevel>M</ErrorCorrectionLevel><EncryptionKey>K1</EncryptionKey><SeparatorSymbol>|</SeparatorSymbol>", "^2D34,M,05,1,K1^DC1,AB^DS2,12")]
        public void Output_PrintsEachKindOf2DCode_AndACompositeSymbolCountedByThePrinter(string sKind, string sSettingsType, string sSettings, string sCommand)
        {
            string sFile = Path.GetTempFileName();
            string sLayout = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mllayx");
            try
            {
                // Swaps in the code kind and its settings as the layout's XML holds them, with the
                // xsi:type naming the settings class.
                string sSymbol = "<TwoDimensionCodeType>" + sKind + "</TwoDimensionCodeType><TwoDimensionCodeSettings xsi:type=\"" + sSettingsType + "\">" + sSettings + "</TwoDimensionCodeSettings>";
                // Singleline lets .* cross line breaks. The greedy match runs from the first
                // TwoDimensionCodeType to the last closing settings tag, so the whole block is
                // replaced.
                System.IO.File.WriteAllText(sLayout, Regex.Replace(System.IO.File.ReadAllText(Path.Combine(LayoutFolder, "Symbols.mllayx")), "<TwoDimensionCodeType>.*</TwoDimensionCodeSettings>", sSymbol, RegexOptions.Singleline));
                var oController = Controller("FILE:" + sFile + ",0");
                oController.LayoutFile = sLayout;
                oController.PrnData = "AB|12\t2";
                Assert.Equal(0, oController.OpenPort(1));
                Assert.Equal(0, oController.Output());
                oController.ClosePort();
                // Only the 2D command differs between cases. The composite symbol at V0200 and the
                // ^Q2 taken from the row's quantity stay the same.
                Assert.Equal(Bytes("{^A" + Header + "^%0^V0024^H0040" + sCommand + "^%0^V0200^H0040^F001+0002,00,04^BR6,03,0100,04,0098^Q2^Z}"), System.IO.File.ReadAllBytes(sFile));
            }
            finally
            {
                System.IO.File.Delete(sFile);
                System.IO.File.Delete(sLayout);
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
                // Output before OpenPort gives 1004.
                Assert.Equal(1004, oController.Output());                       // UnopenedCommunicationPort
                Assert.Equal(0, oController.OpenPort(1));
                oController.PrnData = "HELLO123\tmany";
                Assert.Equal(1006, oController.Output());                       // InvalidInputData: the quantity
                oController.LayoutFile = Path.Combine(LayoutFolder, "None.mllayx");
                // With LayoutFile set to None.mllayx, Output gives 51.
                Assert.Equal(51, oController.Output());
                // A copy of the layout naming MODEL-999 in place of MODEL-203 gives 52.
                System.IO.File.WriteAllText(sLayout, System.IO.File.ReadAllText(Path.Combine(LayoutFolder, "QrGraphic.mllayx")).Replace("MODEL-203", "MODEL-999"));
                oController.LayoutFile = sLayout;
                Assert.Equal(52, oController.Output());
                oController.ClosePort();
                // None of the failing calls wrote anything to the file.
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
                // m_oPrinterManager comes from the base class. Jobs for MODEL-203 now start with
                // STX X instead of STX ESC A.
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
                // A row with no quantity, on this layout over LAN, makes Output give 804.
                oController.SetPrnDataRow("ROW1");
                Assert.Equal(804, oController.Output());
                oController.ClosePort();

                // The refusing controller gets the same LAN setting and the same layout through
                // Setup.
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
                // Each event is recorded as "StatusID JobName result" for comparison below.
                oController.OutputStatus += (nStatusID, sJobName, nResult) => oEvents.Enqueue(nStatusID + " " + sJobName + " " + nResult);
                oController.PrnData = "HELLO123";
                oController.StatusID = 5;
                oController.JobName = "ASYNC";
                // OpenPort(0), where the other tests use 1, puts the port in async mode, so each
                // Output call returns 0 before its job is done.
                Assert.Equal(0, oController.OpenPort(0));
                Assert.Equal(0, oController.Output());
                // The second Output is queued with a layout that gives 51, and that code arrives
                // only through the event.
                oController.LayoutFile = Path.Combine(LayoutFolder, "None.mllayx");
                Assert.Equal(0, oController.Output());                          // queued: the result comes later
                Assert.True(SpinWait.SpinUntil(() => oEvents.Count == 2, 5000));
                // The two results may arrive in either order, so they are sorted ordinally before
                // comparing.
                Assert.Equal(new[] { "5 ASYNC 0", "5 ASYNC 51" }, oEvents.OrderBy(s => s, StringComparer.Ordinal));
                oController.ClosePort();
                // Only the first job reaches the file. Its header shows StatusID 5 and the job
                // name padded to 16.
                Assert.Equal(LabelJob("^A3V+000H+000^A102400400^ID05^WKASYNC           ", "HELLO123", "^Q1"), System.IO.File.ReadAllBytes(sFile));
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }
    }
}
