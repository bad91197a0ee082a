using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;

namespace TELRIVIA.MLV5.Common
{
    /// <summary>
    /// Reads and writes the record lines of a print file held in a memory-mapped file: each
    /// record is one line of comma-separated, quoted fields in UTF-8, ended by a line feed. A new
    /// map is filled with zeros, so the data ends at the first zero byte.
    /// </summary>
    public class MemoryMappedStreamController
    {
        private static readonly Encoding m_oEncoding = new UTF8Encoding(false);

        /// <summary>
        /// Whether no record follows the stream's position.
        /// </summary>
        public static bool EndOfData(MemoryMappedViewStream oStream)
        {
            if (oStream.Position >= oStream.Length)
            {
                return true;
            }
            int nByte = oStream.ReadByte();
            oStream.Seek(-1, SeekOrigin.Current);
            return nByte <= 0;
        }

        /// <summary>
        /// Reads the next record. A quoted field may hold a line feed, so lines are joined until
        /// the record parses.
        /// </summary>
        public static string[] ReadFields(MemoryMappedViewStream oStream)
        {
            var oRecord = new List<byte>();
            string[] asFields;
            while (true)
            {
                int nByte;
                while ((nByte = oStream.Position < oStream.Length ? oStream.ReadByte() : -1) > 0 && nByte != '\n')
                {
                    oRecord.Add((byte)nByte);
                }
                if (nByte == 0)
                {
                    oStream.Seek(-1, SeekOrigin.Current);
                }
                if (LibString.AnalyzeDelimitedText(m_oEncoding.GetString(oRecord.ToArray()), ',', '"', true, false, out asFields) || nByte != '\n')
                {
                    return asFields;
                }
                oRecord.Add((byte)'\n');
            }
        }

        /// <summary>
        /// Writes one record line. When the line does not fit, the data is copied into a new map
        /// twice as large (or more), which replaces the file and the stream; the old ones are
        /// disposed.
        /// </summary>
        public static void WriteLine(ref MemoryMappedFile oFile, ref MemoryMappedViewStream oStream, string sLine)
        {
            byte[] abLine = m_oEncoding.GetBytes(sLine + "\n");
            // One zero byte must stay after the data to end it.
            if (oStream.Position + abLine.Length + 1 > oStream.Length)
            {
                long nPosition = oStream.Position;
                MemoryMappedFile oNewFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), Math.Max(oStream.Length * 2, nPosition + abLine.Length + 1));
                MemoryMappedViewStream oNewStream = oNewFile.CreateViewStream();
                oStream.Position = 0;
                byte[] abData = new byte[nPosition];
                oStream.Read(abData, 0, abData.Length);
                oNewStream.Write(abData, 0, abData.Length);
                oStream.Dispose();
                oFile.Dispose();
                oFile = oNewFile;
                oStream = oNewStream;
            }
            oStream.Write(abLine, 0, abLine.Length);
        }
    }
}
