/*
 * Holds a design's objects and its groupings as two serializable collections, both created empty.
 * The DesignObjects attributes tell XmlSerializer which DesignObject subclasses may appear in the
 * list, and Clone copies both collections through their own Clone, keeping null as null.
 */
using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// 印面情報を保持する設定を提供します。
    /// </summary>
    [Serializable]
    public class DesignObjectSettings : MLDataBase
    {
        #region フィールド

        /// <summary>
        /// Both lists start empty rather than null, but the setters accept null, so either list can
        /// hold null after an assignment or a Clone of a null list.
        /// </summary>
        private ArrayOfDesignObject m_oDesignObjects = new ArrayOfDesignObject();
        private ArrayOfDesignGroup m_oDesignGroups = new ArrayOfDesignGroup();

        #endregion

        #region インスタンス変数

        /// <summary>
        /// オブジェクトのリスト
        /// </summary>
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(Reverse))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(Triangle))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(RedArea))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(Command))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(Rfid))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(Table))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(Rectangle))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(Circle))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(AutoShape))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(Text))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(Barcode))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(TwoDimensionCode))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(CompositeSymbol))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(Graphic))]
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(Line))]
        public ArrayOfDesignObject DesignObjects
        {
            // XmlSerializer writes each element under the name and namespace of its listed type
            // and reads it back as that type; a subclass not listed above cannot be serialized in
            // this list.
            get { return m_oDesignObjects; }
            set
            {
                // Replacing the list raises DesignObjects; adding to or removing from the existing
                // list does not pass through this setter.
                if (value != m_oDesignObjects)
                {
                    m_oDesignObjects = value;
                    this.NotifyPropertyChanged("DesignObjects");
                }
            }
        }


        /// <summary>
        /// グループ化した場合に使用する情報
        /// </summary>
        [XmlArrayItem(Namespace = "TELRIVIA.MLV5.Common.Design.Data", Type = typeof(DesignGroupItem), ElementName = "Group")]
        public ArrayOfDesignGroup DesignGroups
        {
            // Group items are written as elements named Group instead of the type name.
            get { return m_oDesignGroups; }
            set
            {
                if (value != m_oDesignGroups)
                {
                    m_oDesignGroups = value;
                    this.NotifyPropertyChanged("DesignGroups");
                }
            }
        }

        #endregion

        #region コンストラクタ

        public DesignObjectSettings()
            : base()
        {
        }

        #endregion

        #region メソッド
        /// <summary>
        /// ディープコピー
        /// </summary>
        public override object Clone()
        {
            DesignObjectSettings oNew = new DesignObjectSettings();

            // Each list's own Clone produces the deep copy, which is assigned through the setters.
            // A null source list gives a null list in the copy rather than the empty default.
            if (this.DesignObjects != null)
            {
                oNew.DesignObjects = this.DesignObjects.Clone() as ArrayOfDesignObject;
            }
            else
            {
                oNew.DesignObjects = null;
            }

            if (this.DesignGroups != null)
            {
                oNew.DesignGroups = this.DesignGroups.Clone() as ArrayOfDesignGroup;
            }
            else
            {
                oNew.DesignGroups = null;
            }

            return oNew;
        }
        #endregion
    }
}
