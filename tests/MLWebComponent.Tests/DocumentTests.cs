using System;
using System.IO;
using TELRIVIA.MLV5.Common.Component;
using Xunit;

using static TELRIVIA.MLWebComponent.Tests.TestProgram;

namespace TELRIVIA.MLWebComponent.Tests
{
    /// <summary>
    /// J8 DRVX: what of document-mode printing runs without WPF. A colour layout prints only
    /// through a printer driver (DRVX), so a direct port refuses it before any printing.
    /// </summary>
    [Collection("SettingsFile")]
    public class DocumentTests
    {
        [Theory]
        [InlineData(0, 151)]    // PrinterTypeIncompatibleForPrintLayout
        [InlineData(1, 152)]    // ... ForOutputHeader
        [InlineData(2, 153)]    // ... ForOutputTail
        public void ColourLayout_IsRefusedOnAFilePort_AndNothingIsWritten(int nOutput, int nExpected)
        {
            string sFile = Path.GetTempFileName();
            try
            {
                var oController = Controller("FILE:" + sFile + ",0");
                Assert.Equal(0, oController.OpenPort(1));
                oController.LayoutFile = Path.Combine(LayoutFolder, "Color.mllayx");
                oController.PrnData = "";
                Assert.Equal(nExpected, nOutput == 0 ? oController.Output() : nOutput == 1 ? oController.OutputHeader() : oController.OutputTail());
                Assert.Equal(0, oController.ClosePort());
                Assert.Equal(0, new FileInfo(sFile).Length);
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }
    }
}
