using System.Drawing;

namespace TELRIVIA.MLV5.Common
{
    public static class BitmapCheck
    {
        /// <summary>
        /// Whether bitmaps come out wrong (black) here: a bitmap drawn white does not read back
        /// white. Graphics printed from bitmaps would then print black.
        /// </summary>
        public static bool IsValidateBitmapBlack()
        {
            using (Bitmap oBitmap = new Bitmap(8, 8))
            {
                using (Graphics oGraphics = Graphics.FromImage(oBitmap))
                {
                    oGraphics.Clear(Color.White);
                }
                return oBitmap.GetPixel(0, 0).ToArgb() != Color.White.ToArgb();
            }
        }
    }
}
