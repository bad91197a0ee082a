// PrinterStandIn: a stand-in for a label printer on the LAN port (TCP on 127.0.0.1). It is not a
// printer: it stores every byte it receives in a capture file and answers as the printer's
// protocol does, from what it received:
// - ENQ (outside a job): STX + status + ETX. Status4: job id (2), status letter (1), labels left (6),
//   job name (16); Status3: the first 9 of these. Job id and job name come from ESC ID nn and
//   ESC WK name of the last job; the printer is always online and idle ('A', no labels left).
// - a job STX ... ESC Z ETX: in Status3, ACK when it begins with ESC A, NAK otherwise. The front
//   side job of a two-sided label (ESC DP1 after ESC A) is answered with the job after it (its back).
// - CAN: in Status3, ACK.
// Usage: PrinterStandIn.exe <port> status3|status4 <capture file> [<port2>]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PrinterStandIn
{
    public class Printer
    {
        private const byte STX = 0x02, ETX = 0x03, ENQ = 0x05, ACK = 0x06, NAK = 0x15, CAN = 0x18, ESC = 0x1B;

        private readonly bool m_bStatus4;
        private readonly string m_sCaptureFile;
        private readonly List<TcpListener> m_oListeners = new List<TcpListener>();
        private readonly List<Socket> m_oClients = new List<Socket>();
        private byte[] m_abJobId = Encoding.ASCII.GetBytes("00");
        private byte[] m_abJobName = Encoding.ASCII.GetBytes(new string(' ', 16));

        /// <summary>
        /// Listens on each port given (0: a free one, see Ports).
        /// </summary>
        public Printer(bool bStatus4, string sCaptureFile, params int[] anPorts)
        {
            m_bStatus4 = bStatus4;
            m_sCaptureFile = sCaptureFile;
            System.IO.File.WriteAllBytes(sCaptureFile, new byte[0]);
            foreach (int nPort in anPorts)
            {
                var oListener = new TcpListener(IPAddress.Loopback, nPort);
                oListener.Start();
                m_oListeners.Add(oListener);
                new Thread(() => Accept(oListener)) { IsBackground = true }.Start();
            }
        }

        public int[] Ports
        {
            get { return m_oListeners.Select(o => ((IPEndPoint)o.LocalEndpoint).Port).ToArray(); }
        }

        public void Stop()
        {
            m_oListeners.ForEach(o => o.Stop());
            lock (m_oClients)
            {
                m_oClients.ForEach(o => o.Close());
            }
        }

        private void Accept(TcpListener oListener)
        {
            try
            {
                while (true)
                {
                    Socket oClient = oListener.AcceptSocket();
                    lock (m_oClients)
                    {
                        m_oClients.Add(oClient);
                    }
                    new Thread(() => Serve(oClient)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // stopped
            }
        }

        /// <summary>
        /// Reads the connection as one byte stream until the client closes it.
        /// </summary>
        private void Serve(Socket oClient)
        {
            var oJob = new List<byte>();
            bool bInJob = false;
            var oAnswers = new List<byte>();
            var abBuffer = new byte[8192];
            try
            {
                int nRead;
                while ((nRead = oClient.Receive(abBuffer)) > 0)
                {
                    lock (m_oClients)
                    {
                        using (var oFile = new FileStream(m_sCaptureFile, FileMode.Append))
                        {
                            oFile.Write(abBuffer, 0, nRead);
                        }
                    }
                    for (int i = 0; i < nRead; i++)
                    {
                        byte nByte = abBuffer[i];
                        if (bInJob)
                        {
                            oJob.Add(nByte);
                            int n = oJob.Count;
                            if (nByte == ETX && n >= 3 && oJob[n - 3] == ESC && oJob[n - 2] == 'Z')
                            {
                                bInJob = false;
                                bool bValid = n >= 5 && oJob[0] == ESC && oJob[1] == 'A';
                                if (bValid)
                                {
                                    ReadJob(oJob.ToArray());
                                }
                                oAnswers.Add(bValid ? ACK : NAK);
                                bool bIsFront = bValid && n >= 6 && oJob[2] == ESC && oJob[3] == 'D' && oJob[4] == 'P' && oJob[5] == '1';
                                if (!m_bStatus4 && !bIsFront)
                                {
                                    oClient.Send(oAnswers.ToArray());
                                }
                                if (!bIsFront)
                                {
                                    oAnswers.Clear();
                                }
                            }
                        }
                        else if (nByte == STX)
                        {
                            bInJob = true;
                            oJob.Clear();
                        }
                        else if (nByte == ENQ)
                        {
                            oClient.Send(Status());
                        }
                        else if (nByte == CAN && !m_bStatus4)
                        {
                            oClient.Send(new[] { ACK });
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            oClient.Close();
        }

        /// <summary>
        /// Takes the job id (ESC ID nn) and job name (ESC WK, up to the next ESC, 16 bytes) of a job.
        /// </summary>
        private void ReadJob(byte[] abJob)
        {
            for (int i = 0; i + 2 < abJob.Length; i++)
            {
                if (abJob[i] != ESC)
                {
                    continue;
                }
                if (abJob[i + 1] == 'I' && abJob[i + 2] == 'D' && i + 4 < abJob.Length)
                {
                    m_abJobId = new[] { abJob[i + 3], abJob[i + 4] };
                }
                if (abJob[i + 1] == 'W' && abJob[i + 2] == 'K')
                {
                    byte[] abName = abJob.Skip(i + 3).TakeWhile(b => b != ESC).Take(16).ToArray();
                    m_abJobName = abName.Concat(Enumerable.Repeat((byte)' ', 16 - abName.Length)).ToArray();
                }
            }
        }

        private byte[] Status()
        {
            var oStatus = new List<byte> { STX };
            oStatus.AddRange(m_abJobId);
            oStatus.AddRange(Encoding.ASCII.GetBytes("A000000"));
            if (m_bStatus4)
            {
                oStatus.AddRange(m_abJobName);
            }
            oStatus.Add(ETX);
            return oStatus.ToArray();
        }

        private static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: PrinterStandIn.exe <port> status3|status4 <capture file> [<port2>]");
                return 1;
            }
            var anPorts = new[] { args[0] }.Concat(args.Skip(3)).Select(int.Parse).ToArray();
            var oPrinter = new Printer(args[1] == "status4", args[2], anPorts);
            Console.WriteLine("printer stand-in on 127.0.0.1:{0}, {1}, capture {2}", string.Join(",", oPrinter.Ports), args[1], args[2]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
