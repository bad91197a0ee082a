/*
 * Exercises FileAccessComponent by writing a Shift-JIS text file to a unique temp path, opening it
 * as CSV, TSV or PRN, and checking the row cursor after each move. Every test goes through Open,
 * which sets FileDataType and FilePath before OpenFile, because both setters throw once a file is
 * open. At and NoRow check RowPosition, RowData, BOF and EOF together. In every case shown,
 * RowData gives the fields joined by tabs. Dispose closes and deletes the file after each test;
 * when no file is open, CloseFile only returns a code and does not throw.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace TELRIVIA.MLWebComponent.Tests
{
    /// <summary>
    /// J16: reading a data file row by row through the COM class FileAccessComponent.
    /// </summary>
    public class FileAccessTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name gives each test instance its own file, since xUnit creates a new
        /// instance, and so a new path, for every test.
        /// </summary>
        private readonly string m_sPath = Path.Combine(Path.GetTempPath(), "fa" + Guid.NewGuid().ToString("N") + ".txt");
        private readonly FileAccessComponent m_oFile = new FileAccessComponent();

        public void Dispose()
        {
            // When no file is open, CloseFile returns a nonzero code (1005 in
            // FileErrorsGiveTheirCodes) and does not throw, so Dispose runs the same way after any
            // test.
            m_oFile.CloseFile();
            System.IO.File.Delete(m_sPath);
        }

        private void Open(string sText, FileDataType eType = FileDataType.Csv)
        {
            // Shift-JIS is used so the Japanese text in the CSV test must come back unchanged;
            // OpenFile returns 0 on success.
            System.IO.File.WriteAllText(m_sPath, sText, Encoding.GetEncoding("shift_jis"));
            m_oFile.FileDataType = eType;
            m_oFile.FilePath = m_sPath;
            Assert.Equal(0, m_oFile.OpenFile());
        }

        /// <summary>
        /// Asserts the cursor is on a real row: the position and text match, and neither BOF nor
        /// EOF is set.
        /// </summary>
        private void At(int nRow, string sRowData)
        {
            Assert.Equal(nRow, m_oFile.RowPosition);
            Assert.Equal(sRowData, m_oFile.RowData);
            Assert.False(m_oFile.BOF);
            Assert.False(m_oFile.EOF);
        }

        /// <summary>
        /// Asserts the cursor is on no row: the position is -1 and the text is empty, with the
        /// given end flags; both flags are true with no file open or an empty file.
        /// </summary>
        private void NoRow(bool bBOF, bool bEOF)
        {
            Assert.Equal(-1, m_oFile.RowPosition);
            Assert.Equal("", m_oFile.RowData);
            Assert.Equal(bBOF, m_oFile.BOF);
            Assert.Equal(bEOF, m_oFile.EOF);
        }

        /// <summary>
        /// Builds nCount CSV rows, each ending in CRLF; row i reads back as r, i, a tab, v, i, so
        /// Rows(2) gives r0,v0 and r1,v1.
        /// </summary>
        private static string Rows(int nCount)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < nCount; i++)
            {
                sb.AppendFormat("r{0},v{0}\r\n", i);
            }
            return sb.ToString();
        }

        [Fact]
        public void J16_ReadsCsvRowByRow()
        {
            // A quoted comma and a quoted CRLF stay inside one field, and a doubled quote inside
            // quotes becomes one quote, so the three records parse to these tab-joined rows.
            const string sRow0 = "1\ta,b\tx";
            const string sRow1 = "2\tline1\r\nline2\ty";
            const string sRow2 = "3\t日本語\tsay \"hi\"";
            Open("1,\"a,b\",x\r\n2,\"line1\r\nline2\",y\r\n3,日本語,\"say \"\"hi\"\"\"\r\n");
            // RecordCount counts records, not lines: the quoted line break makes four physical
            // lines but only three records.
            Assert.Equal(3, m_oFile.RecordCount);
            At(0, sRow0);
            Assert.Equal(0, m_oFile.MoveNext());
            At(1, sRow1);
            Assert.Equal(0, m_oFile.MoveNext());
            At(2, sRow2);
            // Stepping past the last row leaves the cursor on no row with EOF set; MovePrevious
            // from there returns to the last row.
            Assert.Equal(0, m_oFile.MoveNext());
            NoRow(false, true);
            Assert.Equal(0, m_oFile.MovePrevious());
            At(2, sRow2);
            Assert.Equal(0, m_oFile.MoveFirst());
            At(0, sRow0);
            Assert.Equal(0, m_oFile.MoveLast());
            At(2, sRow2);
            Assert.Equal(0, m_oFile.Move(-2));
            At(0, sRow0);
            Assert.Equal(0, m_oFile.Move(1));
            At(1, sRow1);
            m_oFile.RowPosition = 2;
            At(2, sRow2);
            // MovePrevious from row 0 goes before the first row (BOF), and MoveNext from there
            // returns to row 0.
            m_oFile.RowPosition = 0;
            Assert.Equal(0, m_oFile.MovePrevious());
            NoRow(true, false);
            Assert.Equal(0, m_oFile.MoveNext());
            At(0, sRow0);

            // After CloseFile the record count is 0 and both flags are set; RemoveFile then
            // deletes the file from disk.
            Assert.Equal(0, m_oFile.CloseFile());
            Assert.Equal(0, m_oFile.RecordCount);
            NoRow(true, true);
            Assert.Equal(0, m_oFile.RemoveFile());
            Assert.False(System.IO.File.Exists(m_sPath));
        }

        /// <summary>
        /// TSV splits only on tabs, so commas and spaces stay in a field; PRN splits on spaces. In
        /// both, quotes group a field and are dropped.
        /// </summary>
        [Theory]
        [InlineData(FileDataType.Tsv, "a,b c\t\"d\te\"\r\nf\tg\r\n", "a,b c\td\te", "f\tg")]
        [InlineData(FileDataType.Prn, "a,b \"c d\" e\r\nf g\r\n", "a,b\tc d\te", "f\tg")]
        public void J16_ReadsTsvAndPrn(FileDataType eType, string sText, string sRow0, string sRow1)
        {
            Open(sText, eType);
            Assert.Equal(2, m_oFile.RecordCount);
            At(0, sRow0);
            Assert.Equal(0, m_oFile.MoveNext());
            At(1, sRow1);
        }

        [Fact]
        public void MovesPastTheEndsGiveNoRow()
        {
            Open(Rows(3));
            // Past the last row: no row, EOF (the read used to keep the last row it found).
            Assert.Equal(0, m_oFile.Move(5));
            NoRow(false, true);
            // Once past the end, each forward move returns 1012, while Move(-1) comes back to the
            // last row.
            Assert.Equal(1012, m_oFile.MoveNext());
            Assert.Equal(1012, m_oFile.Move(1));
            Assert.Equal(0, m_oFile.Move(-1));
            At(2, "r2\tv2");
            Assert.Equal(0, m_oFile.MoveFirst());
            // A RowPosition past the last row throws instead of returning a code, and the cursor
            // stays on row 0.
            Assert.Throws<ArgumentOutOfRangeException>(() => m_oFile.RowPosition = 3);
            At(0, "r0\tv0");
            // Before the first row: BOF, then ReachedToBOF.
            Assert.Equal(0, m_oFile.Move(-1));
            NoRow(true, false);
            Assert.Equal(1011, m_oFile.MovePrevious());
            Assert.Equal(1011, m_oFile.Move(-1));
            Assert.Throws<ArgumentOutOfRangeException>(() => m_oFile.RowPosition = 1);
            // From before the first row (moved or stepped to), a move reads from the file's start.
            m_oFile.CacheSize = 1;
            // With a one-row cache, BOF counts as position -1, so Move(3) lands on row 2 (-1 + 3).
            Assert.Equal(0, m_oFile.Move(3));
            At(2, "r2\tv2");
            Assert.Equal(0, m_oFile.MoveFirst());
            // MovePrevious from row 0 steps to BOF, and Move(2) from there gives row 1 (-1 + 2).
            Assert.Equal(0, m_oFile.MovePrevious());
            Assert.Equal(0, m_oFile.Move(2));
            At(1, "r1\tv1");
        }

        [Fact]
        public void FileErrorsGiveTheirCodes()
        {
            // No file exists at the path yet, so OpenFile returns 1002, and the calls that need an
            // open file each return their own code.
            m_oFile.FilePath = m_sPath;
            Assert.Equal(1002, m_oFile.OpenFile());
            Assert.Equal(1005, m_oFile.MoveNext());
            Assert.Equal(1005, m_oFile.CloseFile());
            Assert.Equal(1007, m_oFile.RemoveFile());

            // An empty file opens successfully but has no rows, so both BOF and EOF are set and
            // MoveNext returns 1010.
            Open("");
            NoRow(true, true);
            Assert.Equal(1010, m_oFile.MoveNext());
            // While a file is open, a second OpenFile and RemoveFile both return 1001, and
            // changing the path or the type throws.
            Assert.Equal(1001, m_oFile.OpenFile());
            Assert.Equal(1001, m_oFile.RemoveFile());
            Assert.Throws<InvalidOperationException>(() => m_oFile.FilePath = m_sPath + ".2");
            Assert.Throws<InvalidOperationException>(() => m_oFile.FileDataType = FileDataType.Prn);
        }

        [Theory]
        [InlineData(1)]
        [InlineData(3)]
        [InlineData(65536)]
        public void CacheSizeKeepsRowsRight(int nCacheSize)
        {
            // Sizes 1 and 3 are below the eight rows and 65536 is the largest accepted size, so
            // the same jumps are checked with small and large caches.
            m_oFile.CacheSize = nCacheSize;
            Open(Rows(8));
            // The order is mixed, forward and backward, so each row is reached from a different
            // earlier position.
            foreach (int nRow in new[] { 5, 1, 4, 0, 7, 3, 2, 6 })
            {
                m_oFile.RowPosition = nRow;
                At(nRow, "r" + nRow + "\tv" + nRow);
            }
            // CacheSize can change while the file is open, and relative moves count from the
            // current row: 6 - 4 = 2, MoveLast gives 7, 7 - 6 = 1, and 1 + 5 = 6.
            m_oFile.CacheSize = 2;
            Assert.Equal(0, m_oFile.Move(-4));
            At(2, "r2\tv2");
            Assert.Equal(0, m_oFile.MoveLast());
            At(7, "r7\tv7");
            Assert.Equal(0, m_oFile.Move(-6));
            At(1, "r1\tv1");
            Assert.Equal(0, m_oFile.Move(5));
            At(6, "r6\tv6");
            Assert.Equal(8, m_oFile.RecordCount);
            // The accepted range is 1 to 65536; both 0 and 65537 throw.
            Assert.Throws<ArgumentOutOfRangeException>(() => m_oFile.CacheSize = 0);
            Assert.Throws<ArgumentOutOfRangeException>(() => m_oFile.CacheSize = 65537);
        }
    }
}
