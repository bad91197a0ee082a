using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// 形状コンテンツの基底クラス: a canvas that renders its drawing.
    /// </summary>
    public class ShapeContentBase : System.Windows.Controls.Canvas
    {
        /// <summary>
        /// 描画内容
        /// </summary>
        public DrawingGroup DrawGroup { get; protected set; }
    }
}
