/*
 * Cancels queued jobs on local print queues through System.Printing and reports the outcome as an
 * EnumClearResult. CancelAllPrintJob walks the queues returned by the local print server and
 * passes each non-empty one to the private overload. The public single-printer overload opens its
 * own LocalPrintServer and makes the same call. The private overload cancels each job on the named
 * queue. When asked, it also sends a cancel command through OutputCommand, calling Start, Cancel
 * and End in that order.
 */
using System.Printing;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.Print
{
    #region PrintJobクラス
    /// <summary>
    /// PrintJobクラス
    /// </summary>
    internal class PrintJob
    {
        #region <<< 列挙定義 >>>

        /// <summary>ジョブクリア結果</summary>
        public enum EnumClearResult
        {
            /// <summary>OK</summary>
            OK = 0,
            /// <summary>プリンターネームの取得失敗</summary>
            FailedGotPrinterName,
            /// <summary>ジョブクリア失敗</summary>
            FailedClearJob,
            /// <summary>プリントキューコレクションの取得に失敗</summary>
            FailedGotPrintQueues,
        }

        #endregion

        #region <<< ネーティブなメソッド >>>

        /// <summary>
        /// 全てのプリンターにジョブキャンセルをする
        /// </summary>
        /// <returns>返し値</returns>
        public static EnumClearResult CancelAllPrintJob(bool IsSendingSBPLCancel)
        {
            EnumClearResult _emClearResult = EnumClearResult.OK;
            EnumClearResult _emNextResult;

            try
            {
                using (var _oPrintServer = (new LocalPrintServer()))
                using (var _oPrintQueues = _oPrintServer.GetPrintQueues())
                {
                    foreach (var _oPrintQueue in _oPrintQueues)
                    {
                        // Queues with no jobs are skipped entirely. No printer command is sent to
                        // them, even when IsSendingSBPLCancel is true.
                        if (_oPrintQueue.NumberOfJobs >= 1)
                        {
                            _emNextResult = CancelPrintJob(_oPrintServer, _oPrintQueue.Name, IsSendingSBPLCancel);

                            // Only the first failure is kept. If one queue gives FailedClearJob
                            // and a later one gives FailedGotPrinterName, the method returns
                            // FailedClearJob.
                            if (_emClearResult == EnumClearResult.OK && _emNextResult != EnumClearResult.OK)
                            {
                                _emClearResult = _emNextResult;
                            }
                        }
                    }
                }

                return _emClearResult;
            }
            catch
            {
                // Any exception from opening the server or enumerating the queues replaces the
                // result, even when earlier queues were already cancelled.
                return EnumClearResult.FailedGotPrintQueues;
            }
        }

        /// <summary>
        /// プリンターにジョブキャンセルをする
        /// </summary>
        /// <param name="PrinterName">プリンター名</param>
        /// <returns>返し値</returns>
        public static EnumClearResult CancelPrintJob(string PrinterName, bool IsSendingSBPLCancel)
        {
            try
            {
                using (var _oPrintServer = (new LocalPrintServer()))
                {
                    // The server is disposed after this call returns. Exceptions that escape the
                    // private overload are reported as FailedGotPrintQueues.
                    return CancelPrintJob(_oPrintServer, PrinterName, IsSendingSBPLCancel);
                }
            }
            catch
            {
                return EnumClearResult.FailedGotPrintQueues;
            }
        }

        private static EnumClearResult CancelPrintJob(PrintServer PrintServer, string PrinterName, bool IsSendingSBPLCancel)
        {
            EnumClearResult _Return = EnumClearResult.OK;

            try
            {
                using (var _oPrintQueue = PrintServer.GetPrintQueue(PrinterName))
                {
                    PrintJobInfoCollection _oPrintJobInfoCollection = _oPrintQueue.GetPrintJobInfoCollection();

                    foreach (PrintSystemJobInfo _oPrintInfo in _oPrintJobInfoCollection)
                    {
                        try
                        {
                            _oPrintInfo.Cancel();
                        }
                        catch
                        {
                            // A job that fails does not stop the loop. The remaining jobs are
                            // still cancelled, and the result records the failure.
                            _Return = EnumClearResult.FailedClearJob;
                        }
                    }
                }
            }
            catch
            {
                // Any exception from opening the queue or reading its jobs lands here and replaces
                // the current result. The printer command below still runs afterwards.
                _Return = EnumClearResult.FailedGotPrinterName;
            }

            // The command is sent even when queue access failed. Its outcome never changes the
            // returned value.
            if (IsSendingSBPLCancel == true)
            {
                OutputCommand _oOutputCommand = new OutputCommand(PrinterName, "Cancel");

                try
                {
                    _oOutputCommand.Start();
                    _oOutputCommand.Cancel();
                }
                catch
                {
                }
                finally
                {
                    // End runs in finally, so it follows Start even when Start or Cancel throws.
                    // Exceptions from those two calls are discarded.
                    _oOutputCommand.End();
                }
            }

            return _Return;
        }

        #endregion
    }
    #endregion
}
