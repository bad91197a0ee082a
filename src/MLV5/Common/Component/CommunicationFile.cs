using System;
using System.IO;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// Class:	CommunicationFile
    /// </summary>
    /// <remarks>
    /// FILE port: every block sent while the port is open is written to the file, which Open
    /// empties (Overwrite) or adds to (Append). A file gives no ACK, status or input.
    /// </remarks>
    internal class CommunicationFile : Communication
    {
        public enum WritingModes
        {
            Overwrite,
            Append
        }

        private string m_sFileName;
        private WritingModes m_eWritingMode;
        private FileStream m_oFileStream;

        public CommunicationFile(string sFileName, CommunicationFile.WritingModes eWritingMode)
        {
            m_sFileName = sFileName;
            m_eWritingMode = eWritingMode;
        }

        /// <summary>
        /// 開く
        /// </summary>
        public override void Open()
        {
            try
            {
                m_oFileStream = new FileStream(m_sFileName, m_eWritingMode == WritingModes.Overwrite ? FileMode.Create : FileMode.Append, FileAccess.Write, FileShare.Read);
            }
            catch (Exception ex)
            {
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
                if (m_oFileStream != null)
                {
                    m_oFileStream.Close();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                m_oFileStream = null;
            }
        }

        /// <summary>
        /// Writes the block; OutputAckCheck and ackCount do not apply to a file.
        /// </summary>
        public override int Output(byte[] byteArray, int ackCount)
        {
            try
            {
                m_oFileStream.Write(byteArray, 0, byteArray.Length);
                m_oFileStream.Flush();
                return 0;
            }
            catch (Exception)
            {
                return -2;
            }
        }

        public override int StatusCheckOutput(byte[] byteArray, out byte[] status, int ackCount)
        {
            return GetStatus(out status);
        }

        public override int GetStatus(out byte[] status)
        {
            status = new byte[1];
            return -99;
        }

        public override byte[] GetInputData(int length)
        {
            return new byte[0];
        }

        public override int GetInputCount()
        {
            return 0;
        }
    }
}
