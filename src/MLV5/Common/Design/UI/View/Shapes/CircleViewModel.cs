/*
 * View model of a circle object, giving its design data typed as Circle.
 */
using TELRIVIA.MLV5.Common.Design.Data;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// 円オブジェクトViewModel
    /// </summary>
    public class CircleViewModel : ShapesViewModelBase
    {
        public CircleViewModel(Circle oObjectData) : base(oObjectData) { }

        public Circle MyData
        {
            // The constructor only takes a Circle, so this is null only when null was passed in.
            get { return ObjectData as Circle; }
        }
    }
}
