using System;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class TextShape : AreaShapeBase
    {
        public System.Windows.Media.DrawingGroup GetTextDrawingWithoutBorder(out DrawingGroup p0) { throw new NotImplementedException(); }
    }
}
