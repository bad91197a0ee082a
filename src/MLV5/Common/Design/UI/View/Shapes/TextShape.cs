using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// テキストオブジェクトの図形: its text and its border are kept as separate drawings.
    /// </summary>
    public class TextShape : AreaShapeBase
    {
        private DrawingGroup m_oTextGroup;
        private DrawingGroup m_oBorderGroup;

        public TextShape(ShapesViewModelBase oObjectViewModel, DesignViewModelBase oViewModel, double dDpm)
            : base(EnumShapeType.Text, oObjectViewModel, oViewModel, dDpm)
        {
        }

        /// <summary>
        /// テキストと枠線の描画の設定（枠線がない場合はnull）: the border is drawn over the text.
        /// </summary>
        public void SetTextDrawing(DrawingGroup oTextGroup, DrawingGroup oBorderGroup)
        {
            m_oTextGroup = oTextGroup;
            m_oBorderGroup = oBorderGroup;
            DrawingGroup oGroup = new DrawingGroup();
            if (oTextGroup != null)
            {
                oGroup.Children.Add(oTextGroup);
            }
            if (oBorderGroup != null)
            {
                oGroup.Children.Add(oBorderGroup);
            }
            DrawGroup = oGroup;
            InvalidateVisual();
        }

        /// <summary>
        /// 枠線を除いたテキストの描画
        /// </summary>
        /// <param name="oBorderGroup">枠線の描画（ない場合はnull）</param>
        public DrawingGroup GetTextDrawingWithoutBorder(out DrawingGroup oBorderGroup)
        {
            oBorderGroup = m_oBorderGroup;
            return m_oTextGroup;
        }
    }
}
