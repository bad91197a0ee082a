using System;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5
{
    public static class Library
    {
        public static bool CanCreateSymbolObject() { throw new NotImplementedException(); }
        public static bool CheckCreateSymbolObject() { throw new NotImplementedException(); }
        public static double DotToPixel(double p0, int p1, double p2) { throw new NotImplementedException(); }
        public static bool EqualsFilePath(string p0, string p1) { throw new NotImplementedException(); }
        public static int ExchangeDpm(int p0, double p1, double p2) { throw new NotImplementedException(); }
        public static System.Windows.Media.DashStyle GetDashStyle(EnumLineType p0) { throw new NotImplementedException(); }
        public static double GetRotationAngle(EnumRotation p0) { throw new NotImplementedException(); }
        public static bool IsGs1DataBarNotExpanded(EnumSymbolTypes p0) { throw new NotImplementedException(); }
        /// <summary>
        /// Millimetres to printer dots at dDpm dots per millimetre, rounded to the nearest dot.
        /// </summary>
        public static int MmToDot(double dDpm, double dMm)
        {
            return (int)Math.Round(dDpm * dMm, MidpointRounding.AwayFromZero);
        }
        public static int MmToDot(double dDpm, decimal dMm)
        {
            return MmToDot(dDpm, (double)dMm);
        }
        public static decimal Pow(int p0, uint p1) { throw new NotImplementedException(); }
        public static int RoundRange(int p0, int p1, int p2) { throw new NotImplementedException(); }
        public static bool TryParse(string p0, out decimal p1) { throw new NotImplementedException(); }
    }
}
