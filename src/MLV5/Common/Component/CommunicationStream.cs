using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// Printer protocol of the ports that carry a byte stream (TCP/IP, serial), as the Bluetooth
    /// port does it: the input is cleared before each send, ENQ asks for the status, which comes
    /// back as STX + payload + ETX, and each acknowledged block is answered by ACK or NAK.
    /// Codes: -2 send error, -20 send timeout, -3 receive error, -4 receive timeout, -5 NAK,
    /// -17 unexpected reply, -18 connection closed.
    /// </summary>
    internal abstract class CommunicationStream : Communication
    {
        #region 送受信

        /// <summary>
        /// Sends the bytes. Returns 0, -20 on a send timeout or -2 on another error.
        /// </summary>
        protected abstract int SendData(byte[] sendData);

        /// <summary>
        /// Waits up to nTimeOut ms (0: no wait) for input, then reads at most nLength of the bytes
        /// waiting. Returns 0 (no bytes when the other side closed), -4 on a timeout or -3 on an
        /// error.
        /// </summary>
        protected abstract int RecvData(int nLength, long nTimeOut, out byte[] recvData);

        #endregion

        public override int Output(byte[] byteArray, int ackCount)
        {
            ReceiveBufferClear();
            int nRet = SendData(byteArray);
            if (nRet != 0)
            {
                return nRet;
            }

            // 送信ベリファイON: one ACK for each acknowledged block
            if (OutputAckCheck && 0 < ackCount)
            {
                for (int i = 0; i < ackCount; i++)
                {
                    // 判定できる応答を受信するまで繰り返す
                    do
                    {
                        nRet = StatusOfOutput();
                    } while (nRet == -17);

                    if (nRet != 0)
                    {
                        return nRet;
                    }
                }
            }
            return nRet;
        }

        public override int StatusCheckOutput(byte[] byteArray, out byte[] status, int ackCount)
        {
            int nRet = GetStatus(out status);
            if (nRet != 0)
            {
                return nRet;
            }

            // Check not sendable status code
            nRet = CheckStatus(status[2]);
            if (nRet != 0)
            {
                return nRet;
            }

            ReceiveBufferClear();
            nRet = SendData(byteArray);
            if (nRet == 0 && OutputAckCheck)
            {
                nRet = StatusOfOutput();
            }
            return nRet;
        }

        public override int GetStatus(out byte[] status)
        {
            status = new byte[1];
            ReceiveBufferClear();
            int nRet = SendData(new byte[] { (byte)CommonDefinition.CHARACTER_CODE.ENQ });
            if (nRet != 0)
            {
                return nRet;
            }

            // 返却ステータスを受信する
            return StatusOfGetStatus(out status);
        }

        /// <summary>
        /// Takes what is waiting without waiting: at most length bytes, all of it when length is 0.
        /// </summary>
        public override byte[] GetInputData(int length)
        {
            int nCount = GetInputCount();
            if (nCount < 1)
            {
                return new byte[0];
            }

            byte[] retData;
            if (RecvData(length == 0 ? nCount : Math.Min(length, nCount), 0, out retData) != 0)
            {
                retData = new byte[0];
            }
            return retData;
        }

        /// <summary>
        /// Reads the reply to one block: ACK gives 0, NAK -5, another byte -17.
        /// </summary>
        private int StatusOfOutput()
        {
            byte[] status;
            int nRet = RecvData(1, TimeOut, out status);
            if (nRet != 0)
            {
                return nRet;
            }
            if (status.Length == 0)
            {
                return -18;
            }
            if (status[0] == (byte)CommonDefinition.CHARACTER_CODE.ACK)
            {
                return 0;
            }
            if (status[0] == (byte)CommonDefinition.CHARACTER_CODE.NAK)
            {
                return -5;
            }
            return -17;
        }

        /// <summary>
        /// Reads the status frame: bytes before STX are dropped, the payload ends at ETX and must
        /// be 25 bytes in Status4, 9 bytes otherwise (-3). TimeOut is the wait for each piece.
        /// </summary>
        private int StatusOfGetStatus(out byte[] status)
        {
            status = new byte[Protocol == Protocols.Status4 ? 25 : 9];
            bool isStx = false;
            List<byte> oPayload = new List<byte>();

            while (true)
            {
                byte[] recvDataByte;
                int nRet = RecvData(Math.Max(GetInputCount(), 1), TimeOut, out recvDataByte);
                if (nRet != 0)
                {
                    return nRet;
                }
                if (recvDataByte.Length == 0)
                {
                    return -18;
                }

                foreach (byte nByte in recvDataByte)
                {
                    if (!isStx)
                    {
                        isStx = nByte == (byte)CommonDefinition.CHARACTER_CODE.STX;
                    }
                    else if (nByte == (byte)CommonDefinition.CHARACTER_CODE.ETX)
                    {
                        if (oPayload.Count != status.Length)
                        {
                            return -3;
                        }
                        oPayload.CopyTo(status);
                        return 0;
                    }
                    else
                    {
                        oPayload.Add(nByte);
                    }
                }
            }
        }

        /// <summary>
        /// 受信バッファのクリア: drops what is waiting, so a late reply is not taken for the next one.
        /// </summary>
        private void ReceiveBufferClear()
        {
            byte[] recvData;
            int nCount;
            while ((nCount = GetInputCount()) > 0 && RecvData(nCount, 0, out recvData) == 0 && recvData.Length > 0)
            {
            }
        }
    }
}
