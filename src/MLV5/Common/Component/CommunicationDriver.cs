/*
 * Sends raw bytes to a named Windows printer through the spooler. Open gets a printer handle and
 * starts a spool document with data type "RAW". Output wraps the bytes of each call in one spooler
 * page and writes them in a loop until the spooler has taken them all. Close ends the document and
 * releases the handle. The handle field is the shared state: zero means closed, Output refuses to
 * send without a handle, and Open does nothing while a handle is set. The status and input methods
 * give back no printer data on this path.
 */
using System;
using System.Security.Permissions;
using System.ComponentModel;
using System.Runtime.InteropServices;
using TELRIVIA.MLV5.Win32APIs;
using Microsoft.Win32.SafeHandles;
using System.IO;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// ポート通信用クラス
    /// Communicationをオーバーライドしている
    /// </summary>
    internal class CommunicationDriver : Communication
    {
        #region メンバ変数
        /// <summary>
        /// Passed to OpenPrinter; it is read only inside Open, so a new name takes effect on the
        /// next Open after Close.
        /// </summary>
        private string printerNameValue = string.Empty;
        private string m_sLayoutFilePath = string.Empty;
        /// <summary>
        /// Spooler handle; IntPtr.Zero marks the closed state that Open, Output and Close all test
        /// before acting.
        /// </summary>
        private IntPtr m_hPrinter = IntPtr.Zero;
        #endregion

        #region ローカルメソッド
        /// <summary>
        /// コンストラクタ
        /// プリンタ名をセットして基底クラスのコンストラクタを呼び出す
        /// </summary>
        public CommunicationDriver(string sPrinterName)
            : base()
        {
            PrinterName = sPrinterName;
        }

        /// <summary>
        /// デストラクタ
        /// 通信をクローズする
        /// </summary>
        ~CommunicationDriver()
        {
            // Ends the document and releases the handle if the object is dropped while open; Close
            // does nothing on a zero handle, so it is harmless after an explicit Close.
            Close();
        }
        #endregion

        #region パブリックメソッド

        /// <summary>
        /// プリンタ名を取得・設定するプロパティ
        /// </summary>
        public string PrinterName
        {
            get { return printerNameValue; }
            set { printerNameValue = value; }
        }

        /// <summary>
        /// 使用するレイアウトファイルのパスを取得・設定するプロパティ
        /// </summary>
        public string LayoutPath
        {
            get { return m_sLayoutFilePath; }
            set { m_sLayoutFilePath = value; }
        }

        /// <summary>
        /// ポートを開く
        /// </summary>
        public override void Open()
        {
            //ハンドルが既に開かれている場合は何もしない
            if (m_hPrinter != IntPtr.Zero)
            {
                return;
            }

            try
            {
                bool bReturn;
                //プリンタのハンドルを取得する
                bReturn = WinSpool.OpenPrinter(printerNameValue, out m_hPrinter, IntPtr.Zero);
                if (!bReturn)
                {
                    int iErrorCode = Marshal.GetLastWin32Error();
                    throw new Win32Exception(iErrorCode);
                }

                //データタイプを設定してスプールドキュメントを開始する
                WinSpool.DOC_INFO docInfo = new WinSpool.DOC_INFO();
                docInfo.pDocName = "MLV5 Document";         //● スプールドキュメント名を指定
                docInfo.pDataType = "RAW";                  //● 送信データのタイプを"RAW"仕様に設定
                // Level 1 means docInfo is read as DOC_INFO_1; with the RAW data type, the bytes
                // sent in Output reach the printer without driver rendering.
                bReturn = WinSpool.StartDocPrinter(m_hPrinter, 1, docInfo);
                if (!bReturn)
                {
                    int iErrorCode = Marshal.GetLastWin32Error();
                    throw new Win32Exception(iErrorCode);
                }
            }
            catch (Exception)
            {
                //オープンに失敗した場合はパートのジョブを終了してハンドルを閉じる
                if (m_hPrinter != IntPtr.Zero)
                {
                    WinSpool.EndDocPrinter(m_hPrinter);
                    WinSpool.ClosePrinter(m_hPrinter);
                    m_hPrinter = IntPtr.Zero;
                }

                // Every failure, including the Win32Exception thrown above, reaches the caller
                // only as the initialization code with a generic IO message; the handle is already
                // reset, so a later Open can try again.
                IOException io = new IOException();
                throw new CommunicationException(io.Message, (int)COMM_ERROR.TPCL_ERR_INITIALIZATION);
            }
        }

        /// <summary>
        /// ポートを閉じる
        /// </summary>
        public override bool Close()
        {
            // Each step is tried on its own so that a throwing EndDocPrinter still lets
            // ClosePrinter run; only an exception, not a false return from the spooler, marks a
            // step failed, and true comes back only when neither step threw.
            bool bStatus1 = true;
            bool bStatus2 = true;

            try
            {
                //送信データがある場合は送信終了
                if (m_hPrinter != IntPtr.Zero)
                {
                    WinSpool.EndDocPrinter(m_hPrinter);
                }
                bStatus1 = true;
            }
            catch (Exception)
            {
                bStatus1 = false;
            }

            try
            {
                if (m_hPrinter != IntPtr.Zero)
                {
                    WinSpool.ClosePrinter(m_hPrinter);
                    m_hPrinter = IntPtr.Zero;
                }
                bStatus2 = true;
            }
            catch (Exception)
            {
                bStatus2 = false;
            }

            //印刷ジョブ終了またはプリンタのクローズで一方にでも失敗すれば
            //戻り値は失敗を返す
            if (bStatus1)
            {
                return bStatus2;
            }

            return false;
        }

        /// <summary>
        /// ポートへ出力する（送信のみ）
        /// </summary>
        /// <param name="byteArray"></param>
        /// <param name="ackCount"></param>
        /// <returns></returns>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public unsafe override int Output(byte[] byteArray, int ackCount)
        {
            int iReturn = (int)COMM_ERROR.TPCL_SUCCEED;
            // Calling Output without a successful Open returns the no-device code instead of
            // throwing.
            if (m_hPrinter == IntPtr.Zero)
            {
                return (int)COMM_ERROR.TPCL_ERR_NODEVICE;
            }

            bool bReturn = false;
            try
            {
                // Each Output call starts its own spooler page, so one call's bytes form one page
                // of the document started in Open.
                bReturn = WinSpool.StartPagePrinter(m_hPrinter);
                if (!bReturn)
                {
                    int iErrorCode = Marshal.GetLastWin32Error();
                    throw new Win32Exception(iErrorCode);
                }

                // Null or empty data still returns success, and the finally block ends the page
                // that was just started.
                if (byteArray == null || byteArray.Length < 1)
                {
                    return iReturn;
                }

                // 非安全なコードブロック内では、ポインタ型の変数の宣言とポインタアドレスを指し示すのに fixed ステートメントを使用する。
                unsafe
                {
                    // fixed pins the array so that the pointer stays valid across the native write
                    // calls.
                    fixed (byte* pData = byteArray)
                    {
                        int iLength = byteArray.Length;
                        int iPos = 0;
                        // WritePrinter may accept fewer bytes than offered, so the loop moves
                        // forward by the reported count; for example, with 10 bytes and 6 written
                        // on the first pass, the next call sends the last 4 starting at offset 6.
                        while (iPos < iLength)
                        {
                            int uByteWritten = 0;
                            IntPtr pDataInner = new IntPtr(pData + iPos);
                            if (!WinSpool.WritePrinter(m_hPrinter, pDataInner,
                                                    iLength - iPos, out uByteWritten))
                            {
                                int iErrorCode = Marshal.GetLastWin32Error();
                                throw new Win32Exception(iErrorCode);
                            }
                            iPos += uByteWritten;
                        }
                    }   // fixed block
                }   // unsafe block
            }
            catch (Exception)
            {
                // Any exception from StartPagePrinter or WritePrinter becomes the send error code;
                // the finally block still ends a page that was started.
                return (int)COMM_ERROR.TPCL_ERR_SEND;
            }
            finally
            {
                // bReturn holds the result of StartPagePrinter: a page that was started is
                // ended, also when a later WritePrinter failed.
                if (bReturn != false)
                {
                    WinSpool.EndPagePrinter(m_hPrinter);
                }
            }

            return iReturn;
        }

        /// <summary>
        /// ポートへ出力＆ステータス取得（送信用）
        /// </summary>
        /// <param name="binaryArray"></param>
        /// <param name="status"></param>
        /// <param name="ackCount"></param>
        /// <returns></returns>
        public override int StatusCheckOutput(byte[] binaryArray, out byte[] status, int ackCount)
        {
            // status gets a one-byte array because an out parameter must be set before returning;
            // nothing is read from the printer.
            status = new byte[1];
            //プリンタドライバで使用できない機能と判断
            return (int)COMM_ERROR.TPCL_ERR_ARGRUMENT;
        }

        /// <summary>
        /// ポートからステータスを受信する
        /// </summary>
        public override int GetStatus(out byte[] status)
        {
            status = new byte[1];
            //プリンタドライバで使用できない機能と判断
            return (int)COMM_ERROR.TPCL_ERR_ARGRUMENT;
        }

        /// <summary>
        /// ポートから指定バイト数のデータを受信する
        /// </summary>
        public override byte[] GetInputData(int length)
        {
            // Returns a zero-filled array of the requested length without reading from the
            // printer.
            byte[] byteReceive = new byte[length];
            return byteReceive;
        }

        /// <summary>
        /// ポートから取得できる残りのデータ数を返す
        /// </summary>
        public override int GetInputCount()
        {
            //プリンタドライバで使用できない機能と判断
            return 0;   // SPOOLから取得することができないため0を返す
        }
        #endregion
    }
}
