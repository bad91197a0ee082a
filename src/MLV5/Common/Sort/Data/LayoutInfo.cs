/*
 * Holds a layout's file name, its assignment items, a print ticket and the print density recorded
 * on arrival. Changes to the file name and the items raise property-change notifications, and
 * cloning copies only those two.
 */
using System;
using System.Xml.Serialization;
using System.Printing;

namespace TELRIVIA.MLV5.Common.Sort.Data
{
    /// <summary>
    /// ｻｲﾄﾞﾃﾞｰﾀ
    /// </summary>
    [Serializable]
    public class LayoutInfo : MLDataBase
    {
        #region [ﾌｨｰﾙﾄﾞ]
        private string m_sFileName = string.Empty;
        private ArrayOfAssignmentItem m_oAssignmentItems = new ArrayOfAssignmentItem();
        object m_oPrintTicket;         //印刷設定 (object: a System.Printing field keeps the class from loading without it)
        double m_nLayoutOriginalDpm;      //到着時レイアウトの印字密度
        #endregion
        #region [ﾌﾟﾛﾊﾟﾃｨ]
        public string FileName
        {
            get { return m_sFileName; }
            // Notifies only when the new name differs by value, so reassigning the same text
            // raises no event.
            set { if (value != m_sFileName) { m_sFileName = value; NotifyPropertyChanged("FileName"); } }
        }

        public ArrayOfAssignmentItem AssignmentItems
        {
            get { return m_oAssignmentItems; }
            set { if (value != m_oAssignmentItems) { m_oAssignmentItems = value; NotifyPropertyChanged("AssignmentItems"); } }
        }


        /// <summary>
        /// Excluded from XML serialization, so the print ticket and the density are lost on an XML
        /// round trip.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public PrintTicket PrintTicket         //印刷設定 
        {
            get { return m_oPrintTicket as PrintTicket; }
            set { m_oPrintTicket = value; }
        }

        [System.Xml.Serialization.XmlIgnore]
        public double LayoutOriginalDpm     //到着時のレイアウトの印字密度
        {
            get { return m_nLayoutOriginalDpm; }
            set { m_nLayoutOriginalDpm = value; }
        }
        #endregion

        public override object Clone()
        {
            // The clone keeps PrintTicket null and LayoutOriginalDpm at zero; only the name and
            // the items are copied.
            LayoutInfo oClone = new LayoutInfo() { FileName = this.FileName };

            if (this.AssignmentItems != null) {
                oClone.AssignmentItems = this.AssignmentItems.Clone() as ArrayOfAssignmentItem;
            } else {
                // Overrides the field initializer's empty list so that a null source stays null in
                // the clone.
                oClone.AssignmentItems = null;
            }
            return oClone;
        }
    }
}
