using System;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes.Primitives
{
    public class ErrorTip
    {
        public ErrorTip(string p0, string p1) { throw new NotImplementedException(); }
    }
}
