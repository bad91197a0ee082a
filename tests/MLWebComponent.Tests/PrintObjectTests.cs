using System;
using System.IO;
using System.Linq;
using System.Text;
using PrinterStandIn;
using TELRIVIA.MLV5.Common.Component;
using Xunit;

using static TELRIVIA.MLWebComponent.Tests.TestProgram;

namespace TELRIVIA.MLWebComponent.Tests
{
    /// <summary>
    /// J8, the kinds of design objects: Layouts/ObjectsCircleText.mllayx (a circle a quarter of
    /// which prints, turned 90 degrees; a text whose variable takes the input field "Caption";
    /// an input graphic of 32 by 32 dots whose variable takes the image file named by "Photo",
    /// its proportions kept) printed through the program's own controller, built for an
    /// MLComponent, to a file and to the printer stand-in.
    /// </summary>
    public class PrintObjectTests
    {
        private const string Header = "{^A^A3V+000H+000^A102400400^ID00";
        /// <summary>The circle: its centre 40 dots right of and above X, Y; radius 40, line 2, section 1.</summary>
        private const string Ring = "^%1^V0080^H0340^FC040,002,1,0";

        private static ComponentController Controller(string sSetting, string sLayout, MLComponentSettings oSettings = null)
        {
            var oController = TestProgram.Controller(sSetting, Protocols.Status3, oSettings);
            oController.LayoutFile = sLayout;
            return oController;
        }

        /// <summary>
        /// A PNG file of 16 by 8 black pixels.
        /// </summary>
        private static string BlackImage()
        {
            string sFile = Path.GetTempFileName();
            using (var oBitmap = new System.Drawing.Bitmap(16, 8))
            {
                using (var oGraphics = System.Drawing.Graphics.FromImage(oBitmap))
                {
                    oGraphics.Clear(System.Drawing.Color.Black);
                }
                oBitmap.Save(sFile, System.Drawing.Imaging.ImageFormat.Png);
            }
            return sFile;
        }

        /// <summary>
        /// Checks the job of a label with the text and the image, and gives the text's image
        /// (its size in blocks of 8 dots first).
        /// </summary>
        private static byte[] TextImageOf(byte[] abJob, byte[] abAfterText)
        {
            byte[] abHead = Bytes(Header + Ring + "^%0^V0140^H0040^GB");
            Assert.Equal(abHead, abJob.Take(abHead.Length));
            int nBlocks = int.Parse(Encoding.ASCII.GetString(abJob, abHead.Length, 3)) * int.Parse(Encoding.ASCII.GetString(abJob, abHead.Length + 3, 3));
            Assert.Equal(abAfterText, abJob.Skip(abHead.Length + 6 + nBlocks * 8));
            return abJob.Skip(abHead.Length).Take(6 + nBlocks * 8).ToArray();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Output_PrintsTheCircleByItsCommand_AndTheTextAndTheInputGraphicAsImages(bool bIsLan)
        {
            string sCapture = Path.GetTempFileName();
            string sImage = BlackImage();
            var oPrinter = bIsLan ? new Printer(false, sCapture, 0) : null;
            try
            {
                var oController = Controller(bIsLan ? "LAN:127.0.0.1," + oPrinter.Ports[0] : "FILE:" + sCapture + ",0", Path.Combine(LayoutFolder, "ObjectsCircleText.mllayx"));
                Assert.Equal(0, oController.OpenPort(1));
                oController.PrnData = "Hello\t" + sImage;
                Assert.Equal(0, oController.Output());
                oController.PrnData = "\t" + sImage + ".none";     // no text, no image file: neither prints
                Assert.Equal(0, oController.Output());
                oController.ClosePort();

                // The image, 32 by 16 dots when its proportions are kept, is centred in its area.
                byte[] abAfterText = Bytes("^%0^V0158^H0200^GB004002").Concat(Enumerable.Repeat((byte)0xFF, 64)).Concat(Bytes("^Q1^Z}" + Header + Ring + "^Q1^Z}")).ToArray();
                byte[] abText = TextImageOf(System.IO.File.ReadAllBytes(sCapture), abAfterText);
                Assert.InRange(int.Parse(Encoding.ASCII.GetString(abText, 3, 3)) * 8, 34, 48);   // 12 points are 34 dots
                Assert.Contains(abText.Skip(6), b => b != 0);
            }
            finally
            {
                if (oPrinter != null)
                {
                    oPrinter.Stop();
                }
                System.IO.File.Delete(sCapture);
                System.IO.File.Delete(sImage);
            }
        }

        /// <summary>
        /// Body.mllayx holds a circle among its input objects too: only the input fields take
        /// columns of the print data (Price, Item, Print quantity).
        /// </summary>
        [Fact]
        public void Output_OfALayoutWithAFigureOnItsInputScreen_PrintsTheRowsQuantity()
        {
            string sFile = Path.GetTempFileName();
            try
            {
                var oController = Controller("FILE:" + sFile + ",0", Path.Combine(LayoutFolder, "Body.mllayx"));
                Assert.Equal(0, oController.OpenPort(1));
                oController.PrnData = "100\tABC\t2";
                Assert.Equal(0, oController.Output());
                oController.ClosePort();
                Assert.Equal(Bytes(Header + "^%0^V0080^H0360^FC040,002,0,0^Q2^Z}"), System.IO.File.ReadAllBytes(sFile));
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }

        [Theory]
        [InlineData("Circle", "Rectangle")]
        [InlineData("<ErrorSettings />", "<ErrorSettings><IsGraphicConvert>true</IsGraphicConvert></ErrorSettings>")]   // the image file is missing
        public void Output_OfAnObjectItCannotBuild_GivesTheBuildersError_AndPrintsNothing(string sFind, string sReplace)
        {
            string sFile = Path.GetTempFileName();
            string sLayout = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mllayx");
            try
            {
                System.IO.File.WriteAllText(sLayout, System.IO.File.ReadAllText(Path.Combine(LayoutFolder, "ObjectsCircleText.mllayx")).Replace(sFind, sReplace));
                var oController = Controller("FILE:" + sFile + ",0", sLayout);
                Assert.Equal(0, oController.OpenPort(1));
                oController.PrnData = "Hello\t" + sFile + ".none";
                Assert.Equal(202, oController.Output());
                oController.ClosePort();
                Assert.Equal(0, new FileInfo(sFile).Length);
            }
            finally
            {
                System.IO.File.Delete(sFile);
                System.IO.File.Delete(sLayout);
            }
        }

        [Fact]
        public void Output_WithTheFontTraceLogOn_WritesEachDrawingOfTheText()
        {
            string sFile = Path.GetTempFileName();
            string sFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            try
            {
                var oSettings = new MLComponentSettings { IsWindowsFontTraceLog = true, WindowsFontTraceLogFolder = sFolder, WindowsFontDrawingNumberOfTimes = 2 };
                var oController = Controller("FILE:" + sFile + ",0", Path.Combine(LayoutFolder, "ObjectsCircleText.mllayx"), oSettings);
                Assert.Equal(0, oController.OpenPort(1));
                oController.PrnData = "Hello";
                Assert.Equal(0, oController.Output());
                oController.ClosePort();

                string[] asLog = System.IO.File.ReadAllLines(Path.Combine(sFolder, "WinFontLog.log"));
                Assert.Equal(new[] { "0,0", "1", "1", "Caption", "DejaVu Sans 12pt" }, asLog[0].Split('\t').Skip(2));
                Assert.Equal(new[] { "\t1: ", "\t2: " }, asLog.Skip(1).Select(s => s.Substring(0, 4)));
                Assert.EndsWith("as the first", asLog[2]);
                Assert.Equal(2, Directory.GetFiles(sFolder, "*.png").Length);
            }
            finally
            {
                System.IO.File.Delete(sFile);
                if (Directory.Exists(sFolder))
                {
                    Directory.Delete(sFolder, true);
                }
            }
        }

        /// <summary>
        /// J17: a circle moved from a printer of 8 dots/mm to one of 12: position, size and line
        /// scaled (rounded half away from zero), the height held to the printable area's height
        /// and the width to its width on a label printer, not on a colour printer.
        /// </summary>
        [Theory]
        [InlineData(TELRIVIA.MLV5.Common.InputSetting.EnumDeviceType.TelriviaPrinter, 100)]
        [InlineData(TELRIVIA.MLV5.Common.InputSetting.EnumDeviceType.ColorPrinter, 120)]
        public void CircleExchangeDpm_ScalesItsPositionAndSize_WithinTheDevicesBounds(TELRIVIA.MLV5.Common.InputSetting.EnumDeviceType eDeviceType, int nSize)
        {
            var oCircle = new TELRIVIA.MLV5.Common.Design.Data.Circle { X = 3, Y = 40, Width = 80, Height = 80, BorderThickness = 2 };
            oCircle.ExchangeDpm(8, 12, new TELRIVIA.MLV5.Common.Printer.PrinterInfo { Area = new TELRIVIA.MLV5.IntSize(832, 100) }, eDeviceType);
            Assert.Equal(new[] { 5, 60, 120, nSize, 3 }, new[] { oCircle.X, oCircle.Y, oCircle.Width, oCircle.Height, oCircle.BorderThickness });
        }
    }
}
