/*
 * Checks what the component reads from the layout files in LayoutFolder: printer name, colour
 * support, sheet property text, header and tail layouts, input field lines, and where
 * SetPrnDataField puts a value in the print data. Most tests call MLWebComponent directly. The
 * version and cut tests use a ComponentController from NewController, which first creates a web
 * component so the common settings are loaded. The class is in the SettingsFile collection, so
 * xUnit does not run it in parallel with other classes in that collection. The cut test sends to a
 * local LAN listener that writes the bytes it receives to a temp capture file.
 */
using System;
using System.IO;
using TELRIVIA.MLV5.Common.Component;
using Xunit;

using static TELRIVIA.MLWebComponent.Tests.TestProgram;

namespace TELRIVIA.MLWebComponent.Tests
{
    /// <summary>
    /// J4, J5, J6 (SetPrnDataField) and J10 (Cut): the layout files under Layouts/ read by the
    /// component, and the cut command of the printer definition the layout names.
    /// </summary>
    [Collection("SettingsFile")]
    public class LayoutTests
    {

        /// <summary>
        /// Builds the full path of a named layout under LayoutFolder, which comes from TestProgram
        /// through the static using.
        /// </summary>
        private static string Layout(string sName)
        {
            return Path.Combine(LayoutFolder, sName);
        }

        /// <summary>
        /// The MLComponent controller of the program; the process's common settings are loaded by
        /// creating a web component first.
        /// </summary>
        private static ComponentController NewController(MLComponentSettings oSettings)
        {
            new MLWebComponent();
            return new ComponentController(EnumComponentType.MLComponent, oSettings, new ComponentException());
        }

        /// <summary>
        /// Each row gives the layout, its printer, whether that printer is colour, and the expected
        /// property text. {0} becomes the layout folder with a trailing separator, so the Body row
        /// expects a full path. A layout with no printer gives empty strings for both printer and
        /// property.
        /// </summary>
        [Theory]
        [InlineData("Body.mllayx", "MODEL-203", false, "1,50,30,1,{0}Global.mlgix")]
        [InlineData("Tail.mllayx", "MODEL-203", false, "5,52,30,2,")]          // 2 across: the 2nd row does not fit in 30 mm
        [InlineData("Color.mllayx", "Colour Label Driver", true, "-1,50,30,1,")]
        [InlineData("None.mllayx", "", false, "")]
        public void LayoutQueries_GivePrinterColourAndSheet(string sLayout, string sPrinter, bool bIsColor, string sProperty)
        {
            var oComponent = new MLWebComponent();
            oComponent.LayoutFile = Layout(sLayout);
            Assert.Equal(sPrinter, oComponent.GetPrinter());
            Assert.Equal(bIsColor, oComponent.IsColorPrinter());
            Assert.Equal(string.Format(sProperty, LayoutFolder + Path.DirectorySeparatorChar), oComponent.GetLayoutFileProperty());
        }

        [Fact]
        public void HeaderAndTailLayouts_AreTakenFromTheLayoutsFolder_OrGiveOneWhenThereIsNone()
        {
            var oComponent = new MLWebComponent();
            string sPath = null;
            oComponent.LayoutFile = Layout("Body.mllayx");
            // When the layout names a header or tail, the getters return 0 and write its full path
            // through the ref argument, and HeaderFile and TailFile then give the same paths.
            Assert.Equal(0, oComponent.GetHeaderLayoutFile(ref sPath));
            Assert.Equal(Layout("Head.mllayx"), sPath);
            Assert.Equal(0, oComponent.GetTailLayoutFile(ref sPath));
            Assert.Equal(Layout("Tail.mllayx"), sPath);
            Assert.Equal(Layout("Head.mllayx"), oComponent.HeaderFile);
            Assert.Equal(Layout("Tail.mllayx"), oComponent.TailFile);

            oComponent.LayoutFile = Layout("Head.mllayx");
            // A layout that names no header or tail makes both calls return 1 and set the path to
            // an empty string, and TailFile is then empty too.
            Assert.Equal(1, oComponent.GetHeaderLayoutFile(ref sPath));
            Assert.Equal("", sPath);
            Assert.Equal(1, oComponent.GetTailLayoutFile(ref sPath));
            Assert.Equal("", oComponent.TailFile);

            oComponent.LayoutFile = Layout("None.mllayx");
            Assert.Equal(1, oComponent.GetHeaderLayoutFile(ref sPath));
        }

        [Fact]
        public void NewerLayout_GivesTheVersionCodeWhenTheSettingAsksForIt_AndIsReadAgainWhenTheFileChanges()
        {
            // A GUID-named temp copy of Body.mllayx lets the test rewrite the version without
            // touching the shared layout.
            string sFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mllayx");
            string sBody = System.IO.File.ReadAllText(Layout("Body.mllayx"));
            try
            {
                // With IsFileForwardCompatibleError set, the FileVersion 2 copy written below is
                // refused, while the version 1 original reads normally.
                var oController = NewController(new MLComponentSettings { IsFileForwardCompatibleError = true });
                // The path is set before the file exists; the layout is only read later, by
                // GetPrinter.
                oController.LayoutFile = sFile;
                System.IO.File.WriteAllText(sFile, sBody);
                Assert.Equal("MODEL-203", oController.GetPrinter());

                System.IO.File.WriteAllText(sFile, sBody.Replace("<FileVersion>1<", "<FileVersion>2<"));
                // Moving the write time a minute ahead makes the rewritten file's time differ from
                // the first write, so the controller sees the change and reads the file again.
                System.IO.File.SetLastWriteTimeUtc(sFile, DateTime.UtcNow.AddMinutes(1));
                string sPath = null;
                // With the newer version, GetPrinter gives an empty string and the calls that
                // return codes give 1009.
                Assert.Equal("", oController.GetPrinter());
                Assert.Equal(1009, oController.GetHeaderLayoutFile(ref sPath));
                Assert.Equal(1009, oController.SetPrnDataField("Item", "X"));

                // A controller with default settings reads the same version 2 file without error.
                oController = NewController(new MLComponentSettings());
                oController.LayoutFile = sFile;
                Assert.Equal("MODEL-203", oController.GetPrinter());
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }

        [Fact]
        public void InputFields_AreTheInputsInInputOrder_AsTwelveItemLines()
        {
            var oComponent = new MLWebComponent();
            oComponent.LayoutFile = Layout("Body.mllayx");
            // Body.mllayx has three inputs, listed in input order. Each line has twelve
            // comma-separated items, and an index outside 0 to count - 1 gives an empty string.
            Assert.Equal(3, oComponent.GetInputCount());
            Assert.Equal("Price,1,Y0X0H20W80,6,1,0,0,0,1,P10.5NArial,0,100", oComponent.GetInputFields(0));
            Assert.Equal("Item,0,Y20X10H24W100,20,0,1,0,1,3,P12NArial,1,ABC", oComponent.GetInputFields(1));
            Assert.Equal("Print quantity,0,Y0X0H0W0,4,2,0,0,0,0,P12NArial,0,1", oComponent.GetInputFields(2));
            Assert.Equal("", oComponent.GetInputFields(3));
            Assert.Equal("", oComponent.GetInputFields(-1));

            oComponent.LayoutFile = Layout("QrGraphic.mllayx");     // its inputs leave out their settings
            Assert.Equal(2, oComponent.GetInputCount());
            // The line still has twelve items, the last one empty.
            Assert.Equal("Code,0,Y0X0H0W0,40,2,0,0,0,0,P0N,0,", oComponent.GetInputFields(0));

            oComponent.LayoutFile = Layout("None.mllayx");
            Assert.Equal(0, oComponent.GetInputCount());
            Assert.Equal("", oComponent.GetInputFields(0));
        }

        /// <summary>
        /// The value goes into the column mapped to the named input. Item fills column 1 of an
        /// empty TSV line, which leaves an empty first field. Print quantity adds a third CSV field
        /// and keeps the quoted comma. Price replaces the first space-separated PRN field.
        /// </summary>
        [Theory]
        [InlineData(PrnDataTypes.Tsv, "", "Item", "X", "\tX")]
        [InlineData(PrnDataTypes.Csv, "a,\"b,c\"", "Print quantity", "2", "a,\"b,c\",2")]
        [InlineData(PrnDataTypes.Prn, "a b c d", "Price", "9", "9 b c d")]
        public void SetPrnDataField_PutsTheValueIntoTheFieldsColumn(PrnDataTypes eType, string sPrnData, string sName, string sData, string sExpected)
        {
            var oComponent = new MLWebComponent();
            oComponent.LayoutFile = Layout("Body.mllayx");
            oComponent.PrnDataType = eType;
            oComponent.PrnData = sPrnData;
            Assert.Equal(0, oComponent.SetPrnDataField(sName, sData));
            Assert.Equal(sExpected, oComponent.PrnData);

            // An unknown field name, or a layout with no inputs, makes SetPrnDataField return 1.
            Assert.Equal(1, oComponent.SetPrnDataField("Unknown", "Y"));
            oComponent.LayoutFile = Layout("None.mllayx");
            Assert.Equal(1, oComponent.SetPrnDataField(sName, sData));
        }

        /// <summary>
        /// Only Body's printer takes the cut command. A layout with no printer or with an unknown
        /// model gives 53, and Color's printer gives 1008.
        /// </summary>
        [Theory]
        [InlineData("Body.mllayx", 0)]
        [InlineData("None.mllayx", 53)]
        [InlineData("Color.mllayx", 1008)]                                        // NotSupport
        [InlineData("Unknown model", 53)]
        public void Cut_SendsThePrintersCutCommandAndWaitsForItsAck(string sLayout, int nResult)
        {
            string sCapture = Path.GetTempFileName();
            string sLayoutFile = Layout(sLayout);
            var oPrinter = new PrinterStandIn.Printer(false, sCapture, 0);
            try
            {
                // The unknown-model case writes a copy of Body.mllayx with the model renamed,
                // named after the capture file, so the finally block can delete it by the same
                // derived name.
                if (sLayout == "Unknown model")
                {
                    sLayoutFile = sCapture + ".mllayx";
                    System.IO.File.WriteAllText(sLayoutFile, System.IO.File.ReadAllText(Layout("Body.mllayx")).Replace("MODEL-203", "MODEL-X"));
                }
                var oController = NewController(new MLComponentSettings());
                // The listener's first port on the loopback address is used, and a Timeout of 1
                // bounds the wait for the reply.
                oController.Setting = "LAN:127.0.0.1," + oPrinter.Ports[0];
                oController.Timeout = 1;
                // The port opens in every case; only Cut's result differs.
                Assert.Equal(0, oController.OpenPort(1));
                oController.LayoutFile = sLayoutFile;
                Assert.Equal(nResult, oController.Cut());
                oController.ClosePort();
                // Only a successful cut sends bytes, and they must match this exact command; in
                // each failing case the capture file stays empty.
                Assert.Equal(nResult == 0 ? "\u0002\u001bA\u001bCT1\u001bZ\u0003" : "", System.IO.File.ReadAllText(sCapture));
            }
            finally
            {
                // The listener is stopped and the temp files are removed even when an assertion
                // fails; File.Delete does not throw for a file that does not exist.
                oPrinter.Stop();
                System.IO.File.Delete(sCapture);
                System.IO.File.Delete(sCapture + ".mllayx");
            }
        }
    }
}
