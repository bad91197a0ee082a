using System;

namespace TELRIVIA.MLV5
{
    public struct IntSize
    {
        public IntSize(int width, int height)
            : this()
        {
            this.Width = width;
            this.Height = height;
        }
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
