/*
 * Gives COM hosts a row-by-row reader for a data file by passing every property and method to one
 * FileController, which it owns and never replaces. Results from the controller's methods are
 * turned into plain int codes for the COM caller. The class also keeps IObjectSafety state. A host
 * can enable or clear only the untrusted-caller and untrusted-data options, and a mask with any
 * other bit is refused without changing anything.
 */
using System;
using System.Runtime.InteropServices;
using TELRIVIA.MLWebComponent.File;

namespace TELRIVIA.MLWebComponent
{
    /// <summary>
    /// The COM class of IFileAccessComponent: reads a CSV/TSV/PRN data file row by row through a
    /// FileController, which holds all the logic.
    /// </summary>
    [ProgId("MLWebComponent.FileAccessComponent"),
    ComVisible(true),
    Guid("26C1AE66-3259-4C4F-B60F-531081427304"),
    ClassInterface(ClassInterfaceType.None)]

    public class FileAccessComponent : IFileAccessComponent, IObjectSafety
    {
        #region IObjectSafety の実装
        //
        // Constants
        //
        const Int32 S_OK = 0;
        /// <summary>
        /// Returned by SetInterfaceSafetyOptions when the mask has a bit outside the two supported
        /// options; unsigned because both IObjectSafety methods return the HRESULT as UInt32.
        /// </summary>
        const UInt32 E_FAIL = 0x80004005;
        // Implements the IObjectSafety interface
        const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;
        // The options the host has enabled through SetInterfaceSafetyOptions; none until it asks.
        private Int32 m_nEnabledOptions = 0;
        /// <summary>
        /// riid is not looked at, so every interface gets the same answer: both options are
        /// supported (1 | 2 = 3), and the enabled ones are whatever SetInterfaceSafetyOptions left
        /// in m_nEnabledOptions.
        /// </summary>
        public UInt32 GetInterfaceSafetyOptions(ref Guid riid, ref Int32 pdwSupportedOptions, ref Int32 pdwEnabledOptions)
        {
            pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
            pdwEnabledOptions = m_nEnabledOptions;
            return S_OK;
        }

        public UInt32 SetInterfaceSafetyOptions(ref Guid riid, Int32 dwOptionSetMask, Int32 dwEnabledOptions)
        {
            // Any mask bit other than 1 and 2 fails the whole call before the state is touched;
            // for example, mask 4 gives E_FAIL and the enabled options stay as they were.
            if ((dwOptionSetMask & ~(INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA)) != 0)
            {
                return E_FAIL;
            }
            // Only the bits in the mask change, each taking its value from dwEnabledOptions. For
            // example, enabled 3 with mask 1 and dwEnabledOptions 0 gives (3 & ~1) | (0 & 1) = 2.
            m_nEnabledOptions = (m_nEnabledOptions & ~dwOptionSetMask) | (dwEnabledOptions & dwOptionSetMask);
            return S_OK;
        }
        #endregion

        #region Private Member
        /// <summary>
        /// The path, data type, cache size and row position all live in this one controller, so
        /// every call on a component instance works on the same open file and cursor.
        /// </summary>
        private FileController m_oFileController = new FileController();
        #endregion

        #region IFileAccessComponent メンバ

        /// <summary>
        /// The setters do no checks of their own; whatever FilePath, FileDataType or CacheSize
        /// accept is decided inside FileController.
        /// </summary>
        public string FilePath
        {
            get { return this.m_oFileController.FilePath; }
            set { this.m_oFileController.FilePath = value; }
        }

        public FileDataType FileDataType
        {
            get { return this.m_oFileController.FileDataType; }
            set { this.m_oFileController.FileDataType = value; }
        }

        public int CacheSize
        {
            get { return this.m_oFileController.CacheSize; }
            set { this.m_oFileController.CacheSize = value; }
        }

        public int RecordCount
        {
            get { return this.m_oFileController.RecordCount; }
        }

        public string RowData
        {
            get { return this.m_oFileController.RowData; }
        }

        public int RowPosition
        {
            get { return this.m_oFileController.RowPosition; }
            set { this.m_oFileController.RowPosition = value; }
        }

        public bool BOF
        {
            get { return this.m_oFileController.BOF; }
        }

        public bool EOF
        {
            get { return this.m_oFileController.EOF; }
        }

        public string Version
        {
            get { return this.m_oFileController.Version; }
        }

        public int OpenFile()
        {
            // The (int) cast hands the controller's result to COM as a plain integer code; the
            // methods below return their results the same way.
            return (int)this.m_oFileController.OpenFile();
        }

        public int CloseFile()
        {
            return (int)this.m_oFileController.CloseFile();
        }

        public int RemoveFile()
        {
            return (int)this.m_oFileController.RemoveFile();
        }

        public int Move(int NumRecords)
        {
            return (int)this.m_oFileController.Move(NumRecords);
        }

        public int MoveNext()
        {
            return (int)this.m_oFileController.MoveNext();
        }

        public int MovePrevious()
        {
            return (int)this.m_oFileController.MovePrevious();
        }

        public int MoveFirst()
        {
            return (int)this.m_oFileController.MoveFirst();
        }

        public int MoveLast()
        {
            return (int)this.m_oFileController.MoveLast();
        }

        #endregion
    }
}
