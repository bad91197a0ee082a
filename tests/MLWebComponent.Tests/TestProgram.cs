using System;
using System.IO;
using System.Text;
using PrinterStandIn;
using TELRIVIA.MLV5.Common.Component;

namespace TELRIVIA.MLWebComponent.Tests
{
    /// <summary>
    /// What the port and print tests share: the program's own controller, built for an
    /// MLComponent (no licence asked on LAN and FILE), the test layouts, command text as bytes.
    /// </summary>
    internal static class TestProgram
    {
        public static readonly string LayoutFolder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(TestProgram).Assembly.EscapedCodeBase).LocalPath), "Layouts");
        public static readonly Encoding ShiftJis = Encoding.GetEncoding("Shift_JIS");

        static TestProgram()
        {
            new MLWebComponent();   // loads the process's common settings
        }

        public static ComponentController Controller(string sSetting, Protocols eProtocol = Protocols.Status3, MLComponentSettings oSettings = null)
        {
            return Setup(new ComponentController(EnumComponentType.MLComponent, oSettings ?? new MLComponentSettings(), new ComponentException()), sSetting, eProtocol);
        }

        public static ComponentController Setup(ComponentController oController, string sSetting, Protocols eProtocol = Protocols.Status3)
        {
            oController.Setting = sSetting;
            oController.Protocol = eProtocol;
            oController.Timeout = 1;
            return oController;
        }

        /// <summary>
        /// Command text with ^, { and } for ESC, STX and ETX, in the printer's encoding.
        /// </summary>
        public static byte[] Bytes(string sCommand)
        {
            return ShiftJis.GetBytes(sCommand.Replace('^', '\u001b').Replace('{', '\u0002').Replace('}', '\u0003'));
        }

        public static string Lan(Printer oPrinter)
        {
            return "LAN:127.0.0.1," + string.Join(",", oPrinter.Ports);
        }
    }
}
