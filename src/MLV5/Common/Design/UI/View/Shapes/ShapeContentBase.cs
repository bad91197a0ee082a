using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class ShapeContentBase : System.Windows.Controls.Canvas
    {
        protected DrawingGroup DrawGroup { get; set; }
    }
}
