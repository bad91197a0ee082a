/*
 * Builds printer command bytes for two-dimensional codes, composite symbols and graphics placed on
 * a label design. Each builder first rejects objects the printer cannot handle. It then fetches a
 * text template through GetCommand and fills the location and parameter placeholders in that
 * string. The string is converted to bytes, and encoded data bytes are spliced over the [Data]
 * marker (and, for ciphered Security QR, the [Cipher] marker) before RegistCommand receives the
 * result. Within each builder the steps keep a fixed order: reset m_oPregeneratedCommand, fetch
 * the template, replace text placeholders, convert to bytes, then splice in the data.
 */
using System;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>構成コマンド作成クラス</summary>
    public partial class BodyCommandBuilder : CommandBuilder
    {
        /// <summary>
        /// Builds and registers one command for a 2D code. The settings decide the template
        /// variant, the text encoding and the parameter values. The design data is encoded and
        /// spliced in as bytes; for Security QR it is first split into a cipher part and a plain
        /// part. Throws BodyCommandBuilderException with E_NotSupportCommand when the printer's
        /// supported symbol list has no entry of this type.
        /// </summary>
        private void BuildTwoDimensionCodeObjectCommand(TwoDimensionCode oTwoDimensionCode, string sDesignObjectData)
        {
            if (!m_oPrinter.PrinterInfo.SupportSymbols.Any(oElement => oElement.Type == oTwoDimensionCode.TwoDimensionCodeType))
            {
                throw new BodyCommandBuilderException("E_NotSupportCommand");
            }

            // Only the mode relevant to the symbol type is set; the others stay null when passed
            // to GetSumbolSubKey.
            EnumMicroPDFMode? oMicroPdfMode = null;
            EnumInputMode? oInputMode = null;
            bool isSpecialInputmode = false;
            // The as-casts expect the settings object to match the symbol type; a mismatched
            // object gives null, and the property access then throws.
            switch (oTwoDimensionCode.TwoDimensionCodeType)
            {
                case EnumSymbolTypes.MicroPdf:
                    oMicroPdfMode = (oTwoDimensionCode.TwoDimensionCodeSettings as MicroPDFSettings).Mode;
                    break;
                case EnumSymbolTypes.MicroQr:
                    oInputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as MicroQRSettings).InputMode;
                    break;
                case EnumSymbolTypes.QrCode_Model1:
                    oInputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as QRModelOneSettings).InputMode;
                    break;
                case EnumSymbolTypes.QrCode_Model2:
                    oInputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as QRModelTwoSettings).InputMode;
                    break;
                case EnumSymbolTypes.SecurityQr:
                    oInputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as SecurityQRSettings).InputMode;
                    // Security QR sets this flag, which later forces the version-support flag to
                    // false.
                    isSpecialInputmode = true;
                    break;
                case EnumSymbolTypes.Gs1_QrCode:
                    oInputMode = (oTwoDimensionCode.TwoDimensionCodeSettings as GS1QRSettings).InputMode;
                    break;
            }

            #region Common
            // Example: a printer with QRCodeVersionSupport true still passes false here for
            // SecurityQr, but true for QrCode_Model2.
            bool bQRCodeVersionSupport = m_oPrinter.PrinterInfo.SymbolCommand.QRCodeVersionSupport && !isSpecialInputmode;
            // The type name plus the modes and flag chosen above form the sub-key that GetCommand
            // uses with the type name to select the template.
            string sKeyBarType = GetSumbolSubKey(oTwoDimensionCode.TwoDimensionCodeType.ToString(), null, null, oMicroPdfMode, oInputMode, bQRCodeVersionSupport);

            // Non-QR symbols keep Encoding.Default. For QR-family settings, GS1 QR or Binary input
            // uses the selected DataEncoding, which stays Default if it matches none of the three
            // cases. Other input modes use the printer's own encoding.
            Encoding encoding = Encoding.Default;
            if (oTwoDimensionCode.TwoDimensionCodeSettings is BaseQRSettings)
            {
                BaseQRSettings oBaseQRSettings = oTwoDimensionCode.TwoDimensionCodeSettings as BaseQRSettings;
                if (oBaseQRSettings is GS1QRSettings || oBaseQRSettings.InputMode == EnumInputMode.Binary)
                {
                    switch (oBaseQRSettings.DataEncoding)
                    {
                        case EnumDataEncoding.IBM00858:
                            encoding = Encoding.GetEncoding("IBM00858");
                            break;
                        case EnumDataEncoding.ShiftJIS:
                            encoding = Encoding.GetEncoding("shift_jis"); // Shift_JIS
                            break;
                        case EnumDataEncoding.UTF8:
                            encoding = Encoding.UTF8;
                            break;
                    }
                }
                else
                {
                    // Non-binary QR input follows the printer's configured encoding and ignores
                    // the DataEncoding setting.
                    encoding = m_oPrinter.BasicInfo.PrinterEncoding;
                }
            }

            // The two cipher flags are mutually exclusive; both stay false unless a Security QR
            // carries ciphered data.
            bool hasSQRCipheredData_manual = false;
            bool hasSQRCipheredData_auto = false;
            bool hasMaxi_mode2or3 = false;

            if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.SecurityQr)
            {
                SecurityQRSettings securitySetting = oTwoDimensionCode.TwoDimensionCodeSettings as SecurityQRSettings;

                // The data is passed by ref, so this call can replace the design data string used
                // by everything below.
                if (this.HasSecurityQRCipheredData(securitySetting, ref sDesignObjectData))
                {
                    // Auto input mode marks the auto variant; any other input mode marks the
                    // manual one.
                    hasSQRCipheredData_auto = (securitySetting.InputMode == EnumInputMode.Auto);
                    hasSQRCipheredData_manual = !hasSQRCipheredData_auto;
                }
            }

            if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.MaxiCode)
            {
                MAXICodeSettings maxiSettings = oTwoDimensionCode.TwoDimensionCodeSettings as MAXICodeSettings;
                // Only the two Delivery modes set this flag, which also gates the service class,
                // country code and post code replacements below.
                hasMaxi_mode2or3 = (maxiSettings.Mode == EnumMAXICodeMode.Delivery_AlphaNumeric || maxiSettings.Mode == EnumMAXICodeMode.Delivery_Numeric);
            }

            // These flags go to GetCommand together with the symbol type and sub-key, so the
            // fetched template can differ per cipher variant and MaxiCode mode.
            ReplaceAnyCommandParam oReplaceAnyCommandParam = new ReplaceAnyCommandParam()
            {
                SQRCipherManual = hasSQRCipheredData_manual,
                SQRCipherAuto = hasSQRCipheredData_auto,
                MaxiMode2or3 = hasMaxi_mode2or3
            };

            // A fresh GeneratedCommand is assigned before every GetCommand call in this file.
            m_oPregeneratedCommand = new GeneratedCommand();

            string sGeneratedCommand = GetCommand(oTwoDimensionCode.TwoDimensionCodeType.ToString(), sKeyBarType, oReplaceAnyCommandParam);
            // Location placeholders are filled first, from rotation and X/Y, before any
            // type-specific ones.
            ReplaceLocateCommand(oTwoDimensionCode.Rotation, oTwoDimensionCode.X, oTwoDimensionCode.Y, ref sGeneratedCommand);
            #endregion

            // Stays 0 unless a DataMatrix type sets it; a value above the data length pads the
            // data with zero bytes further down.
            int nAutoNullCount = 0;
            // Only Security QR fills this; it splits the design data into cipher and plain parts
            // in the Cipher region.
            string sSQRSeperator = string.Empty;

            #region Optional
            // Each case replaces the bracketed placeholders for its symbol type, passing values as
            // an object array and no encoding.
            switch (oTwoDimensionCode.TwoDimensionCodeType)
            {
                case EnumSymbolTypes.Pdf417:
                    PDF417Settings oPDF417Settings = oTwoDimensionCode.TwoDimensionCodeSettings as PDF417Settings;
                    ReplaceBodyParam("[ModuleWidth]", ref sGeneratedCommand, new object[] { oPDF417Settings.MinModuleWidth }, null);
                    ReplaceBodyParam("[ModuleHeight]", ref sGeneratedCommand, new object[] { oPDF417Settings.MinModulePitch }, null);
                    ReplaceBodyParam("[SecurityLevel]", ref sGeneratedCommand, new object[] { oPDF417Settings.SecurityLevel }, null);
                    ReplaceBodyParam("[DataCodeword]", ref sGeneratedCommand, new object[] { oPDF417Settings.IsAutoDataCodeWord, oPDF417Settings.DataCodeWord }, null);
                    ReplaceBodyParam("[SymbolLines]", ref sGeneratedCommand, new object[] { oPDF417Settings.IsAutoSymbolLineCount, oPDF417Settings.SymbolLineCount }, null);
                    ReplaceBodyParam("[Truncate]", ref sGeneratedCommand, new object[] { oPDF417Settings.IsTruncationPrint }, null);
                    break;
                case EnumSymbolTypes.MicroPdf:
                    MicroPDFSettings oMicroPDFSettings = oTwoDimensionCode.TwoDimensionCodeSettings as MicroPDFSettings;
                    ReplaceBodyParam("[ModuleWidth]", ref sGeneratedCommand, new object[] { oMicroPDFSettings.MinModuleWidth }, null);
                    ReplaceBodyParam("[ModuleHeight]", ref sGeneratedCommand, new object[] { oMicroPDFSettings.MinModulePitch }, null);
                    ReplaceBodyParam("[MicroPdfDataCodeword]", ref sGeneratedCommand, new object[] { oMicroPDFSettings.DataCodeWord }, null);
                    // MicroPDF has no auto option here: false fills the auto position that PDF417
                    // fills with IsAutoSymbolLineCount.
                    ReplaceBodyParam("[SymbolLines]", ref sGeneratedCommand, new object[] { false, oMicroPDFSettings.SymbolLineCount }, null);
                    break;
                case EnumSymbolTypes.DataMatrix:
                    DataMatrixECC200Settings oDataMatrixECC200Settings = oTwoDimensionCode.TwoDimensionCodeSettings as DataMatrixECC200Settings;
                    ReplaceBodyParam("[CellSizeX]", ref sGeneratedCommand, new object[] { oDataMatrixECC200Settings.CellSizeH }, null);
                    ReplaceBodyParam("[CellSizeY]", ref sGeneratedCommand, new object[] { oDataMatrixECC200Settings.CellSizeV }, null);
                    ReplaceBodyParam("[CellNumber]", ref sGeneratedCommand, new object[] { oDataMatrixECC200Settings.CellParLine }, null);
                    ReplaceBodyParam("[CellLines]", ref sGeneratedCommand, new object[] { oDataMatrixECC200Settings.LineCount }, null);
                    // Saved for the zero-byte padding and for the DataMatrix length placeholders.
                    nAutoNullCount = oDataMatrixECC200Settings.AutoNullCount;
                    break;
                case EnumSymbolTypes.Gs1_DataMatrix:
                    GS1DataMatrixSettings oGS1DataMatrixSettings = oTwoDimensionCode.TwoDimensionCodeSettings as GS1DataMatrixSettings;
                    ReplaceBodyParam("[CellSizeX]", ref sGeneratedCommand, new object[] { oGS1DataMatrixSettings.CellSizeH }, null);
                    ReplaceBodyParam("[CellSizeY]", ref sGeneratedCommand, new object[] { oGS1DataMatrixSettings.CellSizeV }, null);
                    ReplaceBodyParam("[CellNumber]", ref sGeneratedCommand, new object[] { oGS1DataMatrixSettings.CellParLine }, null);
                    ReplaceBodyParam("[CellLines]", ref sGeneratedCommand, new object[] { oGS1DataMatrixSettings.LineCount }, null);
                    nAutoNullCount = oGS1DataMatrixSettings.AutoNullCount;
                    break;
                case EnumSymbolTypes.QrCode_Model1:
                    QRModelOneSettings oQRModelOneSettings = oTwoDimensionCode.TwoDimensionCodeSettings as QRModelOneSettings;
                    ReplaceBodyParam("[ErrorCollectionLevel]", ref sGeneratedCommand, new object[] { oQRModelOneSettings.ErrorCorrectionLevel }, null);
                    ReplaceBodyParam("[CellSize]", ref sGeneratedCommand, new object[] { oQRModelOneSettings.CellSize }, null);
                    ReplaceBodyParam("[DataMode]", ref sGeneratedCommand, new object[] { oQRModelOneSettings.InputMode }, null);
                    // The Version enum is passed as its integer value, as for the other QR types.
                    ReplaceBodyParam("[Version]", ref sGeneratedCommand, new object[] { (int)oQRModelOneSettings.Version }, null);
                    break;
                case EnumSymbolTypes.QrCode_Model2:
                    QRModelTwoSettings oQRModelTwoSettings = oTwoDimensionCode.TwoDimensionCodeSettings as QRModelTwoSettings;
                    ReplaceBodyParam("[ErrorCollectionLevel]", ref sGeneratedCommand, new object[] { oQRModelTwoSettings.ErrorCorrectionLevel }, null);
                    ReplaceBodyParam("[CellSize]", ref sGeneratedCommand, new object[] { oQRModelTwoSettings.CellSize }, null);
                    ReplaceBodyParam("[DataMode]", ref sGeneratedCommand, new object[] { oQRModelTwoSettings.InputMode }, null);
                    ReplaceBodyParam("[Version]", ref sGeneratedCommand, new object[] { (int)oQRModelTwoSettings.Version }, null);
                    break;
                case EnumSymbolTypes.SecurityQr:
                    SecurityQRSettings oSecurityQRSettings = oTwoDimensionCode.TwoDimensionCodeSettings as SecurityQRSettings;
                    sSQRSeperator = oSecurityQRSettings.SeparatorSymbol;
                    ReplaceBodyParam("[ErrorCollectionLevel]", ref sGeneratedCommand, new object[] { oSecurityQRSettings.ErrorCorrectionLevel }, null);
                    ReplaceBodyParam("[CellSize]", ref sGeneratedCommand, new object[] { oSecurityQRSettings.CellSize }, null);
                    ReplaceBodyParam("[CipherKey]", ref sGeneratedCommand, new object[] { oSecurityQRSettings.EncryptionKey }, null);
                    // The same InputMode fills both the cipher-part and data-part mode
                    // placeholders.
                    ReplaceBodyParam("[CipherDataMode]", ref sGeneratedCommand, new object[] { oSecurityQRSettings.InputMode }, null);
                    ReplaceBodyParam("[DataMode]", ref sGeneratedCommand, new object[] { oSecurityQRSettings.InputMode }, null);
                    break;
                case EnumSymbolTypes.MicroQr:
                    MicroQRSettings oMicroQRSettings = oTwoDimensionCode.TwoDimensionCodeSettings as MicroQRSettings;
                    ReplaceBodyParam("[MicroQRErrorCollectionLevel]", ref sGeneratedCommand, new object[] { oMicroQRSettings.ErrorCorrectionLevel }, null);
                    ReplaceBodyParam("[CellSize]", ref sGeneratedCommand, new object[] { oMicroQRSettings.CellSize }, null);
                    ReplaceBodyParam("[DataMode]", ref sGeneratedCommand, new object[] { oMicroQRSettings.InputMode }, null);
                    ReplaceBodyParam("[Version]", ref sGeneratedCommand, new object[] { (int)oMicroQRSettings.Version }, null);
                    break;
                case EnumSymbolTypes.MaxiCode:
                    MAXICodeSettings oMAXICodeSettings = oTwoDimensionCode.TwoDimensionCodeSettings as MAXICodeSettings;
                    ReplaceBodyParam("[Mode]", ref sGeneratedCommand, new object[] { oMAXICodeSettings.Mode }, null);

                    if (hasMaxi_mode2or3)
                    {
                        ReplaceBodyParam("[ServiceClass]", ref sGeneratedCommand, new object[] { oMAXICodeSettings.ServiceClass }, null);
                        ReplaceBodyParam("[CountryCode]", ref sGeneratedCommand, new object[] { oMAXICodeSettings.CountryCode }, null);
                        ReplaceBodyParam("[PostCode]", ref sGeneratedCommand, new object[] { oMAXICodeSettings.Mode, oMAXICodeSettings.PostCode }, null);
                    }
                    break;
                // GS1 QR fills no [DataMode]; its input mode only shapes the sub-key and the
                // encoding choice above.
                case EnumSymbolTypes.Gs1_QrCode:
                    GS1QRSettings oGS1QRSettings = oTwoDimensionCode.TwoDimensionCodeSettings as GS1QRSettings;
                    ReplaceBodyParam("[ErrorCollectionLevel]", ref sGeneratedCommand, new object[] { oGS1QRSettings.ErrorCorrectionLevel }, null);
                    ReplaceBodyParam("[CellSize]", ref sGeneratedCommand, new object[] { oGS1QRSettings.CellSize }, null);
                    ReplaceBodyParam("[Version]", ref sGeneratedCommand, new object[] { (int)oGS1QRSettings.Version }, null);
                    break;
            }
            #endregion

            #region Cipher
            string sCipherData = string.Empty;
            string sResultData = string.Empty;

            // Example with separator "|": data "ABC|DEF" gives index 3, cipher part "ABC" and
            // result part "DEF". A separator at index 0 leaves the cipher part empty, and one as
            // the last character leaves the result part empty. Null or empty data, or data without
            // the separator, becomes the whole result part.
            if (hasSQRCipheredData_manual || hasSQRCipheredData_auto)
            {
                if (!string.IsNullOrEmpty(sDesignObjectData) && sDesignObjectData.Contains(sSQRSeperator))
                {
                    int nIndexSplit = sDesignObjectData.IndexOf(sSQRSeperator);
                    if (nIndexSplit > 0)
                    {
                        // Only the text before the first occurrence of the separator is the cipher
                        // part.
                        sCipherData = sDesignObjectData.Substring(0, nIndexSplit);
                    }
                    if (nIndexSplit < 0)
                    {
                        sResultData = sDesignObjectData;
                    }
                    else
                    {
                        if (nIndexSplit + 1 < sDesignObjectData.Length)
                        {
                            // Exactly one character after the split index is skipped before the
                            // result part starts.
                            sResultData = sDesignObjectData.Substring(nIndexSplit + 1);
                        }
                    }
                }
                else
                {
                    sResultData = sDesignObjectData;
                }

                // The cipher part's length comes from the helper that matches the chosen encoding;
                // any other encoding keeps the GetDataLength value.
                int nDataLength = GetDataLength(sCipherData);
                if (encoding == Encoding.UTF8)
                {
                    nDataLength = GetDataLengthUTF8(sCipherData);
                }
                else if (encoding == Encoding.GetEncoding("shift_jis"))
                {
                    nDataLength = GetDataLengthShiftJIS(sCipherData);
                }
                else if (encoding == Encoding.GetEncoding("IBM00858"))
                {
                    nDataLength = GetDataLengthIBM00858(sCipherData);
                }

                // An empty cipher part sends 0 as its length, whatever the helper returned.
                ReplaceBodyParam("[CipherLength]", ref sGeneratedCommand, new object[] { string.IsNullOrEmpty(sCipherData) ? 0 : nDataLength }, null);
                // In the cipher case every length placeholder is computed from the result part
                // only, and only [DataLength] receives the encoding.
                ReplaceBodyParam("[DataLength]", ref sGeneratedCommand, new object[] { sResultData }, encoding);
                ReplaceBodyParam("[DataLengthDataMatrix]", ref sGeneratedCommand, new object[] { sResultData, nAutoNullCount }, null);
                ReplaceBodyParam("[DataLengthGS1DataMatrix]", ref sGeneratedCommand, new object[] { sResultData, nAutoNullCount }, null);
            }
            else
            {
                // Without cipher data, the whole design data feeds the length placeholders.
                ReplaceBodyParam("[DataLength]", ref sGeneratedCommand, new object[] { sDesignObjectData }, encoding);
                ReplaceBodyParam("[DataLengthDataMatrix]", ref sGeneratedCommand, new object[] { sDesignObjectData, nAutoNullCount }, null);
                ReplaceBodyParam("[DataLengthGS1DataMatrix]", ref sGeneratedCommand, new object[] { sDesignObjectData, nAutoNullCount }, null);
            }
            #endregion

            #region Set to Command
            // All text placeholders are replaced before this conversion; [Data] and [Cipher]
            // remain as markers and are swapped for raw bytes afterwards.
            byte[] oCommand = this.m_oAscIIEncoding.Encoding.GetBytes(sGeneratedCommand);

            //Data part
            int nPos = sGeneratedCommand.IndexOf("[Data]");
            // The char index found in the string is used as the byte offset in oCommand, which
            // matches only while the template encoding writes one byte per character.
            if (nPos >= 0)
            {
                byte[] oData;

                // Data bytes come from the result part when ciphered, otherwise from the whole
                // design data, each through the helper for the chosen encoding.
                if (hasSQRCipheredData_manual || hasSQRCipheredData_auto)
                {
                    if (encoding == Encoding.UTF8)
                    {
                        oData = GetByteDataUTF8(sResultData);
                    }
                    else if (encoding == Encoding.GetEncoding("shift_jis"))
                    {
                        oData = GetByteDataShiftJIS(sResultData);
                    }
                    else if (encoding == Encoding.GetEncoding("IBM00858"))
                    {
                        oData = GetByteDataIBM00858(sResultData);

                    }
                    else
                    {
                        oData = GetByteData(sResultData);
                    }
                }
                else
                {
                    if (encoding == Encoding.UTF8)
                    {
                        oData = GetByteDataUTF8(sDesignObjectData);
                    }
                    else if (encoding == Encoding.GetEncoding("shift_jis"))
                    {
                        oData = GetByteDataShiftJIS(sDesignObjectData);
                    }
                    else if (encoding == Encoding.GetEncoding("IBM00858"))
                    {
                        oData = GetByteDataIBM00858(sDesignObjectData);
                    }
                    else
                    {
                        oData = GetByteData(sDesignObjectData);
                    }
                }

                // A null byte result leaves the [Data] marker in the command unchanged.
                if (oData != null)
                {
                    long nLen = oData.LongLength;

                    // GS1 DataMatrix counts two extra bytes toward the length before the padding
                    // comparison.
                    if (oTwoDimensionCode.TwoDimensionCodeType == EnumSymbolTypes.Gs1_DataMatrix)
                    {
                        nLen += 2;
                    }

                    // Example: 10 data bytes with AutoNullCount 20 append 10 zero bytes; for GS1
                    // DataMatrix the counted length is 12, so 8 are appended.
                    if (nAutoNullCount > nLen)
                    {
                        byte[] oNull = new byte[nAutoNullCount - nLen];
                        for (long i = 0; i < oNull.LongLength; i++)
                        {
                            oNull[i] = 0;
                        }
                        oData = oData.Concat(oNull).ToArray();
                    }

                    oCommand = ReplaceByteData(oCommand, nPos, "[Data]".Length, oData);
                }
            }

            // Cipher of SQR
            if (hasSQRCipheredData_manual || hasSQRCipheredData_auto)
            {
                // The cipher part is encoded with the same encoding choice as the data part and
                // spliced over the [Cipher] marker.
                nPos = sGeneratedCommand.IndexOf("[Cipher]");
                if (nPos >= 0)
                {
                    byte[] oData;

                    if (encoding == Encoding.UTF8)
                    {
                        oData = GetByteDataUTF8(sCipherData);
                    }
                    else if (encoding == Encoding.GetEncoding("shift_jis"))
                    {
                        oData = GetByteDataShiftJIS(sCipherData);
                    }
                    else if (encoding == Encoding.GetEncoding("IBM00858"))
                    {
                        oData = GetByteDataIBM00858(sCipherData);
                    }
                    else
                    {
                        oData = GetByteData(sCipherData);
                    }

                    if (oData != null)
                    {
                        oCommand = ReplaceByteData(oCommand, nPos, "[Cipher]".Length, oData);
                    }
                }
            }

            // Exactly one command is registered per 2D code object.
            RegistCommand(oTwoDimensionCode, oCommand);
            #endregion

            return;
        }

        /// <summary>
        /// Builds and registers the command for a composite symbol. Variable data bound to a
        /// sequence selects the counter variant of the template, whose counter placeholders are
        /// filled from the sequence info.
        /// </summary>
        private void BuildCompositeSymbolObjectCommand(CompositeSymbol oCompositeSymbol, string sDesignObjectData)
        {
            if (!m_oPrinter.PrinterInfo.SupportSymbols.Any(oElement => oElement.Type == oCompositeSymbol.CompositeType))
            {
                throw new BodyCommandBuilderException("E_NotSupportCommand");
            }

            #region Common
            string sKeyBarType = GetSumbolSubKey(oCompositeSymbol.CompositeType.ToString(), null, null, null, null, null);

            SequencePrinterInfo oSequencePrinterInfo = null;
            // Sequence info is looked up only for variable data, so fixed data never gets a
            // counter.
            if (oCompositeSymbol.DataType == EnumDataType.Variable)
            {
                oSequencePrinterInfo = this.GetSequencePrinterInfo(oCompositeSymbol.VariableReference1, oCompositeSymbol.VariableNumber1);
            }

            bool isCounter = false;
            // A lookup that returns null leaves the symbol without a counter, even for variable
            // data.
            if (oSequencePrinterInfo != null)
            {
                isCounter = true;
            }

            ReplaceAnyCommandParam oReplaceAnyCommandParam = new ReplaceAnyCommandParam()
            {
                Counter = isCounter
            };

            m_oPregeneratedCommand = new GeneratedCommand();

            string sGeneratedCommand = GetCommand(oCompositeSymbol.CompositeType.ToString(), sKeyBarType, oReplaceAnyCommandParam);
            ReplaceLocateCommand(oCompositeSymbol.Rotation, oCompositeSymbol.X, oCompositeSymbol.Y, ref sGeneratedCommand);

            if (isCounter)
            {
                // Counter placeholders are filled right after the location and before the optional
                // parameters.
                ReplaceCounterCommand(oSequencePrinterInfo, ref sGeneratedCommand);
            }
            #endregion

            #region Optional
            ReplaceBodyParam("[BarExpand]", ref sGeneratedCommand, new object[] { oCompositeSymbol.Magnification }, null);
            ReplaceBodyParam("[BarHeight]", ref sGeneratedCommand, new object[] { oCompositeSymbol.CompositeHeight }, null);
            ReplaceBodyParam("[Segment]", ref sGeneratedCommand, new object[] { oCompositeSymbol.Segment }, null);
            #endregion

            #region Set to Command
            byte[] oCommand = this.m_oAscIIEncoding.Encoding.GetBytes(sGeneratedCommand);

            //Data part
            int nPos = sGeneratedCommand.IndexOf("[Data]");
            if (nPos >= 0)
            {
                // Composite data is encoded with GetByteData, with no choice of encoding.
                byte[] oData = this.GetByteData(sDesignObjectData);

                if (oData != null)
                {
                    bool isGS1DataBarNotExpanded_old = Library.IsGs1DataBarNotExpanded(oCompositeSymbol.CompositeType);

                    //old case : FNC1+01 + no OAC is not allowed in GS1 DataBar... 
                    if (isGS1DataBarNotExpanded_old && sDesignObjectData.StartsWith("\u000701") && oCompositeSymbol.DataType == EnumDataType.Variable && oData.Length - 3 > 0 && oData.Length - 16 > 0)
                    {
                        // Drops bytes 0, 1 and 15: bytes 2 to 14 (13 bytes) are kept, followed by
                        // everything from byte 16 on. Example: 20 bytes become 17.
                        byte[] oTrimmedData = new byte[oData.Length - 3];
                        Array.Copy(oData, 2, oTrimmedData, 0, 13);
                        Array.Copy(oData, 16, oTrimmedData, 13, oData.Length - 16);
                        oData = oTrimmedData;
                    }

                    oCommand = ReplaceByteData(oCommand, nPos, "[Data]".Length, oData);
                }
            }

            RegistCommand(oCompositeSymbol, oCommand);
            #endregion

            return;
        }


        /// <summary>
        /// Builds the graphic command and, for reverse printing, a second command. Returns without
        /// registering anything when the graphic has no printable data.
        /// </summary>
        private void BuildGraphicObjectCommand(Graphic oGraphic, string sDesignObjectData)
        {
            // Check the support.
            if (!m_oPrinter.PrinterInfo.GraphicCommand.Exist)
            {
                throw new BodyCommandBuilderException("E_NotSupportCommand");
            }

            if (oGraphic.GraphicType == EnumGraphicType.Input)
            {
                // Input graphics are reset before each build, so their print data comes only from
                // this call's design data.
                oGraphic.InitPrintGraphicData();

                if (!string.IsNullOrEmpty(sDesignObjectData))
                {
                    CommandBuilder.SetPrintInputGraphicData(oGraphic, sDesignObjectData, m_oLayoutFile, m_oGlobalFile);
                }

                // When no data is present after loading, IsGraphicConvert turns the silent return
                // below into an E_InputGraphic error.
                if (!oGraphic.HasPrintGraphic && m_oPrintOperationSettings.ErrorSettings.IsGraphicConvert)
                {
                    throw new CommandBuilder.BodyCommandBuilderException("E_InputGraphic");
                }
            }

            if (!oGraphic.HasPrintGraphic)
            {
                return;
            }

            #region Common
            m_oPregeneratedCommand = new TELRIVIA.MLV5.Common.Design.Data.GeneratedCommand();

            string sKeyName = "Graphic";
            ReplaceAnyCommandParam oReplaceAnyCommandParam = new ReplaceAnyCommandParam();
            // Red print selects the two-color template variant.
            oReplaceAnyCommandParam.TwoColor = oGraphic.PrintColor == EnumPrintColor.Red;

            string sCommand = GetCommand(sKeyName, null, oReplaceAnyCommandParam);

            // Only normal printing with IsFinenessRatio shifts the location by the graphic data's
            // base offsets.
            if (oGraphic.PrintMethod == EnumPrintMethod.Normal && oGraphic.IsFinenessRatio)
            {
                int nX = oGraphic.X + oGraphic.GetGraphicDataBasePosX(true);
                int nY = oGraphic.Y + oGraphic.GetGraphicDataBasePosY(true);
                ReplaceLocateCommand(oGraphic.Rotation, nX, nY, ref sCommand);
            }
            else
            {
                ReplaceLocateCommand(oGraphic.Rotation, oGraphic.X, oGraphic.Y, ref sCommand);
            }
            #endregion

            // Graphic command
            int nWidth = 0;
            int nHeight = 0;
            byte[] oGraphicData = oGraphic.GetGraphicData(false, out nWidth, out nHeight);

            // Width and height must be positive multiples of 8, and the data must hold one bit per
            // pixel. Example: 64 x 16 needs 128 bytes, and the converter receives 8 and 2 as sizes
            // in 8-pixel units.
            if (nWidth <= 0 || nHeight <= 0 || (nWidth % 8) != 0 || (nHeight % 8) != 0 || oGraphicData == null || oGraphicData.Length != (nWidth * nHeight / 8))
            {
                throw new CommandBuilder.BodyCommandBuilderException("E_ConvertGraphic");
            }

            byte[] oCommand = ConvertGraphicCommand((nWidth / 8), (nHeight / 8), oGraphicData, ref sCommand);
            this.RegistCommand(oGraphic, oCommand);

            // Reverse printing registers a second command for the same object. It is located at
            // the unshifted X and Y and sized by SizeWidth and SizeHeight.
            if (oGraphic.PrintColor == EnumPrintColor.Reverse)
            {
                m_oPregeneratedCommand = new TELRIVIA.MLV5.Common.Design.Data.GeneratedCommand();
                sCommand = GetCommand("Reverse", null, new ReplaceAnyCommandParam());

                ReplaceLocateCommand(oGraphic.Rotation, oGraphic.X, oGraphic.Y, ref sCommand);
                ReplaceBodyParam("[ReverseWidth]", ref sCommand, new object[] { oGraphic.SizeWidth }, null);
                ReplaceBodyParam("[ReverseHeight]", ref sCommand, new object[] { oGraphic.SizeHeight }, null);

                byte[] oReverseCommand = m_oAscIIEncoding.Encoding.GetBytes(sCommand);
                this.RegistCommand(oGraphic, oReverseCommand);
            }
        }
    }
}
