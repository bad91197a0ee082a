namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// The bounds of the printer's circle command, in dots.
    /// </summary>
    public class ArcCommand
    {
        public int RadiusMin { get; set; }
        public int RadiusMax { get; set; }
        public int ThicknessMin { get; set; }
        public int ThicknessMax { get; set; }

        /// <summary>
        /// Whether the command draws a shape of this size: a circle (height equal to width) whose
        /// radius and line thickness are within the bounds.
        /// </summary>
        public bool InBounds(int nHeight, int nWidth, int nThickness)
        {
            int nRadius = nWidth / 2;
            return nHeight == nWidth
                && this.RadiusMin <= nRadius && nRadius <= this.RadiusMax
                && this.ThicknessMin <= nThickness && nThickness <= this.ThicknessMax;
        }
    }
}
