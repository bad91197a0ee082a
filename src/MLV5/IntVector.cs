namespace TELRIVIA.MLV5
{
    public struct IntVector
    {
        public int X { get; set; }
        public int Y { get; set; }
    }
}
