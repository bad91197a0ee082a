using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Windows;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Variable;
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
			try
			{
				int totalQty = 0;
				int groupQty = 0;
				int writtenLineNumber = this.m_nBeginRecordNumber;
				int headLayoutNumber = 1;
				int tailLayoutNumber = 1;
				bool isSortMarkWritten = false;
				bool isSortCutForced = false;
				List<TotalQtyInfo> groupTotals = new List<TotalQtyInfo>();
				EnumHeaderOutputTiming headerOutputTiming = this.m_oPrintOperationSettings.HeaderTailSettings.HeaderOutputTiming;
				EnumTailOutputTiming tailOutputTiming = this.m_oPrintOperationSettings.HeaderTailSettings.TailOutputTiming;
				bool isAlwaysBatched = false;
				// When isAlwaysBatched is true the PrintNumber path always applies. This holds for a
				// record that can be split, a multiple layout, a non-Normal print type, or a driver or
				// file port that has header and trailer files. Otherwise it applies only when the
				// printer reports sort-mark support.
				if (this.CanDividRecord())
				{
					isAlwaysBatched = true;
				}
				else if (this.m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
				{
					isAlwaysBatched = true;
				}
				else if (this.m_oMLComponentPrintInfo.PrintType == MLPrintType.Normal)
				{
					if ((this.m_oMLComponentPrintInfo.PortType == "DRV" || this.MLComponentPrintInfo.PortType == "DRVX" || this.m_oMLComponentPrintInfo.PortType == "FILE") && this.m_oMLComponentPrintInfo.HeaderTailSetting && (this.m_oHeadFile != null || this.m_oTailFile != null))
					{
						isAlwaysBatched = true;
					}
				}
				else
				{
					isAlwaysBatched = true;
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
							string[] fields = MemoryMappedStreamController.ReadFields(memoryMappedViewStream);
							// Layout variable values start at field 13 of each record. Global
							// variable values follow after LocalVariableCount layout fields.
							int startField = RecordHead.FieldCount;
							foreach (VariableItem item in this.m_oLayoutFile.Variables)
							{
								if (this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, item.Number))
								{
									this.SetSequenceValueOfRecord(isRecordHead, startField, true, item, this.m_oLayoutFile.Variables, fields);
								}
							}
							if (this.m_oGlobalFile != null)
							{
								startField = RecordHead.FieldCount + this.LocalVariableCount;
								foreach (VariableItem item in this.m_oGlobalFile.Variables)
								{
									if (this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, item.Number))
									{
										this.SetSequenceValueOfRecord(isRecordHead, startField, false, item, this.m_oGlobalFile.Variables, fields);
									}
								}
							}
							EnumSortingMarkCutType sortingMarkCutType = this.m_oPrintOperationSettings.PrintSettings.SortingMarkCutType;
							if (this.PrintPresetData != null)
							{
								int printNumber;
								// Preset data is indexed from 0 for the first record of the range.
								// The type and print number it returns overwrite the shared print
								// settings, so later records and later code see the last values
								// set.
								this.PrintPresetData.GetSortingMarkCutType(this.m_oLayoutFile.DesignSettings.DeviceType, recordNumber - this.m_nBeginRecordNumber - 1, out sortingMarkCutType, out printNumber);
								this.m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = sortingMarkCutType;
								this.m_oPrintOperationSettings.PrintSettings.PrintNumber = printNumber;
							}
							if (sortingMarkCutType == EnumSortingMarkCutType.PrintNumber)
							{
								RecordHead recordHead = new RecordHead(fields);
								// PrintNumber with a print number of 0, or a record quantity of 0,
								// falls back to Disable. Splitting such a record would write no
								// line.
								if (this.m_oPrintOperationSettings.PrintSettings.PrintNumber == 0 || recordHead.PrintQty == 0)
								{
									sortingMarkCutType = EnumSortingMarkCutType.Disable;
								}
							}
							bool isBatched = isAlwaysBatched;
							// The printer's SortMark capability is consulted only when isAlwaysBatched
							// is false. It enables the batch path only for the PrintNumber type.
							if (this.m_oPrinter.PrinterInfo.Print.SortMark && (!this.IsMLComponent || isSortCutForced) && !isBatched)
							{
								isBatched = (sortingMarkCutType == EnumSortingMarkCutType.PrintNumber);
							}
							if (sortingMarkCutType == EnumSortingMarkCutType.PrintNumber && isBatched)
							{
								RecordHead recordHead = new RecordHead(fields);
								totalQty += recordHead.PrintQty;
								recordHead.SortType = 1;
								recordHead.CutType = 1;
								// Splits the quantity into batches of at most CutQty. Example:
								// PrintQty 10 with CutQty 4 writes three lines of 4, 4 and 2. Each
								// line adds its own quantity to the running group total.
								int remainingQty = recordHead.PrintQty;
								int cutQty = recordHead.CutQty;
								int batchIndex = 0;
								while (remainingQty > 0)
								{
									if (remainingQty >= cutQty)
									{
										recordHead.PrintQty = cutQty;
										groupQty += cutQty;
										remainingQty -= cutQty;
									}
									else
									{
										recordHead.PrintQty = remainingQty;
										groupQty += remainingQty;
										remainingQty = 0;
									}
									// When SetMLComponetHeadTail returns true it has set the
									// header and trailer itself, and the timing rules below are
									// skipped.
									if (!this.SetMLComponetHeadTail(ref recordHead))
									{
										// With SortingCut timing every batch gets its own header
										// number. Header and trailer numbers count up separately,
										// and 0 means none.
										if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.SortingCut)
										{
											recordHead.HeadLayout = headLayoutNumber;
											headLayoutNumber++;
										}
										else
										{
											// For a split record only the first batch (batchIndex == 0)
											// can start a header. The Record timing also needs the
											// first record of the range.
											if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead && batchIndex == 0)
											{
												recordHead.HeadLayout = headLayoutNumber;
												headLayoutNumber++;
											}
											else
											{
												if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row && batchIndex == 0)
												{
													recordHead.HeadLayout = headLayoutNumber;
													headLayoutNumber++;
												}
												else
												{
													if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && batchIndex == 0 && this.SearchNewPageRecord(recordHead.RecordNum, true))
													{
														recordHead.HeadLayout = headLayoutNumber;
														headLayoutNumber++;
													}
													else
													{
														if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && batchIndex == 0 && this.SearchSortCutItemRecord(recordHead.RecordNum, true))
														{
															recordHead.HeadLayout = headLayoutNumber;
															headLayoutNumber++;
														}
														else
														{
															recordHead.HeadLayout = 0;
														}
													}
												}
											}
										}
										if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.SortingCut)
										{
											recordHead.TailLayout = tailLayoutNumber;
											tailLayoutNumber++;
										}
										else
										{
											// For a split record a trailer can only go on the last
											// batch, after remainingQty has reached 0, so a record's
											// batches are never separated by a trailer.
											if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd && remainingQty <= 0)
											{
												recordHead.TailLayout = tailLayoutNumber;
												tailLayoutNumber++;
											}
											else
											{
												if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row && remainingQty <= 0)
												{
													recordHead.TailLayout = tailLayoutNumber;
													tailLayoutNumber++;
												}
												else
												{
													// A page trailer also goes on the last record when
													// this is the final page file, or when the range end
													// is treated as a page end.
													if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && remainingQty <= 0 && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead.RecordNum, false)))
													{
														recordHead.TailLayout = tailLayoutNumber;
														tailLayoutNumber++;
													}
													else
													{
														// An item-value trailer also goes on the last record
														// when this is the final page file, or when the
														// range end is treated as the next sort cut.
														if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && remainingQty <= 0 && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead.RecordNum, false)))
														{
															recordHead.TailLayout = tailLayoutNumber;
															tailLayoutNumber++;
														}
														else
														{
															recordHead.TailLayout = 0;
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
									if (this.IsMLComponent && !isSortCutForced)
									{
										if (this.m_oMLComponentPrintInfo.SortMark)
										{
											if (!isSortMarkWritten)
											{
												recordHead.SortType = 1;
												isSortMarkWritten = true;
											}
											else
											{
												recordHead.SortType = 0;
											}
										}
										else
										{
											recordHead.SortType = 0;
										}
									}
									// The header values are written back into the field array
									// before the array is joined into one comma-separated, quoted
									// line.
									recordHead.SetField(fields);
									string line = LibString.MakeSeparatorText<string>(fields, ',', '"', true, true);
									// writtenLineNumber counts written lines, not input records. A split
									// record adds one per batch, and group ends in groupTotals refer to
									// this count.
									MemoryMappedStreamController.WriteLine(ref memoryMappedFile, ref stream, line);
									writtenLineNumber++;
									// A trailer closes a group. The entry stores the count of
									// lines written so far, which is the last line of the group,
									// and the group's quantity. The running sum then restarts for
									// the next group.
									if (recordHead.TailLayout > 0)
									{
										groupTotals.Add(new TotalQtyInfo(writtenLineNumber, groupQty));
										groupQty = 0;
									}
									batchIndex++;
								}
							}
							else
							{
								RecordHead recordHead = new RecordHead(fields);
								totalQty += recordHead.PrintQty;
								groupQty += recordHead.PrintQty;
								// PrinterSetting marks the record with type 2 for both sort and
								// cut. The printer's own setting decides the break.
								if (sortingMarkCutType == EnumSortingMarkCutType.PrinterSetting)
								{
									recordHead.SortType = 2;
									recordHead.CutType = 2;
									if (!this.SetMLComponetHeadTail(ref recordHead))
									{
										if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead)
										{
											recordHead.HeadLayout = headLayoutNumber;
											headLayoutNumber++;
										}
										else
										{
											if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row)
											{
												recordHead.HeadLayout = headLayoutNumber;
												headLayoutNumber++;
											}
											else
											{
												if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && this.SearchNewPageRecord(recordHead.RecordNum, true))
												{
													recordHead.HeadLayout = headLayoutNumber;
													headLayoutNumber++;
												}
												else
												{
													if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && this.SearchSortCutItemRecord(recordHead.RecordNum, true))
													{
														recordHead.HeadLayout = headLayoutNumber;
														headLayoutNumber++;
													}
													else
													{
														recordHead.HeadLayout = 0;
													}
												}
											}
										}
										if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd)
										{
											recordHead.TailLayout = tailLayoutNumber;
											tailLayoutNumber++;
										}
										else
										{
											if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row)
											{
												recordHead.TailLayout = tailLayoutNumber;
												tailLayoutNumber++;
											}
											else
											{
												if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead.RecordNum, false)))
												{
													recordHead.TailLayout = tailLayoutNumber;
													tailLayoutNumber++;
												}
												else
												{
													if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead.RecordNum, false)))
													{
														recordHead.TailLayout = tailLayoutNumber;
														tailLayoutNumber++;
													}
													else
													{
														recordHead.TailLayout = 0;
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
									if (sortingMarkCutType == EnumSortingMarkCutType.Disable)
									{
										recordHead.SortType = 0;
										recordHead.CutType = 0;
										if (!this.SetMLComponetHeadTail(ref recordHead))
										{
											if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead)
											{
												recordHead.HeadLayout = headLayoutNumber;
												headLayoutNumber++;
											}
											else
											{
												if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row)
												{
													recordHead.HeadLayout = headLayoutNumber;
													headLayoutNumber++;
												}
												else
												{
													if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && this.SearchNewPageRecord(recordHead.RecordNum, true))
													{
														recordHead.HeadLayout = headLayoutNumber;
														headLayoutNumber++;
													}
													else
													{
														if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && this.SearchSortCutItemRecord(recordHead.RecordNum, true))
														{
															recordHead.HeadLayout = headLayoutNumber;
															headLayoutNumber++;
														}
														else
														{
															recordHead.HeadLayout = 0;
														}
													}
												}
											}
											if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd)
											{
												recordHead.TailLayout = tailLayoutNumber;
												tailLayoutNumber++;
											}
											else
											{
												if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row)
												{
													recordHead.TailLayout = tailLayoutNumber;
													tailLayoutNumber++;
												}
												else
												{
													if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead.RecordNum, false)))
													{
														recordHead.TailLayout = tailLayoutNumber;
														tailLayoutNumber++;
													}
													else
													{
														if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead.RecordNum, false)))
														{
															recordHead.TailLayout = tailLayoutNumber;
															tailLayoutNumber++;
														}
														else
														{
															recordHead.TailLayout = 0;
														}
													}
												}
											}
										}
									}
									else if (sortingMarkCutType == EnumSortingMarkCutType.Row)
									{
										recordHead.SortType = 1;
										recordHead.CutType = 1;
										if (!this.SetMLComponetHeadTail(ref recordHead))
										{
											if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead)
											{
												recordHead.HeadLayout = headLayoutNumber;
												headLayoutNumber++;
											}
											else
											{
												if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.SortingCut)
												{
													recordHead.HeadLayout = headLayoutNumber;
													headLayoutNumber++;
												}
												else
												{
													if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row)
													{
														recordHead.HeadLayout = headLayoutNumber;
														headLayoutNumber++;
													}
													else
													{
														if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && this.SearchNewPageRecord(recordHead.RecordNum, true))
														{
															recordHead.HeadLayout = headLayoutNumber;
															headLayoutNumber++;
														}
														else
														{
															if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && this.SearchSortCutItemRecord(recordHead.RecordNum, true))
															{
																recordHead.HeadLayout = headLayoutNumber;
																headLayoutNumber++;
															}
															else
															{
																recordHead.HeadLayout = 0;
															}
														}
													}
												}
											}
											if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd)
											{
												recordHead.TailLayout = tailLayoutNumber;
												tailLayoutNumber++;
											}
											else
											{
												if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.SortingCut)
												{
													recordHead.TailLayout = tailLayoutNumber;
													tailLayoutNumber++;
												}
												else
												{
													if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row)
													{
														recordHead.TailLayout = tailLayoutNumber;
														tailLayoutNumber++;
													}
													else
													{
														if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead.RecordNum, false)))
														{
															recordHead.TailLayout = tailLayoutNumber;
															tailLayoutNumber++;
														}
														else
														{
															if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead.RecordNum, false)))
															{
																recordHead.TailLayout = tailLayoutNumber;
																tailLayoutNumber++;
															}
															else
															{
																recordHead.TailLayout = 0;
															}
														}
													}
												}
											}
										}
									}
									else if (sortingMarkCutType == EnumSortingMarkCutType.Page)
									{
										// The Page type marks a sort where a new page starts and a
										// cut where a page ends. The range end also cuts when this
										// is the final page file or the range end is treated as a
										// page end.
										bool isSort = this.SearchNewPageRecord(recordHead.RecordNum, true);
										if (isSort)
										{
											recordHead.SortType = 1;
										}
										else
										{
											recordHead.SortType = 0;
										}
										bool isCut;
										if (this.SearchNewPageRecord(recordHead.RecordNum, false) || (this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd))
										{
											isCut = true;
											recordHead.CutType = 1;
										}
										else
										{
											isCut = false;
											recordHead.CutType = 0;
										}
										// When isSortCutForced is set, sort and cut are forced on and
										// the SortingCut header and trailer follow them.
										if (isSortCutForced)
										{
											recordHead.SortType = 1;
											recordHead.CutType = 1;
											isSort = true;
											isCut = true;
										}
										if (!this.SetMLComponetHeadTail(ref recordHead))
										{
											if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead)
											{
												recordHead.HeadLayout = headLayoutNumber;
												headLayoutNumber++;
											}
											else
											{
												if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.SortingCut && isSort)
												{
													recordHead.HeadLayout = headLayoutNumber;
													headLayoutNumber++;
												}
												else
												{
													if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row)
													{
														recordHead.HeadLayout = headLayoutNumber;
														headLayoutNumber++;
													}
													else
													{
														if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && this.SearchNewPageRecord(recordHead.RecordNum, true))
														{
															recordHead.HeadLayout = headLayoutNumber;
															headLayoutNumber++;
														}
														else
														{
															if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && this.SearchSortCutItemRecord(recordHead.RecordNum, true))
															{
																recordHead.HeadLayout = headLayoutNumber;
																headLayoutNumber++;
															}
															else
															{
																recordHead.HeadLayout = 0;
															}
														}
													}
												}
											}
											if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd)
											{
												recordHead.TailLayout = tailLayoutNumber;
												tailLayoutNumber++;
											}
											else
											{
												if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.SortingCut && isCut)
												{
													recordHead.TailLayout = tailLayoutNumber;
													tailLayoutNumber++;
												}
												else
												{
													if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row)
													{
														recordHead.TailLayout = tailLayoutNumber;
														tailLayoutNumber++;
													}
													else
													{
														if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead.RecordNum, false)))
														{
															recordHead.TailLayout = tailLayoutNumber;
															tailLayoutNumber++;
														}
														else
														{
															if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead.RecordNum, false)))
															{
																recordHead.TailLayout = tailLayoutNumber;
																tailLayoutNumber++;
															}
															else
															{
																recordHead.TailLayout = 0;
															}
														}
													}
												}
											}
										}
									}
									else if (sortingMarkCutType == EnumSortingMarkCutType.ItemValue)
									{
										// The ItemValue type marks a sort where the sort-cut item
										// starts a new group and a cut where it ends one. The
										// range end also cuts for the final page file or when the
										// range end is treated as the next sort cut.
										bool isSort = this.SearchSortCutItemRecord(recordHead.RecordNum, true);
										if (isSort)
										{
											recordHead.SortType = 1;
										}
										else
										{
											recordHead.SortType = 0;
										}
										bool isCut;
										if (this.SearchSortCutItemRecord(recordHead.RecordNum, false) || (this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd))
										{
											isCut = true;
											recordHead.CutType = 1;
										}
										else
										{
											isCut = false;
											recordHead.CutType = 0;
										}
										if (isSortCutForced)
										{
											recordHead.SortType = 1;
											recordHead.CutType = 1;
											isSort = true;
											isCut = true;
										}
										if (!this.SetMLComponetHeadTail(ref recordHead))
										{
											if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead)
											{
												recordHead.HeadLayout = headLayoutNumber;
												headLayoutNumber++;
											}
											else
											{
												if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.SortingCut && isSort)
												{
													recordHead.HeadLayout = headLayoutNumber;
													headLayoutNumber++;
												}
												else
												{
													if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row)
													{
														recordHead.HeadLayout = headLayoutNumber;
														headLayoutNumber++;
													}
													else
													{
														if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && this.SearchNewPageRecord(recordHead.RecordNum, true))
														{
															recordHead.HeadLayout = headLayoutNumber;
															headLayoutNumber++;
														}
														else
														{
															if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && this.SearchSortCutItemRecord(recordHead.RecordNum, true))
															{
																recordHead.HeadLayout = headLayoutNumber;
																headLayoutNumber++;
															}
															else
															{
																recordHead.HeadLayout = 0;
															}
														}
													}
												}
											}
											if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd)
											{
												recordHead.TailLayout = tailLayoutNumber;
												tailLayoutNumber++;
											}
											else
											{
												if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.SortingCut && isCut)
												{
													recordHead.TailLayout = tailLayoutNumber;
													tailLayoutNumber++;
												}
												else
												{
													if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row)
													{
														recordHead.TailLayout = tailLayoutNumber;
														tailLayoutNumber++;
													}
													else
													{
														if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead.RecordNum, false)))
														{
															recordHead.TailLayout = tailLayoutNumber;
															tailLayoutNumber++;
														}
														else
														{
															if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead.RecordNum, false)))
															{
																recordHead.TailLayout = tailLayoutNumber;
																tailLayoutNumber++;
															}
															else
															{
																recordHead.TailLayout = 0;
															}
														}
													}
												}
											}
										}
									}
									else if (sortingMarkCutType == EnumSortingMarkCutType.Operation)
									{
										// The Operation type sorts only at the first record of the
										// first page file and cuts only at the last record of the
										// final page file.
										bool isSort = this.m_bFirstPageFile && isRecordHead;
										if (isSort)
										{
											recordHead.SortType = 1;
										}
										else
										{
											recordHead.SortType = 0;
										}
										bool isCut = this.m_bFinalPageFile && isRecordEnd;
										if (isCut)
										{
											recordHead.CutType = 1;
										}
										else
										{
											recordHead.CutType = 0;
										}
										if (isSortCutForced)
										{
											recordHead.SortType = 1;
											recordHead.CutType = 1;
											isSort = true;
											isCut = true;
										}
										if (!this.SetMLComponetHeadTail(ref recordHead))
										{
											if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Record && isRecordHead)
											{
												recordHead.HeadLayout = headLayoutNumber;
												headLayoutNumber++;
											}
											else
											{
												if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.SortingCut && isSort)
												{
													recordHead.HeadLayout = headLayoutNumber;
													headLayoutNumber++;
												}
												else
												{
													if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Row)
													{
														recordHead.HeadLayout = headLayoutNumber;
														headLayoutNumber++;
													}
													else
													{
														if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.Page && this.SearchNewPageRecord(recordHead.RecordNum, true))
														{
															recordHead.HeadLayout = headLayoutNumber;
															headLayoutNumber++;
														}
														else
														{
															if (this.m_oHeadFile != null && headerOutputTiming == EnumHeaderOutputTiming.ItemValue && this.SearchSortCutItemRecord(recordHead.RecordNum, true))
															{
																recordHead.HeadLayout = headLayoutNumber;
																headLayoutNumber++;
															}
															else
															{
																recordHead.HeadLayout = 0;
															}
														}
													}
												}
											}
											if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Record && isRecordEnd)
											{
												recordHead.TailLayout = tailLayoutNumber;
												tailLayoutNumber++;
											}
											else
											{
												if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.SortingCut && isCut)
												{
													recordHead.TailLayout = tailLayoutNumber;
													tailLayoutNumber++;
												}
												else
												{
													if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Row)
													{
														recordHead.TailLayout = tailLayoutNumber;
														tailLayoutNumber++;
													}
													else
													{
														if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.Page && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsPageEnd && isRecordEnd) || this.SearchNewPageRecord(recordHead.RecordNum, false)))
														{
															recordHead.TailLayout = tailLayoutNumber;
															tailLayoutNumber++;
														}
														else
														{
															if (this.m_oTailFile != null && tailOutputTiming == EnumTailOutputTiming.ItemValue && ((this.m_bFinalPageFile && isRecordEnd) || (this.m_bIsRecordEndAsNextSortCut && isRecordEnd) || this.SearchSortCutItemRecord(recordHead.RecordNum, false)))
															{
																recordHead.TailLayout = tailLayoutNumber;
																tailLayoutNumber++;
															}
															else
															{
																recordHead.TailLayout = 0;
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
										if (sortingMarkCutType == EnumSortingMarkCutType.PrintNumber)
										{
											recordHead.SortType = 1;
											recordHead.CutType = 1;
										}
									}
								}
								if (this.IsMLComponent && !isSortCutForced)
								{
									if (this.m_oMLComponentPrintInfo.SortMark)
									{
										if (!isSortMarkWritten)
										{
											recordHead.SortType = 1;
											isSortMarkWritten = true;
										}
										else
										{
											recordHead.SortType = 0;
										}
									}
									else
									{
										recordHead.SortType = 0;
									}
								}
								recordHead.SetField(fields);
								string line = LibString.MakeSeparatorText<string>(fields, ',', '"', true, true);
								MemoryMappedStreamController.WriteLine(ref memoryMappedFile, ref stream, line);
								writtenLineNumber++;
								if (recordHead.TailLayout > 0)
								{
									groupTotals.Add(new TotalQtyInfo(writtenLineNumber, groupQty));
									groupQty = 0;
								}
							}
							// Cancellation is checked once per input record, after all of its
							// batches are written. The partial file still becomes current through
							// the finally block.
							if (this.m_oCancelToken.HasValue)
							{
								if (this.m_oCancelToken.Value.IsCancellationRequested)
								{
									this.ShowError("Wrn99000001", new object[0]);
									return EnumResult.Cancel;
								}
							}
						}
						// Quantity left after the last trailer, or every line when no trailer was
						// set, forms a final group that ends at the last written line.
						if (groupQty > 0)
						{
							groupTotals.Add(new TotalQtyInfo(writtenLineNumber, groupQty));
							groupQty = 0;
						}
					}
				}
				finally
				{
					if (stream != null)
					{
						stream.Dispose();
					}
					if (this.m_oCurrentMappedFile != null)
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
					if (this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, variableItem.Number))
					{
						if (variableItem.IsRecordSequenceItem())
						{
							this.UpdateSequenceValue(variableItem, this.m_oLayoutFile.Variables);
						}
					}
				}
				if (this.m_oGlobalFile != null)
				{
					foreach (VariableItem variableItem in this.m_oGlobalFile.Variables)
					{
						if (this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, variableItem.Number))
						{
							if (variableItem.IsRecordSequenceItem())
							{
								this.UpdateSequenceValue(variableItem, this.m_oGlobalFile.Variables);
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
					using (MemoryMappedViewStream memoryMappedViewStream = this.m_oCurrentMappedFile.CreateViewStream())
					{
						int lineNumber = this.m_nBeginRecordNumber;
						int index = 0;
						while (!MemoryMappedStreamController.EndOfData(memoryMappedViewStream))
						{
							lineNumber++;
							string[] fields = MemoryMappedStreamController.ReadFields(memoryMappedViewStream);
							RecordHead recordHead = new RecordHead(fields);
							int totalPrintQty;
							if (groupTotals.Count == 0)
							{
								// With no groups recorded, every line gets the overall quantity of
								// all records read.
								totalPrintQty = totalQty;
							}
							else
							{
								// Lines are read in the order they were written and the group end
								// line numbers only grow, so stepping by at most one entry per
								// line is enough. Example: with a begin number of 0 and group ends
								// (2, 7) and (5, 3), lines 1-2 get 7 and lines 3-5 get 3.
								if (lineNumber > groupTotals[index].Rec)
								{
									index++;
								}
								totalPrintQty = groupTotals[index].TotaltQty;
							}
							recordHead.TotalPrintQty = totalPrintQty;
							recordHead.SetField(fields);
							string line = LibString.MakeSeparatorText<string>(fields, ',', '"', true, true);
							MemoryMappedStreamController.WriteLine(ref memoryMappedFile, ref stream, line);
							if (this.m_oCancelToken.HasValue)
							{
								if (this.m_oCancelToken.Value.IsCancellationRequested)
								{
									this.ShowError("Wrn99000001", new object[0]);
									return EnumResult.Cancel;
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
					if (this.m_oCurrentMappedFile != null)
					{
						this.m_oCurrentMappedFile.Dispose();
					}
					// The same swap as after the first pass: the file with total quantities
					// becomes current, and the file from the first pass is disposed.
					this.m_oCurrentMappedFile = memoryMappedFile;
				}
				return EnumResult.OK;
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
		}
		/// <summary>
		/// The component passes empty values for sReserved1, oReserved2, oReserved3, oReserved4 and
		/// bReserved5; what they hold for other callers cannot be told from the code.
		/// </summary>
		public CreatePrinterCommandProc(System.Threading.CancellationToken? oCancelToken, string sLayoutPath, MLFile oLayoutFile, string sReserved1, object oReserved2, MemoryMappedFile oPrintFile, DateTime dtBaseTime, DateTime dtSystemTime, string sPrinterName, PrinterManager oPrinterManager, TELRIVIA.MLV5.Common.Printer.Printer oPrinter, bool bIsOutputFile, string sOutputFilePath, bool bIsShownSampleCaption, PrintPresetData oPrintPresetData, bool bIsFirstPageFile, bool bIsFinalPageFile, TargetVariableInfos oTargetVariableInfos, bool bIsRecordEndAsPageEnd, bool bIsRecordEndAsNextSortCut, bool bIsEjectionCut, bool bIsGenerateFixedDataCommands, int nBeginRecordNumber, int nEndRecordNumber, object oReserved3, object oReserved4, bool bReserved5)
		{
			this.m_oCancelToken = oCancelToken;
			this.m_sLayoutPath = sLayoutPath;
			this.m_oLayoutFile = oLayoutFile;
			this.m_oCurrentMappedFile = oPrintFile;
			this.m_dtBaseTime = dtBaseTime;
			this.m_dtSystemTime = dtSystemTime;
			this.m_sPrinterName = sPrinterName;
			this.m_oPrinterManager = oPrinterManager;
			this.m_oPrinter = oPrinter;
			this.m_bIsOutputFile = bIsOutputFile;
			this.m_sOutputFilePath = sOutputFilePath;
			this.m_bIsShownSampleCaption = bIsShownSampleCaption;
			this.PrintPresetData = oPrintPresetData;
			this.m_bFirstPageFile = bIsFirstPageFile;
			this.m_bFinalPageFile = bIsFinalPageFile;
			// Without a list of target variables every variable is a target.
			this.m_oTargetVariableInfos = oTargetVariableInfos ?? new TargetVariableInfos();
			this.m_bIsRecordEndAsPageEnd = bIsRecordEndAsPageEnd;
			this.m_bIsRecordEndAsNextSortCut = bIsRecordEndAsNextSortCut;
			this.m_bIsEjectionCut = bIsEjectionCut;
			this.m_bIsGenerateFixedDataCommands = bIsGenerateFixedDataCommands;
			this.m_nBeginRecordNumber = nBeginRecordNumber;
			this.m_nEndRecordNumber = nEndRecordNumber;
			this.PrintErrorCorection = new List<string>();
		}

		/// <summary>
		/// Makes the printer commands of the print file that CreatePrintFile wrote (a record of 13
		/// head fields and the variable values from field 13 for each row of print data), into
		/// MLComponentPrintInfo.CommandInfos, one block per label job; or, on a DRVX port, prints
		/// the document. In order: the print settings, the layouts printed with this one, the
		/// records' cut quantities (SetCutQty), their quantities, cuts, head and tail labels and
		/// sequences (EditRecord), each record's variable values (SetVariableData) and object data
		/// (SetObjectData), the commands.
		/// A failure gives Error with its key last in PrintErrorCorection.
		/// </summary>
		public EnumResult Run()
		{
			try
			{
				// EditRecord changes the sort and cut settings, so it gets a copy of the layout's.
				this.m_oPrintOperationSettings = (PrintOperationSettings)this.m_oLayoutFile.InputSettings.PrintOperationSettings.Clone();
				this.m_oPrintOperationSettings.PrintSettings = (PrintSettings)this.m_oPrintOperationSettings.PrintSettings.Clone();
				if (this.IsMLComponent)
				{
					// MultiCut above 0 cuts every that many labels; otherwise the layout's setting holds.
					if (this.m_oMLComponentPrintInfo.MultiCut > 0)
					{
						this.m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = EnumSortingMarkCutType.PrintNumber;
						this.m_oPrintOperationSettings.PrintSettings.PrintNumber = this.m_oMLComponentPrintInfo.MultiCut;
					}
					this.m_bIsEjectionCut = this.m_bIsEjectionCut && this.m_oMLComponentPrintInfo.EjectCut;
				}
				this.m_oMLEdit = new MLEdit();
				this.m_oMLCheck = new MLCheck();
				this.m_oMLEncoding = new MLEncoding(this.m_oPrinter.BasicInfo.EncodingName);
				this.m_oStringBuilder = new StringBuilder();
				if (!this.LoadRelatedLayoutFiles())
				{
					return EnumResult.Error;
				}

				int nRecordCount;
				EnumResult eResult = this.RewriteRecords(this.SetCutQty, out nRecordCount);
				if (eResult != EnumResult.OK)
				{
					return eResult;
				}
				// Without a range the records are all of the file, numbered from 1.
				if (this.m_nBeginRecordNumber < 0)
				{
					this.m_nBeginRecordNumber = 0;
				}
				if (this.m_nEndRecordNumber < 0)
				{
					this.m_nEndRecordNumber = this.m_nBeginRecordNumber + nRecordCount;
				}
				// A sequence whose first value its digits cannot count stops the print.
				long nSequenceValue;
				if (new[] { this.m_oLayoutFile, this.m_oGlobalFile }.Where(oFile => oFile != null).SelectMany(oFile => oFile.Variables).Any(oItem => oItem.Type == EnumVariableType.Sequence && !this.ParseSequenceValue(oItem.SequenceSettings, oItem.SequenceSettings.InitialValue, out nSequenceValue)))
				{
					this.ShowError(MLComponentErrorConverter.Const.Error.InvalidSequence, new object[0]);
					return EnumResult.Error;
				}
				eResult = this.EditRecord();
				if (eResult != EnumResult.OK)
				{
					return eResult;
				}
				eResult = this.RewriteRecords(oRecord => this.SetVariableData(ref oRecord) ? this.SetObjectData(oRecord) : null, out nRecordCount);
				if (eResult != EnumResult.OK)
				{
					return eResult;
				}
				eResult = this.m_oMLComponentPrintInfo.PortType == "DRVX" ? this.CreatePrintDocument() : this.CreateCommand();
				return eResult == EnumResult.OK ? EnumResult.Success : eResult;
			}
			catch (Exception ex)
			{
				this.PutExceptionLog(ex);
				this.ShowError("Err05010001", new object[] { ex.Message });
				return EnumResult.Error;
			}
			finally
			{
				if (this.m_oCurrentMappedFile != null)
				{
					this.m_oCurrentMappedFile.Dispose();
				}
			}
		}

		/// <summary>
		/// Loads the layouts that print with this one: the global layout that the layout names
		/// (DesignSettings.GlobalInformationFile) into m_oGlobalFile, and the head and tail layouts
		/// (the component's OutputHeader and OutputTail, or HeaderTailSetting with the layout's
		/// header and tail output) into m_oHeadFile and m_oTailFile. Each record then gets one field
		/// for each of their variables that is not a part of another, after the layout's, in that
		/// order: empty, or for an Input variable the value of the layout's Input variable of its
		/// name (the input fields are the layout's). False, with the file's error key, when one
		/// cannot be read, or is newer than this library and the settings refuse that.
		/// </summary>
		private bool LoadRelatedLayoutFiles()
		{
			HeaderTailSettings oHeaderTailSettings = this.m_oLayoutFile.InputSettings.PrintOperationSettings.HeaderTailSettings;
			bool bIsHeaderTail = this.m_oMLComponentPrintInfo.HeaderTailSetting;
			if (!this.LoadRelatedLayoutFile(this.m_oLayoutFile.DesignSettings.GlobalInformationFile, "Err07020103", MLComponentErrorConverter.Const.Error.InvalidGlobalFileVersion, out this.m_oGlobalFile)
				|| ((this.m_oMLComponentPrintInfo.PrintType == MLPrintType.Header || (bIsHeaderTail && oHeaderTailSettings.HasHeaderOutput))
					&& !this.LoadRelatedLayoutFile(oHeaderTailSettings.HeaderFileName, "Err07020104", MLComponentErrorConverter.Const.Error.InvalidHeadFileVersion, out this.m_oHeadFile))
				|| ((this.m_oMLComponentPrintInfo.PrintType == MLPrintType.Tail || (bIsHeaderTail && oHeaderTailSettings.HasTailOutput))
					&& !this.LoadRelatedLayoutFile(oHeaderTailSettings.TailFileName, "Err07020106", MLComponentErrorConverter.Const.Error.InvalidTailFileVersion, out this.m_oTailFile)))
			{
				return false;
			}
			var oInputs = new List<VariableItem>();
			foreach (EnumPrintVariableReference eReference in new[] { EnumPrintVariableReference.Global, EnumPrintVariableReference.Head, EnumPrintVariableReference.Tail })
			{
				if (this.GetVariables(eReference) != null)
				{
					oInputs.AddRange(this.GetVariables(eReference).Where(oItem => !oItem.IsChild).Select(oItem => oItem.Type != EnumVariableType.Input ? null
						: this.m_oLayoutFile.Variables.FirstOrDefault(oLocal => !oLocal.IsChild && oLocal.Type == EnumVariableType.Input && oLocal.Name == oItem.Name)));
				}
			}
			int nRecordCount;
			return oInputs.Count == 0 || this.RewriteRecords(oRecord => oRecord.Concat(oInputs.Select(oInput => oInput == null ? string.Empty : oRecord[this.GetVariableField(EnumPrintVariableReference.Layout, oInput)])).ToArray(), out nRecordCount) == EnumResult.OK;
		}

		/// <summary>
		/// Reads a layout printed with this one, its path taken from the layout's folder when it is
		/// not rooted; none (null) for no name.
		/// </summary>
		private bool LoadRelatedLayoutFile(string sFileName, string sReadErrorKey, string sVersionErrorKey, out MLFile oFile)
		{
			oFile = null;
			if (string.IsNullOrEmpty(sFileName))
			{
				return true;
			}
			try
			{
				using (FileStream oStream = new FileStream(this.GetRelatedLayoutPath(sFileName), FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					oFile = (MLFile)new StreamIO(oStream, typeof(MLFile), FileFormat.Xml).Deserialize();
				}
			}
			catch (Exception ex)
			{
				this.PutExceptionLog(ex);
				this.ShowError(sReadErrorKey, new object[] { sFileName });
				return false;
			}
			if (MLFile.ApplicationFileVersion < oFile.FileVersion && this.m_oMLComponentPrintInfo.IsFileForwardCompatibleError)
			{
				this.ShowError(sVersionErrorKey, new object[] { sFileName });
				return false;
			}
			return true;
		}

		private string GetRelatedLayoutPath(string sFileName)
		{
			return Path.IsPathRooted(sFileName) ? sFileName : LibString.GetRootedPathFromBasePath(this.m_sLayoutPath, sFileName);
		}

		/// <summary>
		/// Reads every record of the current print file, passes it through oEdit and writes what it
		/// gives into a new print file, which becomes the current one. oEdit gives null to stop
		/// (having called ShowError).
		/// </summary>
		private EnumResult RewriteRecords(Func<string[], string[]> oEdit, out int nRecordCount)
		{
			nRecordCount = 0;
			MemoryMappedFile oNewFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024000L);
			MemoryMappedViewStream oWriter = oNewFile.CreateViewStream();
			try
			{
				using (MemoryMappedViewStream oReader = this.m_oCurrentMappedFile.CreateViewStream())
				{
					while (!MemoryMappedStreamController.EndOfData(oReader))
					{
						string[] oRecord = oEdit(MemoryMappedStreamController.ReadFields(oReader));
						if (oRecord == null)
						{
							return EnumResult.Error;
						}
						MemoryMappedStreamController.WriteLine(ref oNewFile, ref oWriter, LibString.MakeSeparatorText<string>(oRecord, ',', '"', true, true));
						nRecordCount++;
					}
				}
			}
			finally
			{
				oWriter.Dispose();
				this.m_oCurrentMappedFile.Dispose();
				this.m_oCurrentMappedFile = oNewFile;
			}
			return EnumResult.OK;
		}

		/// <summary>
		/// The cut quantity (the labels between two cuts) into a record's head.
		/// </summary>
		private string[] SetCutQty(string[] oRecord)
		{
			RecordHead oRecordHead = new RecordHead(oRecord);
			oRecordHead.CutQty = this.m_oPrintOperationSettings.PrintSettings.PrintNumber;
			oRecordHead.SetField(oRecord);
			return oRecord;
		}

		/// <summary>
		/// A record's variable values: the values of the variables other than Input and Sequence,
		/// then the passes that calculate and edit them. False (having called ShowError) to stop.
		/// </summary>
		private bool SetVariableData(ref string[] oRecord)
		{
			return this.SetDerivedVariableData(ref oRecord)
				&& this.SetExpressionData(ref oRecord)
				&& this.SetPriceRoundData(false, ref oRecord)
				&& this.SetPriceCDData(false, ref oRecord)
				&& this.SetEditStringData(ref oRecord)
				&& this.SetPriceRoundData(true, ref oRecord)
				&& this.SetPriceCDData(true, ref oRecord)
				&& this.SetCrossCheckData(ref oRecord)
				&& this.SetCDData(ref oRecord)
				&& this.SetCopyDataAfterEdit(ref oRecord);
		}

		/// <summary>
		/// The values of the variables that are neither Input (CreatePrintFile fills those),
		/// Sequence (EditRecord counts those) nor calculated by the passes of
		/// CreatePrinterCommandProc.VariableEdit.cs, for each record: Fix, Copy, Join, Symbol, DateTime,
		/// System, Condition, Character, AI, in the layout's order, so a variable reads the values
		/// of those before it.
		/// </summary>
		private bool SetDerivedVariableData(ref string[] oVariableData)
		{
			foreach (EnumPrintVariableReference eReference in new[] { EnumPrintVariableReference.Layout, EnumPrintVariableReference.Global, EnumPrintVariableReference.Head, EnumPrintVariableReference.Tail })
			{
				ArrayOfVariable oVariables = this.GetVariables(eReference);
				if (oVariables == null)
				{
					continue;
				}
				foreach (VariableItem oVariable in oVariables.Where(oItem => !oItem.IsChild && this.m_oTargetVariableInfos.CanEdit(eReference, oItem.Number)))
				{
					string sValue;
					if (!this.GetDerivedData(eReference, oVariable, oVariables, oVariableData, out sValue))
					{
						return false;
					}
					if (sValue != null)
					{
						this.SetDataToVariableRecord(sValue, EnumVariableEditDataModify.TrimAndPadding, oVariable.IsBinaryData, eReference, oVariable, oVariables, ref oVariableData);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// The value of a variable from its kind and settings and the values of the record; null for
		/// one that keeps the record's value (Input, Sequence, Calculate). A joined variable's value
		/// is its parts, each in its width (JoinSettings.Alignment); a Symbol's is its parts
		/// without the spaces around them, e.g. an AI part "\u000701" and a data part. False
		/// (having called ShowError) when a variable it reads is not in the layout.
		/// </summary>
		private bool GetDerivedData(EnumPrintVariableReference eReference, VariableItem oVariable, ArrayOfVariable oVariables, string[] oVariableData, out string sValue)
		{
			sValue = null;
			string sData;
			switch (oVariable.Type)
			{
				case EnumVariableType.Fix:
					sValue = oVariable.FixedData;
					break;
				case EnumVariableType.AI:
					sValue = "\u0007" + oVariable.FixedData;
					break;
				case EnumVariableType.Character:
					sValue = ((char)oVariable.CharacterCode).ToString();
					break;
				case EnumVariableType.Copy:
					return this.GetReferencedData(eReference, oVariable, oVariable.OriginalVariableNumber, oVariables, oVariableData, out sValue);
				case EnumVariableType.Join:
				case EnumVariableType.Symbol:
					StringBuilder oBuilder = new StringBuilder();
					foreach (VariableItem oPart in oVariables.GetChildVariables(oVariable.Number))
					{
						if (!this.GetDerivedData(eReference, oPart, oVariables, oVariableData, out sData))
						{
							return false;
						}
						sData = sData ?? this.GetDataFromVariableRecord(eReference, oPart, oVariables, oVariableData);
						oBuilder.Append(oVariable.Type == EnumVariableType.Join ? this.GetJoinPartData(oPart, sData) : sData.Trim(' '));
					}
					sValue = oBuilder.ToString();
					break;
				case EnumVariableType.DateTime:
					DateTimeSettings oDateTimeSettings = oVariable.DateTimeSettings;
					int nDays = oDateTimeSettings.PassTime;
					if (oDateTimeSettings.PassTimeType == EnumPassTimeType.Variable)
					{
						if (!this.GetReferencedData(eReference, oVariable, oDateTimeSettings.PassTimeVariableNumber, oVariables, oVariableData, out sData))
						{
							return false;
						}
						int.TryParse(sData.Trim(' '), out nDays);
					}
					DateTime dtValue = oDateTimeSettings.IsSystemDateTime ? this.m_dtSystemTime : this.m_dtBaseTime;
					sValue = dtValue.AddDays(oDateTimeSettings.PastOrFuture == EnumPastOrFuture.Past ? -nDays : nDays).ToString(oDateTimeSettings.Format, System.Globalization.CultureInfo.InvariantCulture);
					break;
				case EnumVariableType.System:
					sValue = oVariable.SystemType == EnumSystemType.PrintNumber ? new RecordHead(oVariableData).PrintQty.ToString() : (oVariable.SystemType == EnumSystemType.TotalPrintNumber ? this.m_oMLComponentPrintInfo.TotalQtyCaption.ToString() : this.m_oMLComponentPrintInfo.LayoutNameCaption);
					break;
				case EnumVariableType.Condition:
					ConditionSettings oConditionSettings = oVariable.ConditionSettings;
					if (!this.GetReferencedData(eReference, oVariable, oConditionSettings.VariableNumber, oVariables, oVariableData, out sData))
					{
						return false;
					}
					decimal decValue, decCompareValue;
					int? nCompare = null;
					if (oConditionSettings.JudgeCondition == EnumJudgeCondition.Char)
					{
						nCompare = string.CompareOrdinal(sData.TrimEnd(' '), oConditionSettings.CompareValue ?? string.Empty);
					}
					else if (decimal.TryParse(sData, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decValue) && decimal.TryParse(oConditionSettings.CompareValue, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decCompareValue))
					{
						nCompare = decValue.CompareTo(decCompareValue);
					}
					// The operator holds '<', '=' or '>' for each result of the comparison it takes.
					sValue = nCompare.HasValue && oConditionSettings.Operator.IndexOf("<=>"[Math.Sign(nCompare.Value) + 1]) >= 0 ? oConditionSettings.TrueData : oConditionSettings.FalseData;
					break;
			}
			return true;
		}

		/// <summary>
		/// The value of the variable oNumber of the same layout, which oVariable reads; false
		/// (having called ShowError) when there is none.
		/// </summary>
		private bool GetReferencedData(EnumPrintVariableReference eReference, VariableItem oVariable, VariableNumber oNumber, ArrayOfVariable oVariables, string[] oVariableData, out string sValue)
		{
			sValue = null;
			VariableItem oItem = oNumber == null ? null : oVariables.GetVariable(oNumber);
			if (oItem == null)
			{
				this.ShowError(eReference == EnumPrintVariableReference.Global ? MLComponentErrorConverter.Const.Error.FindGlobalVariable : MLComponentErrorConverter.Const.Error.FindLocalVariable, new object[] { oVariable.Name });
				return false;
			}
			sValue = this.GetDataFromVariableRecord(eReference, oItem, oVariables, oVariableData);
			return true;
		}

		/// <summary>
		/// A part's value in the part's width as its JoinSettings.Alignment says.
		/// </summary>
		private string GetJoinPartData(VariableItem oPart, string sValue)
		{
			string sData = this.m_oMLEdit.GetLengthString(sValue, oPart.Length);
			if (oPart.JoinSettings.Alignment != EnumJoinAlignment.Cut)
			{
				this.m_oMLEdit.JustifyString(sData, (EnumAlignment)Enum.Parse(typeof(EnumAlignment), oPart.JoinSettings.Alignment.ToString()), out sData);
			}
			return sData;
		}

		/// <summary>
		/// Price round variables take the price of their variable rounded as their settings say,
		/// before the tax edits (bIsTaxAfter false) or after them; a price that is no number goes
		/// by the error setting of calculations.
		/// </summary>
		private bool SetPriceRoundData(bool bIsTaxAfter, ref string[] oVariableData)
		{
			foreach (EnumPrintVariableReference eReference in new[] { EnumPrintVariableReference.Layout, EnumPrintVariableReference.Global, EnumPrintVariableReference.Head, EnumPrintVariableReference.Tail })
			{
				ArrayOfVariable oVariables = this.GetVariables(eReference);
				if (oVariables == null)
				{
					continue;
				}
				foreach (VariableItem oPrintVariable in oVariables.Where(oItem => this.IsExecutePriceRound(bIsTaxAfter, oItem) && !oItem.IsChild && this.m_oTargetVariableInfos.CanEdit(eReference, oItem.Number)))
				{
					PriceRoundSettings oSettings = oPrintVariable.CalculateSettings.PriceRoundSettings;
					string sValue;
					if (!this.GetReferencedData(eReference, oPrintVariable, oSettings.VariableNumber, oVariables, oVariableData, out sValue))
					{
						return false;
					}
					// A tax of 0 leaves the price as it is and rounds it.
					if (!this.m_oMLEdit.GetTaxString(sValue, 0, EnumTaxType.TaxIncluded, oSettings.RoundType, oSettings.RoundPoint, out sValue))
					{
						if (this.m_oPrintOperationSettings.ErrorSettings.IsNumericalExpression)
						{
							this.ShowError("Err06040201", new object[] { oPrintVariable.Name });
							return false;
						}
						this.ShowError("Wrn06040202", new object[] { oPrintVariable.Name });
						sValue = new string('0', oPrintVariable.Length);
					}
					this.SetDataToVariableRecord(sValue, EnumVariableEditDataModify.TrimAndPadding, false, eReference, oPrintVariable, oVariables, ref oVariableData);
					if (!this.SetReferencedChildData(eReference, oPrintVariable, oVariables, ref oVariableData))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Turns a record into its head and then one field for each object of its layout (the
		/// record's head or tail layout for a head or tail label), the front objects and then the
		/// back ones. Each field holds the object's data as a quoted list of one value.
		/// </summary>
		private string[] SetObjectData(string[] oRecord)
		{
			RecordHead oRecordHead = new RecordHead(oRecord);
			int nLayoutType = oRecordHead.HeadLayout > 0 ? 1 : (oRecordHead.TailLayout > 0 ? 2 : 0);
			MLFile oLayoutFile = this.GetLayoutFile(nLayoutType);
			List<string> oObjectData = oRecord.Take(RecordHead.FieldCount).ToList();
			IEnumerable<DesignObject> oDesignObjects = oLayoutFile.DesignSettings.FrontSettings.DesignObjects;
			if (oLayoutFile.DesignSettings.BackSettings != null)
			{
				oDesignObjects = oDesignObjects.Concat(oLayoutFile.DesignSettings.BackSettings.DesignObjects);
			}
			foreach (DesignObject oDesignObject in oDesignObjects)
			{
				string sData;
				if (!this.GetObjectData(nLayoutType, oDesignObject, oRecord, out sData))
				{
					return null;
				}
				oObjectData.Add(LibString.MakeSeparatorText<string>(new string[] { sData }, ',', '"', true, true));
			}
			return oObjectData.ToArray();
		}

		/// <summary>
		/// The data an object prints for a record: "@NOT_PRINT_ITEM@" for an object not printed,
		/// the value of its variable for a symbol or a text whose data is a variable and for an
		/// input graphic, else empty. False when the variable is not in the layout.
		/// </summary>
		private bool GetObjectData(int nLayoutType, DesignObject oDesignObject, string[] oRecord, out string sData)
		{
			sData = string.Empty;
			if (oDesignObject.PrintMode == EnumPrintMode.NotPrint)
			{
				sData = "@NOT_PRINT_ITEM@";
				return true;
			}
			EnumVariableReference? eVariableReference = null;
			VariableNumber oVariableNumber = null;
			if (oDesignObject is TwoDimensionCode && ((TwoDimensionCode)oDesignObject).DataType == EnumDataType.Variable)
			{
				eVariableReference = ((TwoDimensionCode)oDesignObject).VariableReference1;
				oVariableNumber = ((TwoDimensionCode)oDesignObject).VariableNumber1;
			}
			else if (oDesignObject is CompositeSymbol && ((CompositeSymbol)oDesignObject).DataType == EnumDataType.Variable)
			{
				eVariableReference = ((CompositeSymbol)oDesignObject).VariableReference1;
				oVariableNumber = ((CompositeSymbol)oDesignObject).VariableNumber1;
			}
			else if (oDesignObject is Text && ((Text)oDesignObject).DataType == EnumDataType.Variable)
			{
				eVariableReference = ((Text)oDesignObject).VariableReference1;
				oVariableNumber = ((Text)oDesignObject).VariableNumber1;
			}
			else if (oDesignObject is Graphic && ((Graphic)oDesignObject).GraphicType == EnumGraphicType.Input)
			{
				eVariableReference = ((Graphic)oDesignObject).VariableReference1;
				oVariableNumber = ((Graphic)oDesignObject).VariableNumber1;
			}
			else
			{
				return true;
			}
			bool bIsGlobal = eVariableReference == EnumVariableReference.Global;
			EnumPrintVariableReference eReference = bIsGlobal ? EnumPrintVariableReference.Global : (nLayoutType == 1 ? EnumPrintVariableReference.Head : (nLayoutType == 2 ? EnumPrintVariableReference.Tail : EnumPrintVariableReference.Layout));
			ArrayOfVariable oVariables = this.GetVariables(eReference);
			VariableItem oVariable = oVariables == null || oVariableNumber == null ? null : oVariables.GetVariable(oVariableNumber);
			if (oVariable == null)
			{
				this.ShowError(bIsGlobal ? MLComponentErrorConverter.Const.Error.FindGlobalVariable : MLComponentErrorConverter.Const.Error.FindLocalVariable, new object[] { oDesignObject.Name });
				return false;
			}
			sData = this.GetDataFromVariableRecord(eReference, oVariable, oVariables, oRecord);
			return true;
		}

		/// <summary>
		/// Builds the label jobs, one for each batch of records (one record, or one sheet of a
		/// multiple layout), into MLComponentPrintInfo.CommandInfos. A layout with a back design
		/// gets a front and a back job for each. With the component's form overlay Save every job
		/// saves the overlay (after clearing the stored one), with Load every job prints over it;
		/// Auto saves the first label's overlay and then loads it, when the layout and the printer
		/// take it (IsExecuteFormOverLay), else prints the standard way. Save and Load give the
		/// overlay's error when the printer or the layout cannot take them.
		/// </summary>
		private EnumResult CreateCommand()
		{
			List<SequencePrinterInfo> oSequencePrinterInfos = new List<SequencePrinterInfo>();
			this.GetPrinterSequence(false, this.m_oLayoutFile.Variables, ref oSequencePrinterInfos);
			if (this.m_oGlobalFile != null)
			{
				this.GetPrinterSequence(true, this.m_oGlobalFile.Variables, ref oSequencePrinterInfos);
			}
			BaseCommandBuilder oBaseCommand = new BaseCommandBuilder(this.m_oPrinter, this.m_oMLComponentPrintInfo);
			BodyCommandBuilder oBodyCommand = new BodyCommandBuilder(this.m_oPrinter, this.m_oPrintOperationSettings, oSequencePrinterInfos, this.m_oMLEdit);
			EnumBaseCommandType eCommandType = EnumBaseCommandType.Standard;
			MLComponentFormoverlayTypes eFormoverlayType = this.m_oMLComponentPrintInfo.FormoverlayType;
			if (eFormoverlayType == MLComponentFormoverlayTypes.Save || eFormoverlayType == MLComponentFormoverlayTypes.Load)
			{
				if (!this.CanFormOverlay())
				{
					this.ShowError(MLComponentErrorConverter.Const.Error.Formoverlay, new object[0]);
					return EnumResult.Error;
				}
				eCommandType = eFormoverlayType == MLComponentFormoverlayTypes.Save ? EnumBaseCommandType.FormoverlaySave : EnumBaseCommandType.FormoverlayLoad;
			}
			else if (eFormoverlayType == MLComponentFormoverlayTypes.Auto && this.IsExecuteFormOverLay())
			{
				eCommandType = EnumBaseCommandType.FormoverlayLoad;
			}
			bool bIsBothSide = this.HasBackDesign(this.m_oLayoutFile);
			bool bIsFirst = true;
			using (MemoryMappedViewStream oReader = this.m_oCurrentMappedFile.CreateViewStream())
			{
				List<string[]> oObjectDataList;
				while (this.GetLayoutObjectDataForCreateCommand(oReader, out oObjectDataList))
				{
					bool bIsEndOfData = this.IsLastPrintData(oReader);
					if ((bIsFirst && eFormoverlayType == MLComponentFormoverlayTypes.Auto && eCommandType == EnumBaseCommandType.FormoverlayLoad
							&& !this.AddCommandInfo(oObjectDataList, EnumBaseCommandType.FormoverlaySave, false, false, ref oBaseCommand, ref oBodyCommand))
						|| !this.AddCommandInfo(oObjectDataList, eCommandType, bIsEndOfData && !bIsBothSide, false, ref oBaseCommand, ref oBodyCommand)
						|| (bIsBothSide && !this.AddCommandInfo(oObjectDataList, EnumBaseCommandType.BackSide, bIsEndOfData, true, ref oBaseCommand, ref oBodyCommand)))
					{
						return EnumResult.Error;
					}
					bIsFirst = false;
				}
			}
			return EnumResult.OK;
		}

		/// <summary>
		/// Builds one job of a batch of records into MLComponentPrintInfo.CommandInfos: a job that
		/// saves the form overlay clears the stored one first; the front and back jobs of a layout
		/// with a back design are sent as one (IsBothSide). The print history takes it as sent.
		/// </summary>
		private bool AddCommandInfo(List<string[]> oObjectDataList, EnumBaseCommandType eCommandType, bool bIsEndOfData, bool bIsBackCommand, ref BaseCommandBuilder oBaseCommand, ref BodyCommandBuilder oBodyCommand)
		{
			if (this.CreateCommandFormat(oObjectDataList, eCommandType, bIsEndOfData, ref oBaseCommand, ref oBodyCommand) != EnumResult.OK)
			{
				this.ShowError(oBodyCommand.ErrorKey ?? "Err05010001", new object[0]);
				return false;
			}
			this.m_oMLComponentPrintInfo.CommandInfos.Add(new PrintCommandInfo(oBaseCommand.HeaderCommand, oBodyCommand.GetBytes(), oBaseCommand.FooterCommand, oBaseCommand.HeaderAckCount, oBaseCommand.FooterAckCount)
			{
				FormoverlayClear = eCommandType == EnumBaseCommandType.FormoverlaySave,
				IsBothSide = this.HasBackDesign(this.m_oLayoutFile),
				IsBackCommand = bIsBackCommand
			});
			if (this.HasPrintHistoryHandler)
			{
				this.PrintHistoryHandler.OnSentPrinter(DateTime.Now, this.m_dtBaseTime);
			}
			return true;
		}

		/// <summary>
		/// The component splits a record's quantity into cut batches itself.
		/// </summary>
		public bool CanDividRecord()
		{
			return this.IsMLComponent;
		}

		/// <summary>
		/// The path of the layout of a layout type: 0 the layout, 1 its head layout, 2 its tail layout.
		/// </summary>
		private string GetBasePathFromLayoutType(int nLayoutType)
		{
			HeaderTailSettings oHeaderTailSettings = this.m_oLayoutFile.InputSettings.PrintOperationSettings.HeaderTailSettings;
			return nLayoutType == 1 ? this.GetRelatedLayoutPath(oHeaderTailSettings.HeaderFileName) : (nLayoutType == 2 ? this.GetRelatedLayoutPath(oHeaderTailSettings.TailFileName) : this.m_sLayoutPath);
		}

		/// <summary>
		/// The field of a variable in a record: from field 13 one field for each variable that is
		/// not a part (child) of another, those of the layout, then those of the global, head and
		/// tail layouts that are loaded.
		/// </summary>
		private int GetVariableField(EnumPrintVariableReference eReference, VariableItem oVariable)
		{
			int nField = RecordHead.FieldCount;
			foreach (EnumPrintVariableReference eItem in new[] { EnumPrintVariableReference.Layout, EnumPrintVariableReference.Global, EnumPrintVariableReference.Head, EnumPrintVariableReference.Tail })
			{
				List<VariableItem> oParents = this.GetVariables(eItem) == null ? new List<VariableItem>() : this.GetVariables(eItem).Where(oItem => !oItem.IsChild).ToList();
				if (eItem == eReference)
				{
					return nField + oParents.IndexOf(oVariable);
				}
				nField += oParents.Count;
			}
			throw new ArgumentException();
		}

		/// <summary>
		/// The parent of a child variable, and the bytes of the parent before the child.
		/// </summary>
		private VariableItem GetParentVariable(VariableItem oVariable, ArrayOfVariable oVariables, out int nOffset)
		{
			nOffset = oVariables.GetChildVariables(oVariable.Number).TakeWhile(oItem => oItem != oVariable).Sum(oItem => oItem.Length);
			return oVariables.First(oItem => !oItem.IsChild && oItem.Number.Number == oVariable.Number.Number);
		}

		/// <summary>
		/// A variable's value in a record; a child variable is its bytes of its parent's value.
		/// </summary>
		private string GetDataFromVariableRecord(EnumPrintVariableReference eReference, Variable.Data.VariableItem oVariable, TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oVariables, string[] oVariableData)
		{
			if (!oVariable.IsChild)
			{
				return oVariableData[this.GetVariableField(eReference, oVariable)];
			}
			int nOffset;
			VariableItem oParent = this.GetParentVariable(oVariable, oVariables, out nOffset);
			return this.m_oMLEncoding.MidB(oVariableData[this.GetVariableField(eReference, oParent)], nOffset + 1, oVariable.Length);
		}

		/// <summary>
		/// 0 the layout, 1 the head layout, 2 the tail layout.
		/// </summary>
		private MLFile GetLayoutFile(int nLayoutType)
		{
			return nLayoutType == 1 ? this.m_oHeadFile : (nLayoutType == 2 ? this.m_oTailFile : this.m_oLayoutFile);
		}

		/// <summary>
		/// The variables of a layout printed with this one; null for one that is not loaded.
		/// </summary>
		private TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable GetVariables(EnumPrintVariableReference eReference)
		{
			MLFile oFile = eReference == EnumPrintVariableReference.Global ? this.m_oGlobalFile : (eReference == EnumPrintVariableReference.Head ? this.m_oHeadFile : (eReference == EnumPrintVariableReference.Tail ? this.m_oTailFile : this.m_oLayoutFile));
			return oFile == null ? null : oFile.Variables;
		}

		/// <summary>
		/// Whether the object's data goes into the print history: when there is one, for a job
		/// that prints (a job that saves a form overlay prints nothing).
		/// </summary>
		private bool IsOutputPrintHistory(EnumBaseCommandType eCommandType, DesignObject oDesignObject)
		{
			return this.HasPrintHistoryHandler && eCommandType != EnumBaseCommandType.FormoverlaySave && eCommandType != EnumBaseCommandType.ExpandedSave;
		}

		/// <summary>
		/// Adds the data an object prints to the history of its record.
		/// </summary>
		private void OutputPrintHistory(int nLayoutType, DesignObject oDesignObject, string sData)
		{
			this.PrintHistoryHandler.AddDesginData(new PrintHistoryDesignData { Value = sData });
		}

		public void PutExceptionLog(Exception ex)
		{
			TELRIVIA.MLWebComponent.EventLog.TryWriteEntry(ex, System.Diagnostics.EventLogEntryType.Warning);
		}

		/// <summary>
		/// Whether a page starts at the record (bIsStart) or ends after it. The component prints
		/// each output as one page: it starts at the first record of the range; its end is the end
		/// of the range, which the callers take from it.
		/// </summary>
		public bool SearchNewPageRecord(int nRecordNum, bool bIsStart)
		{
			return bIsStart && nRecordNum == this.m_nBeginRecordNumber + 1;
		}

		/// <summary>
		/// Whether a group of the sort and cut key starts at the record (bIsStart: the first record,
		/// or one whose key differs from the record before) or ends after it (the record after has
		/// another key). The key is the values of the layout's Input variables of the input fields
		/// marked IsSortingCutHeaderTailKey.
		/// </summary>
		public bool SearchSortCutItemRecord(int nRecordNum, bool bIsStart)
		{
			string[] oOther = this.ReadRecord(bIsStart ? nRecordNum - 1 : nRecordNum + 1);
			return oOther == null ? bIsStart : this.GetSortCutKey(oOther) != this.GetSortCutKey(this.ReadRecord(nRecordNum));
		}

		/// <summary>
		/// The record of a record number in the current print file; null when there is none.
		/// </summary>
		private string[] ReadRecord(int nRecordNum)
		{
			using (MemoryMappedViewStream oReader = this.m_oCurrentMappedFile.CreateViewStream())
			{
				while (!MemoryMappedStreamController.EndOfData(oReader))
				{
					string[] oRecord = MemoryMappedStreamController.ReadFields(oReader);
					if (new RecordHead(oRecord).RecordNum == nRecordNum)
					{
						return oRecord;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The values of the sort and cut key in a record, as one text.
		/// </summary>
		private string GetSortCutKey(string[] oRecord)
		{
			IEnumerable<string> oKeyNames = this.m_oLayoutFile.InputSettings.InputObjects.OfType<Input.Data.Input>().Where(oInput => oInput.IsSortingCutHeaderTailKey).Select(oInput => oInput.Name);
			IEnumerable<VariableItem> oKeys = this.m_oLayoutFile.Variables.Where(oItem => !oItem.IsChild && oItem.Type == EnumVariableType.Input && oKeyNames.Contains(oItem.Name));
			return LibString.MakeSeparatorText<string>(oKeys.Select(oItem => oRecord[this.GetVariableField(EnumPrintVariableReference.Layout, oItem)]).ToArray(), ',', '"', true, true);
		}

		/// <summary>
		/// Copy variables without edits of their own take the edited value of the variable they
		/// copy; those with edits keep their own edit of its value.
		/// </summary>
		private bool SetCopyDataAfterEdit(EnumPrintVariableReference eReference, ref string[] oVariableData)
		{
			ArrayOfVariable oVariables = this.GetVariables(eReference);
			foreach (VariableItem oPrintVariable in oVariables.Where(oItem => oItem.Type == EnumVariableType.Copy && !oItem.IsChild && oItem.EditParameterType == EnumVariableEditParameterType.None && this.m_oTargetVariableInfos.CanEdit(eReference, oItem.Number)))
			{
				string sValue;
				if (!this.GetReferencedData(eReference, oPrintVariable, oPrintVariable.OriginalVariableNumber, oVariables, oVariableData, out sValue))
				{
					return false;
				}
				this.SetDataToVariableRecord(sValue, EnumVariableEditDataModify.TrimAndPadding, oPrintVariable.IsBinaryData, eReference, oPrintVariable, oVariables, ref oVariableData);
			}
			return true;
		}

		/// <summary>
		/// Sets a variable's value in a record, brought to the variable's length in bytes
		/// (twice that for binary data, held as two characters a byte) with spaces; TrimAndPadding
		/// also cuts a longer value. A child variable's value goes into its bytes of its parent.
		/// </summary>
		private void SetDataToVariableRecord(string sValue, EnumVariableEditDataModify eModify, bool bIsBinary, EnumPrintVariableReference eReference, VariableItem oVariable, ArrayOfVariable oVariables, ref string[] oVariableData)
		{
			int nLength = bIsBinary ? oVariable.Length * 2 : oVariable.Length;
			if (eModify == EnumVariableEditDataModify.TrimAndPadding)
			{
				sValue = this.m_oMLEncoding.LeftB(sValue, nLength);
			}
			sValue += new string(' ', Math.Max(0, nLength - this.m_oMLEncoding.Encoding.GetByteCount(sValue)));
			if (!oVariable.IsChild)
			{
				oVariableData[this.GetVariableField(eReference, oVariable)] = sValue;
				return;
			}
			int nOffset;
			VariableItem oParent = this.GetParentVariable(oVariable, oVariables, out nOffset);
			int nField = this.GetVariableField(eReference, oParent);
			string sParent = oVariableData[nField] + new string(' ', Math.Max(0, nOffset - this.m_oMLEncoding.Encoding.GetByteCount(oVariableData[nField])));
			oVariableData[nField] = this.m_oMLEncoding.LeftB(sParent, nOffset) + sValue + this.m_oMLEncoding.MidB(sParent, nOffset + oVariable.Length + 1);
		}

		/// <summary>
		/// For the component's OutputHeader and OutputTail every record is the head or the tail
		/// label; true then, when the head and tail numbers are set here.
		/// </summary>
		public bool SetMLComponetHeadTail(ref RecordHead oRecordHead)
		{
			if (!this.IsMLComponent || this.m_oMLComponentPrintInfo.PrintType == MLPrintType.Normal)
			{
				return false;
			}
			oRecordHead.HeadLayout = this.m_oMLComponentPrintInfo.PrintType == MLPrintType.Header ? 1 : 0;
			oRecordHead.TailLayout = this.m_oMLComponentPrintInfo.PrintType == MLPrintType.Tail ? 1 : 0;
			return true;
		}

		/// <summary>
		/// A variable's new value goes into the joined variables that hold a copy of it as a part:
		/// they are joined again.
		/// </summary>
		private bool SetReferencedChildData(EnumPrintVariableReference eReference, VariableItem oVariable, ArrayOfVariable oVariables, ref string[] oVariableData)
		{
			foreach (VariableItem oParent in oVariables.Where(oItem => !oItem.IsChild && oVariables.GetChildVariables(oItem.Number).Any(oPart => oPart.Type == EnumVariableType.Copy && oVariable.Number.Equals(oPart.OriginalVariableNumber))).ToList())
			{
				string sValue;
				if (!this.GetDerivedData(eReference, oParent, oVariables, oVariableData, out sValue))
				{
					return false;
				}
				if (sValue != null)
				{
					this.SetDataToVariableRecord(sValue, EnumVariableEditDataModify.TrimAndPadding, oParent.IsBinaryData, eReference, oParent, oVariables, ref oVariableData);
				}
			}
			return true;
		}

		/// <summary>
		/// A sequence variable's value for a record: its first value (SequenceSettings) in the
		/// first record of the print, then counted on from the record before: by Increment, or for
		/// a Printer sequence, whose labels the printer counts, by Increment for each label of the
		/// record before. Other variables keep their values.
		/// </summary>
		public void SetSequenceValueOfRecord(bool bIsRecordHead, int nStartField, bool bIsLocal, VariableItem oVariable, ArrayOfVariable oVariables, string[] oRecord)
		{
			if (oVariable.Type != EnumVariableType.Sequence)
			{
				return;
			}
			long nValue;
			if (bIsRecordHead || !this.m_oSequenceValues.TryGetValue(oVariable, out nValue))
			{
				this.ParseSequenceValue(oVariable.SequenceSettings, oVariable.SequenceSettings.InitialValue, out nValue);
			}
			this.SetDataToVariableRecord(this.FormatSequenceValue(oVariable, nValue), EnumVariableEditDataModify.TrimAndPadding, false, bIsLocal ? EnumPrintVariableReference.Layout : EnumPrintVariableReference.Global, oVariable, oVariables, ref oRecord);
			this.m_oSequenceValues[oVariable] = nValue + (long)oVariable.SequenceSettings.Increment * (oVariable.SequenceSettings.SequenceType == EnumSequenceType.Printer ? new RecordHead(oRecord).PrintQty : 1);
		}

		/// <summary>
		/// The digits a sequence counts in, lowest first.
		/// </summary>
		private string GetSequenceDigits(SequenceSettings oSettings)
		{
			const string DIGITS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
			if (oSettings.BaseType == EnumSequenceBaseType.Other)
			{
				return oSettings.Characters ?? string.Empty;
			}
			return DIGITS.Substring(0, oSettings.BaseType == EnumSequenceBaseType.Base16 ? 16 : (oSettings.BaseType == EnumSequenceBaseType.Base36 ? 36 : 10));
		}

		/// <summary>
		/// The number a sequence value stands for; false when the value has a character that is
		/// none of the sequence's digits, or the sequence has fewer than two digits.
		/// </summary>
		private bool ParseSequenceValue(SequenceSettings oSettings, string sValue, out long nValue)
		{
			nValue = 0;
			string sDigits = this.GetSequenceDigits(oSettings);
			if (sDigits.Length < 2)
			{
				return false;
			}
			foreach (char cDigit in (sValue ?? string.Empty).Trim(' '))
			{
				if (sDigits.IndexOf(cDigit) < 0 || nValue > long.MaxValue / sDigits.Length - sDigits.Length)
				{
					return false;
				}
				nValue = nValue * sDigits.Length + sDigits.IndexOf(cDigit);
			}
			return true;
		}

		/// <summary>
		/// A sequence value in the variable's length, counted round within what that length holds.
		/// </summary>
		private string FormatSequenceValue(VariableItem oVariable, long nValue)
		{
			string sDigits = this.GetSequenceDigits(oVariable.SequenceSettings);
			long nModulus = 1;
			for (int i = 0; i < oVariable.Length && nModulus <= long.MaxValue / sDigits.Length; i++)
			{
				nModulus *= sDigits.Length;
			}
			nValue = (nValue % nModulus + nModulus) % nModulus;
			StringBuilder oBuilder = new StringBuilder();
			for (int i = 0; i < oVariable.Length; i++)
			{
				oBuilder.Insert(0, sDigits[(int)(nValue % sDigits.Length)]);
				nValue /= sDigits.Length;
			}
			return oBuilder.ToString();
		}

		/// <summary>
		/// Keeps the key of an error or a warning; the component takes the last one as the
		/// result of a print that fails.
		/// </summary>
		private void ShowError(string sKey, params object[] aoArgs)
		{
			this.PrintErrorCorection.Add(sKey);
		}

		/// <summary>
		/// Keeps a sequence's count for the next print: the value after the last one printed
		/// becomes its first value.
		/// </summary>
		public void UpdateSequenceValue(VariableItem oVariable, ArrayOfVariable oVariables)
		{
			long nValue;
			if (this.m_oSequenceValues.TryGetValue(oVariable, out nValue))
			{
				oVariable.SequenceSettings.InitialValue = this.FormatSequenceValue(oVariable, nValue);
			}
		}
		public bool HasPrintHistoryHandler
		{
			get { return this.PrintHistoryHandler != null; }
		}
		public bool HasTraceLogHandler
		{
			get { return this.TraceLogHandler != null; }
		}
		public bool HasWinFontLogHandler
		{
			get { return this.WinFontLogHandler != null; }
		}
		private bool IsMLComponent
		{
			get { return this.m_oMLComponentPrintInfo != null; }
		}
		/// <summary>The fields of the layout's variables in a record.</summary>
		public int LocalVariableCount
		{
			get { return this.m_oLayoutFile.Variables.Count(oItem => !oItem.IsChild); }
		}
		public MLComponentPrintInfo MLComponentPrintInfo
		{
			get { return this.m_oMLComponentPrintInfo; }
			set { this.m_oMLComponentPrintInfo = value; }
		}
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
		/// <summary>The time the DateTime and System variables print.</summary>
		private System.DateTime m_dtSystemTime;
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
		/// <summary>The value of each sequence for the next record.</summary>
		private Dictionary<VariableItem, long> m_oSequenceValues = new Dictionary<VariableItem, long>();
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
