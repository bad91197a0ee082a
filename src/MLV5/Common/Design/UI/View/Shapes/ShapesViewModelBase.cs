using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// オブジェクトViewModelの基底クラス: the design object that a shape shows.
    /// </summary>
    public class ShapesViewModelBase
    {
        private DesignObject m_oObjectData;

        public ShapesViewModelBase(DesignObject oObjectData)
        {
            m_oObjectData = oObjectData;
        }

        /// <summary>
        /// オブジェクトデータ
        /// </summary>
        public DesignObject ObjectData
        {
            get { return m_oObjectData; }
        }

        /// <summary>
        /// 編集モードかどうか: outside it, only what is previewed and printed is shown.
        /// </summary>
        public bool IsEditMode { get; set; }
    }
}
