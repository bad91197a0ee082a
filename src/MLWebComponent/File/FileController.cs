/*
 * Gives lock-guarded, row-by-row read access to a delimited text file decoded as Shift JIS,
 * through a cursor that moves by row index and exposes each row as its fields joined by tabs.
 * Every public member enters the same monitor and switches the thread culture for the call,
 * restoring it only if it was changed; because Monitor is reentrant, members can call one another,
 * as OpenFile does with MoveFirst. A caller sets FilePath and FileDataType while closed, opens the
 * file, navigates with the Move methods or RowPosition, and closes it; deletion is allowed only
 * after the file was opened and closed under the current path. Each navigation resolves the target
 * row first from a sorted cache of row text and next-row stream offsets, and otherwise by seeking
 * to the nearest known row boundary and reading forward. Row position -1 together with the BOF and
 * EOF flags describes the before-first, after-last, empty-file and closed states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Threading;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5;

namespace TELRIVIA.MLWebComponent.File
{
    /// <summary>
    /// ファイルを開いて、取り扱うを行うクラスを提供します。
    /// </summary>
    internal class FileController
    {
        #region Record Counts

        /// <summary>
        /// Sentinel record count used both before the file is opened and for a file with no rows;
        /// RecordCount treats this value as not yet counted, so an empty file is scanned again on
        /// each read of RecordCount.
        /// </summary>
        private class RecordCounts
        {
            public static int EmptyFileOrNotOpen { get { return 0; } }
        }

        #endregion

        #region Row Positions

        /// <summary>
        /// Sentinel row index meaning there is no current row: the file is closed, the cursor is
        /// before the first or after the last row, or the file is empty; BOF and EOF tell these
        /// cases apart.
        /// </summary>
        private class RowPositions
        {
            public static int EmptyFileOrNotOpen { get { return -1; } }
        }

        #endregion

        #region Delimiter type

        /// <summary>
        /// Field delimiters chosen by SetFileStreamFormat from FileDataType: Comma for Csv, Space
        /// for Prn, Tab for any other accepted value.
        /// </summary>
        private struct DelimiterType
        {
            /// <summary>
            /// CSV形式
            /// </summary>
            public const char Comma = ',';

            /// <summary>
            /// Space形式
            /// </summary>
            public const char Space = ' ';

            /// <summary>
            /// Tab形式
            /// </summary>
            public const char Tab = '\t';
        }

        #endregion

        #region Cache

        /// <summary>
        /// Inclusive bounds enforced by the CacheSize setter.
        /// </summary>
        private struct Cache
        {
            public const int Min = 1;
            public const int Max = 65536;
        }

        /// <summary>
        /// One cache entry: a row's tab-joined text and the stream position right after that row,
        /// which lets GetSpecificRowFromFile seek straight to the following row instead of reading
        /// from the file beginning.
        /// </summary>
        private class TextRowData
        {
            private string m_sRowData;
            private long m_nNextRowOffset;

            #region コンストラクタ

            public TextRowData(string sRowData, long nNextRowOffset)
            {
                m_sRowData = sRowData;
                m_nNextRowOffset = nNextRowOffset;
            }

            #endregion

            #region プロパティ

            public string RowData
            {
                get { return m_sRowData; }
            }

            public long NextRowOffset
            {
                get { return m_nNextRowOffset; }
            }

            #endregion
        }

        #endregion

        #region File

        /// <summary>
        /// Result codes returned by the public methods instead of exceptions; OK is 0,
        /// UnexpectedError is -1 and reports exceptions caught inside the navigation methods, and
        /// each positive code names one refused or failed case.
        /// </summary>
        internal enum EnumFileResult
        {
            UnexpectedError = -1,
            OK = 0,
            AlreadyOpenedFile = 1001,
            NotExistFile = 1002,
            FailedOpenFile = 1003,
            OutOfFileMaxSize = 1004,
            NotOpenedFile = 1005,
            FailedCloseFile = 1006,
            NotPreviouseOpenedFile = 1007,
            NotAllowDeleteFile = 1008,
            FailedDeleteFile = 1009,
            NotExistRecord = 1010,
            ReachedToBOF = 1011,
            ReachedToEOF = 1012,
        }

        /// <summary>
        /// Name handed to Encoding.GetEncoding when the stream is opened, so the file's bytes are
        /// decoded as Shift JIS.
        /// </summary>
        private const string EncodingName = "shift_jis";

        /// <summary>
        /// This nested struct named File hides System.IO.File inside the class, which is why the
        /// file-system calls below spell out System.IO.File in full.
        /// </summary>
        private struct File
        {
            /// <summary>
            /// Upper limit in bytes compared with FileInfo.Length by OpenFileStream; a file of
            /// exactly this size still opens.
            /// </summary>
            public const long MaxSize = 2000000000L;
        }

        #endregion

        /// <summary>
        /// The setter stores values through ConvertNullString, so this field holds a string rather
        /// than null; it is empty until a path is set.
        /// </summary>
        private string m_sFilePath = string.Empty;
        private FileDataType m_eFileDataType = FileDataType.Csv;
        /// <summary>
        /// Starts at Cache.Min, so only one row is cached until CacheSize is raised.
        /// </summary>
        private int m_nCacheSize = Cache.Min;
        /// <summary>
        /// Count kept by RecordCount and reset by CloseFile; because 0 means both empty and not yet
        /// counted, only a positive value is reused without rescanning.
        /// </summary>
        private int m_nRecordCount = RecordCounts.EmptyFileOrNotOpen;
        /// <summary>
        /// Zero-based index of the current row, or -1 when there is none; GetSpecificRowFromFile
        /// compares targets with it to decide whether it can continue reading from m_nNextOffset.
        /// </summary>
        private int m_nRowPosition = RowPositions.EmptyFileOrNotOpen;
        /// <summary>
        /// Stream position just after the current row. It is set to 0 when the cursor goes before
        /// the first row, so a forward read starts at the file beginning, and to -1 after the last
        /// row, which GetSpecificRowFromFile replaces by 0.
        /// </summary>
        private long m_nNextOffset = 0;
        private string m_sCurrentRowData = string.Empty;
        /// <summary>
        /// Both flags start true; with the stream open, both true means the file has no rows, and
        /// Move, MoveNext, MovePrevious and MoveLast answer that state with NotExistRecord.
        /// </summary>
        private bool m_bEOF = true;
        private bool m_bBOF = true;
        private string m_sVersion = string.Empty;
        /// <summary>
        /// Sorted by row index, so First and Last give the lowest and highest cached rows. Entries
        /// are added only while the count is below CacheSize and are removed only by SetCacheSize
        /// or CloseFile, so the cache keeps the earliest rows read rather than the most recent
        /// ones.
        /// </summary>
        private SortedList<int, TextRowData> m_oCacheList = new SortedList<int, TextRowData>();
        /// <summary>
        /// Entered by every public member; Monitor is reentrant on one thread, so members that call
        /// other public members or properties, such as OpenFile calling MoveFirst or GetRecordCount
        /// reading RowPosition, do not block themselves.
        /// </summary>
        private object m_oLock = new object();
        private CultureController m_oCultureController = new CultureController();
        private CustomFileStream m_oFileStream = null;
        /// <summary>
        /// Set once OpenFile succeeds and cleared when FilePath changes or the file is deleted;
        /// RemoveFile refuses to delete while it is false.
        /// </summary>
        private bool m_bIsPreviouseOpenFile = false;

        #region コンストラクタ

        /// <summary>
        /// Builds the Version text from the executing assembly's version while holding the lock and
        /// the switched culture, the same wrapping that every member below uses.
        /// </summary>
        public FileController()
        {
            Monitor.Enter(m_oLock);
            bool bChangedCultureInfo = false;
            try
            {
                // ChangeCurrentThreadCultureToMLCulture reports whether it changed the culture,
                // and the finally block restores the culture only when this call reported a
                // change.
                bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                m_sVersion = "Multi LABELIST File Access Component, Version " + Assembly.GetExecutingAssembly().GetName().Version;
            }
            finally
            {
                if (bChangedCultureInfo)
                {
                    m_oCultureController.RestoreCurrentThreadCulture();
                }
                Monitor.Exit(m_oLock);
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Path of the file to open; it can be read at any time but changed only while no stream is
        /// open.
        /// </summary>
        public string FilePath
        {
            get
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    return ConvertNullString(m_sFilePath);
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
            set
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    // Assigning the same path returns before the open-file check, so it succeeds
                    // even while a file is open and keeps the previous-open flag.
                    if (m_sFilePath == value)
                    {
                        return;
                    }
                    if (m_oFileStream != null)
                    {
                        throw new InvalidOperationException("The value of FilePath property cannot be changed when the file is opened.");
                    }
                    try
                    {
                        // GetFullPath is called only to validate the path; any exception it
                        // throws, including for null, becomes an ArgumentException, and its result
                        // is discarded so the path is stored exactly as given.
                        Path.GetFullPath(value);
                    }
                    catch
                    {
                        throw new ArgumentException("The value of FilePath property is invalid.");
                    }
                    m_sFilePath = ConvertNullString(value);
                    // A new path withdraws permission to delete, so RemoveFile needs a new
                    // OpenFile on this path first.
                    m_bIsPreviouseOpenFile = false;
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
        }

        /// <summary>
        /// Chooses the delimiter that SetFileStreamFormat applies when OpenFile creates the stream;
        /// changing it while open throws, since the open stream's delimiter is set only at opening.
        /// </summary>
        public FileDataType FileDataType
        {
            get
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    return m_eFileDataType;
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
            set
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    if (m_eFileDataType == value)
                    {
                        return;
                    }
                    if (m_oFileStream != null)
                    {
                        throw new InvalidOperationException("The value of FileDataType property cannot be changed when the file is opened.");
                    }
                    // Accepts Csv, Prn and the enum's default value, and throws for anything else;
                    // if the default value differs from both, SetFileStreamFormat maps it to a tab
                    // delimiter.
                    if (value != default(FileDataType)
                        && value != FileDataType.Csv && value != FileDataType.Prn)
                    {
                        throw new ArgumentOutOfRangeException("FileDataType", "The value of FileDataType property is invalid.");
                    }
                    m_eFileDataType = value;
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
        }

        /// <summary>
        /// Maximum number of rows held in the cache; it may be changed while the file is open, and
        /// shrinking it trims the cache around the current row.
        /// </summary>
        public int CacheSize
        {
            get
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    return m_nCacheSize;
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
            set
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    if (m_nCacheSize == value)
                    {
                        return;
                    }
                    // Valid range is 1 to 65536 inclusive, so 0 or 65537 throws; the equality
                    // check above means assigning the current value never throws.
                    if (value < Cache.Min || value > Cache.Max)
                    {
                        throw new ArgumentOutOfRangeException("CacheSize",
                            string.Format("The value of CacheSize property is invalid. This property must be within the range from {0} to {1}.",
                                            Cache.Min, Cache.Max));
                    }
                    SetCacheSize(value);
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
        }

        /// <summary>
        /// Returns 0 while closed. Otherwise the first read scans from the current row to the end
        /// through GetRecordCount and keeps the result, leaving the cursor where it was; for
        /// example, a cursor on row 2 of a 5-row file reads rows 3 and 4, finds no row 5, and
        /// returns 5.
        /// </summary>
        public int RecordCount
        {
            get
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    if (m_oFileStream == null)
                    {
                        return RecordCounts.EmptyFileOrNotOpen;
                    }
                    if (m_nRecordCount == RecordCounts.EmptyFileOrNotOpen)
                    {
                        string sLastRowData;
                        m_nRecordCount = GetRecordCount(out sLastRowData);
                    }
                    return m_nRecordCount;
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
        }

        /// <summary>
        /// Text of the current row with its fields joined by tabs; it is empty while closed or at
        /// BOF or EOF, and a null row text is also returned as empty.
        /// </summary>
        public string RowData
        {
            get
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    if (m_oFileStream == null)
                    {
                        return string.Empty;
                    }
                    if (BOF || EOF)
                    {
                        return string.Empty;
                    }
                    return ConvertNullString(m_sCurrentRowData);
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
        }

        /// <summary>
        /// Zero-based index of the current row, or -1 when closed or at BOF or EOF; setting it
        /// jumps straight to a row, using the cache or a forward read from the nearest known
        /// offset.
        /// </summary>
        public int RowPosition
        {
            get
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    return m_nRowPosition;
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
            set
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    if (m_oFileStream == null)
                    {
                        throw new InvalidOperationException("The value of RowPosition property cannot be changed when the file is not opened.");
                    }
                    // Reading RecordCount can scan the whole file the first time. A value equal to
                    // RecordCount passes this check but then finds no row, so it throws further
                    // down instead.
                    if (value < 0 || value > RecordCount)
                    {
                        throw new ArgumentOutOfRangeException("RowPosition", "The value of RowPosition property is invalid.");
                    }
                    // A jump is allowed only from an existing row; at BOF or EOF, including an
                    // empty file, the caller must first move onto a row with one of the Move
                    // methods.
                    if (BOF || EOF)
                    {
                        throw new ArgumentOutOfRangeException("RowPosition", "The value of RowPosition property is invalid.");
                    }
                    if (m_nRowPosition == value)
                    {
                        return;
                    }
                    string sRowData;
                    long nNextOffset;
                    // A cache hit needs no file access; on a miss GetSpecificRowFromFile reads
                    // forward to the row, and null text means the index lies past the last row.
                    if (!GetCacheData(value, out sRowData, out nNextOffset))
                    {
                        if (GetSpecificRowFromFile(value, out sRowData, out nNextOffset) != EnumFileResult.OK
                            || sRowData == null)
                        {
                            throw new ArgumentOutOfRangeException("RowPosition", "The value of RowPosition property is invalid.");
                        }
                    }
                    // Both flags are cleared because the cursor now rests on a real row.
                    SetCurrentRow(value, sRowData, nNextOffset);
                    m_bBOF = false;
                    m_bEOF = false;
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
        }

        /// <summary>
        /// True before the first row; together with EOF it is also true while closed or when the
        /// file has no rows.
        /// </summary>
        public bool BOF
        {
            get
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    return m_bBOF;
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
        }

        /// <summary>
        /// True after the last row; see BOF for the case where both are true.
        /// </summary>
        public bool EOF
        {
            get
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    return m_bEOF;
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
        }

        public string Version
        {
            get
            {
                Monitor.Enter(m_oLock);
                bool bChangedCultureInfo = false;
                try
                {
                    bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                    return ConvertNullString(m_sVersion);
                }
                finally
                {
                    if (bChangedCultureInfo)
                    {
                        m_oCultureController.RestoreCurrentThreadCulture();
                    }
                    Monitor.Exit(m_oLock);
                }
            }
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// Opens the stream, marks the file as opened for RemoveFile and places the cursor on row
        /// 0; when OpenFileStream does not return OK, its code, such as AlreadyOpenedFile or
        /// NotExistFile, is returned unchanged.
        /// </summary>
        public EnumFileResult OpenFile()
        {
            Monitor.Enter(m_oLock);
            bool bChangedCultureInfo = false;
            try
            {
                bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                EnumFileResult eReturn = EnumFileResult.OK;
                try
                {
                    eReturn = OpenFileStream();
                    if (eReturn != EnumFileResult.OK)
                    {
                        return eReturn;
                    }
                    // Set before MoveFirst runs, so a file that is closed again because of a
                    // MoveFirst error still counts as opened for RemoveFile.
                    m_bIsPreviouseOpenFile = true;
                }
                catch
                {
                    return EnumFileResult.UnexpectedError;
                }
                // Only UnexpectedError from MoveFirst closes the file again. An empty file makes
                // MoveFirst return NotExistRecord, yet OpenFile still returns OK with both BOF and
                // EOF set.
                if (MoveFirst() == EnumFileResult.UnexpectedError)
                {
                    CloseFile();
                    return EnumFileResult.UnexpectedError;
                }
                return eReturn;
            }
            finally
            {
                if (bChangedCultureInfo)
                {
                    m_oCultureController.RestoreCurrentThreadCulture();
                }
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Returns NotOpenedFile when nothing is open; otherwise it releases the stream and resets
        /// every cursor field to the values of a new instance, and any exception on the way is
        /// reported as FailedCloseFile.
        /// </summary>
        public EnumFileResult CloseFile()
        {
            Monitor.Enter(m_oLock);
            bool bChangedCultureInfo = false;
            try
            {
                bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                try
                {
                    if (m_oFileStream == null)
                    {
                        return EnumFileResult.NotOpenedFile;
                    }
                    m_oFileStream.Close();
                    m_oFileStream.Dispose();
                    m_oFileStream = null;
                    SetCurrentRow(RowPositions.EmptyFileOrNotOpen, string.Empty, -1);
                    // Cached offsets are positions in the stream just released, so they are
                    // dropped, and the count is reset so a reopened file is counted again.
                    m_oCacheList.Clear();
                    m_nRecordCount = RecordCounts.EmptyFileOrNotOpen;
                    m_nNextOffset = 0;
                    m_bEOF = true;
                    m_bBOF = true;
                    return EnumFileResult.OK;
                }
                catch
                {
                    return EnumFileResult.FailedCloseFile;
                }
            }
            finally
            {
                if (bChangedCultureInfo)
                {
                    m_oCultureController.RestoreCurrentThreadCulture();
                }
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Deletes the file at FilePath once CanRemoveFile allows it; any exception from the delete
        /// is reported as FailedDeleteFile.
        /// </summary>
        public EnumFileResult RemoveFile()
        {
            Monitor.Enter(m_oLock);
            bool bChangedCultureInfo = false;
            try
            {
                bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                EnumFileResult eRemoveFile = CanRemoveFile();
                if (eRemoveFile != EnumFileResult.OK)
                {
                    return eRemoveFile;
                }
                try
                {
                    System.IO.File.Delete(FilePath);
                    // Cleared so a second RemoveFile returns NotPreviouseOpenedFile, which
                    // CanRemoveFile checks before NotExistFile.
                    m_bIsPreviouseOpenFile = false;
                    return EnumFileResult.OK;
                }
                catch
                {
                    return EnumFileResult.FailedDeleteFile;
                }
            }
            finally
            {
                if (bChangedCultureInfo)
                {
                    m_oCultureController.RestoreCurrentThreadCulture();
                }
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Moves the cursor by NumRecords rows, forward when positive and backward when negative.
        /// The target index comes from the current row, or from the BOF or EOF state when there is
        /// none; a target before row 0 lands on BOF and a target past the end lands on EOF, and
        /// both are reported as OK.
        /// </summary>
        public EnumFileResult Move(int NumRecords)
        {
            Monitor.Enter(m_oLock);
            bool bChangedCultureInfo = false;
            try
            {
                bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                EnumFileResult eReturn = EnumFileResult.OK;
                try
                {
                    int nTargetIndex = 0;
                    if (m_oFileStream == null)
                    {
                        return EnumFileResult.NotOpenedFile;
                    }
                    // Row -1 has three meanings told apart by the flags: both set means no rows,
                    // BOF alone means before the first row, and EOF alone means after the last
                    // row.
                    if (m_nRowPosition < 0)
                    {
                        if (m_bBOF && m_bEOF)
                        {
                            return EnumFileResult.NotExistRecord;
                        }
                        if (m_bBOF)
                        {
                            if (NumRecords < 0)
                            {
                                return EnumFileResult.ReachedToBOF;
                            }
                            // From before the first row, Move(1) lands on row 0, so the target is
                            // NumRecords - 1; Move(0) gives -1 and the cursor stays at BOF, while
                            // a backward move returns ReachedToBOF.
                            nTargetIndex = NumRecords - 1;
                        }
                        else if (m_bEOF)
                        {
                            if (NumRecords > 0)
                            {
                                return EnumFileResult.ReachedToEOF;
                            }
                            string sLastRowData;
                            // From after the last row, Move(-1) on a 5-row file counts 5 rows and
                            // targets row 4; Move(0) targets row 5, finds no row and stays at EOF,
                            // while a forward move returns ReachedToEOF.
                            nTargetIndex = GetRecordCount(out sLastRowData) + NumRecords;
                        }
                        else
                        {
                            return EnumFileResult.UnexpectedError;
                        }
                    }
                    else
                    {
                        // Plain arithmetic from the current row; for example, row 5 with Move(-2)
                        // targets row 3.
                        nTargetIndex = m_nRowPosition + NumRecords;
                    }
                    // Landing before row 0 puts the cursor at BOF with offset 0, so the next
                    // forward read starts at the file beginning; EOF is cleared because the file
                    // has rows.
                    if (nTargetIndex < 0)
                    {
                        m_nRowPosition = RowPositions.EmptyFileOrNotOpen;
                        m_bBOF = true;
                        m_nNextOffset = 0;
                        m_bEOF = false;
                        return EnumFileResult.OK;
                    }
                    if (nTargetIndex > int.MaxValue)
                    {
                        m_nRowPosition = RowPositions.EmptyFileOrNotOpen;
                        m_bBOF = false;
                        m_bEOF = true;
                        return EnumFileResult.OK;
                    }
                    string sRowData;
                    long nNextOffset;
                    // The cache is tried first; otherwise the file is read forward to the target,
                    // and a non-OK read result is returned without moving the cursor.
                    if (!GetCacheData(nTargetIndex, out sRowData, out nNextOffset))
                    {
                        eReturn = GetSpecificRowFromFile(nTargetIndex, out sRowData, out nNextOffset);
                        if (eReturn != EnumFileResult.OK)
                        {
                            return eReturn;
                        }
                    }
                    // Null row text means the target lies past the last row, so the cursor goes to
                    // EOF with row -1 and offset -1.
                    if (sRowData == null)
                    {
                        SetCurrentRow(RowPositions.EmptyFileOrNotOpen, null, -1);
                        m_bEOF = true;
                    }
                    else
                    {
                        SetCurrentRow(nTargetIndex, sRowData, nNextOffset);
                        m_bBOF = false;
                        m_bEOF = false;
                    }
                }
                catch
                {
                    eReturn = EnumFileResult.UnexpectedError;
                }
                return eReturn;
            }
            finally
            {
                if (bChangedCultureInfo)
                {
                    m_oCultureController.RestoreCurrentThreadCulture();
                }
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Advances one row. From BOF it hands over to MoveFirst, from EOF it returns ReachedToEOF,
        /// and with no rows at all it returns NotExistRecord.
        /// </summary>
        public EnumFileResult MoveNext()
        {
            Monitor.Enter(m_oLock);
            bool bChangedCultureInfo = false;
            try
            {
                bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                EnumFileResult eReturn = EnumFileResult.OK;
                try
                {
                    if (m_oFileStream == null)
                    {
                        return EnumFileResult.NotOpenedFile;
                    }
                    if (m_nRowPosition < 0)
                    {
                        if (BOF && EOF)
                        {
                            return EnumFileResult.NotExistRecord;
                        }
                        if (EOF)
                        {
                            return EnumFileResult.ReachedToEOF;
                        }

                        if (BOF)
                        {
                            return MoveFirst();
                        }
                        else
                        {
                            return EnumFileResult.UnexpectedError;
                        }
                    }
                    // With the cursor on row n, row n+1 is normally reached by seeking to
                    // m_nNextOffset and reading a single record in GetSpecificRowFromFile, unless
                    // the cache already holds it.
                    int nTargetIndex = m_nRowPosition + 1;
                    string sRowData;
                    long nNextOffset;
                    if (!GetCacheData(nTargetIndex, out sRowData, out nNextOffset))
                    {
                        eReturn = GetSpecificRowFromFile(nTargetIndex, out sRowData, out nNextOffset);
                        if (eReturn != EnumFileResult.OK)
                        {
                            return eReturn;
                        }
                    }
                    // Moving past the last row puts the cursor at EOF and still returns OK; a
                    // later MoveNext then returns ReachedToEOF.
                    if (sRowData == null)
                    {
                        SetCurrentRow(RowPositions.EmptyFileOrNotOpen, null, -1);
                        m_bEOF = true;
                    }
                    else
                    {
                        SetCurrentRow(nTargetIndex, sRowData, nNextOffset);
                    }
                }
                catch
                {
                    eReturn = EnumFileResult.UnexpectedError;
                }
                return eReturn;
            }
            finally
            {
                if (bChangedCultureInfo)
                {
                    m_oCultureController.RestoreCurrentThreadCulture();
                }
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Steps back one row. From EOF it hands over to MoveLast, from BOF it returns
        /// ReachedToBOF, and from row 0 it moves to BOF and returns OK.
        /// </summary>
        public EnumFileResult MovePrevious()
        {
            Monitor.Enter(m_oLock);
            bool bChangedCultureInfo = false;
            try
            {
                bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                EnumFileResult eReturn = EnumFileResult.OK;
                try
                {
                    if (m_oFileStream == null)
                    {
                        return EnumFileResult.NotOpenedFile;
                    }
                    if (m_nRowPosition < 0)
                    {
                        if (m_bBOF && m_bEOF)
                        {
                            return EnumFileResult.NotExistRecord;
                        }
                        if (m_bBOF)
                        {
                            return EnumFileResult.ReachedToBOF;
                        }
                        if (m_bEOF)
                        {
                            return MoveLast();
                        }
                        else
                        {
                            return EnumFileResult.UnexpectedError;
                        }
                    }
                    // Leaving row 0 enters the BOF state with offset 0, so a following forward
                    // Move reads from the file beginning.
                    if (m_nRowPosition == 0)
                    {
                        m_nRowPosition = RowPositions.EmptyFileOrNotOpen;
                        m_bBOF = true;
                        m_nNextOffset = 0;
                        return eReturn;
                    }
                    int nTargetIndex = m_nRowPosition - 1;
                    if (nTargetIndex < 0)
                    {
                        return EnumFileResult.UnexpectedError;
                    }
                    string sRowData;
                    long nNextOffset;
                    // A backward target lies below the current row, so on a cache miss
                    // GetSpecificRowFromFile resumes after the highest cached row when that row is
                    // lower than the target, and otherwise reads from the file beginning.
                    if (!GetCacheData(nTargetIndex, out sRowData, out nNextOffset))
                    {
                        eReturn = GetSpecificRowFromFile(nTargetIndex, out sRowData, out nNextOffset);
                        if (eReturn != EnumFileResult.OK)
                        {
                            return eReturn;
                        }
                    }
                    // A missing earlier row is treated as no rows at all: both flags are set and
                    // NotExistRecord is returned.
                    if (sRowData == null)
                    {
                        SetCurrentRow(RowPositions.EmptyFileOrNotOpen, null, -1);
                        m_bBOF = true;
                        m_bEOF = true;
                        eReturn = EnumFileResult.NotExistRecord;
                    }
                    else
                    {
                        SetCurrentRow(nTargetIndex, sRowData, nNextOffset);
                        m_bBOF = false;
                        m_bEOF = false;
                    }
                }
                catch
                {
                    eReturn = EnumFileResult.UnexpectedError;
                }
                return eReturn;
            }
            finally
            {
                if (bChangedCultureInfo)
                {
                    m_oCultureController.RestoreCurrentThreadCulture();
                }
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Puts the cursor on row 0 from any state; a file with no rows ends with BOF and EOF both
        /// true and NotExistRecord, which the other navigation methods then report as well.
        /// </summary>
        public EnumFileResult MoveFirst()
        {
            Monitor.Enter(m_oLock);
            bool bChangedCultureInfo = false;
            try
            {
                bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                EnumFileResult eReturn = EnumFileResult.OK;
                try
                {
                    if (m_oFileStream == null)
                    {
                        return EnumFileResult.NotOpenedFile;
                    }
                    string sRowData;
                    long nNextOffset;
                    // On a cache miss, GetSpecificRowFromFile seeks to position 0 for target 0
                    // whatever the current row is.
                    if (!GetCacheData(0, out sRowData, out nNextOffset))
                    {
                        eReturn = GetSpecificRowFromFile(0, out sRowData, out nNextOffset);
                        if (eReturn != EnumFileResult.OK)
                        {
                            return eReturn;
                        }
                    }
                    if (sRowData == null)
                    {
                        SetCurrentRow(RowPositions.EmptyFileOrNotOpen, null, -1);
                        m_bBOF = true;
                        m_bEOF = true;
                        eReturn = EnumFileResult.NotExistRecord;
                    }
                    else
                    {
                        SetCurrentRow(0, sRowData, nNextOffset);
                        m_bBOF = false;
                        m_bEOF = false;
                    }
                }
                catch
                {
                    eReturn = EnumFileResult.UnexpectedError;
                }
                return eReturn;
            }
            finally
            {
                if (bChangedCultureInfo)
                {
                    m_oCultureController.RestoreCurrentThreadCulture();
                }
                Monitor.Exit(m_oLock);
            }
        }

        /// <summary>
        /// Moves to the last row; a file with no rows returns NotExistRecord without any read.
        /// </summary>
        public EnumFileResult MoveLast()
        {
            Monitor.Enter(m_oLock);
            bool bChangedCultureInfo = false;
            try
            {
                bChangedCultureInfo = m_oCultureController.ChangeCurrentThreadCultureToMLCulture();
                EnumFileResult eReturn = EnumFileResult.OK;
                try
                {
                    if (m_oFileStream == null)
                    {
                        return EnumFileResult.NotOpenedFile;
                    }
                    if (BOF && EOF)
                    {
                        return EnumFileResult.NotExistRecord;
                    }
                    string sRowData;
                    long nNextOffset = -1;
                    int nTargetIndex = 0;
                    if (m_nRecordCount < 0)
                    {
                        m_nRecordCount = GetRecordCount(out sRowData);
                        nTargetIndex = m_nRecordCount - 1;
                    }
                    else
                    {
                        // RecordCount supplies the count and scans the file on first use; the last
                        // row's index is one less, for example 5 rows give index 4, which is then
                        // read from the cache or the file like any other target.
                        nTargetIndex = RecordCount - 1;
                        if (!GetCacheData(nTargetIndex, out sRowData, out nNextOffset))
                        {
                            eReturn = GetSpecificRowFromFile(nTargetIndex, out sRowData, out nNextOffset);
                            if (eReturn != EnumFileResult.OK)
                            {
                                return eReturn;
                            }
                        }
                    }
                    if (sRowData == null)
                    {
                        SetCurrentRow(RowPositions.EmptyFileOrNotOpen, null, -1);
                        eReturn = EnumFileResult.NotExistRecord;
                    }
                    else
                    {
                        SetCurrentRow(nTargetIndex, sRowData, nNextOffset);
                        m_bBOF = false;
                        m_bEOF = false;
                    }
                }
                catch
                {
                    eReturn = EnumFileResult.UnexpectedError;
                }
                return eReturn;
            }
            finally
            {
                if (bChangedCultureInfo)
                {
                    m_oCultureController.RestoreCurrentThreadCulture();
                }
                Monitor.Exit(m_oLock);
            }
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// Maps null and empty to string.Empty so the string properties never return null.
        /// </summary>
        private string ConvertNullString(string sValue)
        {
            if (string.IsNullOrEmpty(sValue))
            {
                return string.Empty;
            }
            return sValue;
        }

        /// <summary>
        /// Opens the stream for FilePath after checking that it is not already open, that the file
        /// exists and that it fits the size limit; any exception during these checks or the open is
        /// reported as FailedOpenFile.
        /// </summary>
        private EnumFileResult OpenFileStream()
        {
            try
            {
                if (m_oFileStream != null)
                {
                    return EnumFileResult.AlreadyOpenedFile;
                }
                if (!System.IO.File.Exists(FilePath))
                {
                    return EnumFileResult.NotExistFile;
                }
                FileInfo oFileInfo = new FileInfo(FilePath);
                // A file longer than 2,000,000,000 bytes is refused before it is opened.
                if (oFileInfo.Length > File.MaxSize)
                {
                    return EnumFileResult.OutOfFileMaxSize;
                }
                // Opened for reading only, with text decoded by the encoding named in
                // EncodingName; cached offsets and m_nNextOffset are positions in this stream.
                m_oFileStream = new CustomFileStream(FilePath, FileMode.Open, FileAccess.Read, Encoding.GetEncoding(EncodingName));
            }
            catch
            {
                return EnumFileResult.FailedOpenFile;
            }
            // Runs after the stream exists; it reads the FileDataType property, which re-enters
            // the lock already held by OpenFile.
            SetFileStreamFormat();
            return EnumFileResult.OK;
        }

        /// <summary>
        /// Configures parsing on the stream: the delimiter comes from FileDataType, a double quote
        /// is the quoting character with quoted fields enabled, and whitespace trimming is turned
        /// off.
        /// </summary>
        private void SetFileStreamFormat()
        {
            char cFileFormat;
            if (FileDataType == FileDataType.Csv)
            {
                cFileFormat = DelimiterType.Comma;
            }
            else if (FileDataType == FileDataType.Prn)
            {
                cFileFormat = DelimiterType.Space;
            }
            else
            {
                cFileFormat = DelimiterType.Tab;
            }
            m_oFileStream.DelimiteredCharacter = cFileFormat;
            m_oFileStream.QuotedCharacter = '"';
            m_oFileStream.HasFieldsEnclosedInQuotes = true;
            m_oFileStream.TrimWhiteSpace = false;
        }

        /// <summary>
        /// Joins parsed fields with tabs whatever the file's own delimiter, so rows from comma and
        /// space separated files come out alike. For example, the fields a, b c and an empty string
        /// give "a\tb c\t", and an empty array gives an empty string.
        /// </summary>
        private string FormatRowData(string[] sRowData)
        {
            StringBuilder sb = new StringBuilder();
            string sSeparator = "\t";
            bool bAddSeparator = false;
            foreach (string sData in sRowData)
            {
                if (bAddSeparator)
                {
                    sb.AppendFormat("{0}", sSeparator);
                }
                sb.Append(sData);
                if (!bAddSeparator)
                {
                    bAddSeparator = true;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Allows a new entry only while the cache holds fewer than CacheSize rows and lacks this
        /// index. Nothing is evicted, so once the cache is full no later row is cached until
        /// CacheSize grows or CloseFile clears it.
        /// </summary>
        private bool CanAddCache(int nRowIndex)
        {
            if (m_oCacheList.Count >= CacheSize)
            {
                return false;
            }
            // The duplicate check keeps SortedList.Add from throwing when a row that is already
            // cached is read again.
            if (m_oCacheList.ContainsKey(nRowIndex))
            {
                return false;
            }
            return true;
        }

        private void AddCache(int nRowIndex, long nNextRowOffset, string sRowData)
        {
            if (!CanAddCache(nRowIndex))
            {
                return;
            }
            m_oCacheList.Add(nRowIndex, new TextRowData(sRowData, nNextRowOffset));
        }

        /// <summary>
        /// On a miss it returns false with null text and offset 0, and callers then fall back to
        /// GetSpecificRowFromFile.
        /// </summary>
        private bool GetCacheData(int nRowIndex, out string sRowData, out long nNextOffset)
        {
            bool bReturn = false;
            sRowData = null;
            nNextOffset = 0;
            if (m_oCacheList.ContainsKey(nRowIndex))
            {
                sRowData = m_oCacheList[nRowIndex].RowData;
                nNextOffset = m_oCacheList[nRowIndex].NextRowOffset;
                bReturn = true;
            }
            return bReturn;
        }

        /// <summary>
        /// Stores the new size and, if the cache now holds too many rows, trims it in two passes
        /// that keep the current row: first rows after it are dropped from the high end, then rows
        /// before it from the low end, each pass removing at most the excess. For example, keys 0
        /// to 9 with current row 4 and new size 3 lose 9 to 5 in the first pass and 0 and 1 in the
        /// second, leaving 2, 3 and 4.
        /// </summary>
        private void SetCacheSize(int nCacheSize)
        {
            m_nCacheSize = nCacheSize;
            if (m_oCacheList.Count > nCacheSize)
            {
                int nReduceCount;
                int nFirstTargetIndex = 0;
                int nCacheCount = m_oCacheList.Count;
                if (m_oCacheList.Count > 0 && nCacheSize < nCacheCount)
                {
                    // Lowest cached row index, taken from the sorted keys.
                    nFirstTargetIndex = (from c in m_oCacheList select c.Key).First();
                    // With no current row the whole excess is cut from the high end, which keeps
                    // the lowest rows and leaves nothing for the second pass to do.
                    if (m_nRowPosition < 0)
                    {
                        nReduceCount = m_oCacheList.Count;
                    }
                    else if (nFirstTargetIndex + nCacheCount > m_nRowPosition)
                    {
                        // Counts the entries after the current row as firstKey + count - position
                        // - 1, which is exact when the keys run without gaps from firstKey; for
                        // example, firstKey 0, 10 entries and row 4 give 5.
                        nReduceCount = nFirstTargetIndex + nCacheCount - m_nRowPosition - 1;
                    }
                    else
                    {
                        nReduceCount = 0;
                    }
                    // At most count - size entries are removed, so the cache never ends below the
                    // new size.
                    if (nReduceCount > nCacheCount - nCacheSize)
                    {
                        nReduceCount = nCacheCount - nCacheSize;
                    }
                    if (nReduceCount > 0)
                    {
                        // Removes by list position from the end, which in a sorted list means the
                        // highest row indexes first.
                        for (int i = m_oCacheList.Count; i > nCacheCount - nReduceCount; i--)
                        {
                            m_oCacheList.RemoveAt(i - 1);
                        }
                        nCacheCount = m_oCacheList.Count;
                    }
                }
                if (m_oCacheList.Count > 0 && nCacheSize < nCacheCount)
                {
                    if (m_nRowPosition < 0)
                    {
                        nReduceCount = nCacheCount;
                    }
                    else if (m_nRowPosition > nFirstTargetIndex)
                    {
                        // Counts the entries before the current row as position - firstKey; for
                        // example, row 4 with firstKey 0 gives 4, which is then capped to the
                        // remaining excess.
                        nReduceCount = m_nRowPosition - nFirstTargetIndex;
                    }
                    else
                    {
                        nReduceCount = 0;
                    }
                    if (nReduceCount > nCacheCount - nCacheSize)
                    {
                        nReduceCount = nCacheCount - nCacheSize;
                    }
                    if (nReduceCount > 0)
                    {
                        // Removes by list position from the front, taking the highest position
                        // first so the lower positions still to be removed do not shift.
                        for (int i = nReduceCount; i > 0; i--)
                        {
                            m_oCacheList.RemoveAt(i - 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the three cursor fields together; BOF and EOF are left to the caller.
        /// </summary>
        private void SetCurrentRow(int nRowIndex, string sRowData, long nNextOffset)
        {
            m_nRowPosition = nRowIndex;
            m_sCurrentRowData = sRowData;
            m_nNextOffset = nNextOffset;
        }

        /// <summary>
        /// Counts rows by reading forward from the row after the current one until no row comes
        /// back, then restores the cursor. Each row found is made current for a moment, so the next
        /// read seeks to its end offset and reads a single record, and the scan stays linear.
        /// sLastRowData receives the text of the last row found, or the current RowData when no
        /// later row exists.
        /// </summary>
        private int GetRecordCount(out string sLastRowData)
        {
            sLastRowData = null;
            // These reads go through the public properties, which re-enter the lock already held;
            // RowData is empty at BOF or EOF.
            int nCurrentRowPosition = RowPosition;
            long nCurrentNextRowOffset = m_nNextOffset;
            string sCurrentRowData = RowData;
            sLastRowData = RowData;
            // Counting starts at the current index plus one, so row 2 starts at 3; with no current
            // row, -1 + 1 gives 0 and the whole file is scanned.
            int nRecordCount = nCurrentRowPosition + 1;
            if (nRecordCount < 0)
            {
                nRecordCount = 0;
            }
            string sNextRowData;
            long nNextOffset;
            while (true)
            {
                // A non-OK result or a null row ends the count at the first missing index, which
                // equals the number of rows.
                if (GetSpecificRowFromFile(nRecordCount, out sNextRowData, out nNextOffset) != EnumFileResult.OK
                    || sNextRowData == null)
                {
                    break;
                }
                sLastRowData = sNextRowData;
                SetCurrentRow(nRecordCount, sNextRowData, nNextOffset);
                nRecordCount++;
            }
            // Restores position, text and offset exactly, so the caller's cursor is unchanged; BOF
            // and EOF were never touched during the scan.
            SetCurrentRow(nCurrentRowPosition, sCurrentRowData, nCurrentNextRowOffset);
            return nRecordCount;
        }

        /// <summary>
        /// Reads the row at nTargetIndex by seeking to a known row boundary and calling ReadFields
        /// once per row up to the target, caching rows on the way while there is room; it returns
        /// OK with null text when the file ends first. Index 0 always starts at offset 0, a target
        /// after the current row continues from m_nNextOffset, and an earlier target resumes after
        /// the highest cached row when that row is lower, otherwise at 0.
        /// </summary>
        private EnumFileResult GetSpecificRowFromFile(int nTargetIndex, out string sRowData, out long nNextOffset)
        {
            EnumFileResult eReturn = EnumFileResult.OK;
            sRowData = null;
            nNextOffset = 0;
            int nReadIndex = 0;
            long nNextRowOffset = 0;
            if (nTargetIndex == 0)
            {
                nReadIndex = 0;
                nNextRowOffset = 0;
            }
            else if (nTargetIndex >= m_nRowPosition + 1)
            {
                // Forward case: with the current row at 5 and target 8, the read seeks to the end
                // of row 5 and reads rows 6, 7 and 8.
                nReadIndex = m_nRowPosition + 1;
                nNextRowOffset = m_nNextOffset;
            }
            else
            {
                // Backward case: with only row 0 cached and target 4, reading resumes at row 1
                // from row 0's stored offset and covers rows 1 to 4. A target inside the cached
                // range that is not itself cached falls through with index and offset still 0.
                KeyValuePair<int, TextRowData> oCacheMax = m_oCacheList.Last();
                if (oCacheMax.Key < nTargetIndex)
                {
                    nReadIndex = oCacheMax.Key + 1;
                    nNextRowOffset = oCacheMax.Value.NextRowOffset;
                }
                else if (m_oCacheList.First().Key > nTargetIndex)
                {
                    nReadIndex = 0;
                    nNextRowOffset = 0;
                }
                if (nReadIndex > nTargetIndex)
                {
                    nReadIndex = 0;
                }
            }
            // At EOF both m_nNextOffset and m_nRowPosition are -1, so a forward target would seek
            // to -1; this guard restarts from the file beginning instead.
            if (nReadIndex < 0 || nNextRowOffset < 0)
            {
                nReadIndex = 0;
                nNextRowOffset = 0;
            }
            // The loop reads consecutive records from this point, so nReadIndex must be the index
            // of the row that starts at this offset.
            m_oFileStream.Seek(nNextRowOffset, SeekOrigin.Begin);
            bool bIsCache = false;
            for (int i = nReadIndex; i <= nTargetIndex; i++)
            {
                // Decided before each read, so every row passed on the way, not only the target,
                // can fill the cache.
                bIsCache = CanAddCache(i);
                string[] sValue = m_oFileStream.ReadFields();
                // A null from ReadFields means the data ran out before the target, so there is
                // no such row and sRowData is null.
                if (sValue == null)
                {
                    //EOF
                    sRowData = null;
                    break;
                }
                sRowData = FormatRowData(sValue);
                // The stream position after a record is read is where the next row begins; it is
                // returned with the target row and stored in each cache entry.
                nNextOffset = m_oFileStream.Position;
                if (bIsCache)
                {
                    if (sRowData == null)
                    {
                        eReturn = EnumFileResult.NotExistRecord;
                        m_nNextOffset = 0;
                        break;
                    }
                    AddCache(i, nNextOffset, sRowData);
                    if (nNextOffset == -1)
                    {
                        //EOF
                        break;
                    }
                    nNextRowOffset = nNextOffset;
                }
            }
            return eReturn;
        }

        /// <summary>
        /// Allows deletion only when no stream is open, the file was opened since FilePath was last
        /// set, the file exists, and it has neither the ReadOnly nor the System attribute; a
        /// failure to read the attributes also refuses with NotAllowDeleteFile.
        /// </summary>
        private EnumFileResult CanRemoveFile()
        {
            if (m_oFileStream != null)
            {
                return EnumFileResult.AlreadyOpenedFile;
            }
            if (!m_bIsPreviouseOpenFile)
            {
                return EnumFileResult.NotPreviouseOpenedFile;
            }
            if (!System.IO.File.Exists(FilePath))
            {
                return EnumFileResult.NotExistFile;
            }
            try
            {
                FileAttributes oFileAttributes = System.IO.File.GetAttributes(FilePath);
                if ((oFileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    return EnumFileResult.NotAllowDeleteFile;
                }
                if ((oFileAttributes & FileAttributes.System) == FileAttributes.System)
                {
                    return EnumFileResult.NotAllowDeleteFile;
                }
            }
            catch
            {
                return EnumFileResult.NotAllowDeleteFile;
            }
            return EnumFileResult.OK;
        }

        #endregion
    }
}
