using System;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class AreaShapeBase : ShapeBase
    {
        public Brush GetAreaShapeBrush() { throw new NotImplementedException(); }
        public double GetPixelX(Int32 p0) { throw new NotImplementedException(); }
        public double GetPixelY(Int32 p0) { throw new NotImplementedException(); }
        public void NotifyIntersectFrontReverseObjects(AreaShapeBase p0) { throw new NotImplementedException(); }
        public void ShowOverlay(bool p0, bool p1) { throw new NotImplementedException(); }
        public AreaShapeBase BlackWhiteShape { get; set; }
        public int DotHeight { get; set; }
        public IntRect DotRect { get; set; }
        public int DotWidth { get; set; }
        public DrawingGroup DrawGroup { get; set; }
        public IntRect DrawingRect { get; set; }
        public bool IsEnableObject { get; set; }
        public TELRIVIA.MLV5.Common.Design.EnumRotation Rotation { get; set; }
    }
}
