using System;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5
{
    public static class Library
    {
        /// <summary>
        /// Whether the label's visuals can be made on this thread: WPF controls can only be made
        /// on an STA thread.
        /// </summary>
        public static bool CanCreateSymbolObject()
        {
            try
            {
                new System.Windows.Controls.Canvas();
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
        /// <summary>
        /// Whether symbol objects can be drawn here (CanCreateSymbolObject), false when even the
        /// check cannot run; asked before every print, whatever the port.
        /// </summary>
        public static bool CheckCreateSymbolObject()
        {
            try
            {
                return CanCreateSymbolObject();
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Printer dots at dDpm dots per millimetre to pixels at dDpi pixels per inch.
        /// </summary>
        public static double DotToPixel(double dDpm, int nDot, double dDpi)
        {
            return nDot / dDpm / 25.4 * dDpi;
        }
        /// <summary>
        /// Whether two paths name the same file: their full paths are compared, ignoring case as
        /// Windows file names do.
        /// </summary>
        public static bool EqualsFilePath(string sPath1, string sPath2)
        {
            return string.Equals(System.IO.Path.GetFullPath(sPath1), System.IO.Path.GetFullPath(sPath2), StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// A length in dots at dOldDpm dots per millimetre to dots at dNewDpm, rounded to the
        /// nearest dot.
        /// </summary>
        public static int ExchangeDpm(int nDot, double dOldDpm, double dNewDpm)
        {
            return (int)Math.Round(nDot * dNewDpm / dOldDpm, MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// The pen's dashes for a line type: EnumLineType has only Solid.
        /// </summary>
        public static System.Windows.Media.DashStyle GetDashStyle(EnumLineType eLineType)
        {
            return System.Windows.Media.DashStyles.Solid;
        }
        /// <summary>
        /// The clockwise angle in degrees that draws an object of the given rotation, which turns
        /// counterclockwise (Rotation90 is drawn at 270).
        /// </summary>
        public static double GetRotationAngle(EnumRotation eRotation)
        {
            switch (eRotation)
            {
                case EnumRotation.Rotation90: return 270;
                case EnumRotation.Rotation180: return 180;
                case EnumRotation.Rotation270: return 90;
                default: return 0;
            }
        }
        /// <summary>
        /// Whether the symbol is a GS1 DataBar other than Expanded.
        /// </summary>
        public static bool IsGs1DataBarNotExpanded(EnumSymbolTypes eSymbolType)
        {
            return eSymbolType.ToString().StartsWith("Gs1_DataBar_") && eSymbolType != EnumSymbolTypes.Gs1_DataBar_Expanded;
        }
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
        public static decimal Pow(int nBase, uint nExponent)
        {
            decimal dResult = 1;
            for (uint i = 0; i < nExponent; i++)
            {
                dResult *= nBase;
            }
            return dResult;
        }
        /// <summary>
        /// The value brought into the range nMin to nMax.
        /// </summary>
        public static int RoundRange(int nValue, int nMin, int nMax)
        {
            return Math.Max(nMin, Math.Min(nMax, nValue));
        }
        /// <summary>
        /// Reads a number written with an optional sign, a decimal point and thousands separators.
        /// </summary>
        public static bool TryParse(string sValue, out decimal dValue)
        {
            return decimal.TryParse(sValue, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out dValue);
        }
    }
}
