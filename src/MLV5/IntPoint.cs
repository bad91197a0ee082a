using System;

namespace TELRIVIA.MLV5
{
    public struct IntPoint
    {
        public IntPoint(int x, int y) { throw new NotImplementedException(); }
        public IntPoint(double x, double y) { throw new NotImplementedException(); }
        public int X { get; set; }
        public int Y { get; set; }
    }
}
