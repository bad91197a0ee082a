using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PrinterStandIn;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5.Common.InputSetting;
using TELRIVIA.MLWebComponent;
using Xunit;

using static TELRIVIA.MLWebComponent.Tests.TestProgram;

namespace TELRIVIA.MLWebComponent.Tests
{
    /// <summary>
    /// J2, J9, J10, J11 and J15: the ports through the program's own controller, built for an
    /// MLComponent (no licence asked on LAN/FILE/COM), against the printer stand-in on LAN.
    /// </summary>
    public class PortTests
    {
        /// <summary>
        /// Bytes is 2, passed where a data type is asked; the calls given it answer with byte
        /// arrays instead of strings.
        /// </summary>
        private const int Hex = (int)EnumInputDataType.Hex, Ascii = (int)EnumInputDataType.Ascii, Bytes = 2;
        /// <summary>
        /// A whole job framed by STX and ETX; its ID 07 and the text after WK reappear in the
        /// status strings the Status3 and Status4 cases expect.
        /// </summary>
        private const string Job = "\u0002\u001bA\u001bID07\u001bWKLABEL01\u001bQ1\u001bZ\u0003";
        [Theory]
        [InlineData(Protocols.Status3, "07A000000")]
        [InlineData(Protocols.Status4, "07A000000LABEL01         ")]
        public void LanPort_TakesAJob_AndAnswersStatusAndCancelFromTheStandIn(Protocols eProtocol, string sStatus)
        {
            string sCapture = Path.GetTempFileName();
            // Status4 uses two ports: data on the first, GetStatus on the second.
            var oPrinter = eProtocol == Protocols.Status4 ? new Printer(true, sCapture, 0, 0) : new Printer(false, sCapture, 0);
            try
            {
                var oController = Controller(Lan(oPrinter), eProtocol);
                Assert.Equal(0, oController.OpenPort(1));
                // A second open on a port already open is refused with a code, not an exception.
                Assert.Equal(1001, oController.OpenPort(1));                     // OpenedCommunicationPort
                // While the port is open, changing the setting, protocol or timeout throws instead
                // of returning a code.
                Assert.Throws<InvalidOperationException>(() => oController.Setting = "FILE:x,0");
                Assert.Throws<InvalidOperationException>(() => oController.Protocol = (Protocols)(1 - (int)eProtocol));
                Assert.Throws<InvalidOperationException>(() => oController.Timeout = 2);

                Assert.Equal(0, oController.ExOutput(Job));
                // The ETX terminator makes the call read until ETX, so the whole framed status
                // comes back.
                Assert.Equal("\u0002" + sStatus + "\u0003", oController.SendStringData(Ascii, "\u0005", 0, "\u0003"));
                string sGot = null;
                Assert.Equal(0, oController.GetStatus(ref sGot));
                Assert.Equal(sStatus, sGot);
                Assert.Equal(0, oController.SendCancel());
                Assert.Equal(0, oController.ClosePort());
                Assert.Equal(1004, oController.ClosePort());                     // UnopenedCommunicationPort
                // The capture keeps the order of sending: the job, one ENQ from SendStringData,
                // one from GetStatus, then CAN (0x18) from SendCancel.
                Assert.Equal(Job + "\u0005\u0005\u0018", System.IO.File.ReadAllText(sCapture));
            }
            finally
            {
                oPrinter.Stop();
                System.IO.File.Delete(sCapture);
            }
        }

        [Fact]
        public void SendRawData_EndsAtLength_ExInputTakesWhatWaits_AndNoAnswerTimesOut()
        {
            string sCapture = Path.GetTempFileName();
            var oPrinter = new Printer(false, sCapture, 0);
            try
            {
                var oController = Controller(Lan(oPrinter));
                Assert.Equal(0, oController.OpenPort(1));
                byte[] abEnq = { 5 };
                Assert.Equal(new byte[] { 2, 0x30, 0x30, 0x41 }, oController.SendRawData(Bytes, ref abEnq, 4, null));
                // The remaining bytes may still be arriving, so the test waits up to 5 s for all
                // 7.
                SpinWait.SpinUntil(() => oController.ExInputCount() == 7, 5000);
                // Count 0 takes everything waiting: six '0' characters and ETX, shown as hex.
                Assert.Equal("30303030303003", oController.ExInput(Hex, 0));

                // With no terminator the call returns at once, and the 11-byte answer collects in
                // the input buffer.
                Assert.Equal("", oController.SendStringData(Ascii, "\u0005", 0, null));   // no answer awaited
                SpinWait.SpinUntil(() => oController.ExInputCount() == 11, 5000);
                // Count 3 takes STX and two zeros and leaves 8 bytes, which the Bytes read then
                // empties.
                Assert.Equal("\u000200", oController.ExInput(Ascii, 3));
                Assert.Equal(ShiftJis.GetBytes("A000000\u0003"), oController.ExInput(Bytes, 0));
                Assert.Equal(0, oController.ExInputCount());

                // No answer arrives before ETX, so the wait ends in an exception carrying the
                // number 1017 rather than a return code.
                var ex = Assert.Throws<MLWebComponentException>(() => oController.SendStringData(Ascii, "X", 0, "\u0003"));
                Assert.Equal(1017, ex.Number);                                        // TimeoutInputComunication
                oController.ClosePort();
            }
            finally
            {
                oPrinter.Stop();
                System.IO.File.Delete(sCapture);
            }
        }

        [Theory]
        [InlineData("\u0002XY\u001bZ\u0003", true, 11)]        // NAK for a block that is no job
        [InlineData("plain", true, 1017)]                       // no ACK: TimeoutInputComunication
        [InlineData("plain", false, 0)]
        public void ExOutput_InStatus3_WaitsForTheAckOfItsBlock(string sCommand, bool bAckCheck, int nExpected)
        {
            string sCapture = Path.GetTempFileName();
            var oPrinter = new Printer(false, sCapture, 0);
            try
            {
                var oController = Controller(Lan(oPrinter));
                // The ACK check decides whether ExOutput waits for the printer's answer to its
                // block. With the check off, plain text returns 0 without waiting.
                oController.ExOutputAckCheck = bAckCheck;
                Assert.Equal(0, oController.OpenPort(1));
                Assert.Equal(nExpected, oController.ExOutput(sCommand));
                oController.ClosePort();
            }
            finally
            {
                oPrinter.Stop();
                System.IO.File.Delete(sCapture);
            }
        }

        [Theory]
        [InlineData(0, "")]
        [InlineData(1, "old")]
        public void FilePort_OverwritesOrAddsTo_TheFileByteForByte(int nMode, string sKept)
        {
            string sFile = Path.GetTempFileName();
            try
            {
                // Starting the file with "old" shows the mode: 0 overwrites it, 1 keeps it and
                // appends.
                System.IO.File.WriteAllText(sFile, "old");
                var oController = Controller("FILE:" + sFile + "," + nMode);
                Assert.Equal(0, oController.OpenPort(1));
                // Text goes out in Shift-JIS, which is why the final comparison encodes the
                // expected text with ShiftJis.
                Assert.Equal(0, oController.ExOutput("ラベル\u0002"));
                byte[] abCommand = { 0, 0x1b, 0xff };
                // ExOutputB writes the bytes unchanged, including 0 and 0xFF.
                Assert.Equal(0, oController.ExOutputB(ref abCommand));
                // Empty input is refused with a code, and nothing reaches the file.
                Assert.Equal(1006, oController.ExOutput(""));                   // InvalidInputData
                byte[] abEmpty = new byte[0];
                Assert.Equal(1007, oController.ExOutputB(ref abEmpty));          // InvalidInputData2
                string sStatus = null;
                // A file port has no status and no cancel.
                Assert.Equal(1008, oController.GetStatus(ref sStatus));          // NotSupport
                Assert.Equal(1008, oController.SendCancel());
                Assert.Equal(0, oController.ClosePort());
                Assert.Equal(ShiftJis.GetBytes(sKept + "ラベル\u0002").Concat(abCommand), System.IO.File.ReadAllBytes(sFile));
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }

        [Theory]
        [InlineData("LAN:127.0.0.1,{free}", Protocols.Status3, 1003)]        // nobody listens: FailOpenCommunicationPort
        [InlineData("LAN:127.0.0.1,{free},{free}", Protocols.Status3, 12)]   // a second port needs Status4
        [InlineData("LAN:127.0.0.256", Protocols.Status3, 1)]                // refused by the parser
        [InlineData("FILE:/tmp/x.prn,2", Protocols.Status3, 1)]
        [InlineData("FILE:/no/such/folder/x.prn,0", Protocols.Status3, 1003)]
        [InlineData("COM1:9600,n,8,1", Protocols.Status3, 1003)]             // Windows ports: no device here
        [InlineData("USB:", Protocols.Status4, 1003)]
        [InlineData("USB:", Protocols.Status3, 12)]
        [InlineData("BT:0123456789ab", Protocols.Status3, 1003)]
        [InlineData("DRV:Label Printer", Protocols.Status3, 1003)]
        [InlineData("DRVX:Label Printer", Protocols.Status3, 1002)]          // document mode asks a licence
        public void OpenPort_GivesTheCodeOfEachFailure(string sSetting, Protocols eProtocol, int nExpected)
        {
            // Binding to port 0 gets a free port from the system. Stopping the listener at once
            // leaves a port on which nobody listens.
            var oListener = new TcpListener(IPAddress.Loopback, 0);
            oListener.Start();
            string sFree = ((IPEndPoint)oListener.LocalEndpoint).Port.ToString();
            oListener.Stop();
            var oController = Controller(sSetting.Replace("{free}", sFree), eProtocol);
            Assert.Equal(nExpected, oController.OpenPort(1));
            // A failed open leaves the port closed, so closing reports it unopened.
            Assert.Equal(1004, oController.ClosePort());
        }

        [Fact]
        public void Bluetooth_FindsNoDeviceAndPairsNone_WithoutWindows()
        {
            var oComponent = new MLWebComponent();
            // The empty array keeps three columns per device, with no rows.
            Assert.Equal(new object[0, 3], oComponent.EnumerateBluetoothDevices(1));
            Assert.Equal(1023, oComponent.AuthenticateBluetoothDevice("0123456789ab", "0000", 1));   // EnumPortDriverError
            Assert.Equal(1021, oComponent.AuthenticateBluetoothDevice("not hex", "0000", 1));        // NotFoundTargetEnumPort
        }

        [Fact]
        public void AsyncMode_QueuesCalls_AndTheirResultsArriveAsEvents()
        {
            string sCapture = Path.GetTempFileName();
            var oPrinter = new Printer(false, sCapture, 0);
            try
            {
                var oController = Controller(Lan(oPrinter));
                // Events are raised on pool threads, so they are collected in a concurrent queue.
                var oEvents = new System.Collections.Concurrent.ConcurrentQueue<string>();
                oController.ExOutputStatus += n => oEvents.Enqueue("ExOutput " + n);
                oController.SendDataStatus += (n, o) => oEvents.Enqueue("SendData " + n + " " + o);
                oController.RecvStatus += (s, n) => oEvents.Enqueue("Recv " + n + " " + s);
                oController.CancelStatus += n => oEvents.Enqueue("Cancel " + n);
                // Opened with 0, the calls below return at once and their results come back as
                // events.
                Assert.Equal(0, oController.OpenPort(0));

                string sStatus = null;
                // The first call waits 1 s for an ACK that does not come, so the others wait meanwhile.
                Assert.Equal(0, oController.ExOutput("plain"));
                // The answer arrives later as a SendData event: 11 bytes as hex,
                // 0230304130303030303003.
                Assert.Equal("", oController.SendStringData(Hex, "\u0005", 11, null));
                Assert.Equal(0, oController.GetStatus(ref sStatus));
                // All three requests are still queued behind the first one, which waits for its
                // ACK.
                Assert.Equal(3, oController.OutBufferCount);
                // The ExOutput event carries 1017 once its ACK wait of about 1 s ends; the other
                // two follow.
                Assert.True(SpinWait.SpinUntil(() => oEvents.Count == 3 && oController.OutBufferCount == 0, 5000));
                Assert.Equal(0, oController.SendCancel());
                Assert.True(SpinWait.SpinUntil(() => oEvents.Count == 4, 5000));
                // The worker raises each event on a pool thread, so the order of arrival may vary.
                Assert.Equal(new[] { "Cancel 0", "ExOutput 1017", "Recv 0 00A000000", "SendData 0 0230304130303030303003" }, oEvents.OrderBy(s => s, StringComparer.Ordinal));

                Assert.Equal(0, oController.ClosePort());
                // After closing, calls give 1004 at once instead of being queued.
                Assert.Equal(1004, oController.ExOutput(Job));

                // As on a page's busy thread: the worker's events and its end wait for Pump.
                var oPage = new PageThread();
                // With this context current, the controller's posted events and its worker's end
                // wait in PageThread until Pump.
                SynchronizationContext.SetSynchronizationContext(oPage);
                long nSent = new FileInfo(sCapture).Length;
                Assert.Equal(0, oController.OpenPort(0));
                Assert.Equal(0, oController.ExOutput("plain"));
                Assert.True(SpinWait.SpinUntil(() => new FileInfo(sCapture).Length > nSent, 5000));   // taken, waits for its ACK
                Assert.Equal(0, oController.ExOutput("plain"));
                Assert.Equal(0, oController.ClosePort());                // drops the request still queued
                Assert.Equal(0, oController.OpenPort(0));                // before the last worker's end has come
                Assert.Equal(0, oController.ExOutput("plain"));
                byte[] abJob = ShiftJis.GetBytes(Job);
                // In async mode the raw send also returns an empty answer and queues the request.
                Assert.Equal("", oController.SendRawData(Hex, ref abJob, 1, null));
                abJob[1] = 0;                                            // the caller's array, changed while its request waits
                Assert.True(SpinWait.SpinUntil(() => oController.OutBufferCount == 0, 5000));
                Assert.Equal(0, oController.ClosePort());
                // Only now do the posted events run, on this thread.
                oPage.Pump();
                // Skip(5) passes the four earlier events and one more. The two checked are the
                // ExOutput after the reopen, timing out, and the one-byte answer to the raw send,
                // 06 in hex.
                Assert.Equal(new[] { "ExOutput 1017", "SendData 0 06" }, oEvents.Skip(5));
            }
            finally
            {
                oPrinter.Stop();
                System.IO.File.Delete(sCapture);
            }
        }

        /// <summary>
        /// Send is not overridden and stays synchronous; only Post is held back.
        /// </summary>
        private class PageThread : SynchronizationContext
        {
            private readonly System.Collections.Concurrent.ConcurrentQueue<Action> m_oPosts = new System.Collections.Concurrent.ConcurrentQueue<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                // The closure keeps the callback with its state until Pump runs it.
                m_oPosts.Enqueue(() => d(state));
            }

            public void Pump()
            {
                Action oPost;
                // The loop runs until the queue is empty, including callbacks posted by the
                // callbacks it runs.
                while (m_oPosts.TryDequeue(out oPost))
                {
                    oPost();
                }
            }
        }
    }
}
