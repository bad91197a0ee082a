/*
 * Shows a graphic object by rendering the print image drawing it is given when it is built.
 */
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// グラフィックオブジェクトの図形: its print image.
    /// </summary>
    public class GraphicShape : AreaShapeBase
    {
        /// <param name="oImageGroup">印刷イメージの描画</param>
        public GraphicShape(ShapesViewModelBase oObjectViewModel, DesignViewModelBase oViewModel, double dDpm, DrawingGroup oImageGroup)
            : base(EnumShapeType.Graphic, oObjectViewModel, oViewModel, dDpm)
        {
            // Setting DrawGroup also lets GetAreaShapeBrush make a brush for reverse areas; a null
            // image leaves the shape drawing nothing.
            DrawGroup = oImageGroup;
        }
    }
}
