using System;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Base of the builders of printer commands for one printer model.
    /// </summary>
    public abstract class CommandBuilder
    {
        /// <summary>
        /// A command that cannot be built; the message is the error key.
        /// </summary>
        public class BodyCommandBuilderException : Exception
        {
            public BodyCommandBuilderException(string sKey)
                : base(sKey)
            {
            }
        }

        protected TELRIVIA.MLV5.Common.Printer.Printer m_oPrinter;
        /// <summary>The encoding of the command text (the parts other than data).</summary>
        protected MLEncoding m_oAscIIEncoding;

        protected CommandBuilder(TELRIVIA.MLV5.Common.Printer.Printer oPrinter)
        {
            this.m_oPrinter = oPrinter;
            this.m_oAscIIEncoding = new MLEncoding("us-ascii");
        }

        /// <summary>
        /// Command text as stored (^, { and } for ESC, STX and ETX) with the control characters
        /// in their place.
        /// </summary>
        protected static string ToControlText(string sCommand)
        {
            return sCommand.Replace('^', '\u001b').Replace('{', '\u0002').Replace('}', '\u0003');
        }

        /// <summary>
        /// GS1 data marks the start of each AI with FNC1 (BEL, as the symbols take it); a text
        /// (bIsText) prints the data without the marks.
        /// </summary>
        public static string ReplaceAiIndicator(string sData, bool bIsText)
        {
            return bIsText ? sData.Replace("\u0007", string.Empty) : sData;
        }

        /// <summary>
        /// An input graphic's image for the label: the image file that the data names (a path,
        /// relative to the current folder), drawn on white into the graphic's area (SizeWidth by
        /// SizeHeight dots), keeping its proportions when IsFinenessRatio (the graphic then
        /// centres it), brought to whole bytes with white; its dark dots print. A file that
        /// cannot be read as an image leaves the graphic without one. The layout and its global
        /// layout are not needed for a file.
        /// </summary>
        public static void SetPrintInputGraphicData(Graphic oGraphic, string sData, MLFile oLayoutFile, MLFile oGlobalFile)
        {
            System.Drawing.Image oImage;
            try
            {
                oImage = System.Drawing.Image.FromFile(sData);
            }
            catch (Exception)
            {
                return;
            }
            using (oImage)
            {
                int nWidth = oGraphic.SizeWidth;
                int nHeight = oGraphic.SizeHeight;
                if (oGraphic.IsFinenessRatio)
                {
                    double dScale = Math.Min((double)nWidth / oImage.Width, (double)nHeight / oImage.Height);
                    nWidth = Math.Max(1, (int)Math.Round(oImage.Width * dScale));
                    nHeight = Math.Max(1, (int)Math.Round(oImage.Height * dScale));
                }
                using (System.Drawing.Bitmap oBitmap = new System.Drawing.Bitmap((nWidth + 7) / 8 * 8, (nHeight + 7) / 8 * 8))
                {
                    using (System.Drawing.Graphics oGraphics = System.Drawing.Graphics.FromImage(oBitmap))
                    {
                        oGraphics.Clear(System.Drawing.Color.White);
                        oGraphics.DrawImage(oImage, 0, 0, nWidth, nHeight);
                    }
                    oGraphic.SetPrintGraphicData(LibImage.GetPrintData(oBitmap), oBitmap.Width, oBitmap.Height);
                }
            }
        }
    }
}
