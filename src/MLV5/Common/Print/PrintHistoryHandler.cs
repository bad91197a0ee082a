/*
 * Collects print history records keyed by record number, stamps them with dates when they are
 * sent, and then freezes them into an ascending list that is read back one by one. SeekRecord
 * selects the current record or creates it, and puts a new record into both the working map and
 * the pending-send map. AddDesginData appends to the current record. OnSentPrinter dates every
 * pending record and then empties the pending map. Freeze sets both maps and the current record to
 * null. After that, SeekRecord throws InvalidOperationException, and only DequeueRecord still
 * works.
 */
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 印字履歴コントロールクラス
    /// </summary>
    public class PrintHistoryHandler
    {
        #region <<< インスタンス変数 >>>
        /// <summary>現在の印字番号</summary>
        private int m_nCurrentRecordNumber;
        /// <summary>現在の印字番号に対応する印字履歴</summary>
        private PrintHistoryRecord m_oCurrentRecord;
        /// <summary>非固定化した印字履歴</summary>
        private SortedDictionary<int, PrintHistoryRecord> m_oNonFreezedHistories;
        /// <summary>プリンタに送信する前の印字履歴</summary>
        private SortedDictionary<int, PrintHistoryRecord> m_oPrinterPresendHistories;
        /// <summary>固定化した印字履歴の現在の位置</summary>
        private int m_nFreezedHistoryCurrentIndex;
        /// <summary>固定化した印字履歴</summary>
        private List<PrintHistoryRecord> m_oFreezedHistories;
        #endregion

        #region <<< コンストラクタ >>>
        /// <summary>コンストラクタ</summary>
        public PrintHistoryHandler()
        {
            // Both maps hold the same record instances. Dating a record through the pending map
            // therefore also changes the entry kept in the working map.
            m_oNonFreezedHistories = new SortedDictionary<int, PrintHistoryRecord>();
            m_oPrinterPresendHistories = new SortedDictionary<int, PrintHistoryRecord>();
            // Starting at 0 with a null current record means the first SeekRecord(0) still creates
            // a record instead of returning early.
            m_nCurrentRecordNumber = 0;
        }
        #endregion

        #region <<< パブリックサブルーチン >>>
        /// <summary>
        /// 印字番号を指定し、現在の印字番号及び現在参照している
        /// 印字履歴を更新する。
        /// </summary>
        /// <param name="recordNumber">印字番号</param>
        public void SeekRecord(int recordNumber)
        {
            if (null == m_oNonFreezedHistories)
            {
                throw new InvalidOperationException();
            }
            // The early return happens only when a record is already current. Repeated seeks to
            // the same number keep the same instance and add nothing.
            if (m_nCurrentRecordNumber == recordNumber && m_oCurrentRecord != null)
            {
                return;
            }

            m_nCurrentRecordNumber = recordNumber;
            // An existing record found here is reused but not added back to the pending map. A
            // record already dated by OnSentPrinter therefore keeps its dates even if it is sought
            // again.
            if(!m_oNonFreezedHistories.TryGetValue(m_nCurrentRecordNumber, out m_oCurrentRecord))
            {
                m_oCurrentRecord = new PrintHistoryRecord();
                m_oNonFreezedHistories.Add(m_nCurrentRecordNumber, m_oCurrentRecord);
                m_oPrinterPresendHistories.Add(m_nCurrentRecordNumber, m_oCurrentRecord);
            }
        }
        /// <summary>
        /// 現在の印字履歴に印字情報を追加する
        /// </summary>
        /// <param name="data">印字情報</param>
        public void AddDesginData(PrintHistoryDesignData data)
        {
            // Calling this before any SeekRecord, or after Freeze, throws NullReferenceException,
            // because the current record is null at those times.
            m_oCurrentRecord.DesignData.Add(data);
        }
        /// <summary>
        /// プリンタに送信したタイミングの処理を行う
        /// </summary>
        /// <param name="printDateTime">印字日時</param>
        /// <param name="baseDateTime">基準日時</param>
        public void OnSentPrinter(DateTime printDateTime, DateTime baseDateTime)
        {
            PrintHistoryRecord r;
            foreach(var pair in m_oPrinterPresendHistories)
            {
                r = pair.Value;
                r.PrintDateTime = printDateTime;
                r.BaseDateTime = baseDateTime;
            }
            // Because the pending map is cleared here, each record is dated only by the first
            // OnSentPrinter after it was created. Later calls do not overwrite those dates.
            m_oPrinterPresendHistories.Clear();
        }
        /// <summary>
        /// 現在取得している印字履歴を固定化する。
        /// 固定化した後は、DequeueRecordで
        /// 印字番号の昇順に印字履歴を参照できる。
        /// </summary>
        public void Freeze()
        {
            // SortedDictionary.Values enumerates in ascending key order. If records 5, 2 and 9
            // were sought, the list holds them as 2, 5, 9, and DequeueRecord returns them in that
            // order.
            m_oFreezedHistories = new List<PrintHistoryRecord>(m_oNonFreezedHistories.Values);
            m_nFreezedHistoryCurrentIndex = 0;

            m_oNonFreezedHistories = null;
            m_oPrinterPresendHistories = null;
            m_oCurrentRecord = null;
            m_nCurrentRecordNumber = -1;
        }
        /// <summary>
        /// 固定化した印字履歴から、印字番号の昇順で印字履歴を取得する。
        /// </summary>
        /// <returns>印字履歴</returns>
        public PrintHistoryRecord DequeueRecord()
        {
            // Reading past the last record throws ArgumentOutOfRangeException from the list
            // indexer. Calling this before Freeze throws NullReferenceException, because the list
            // has not been created yet.
            var record = m_oFreezedHistories[m_nFreezedHistoryCurrentIndex];
            m_nFreezedHistoryCurrentIndex++;
            return record;
        }
        #endregion
    }
}
