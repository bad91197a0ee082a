using System;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class ShapesViewModelBase
    {
        public ShapesViewModelBase(TELRIVIA.MLV5.Common.Design.Data.DesignObject oObjectData) { throw new NotImplementedException(); }
        public TELRIVIA.MLV5.Common.Design.Data.DesignObject ObjectData { get { throw new NotImplementedException(); } }
        public bool IsEditMode { get; set; }
    }
}
