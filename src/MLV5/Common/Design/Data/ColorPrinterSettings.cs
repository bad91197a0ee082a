/*
 * Holds the colour printer choice for a design: driver name, paper kind, paper source kind and
 * landscape flag. Each setter raises a change notification only when the value really changes,
 * using the names in PropertyName. Clone copies the four fields directly, so building the copy
 * raises no notifications.
 */
namespace TELRIVIA.MLV5.Common.Design.Data
{
    using System;

    /// <summary>
    /// カラー印刷時の印刷情報設定
    /// </summary>
    [Serializable]
    public class ColorPrinterSettings : MLDataBase
    {
        /// <summary>
        /// プロパティー名の定義です。
        /// </summary>
        public class PropertyName
        {
            /// <summary>
            /// DriverName に対するプロパティー名
            /// </summary>
            public const string DriverName = "DriverName";
            /// <summary>
            /// Each constant equals the name of the property it is raised for.
            /// </summary>
            public const string PaperKind = "PaperKind";
            public const string PaperSourceKind = "PaperSourceKind";
            public const string LandScape = "LandScape";
        }

        // ユーザー定義（ユーザー定義は 256 以上を指定）
        public const int CustomPaperKind = 999;

        private string m_sDriverName = string.Empty;
        /// <summary>
        /// A new instance starts with PaperKind set to CustomPaperKind (999), an empty driver name,
        /// PaperSourceKind 256 and landscape off.
        /// </summary>
        private int m_nPaperKind = CustomPaperKind;
        private int m_nPaperSourceKind = 256;
        private bool m_bLandScape = false;

        /// <summary>
        /// カラープリンタ名
        /// </summary>
        public string DriverName
        {
            get { return this.m_sDriverName; }
            set
            {
                // Null differs from the initial empty string, so assigning null is stored and
                // notified.
                if (value != this.m_sDriverName)
                {
                    this.m_sDriverName = value;
                    this.NotifyPropertyChanged(PropertyName.DriverName);
                }
            }
        }

        /// <summary>
        /// 用紙サイズを指定（カスタム）
        /// </summary>
        public int PaperKind
        {
            get { return this.m_nPaperKind; }
            set
            {
                if (value != this.m_nPaperKind)
                {
                    this.m_nPaperKind = value;
                    this.NotifyPropertyChanged(PropertyName.PaperKind);
                }
            }
        }

        /// <summary>
        /// 給紙方向を指定（自動）
        /// </summary>
        public int PaperSourceKind
        {
            get { return this.m_nPaperSourceKind; }
            set
            {
                if (value != this.m_nPaperSourceKind)
                {
                    this.m_nPaperSourceKind = value;
                    this.NotifyPropertyChanged(PropertyName.PaperSourceKind);
                }
            }
        }

        /// <summary>
        /// ランドスケープ印刷
        /// </summary>
        public bool LandScape
        {
            get { return this.m_bLandScape; }
            set
            {
                if (value != m_bLandScape)
                {
                    this.m_bLandScape = value;
                    this.NotifyPropertyChanged(PropertyName.LandScape);
                }
            }
        }

        /// <summary>
        /// ディープコピー
        /// </summary>
        public override object Clone()
        {
            ColorPrinterSettings oClone = new ColorPrinterSettings();

            // Fields are written directly, so the clone raises no notifications; the driver name
            // string is shared, and strings cannot be changed in place.
            oClone.m_sDriverName = this.DriverName;
            oClone.m_nPaperKind = this.PaperKind;
            oClone.m_nPaperSourceKind = this.PaperSourceKind;
            oClone.m_bLandScape = this.LandScape;

            return oClone;
        }
    }
}
