/*
 * Holds two on/off flags for a print column: whether its value is shown and whether its range is
 * shown. Both start true and raise a change notification only on a real change, and a read-only
 * condition flag mirrors the value flag.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.App.Data;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    /// <summary>
    /// 印刷のみ：変数印刷項目
    /// </summary>
    [Serializable]
    public class ColumnSelectionItem : MLDataBase
    {
        /// <summary>
        /// 印刷値が表示状態を返します。
        /// </summary>
        public bool IsValueVisibility
        {
            get { return m_bIsValueVisibility; }
            set
            {
                // Assigning the current value raises no notification, so listeners only hear real
                // changes.
                if (value != m_bIsValueVisibility)
                {
                    m_bIsValueVisibility = value;
                    this.NotifyPropertyChanged("IsValueVisibility");
                }
            }
        }

        /// <summary>
        /// 印刷幅が表示状態を返します。
        /// </summary>
        public bool IsRangeVisibility
        {
            get { return m_bIsRangeVisibility; }
            set
            {
                if (value != this.m_bIsRangeVisibility)
                {
                    m_bIsRangeVisibility = value;
                    this.NotifyPropertyChanged("IsRangeVisibility");
                }
            }
        }

        /// <summary>
        /// 条件値が表示状態を返します。
        /// </summary>
        [XmlIgnore]
        public bool IsConditionVIsibility
        {
            // Derived from IsValueVisibility and marked XmlIgnore, so it is never stored; changing
            // IsValueVisibility raises only the IsValueVisibility name, not this one.
            get { return this.IsValueVisibility; }
        }

        /// <summary>
        /// ディープコピー
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // A new item already has both flags true, so copying true values raises nothing on the
            // copy and only false values cause notifications.
            ColumnSelectionItem oNew = new ColumnSelectionItem();
            oNew.IsValueVisibility = this.IsValueVisibility;
            oNew.IsRangeVisibility = this.IsRangeVisibility;
            return oNew;
        }

        private bool m_bIsValueVisibility = true;
        private bool m_bIsRangeVisibility = true;

    }

}
