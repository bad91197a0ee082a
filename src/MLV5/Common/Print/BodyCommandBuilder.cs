using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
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
		/// <summary>
		/// A command template or a replace format of a printer definition. Key names the command
		/// (the symbol type, Graphic, Reverse) or the placeholder ([CellSize]); SubKey, when given,
		/// names the variant (GetSumbolSubKey) or the value (an enum member, True, False) it is for.
		/// Format is command text (^, { and } for ESC, STX and ETX) or, for a placeholder, a .NET
		/// format of the values ({0:0000}).
		/// </summary>
		public class BodyCommandFormat
		{
			[XmlAttribute]
			public string Key { get; set; }
			[XmlAttribute]
			public string SubKey { get; set; }
			[XmlText]
			public string Format { get; set; }
		}
		public class ArrayOfBodyCommandFormat : List<BodyCommandFormat>
		{
			/// <summary>
			/// The format of the key for this sub key, else the one without a sub key; null when
			/// there is neither.
			/// </summary>
			public BodyCommandFormat Find(string sKey, string sSubKey)
			{
				return this.FirstOrDefault(oFormat => oFormat.Key == sKey && oFormat.SubKey == sSubKey)
					?? this.FirstOrDefault(oFormat => oFormat.Key == sKey && string.IsNullOrEmpty(oFormat.SubKey));
			}
		}

		/// <summary>The body commands built since ClearCommand.</summary>
		private List<byte> m_oCommand = new List<byte>();

		public BodyCommandBuilder(TELRIVIA.MLV5.Common.Printer.Printer oPrinter, PrintOperationSettings oPrintOperationSettings, List<SequencePrinterInfo> oSequencePrinterInfos, MLEdit oMLEdit)
			: base(oPrinter)
		{
			this.m_oPrintOperationSettings = oPrintOperationSettings;
			this.m_oSequencePrinterInfos = oSequencePrinterInfos;
			this.m_oMLEdit = oMLEdit;
			this.m_oBodyCommandFormatList = oPrinter.PrinterInfo.BodyCommandFormats;
			this.m_oReplaceFormatList = oPrinter.PrinterInfo.ReplaceFormats;
			this.m_oReplaceAnyFormatList = oPrinter.PrinterInfo.ReplaceAnyFormats;
		}

		/// <summary>
		/// The key of the error that made BuildCommad fail.
		/// </summary>
		public string ErrorKey { get; private set; }

		/// <summary>
		/// Builds the commands of a design object with its data for this label and adds them to
		/// the body. False, with ErrorKey, when the object cannot be printed.
		/// </summary>
		public bool BuildCommad(DesignObject oDesignObject, string sData, bool bIsMLComponent, ref bool bIsSuccess)
		{
			bIsSuccess = false;
			if (sData == "@NOT_PRINT_ITEM@")
			{
				return true;
			}
			try
			{
				switch (oDesignObject.ObjectType)
				{
					case EnumObjectType.TwoDimensionCode:
						this.BuildTwoDimensionCodeObjectCommand((TwoDimensionCode)oDesignObject, sData);
						break;
					case EnumObjectType.CompositeSymbol:
						this.BuildCompositeSymbolObjectCommand((CompositeSymbol)oDesignObject, sData);
						break;
					case EnumObjectType.Graphic:
						this.BuildGraphicObjectCommand((Graphic)oDesignObject, sData);
						break;
					case EnumObjectType.Circle:
						if (oDesignObject.GetPrintingMode(this.m_oPrinter.PrinterInfo) == EnumPrintingMode.Command)
						{
							this.BuildCircleObjectCommand((TELRIVIA.MLV5.Common.Design.Data.Circle)oDesignObject);
						}
						else
						{
							this.BuildGraphicModeObjectCommand(oDesignObject);
						}
						break;
					case EnumObjectType.Text:
						this.BuildGraphicModeObjectCommand(oDesignObject);
						break;
					default:
						throw new BodyCommandBuilderException("E_NotSupportCommand");
				}
			}
			catch (BodyCommandBuilderException ex)
			{
				this.ErrorKey = ex.Message;
				return false;
			}
			bIsSuccess = true;
			return true;
		}
		/// <summary>
		/// Whether a text prints on this label: it does when it has data.
		/// </summary>
		public static bool CanTextCommand(Text oText, string sData)
		{
			return !string.IsNullOrEmpty(sData);
		}

		/// <summary>
		/// The printer's circle command ("Circle") for a circle in command mode: the centre
		/// (GetCommandLocate), [Radius], [LineWidth] (BorderThickness) and [Section], the part of
		/// the circle drawn (Arc).
		/// </summary>
		private void BuildCircleObjectCommand(TELRIVIA.MLV5.Common.Design.Data.Circle oCircle)
		{
			string sCommand = GetCommand("Circle", null, new ReplaceAnyCommandParam());
			IntPoint oCenter = oCircle.GetCommandLocate();
			ReplaceLocateCommand(oCircle.Rotation, oCenter.X, oCenter.Y, ref sCommand);
			ReplaceBodyParam("[Radius]", ref sCommand, new object[] { oCircle.GetRadius() }, null);
			ReplaceBodyParam("[LineWidth]", ref sCommand, new object[] { oCircle.BorderThickness }, null);
			ReplaceBodyParam("[Section]", ref sCommand, new object[] { oCircle.Arc }, null);
			RegistCommand(oCircle, m_oAscIIEncoding.Encoding.GetBytes(sCommand));
		}

		/// <summary>
		/// The printer's graphic command ("Graphic") with an object's print image
		/// (GetGraphicData) at its position: a text, a circle in graphic mode. An object without
		/// an image prints nothing.
		/// </summary>
		private void BuildGraphicModeObjectCommand(DesignObject oDesignObject)
		{
			if (!m_oPrinter.PrinterInfo.GraphicCommand.Exist)
			{
				throw new BodyCommandBuilderException("E_NotSupportCommand");
			}
			int nWidth, nHeight;
			byte[] abData = oDesignObject.GetGraphicData(false, out nWidth, out nHeight);
			if (abData == null)
			{
				return;
			}
			string sCommand = GetCommand("Graphic", null, new ReplaceAnyCommandParam() { TwoColor = oDesignObject.PrintColor == EnumPrintColor.Red });
			ReplaceLocateCommand(oDesignObject.Rotation, oDesignObject.X, oDesignObject.Y, ref sCommand);
			RegistCommand(oDesignObject, ConvertGraphicCommand(nWidth / 8, nHeight / 8, abData, ref sCommand));
		}

		public void ClearCommand()
		{
			this.m_oCommand.Clear();
		}

		/// <summary>
		/// The body commands built since ClearCommand.
		/// </summary>
		public byte[] GetBytes()
		{
			return this.m_oCommand.ToArray();
		}

		/// <summary>
		/// The graphic command: its size in blocks of 8 by 8 dots ([GraphicWidth], [GraphicHeight])
		/// and the image bits in place of [Data].
		/// </summary>
		private byte[] ConvertGraphicCommand(int nWidthBlocks, int nHeightBlocks, byte[] abGraphicData, ref string sCommand)
		{
			this.ReplaceBodyParam("[GraphicWidth]", ref sCommand, new object[] { nWidthBlocks }, null);
			this.ReplaceBodyParam("[GraphicHeight]", ref sCommand, new object[] { nHeightBlocks }, null);
			byte[] abCommand = this.m_oAscIIEncoding.Encoding.GetBytes(sCommand);
			int nPos = sCommand.IndexOf("[Data]");
			return nPos < 0 ? abCommand : this.ReplaceByteData(abCommand, nPos, "[Data]".Length, abGraphicData);
		}

		/// <summary>Data in the printer's encoding.</summary>
		private byte[] GetByteData(string sData)
		{
			return this.m_oPrinter.BasicInfo.PrinterEncoding.GetBytes(sData);
		}
		private byte[] GetByteDataIBM00858(string sData)
		{
			return Encoding.GetEncoding("IBM00858").GetBytes(sData);
		}
		private byte[] GetByteDataShiftJIS(string sData)
		{
			return Encoding.GetEncoding("shift_jis").GetBytes(sData);
		}
		private byte[] GetByteDataUTF8(string sData)
		{
			return Encoding.UTF8.GetBytes(sData);
		}

		/// <summary>
		/// The command template of a key and sub key, with its optional parts ([TwoColor] ...) put
		/// in when their flag is set (ReplaceAnyFormats: Key the placeholder, SubKey the flag) and
		/// left out otherwise. A printer without the template cannot print the object.
		/// </summary>
		private string GetCommand(string sKey, string sSubKey, ReplaceAnyCommandParam oParam)
		{
			BodyCommandFormat oFormat = this.m_oBodyCommandFormatList.Find(sKey, sSubKey);
			if (oFormat == null)
			{
				throw new BodyCommandBuilderException("E_NotSupportCommand");
			}
			string sCommand = oFormat.Format;
			foreach (BodyCommandFormat oAny in this.m_oReplaceAnyFormatList)
			{
				bool bIsOn = (oAny.SubKey == "SQRCipherManual" && oParam.SQRCipherManual) || (oAny.SubKey == "SQRCipherAuto" && oParam.SQRCipherAuto)
					|| (oAny.SubKey == "MaxiMode2or3" && oParam.MaxiMode2or3) || (oAny.SubKey == "Counter" && oParam.Counter) || (oAny.SubKey == "TwoColor" && oParam.TwoColor);
				sCommand = sCommand.Replace(oAny.Key, bIsOn ? oAny.Format : string.Empty);
			}
			return ToControlText(sCommand);
		}

		/// <summary>The length of data in bytes, in the printer's encoding.</summary>
		private int GetDataLength(string sData)
		{
			return this.m_oPrinter.BasicInfo.PrinterEncoding.GetByteCount(sData);
		}
		private int GetDataLengthIBM00858(string sData)
		{
			return Encoding.GetEncoding("IBM00858").GetByteCount(sData);
		}
		private int GetDataLengthShiftJIS(string sData)
		{
			return Encoding.GetEncoding("shift_jis").GetByteCount(sData);
		}
		private int GetDataLengthUTF8(string sData)
		{
			return Encoding.UTF8.GetByteCount(sData);
		}

		/// <summary>
		/// The printer's sequence that an object's variable is, or null.
		/// </summary>
		public TELRIVIA.MLV5.Common.Print.SequencePrinterInfo GetSequencePrinterInfo(EnumVariableReference? eReference, VariableNumber oNumber)
		{
			return this.m_oSequencePrinterInfos.FirstOrDefault(oInfo => oInfo.Reference == eReference && oInfo.Number.Equals(oNumber));
		}

		/// <summary>
		/// The sub key of a symbol's template: the settings that choose it, those given, joined by
		/// commas, with "Version" for a QR code when the printer takes its version (e.g.
		/// "Auto,Version").
		/// </summary>
		private string GetSumbolSubKey(string sSymbolType, object oSetting1, object oSetting2, EnumMicroPDFMode? eMicroPDFMode, EnumInputMode? eInputMode, bool? bQRCodeVersionSupport)
		{
			object[] aoParts = { oSetting1, oSetting2, eMicroPDFMode, eInputMode, bQRCodeVersionSupport == true && sSymbolType.Contains("Qr") ? "Version" : null };
			return string.Join(",", aoParts.Where(oPart => oPart != null));
		}
		/// <summary>
		/// Whether a security QR code's data has a ciphered part: the part before the settings'
		/// separator. The data is left as it is.
		/// </summary>
		public bool HasSecurityQRCipheredData(SecurityQRSettings oSettings, ref string sData)
		{
			return !string.IsNullOrEmpty(oSettings.SeparatorSymbol) && !string.IsNullOrEmpty(sData) && sData.Contains(oSettings.SeparatorSymbol);
		}

		/// <summary>
		/// Whether a text's command made ahead of the print was put in its place; the builder
		/// makes none ahead (the component generates no fixed data commands), so every text is
		/// drawn for its label.
		/// </summary>
		public bool IsBuildCommadWithPregeneratedCommand(PrintOperationSettings oPrintOperationSettings, Text oText)
		{
			return false;
		}

		/// <summary>
		/// Adds an object's command to the body.
		/// </summary>
		private void RegistCommand(DesignObject oDesignObject, byte[] abCommand)
		{
			this.m_oCommand.AddRange(abCommand);
		}

		/// <summary>
		/// Puts the values of a placeholder into the command through its replace format: the
		/// format whose sub key is the first value's name (an enum member, True, False), else the
		/// one without a sub key, else the first value as it is. With an encoding, a text value
		/// counts as its length in bytes in it ([DataLength]). A DataMatrix's data and its
		/// AutoNullCount count as the bytes of its [Data]: the data padded with nulls to the count
		/// (GS1: to 2 less).
		/// </summary>
		private void ReplaceBodyParam(string sKey, ref string sCommand, object[] aoValues, Encoding oEncoding)
		{
			if (!sCommand.Contains(sKey))
			{
				return;
			}
			object[] aoArgs = aoValues.Select(oValue => oEncoding != null && oValue is string ? oEncoding.GetByteCount((string)oValue) : oValue).ToArray();
			if (sKey == "[DataLengthDataMatrix]" || sKey == "[DataLengthGS1DataMatrix]")
			{
				aoArgs = new object[] { Math.Max(this.GetDataLength((string)aoValues[0]), (int)aoValues[1] - (sKey == "[DataLengthGS1DataMatrix]" ? 2 : 0)) };
			}
			BodyCommandFormat oFormat = this.m_oReplaceFormatList.Find(sKey, Convert.ToString(aoArgs[0], CultureInfo.InvariantCulture));
			string sValue = oFormat == null ? Convert.ToString(aoArgs[0], CultureInfo.InvariantCulture) : string.Format(CultureInfo.InvariantCulture, oFormat.Format, aoArgs);
			sCommand = sCommand.Replace(sKey, sValue);
		}

		private byte[] ReplaceByteData(byte[] abCommand, int nPos, int nLength, byte[] abData)
		{
			return abCommand.Take(nPos).Concat(abData).Concat(abCommand.Skip(nPos + nLength)).ToArray();
		}

		/// <summary>
		/// Puts a Printer sequence's count into the counter part of a command: its step for each
		/// label ([CounterStep], its printer settings' Increment), the characters right of it that
		/// it leaves as they are ([CounterMask], MaskLeftLength) and its digits ([CounterLength]).
		/// </summary>
		private void ReplaceCounterCommand(SequencePrinterInfo oSequencePrinterInfo, ref string sCommand)
		{
			this.ReplaceBodyParam("[CounterStep]", ref sCommand, new object[] { oSequencePrinterInfo.SequencePrinterSettings.Increment }, null);
			this.ReplaceBodyParam("[CounterMask]", ref sCommand, new object[] { oSequencePrinterInfo.MaskLeftLength }, null);
			this.ReplaceBodyParam("[CounterLength]", ref sCommand, new object[] { oSequencePrinterInfo.Length }, null);
		}

		/// <summary>
		/// Puts the rotation ([Rotation]) and the position in dots ([PosH], [PosV]) into the command;
		/// the position moves by the label's offset on a multiple sheet.
		/// </summary>
		private void ReplaceLocateCommand(EnumRotation eRotation, int nX, int nY, ref string sCommand)
		{
			this.ReplaceBodyParam("[Rotation]", ref sCommand, new object[] { eRotation }, null);
			this.ReplaceBodyParam("[PosH]", ref sCommand, new object[] { nX + this.OffsetH }, null);
			this.ReplaceBodyParam("[PosV]", ref sCommand, new object[] { nY + this.OffsetV }, null);
		}
		public MLFile GlobalFile
		{
			get { return this.m_oGlobalFile; }
			set { this.m_oGlobalFile = value; }
		}
		public MLFile LayoutFile
		{
			get { return this.m_oLayoutFile; }
			set { this.m_oLayoutFile = value; }
		}
		public int OffsetH
		{
			get { return this.m_nOffsetH; }
			set { this.m_nOffsetH = value; }
		}
		public int OffsetV
		{
			get { return this.m_nOffsetV; }
			set { this.m_nOffsetV = value; }
		}
	}
}
