using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Windows;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Print
{
	public partial class CreatePrinterCommandProc
	{
		/// <summary>
		/// Builds the print data in two passes over the current in-memory file. The first pass sets
		/// the sort and cut flags and the header and trailer layout numbers, and can split a
		/// record's quantity into batches. The second pass writes each line's group total quantity.
		/// It returns Cancel if the token is signalled and Error on any exception.
		/// </summary>
		private EnumResult EditRecord()
		{
			EnumResult result;
			try
			{
				int num = 0;
				int num2 = 0;
				int num3 = this.m_nBeginRecordNumber;
				int num4 = 1;
				int num5 = 1;
				bool flag = false;
				bool flag2 = false;
				List<TotalQtyInfo> list = new List<TotalQtyInfo>();
				EnumHeaderOutputTiming headerOutputTiming = this.m_oPrintOperationSettings.HeaderTailSettings.HeaderOutputTiming;
				EnumTailOutputTiming tailOutputTiming = this.m_oPrintOperationSettings.HeaderTailSettings.TailOutputTiming;
				bool flag3 = false;
				// When flag3 is true the PrintNumber path always applies. This holds for a record
				// that can be split, a multiple layout, a non-Normal print type, or a driver or
				// file port that has header and trailer files. Otherwise it applies only when the
				// printer reports sort-mark support.
				if (this.CanDividRecord())
				{
					flag3 = true;
				}
				else if (this.m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
				{
					flag3 = true;
				}
				else if (this.m_oMLComponentPrintInfo.PrintType == MLPrintType.Normal)
				{
					bool flag4 = (this.m_oMLComponentPrintInfo.PortType == "DRV" || this.MLComponentPrintInfo.PortType == "DRVX" || this.m_oMLComponentPrintInfo.PortType == "FILE") && this.m_oMLComponentPrintInfo.HeaderTailSetting && (this.m_oHeadFile != null || this.m_oTailFile != null);
					if (flag4)
					{
						flag3 = true;
					}
				}
				else
				{
					flag3 = true;
				}
				MemoryMappedFile memoryMappedFile = null;
				MemoryMappedViewStream stream = null;
				try
				{
					// Output goes to a fresh, randomly named in-memory file of 1,024,000 bytes.
					// WriteLine takes the file and stream by ref so it can replace them, and the
					// finally block disposes whatever stream is current at that point.
					memoryMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024000L);
					stream = memoryMappedFile.CreateViewStream();
					// Reads the records left by the previous step. That file stays open until the
					// finally block disposes it.
					using (MemoryMappedViewStream memoryMappedViewStream = this.m_oCurrentMappedFile.CreateViewStream())
					{
						int recordNumber = this.m_nBeginRecordNumber;
						while (!MemoryMappedStreamController.EndOfData(memoryMappedViewStream))
						{
							// Record numbers continue from m_nBeginRecordNumber, so the first
							// record read is m_nBeginRecordNumber + 1. Any record at or past
							// m_nEndRecordNumber counts as the last record of the range.
							recordNumber++;
							bool isRecordHead = false;
							if (recordNumber == this.m_nBeginRecordNumber + 1)
							{
								isRecordHead = true;
							}
							bool isRecordEnd = false;
							if (recordNumber >= this.m_nEndRecordNumber)
							{
								isRecordEnd = true;
							}
							string[] array = MemoryMappedStreamController.ReadFields(memoryMappedViewStream);
							// Layout variable values start at field 13 of each record. Global
							// variable values follow after LocalVariableCount layout fields.
							int num6 = 13;
							foreach (VariableItem item in this.m_oLayoutFile.Variables)
							{
								bool flag5 = this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, item.Number);
								if (flag5)
								{
									this.SetSequenceValueOfRecord(isRecordHead, num6, true, item, this.m_oLayoutFile.Variables, array);
								}
							}
							if (this.m_oGlobalFile != null)
							{
								num6 = 13 + this.LocalVariableCount;
								foreach (VariableItem item2 in this.m_oGlobalFile.Variables)
								{
									bool flag6 = this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, item2.Number);
									if (flag6)
									{
										this.SetSequenceValueOfRecord(isRecordHead, num6, false, item2, this.m_oGlobalFile.Variables, array);
									}
								}
							}
							EnumSortingMarkCutType enumSortingMarkCutType = this.m_oPrintOperationSettings.PrintSettings.SortingMarkCutType;
							if (this.PrintPresetData != null)
							{
								int printNumber;
								// Preset data is indexed from 0 for the first record of the range.
								// The type and print number it returns overwrite the shared print
								// settings, so later records and later code see the last values
								// set.
								this.PrintPresetData.GetSortingMarkCutType(this.m_oLayoutFile.DesignSettings.DeviceType, recordNumber - this.m_nBeginRecordNumber - 1, out enumSortingMarkCutType, out printNumber);
								this.m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = enumSortingMarkCutType;
								this.m_oPrintOperationSettings.PrintSettings.PrintNumber = printNumber;
							}
							if (enumSortingMarkCutType == EnumSortingMarkCutType.PrintNumber)
							{
								RecordHead recordHead = new RecordHead(array);
								// PrintNumber with a print number of 0, or a record quantity of 0,
								// falls back to Disable. Splitting such a record would write no
								// line.
								bool flag7 = this.m_oPrintOperationSettings.PrintSettings.PrintNumber == 0 || recordHead.PrintQty == 0;
								if (flag7)
								{
									enumSortingMarkCutType = EnumSortingMarkCutType.Disable;
								}
							}
							bool flag8 = flag3;
							// The printer's SortMark capability is consulted only when flag3 is
							// false. It enables the batch path only for the PrintNumber type.
							bool flag9 = this.m_oPrinter.PrinterInfo.Print.SortMark && (!this.IsMLComponent || flag2) && !flag8;
							if (flag9)
							{
								flag8 = (enumSortingMarkCutType == EnumSortingMarkCutType.PrintNumber);
							}
							bool flag10 = enumSortingMarkCutType == EnumSortingMarkCutType.PrintNumber && flag8;
							if (flag10)
							{
								RecordHead recordHead2 = new RecordHead(array);
								num += recordHead2.PrintQty;
								recordHead2.SortType = 1;
								recordHead2.CutType = 1;
								// Splits the quantity into batches of at most CutQty. Example:
								// PrintQty 10 with CutQty 4 writes three lines of 4, 4 and 2. Each
								// line adds its own quantity to the running group total.
								int i2 = recordHead2.PrintQty;
								int cutQty = recordHead2.CutQty;
								int num7 = 0;
								while (i2 > 0)
								{
									if (i2 >= cutQty)
									{
										recordHead2.PrintQty = cutQty;
										num2 += cutQty;
										i2 -= cutQty;
									}
									else
									{
										recordHead2.PrintQty = i2;
										num2 += i2;
										i2 = 0;
									}
									// When SetMLComponetHeadTail returns true it has set the
									// header and trailer itself, and the timing rules below are
									// skipped.
									bool flag11 = !this.SetMLComponetHeadTail(ref recordHead2);
									if (flag11)
									{
										// With SortingCut timing every batch gets its own header
										// number. Header and trailer numbers count up separately,
										// and 0 means none.
										bool flag12 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.SortingCut;
										if (flag12)
										{
											recordHead2.HeadLayout = num4;
											num4++;
										}
										else
										{
											// For a split record only the first batch (num7 == 0)
											// can start a header. The Record timing also needs the
											// first record of the range.
											bool flag13 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead && num7 == 0;
											if (flag13)
											{
												recordHead2.HeadLayout = num4;
												num4++;
											}
											else
											{
												bool flag14 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row && num7 == 0;
												if (flag14)
												{
													recordHead2.HeadLayout = num4;
													num4++;
												}
												else
												{
													bool flag15 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && num7 == 0 && this.SearchNewPageRecord(recordHead2.RecordNum, true);
													if (flag15)
													{
														recordHead2.HeadLayout = num4;
														num4++;
													}
													else
													{
														bool flag16 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && num7 == 0 && this.SearchSortCutItemRecord(recordHead2.RecordNum, true);
														if (flag16)
														{
															recordHead2.HeadLayout = num4;
															num4++;
														}
														else
														{
															recordHead2.HeadLayout = 0;
														}
													}
												}
											}
										}
										bool flag17 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.SortingCut;
										if (flag17)
										{
											recordHead2.TailLayout = num5;
											num5++;
										}
										else
										{
											// For a split record a trailer can only go on the last
											// batch, after i2 has reached 0, so a record's batches
											// are never separated by a trailer.
											bool flag18 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd && i2 <= 0;
											if (flag18)
											{
												recordHead2.TailLayout = num5;
												num5++;
											}
											else
											{
												bool flag19 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row && i2 <= 0;
												if (flag19)
												{
													recordHead2.TailLayout = num5;
													num5++;
												}
												else
												{
													// A page trailer also goes on the last record when
													// this is the final page file, or when the range end
													// is treated as a page end.
													bool flag20 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && i2 <= 0 && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead2.RecordNum, false));
													if (flag20)
													{
														recordHead2.TailLayout = num5;
														num5++;
													}
													else
													{
														// An item-value trailer also goes on the last record
														// when this is the final page file, or when the
														// range end is treated as the next sort cut.
														bool flag21 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && i2 <= 0 && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead2.RecordNum, false));
														if (flag21)
														{
															recordHead2.TailLayout = num5;
															num5++;
														}
														else
														{
															recordHead2.TailLayout = 0;
														}
													}
												}
											}
										}
									}
									// For a component print with the sort mark on, only the first
									// line written in the whole job carries a sort mark. Without
									// the sort mark no line does. This overrides any SortType set
									// above.
									bool flag22 = this.IsMLComponent && !flag2;
									if (flag22)
									{
										bool flag23 = this.m_oMLComponentPrintInfo.SortMark;
										if (flag23)
										{
											if (!flag)
											{
												recordHead2.SortType = 1;
												flag = true;
											}
											else
											{
												recordHead2.SortType = 0;
											}
										}
										else
										{
											recordHead2.SortType = 0;
										}
									}
									// The header values are written back into the field array
									// before the array is joined into one comma-separated, quoted
									// line.
									recordHead2.SetField(array);
									string val = LibString.MakeSeparatorText<string>(array, ',', '"', true, true);
									// num3 counts written lines, not input records. A split record
									// adds one per batch, and group ends in the list refer to this
									// count.
									MemoryMappedStreamController.WriteLine(ref memoryMappedFile, ref stream, val);
									num3++;
									// A trailer closes a group. The entry stores the count of
									// lines written so far, which is the last line of the group,
									// and the group's quantity. The running sum then restarts for
									// the next group.
									bool flag24 = recordHead2.TailLayout > 0;
									if (flag24)
									{
										list.Add(new TotalQtyInfo(num3, num2));
										num2 = 0;
									}
									num7++;
								}
							}
							else
							{
								RecordHead recordHead3 = new RecordHead(array);
								num += recordHead3.PrintQty;
								num2 += recordHead3.PrintQty;
								// PrinterSetting marks the record with type 2 for both sort and
								// cut. The printer's own setting decides the break.
								if (enumSortingMarkCutType == EnumSortingMarkCutType.PrinterSetting)
								{
									recordHead3.SortType = 2;
									recordHead3.CutType = 2;
									bool flag25 = !this.SetMLComponetHeadTail(ref recordHead3);
									if (flag25)
									{
										bool flag26 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead;
										if (flag26)
										{
											recordHead3.HeadLayout = num4;
											num4++;
										}
										else
										{
											bool flag27 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row;
											if (flag27)
											{
												recordHead3.HeadLayout = num4;
												num4++;
											}
											else
											{
												bool flag28 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && this.SearchNewPageRecord(recordHead3.RecordNum, true);
												if (flag28)
												{
													recordHead3.HeadLayout = num4;
													num4++;
												}
												else
												{
													bool flag29 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && this.SearchSortCutItemRecord(recordHead3.RecordNum, true);
													if (flag29)
													{
														recordHead3.HeadLayout = num4;
														num4++;
													}
													else
													{
														recordHead3.HeadLayout = 0;
													}
												}
											}
										}
										bool flag30 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd;
										if (flag30)
										{
											recordHead3.TailLayout = num5;
											num5++;
										}
										else
										{
											bool flag31 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row;
											if (flag31)
											{
												recordHead3.TailLayout = num5;
												num5++;
											}
											else
											{
												bool flag32 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead3.RecordNum, false));
												if (flag32)
												{
													recordHead3.TailLayout = num5;
													num5++;
												}
												else
												{
													bool flag33 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead3.RecordNum, false));
													if (flag33)
													{
														recordHead3.TailLayout = num5;
														num5++;
													}
													else
													{
														recordHead3.TailLayout = 0;
													}
												}
											}
										}
									}
								}
								else
								{
									// Disable clears both marks. Headers and trailers still follow
									// their own timing and are not tied to any cut.
									if (enumSortingMarkCutType == EnumSortingMarkCutType.Disable)
									{
										recordHead3.SortType = 0;
										recordHead3.CutType = 0;
										bool disableHeadTail = !this.SetMLComponetHeadTail(ref recordHead3);
										if (disableHeadTail)
										{
											bool headOnRecord = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead;
											if (headOnRecord)
											{
												recordHead3.HeadLayout = num4;
												num4++;
											}
											else
											{
												bool headOnRow = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row;
												if (headOnRow)
												{
													recordHead3.HeadLayout = num4;
													num4++;
												}
												else
												{
													bool headOnPage = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && this.SearchNewPageRecord(recordHead3.RecordNum, true);
													if (headOnPage)
													{
														recordHead3.HeadLayout = num4;
														num4++;
													}
													else
													{
														bool headOnItemValue = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && this.SearchSortCutItemRecord(recordHead3.RecordNum, true);
														if (headOnItemValue)
														{
															recordHead3.HeadLayout = num4;
															num4++;
														}
														else
														{
															recordHead3.HeadLayout = 0;
														}
													}
												}
											}
											bool tailOnRecord = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd;
											if (tailOnRecord)
											{
												recordHead3.TailLayout = num5;
												num5++;
											}
											else
											{
												bool tailOnRow = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row;
												if (tailOnRow)
												{
													recordHead3.TailLayout = num5;
													num5++;
												}
												else
												{
													bool tailOnPage = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead3.RecordNum, false));
													if (tailOnPage)
													{
														recordHead3.TailLayout = num5;
														num5++;
													}
													else
													{
														bool tailOnItemValue = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead3.RecordNum, false));
														if (tailOnItemValue)
														{
															recordHead3.TailLayout = num5;
															num5++;
														}
														else
														{
															recordHead3.TailLayout = 0;
														}
													}
												}
											}
										}
									}
									else if (enumSortingMarkCutType == EnumSortingMarkCutType.Row)
									{
										recordHead3.SortType = 1;
										recordHead3.CutType = 1;
										bool flag34 = !this.SetMLComponetHeadTail(ref recordHead3);
										if (flag34)
										{
											bool flag35 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead;
											if (flag35)
											{
												recordHead3.HeadLayout = num4;
												num4++;
											}
											else
											{
												bool flag36 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.SortingCut;
												if (flag36)
												{
													recordHead3.HeadLayout = num4;
													num4++;
												}
												else
												{
													bool flag37 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row;
													if (flag37)
													{
														recordHead3.HeadLayout = num4;
														num4++;
													}
													else
													{
														bool flag38 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && this.SearchNewPageRecord(recordHead3.RecordNum, true);
														if (flag38)
														{
															recordHead3.HeadLayout = num4;
															num4++;
														}
														else
														{
															bool flag39 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && this.SearchSortCutItemRecord(recordHead3.RecordNum, true);
															if (flag39)
															{
																recordHead3.HeadLayout = num4;
																num4++;
															}
															else
															{
																recordHead3.HeadLayout = 0;
															}
														}
													}
												}
											}
											bool flag40 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd;
											if (flag40)
											{
												recordHead3.TailLayout = num5;
												num5++;
											}
											else
											{
												bool flag41 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.SortingCut;
												if (flag41)
												{
													recordHead3.TailLayout = num5;
													num5++;
												}
												else
												{
													bool flag42 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row;
													if (flag42)
													{
														recordHead3.TailLayout = num5;
														num5++;
													}
													else
													{
														bool flag43 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead3.RecordNum, false));
														if (flag43)
														{
															recordHead3.TailLayout = num5;
															num5++;
														}
														else
														{
															bool flag44 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead3.RecordNum, false));
															if (flag44)
															{
																recordHead3.TailLayout = num5;
																num5++;
															}
															else
															{
																recordHead3.TailLayout = 0;
															}
														}
													}
												}
											}
										}
									}
									else if (enumSortingMarkCutType == EnumSortingMarkCutType.Page)
									{
										// The Page type marks a sort where a new page starts and a
										// cut where a page ends. The range end also cuts when this
										// is the final page file or the range end is treated as a
										// page end.
										bool flag45 = this.SearchNewPageRecord(recordHead3.RecordNum, true);
										if (flag45)
										{
											recordHead3.SortType = 1;
										}
										else
										{
											recordHead3.SortType = 0;
										}
										bool flag46 = this.SearchNewPageRecord(recordHead3.RecordNum, false) || (this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd);
										bool flag47;
										if (flag46)
										{
											flag47 = true;
											recordHead3.CutType = 1;
										}
										else
										{
											flag47 = false;
											recordHead3.CutType = 0;
										}
										// When flag2 is set, sort and cut are forced on and the
										// SortingCut header and trailer follow them.
										bool flag48 = flag2;
										if (flag48)
										{
											recordHead3.SortType = 1;
											recordHead3.CutType = 1;
											flag45 = true;
											flag47 = true;
										}
										bool flag49 = !this.SetMLComponetHeadTail(ref recordHead3);
										if (flag49)
										{
											bool flag50 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead;
											if (flag50)
											{
												recordHead3.HeadLayout = num4;
												num4++;
											}
											else
											{
												bool flag51 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.SortingCut && flag45;
												if (flag51)
												{
													recordHead3.HeadLayout = num4;
													num4++;
												}
												else
												{
													bool flag52 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row;
													if (flag52)
													{
														recordHead3.HeadLayout = num4;
														num4++;
													}
													else
													{
														bool flag53 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && this.SearchNewPageRecord(recordHead3.RecordNum, true);
														if (flag53)
														{
															recordHead3.HeadLayout = num4;
															num4++;
														}
														else
														{
															bool flag54 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && this.SearchSortCutItemRecord(recordHead3.RecordNum, true);
															if (flag54)
															{
																recordHead3.HeadLayout = num4;
																num4++;
															}
															else
															{
																recordHead3.HeadLayout = 0;
															}
														}
													}
												}
											}
											bool flag55 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd;
											if (flag55)
											{
												recordHead3.TailLayout = num5;
												num5++;
											}
											else
											{
												bool flag56 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.SortingCut && flag47;
												if (flag56)
												{
													recordHead3.TailLayout = num5;
													num5++;
												}
												else
												{
													bool flag57 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row;
													if (flag57)
													{
														recordHead3.TailLayout = num5;
														num5++;
													}
													else
													{
														bool flag58 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead3.RecordNum, false));
														if (flag58)
														{
															recordHead3.TailLayout = num5;
															num5++;
														}
														else
														{
															bool flag59 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead3.RecordNum, false));
															if (flag59)
															{
																recordHead3.TailLayout = num5;
																num5++;
															}
															else
															{
																recordHead3.TailLayout = 0;
															}
														}
													}
												}
											}
										}
									}
									else if (enumSortingMarkCutType == EnumSortingMarkCutType.ItemValue)
									{
										// The ItemValue type marks a sort where the sort-cut item
										// starts a new group and a cut where it ends one. The
										// range end also cuts for the final page file or when the
										// range end is treated as the next sort cut.
										bool flag60 = this.SearchSortCutItemRecord(recordHead3.RecordNum, true);
										if (flag60)
										{
											recordHead3.SortType = 1;
										}
										else
										{
											recordHead3.SortType = 0;
										}
										bool flag61 = this.SearchSortCutItemRecord(recordHead3.RecordNum, false) || (this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd);
										bool flag62;
										if (flag61)
										{
											flag62 = true;
											recordHead3.CutType = 1;
										}
										else
										{
											flag62 = false;
											recordHead3.CutType = 0;
										}
										bool flag63 = flag2;
										if (flag63)
										{
											recordHead3.SortType = 1;
											recordHead3.CutType = 1;
											flag60 = true;
											flag62 = true;
										}
										bool flag64 = !this.SetMLComponetHeadTail(ref recordHead3);
										if (flag64)
										{
											bool flag65 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead;
											if (flag65)
											{
												recordHead3.HeadLayout = num4;
												num4++;
											}
											else
											{
												bool flag66 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.SortingCut && flag60;
												if (flag66)
												{
													recordHead3.HeadLayout = num4;
													num4++;
												}
												else
												{
													bool flag67 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row;
													if (flag67)
													{
														recordHead3.HeadLayout = num4;
														num4++;
													}
													else
													{
														bool flag68 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && this.SearchNewPageRecord(recordHead3.RecordNum, true);
														if (flag68)
														{
															recordHead3.HeadLayout = num4;
															num4++;
														}
														else
														{
															bool flag69 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && this.SearchSortCutItemRecord(recordHead3.RecordNum, true);
															if (flag69)
															{
																recordHead3.HeadLayout = num4;
																num4++;
															}
															else
															{
																recordHead3.HeadLayout = 0;
															}
														}
													}
												}
											}
											bool flag70 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd;
											if (flag70)
											{
												recordHead3.TailLayout = num5;
												num5++;
											}
											else
											{
												bool flag71 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.SortingCut && flag62;
												if (flag71)
												{
													recordHead3.TailLayout = num5;
													num5++;
												}
												else
												{
													bool flag72 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row;
													if (flag72)
													{
														recordHead3.TailLayout = num5;
														num5++;
													}
													else
													{
														bool flag73 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead3.RecordNum, false));
														if (flag73)
														{
															recordHead3.TailLayout = num5;
															num5++;
														}
														else
														{
															bool flag74 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead3.RecordNum, false));
															if (flag74)
															{
																recordHead3.TailLayout = num5;
																num5++;
															}
															else
															{
																recordHead3.TailLayout = 0;
															}
														}
													}
												}
											}
										}
									}
									else if (enumSortingMarkCutType == EnumSortingMarkCutType.Operation)
									{
										// The Operation type sorts only at the first record of the
										// first page file and cuts only at the last record of the
										// final page file.
										bool flag75 = this.m_bFirstPageFile && isRecordHead;
										if (flag75)
										{
											recordHead3.SortType = 1;
										}
										else
										{
											recordHead3.SortType = 0;
										}
										bool flag76 = this.m_bFinalPageFile && isRecordEnd;
										if (flag76)
										{
											recordHead3.CutType = 1;
										}
										else
										{
											recordHead3.CutType = 0;
										}
										bool flag77 = flag2;
										if (flag77)
										{
											recordHead3.SortType = 1;
											recordHead3.CutType = 1;
											flag75 = true;
											flag76 = true;
										}
										bool flag78 = !this.SetMLComponetHeadTail(ref recordHead3);
										if (flag78)
										{
											bool flag79 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead;
											if (flag79)
											{
												recordHead3.HeadLayout = num4;
												num4++;
											}
											else
											{
												bool flag80 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.SortingCut && flag75;
												if (flag80)
												{
													recordHead3.HeadLayout = num4;
													num4++;
												}
												else
												{
													bool flag81 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row;
													if (flag81)
													{
														recordHead3.HeadLayout = num4;
														num4++;
													}
													else
													{
														bool flag82 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && this.SearchNewPageRecord(recordHead3.RecordNum, true);
														if (flag82)
														{
															recordHead3.HeadLayout = num4;
															num4++;
														}
														else
														{
															bool flag83 = this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && this.SearchSortCutItemRecord(recordHead3.RecordNum, true);
															if (flag83)
															{
																recordHead3.HeadLayout = num4;
																num4++;
															}
															else
															{
																recordHead3.HeadLayout = 0;
															}
														}
													}
												}
											}
											bool flag84 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd;
											if (flag84)
											{
												recordHead3.TailLayout = num5;
												num5++;
											}
											else
											{
												bool flag85 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.SortingCut && flag76;
												if (flag85)
												{
													recordHead3.TailLayout = num5;
													num5++;
												}
												else
												{
													bool flag86 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row;
													if (flag86)
													{
														recordHead3.TailLayout = num5;
														num5++;
													}
													else
													{
														bool flag87 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead3.RecordNum, false));
														if (flag87)
														{
															recordHead3.TailLayout = num5;
															num5++;
														}
														else
														{
															bool flag88 = this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead3.RecordNum, false));
															if (flag88)
															{
																recordHead3.TailLayout = num5;
																num5++;
															}
															else
															{
																recordHead3.TailLayout = 0;
															}
														}
													}
												}
											}
										}
									}
									else
									{
										// Here PrintNumber is reached only when the batch path was
										// not taken. The record is marked once as a whole, without
										// headers, trailers or splitting.
										bool flag89 = enumSortingMarkCutType == EnumSortingMarkCutType.PrintNumber;
										if (flag89)
										{
											recordHead3.SortType = 1;
											recordHead3.CutType = 1;
										}
									}
								}
								bool flag90 = this.IsMLComponent && !flag2;
								if (flag90)
								{
									bool flag91 = this.m_oMLComponentPrintInfo.SortMark;
									if (flag91)
									{
										if (!flag)
										{
											recordHead3.SortType = 1;
											flag = true;
										}
										else
										{
											recordHead3.SortType = 0;
										}
									}
									else
									{
										recordHead3.SortType = 0;
									}
								}
								recordHead3.SetField(array);
								string val2 = LibString.MakeSeparatorText<string>(array, ',', '"', true, true);
								MemoryMappedStreamController.WriteLine(ref memoryMappedFile, ref stream, val2);
								num3++;
								bool flag92 = recordHead3.TailLayout > 0;
								if (flag92)
								{
									list.Add(new TotalQtyInfo(num3, num2));
									num2 = 0;
								}
							}
							// Cancellation is checked once per input record, after all of its
							// batches are written. The partial file still becomes current through
							// the finally block.
							bool hasValue = this.m_oCancelToken.HasValue;
							if (hasValue)
							{
								bool isCancellationRequested = this.m_oCancelToken.Value.IsCancellationRequested;
								if (isCancellationRequested)
								{
									this.ShowError("Wrn99000001", new object[0]);
									result = EnumResult.Cancel;
									return result;
								}
							}
						}
						// Quantity left after the last trailer, or every line when no trailer was
						// set, forms a final group that ends at the last written line.
						bool flag94 = num2 > 0;
						if (flag94)
						{
							list.Add(new TotalQtyInfo(num3, num2));
							num2 = 0;
						}
					}
				}
				finally
				{
					if (stream != null)
					{
						stream.Dispose();
					}
					bool flag95 = this.m_oCurrentMappedFile != null;
					if (flag95)
					{
						this.m_oCurrentMappedFile.Dispose();
					}
					// This runs even on cancel or exception. The old current file is always
					// disposed and replaced by the new one, so the next step reads what this pass
					// wrote, even if it is partial.
					this.m_oCurrentMappedFile = memoryMappedFile;
				}
				// Sequence values of record-sequence variables are brought up to date only after
				// the whole first pass has written its records.
				foreach (VariableItem variableItem in this.m_oLayoutFile.Variables)
				{
					bool flag96 = this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, variableItem.Number);
					if (flag96)
					{
						bool flag97 = variableItem.IsRecordSequenceItem();
						if (flag97)
						{
							this.UpdateSequenceValue(variableItem, this.m_oLayoutFile.Variables);
						}
					}
				}
				bool flag98 = this.m_oGlobalFile != null;
				if (flag98)
				{
					foreach (VariableItem variableItem2 in this.m_oGlobalFile.Variables)
					{
						bool flag99 = this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, variableItem2.Number);
						if (flag99)
						{
							bool flag100 = variableItem2.IsRecordSequenceItem();
							if (flag100)
							{
								this.UpdateSequenceValue(variableItem2, this.m_oGlobalFile.Variables);
							}
						}
					}
				}
				memoryMappedFile = null;
				stream = null;
				try
				{
					// The second pass copies every line and changes only the total quantity field.
					// Line numbering restarts from m_nBeginRecordNumber so that it matches the
					// group end counts.
					memoryMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024000L);
					stream = memoryMappedFile.CreateViewStream();
					using (MemoryMappedViewStream memoryMappedViewStream2 = this.m_oCurrentMappedFile.CreateViewStream())
					{
						int num10 = this.m_nBeginRecordNumber;
						int index = 0;
						while (!MemoryMappedStreamController.EndOfData(memoryMappedViewStream2))
						{
							num10++;
							string[] array2 = MemoryMappedStreamController.ReadFields(memoryMappedViewStream2);
							RecordHead recordHead4 = new RecordHead(array2);
							int totalPrintQty;
							if (list.Count == 0)
							{
								// With no groups recorded, every line gets the overall quantity of
								// all records read.
								totalPrintQty = num;
							}
							else
							{
								// Lines are read in the order they were written and the group end
								// line numbers only grow, so stepping by at most one entry per
								// line is enough. Example: with a begin number of 0 and group ends
								// (2, 7) and (5, 3), lines 1-2 get 7 and lines 3-5 get 3.
								if (num10 > list[index].Rec)
								{
									index++;
								}
								totalPrintQty = list[index].TotaltQty;
							}
							recordHead4.TotalPrintQty = totalPrintQty;
							recordHead4.SetField(array2);
							string val3 = LibString.MakeSeparatorText<string>(array2, ',', '"', true, true);
							MemoryMappedStreamController.WriteLine(ref memoryMappedFile, ref stream, val3);
							bool hasValue2 = this.m_oCancelToken.HasValue;
							if (hasValue2)
							{
								bool isCancellationRequested2 = this.m_oCancelToken.Value.IsCancellationRequested;
								if (isCancellationRequested2)
								{
									this.ShowError("Wrn99000001", new object[0]);
									result = EnumResult.Cancel;
									return result;
								}
							}
						}
					}
				}
				finally
				{
					if (stream != null)
					{
						stream.Dispose();
					}
					bool flag102 = this.m_oCurrentMappedFile != null;
					if (flag102)
					{
						this.m_oCurrentMappedFile.Dispose();
					}
					// The same swap as after the first pass: the file with total quantities
					// becomes current, and the file from the first pass is disposed.
					this.m_oCurrentMappedFile = memoryMappedFile;
				}
				result = EnumResult.OK;
			}
			catch (Exception ex)
			{
				// Any exception is logged and shown with its message, and the method returns Error
				// instead of throwing.
				this.PutExceptionLog(ex);
				this.ShowError("Err05010001", new object[]
				{
					ex.Message
				});
				return EnumResult.Error;
			}
			return result;
		}
		public CreatePrinterCommandProc(System.Threading.CancellationToken? p0, string p1, MLFile p2, string p3, object p4, MemoryMappedFile p5, DateTime p6, DateTime p7, string p8, PrinterManager p9, TELRIVIA.MLV5.Common.Printer.Printer p10, bool p11, string p12, bool p13, object p14, bool p15, bool p16, object p17, bool p18, bool p19, bool p20, bool p21, int p22, int p23, object p24, object p25, bool p26) { throw new NotImplementedException(); }
		public bool CanDividRecord() { throw new NotImplementedException(); }
		private string GetBasePathFromLayoutType(int p0) { throw new NotImplementedException(); }
		private string GetDataFromVariableRecord(EnumPrintVariableReference p0, Variable.Data.VariableItem p1, TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable p2, string[] p3) { throw new NotImplementedException(); }
		private MLFile GetLayoutFile(int p0) { throw new NotImplementedException(); }
		private TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable GetVariables(EnumPrintVariableReference p0) { throw new NotImplementedException(); }
		private bool IsOutputPrintHistory(EnumBaseCommandType p0, DesignObject p1) { throw new NotImplementedException(); }
		private void OutputPrintHistory(int p0, DesignObject p1, string p2) { throw new NotImplementedException(); }
		public void PutExceptionLog(Exception p0) { throw new NotImplementedException(); }
		public EnumResult Run() { throw new NotImplementedException(); }
		public bool SearchNewPageRecord(int p0, bool p1) { throw new NotImplementedException(); }
		public bool SearchSortCutItemRecord(int p0, bool p1) { throw new NotImplementedException(); }
		private bool SetCopyDataAfterEdit(EnumPrintVariableReference p0, ref string[] p1) { throw new NotImplementedException(); }
		private void SetDataToVariableRecord(string p0, EnumVariableEditDataModify p1, bool p2, EnumPrintVariableReference p3, VariableItem p4, ArrayOfVariable p5, ref string[] p6) { throw new NotImplementedException(); }
		public bool SetMLComponetHeadTail(ref RecordHead p0) { throw new NotImplementedException(); }
		private bool SetReferencedChildData(EnumPrintVariableReference p0, VariableItem p1, ArrayOfVariable p2, ref string[] p3) { throw new NotImplementedException(); }
		public void SetSequenceValueOfRecord(bool p0, int p1, bool p2, VariableItem p3, ArrayOfVariable p4, string[] p5) { throw new NotImplementedException(); }
		private void ShowError(string p0, params object[] p1) { throw new NotImplementedException(); }
		private void ShowError(string p0) { throw new NotImplementedException(); }
		public void UpdateSequenceValue(VariableItem p0, ArrayOfVariable p1) { throw new NotImplementedException(); }
		public bool HasPrintHistoryHandler { get; set; }
		public bool HasTraceLogHandler { get; set; }
		public bool HasWinFontLogHandler { get; set; }
		private bool IsMLComponent { get; set; }
		public int LocalVariableCount { get; set; }
		public MLComponentPrintInfo MLComponentPrintInfo { get; set; }
		public List<string> PrintErrorCorection { get; set; }
		public PrintHistoryHandler PrintHistoryHandler { get; set; }
		public PrintPresetData PrintPresetData { get; set; }
		public TraceLogHandler TraceLogHandler { get; set; }
		public Int32 WinFontLogDrawingNumOfTimes { get; set; }
		public WinFontLogHandler WinFontLogHandler { get; set; }
		public bool m_bFinalPageFile;
		public bool m_bFirstPageFile;
		private bool m_bIsEjectionCut;
		public bool m_bIsGenerateFixedDataCommands;
		private bool m_bIsOutputFile;
		public bool m_bIsRecordEndAsNextSortCut;
		public bool m_bIsRecordEndAsPageEnd;
		public bool m_bIsShownSampleCaption;
		public System.DateTime m_dtBaseTime;
		public int m_nBeginRecordNumber;
		public int m_nEndRecordNumber;
		private System.Threading.CancellationToken? m_oCancelToken;
		public MemoryMappedFile m_oCurrentMappedFile;
		private MLFile m_oGlobalFile;
		private MLFile m_oHeadFile;
		private MLFile m_oLayoutFile;
		private MLCheck m_oMLCheck;
		private MLComponentPrintInfo m_oMLComponentPrintInfo;
		private MLEdit m_oMLEdit;
		private MLEncoding m_oMLEncoding;
		private PrintOperationSettings m_oPrintOperationSettings;
		private TELRIVIA.MLV5.Common.Printer.Printer m_oPrinter;
		private PrinterManager m_oPrinterManager;
		public string[] m_oRemainderOnCreateCommand;
		private StringBuilder m_oStringBuilder;
		private MLFile m_oTailFile;
		private TargetVariableInfos m_oTargetVariableInfos;
		public string m_sLayoutPath;
		public string m_sOutputFilePath;
		public string m_sPrinterName;
	}
}
