using System;
using System.Text;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
	public partial class BodyCommandBuilder : TELRIVIA.MLV5.Common.Print.CommandBuilder
	{
		#region Private Member Variables
		#region Fields
		/// <summary>
		/// Per-printer sequence information, held as a list, so several printers can be tracked by
		/// one builder.
		/// </summary>
		private System.Collections.Generic.List<TELRIVIA.MLV5.Common.Print.SequencePrinterInfo> m_oSequencePrinterInfos;
		/// <summary>
		/// The layout file and the global file are kept as separate references, each an MLFile.
		/// </summary>
		private TELRIVIA.MLV5.Common.File.Data.MLFile m_oLayoutFile;
		private TELRIVIA.MLV5.Common.File.Data.MLFile m_oGlobalFile;
		private bool m_bIsA1Enabled;
		private TELRIVIA.MLV5.Common.Design.Data.SheetSettings m_oSheetSettings;
		private TELRIVIA.MLV5.Common.Design.Data.PrintDetailSettings m_oPrintDetailSettings;
		private TELRIVIA.MLV5.Common.Input.Data.PrintOperationSettings m_oPrintOperationSettings;
		/// <summary>
		/// Vertical and horizontal print position offsets, stored as integers.
		/// </summary>
		private int m_nOffsetV;
		private int m_nOffsetH;
		/// <summary>
		/// Three separate format lists are kept for replaceable fields, replace-any fields and body
		/// commands, all of the same nested array type.
		/// </summary>
		private BodyCommandBuilder.ArrayOfBodyCommandFormat m_oReplaceFormatList;
		private BodyCommandBuilder.ArrayOfBodyCommandFormat m_oReplaceAnyFormatList;
		private BodyCommandBuilder.ArrayOfBodyCommandFormat m_oBodyCommandFormatList;
		/// <summary>SubKey of Guardbar bitmap symbols</summary>
		private string[] m_oSubKeyGuardbarSymbol;
		/// <summary>SubKey of Ratio bitmap symbols</summary>
		private string[] m_oSubKeyRatioSymbol;
		/// <summary>SubKey of Data bitmap symbols</summary>
		private string[] m_oSubKeyDataSymbol;
		/// <summary>SubKey of Auto sizing bitmap symbols</summary>
		private string[] m_oSubKeyAutoSymbol;
		private MLEdit m_oMLEdit;
		/// <summary>
		/// Command generated ahead of time, kept alongside the builder's own lists.
		/// </summary>
		private MLV5.Common.Design.Data.GeneratedCommand m_oPregeneratedCommand;
		/// <summary>TRACE log handler.</summary>
		private TELRIVIA.MLV5.Common.Print.TraceLogHandler m_oTraceLogHandler;
		/// <summary>Windows font handler.</summary>
		private TELRIVIA.MLV5.Common.Print.WinFontLogHandler m_oWinFontLogHandler;
		/// <summary>Number of drawing times of Windows FONT</summary>
		private int m_nWinFontLogDrawingNumOfTimes;
		#endregion Fields
		#endregion Private Member Variables
		public class ArrayOfBodyCommandFormat
		{
		}
		public bool BuildCommad(DesignObject p0, string p1, bool p2, ref bool p3) { throw new NotImplementedException(); }
		public static bool CanTextCommand(Text p0, string p1) { throw new NotImplementedException(); }
		public void ClearCommand() { throw new NotImplementedException(); }
		private byte[] ConvertGraphicCommand(int p0, int p1, byte[] p2, ref string p3) { throw new NotImplementedException(); }
		private byte[] GetByteData(string p0) { throw new NotImplementedException(); }
		private byte[] GetByteDataIBM00858(string p0) { throw new NotImplementedException(); }
		private byte[] GetByteDataShiftJIS(string p0) { throw new NotImplementedException(); }
		private byte[] GetByteDataUTF8(string p0) { throw new NotImplementedException(); }
		private string GetCommand(string p0, string p1, ReplaceAnyCommandParam p2) { throw new NotImplementedException(); }
		private int GetDataLength(string p0) { throw new NotImplementedException(); }
		private int GetDataLengthIBM00858(string p0) { throw new NotImplementedException(); }
		private int GetDataLengthShiftJIS(string p0) { throw new NotImplementedException(); }
		private int GetDataLengthUTF8(string p0) { throw new NotImplementedException(); }
		public TELRIVIA.MLV5.Common.Print.SequencePrinterInfo GetSequencePrinterInfo(EnumVariableReference? p0, VariableNumber p1) { throw new NotImplementedException(); }
		private string GetSumbolSubKey(string p0, object p1, object p2, EnumMicroPDFMode? p3, EnumInputMode? p4, bool? p5) { throw new NotImplementedException(); }
		public bool HasSecurityQRCipheredData(SecurityQRSettings p0, ref string p1) { throw new NotImplementedException(); }
		public bool IsBuildCommadWithPregeneratedCommand(PrintOperationSettings p0, Text p1) { throw new NotImplementedException(); }
		private void RegistCommand(DesignObject p0, byte[] p1) { throw new NotImplementedException(); }
		private void ReplaceBodyParam(string p0, ref string p1, object[] p2, Encoding p3) { throw new NotImplementedException(); }
		private byte[] ReplaceByteData(byte[] p0, int p1, int p2, byte[] p3) { throw new NotImplementedException(); }
		private void ReplaceCounterCommand(SequencePrinterInfo p0, ref string p1) { throw new NotImplementedException(); }
		private void ReplaceLocateCommand(EnumRotation p0, int p1, int p2, ref string p3) { throw new NotImplementedException(); }
		public MLFile GlobalFile { get; set; }
		public MLFile LayoutFile { get; set; }
		public int OffsetH { get; set; }
		public int OffsetV { get; set; }
		private MLEncoding m_oAscIIEncoding;
		private TELRIVIA.MLV5.Common.Printer.Printer m_oPrinter;
	}
}
