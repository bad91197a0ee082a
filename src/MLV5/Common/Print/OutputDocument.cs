using System;
using System.IO;
using System.Printing;
using System.Threading;
using System.Windows.Documents.Serialization;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Prints the pages of a label document as one job through a Windows printer driver, or
    /// writes them to an XPS file (the document counterpart of OutputCommand).
    /// </summary>
    public class OutputDocument
    {
        private string m_sPrinterName;
        private byte[] m_abPrintTicket;
        private int? m_nPrintQueueLevel;
        private string m_sDocumentName;
        private string m_sOutputFilePath;

        private LocalPrintServer m_oPrintServer;
        private PrintQueue m_oPrintQueue;
        private XpsDocument m_oXpsDocument;
        private SerializerWriterCollator m_oCollator;
        private bool m_bIsCanceled = false;

        /// <param name="sPrinterName">プリンター名</param>
        /// <param name="abPrintTicket">the layout's print ticket, or null for the printer's default</param>
        /// <param name="nPrintQueueLevel">the most jobs the printer's queue may hold when this
        /// job starts, or null for no limit</param>
        /// <param name="sLayoutPath">the layout, whose file name names the job</param>
        public OutputDocument(string sPrinterName, byte[] abPrintTicket, int? nPrintQueueLevel, string sLayoutPath)
        {
            m_sPrinterName = sPrinterName;
            m_abPrintTicket = abPrintTicket;
            m_nPrintQueueLevel = nPrintQueueLevel;
            m_sDocumentName = Path.GetFileName(sLayoutPath);
        }

        /// <param name="sOutputFilePath">the XPS file written instead of printing</param>
        public OutputDocument(string sOutputFilePath)
        {
            m_sOutputFilePath = sOutputFilePath;
        }

        /// <summary>Starts the print job, or a new XPS file.</summary>
        public void Start()
        {
            XpsDocumentWriter oWriter;
            PrintTicket oPrintTicket = null;
            if (m_sOutputFilePath != null)
            {
                System.IO.File.Delete(m_sOutputFilePath);
                m_oXpsDocument = new XpsDocument(m_sOutputFilePath, FileAccess.ReadWrite);
                oWriter = XpsDocument.CreateXpsDocumentWriter(m_oXpsDocument);
            }
            else
            {
                m_oPrintServer = new LocalPrintServer();
                m_oPrintQueue = m_oPrintServer.GetPrintQueue(m_sPrinterName);
                while (m_nPrintQueueLevel.HasValue && m_oPrintQueue.NumberOfJobs > m_nPrintQueueLevel.Value)
                {
                    Thread.Sleep(500);
                    m_oPrintQueue.Refresh();
                }

                // The layout's ticket is laid over the printer's default, as far as the driver
                // takes it.
                oPrintTicket = m_oPrintQueue.DefaultPrintTicket;
                if (m_abPrintTicket != null)
                {
                    oPrintTicket = m_oPrintQueue.MergeAndValidatePrintTicket(oPrintTicket, new PrintTicket(new MemoryStream(m_abPrintTicket))).ValidatedPrintTicket;
                }
                m_oPrintQueue.CurrentJobSettings.Description = m_sDocumentName;
                oWriter = PrintQueue.CreateXpsDocumentWriter(m_oPrintQueue);
            }
            m_oCollator = oWriter.CreateVisualsCollator(oPrintTicket, oPrintTicket);
            m_oCollator.BeginBatchWrite();
        }

        /// <summary>Adds a page.</summary>
        /// <param name="bIsAsync">whether the page is written in the background</param>
        public void Output(ContainerVisual oVisual, bool bIsAsync)
        {
            if (bIsAsync) { m_oCollator.WriteAsync(oVisual); }
            else { m_oCollator.Write(oVisual); }
        }

        /// <summary>Drops the document: nothing of it is printed. End must still be called.</summary>
        /// <param name="bIsAsync">whether a page written in the background is cancelled</param>
        public void Cancel(bool bIsAsync)
        {
            // Start may have failed before the document was begun.
            if (m_oCollator == null) { return; }
            if (bIsAsync) { m_oCollator.CancelAsync(); }
            else { m_oCollator.Cancel(); }
            m_bIsCanceled = true;
        }

        /// <summary>Ends the document, which then prints unless cancelled, and closes what Start opened.</summary>
        public void End()
        {
            try
            {
                if (m_oCollator != null && !m_bIsCanceled) { m_oCollator.EndBatchWrite(); }
            }
            finally
            {
                m_oCollator = null;
                if (m_oXpsDocument != null) { m_oXpsDocument.Close(); m_oXpsDocument = null; }
                if (m_oPrintQueue != null) { m_oPrintQueue.Dispose(); m_oPrintQueue = null; }
                if (m_oPrintServer != null) { m_oPrintServer.Dispose(); m_oPrintServer = null; }
            }
        }
    }
}
