/*
 * Turns records read from a memory-mapped print-data stream into printer commands or into printed
 * WPF pages. GetLayoutObjectDataForCreateCommand groups the records that fill one sheet. Without
 * multiple labels a group is one record. With them it is consecutive records sharing a
 * MultiSheetNumber, up to the sheet's capacity, and a record that does not fit is held in
 * m_oRemainderOnCreateCommand for the next call. CreateCommandFormat builds one header, a body for
 * each label through BuildBodyCommands, and one footer from such a group. CreatePrintDocument
 * instead draws each group on a Canvas through the two CreateFixedDocument overloads and sends the
 * page to an OutputDocument, which IsDividePrintJob may split into several jobs. Both paths pick a
 * label's layout from its record's HeadLayout and TailLayout, and both move the print-history
 * handler to each record before its objects are logged.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Windows;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Management;
using System.Linq;
using System.Security.Cryptography;
using System.Printing;
using System.Windows.Xps.Packaging;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class CreatePrinterCommandProc
    {
        /// <summary>
        /// コマンドを作成する
        /// </summary>
        /// <param name="ObjectDataList">オブジェクトデータ</param>
        /// <param name="eCommandType">コマンドの種類</param>
        /// <param name="bIsEndOfData">印字データ終了</param>
        /// <param name="BaseCommand">コマンド作成オブジェクト</param>
        /// <param name="BodyCommand">ボディコマンド作成オブジェクト</param>
        /// <returns>処理結果</returns>
        private EnumResult CreateCommandFormat( List<string[]> ObjectDataList, EnumBaseCommandType eCommandType, bool bIsEndOfData, ref BaseCommandBuilder BaseCommand, ref BodyCommandBuilder BodyCommand)
        {
            // 連ラベル情報設定
            int nHorizontalCount = 1;
            // These defaults give a 1 by 1 grid with one record per sheet, which is what applies
            // when the layout does not use multiple labels.
            int nVertivalCount = 1;
            int nMultipleSheetMaxCount = 1;
            // Grid sizes are swapped by orientation because the inner loop below always fills
            // first. Vertical layouts fill down a column before moving across, and horizontal
            // layouts fill across a row before moving down.
            if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
            {
                // The sheet height is converted with the printer device's Dpm here, while the
                // document path uses the layout's PrinterDpm without margins. Each capacity check
                // must match the grouping that feeds it.
                int nSheetHeightDot = Library.MmToDot(m_oPrinter.PrinterInfo.Device.Dpm, m_oLayoutFile.DesignSettings.SheetSettings.SheetHeight);            
                // The result caps how many records one call may carry; the check below rejects
                // anything larger.
                nMultipleSheetMaxCount = m_oLayoutFile.DesignSettings.MultipleSettings.GetSheetAll(nSheetHeightDot);
                if (m_oLayoutFile.DesignSettings.MultipleSettings.Orientation == EnumOrientation.Vertical)
                {
                    // Example: a vertical layout of 2 across and 3 down gives 2 outer passes of 3
                    // labels. Records 0 to 2 fill the first column and records 3 to 5 fill the
                    // second.
                    nVertivalCount = m_oLayoutFile.DesignSettings.MultipleSettings.VerticalNumber;
                    nHorizontalCount = m_oLayoutFile.DesignSettings.MultipleSettings.HorizontalNumber;
                }
                else
                {
                    // In horizontal orientation the inner loop walks HorizontalNumber labels
                    // across a row, so the counts are swapped.
                    nVertivalCount = m_oLayoutFile.DesignSettings.MultipleSettings.HorizontalNumber;
                    nHorizontalCount = m_oLayoutFile.DesignSettings.MultipleSettings.VerticalNumber;
                }
            }
            // The caller must pass no more records than the sheet holds. The list must also be
            // non-empty, because First() below throws on an empty list.
            if (ObjectDataList.Count > nMultipleSheetMaxCount) { throw new ArgumentException();}

            // 連ラベル有効時ラベル先頭判別、排紙順に合わせて判別用固定長データ取得                   
            RecordHead oRecordHead = null;
            // This stays null when every record in the group is a header or tail record, and the
            // header and footer builders then receive null object data.
            string[] oObjectData = null;
            // With several records, the first body record, where neither HeadLayout nor TailLayout
            // is positive, represents the sheet for the header and footer. For [header, body1,
            // body2], body1 is chosen.
            if(ObjectDataList.Count > 1)
            {
                foreach(string[] stRecords in ObjectDataList)
                {
                    RecordHead oRecordObj = new RecordHead(stRecords);
                     if(oRecordObj.HeadLayout < 1 && oRecordObj.TailLayout < 1)
                     {
                         oRecordHead = oRecordObj;
                         oObjectData = stRecords;
                         break;
                     }
                }
            }
            // With a single record, or with no body record in the group, the first record
            // represents the sheet. Its data is passed on only if it is itself a body record.
            if(oRecordHead == null)
            {
                oRecordHead = new RecordHead(ObjectDataList.First());
                if (oRecordHead.HeadLayout < 1 && oRecordHead.TailLayout < 1)
                {
                    oObjectData = ObjectDataList.First();
                }
            }
            // History is moved to the representative record so that anything the header logs is
            // attached to it.
            if (this.HasPrintHistoryHandler) { this.PrintHistoryHandler.SeekRecord(oRecordHead.RecordNum); }
            // GetCommandType turns form-overlay load and save types into plain ones when the
            // representative record is a header or tail record.
            if (!BaseCommand.BuildHeaderCommand(GetCommandType(eCommandType, oRecordHead),oRecordHead.SortType,oRecordHead.CutType,m_oLayoutFile.DesignSettings, m_oPrintOperationSettings, oObjectData)) { return EnumResult.Error; }//コマンドデータ作成           
            
            // フィールドデータのレコード分繰り返し
            int nObjectDataListSeek = 0;
            {
                // The body builder collects the commands of every label on this sheet, so it
                // starts empty for each sheet.
                BodyCommand.ClearCommand();
                for (int i = 0; i < nHorizontalCount; i++)
                {
                    for (int j = 0; j < nVertivalCount; j++)
                    {
                        // The handlers take the inner index first: j is the position inside the
                        // filling direction and i is the outer pass.
                        if (this.HasTraceLogHandler) { this.TraceLogHandler.SetSheet(j, i); }
                        if (this.HasWinFontLogHandler) { this.WinFontLogHandler.SetSheet(j, i); }

                        // The inner loop stops when records run out. Example: 5 records in a 2 by
                        // 3 grid fill i=0 with j 0 to 2, then i=1 with j 0 and 1. At j=2 the loop
                        // breaks, and the check after the inner loop ends the outer loop too.
                        if (ObjectDataList == null || ObjectDataList.Count <= nObjectDataListSeek)
                        {
                            break;
                        }
                        string[] oLayoutObjectData = ObjectDataList[nObjectDataListSeek];
                        RecordHead oRecordHeadObj = new RecordHead(oLayoutObjectData);

                        // Offsets are reset for each label, so without multiple labels every label
                        // starts at the origin.
                        BodyCommand.OffsetH = 0;
                        BodyCommand.OffsetV = 0;
                        //連ラベル設定
                        if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
                        {
                            if (m_oLayoutFile.DesignSettings.MultipleSettings.Orientation == EnumOrientation.Vertical)
                            {
                                // The offsets are in the units of MultipleSettings. Example:
                                // SheetWidth 400 and GapWidth 20 give OffsetH 420 for the second
                                // column (i=1), and 840 for the third.
                                BodyCommand.OffsetH = i * m_oLayoutFile.DesignSettings.MultipleSettings.SheetWidth + (i * m_oLayoutFile.DesignSettings.MultipleSettings.GapWidth);
                                BodyCommand.OffsetV = j * m_oLayoutFile.DesignSettings.MultipleSettings.SheetHeight + (j * m_oLayoutFile.DesignSettings.MultipleSettings.GapHeight);
                            }
                            else
                            {
                                // In horizontal orientation the inner index j moves across and the
                                // outer index i moves down.
                                BodyCommand.OffsetH = j * m_oLayoutFile.DesignSettings.MultipleSettings.SheetWidth + (j * m_oLayoutFile.DesignSettings.MultipleSettings.GapWidth);
                                BodyCommand.OffsetV = i * m_oLayoutFile.DesignSettings.MultipleSettings.SheetHeight + (i * m_oLayoutFile.DesignSettings.MultipleSettings.GapHeight);
                            }
                        }
                        // History is moved to this label's record, so that the entries
                        // BuildBodyCommands writes go to the right record.
                        if (this.HasPrintHistoryHandler) { this.PrintHistoryHandler.SeekRecord(oRecordHeadObj.RecordNum); }
                        
                        //レイアウト種別を判定する
                        int nLayoutType;
                        // HeadLayout is tested first, so a record with both values positive is
                        // treated as a header (1). A tail record gets 2 and a body record gets 0.
                        if (oRecordHeadObj.HeadLayout > 0) 
                        { 
                            nLayoutType = 1;
                        }
                        else if (oRecordHeadObj.TailLayout > 0) 
                        { 
                            nLayoutType = 2;
                        } 
                        else 
                        { 
                            nLayoutType = 0; 
                        }

                        // フィールドデータ情報からコマンドデータ作成
                        if (!this.BuildBodyCommands(nLayoutType, oLayoutObjectData, this.GetCommandType(eCommandType, oRecordHeadObj), EnumSendTiming.Data, ref BodyCommand)) { return EnumResult.Error; }
                        // The seek only advances after a successful build. A failure returns Error
                        // at once and leaves the rest of the sheet unbuilt.
                        nObjectDataListSeek++;
                    }
                    // After a column or row, stop the outer loop too if the records are used up,
                    // so that no empty passes run.
                    if (ObjectDataList == null || ObjectDataList.Count <= nObjectDataListSeek)
                    {
                        break;
                    }
                }
                // Because the body loop moved history to each label, history goes back to the
                // representative record before the footer.
                if (this.HasPrintHistoryHandler) { this.PrintHistoryHandler.SeekRecord(oRecordHead.RecordNum); }

                // フッターコマンドの作成
                var isClearSheetSize = !this.m_oLayoutFile.DesignSettings.PrintDetailSettings.IsDisabledClearingSheetSize;
                // The footer takes print quantity, cut type and cut count from the representative
                // record. The last argument requests the ejection cut only when this sheet ends
                // the data and m_bIsEjectionCut is set.
                if (!BaseCommand.BuildFooterCommand(GetCommandType(eCommandType, oRecordHead),oRecordHead.PrintQty, oRecordHead.CutType, oRecordHead.CutQty, m_oLayoutFile.DesignSettings, m_oPrintOperationSettings, oObjectData, isClearSheetSize, (bIsEndOfData && m_bIsEjectionCut))) { return EnumResult.Error; }
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// 裏面にオブジェクトがあるかどうかを取得する
        /// </summary>
        /// <param name="oLayoutFile">レイアウトファイル</param>
        private bool HasBackDesign(MLFile oLayoutFile)
        {
            // A layout has a back design only when the back settings exist and hold at least one
            // object. A null part or an empty list gives false.
            if (oLayoutFile.DesignSettings.BackSettings == null) { return false; }
            if (oLayoutFile.DesignSettings.BackSettings.DesignObjects == null) { return false; }
            if (oLayoutFile.DesignSettings.BackSettings.DesignObjects.Count < 1) { return false; }
            return true;
        }

        /// <summary>
        /// プリンターのシーケンスの一覧を設定する
        /// </summary>
        /// <param name="IsGlobal">グロバールフラグ</param>
        /// <param name="VariableList">変数情報</param>
        /// <param name="SequencePrinterInfos">プリンターのシーケンスの一覧</param>
        private void GetPrinterSequence(bool IsGlobal, ArrayOfVariable VariableList, ref List<SequencePrinterInfo> SequencePrinterInfos)
        {
            // nSeek holds the length of the current parent variable, and nParentIndex holds the
            // total length of the child items already passed under it.
            int nSeek = 0;
            int nParentIndex = 0;
            EnumVariableReference eReference;
            // Every entry added by this call carries the same reference kind, chosen by IsGlobal.
            if (!IsGlobal)
            {
                eReference = EnumVariableReference.Local;
            }
            else
            {
                eReference = EnumVariableReference.Global;
            }

            //変数情報の繰り返し
            foreach (VariableItem item in VariableList)
            {
                // A non-child item starts a new group: its length becomes the parent length and
                // the child offset restarts at zero.
                if (!item.IsChild)
                {
                    nSeek = item.Length;
                    nParentIndex = 0;
                }

                //プリンターのシーケンスの場合
                if (item.Type == EnumVariableType.Sequence && item.SequenceSettings.SequenceType == EnumSequenceType.Printer)
                {
                    // This value is the parent length minus the lengths of the children up to and
                    // including this one. For a parent of length 10 with children of lengths 3, 4
                    // and 3 it gives 7, 3 and 0. A non-child sequence gets 10-0-10 = 0.
                    int nMaskLeftLength = nSeek - nParentIndex - item.Length;
                    SequencePrinterInfos.Add(new SequencePrinterInfo(item.Number, eReference, item.Length, nMaskLeftLength, item.SequenceSettings.SequencePrinterSettings));
                }

                if (item.IsChild)
                {
                    // The child's length is added after the value above is computed, so an item
                    // never counts itself twice.
                    nParentIndex += item.Length;
                }

            }
        }

        /// <summary>
        /// コマンド作成用にオブジェクトデータを取得します
        /// </summary>
        /// <param name="oReader">MemoryMappedViewStream</param>
        /// <param name="oObjectDataList">オブジェクトデータ</param>
        /// <returns></returns>
        private bool GetLayoutObjectDataForCreateCommand(MemoryMappedViewStream oReader, out List<string[]> oObjectDataList)
        {
            // The list is new on every call, even when false is returned, so the caller never sees
            // records from an earlier sheet.
            oObjectDataList = new List<string[]>();

            //連ラベルではない場合
            if(!m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
            {
                // Without multiple labels, one sheet is one record. A held-over record is used
                // before the stream is read again.
                if (this.m_oRemainderOnCreateCommand != null)
                {
                    oObjectDataList.Add(this.m_oRemainderOnCreateCommand);
                    this.m_oRemainderOnCreateCommand = null;
                }
                else
                {
                    // False tells the caller's while loop that no records are left.
                    if (MemoryMappedStreamController.EndOfData(oReader)) { return false; }

                    oObjectDataList.Add(MemoryMappedStreamController.ReadFields(oReader));
                }
                return true;
            }
            
            
            // A print document's sheet holds what CreateFixedDocument counts.
            int nSheetHeightDot = this.m_oMLComponentPrintInfo.PortType == "DRVX"
                ? this.GetDocumentSheetHeightDot()
                : Library.MmToDot(this.m_oPrinter.PrinterInfo.Device.Dpm, m_oLayoutFile.DesignSettings.SheetSettings.SheetHeight);
            // The number of records gathered is capped here. CreateCommandFormat and
            // CreateFixedDocument throw if given more than their own capacity.
            int nMultipleSheetMaxCount = m_oLayoutFile.DesignSettings.MultipleSettings.GetSheetAll(nSheetHeightDot);
            // The group's MultiSheetNumber is taken from the held-over record when there is one,
            // so that record opens the new group.
            int? nMultiSheetNumber = null;
            if (m_oRemainderOnCreateCommand != null)
            {
                var recordHead = new RecordHead(this.m_oRemainderOnCreateCommand);
                nMultiSheetNumber = recordHead.MultiSheetNumber;
            }
            // The loop stops early when the stream ends or when a record with another
            // MultiSheetNumber appears.
            for (int i = 0; i < nMultipleSheetMaxCount; i++)
            {
                
                if (this.m_oRemainderOnCreateCommand != null)
                {
                    // The held-over record is taken and cleared, so it is added exactly once.
                    oObjectDataList.Add(this.m_oRemainderOnCreateCommand);
                    this.m_oRemainderOnCreateCommand = null;
                }
                else
                {
                    // At the end of the stream a partly filled sheet still counts as a group. Only
                    // an empty list returns false.
                    if (MemoryMappedStreamController.EndOfData(oReader))
                    {
                        if (oObjectDataList != null && oObjectDataList.Count > 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    var objectData = MemoryMappedStreamController.ReadFields(oReader);
                    var recordHead = new RecordHead(objectData);

                    // When no record was held over, the first record read sets the group number.
                    if (nMultiSheetNumber == null)
                    {
                        nMultiSheetNumber = recordHead.MultiSheetNumber;
                    }
                    // Example: with capacity 4 and records numbered 1, 1, 2, this call returns the
                    // two records numbered 1 and keeps the third. The next call starts with that
                    // record as group 2.
                    if (recordHead.MultiSheetNumber != nMultiSheetNumber.Value)
                    {
                        //次のコマンドに取得したオブジェクトデータが残る場合
                        this.m_oRemainderOnCreateCommand = objectData;
                        // The held-over record makes IsLastPrintData report more data even when
                        // the stream is already at its end.
                        return true;
                    }
                    else
                    {
                        oObjectDataList.Add(objectData);
                    }
                }
            }

            // When capacity is reached, the next record stays unread in the stream. It does not
            // become a held-over record.
            return true;
        }
        
        /// <summary>
        /// 印刷対象データの最後かどうかを判定します。
        /// </summary>
        /// <param name="oReader">MemoryMappedViewStream</param>
        /// <returns></returns>
        private bool IsLastPrintData(MemoryMappedViewStream oReader)
        {
            // A held-over record counts as remaining data, so data is finished only with no
            // held-over record and the stream at its end.
            if (this.m_oRemainderOnCreateCommand != null)
            {
                return false;
            }
            else
            {
                if (MemoryMappedStreamController.EndOfData(oReader))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// フォームオーバーレイ印刷を実行するかどうかを判断する
        /// </summary>
        /// <returns></returns>
        private bool IsExecuteFormOverLay()
        {
            //プリンタがフォームオーバーレイに対応していない場合
            if (!m_oPrinter.PrinterInfo.Print.FormOverlay)
            {
                // All conditions below must pass: printer support, the operation setting, no back
                // objects, no multiple labels, and at least one object that supports form overlay.
                return false;
            }

            if (!m_oPrintOperationSettings.OtherSettings.IsFormOverlay)
            {
                return false;
            }

            //裏面設定したら
            if (m_oLayoutFile.DesignSettings.BackSettings != null
                && m_oLayoutFile.DesignSettings.BackSettings.DesignObjects != null
                && m_oLayoutFile.DesignSettings.BackSettings.DesignObjects.Count > 0)
            {
                // Layouts with objects on the back side never use form overlay.
                return false;
            }

            //連ラベル機能使用した場合
            if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
            {
                return false;
            }

            //帳票書式印刷できるオブジェクトを検索する
            IEnumerable<DesignObject> oFormOverlayDesigns = m_oLayoutFile.DesignSettings.GetDesignObjects(false).Where(oItem => oItem.CanFormOverLay);
            if (oFormOverlayDesigns == null || oFormOverlayDesigns.Count() < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 印刷条件で、帳票書式が保存できるかどうかを判断する
        /// </summary>
        /// <returns></returns>
        private bool CanFormOverlay()
        {
            //プリンタがフォームオーバーレイに対応していない場合
            if (!m_oPrinter.PrinterInfo.Print.FormOverlay)
            {
                // These are the same printer, back-side and multiple-label checks as
                // IsExecuteFormOverLay. The operation setting and the object search are left out.
                return false;
            }

            //裏面設定したら
            if (m_oLayoutFile.DesignSettings.BackSettings != null
                && m_oLayoutFile.DesignSettings.BackSettings.DesignObjects != null
                && m_oLayoutFile.DesignSettings.BackSettings.DesignObjects.Count > 0)
            {
                return false;
            }

            //連ラベル機能使用した場合
            if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// 対象のコマンド種類を取得する
        /// </summary>
        /// <param name="CurrentCommandType">対象のコマンド種類</param>
        /// <param name="RecordHead">固定長データ情報</param>
        /// <returns></returns>
        private EnumBaseCommandType GetCommandType(EnumBaseCommandType CurrentCommandType, RecordHead RecordHead)
        {
            EnumBaseCommandType printType = CurrentCommandType;
            // Header and tail records never use form-overlay loading or saving. Those types fall
            // back to Standard or Expanded, and every other type, like every body record, is
            // returned unchanged.
            if (RecordHead.HeadLayout > 0 || RecordHead.TailLayout > 0)
            {
                switch (printType)
                {
                    case EnumBaseCommandType.FormoverlayLoad:
                    case EnumBaseCommandType.FormoverlaySave:
                        printType = EnumBaseCommandType.Standard;
                        break;
                    case EnumBaseCommandType.ExpandedLoad:
                    case EnumBaseCommandType.ExpandedSave:
                        printType = EnumBaseCommandType.Expanded;
                        break;
                }
            }

            return printType;
        }


        #region コマンド作成処理
        /// <summary>
        /// レイアウトファイルのオブジェクトからコマンドをビルドする
        /// </summary>
        /// <param name="nLayoutType">判定区分 1:表ラベル 2:裏ラベル</param>
        /// <param name="oObjectData">フィールドデータ配列</param>
        /// <param name="eCommandType">コマンド作成タイプ</param>
        /// <param name="eSendTiming">送付契機</param>
        /// <returns></returns>
        private bool BuildBodyCommands(int nLayoutType, string[] oObjectData, EnumBaseCommandType eCommandType, EnumSendTiming eSendTiming, ref BodyCommandBuilder BodyCommand)
        {
            // Both log handlers record which layout path the following objects come from.
            if (this.HasTraceLogHandler) { this.TraceLogHandler.SetLayoutPath(GetBasePathFromLayoutType(nLayoutType)); }
            if (this.HasWinFontLogHandler) { this.WinFontLogHandler.SetLayoutPath(GetBasePathFromLayoutType(nLayoutType)); }

            //レイアウト種別からレイアウトファイルを取得する
            MLFile oLayoutFile = GetLayoutFile(nLayoutType);            
            // A record holds RecordHead.FieldCount fixed fields and then one field for each
            // object. Front objects come first and back objects follow.
            int nObjectDataSeek = 0;
            ArrayOfDesignObject oDesignObjects = null;
            if (eCommandType != EnumBaseCommandType.BackSide)
            {
                nObjectDataSeek = RecordHead.FieldCount;
                oDesignObjects = oLayoutFile.DesignSettings.FrontSettings.DesignObjects;
            }
            else
            {
                // A back-side build for a layout without back settings succeeds with no commands.
                if (oLayoutFile.DesignSettings.BackSettings == null) { return true; }

                // The back objects' data follow the front objects' fields. With 5 front objects,
                // the first back field sits 5 fields after the fixed fields. This uses the object
                // count of the layout chosen for this record.
                nObjectDataSeek = RecordHead.FieldCount + oLayoutFile.DesignSettings.FrontSettings.DesignObjects.Count;
                oDesignObjects = oLayoutFile.DesignSettings.BackSettings.DesignObjects;
            }

            // The builder is pointed at this record's layout, because header, body and tail
            // records may use different layout files.
            BodyCommand.LayoutFile = oLayoutFile;
            BodyCommand.GlobalFile = m_oGlobalFile;

            //データ送付の場合
            if (eSendTiming == EnumSendTiming.Data)
            {
                //フィールドデータ情報からコマンドデータ作成
                int nObjectDataReaderSeek = nObjectDataSeek;
                // This first pass only prepares text graphics. It reads with a copy of the seek,
                // so the object pass below starts from the same field.
                List<Text> oPrintTextObjects = new List<Text>();
                foreach (DesignObject oDesignObject in oDesignObjects)
                {
                    try
                    {
                        // 値を推論する。
                        string[] values;
                        // Each field is split as comma-delimited text with double quotes, and only
                        // its first value is used as the object's data.
                        LibString.AnalyzeDelimitedText(oObjectData[nObjectDataReaderSeek], ',', '"', true, false, out values);
                        string sData = values[0];

                        //テキストの印刷グラフィックデータをクリアする
                        if (oDesignObject.ObjectType == EnumObjectType.Text)
                        {
                            ((Text)oDesignObject).ClearPrintGraphicData();
                        }

                        // Text graphics are cleared before this check, so a text marked with this
                        // value keeps no graphic from an earlier label. The finally block still
                        // advances the seek, so every object uses exactly one field.
                        if (sData == "@NOT_PRINT_ITEM@") { continue; }
                        if (oDesignObject.ObjectType == EnumObjectType.Text)
                        {
                            Text oText = (Text)oDesignObject;
                            // Texts that CanTextCommand rejects for this data are not prepared at
                            // all.
                            if (!BodyCommandBuilder.CanTextCommand(oText, sData)) { continue; }

                            if (oText.FontType == EnumFontType.TELRIVIAFont)
                            {
                                //あらかじめ作成したコマンドを設定する
                                if (BodyCommand.IsBuildCommadWithPregeneratedCommand(this.m_oPrintOperationSettings, oText)) { continue; }
                                
                                string sTemp = sData;
                                m_oMLEdit.PackString(sTemp, '\u0004'.ToString(), false, out sTemp);
                                m_oMLEdit.PackString(sTemp, '\u0005'.ToString(), false, out sTemp);
                                sTemp = CommandBuilder.ReplaceAiIndicator(sTemp, true);

                                oText.SetPrintTextData(sTemp);
                                oPrintTextObjects.Add(oText);
                            }
                            else if (oText.FontType == EnumFontType.WindowsGDI)
                            {
                                //あらかじめ作成したコマンドを設定する
                                if (BodyCommand.IsBuildCommadWithPregeneratedCommand(this.m_oPrintOperationSettings, oText)) { continue; }

                                // The Windows GDI branch prepares text exactly like the branch
                                // above. Texts with any other font type are not collected for
                                // rendering.
                                string sTemp = sData;
                                m_oMLEdit.PackString(sTemp, '\u0004'.ToString(), false, out sTemp);
                                m_oMLEdit.PackString(sTemp, '\u0005'.ToString(), false, out sTemp);
                                sTemp = CommandBuilder.ReplaceAiIndicator(sTemp, true);
                                
                                oText.SetPrintTextData(sTemp);
                                oPrintTextObjects.Add(oText);
                            }
                        }
                    }
                    finally
                    {
                        // The increment sits in finally so that each skip by continue also moves
                        // to the next field.
                        nObjectDataReaderSeek++;
                    }
                }

                // The order counts only the rendered texts, starting at 1, and is used only by the
                // font log.
                var nOrder = 1;
                foreach (Text oText in oPrintTextObjects)
                {
                    try
                    {
                        // Logging flags are set before CreatePrintGraphicData so that the
                        // rendering records trace data.
                        oText.IsOutputTrace = this.HasTraceLogHandler;
                        oText.IsOutputWinFontLog = this.HasWinFontLogHandler;
                        oText.WinFontLogDrawingNumOfTimes = WinFontLogDrawingNumOfTimes;
                        //印刷のビットマップ一覧を取得する
                        oText.CreatePrintGraphicData(m_oPrinter);
                        if (this.HasWinFontLogHandler)
                        {
                            this.WinFontLogHandler.SetDesingObject(nOrder, oText);
                            this.WinFontLogHandler.CreateOrder = nOrder;
                            nOrder += 1;

                            // After each text is rendered its trace data goes to the font log and
                            // is then cleared, so one Output call covers exactly one text.
                            this.WinFontLogHandler.SetTextDrawingTraceData(oText.DrawingTraceData);
                            this.WinFontLogHandler.SetTextDrawingTraceBitmap(oText.DrawingBitmapTraceData);
                            oText.ClearTraceData();
                            this.WinFontLogHandler.Output();
                        }

                        // A font comparison error ends the whole build with an exception rather
                        // than a false result.
                        if (oText.IsWinFontCmpError)
                        {
                            throw new NullReferenceException("Window Font Compare Error");
                        }
                    }
                    catch 
                    {
                        // On any failure the text's logging flags and trace data are reset before
                        // the exception is rethrown, so a later use of the object does not keep
                        // logging.
                        oText.IsOutputTrace = false;
                        oText.IsOutputWinFontLog = false;
                        oText.ClearTraceData();

                        throw;
                    }
                    
                }
            }

            //オブジェクトを作成する
            {
                // The object index starts at 1 for the trace log.
                int nObjectIndex = 0;
                // One success flag is shared by reference across all BuildCommad calls of this
                // body.
                bool bIsSuccess = false;
                foreach (DesignObject oDesignObject in oDesignObjects)
                {
                    try
                    {
                        nObjectIndex++;

                        oDesignObject.IsOutputTrace = this.HasTraceLogHandler;
                        if (this.HasTraceLogHandler) 
                        {
                            this.TraceLogHandler.ClearTraceObject();
                            this.TraceLogHandler.SetDesingObject(nObjectIndex, oDesignObject);

                        }
                        oDesignObject.IsOutputWinFontLog = this.HasWinFontLogHandler;
                        if (this.HasWinFontLogHandler) 
                        {
                            this.WinFontLogHandler.ClearTraceObject();
                            this.WinFontLogHandler.SetDesingObject(oDesignObject); 
                        }

                        // 値を推論する。
                        string[] values;
                        // This second pass advances its own seek once per object at the end of the
                        // try block, so object and field stay paired.
                        LibString.AnalyzeDelimitedText(oObjectData[nObjectDataSeek], ',', '"', true, false, out values);
                        string sData = values[0];

                        //フォームオーバレイ印刷と保存は、フォーム対応オブジェクトのみ印刷データを取得させる
                        bool bCanGetData = true;
                        // Saving a form builds only the objects that support form overlay, and
                        // loading a form builds only the others. Either way the history check
                        // below is left unchanged.
                        if (eCommandType == EnumBaseCommandType.FormoverlaySave || eCommandType == EnumBaseCommandType.ExpandedSave)
                        {
                            if (!oDesignObject.CanFormOverLay)
                            {
                                bCanGetData = false;
                            }
                        }

                        //ベース登録したフォーム印刷場合に、フォーム対応オブジェクト以外の印刷データを取得させる
                        if (eCommandType == EnumBaseCommandType.FormoverlayLoad || eCommandType == EnumBaseCommandType.ExpandedLoad)
                        {
                            if (oDesignObject.CanFormOverLay)
                            {
                                bCanGetData = false;
                            }
                        }
                        // For an MLComponent print with a Load or Save overlay type, every object
                        // is built, which undoes both filters above.
                        if (IsMLComponent)
                        {
                            //オーバレイ保存の場合、利用しないオブジェクトも保存させる
                            if (m_oMLComponentPrintInfo.FormoverlayType == MLComponentFormoverlayTypes.Load || m_oMLComponentPrintInfo.FormoverlayType == MLComponentFormoverlayTypes.Save)
                            {
                                bCanGetData = true;
                            }
                        }
                        //指定するオブジェクトのみコマンドを作成させる
                        bool bIsOutputPrintHistory = true;
                        // Without fixed-data generation, objects are also filtered by send timing.
                        // Design-area commands build only at Data timing, and external commands
                        // only at their own SendTiming. Every other object builds only at Data
                        // timing.
                        if (!this.m_bIsGenerateFixedDataCommands)
                        {
                            if (oDesignObject.ObjectType == EnumObjectType.Command)
                            {
                                Command oCommandDesign = (Command)oDesignObject;

                                // 設計エリア内部のコマンドの場合
                                if (oCommandDesign.IsDesignArea)
                                {
                                    // 送付契機以外を無条件で対象外
                                    if (eSendTiming != EnumSendTiming.Data)
                                    {
                                        bCanGetData = false;
                                        bIsOutputPrintHistory = false;
                                    }
                                }
                                // そうでない場合(外部コマンド)
                                else
                                {
                                    // 送付契機が異なる場合も対象外
                                    if (eSendTiming != oCommandDesign.SendTiming)
                                    {
                                        bCanGetData = false;
                                        bIsOutputPrintHistory = false;
                                    }
                                    // DesignViewModel.xaml.csにて制限した連ラベルで使用できない契機を利用した場合は印刷を阻止する
                                    else if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple && oCommandDesign.SendTiming == EnumSendTiming.Data)
                                    {
                                        // An external command sent at Data timing is refused on
                                        // multiple-label layouts. The warning repeats for each
                                        // label that holds it.
                                        bCanGetData = false;
                                        bIsOutputPrintHistory = false;
                                        ShowError("Wrn09020012", oDesignObject.Name);
                                    }
                                }
                            }
                            else if (eSendTiming != EnumSendTiming.Data)
                            {
                                bCanGetData = false;
                                bIsOutputPrintHistory = false;
                            }
                            else if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple 
                                // DesignViewModel.xaml.csにて制限した連ラベルで使用できないオブジェクトを利用した場合は印刷を阻止する
                                && (oDesignObject.ObjectType == EnumObjectType.Rfid
                                    || oDesignObject.ObjectType == EnumObjectType.RedArea
                                    ))
                            {
                                // RFID and RedArea objects are refused on multiple-label layouts
                                // with the same warning, and they are also left out of history.
                                bCanGetData = false;
                                bIsOutputPrintHistory = false;
                                ShowError("Wrn09020012", oDesignObject.Name);
                            }
                        }

                        //印刷データを解析する                                            
                        if (bCanGetData && !BodyCommand.BuildCommad(oDesignObject, sData, IsMLComponent, ref bIsSuccess)) { return false; }
                        //印刷履歴を出力する
                        if (bIsOutputPrintHistory && IsOutputPrintHistory(eCommandType, oDesignObject))
                        {
                            // An object skipped only by the form-overlay filters can still be
                            // logged here, as long as IsOutputPrintHistory allows it.
                            OutputPrintHistory(nLayoutType, oDesignObject, sData);
                        }                            
                        //次のフィールドをシークさせる
                        nObjectDataSeek++;
                    }
                    finally
                    {
                        // Per-object logging state is reset even when BuildCommad returns false or
                        // an exception leaves the loop.
                        if (this.HasTraceLogHandler) { this.TraceLogHandler.ClearTraceObject(); }
                        oDesignObject.IsOutputTrace = false;
                        oDesignObject.IsOutputWinFontLog = false;
                        oDesignObject.ClearTraceData();
                    }
                }

                // The font log's current object is cleared once, after the last object.
                if (this.HasWinFontLogHandler) { this.WinFontLogHandler.ClearTraceObject(); }

                return true;
            }
        }
        #endregion

        #region 印刷データ作成処理
        /// <summary>
        /// 印刷ドキュメントを作成する
        /// </summary>
        private EnumResult CreatePrintDocument()
        {
            //キャンバスコントロールを使用できない場合
            if (!Library.CanCreateSymbolObject())
            {
                // Without canvas support no page can be drawn, so the method throws rather than
                // returning a result.
                throw new InvalidOperationException();
            }

            // The document is declared outside the try so that the catch can cancel it and the
            // finally can end it.
            OutputDocument oOutputDocument = null;
            try
            {
                //プリンター情報を取得する
                Size oPrintSize;
                Thickness oPrintMargin;
                Size oSheetSize;
                Point oPrintOffset;
                // These sizes are fixed for the whole run and reused for every page.
                this.GetPrintDocumentPageSize(out oPrintSize, out oPrintMargin, out oSheetSize, out oPrintOffset);

                // One view model, built with the layout's PrinterDpm, draws every page and is
                // disposed when the loop ends.
                using (DesignViewModelBase oDesignViewModel = new DesignViewModelBase(m_oPrinterManager, true, false, this.m_oLayoutFile.DesignSettings.PrinterDpm, m_oLayoutFile.DesignSettings))
                {
                    //レイアウトのパスとコードページを設定する
                    oDesignViewModel.BodyLayoutFullPath = this.m_sLayoutPath;
                    oDesignViewModel.BodyLayoutCodePage = this.m_oLayoutFile.CodePageName;
                    // The once-only collection flag is reset before the loop;
                    // ExecuteOnlyOnceGcCollect is then called after each page.
                    LibSystemResource.IsRunOnlyOnceGcCollect = false;

                    //印刷データマップドファイルイメージをリーダーに割り当てる
                    using (MemoryMappedViewStream oReader = this.m_oCurrentMappedFile.CreateViewStream())
                    {
                        //直前に出力したレコード番号
                        int nPrintHistoryCurrentRecordNum = -1;

                        //レイアウトフィールド情報が存在する間ループ
                        List<string[]> oObjectDataList;
                        // Each group returned becomes one page. The loop ends when no records are
                        // left.
                        while (this.GetLayoutObjectDataForCreateCommand(oReader, out oObjectDataList))
                        {
                            // The first record of the group decides whether the job splits and how
                            // many times the page is output.
                            RecordHead oRecordHead = new RecordHead(oObjectDataList.First());

                            //印刷のキャンバスオブジェクトを作成する
                            Canvas oCanvas = new System.Windows.Controls.Canvas();
                            oCanvas.Background = Brushes.Transparent;
                            // The clip stops label content that reaches past the sheet edge from
                            // being drawn.
                            oCanvas.Clip = new RectangleGeometry(new Rect(oSheetSize));
                            oCanvas.Height = oSheetSize.Height;
                            oCanvas.MaxHeight = oSheetSize.Height;
                            oCanvas.Width = oSheetSize.Width;
                            oCanvas.MaxWidth = oSheetSize.Width;
                            oCanvas.BeginInit();

                            //フィールド分印字オブジェクトでページを作成する
                            {
                                // An error from drawing returns at once. The finally below still
                                // ends any document already started.
                                EnumResult eResult = this.CreateFixedDocument(oDesignViewModel, oObjectDataList, oPrintOffset, ref oCanvas);
                                if (eResult != EnumResult.OK)
                                {
                                    return eResult;
                                }
                            }
                            oCanvas.EndInit();
                            FixedPage oFixedPage = new FixedPage();
                            oFixedPage.Background = Brushes.Transparent;
                            // The page takes the print size and margin from
                            // GetPrintDocumentPageSize, and it is measured and arranged before
                            // output so its layout is final.
                            oFixedPage.Height = oPrintSize.Height;
                            oFixedPage.MaxHeight = oPrintSize.Height;
                            oFixedPage.Width = oPrintSize.Width;
                            oFixedPage.MaxWidth = oPrintSize.Width;
                            oFixedPage.Margin = oPrintMargin;
                            oFixedPage.BeginInit();
                            oFixedPage.Children.Add(oCanvas);
                            oFixedPage.EndInit();
                            oFixedPage.Measure(oPrintSize);
                            oFixedPage.Arrange(new Rect(new Point(), oPrintSize));
                            oFixedPage.UpdateLayout();

                            // The page is wrapped in a visual because OutputDocument.Output takes
                            // a visual.
                            ContainerVisual oVisual = new ContainerVisual();
                            oVisual.Children.Add(oFixedPage);

                            //ドキュメントを分割する必要があるかどうかを判定
                            bool bIsDivide = false;
                            int? nPrintQueueLevel;
                            int nCutQty;
                            // Example: if the record numbered 1 with CutType 0 is followed by
                            // record 2 with CutType 1, the document opened for record 1 ends here
                            // and record 2 opens a new one. Pages from the same record never
                            // split.
                            this.IsDividePrintJob(oRecordHead, nPrintHistoryCurrentRecordNum, out bIsDivide, out nPrintQueueLevel, out nCutQty);
                            if (oOutputDocument != null)
                            {
                                if (bIsDivide)
                                {
                                    oOutputDocument.End();
                                    oOutputDocument = null;
                                }
                            }
                            // The number is stored after the split test, so the next page is
                            // compared with this one.
                            nPrintHistoryCurrentRecordNum = oRecordHead.RecordNum;

                            //作成途中のドキュメントがない場合、出力を開始する
                            if (oOutputDocument == null)
                            {
                                //ファイル出力ではない場合
                                if (!m_bIsOutputFile)
                                {
                                    // Printer output gets the printer name, the layout's print
                                    // ticket, the queue level and the layout path. File output
                                    // needs only the target path.
                                    oOutputDocument = new OutputDocument(this.m_sPrinterName, m_oLayoutFile.DesignSettings.OutputPrintTicket, nPrintQueueLevel, this.m_sLayoutPath);
                                }
                                //ファイル出力する場合
                                else
                                {
                                    oOutputDocument = new OutputDocument(this.m_sOutputFilePath);
                                }

                                // Start runs once for each document, not once for each page.
                                oOutputDocument.Start();
                            }
                           

                            //印刷キャンバスをドキュメントに設定する
                            for (int i = 1; i <= nCutQty; i++)
                            {
                                //キャンセルトークンが設定されている場合
                                if (this.m_oCancelToken != null)
                                {
                                    //キャンセルされた場合
                                    if (m_oCancelToken.Value.IsCancellationRequested)
                                    {
                                        // Cancellation is checked before each copy. Cancel runs
                                        // with the warning shown even if Cancel throws. The
                                        // document reference stays set, so the finally below also
                                        // calls End.
                                        try
                                        {
                                            oOutputDocument.Cancel(false);
                                        }
                                        finally
                                        {
                                            ShowError("Wrn99000001");
                                        }

                                        // Pages already output stay in the cancelled document;
                                        // Cancel is only returned.
                                        return EnumResult.Cancel;
                                    }
                                }

                                //ページを出力する
                                oOutputDocument.Output(oVisual, false);
                            }
                            // The references are dropped before the collection step, so this
                            // page's objects can be collected.
                            oFixedPage = null;
                            oCanvas = null;

                            //印刷履歴処理する
                            if (this.HasPrintHistoryHandler)
                            {
                                // History is told once for each page, after all its copies are
                                // output.
                                this.PrintHistoryHandler.OnSentPrinter(DateTime.Now, this.m_dtBaseTime);
                            }
                            LibSystemResource.ExecuteOnlyOnceGcCollect();
                        }
                    }
                }
            }
            catch
            {
                // Any exception cancels the open document before it is rethrown, and the finally
                // then ends that document as well.
                if (oOutputDocument != null)
                {
                    oOutputDocument.Cancel(false);
                }

                throw;
            }
            finally
            {
                //印刷ドキュメントが残っている場合
                if (oOutputDocument != null)
                {
                    // On normal completion this ends the last document, which IsDividePrintJob
                    // never closes.
                    oOutputDocument.End();
                }
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// The printable height of a print document's sheet in dots: the sheet height minus the
        /// top and bottom margins. Unlike the command path, it uses the layout's PrinterDpm.
        /// </summary>
        private int GetDocumentSheetHeightDot()
        {
            // Example: with SheetHeight 100 and both margins 5, the height passed to MmToDot is
            // 90.
            return Library.MmToDot(this.m_oLayoutFile.DesignSettings.PrinterDpm, (this.m_oLayoutFile.DesignSettings.SheetSettings.SheetHeight - this.m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginTop - this.m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginBottom));
        }

        /// <summary>
        /// ラベルの印刷ドキュメントを作成する
        /// </summary>
        /// <param name="oDesignViewModel">印刷に使用するデザイン情報</param>
        /// <param name="oPrintOffset">印刷ドキュメントオフセット</param>
        /// <param name="oSheetPage">シートのページ</param>
        private EnumResult CreateFixedDocument(DesignViewModelBase oDesignViewModel, List<string[]> oObjectDataList, Point oPrintOffset, ref Canvas oSheetPage)
        {
            // Any sheet direction other than Forward turns the labels by 180 degrees.
            bool bIsReverseRotation = !(m_oLayoutFile.DesignSettings.PrintDetailSettings.SheetDirection == EnumSheetDirection.Forward);    //排紙方向取得
            bool bIsSmoothRotation = m_oLayoutFile.DesignSettings.PrintDetailSettings.IsMillarRotation;                                  //反転（鏡印刷）取得

            // One matrix serves every label on the sheet and is disposed in the finally block.
            System.Drawing.Drawing2D.Matrix oMatrix = new System.Drawing.Drawing2D.Matrix();
            try
            {
                //排紙方向が逆の場合
                if (bIsReverseRotation)
                {
                    //印刷オブジェクトを回転する
                    oMatrix.RotateAt(180, new System.Drawing.PointF((float)(oSheetPage.Width / 2), (float)(oSheetPage.Height / 2)), MatrixOrder.Append);
                }

                //ミラー印刷が有効な場合
                if (bIsSmoothRotation)
                {
                    //印刷オブジェクトを反転する
                    oMatrix.Scale(-1, 1, MatrixOrder.Append);
                    // Scale(-1,1) mirrors x around 0, and the translation moves it back onto the
                    // sheet. With width 400, x=100 becomes -100 and then 300. When rotation is
                    // appended first, the two together flip the sheet vertically: (100,y) becomes
                    // (100, height-y).
                    oMatrix.Translate((float)oSheetPage.Width, 0, MatrixOrder.Append);
                }

                //枚数分データ繰り返し
                int nHorizontalCount = 1;
                int nVertivalCount = 1;
                int nMultipleSheetMaxCount = 1;
                if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
                {
                    // This is the same capacity rule as GetLayoutObjectDataForCreateCommand uses
                    // for DRVX ports: sheet height minus margins, at the layout's PrinterDpm.
                    int nSheetHeightDot = this.GetDocumentSheetHeightDot();
                    nMultipleSheetMaxCount = m_oLayoutFile.DesignSettings.MultipleSettings.GetSheetAll(nSheetHeightDot);
                    if (m_oLayoutFile.DesignSettings.MultipleSettings.Orientation == EnumOrientation.Vertical)
                    {
                        nVertivalCount = m_oLayoutFile.DesignSettings.MultipleSettings.VerticalNumber;
                        nHorizontalCount = m_oLayoutFile.DesignSettings.MultipleSettings.HorizontalNumber;
                    }
                    else
                    {
                        nVertivalCount = m_oLayoutFile.DesignSettings.MultipleSettings.HorizontalNumber;
                        nHorizontalCount = m_oLayoutFile.DesignSettings.MultipleSettings.VerticalNumber;
                    }
                }

                //枚数が印刷データを超えた場合
                if (oObjectDataList.Count > nMultipleSheetMaxCount) { throw new ArgumentException(); }

                //印刷データ分印刷させる
                {
                    // Labels fill in the same order as in CreateCommandFormat: the inner index
                    // runs first.
                    int nObjectDataListSeek = 0;
                    //各行と列でフィールドを走査
                    for (int i = 0; i < nHorizontalCount; i++)
                    {
                        for (int j = 0; j < nVertivalCount; j++)
                        {                            
                        
                            // The inner loop stops when the records are used up, and the check
                            // after it ends the outer loop.
                            if (oObjectDataList == null || oObjectDataList .Count <= nObjectDataListSeek)
                            {
                                break;
                            }


                             string[] oRecordObjectDataList = oObjectDataList[nObjectDataListSeek];
                            
                             //固定データ情報を設定する
                             RecordHead oRecordHeadObj = new RecordHead(oRecordObjectDataList);
                             if (this.HasPrintHistoryHandler)
                             {
                                 // History is moved to each label's own record before its objects
                                 // are logged.
                                 this.PrintHistoryHandler.SeekRecord(oRecordHeadObj.RecordNum);
                             }
                        

                            //印刷位置のオフセットを初期化する
                            Point oOffset = new Point(oPrintOffset.X, oPrintOffset.Y);
                            //連ラベル時に個数により変更
                            if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
                            {
                                // Grid offsets are computed in dots, as in the command path, then
                                // turned into pixels with the layout's PrinterDpm and LibImage's
                                // DPI. They are added to oPrintOffset, which already includes the
                                // top margin.
                                if (m_oLayoutFile.DesignSettings.MultipleSettings.Orientation == EnumOrientation.Vertical)
                                {
                                    oOffset.Offset(Library.DotToPixel(m_oLayoutFile.DesignSettings.PrinterDpm, ((i * m_oLayoutFile.DesignSettings.MultipleSettings.SheetWidth) + (i * m_oLayoutFile.DesignSettings.MultipleSettings.GapWidth)), LibImage.DpiX), Library.DotToPixel(m_oLayoutFile.DesignSettings.PrinterDpm, ((j * m_oLayoutFile.DesignSettings.MultipleSettings.SheetHeight) + (j * m_oLayoutFile.DesignSettings.MultipleSettings.GapHeight)), LibImage.DpiY));
                                }
                                else
                                {
                                    // In horizontal orientation j moves right and i moves down.
                                    oOffset.Offset(Library.DotToPixel(m_oLayoutFile.DesignSettings.PrinterDpm, ((j * m_oLayoutFile.DesignSettings.MultipleSettings.SheetWidth) + (j * m_oLayoutFile.DesignSettings.MultipleSettings.GapWidth)), LibImage.DpiX), Library.DotToPixel(m_oLayoutFile.DesignSettings.PrinterDpm, ((i * m_oLayoutFile.DesignSettings.MultipleSettings.SheetHeight) + (i * m_oLayoutFile.DesignSettings.MultipleSettings.GapHeight)), LibImage.DpiY));
                                }
                            }
                           
                            //レイアウト種別を判定する
                            int nLayoutType;
                            // As in CreateCommandFormat, a record with both values positive is a
                            // header (1), a tail record is 2 and a body record is 0.
                            if (oRecordHeadObj.HeadLayout > 0)
                            {
                                nLayoutType = 1;
                            }
                            else if (oRecordHeadObj.TailLayout > 0)
                            {
                                nLayoutType = 2;
                            }
                            else
                            {
                                nLayoutType = 0;
                            }

                            //レイアウトファイルを印刷する
                            if (!this.CreateFixedDocument(oDesignViewModel, oMatrix, bIsReverseRotation, bIsSmoothRotation, oOffset, nLayoutType, oRecordObjectDataList, ref oSheetPage)) { return EnumResult.Error; }
                            // The seek advances only after the label is drawn, and a failure
                            // returns Error at once.
                            nObjectDataListSeek++;
                        }

                        // This ends the outer loop once the records are used up, so no empty
                        // passes follow.
                        if (oObjectDataList == null || oObjectDataList.Count <= nObjectDataListSeek)
                        {
                            break;
                        }
                        
                    }
                }

                return EnumResult.OK;
            }
            finally
            {
                try
                {
                    // The matrix is disposed here so that the return paths and thrown exceptions
                    // all release it.
                    if (oMatrix != null) { oMatrix.Dispose(); }

                    //サンプル印刷が有効な場合
                    if (this.m_bIsShownSampleCaption)
                    {
                        //固定でSAMPLEを表示させる
                        Viewbox oViewbox = new Viewbox();
                        // The caption is added after the labels, so it lies on top of them. The
                        // Viewbox stretches the text to the whole sheet.
                        oViewbox.Child = new TextBlock()
                        {
                            Text = "SAMPLE",
                            Opacity = 0.4,
                            Foreground = Brushes.Black
                        };
                        // The caption is also added when drawing failed or threw, because it sits
                        // in finally.
                        oViewbox.Height = oSheetPage.Height;
                        oViewbox.Width = oSheetPage.Width;
                        Canvas.SetTop(oViewbox, 0);
                        Canvas.SetLeft(oViewbox, 0);
                        // Any exception in this cleanup is discarded, so it cannot replace the
                        // method's result or its exception.
                        oSheetPage.Children.Add(oViewbox);
                    }
                }
                catch { }                
            }
        }

        /// <summary>
        /// ラベルの印刷ドキュメントを作成する: lays one label of layout type nLayoutType (0 body,
        /// 1 header, 2 tail) with its record's object data on the sheet page at oOffset, turned
        /// with the sheet by oMatrix when the sheet is reversed or mirrored.
        /// </summary>
        /// <returns>false when an object has no shape to print with</returns>
        private bool CreateFixedDocument(DesignViewModelBase oDesignViewModel, System.Drawing.Drawing2D.Matrix oMatrix, bool bIsReverseRotation, bool bIsSmoothRotation, Point oOffset, int nLayoutType, string[] oObjectData, ref Canvas oSheetPage)
        {
            // The layout file comes from the layout type, so header, body and tail records draw
            // their own objects.
            MLFile oLayoutFile = GetLayoutFile(nLayoutType);

            // The label canvas has the sheet's coordinates, so the sheet's turn applies to it as
            // it is.
            Canvas oLabel = new Canvas();
            // The label gets a transform only when the sheet is turned or mirrored.
            if (bIsReverseRotation || bIsSmoothRotation)
            {
                float[] afElements = oMatrix.Elements;
                // System.Drawing's Elements are ordered M11, M12, M21, M22, dx, dy, which is the
                // order MatrixTransform takes.
                oLabel.RenderTransform = new MatrixTransform(afElements[0], afElements[1], afElements[2], afElements[3], afElements[4], afElements[5]);
            }

            // As in BuildBodyCommands, the front objects' data start at field 13, one field each.
            TELRIVIA.MLV5.Common.Design.UI.View.Shapes.ArrayOfAreaShape oLabelShapes = new TELRIVIA.MLV5.Common.Design.UI.View.Shapes.ArrayOfAreaShape();
            // Only front objects are drawn on this path; back objects are never placed on the
            // page.
            int nObjectDataSeek = RecordHead.FieldCount;
            foreach (DesignObject oDesignObject in oLayoutFile.DesignSettings.FrontSettings.DesignObjects)
            {
                string[] values;
                // The seek advances as each field is read, before any skip, so every front object
                // uses exactly one field.
                LibString.AnalyzeDelimitedText(oObjectData[nObjectDataSeek++], ',', '"', true, false, out values);
                string sData = values[0];
                // Objects set to NotPrint are skipped along with marked data, without being drawn
                // or logged.
                if (sData == "@NOT_PRINT_ITEM@" || oDesignObject.PrintMode == EnumPrintMode.NotPrint) { continue; }

                //印刷データを設定する（コマンド作成と同じ）
                if (oDesignObject.ObjectType == EnumObjectType.Text)
                {
                    Text oText = (Text)oDesignObject;
                    // Stale graphics are cleared before the check, so a rejected text keeps
                    // nothing from an earlier label.
                    oText.ClearPrintGraphicData();
                    if (!BodyCommandBuilder.CanTextCommand(oText, sData)) { continue; }

                    string sTemp = sData;
                    m_oMLEdit.PackString(sTemp, '\u0004'.ToString(), false, out sTemp);
                    m_oMLEdit.PackString(sTemp, '\u0005'.ToString(), false, out sTemp);
                    // The text gets the same preparation as BuildBodyCommands, apart from the
                    // pregenerated-command shortcut, and is rendered at once.
                    oText.SetPrintTextData(CommandBuilder.ReplaceAiIndicator(sTemp, true));
                    oText.CreatePrintGraphicData(m_oPrinter);
                }
                else if (oDesignObject.ObjectType == EnumObjectType.Graphic)
                {
                    Graphic oGraphic = (Graphic)oDesignObject;
                    if (oGraphic.GraphicType == EnumGraphicType.Input)
                    {
                        // Input graphics are reset for each label and filled only when the field
                        // is non-empty, so empty data draws no image.
                        oGraphic.InitPrintGraphicData();
                        if (!string.IsNullOrEmpty(sData))
                        {
                            CommandBuilder.SetPrintInputGraphicData(oGraphic, sData, oLayoutFile, m_oGlobalFile);
                        }
                    }
                    // Any graphic with nothing to print is skipped, whatever its type.
                    if (!oGraphic.HasPrintGraphic) { continue; }
                }

                // When a shape cannot be added the method fails, and the partly filled label is
                // never put on the sheet.
                if (!oDesignViewModel.AddShape(oLabel, oOffset, oDesignObject, oLabelShapes))
                {
                    ShowError("E_NotSupportCommand");
                    return false;
                }

                //印刷履歴を出力する
                if (IsOutputPrintHistory(EnumBaseCommandType.Standard, oDesignObject))
                {
                    // History always uses Standard here, because pages have no form-overlay types.
                    OutputPrintHistory(nLayoutType, oDesignObject, sData);
                }
            }

            // The label is added only after all its objects succeed.
            oSheetPage.Children.Add(oLabel);
            return true;
        }

        /// <summary>
        /// 印刷ドキュメントのページサイズを取得する: the page is the layout's sheet; the labels start
        /// below its top margin.
        /// </summary>
        /// <param name="oPrintSize">ページのサイズ[pixel]</param>
        /// <param name="oPrintMargin">ページの余白[pixel]</param>
        /// <param name="oSheetSize">シートのサイズ[pixel]</param>
        /// <param name="oPrintOffset">ラベルの位置[pixel]</param>
        public void GetPrintDocumentPageSize(out Size oPrintSize, out Thickness oPrintMargin, out Size oSheetSize, out Point oPrintOffset)
        {
            DesignSettings oDesignSettings = this.m_oLayoutFile.DesignSettings;
            double dDpm = oDesignSettings.PrinterDpm;
            // Each size goes from millimetres to dots at the layout's PrinterDpm, then to pixels
            // at LibImage's DPI.
            oSheetSize = new Size(Library.DotToPixel(dDpm, Library.MmToDot(dDpm, oDesignSettings.SheetSettings.SheetWidth), LibImage.DpiX),
                Library.DotToPixel(dDpm, Library.MmToDot(dDpm, oDesignSettings.SheetSettings.SheetHeight), LibImage.DpiY));
            // The page equals the sheet with no margin, so page and canvas are the same size.
            oPrintSize = oSheetSize;
            oPrintMargin = new Thickness(0);
            // Only the top margin moves the labels; the horizontal offset is always 0.
            oPrintOffset = new Point(0, Library.DotToPixel(dDpm, Library.MmToDot(dDpm, oDesignSettings.PrintDetailSettings.MarginTop), LibImage.DpiY));
        }

        /// <summary>
        /// 印刷ジョブを分割するかどうかを判定する: a record printed with a cut (CutType other than 0)
        /// starts a job of its own, as the driver cuts at the end of a job. The page prints once
        /// per label of its record.
        /// </summary>
        /// <param name="oRecordHead">ページの固定長データ情報</param>
        /// <param name="nPreviousRecordNum">直前に出力したレコード番号（-1:なし）</param>
        /// <param name="bIsDivide">作成途中のドキュメントを終えるかどうか</param>
        /// <param name="nPrintQueueLevel">ジョブの開始時に印刷キューにあってよいジョブ数（null:制限なし）</param>
        /// <param name="nCutQty">ページの出力回数</param>
        public void IsDividePrintJob(RecordHead oRecordHead, int nPreviousRecordNum, out bool bIsDivide, out int? nPrintQueueLevel, out int nCutQty)
        {
            // Example: the first page (previous -1) never splits, and neither does a page of the
            // same record. A new record with CutType 0 also does not split. Only a new record with
            // a non-zero CutType ends the current document.
            bIsDivide = nPreviousRecordNum != -1 && oRecordHead.RecordNum != nPreviousRecordNum && oRecordHead.CutType != 0;
            // The queue level is always null here, so each new printer document is created with
            // null for it.
            nPrintQueueLevel = null;
            // The page is output once for each unit of the record's PrintQty; 0 outputs nothing.
            nCutQty = oRecordHead.PrintQty;
        }
        #endregion
    }
}
