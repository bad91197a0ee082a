using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using TELRIVIA.MLV5.Win32APIs;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Sends a printer command as a RAW document through a Windows printer driver
    /// (the command counterpart of OutputDocument).
    /// </summary>
    public class OutputCommand
    {
        /// <summary>CAN: cancels the printer's jobs</summary>
        private const byte CAN = 0x18;

        private string m_sPrinterName;
        private string m_sDocumentName;
        private IntPtr m_hPrinter = IntPtr.Zero;
        private bool m_bStartedDoc = false;

        public OutputCommand(string sPrinterName, string sDocumentName)
        {
            m_sPrinterName = sPrinterName;
            m_sDocumentName = sDocumentName;
        }

        /// <summary>Opens the printer and starts the spooler document.</summary>
        public void Start()
        {
            if (!WinSpool.OpenPrinter(m_sPrinterName, out m_hPrinter, IntPtr.Zero))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            WinSpool.DOC_INFO oDocInfo = new WinSpool.DOC_INFO();
            oDocInfo.pDocName = m_sDocumentName;
            oDocInfo.pDataType = "RAW";
            if (!WinSpool.StartDocPrinter(m_hPrinter, 1, oDocInfo))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            m_bStartedDoc = true;
        }

        /// <summary>Writes the cancel command to the document.</summary>
        public void Cancel()
        {
            IntPtr pData = Marshal.AllocHGlobal(1);
            try
            {
                Marshal.WriteByte(pData, CAN);
                int nWritten;
                if (!WinSpool.StartPagePrinter(m_hPrinter) || !WinSpool.WritePrinter(m_hPrinter, pData, 1, out nWritten))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                WinSpool.EndPagePrinter(m_hPrinter);
            }
            finally { Marshal.FreeHGlobal(pData); }
        }

        /// <summary>Ends the document and closes the printer, whatever was opened.</summary>
        public void End()
        {
            if (m_hPrinter == IntPtr.Zero) { return; }
            if (m_bStartedDoc) { WinSpool.EndDocPrinter(m_hPrinter); }
            WinSpool.ClosePrinter(m_hPrinter);
            m_hPrinter = IntPtr.Zero;
            m_bStartedDoc = false;
        }
    }
}
