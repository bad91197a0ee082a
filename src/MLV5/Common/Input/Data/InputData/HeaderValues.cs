/*
 * Holds a list of header value strings and a printed flag, and raises change notifications. Clone
 * copies the strings into a new collection. CreateHeaderValues builds a list with one empty string
 * per header item.
 */
using System.Collections.ObjectModel;

namespace TELRIVIA.MLV5.Common.Input.Data.InputData
{
    /// <summary>
    /// ヘッダー値クラス
    /// </summary>
    public class HeaderValues : MLDataBase
    {
        #region プロパティ
        private ObservableCollection<string> m_oValues = new ObservableCollection<string>();
        /// <summary>
        /// 値文字列リスト
        /// </summary>
        public ObservableCollection<string> Values
        {
            get
            {
                return m_oValues;
            }
            set
            {
                // Only replacing the whole collection comes through here. Adding or removing items
                // raises the collection's own events instead.
                if (value != m_oValues)
                {
                    m_oValues = value;

                    //NotifyPropertyChangedイベント発火
                    this.NotifyPropertyChanged("Values");
                }
            }
        }

        private bool m_bIsPrintExecuted;
        /// <summary>
        /// 印刷実行済みフラグ
        /// </summary>
        public bool IsPrintExecuted
        {
            get
            {
                return m_bIsPrintExecuted;
            }
            set
            {
                if (value != m_bIsPrintExecuted)
                {
                    m_bIsPrintExecuted = value;

                    //NotifyPropertyChangedイベント発火
                    this.NotifyPropertyChanged("IsPrintExecuted");
                }
            }
        }

        #endregion

        #region Clone
        /// <summary>
        /// 複製
        /// </summary>
        /// <returns>複製したオブジェクト</returns>
        public override object Clone()
        {
            HeaderValues io_NewHeaderValues = new HeaderValues();

            io_NewHeaderValues.IsPrintExecuted = this.IsPrintExecuted;
            if (this.Values != null)
            {
                // The copy gets its own collection, so edits to one list do not affect the other.
                // The string values themselves are immutable.
                foreach (string sValue in this.Values)
                {
                    io_NewHeaderValues.Values.Add(sValue);
                }
            }
            else
            {
                // A null list on the source gives a null list on the copy.
                io_NewHeaderValues.Values = null;
            }

            return io_NewHeaderValues;
        }
        #endregion

        /// <summary>
        /// ヘッダー値の生成
        /// </summary>
        /// <param name="nHeaderItemsCount">ヘッダー項目個数</param>
        /// <returns>ヘッダー値</returns>
        public static HeaderValues CreateHeaderValues(int nHeaderItemsCount)
        {
            // A count of zero or less returns null rather than an empty list. For example, 3 gives
            // ["", "", ""].
            if (nHeaderItemsCount < 1)
            {
                return null;
            }

            HeaderValues io_HeaderValues = new HeaderValues();

            //UIで表示する項目数分値オブジェクトを生成する
            for (int i = 0; i < nHeaderItemsCount; i++)
            {
                io_HeaderValues.Values.Add(string.Empty);
            }

            return io_HeaderValues;
        }

    }
}
