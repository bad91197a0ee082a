/*
 * Provides a LAN port. It connects one TCP socket for data and, when a second port is given, a
 * separate socket for status. CommunicationStream then runs its protocol over whichever socket
 * m_oSocket names. GetStatus switches m_oSocket to the status socket for the base call only, so
 * SendData, RecvData and GetInputCount need no port argument.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// Class:	CommunicationTcpIp
    /// </summary>
    /// <remarks>
    /// LAN port: data goes to port1; with a second port (Status4 only) the status is asked and
    /// read on port2.
    /// </remarks>
    internal class CommunicationTcpIp : CommunicationStream
    {
        /// <summary>
        /// Port of the printer's LAN interface when the Setting names none.
        /// </summary>
        private const int DEFAULT_PORT = 1024;

        private string m_sIpAddress;
        private int m_nPort1;
        private int m_nPort2;
        private Socket m_oDataSocket;
        private Socket m_oStatusSocket;
        /// <summary>
        /// The socket SendData and RecvData use: the data socket, the status socket during GetStatus.
        /// </summary>
        private Socket m_oSocket;

        /// <summary>
        /// Uses port 1024 and no status port; -1 marks the second port as absent.
        /// </summary>
        public CommunicationTcpIp(string sIpAddress)
            : this(sIpAddress, DEFAULT_PORT, -1)
        {
        }

        public CommunicationTcpIp(string sIpAddress, int nPort1)
            : this(sIpAddress, nPort1, -1)
        {
        }

        public CommunicationTcpIp(string sIpAddress, int nPort1, int nPort2)
        {
            m_sIpAddress = sIpAddress;
            m_nPort1 = nPort1;
            m_nPort2 = nPort2;
        }

        /// <summary>
        /// 開く
        /// </summary>
        public override void Open()
        {
            try
            {
                m_oDataSocket = Connect(m_nPort1);
                // With no second port, status uses the data socket itself, so both fields hold the
                // same object.
                m_oStatusSocket = m_nPort2 == -1 ? m_oDataSocket : Connect(m_nPort2);
                m_oSocket = m_oDataSocket;
            }
            catch (Exception ex)
            {
                // Closes any socket already connected, for example the data socket when the status
                // port refuses.
                Close();
                throw new CommunicationException(ex.Message, -1);
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public override bool Close()
        {
            bool ret = true;
            foreach (Socket oSocket in new[] { m_oDataSocket, m_oStatusSocket })
            {
                try
                {
                    if (oSocket != null)
                    {
                        oSocket.Close();
                    }
                }
                catch (Exception)
                {
                    ret = false;
                }
            }
            // With all three cleared, a later send, receive or count fails inside its try and
            // returns its error value.
            m_oDataSocket = m_oStatusSocket = m_oSocket = null;
            return ret;
        }

        public override int GetStatus(out byte[] status)
        {
            m_oSocket = m_oStatusSocket;
            try
            {
                return base.GetStatus(out status);
            }
            finally
            {
                // Restored in finally so data traffic returns to the data socket even if the
                // status read throws.
                m_oSocket = m_oDataSocket;
            }
        }

        /// <summary>
        /// Number of bytes waiting, without reading them; 0 on any error.
        /// </summary>
        public override int GetInputCount()
        {
            try
            {
                return m_oSocket.Available;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        protected override int SendData(byte[] sendData)
        {
            try
            {
                m_oSocket.Send(sendData);
                return 0;
            }
            catch (SocketException ex)
            {
                // A send timeout reported by the socket returns -20; any other failure returns -2.
                return ex.SocketErrorCode == SocketError.TimedOut ? -20 : -2;
            }
            catch (Exception)
            {
                return -2;
            }
        }

        protected override int RecvData(int nLength, long nTimeOut, out byte[] recvData)
        {
            recvData = new byte[0];
            try
            {
                // Poll takes microseconds, so a TimeOut of 500 ms waits 500000 µs, and 0 only
                // checks. Poll also reports readable when the peer has closed; Receive then gives
                // 0 bytes, which the stream treats as -18.
                if (!m_oSocket.Poll((int)(nTimeOut * 1000), SelectMode.SelectRead))
                {
                    return -4;
                }
                byte[] abBuffer = new byte[nLength];
                Array.Resize(ref abBuffer, m_oSocket.Receive(abBuffer));
                recvData = abBuffer;
                return 0;
            }
            catch (Exception)
            {
                return -3;
            }
        }

        private Socket Connect(int nPort)
        {
            // Accepts IPv4 only, and IPAddress.Parse takes a literal address, not a host name.
            Socket oSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                oSocket.Connect(IPAddress.Parse(m_sIpAddress), nPort);
            }
            catch
            {
                // The unconnected socket is released before the exception goes back to Open.
                oSocket.Close();
                throw;
            }
            return oSocket;
        }
    }
}
