/*
 * Lets the program output through a printer driver instead of a port, under the same Communication
 * interface as the port-based classes. Open checks with PrinterManager that the named printer's
 * driver is enabled, and otherwise throws CommunicationException. Every other member returns a
 * fixed result without any I/O.
 */
using System;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// ドキュメント脳通信クラス
    /// </summary>
    class CommunicationDocument : Communication
    {
        PrinterManager m_oPrinterManager;

        #region プロパティ
        /// <summary>
        /// 出力プリンタ名
        /// </summary>
        public String OutputPrinterName
        {
            private set;
            get;
        }
        #endregion

        #region コンストラクタ／デストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommunicationDocument(PrinterManager oPrinterManager, String sPrinterName)
        {
            m_oPrinterManager = oPrinterManager;
            this.OutputPrinterName = sPrinterName;
        }
        #endregion

        #region メソッド

		public override void Open()
		{
			// The driver name is looked up from OutputPrinterName each time, so the check follows
			// the printer's current driver.
			if (m_oPrinterManager.HasEnablePrinterDriver(m_oPrinterManager.GetDriverName(OutputPrinterName)) == false)
			{
				throw new CommunicationException ();
			}
		}

        /// <summary>
        /// 通信用オブジェクトをクローズする。
        /// </summary>
        public override Boolean Close()
        {
            return true;
        }

        /// <summary>
        /// 出力処理（アクノリッジ判定有り）
        /// </summary>
        /// <param name="byteArray">出力データ</param>
        /// <param name="iAckCount">受信するアクノリッジ数</param>
        /// <returns></returns>
        public override Int32 Output(Byte[] byteArray, Int32 ackCount)
        {
            // No data is sent here, and 0 is returned whatever the input or ackCount.
            return 0;
        }
		/// <summary>
		/// 出力処理（アクノリッジ判定有り）
		/// </summary>
		/// <param name="byteArray">出力データ</param>
		/// <param name="status">プリンタステータス</param>
		/// <param name="iAckCount">受信するアクノリッジ数</param>
		/// <returns></returns>
		public override Int32 StatusCheckOutput(Byte[] binaryArray, out Byte[] status, Int32 ackCount)
		{
            status = new Byte[1];
            // The status is a one-byte placeholder array, and the result is always -99.
            return -99;
        }


        /// <summary>
        /// ステータス要求
        /// </summary>
        /// <param name="status">プリンタステータス</param>
        /// <returns>送信した文字バイト</returns>
        public override Int32 GetStatus(out Byte[] status)
        {
            status = new Byte[1];
            // Like StatusCheckOutput, this gives a one-byte status and -99 without asking the
            // printer.
            return -99;
        }


        /// <summary>
        /// 入力バッファクリア
        /// </summary>
        /// <param name="length">入力バッファの長さ</param>
        /// <returns>送信した文字バイト</returns>
        public override Byte[] GetInputData(Int32 length)
        {
            // Returns a zero-filled array of the requested length. A negative length makes the
            // allocation throw.
            Byte[] buff = new Byte[length];

            return buff;
        }

        /// <summary>
        /// 入力バッファ数取得
        /// </summary>
        /// <returns></returns>
        public override Int32 GetInputCount()
        {
            return 0;
        }
        #endregion
    }
}
