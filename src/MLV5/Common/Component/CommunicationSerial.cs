/*
 * Provides a COM port for the printer. SerialPort carries the bytes, and CommunicationStream runs
 * its ENQ/STX/ETX and ACK/NAK handling on top through SendData, RecvData and GetInputCount.
 * Failures come back as the stream's numeric codes, except in Open, which throws.
 */
using System;
using System.IO.Ports;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// Class:	CommunicationSerial
    /// </summary>
    /// <remarks>
    /// COM port ("COMn") with the printer protocol of CommunicationStream.
    /// </remarks>
    internal class CommunicationSerial : CommunicationStream
    {
        private SerialPort m_oSerialPort;

        public CommunicationSerial(String sPortName, Int32 nBaudRate, Parity eParity, Int32 nDataBits, StopBits eStopBits)
        {
            // The port is only configured here; nothing is opened until Open is called.
            m_oSerialPort = new SerialPort(sPortName, nBaudRate, eParity, nDataBits, eStopBits);
        }

        /// <summary>
        /// 開く
        /// </summary>
        public override void Open()
        {
            try
            {
                m_oSerialPort.Open();
            }
            catch (Exception ex)
            {
                // Code -1 is COMMUNICATION_RESULT_HANDLELESS, meaning the port is not open; the
                // SerialPort message is kept.
                throw new CommunicationException(ex.Message, -1);
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public override bool Close()
        {
            try
            {
                m_oSerialPort.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Number of bytes waiting, without reading them; 0 on any error.
        /// </summary>
        public override int GetInputCount()
        {
            try
            {
                return m_oSerialPort.BytesToRead;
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
                m_oSerialPort.Write(sendData, 0, sendData.Length);
                return 0;
            }
            catch (TimeoutException)
            {
                return -20;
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
                // The wait for this call becomes the port's read timeout, in milliseconds.
                m_oSerialPort.ReadTimeout = (int)nTimeOut;
                byte[] abBuffer = new byte[nLength];
                // Read returns how many bytes it got, which may be fewer than asked for. The
                // buffer is cut to that count, so asking for 9 with 4 waiting gives 4 bytes.
                Array.Resize(ref abBuffer, m_oSerialPort.Read(abBuffer, 0, nLength));
                recvData = abBuffer;
                return 0;
            }
            catch (TimeoutException)
            {
                // A timeout returns -4, which StatusOfOutput and StatusOfGetStatus pass back
                // unchanged.
                return -4;
            }
            catch (Exception)
            {
                return -3;
            }
        }
    }
}
