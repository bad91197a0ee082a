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
	}
}
