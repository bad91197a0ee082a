using System;

namespace TELRIVIA.MLV5
{
    public struct IntSize
    {
        public IntSize(int width, int height) { throw new NotImplementedException(); }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
