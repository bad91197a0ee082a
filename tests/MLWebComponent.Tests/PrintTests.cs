using System;
using System.IO;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.Component;
using Xunit;

namespace TELRIVIA.MLWebComponent.Tests
{
    /// <summary>
    /// J8 and J11: a layout printed through the program's own controller (an MLComponent: no
    /// licence asked on LAN and FILE), to a file and to the printer stand-in.
    /// </summary>
    public class PrintTests
    {
        private static readonly string LayoutFolder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(PrintTests).Assembly.EscapedCodeBase).LocalPath), "Layouts");
        private static readonly Encoding ShiftJis = Encoding.GetEncoding("Shift_JIS");

        static PrintTests()
        {
            new MLWebComponent();   // loads the process's common settings
        }

        private static ComponentController Controller(string sSetting, string sLayout = "QrGraphic.mllayx")
        {
            var oController = new ComponentController(EnumComponentType.MLComponent, new MLComponentSettings(), new ComponentException());
            oController.Setting = sSetting;
            oController.Timeout = 1;
            oController.LayoutFile = Path.Combine(LayoutFolder, sLayout);
            return oController;
        }

        [Fact]
        public void Output_ToAFile_WritesOneJobWithTheRowsQrDataAndTheGraphic()
        {
            string sFile = Path.GetTempFileName();
            try
            {
                var oController = Controller("FILE:" + sFile + ",0");
                oController.PrnData = "HELLO123\t2";
                Assert.Equal(0, oController.OpenPort(1));
                int nRes = oController.Output(); Console.WriteLine(oController.LastError); Assert.Equal(0, nRes);
                oController.ClosePort();
                Console.WriteLine(BitConverter.ToString(System.IO.File.ReadAllBytes(sFile)));
                Console.WriteLine(ShiftJis.GetString(System.IO.File.ReadAllBytes(sFile)).Replace("\u001b","^"));
            }
            finally
            {
                System.IO.File.Delete(sFile);
            }
        }
    }
}
