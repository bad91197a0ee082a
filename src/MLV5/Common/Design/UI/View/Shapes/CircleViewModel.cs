namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class CircleViewModel : ShapesViewModelBase
    {
        public CircleViewModel(TELRIVIA.MLV5.Common.Design.Data.Circle o) : base(o) { }
        public TELRIVIA.MLV5.Common.Design.Data.Circle MyData { get; set; }
    }
}
