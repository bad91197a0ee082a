/*
 * Runs the per-record editing passes that turn raw variable values into print-ready values:
 * expression evaluation, price check codes, string editing (line-feed and character removal, tax,
 * comma, symbol, added characters, alignment, replacement, zero filling), cross checks on join
 * variables, check digits and copy variables. Each pass has a wrapper that handles the layout
 * image first, then the global, head and tail images when their files are loaded, and stops at the
 * first failure. Per-image methods read and write values in the shared oVariableData array.
 * Updated values are pushed to referencing child variables. ErrorSettings flags decide whether a
 * failure aborts with an error or continues after a warning with a substitute value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// プリンタコマンド作成処理の管理を行うクラスです。
    /// </summary>
    public partial class CreatePrinterCommandProc
    {
        #region メソッド

        /// <summary>
        /// 指定した変数情報を判定し、計算処理（価格計算）を実行するか判定します
        /// </summary>
        /// <param name="bIsTaxAfter">true:税額計算後、false:税額計算前</param>
        /// <param name="oVariable">対象の変数情報</param>
        /// <returns>計算処理実行対象:true/対象外:false </returns>
        private bool IsExecutePriceRound(bool bIsTaxAfter, Variable.Data.VariableItem oVariable)
        {
            // A variable qualifies only when all three checks pass: it is a Calculate variable,
            // its calculation is PriceRound, and its IsAfterEditTax flag equals bIsTaxAfter. So a
            // given variable qualifies in either the before-tax pass or the after-tax pass, never
            // both.
            if (oVariable.Type != TELRIVIA.MLV5.Common.Variable.EnumVariableType.Calculate)
            {
                return false;
            }
            if (oVariable.CalculateSettings.CalculateType != TELRIVIA.MLV5.Common.Variable.EnumCalculateType.PriceRound)
            {
                return false;
            }
            if (oVariable.CalculateSettings.PriceRoundSettings.IsAfterEditTax != bIsTaxAfter)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 計算された値を各印刷イメージの変数情報に反映します。
        /// </summary>
        /// <param name="oVariableData">変数情報</param>
        /// <returns>成功:true,失敗false</returns>
        private bool SetExpressionData(ref string[] oVariableData)
        {
            // The layout image is always processed first. The global, head and tail images are
            // processed only when their file objects are non-null. The first image that fails
            // makes the whole call return false, but values already written into oVariableData by
            // earlier images stay in place.
            if (!SetExpressionData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!SetExpressionData(EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oHeadFile != null)
            {
                if (!SetExpressionData(EnumPrintVariableReference.Head, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oTailFile != null)
            {
                if (!SetExpressionData(EnumPrintVariableReference.Tail, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 計算された値を各印刷イメージの変数情報に反映します。
        /// </summary>
        /// <param name="eReference">変数情報取得先の印刷イメージ</param>
        /// <param name="oVariableData">変数情報</param>
        /// <returns>成功:true,失敗false</returns>
        private bool SetExpressionData(EnumPrintVariableReference eReference, ref string[] oVariableData)
        {
            // Only top-level (IsChild false) Calculate variables of type Expression are evaluated.
            // Child variables get the result later through SetReferencedChildData.
            TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oVariables = GetVariables(eReference);
            var oPrintVariables = oVariables.Where(oItem => oItem.Type == TELRIVIA.MLV5.Common.Variable.EnumVariableType.Calculate &&
                                                            oItem.CalculateSettings.CalculateType == TELRIVIA.MLV5.Common.Variable.EnumCalculateType.Expression &&
                                                            oItem.IsChild == false);
            foreach (TELRIVIA.MLV5.Common.Variable.Data.VariableItem oPrintVariable in oPrintVariables)
            {
                // Variables that m_oTargetVariableInfos does not allow for this image and number
                // are skipped and keep whatever value oVariableData already holds.
                if (!m_oTargetVariableInfos.CanEdit(eReference, oPrintVariable.Number))
                {
                    continue;
                }

                // A new value list is built for each expression variable by reading oVariableData
                // again. A result written by an earlier expression in this loop is therefore
                // visible as an input to later expressions in the same image.
                Variable.ArrayOfVariableValueItem oVariableValues = new Variable.ArrayOfVariableValueItem();

                foreach (Variable.Data.VariableItem oVariable in oVariables)
                {
                    // Each entry carries the variable's number, its declared length and its
                    // current value. The reference is Global only for the global image; the
                    // layout, head and tail images are all passed as Local.
                    oVariableValues.Add(new TELRIVIA.MLV5.Common.Variable.VariableValueItem()
                    {
                        Number = oVariable.Number,
                        InputLength = oVariable.Length,
                        Reference = eReference == EnumPrintVariableReference.Global ? TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global : TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local,
                        Value = GetDataFromVariableRecord(eReference, oVariable, oVariables, oVariableData)
                    });
                }

                // The evaluator receives the expression text, the full variable list of this image
                // and the web name of the current encoding. The value list built above is supplied
                // separately when Run is called.
                TELRIVIA.MLV5.Common.Variable.MLCalculateVariable oCalcuVariable = new TELRIVIA.MLV5.Common.Variable.MLCalculateVariable(
                    oPrintVariable.CalculateSettings.ExpressionSettings.Expression,
                    oVariables.ToList(),
                    m_oMLEncoding.Encoding.WebName);

                string sValue, sMessage;
                // When evaluation fails, IsNumericalExpression chooses the outcome: either abort
                // the whole pass with an error, or show a warning and continue with a substitute
                // value.
                if (!oCalcuVariable.Run(oVariableValues, out sValue, out sMessage))
                {
                    if (m_oPrintOperationSettings.ErrorSettings.IsNumericalExpression)
                    {
                        ShowError("Err06040201", new object[] { oPrintVariable.Name });
                        return false;
                    }
                    else
                    {
                        ShowError("Wrn06040202", new object[] { oPrintVariable.Name });
                        // In warning mode the result becomes zeros filling the variable's length.
                        // For example, Length 5 gives "00000", so the field is still fully
                        // populated.
                        sValue = new string('0', oPrintVariable.Length);
                    }
                }

                //計算値を各印刷イメージの変数に反映します
                SetDataToVariableRecord(sValue, EnumVariableEditDataModify.TrimAndPadding, false, eReference, oPrintVariable, oVariables, ref oVariableData);
                // The result has already been written with TrimAndPadding. Here children that
                // reference this variable receive the new value, and a failure in that step aborts
                // the rest of the pass.
                if (!SetReferencedChildData(eReference, oPrintVariable, oVariables, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 計算された値を各印刷イメージの変数情報に反映します。
        /// </summary>
        /// <param name="bIsTaxAfter">true:税額計算後、false:税額計算前</param>
        /// <param name="oVariableData">変数情報</param>
        /// <returns>成功:true,失敗:false</returns>
        private bool SetPriceCDData(bool bIsTaxAfter, ref string[] oVariableData)
        {
            // Uses the same image order and stop-on-failure rule as the expression wrapper,
            // passing bIsTaxAfter through so that only check-code variables for the matching tax
            // phase are handled.
            if (!SetPriceCDData(EnumPrintVariableReference.Layout, bIsTaxAfter, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!SetPriceCDData(EnumPrintVariableReference.Global, bIsTaxAfter, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oHeadFile != null)
            {
                if (!SetPriceCDData(EnumPrintVariableReference.Head, bIsTaxAfter, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oTailFile != null)
            {
                if (!SetPriceCDData(EnumPrintVariableReference.Tail, bIsTaxAfter, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 計算された値を各印刷イメージの変数情報に反映します。
        /// </summary>
        /// <param name="eReference">変数情報取得先の印刷イメージ</param>
        /// <param name="bIsTaxAfter">true:税額計算後、false:税額計算前</param>
        /// <param name="oVariableData">変数情報</param>
        /// <returns>成功:true,失敗:false</returns>    
        private bool SetPriceCDData(EnumPrintVariableReference eReference, bool bIsTaxAfter, ref string[] oVariableData)
        {
            TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oVariables = GetVariables(eReference);
            // IsExecutePriceCD already limits the set to Calculate/PriceCheckCode variables whose
            // IsAfterEditTax matches bIsTaxAfter; children are excluded as in the other passes.
            var oPrintVariables = oVariables.Where(oItem => IsExecutePriceCD(bIsTaxAfter, oItem) && oItem.IsChild == false);
            foreach (TELRIVIA.MLV5.Common.Variable.Data.VariableItem oPrintVariable in oPrintVariables)
            {
                if (!m_oTargetVariableInfos.CanEdit(eReference, oPrintVariable.Number))
                {
                    continue;
                }

                if (oPrintVariable.CalculateSettings.PriceCheckCodeSettings.IsAfterEditTax != bIsTaxAfter)
                {
                    continue;
                }

                if (bIsTaxAfter != oPrintVariable.CalculateSettings.PriceCheckCodeSettings.IsAfterEditTax)
                {
                    continue;
                }

                // The source variable is looked up by number in the same image's variable list
                // only. If it is not found, the variable's name is reported and the whole pass
                // stops.
                TELRIVIA.MLV5.Common.Variable.Data.VariableItem oPCDVariable = oVariables.GetVariable(oPrintVariable.CalculateSettings.PriceCheckCodeSettings.VariableNumber);
                if (oPCDVariable == null)
                {
                    ShowError("Err06040301", new object[] { oPrintVariable.Name });
                    return false;
                }

                string sBaseValue = GetDataFromVariableRecord(eReference, oPCDVariable, oVariables, oVariableData);
                // The byte range StartPos..EndPos, inclusive, is cut out. For example, StartPos 2
                // and EndPos 6 give a length of 6 − 2 + 1 = 5 bytes starting at byte 2.
                sBaseValue = m_oMLEncoding.MidB(sBaseValue, oPrintVariable.CalculateSettings.PriceCheckCodeSettings.StartPos, oPrintVariable.CalculateSettings.PriceCheckCodeSettings.EndPos - oPrintVariable.CalculateSettings.PriceCheckCodeSettings.StartPos + 1);

                string sValue;
                // When the check code cannot be calculated, IsPriceCheck decides: abort with
                // Err06040302, or warn and write the configured ErrorChar in place of the code.
                if (!m_oMLEdit.CalculatePriceCd(sBaseValue, out sValue))
                {
                    if (m_oPrintOperationSettings.ErrorSettings.IsPriceCheck)
                    {
                        ShowError("Err06040302", new object[] { oPrintVariable.Name });
                        return false;
                    }
                    else
                    {
                        ShowError("Wrn06040302", new object[] { oPrintVariable.Name });
                        sValue = oPrintVariable.CalculateSettings.PriceCheckCodeSettings.ErrorChar;
                    }
                }

                //計算値を各印刷イメージの変数に反映します
                SetDataToVariableRecord(sValue, EnumVariableEditDataModify.TrimAndPadding, false, eReference, oPrintVariable, oVariables, ref oVariableData);
                // Propagates the check code to child variables that reference this one; a failure
                // there ends the pass.
                if (!SetReferencedChildData(eReference, oPrintVariable, oVariables, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 指定した変数情報を判定し、計算処理を実行するか判定します
        /// </summary>
        /// <param name="bIsTaxAfter">true:税額計算後、false:税額計算前</param>
        /// <param name="oVariable">対象の変数情報</param>
        /// <returns>計算処理実行対象:true/対象外:false</returns>
        private bool IsExecutePriceCD(bool bIsTaxAfter, Variable.Data.VariableItem oVariable)
        {
            // Same three-step test as IsExecutePriceRound, but it matches the PriceCheckCode
            // calculation type and reads the tax timing from PriceCheckCodeSettings.
            if (oVariable.Type != TELRIVIA.MLV5.Common.Variable.EnumVariableType.Calculate)
            {
                return false;
            }
            if (oVariable.CalculateSettings.CalculateType != TELRIVIA.MLV5.Common.Variable.EnumCalculateType.PriceCheckCode)
            {
                return false;
            }
            if (oVariable.CalculateSettings.PriceCheckCodeSettings.IsAfterEditTax != bIsTaxAfter)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 加工された値を各印刷イメージの変数情報に反映します。
        /// </summary>
        /// <param name="oVariableData">変数情報</param>
        /// <returns>成功:true,失敗false</returns>
        private bool SetEditStringData(ref string[] oVariableData)
        {
            // Wrapper for the string-editing pass. It processes the layout image, then each loaded
            // global, head and tail image, returning false as soon as one image fails.
            if (!SetEditStringData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!SetEditStringData(EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oHeadFile != null)
            {
                if (!SetEditStringData(EnumPrintVariableReference.Head, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oTailFile != null)
            {
                if (!SetEditStringData(EnumPrintVariableReference.Tail, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 加工された値を各印刷イメージの変数情報に反映します。
        /// </summary>
        /// <param name="eReference">変数情報取得先の印刷イメージ</param>
        /// <param name="oVariableData">変数情報</param>
        /// <returns>成功:true,失敗false</returns>  
        private bool SetEditStringData(EnumPrintVariableReference eReference, ref string[] oVariableData)
        {
            TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oVariables = GetVariables(eReference);
            // パラメータ変数
            var oPrintVariables = oVariables.Where(oItem => (oItem.EditParameterType == EnumVariableEditParameterType.Parameter || oItem.EditParameterType == EnumVariableEditParameterType.PopupEnable) && oItem.IsChild == false);
            // Only top-level variables whose EditParameterType is Parameter or PopupEnable are
            // edited.
            foreach (TELRIVIA.MLV5.Common.Variable.Data.VariableItem oPrintVariable in oPrintVariables)
            {
                if (!m_oTargetVariableInfos.CanEdit(eReference, oPrintVariable.Number))
                {
                    continue;
                }

                string[] sValues;
                if (oPrintVariable.IsItemSequenceItem())
                {
                    //配列変数への編集処理用に分解
                    sValues = GetDataFromVariableRecord(eReference, oPrintVariable, oVariables, oVariableData).Split(new char[] { '\u0006' });
                }
                else
                {
                    sValues = new string[] { GetDataFromVariableRecord(eReference, oPrintVariable, oVariables, oVariableData) };
                }
                //1件分の編集処理（タックスの編集を考慮し、配列変数も単体変数も同じ編集処理をします）
                for (int i = 0; i < sValues.Length; i++)
                {
                    // Reset for every element. When a warning-mode failure clears this flag, each
                    // later step passes the empty value through unchanged, and only the final
                    // width fitting still runs.
                    bool bIsPrintable =true;
                    string sAns = string.Empty;

                    string sValue = sValues[i];
                    //改行削除
                    string sValue01;
                    // The steps run in a fixed order, each consuming the previous result:
                    // line-feed removal, character removal, tax, comma, price symbol, added
                    // characters, alignment, replacement, zero fill. For example, the tax step
                    // receives sValue02, which does not yet contain commas.
                    if (!oPrintVariable.EditParameter.RemoveLineFeed)
                    {
                        sValue01 = sValue;
                    }
                    else
                    {
                        // Line feeds are removed only when RemoveLineFeed is set; otherwise the
                        // raw element is used unchanged.
                        sValue01 = m_oMLEdit.PackNewLine(sValue, false);
                    }

                    //文字削除
                    string sValue02;
                    if (!oPrintVariable.EditParameter.RemoveCharacterSettings.IsEnabled)
                    {
                        sValue02 = sValue01;
                    }
                    else
                    {
                        // A character-removal failure is always a hard error. No ErrorSettings
                        // flag can turn it into a warning.
                        if (!m_oMLEdit.PackString(sValue01, oPrintVariable.EditParameter.RemoveCharacterSettings.RemoveChar, false, out sValue02))
                        {
                            ShowError("Err06010301", new object[] { oPrintVariable.Name });
                            return false;
                        }
                    }
                    //税額編集
                    string sValue03;
                    // Tax editing runs only when enabled in the variable's TaxEditSettings;
                    // otherwise the character-removed value passes through.
                    if (!oPrintVariable.EditParameter.TaxEditSettings.IsEnabled)
                    {
                        sValue03 = sValue02;
                    }
                    else
                    {
                        TELRIVIA.MLV5.Common.Variable.Data.VariableItem oTaxEditVariable = null;
                        // A tax-rate source variable is searched for only for Fix, Calculate,
                        // Sequence and Copy variables, and only when the selection type is
                        // Variable and both the reference and the selection number are set. In
                        // every other case oTaxEditVariable stays null.
                        if (oPrintVariable.Type == TELRIVIA.MLV5.Common.Variable.EnumVariableType.Fix ||
                            oPrintVariable.Type == TELRIVIA.MLV5.Common.Variable.EnumVariableType.Calculate ||
                            oPrintVariable.Type == TELRIVIA.MLV5.Common.Variable.EnumVariableType.Sequence ||
                            oPrintVariable.Type == TELRIVIA.MLV5.Common.Variable.EnumVariableType.Copy)
                        {
                            if (oPrintVariable.EditParameter.TaxEditSettings.TaxSelectionType == EnumTaxSelectionType.Variable &&
                                oPrintVariable.EditParameter.TaxEditSettings.TaxVariableReference != null &&
                                oPrintVariable.EditParameter.TaxEditSettings.TaxVariableSelectionNumber != null)
                            {
                                if (oPrintVariable.EditParameter.TaxEditSettings.TaxVariableReference.Value == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global)
                                {
                                    // The global search runs only when the global file and its
                                    // variable list exist. It matches on Number.Number, and the
                                    // first match wins.
                                    if (m_oGlobalFile != null && m_oGlobalFile.Variables != null)
                                    {
                                        foreach (Common.Variable.Data.VariableItem varItem in m_oGlobalFile.Variables)
                                        {
                                            if (varItem.Number.Number == oPrintVariable.EditParameter.TaxEditSettings.TaxVariableSelectionNumber.Number)
                                            {
                                                oTaxEditVariable = varItem;
                                                // Writes Global into the found item's own
                                                // TaxVariableReference. The check further down reads
                                                // that mark to decide which image's list and data
                                                // the rate is read from.
                                                oTaxEditVariable.EditParameter.TaxEditSettings.TaxVariableReference = TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (oPrintVariable.EditParameter.TaxEditSettings.TaxVariableReference.Value == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local)
                                {
                                    // For a Local reference the search runs over the current
                                    // image's variable list instead of the global one.
                                    foreach (TELRIVIA.MLV5.Common.Variable.Data.VariableItem varItem in oVariables)
                                    {
                                        
                                        if (varItem.Number.Number == oPrintVariable.EditParameter.TaxEditSettings.TaxVariableSelectionNumber.Number)
                                        {
                                            oTaxEditVariable = varItem;
                                            oTaxEditVariable.EditParameter.TaxEditSettings.TaxVariableReference = TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Local;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                       
                        // The rate defaults to 0. It stays 0 when no rate text is read, when the
                        // text is blank, or when parsing fails.
                        decimal decTaxRate = 0;
                        string sTaxRate = string.Empty;
                        try
                        {
                            // A source marked Global is read through the global variable list.
                            // Every other case, including a null oTaxEditVariable, is read from
                            // the current image. Any exception while reading leaves sTaxRate
                            // empty.
                            if (oTaxEditVariable != null && oTaxEditVariable.EditParameter.TaxEditSettings.TaxVariableReference != null && oTaxEditVariable.EditParameter.TaxEditSettings.TaxVariableReference == TELRIVIA.MLV5.Common.Variable.EnumVariableReference.Global)
                            {
                                sTaxRate = GetDataFromVariableRecord(EnumPrintVariableReference.Global, oTaxEditVariable, m_oGlobalFile.Variables, oVariableData);
                            }
                            else
                            {
                                sTaxRate = GetDataFromVariableRecord(eReference, oTaxEditVariable, oVariables, oVariableData);
                            }
                        }
                        catch (Exception)
                        {
                            //存在しない事象は0を格納
                            sTaxRate = string.Empty;
                        }

                        // Only non-blank text is parsed. For example, "8" gives 8, while "abc"
                        // fails TryParse and leaves 0.
                        if(sTaxRate.Length > 0  && !string.IsNullOrWhiteSpace(sTaxRate))
                        {
                            decimal.TryParse(sTaxRate , out decTaxRate);
                        }
                        TaxEditSettings oTaxEditSettingsTemp = oPrintVariable.EditParameter.TaxEditSettings;
                        if(oTaxEditVariable != null)
                        {
                            // The rate from the variable overrides TaxRate only when a tax
                            // variable was found. Otherwise the TaxRate already in the settings is
                            // used.
                            oTaxEditSettingsTemp.TaxRate = decTaxRate; 
                        }
                        // The helper returns 0 for success, -1 when no tax rate could be
                        // determined, and 1 when the tax calculation itself failed.
                        int iRet = GetTaxStringForMLComponent(sValue02,
                                                              oTaxEditSettingsTemp,
                                                              out sValue03);
                        // A -1 result is always a hard error. Only a 1 result is subject to the
                        // IsTaxEdit setting.
                        if (iRet == -1)
                        {
                            ShowError("Err06010401");
                            return false;
                        }
                        if (iRet == 1)
                        {
                            if (m_oPrintOperationSettings.ErrorSettings.IsTaxEdit)
                            {
                                ShowError("Err06010401");
                                return false;
                            }
                            else
                            {
                                ShowError("Wrn06010401");
                                // In warning mode the element becomes empty and is marked not
                                // printable, so every later formatting step is skipped.
                                sValue03 = string.Empty;
                                bIsPrintable  = false;
                            }
                        }
                    }

                    //カンマ編集
                    bool bIsMinusSign = false;
                    string sValue04;
                    // bIsMinusSign is set only by the comma step and is used by the price-symbol
                    // step. It stays false when the comma step is skipped because the value is not
                    // printable or CommaEdit is None.
                    if ((!bIsPrintable) || oPrintVariable.EditParameter.CommaEdit == TELRIVIA.MLV5.Common.Variable.EnumCommaEdit.None)
                    {
                        sValue04 = sValue03;
                    }
                    else
                    {
                        bool bCutLeft;
                        // Half selects bCutLeft true; every other non-None comma mode passes
                        // false.
                        if (oPrintVariable.EditParameter.CommaEdit == TELRIVIA.MLV5.Common.Variable.EnumCommaEdit.Half)
                        {
                            bCutLeft = true;
                        }
                        else
                        {
                            bCutLeft = false;
                        }
                        // A comma-edit failure is governed by IsYenCommaEdit: abort with
                        // Err06010501, or warn, empty the value and mark it not printable.
                        if (!m_oMLEdit.SupplyStringComma(sValue03, bCutLeft, out sValue04, out bIsMinusSign))
                        {
                            if (m_oPrintOperationSettings.ErrorSettings.IsYenCommaEdit)
                            {
                                ShowError("Err06010501", new object[] { oPrintVariable.Name });
                                return false;
                            }
                            else
                            {
                                ShowError("Wrn06010501", new object[] { oPrintVariable.Name });
                                sValue04 = string.Empty;
                                bIsPrintable = false;
                            }
                        }
                    }

                    //記号付加
                    string sValue05;
                    if (!bIsPrintable || !oPrintVariable.EditParameter.PriceSymbolSettings.IsEnabled)
                    {
                        sValue05 = sValue04;
                    }
                    else
                    {
                        // The symbol is applied using the minus-sign flag from the comma step and
                        // the IsZeroToEmpty option. Its failure is also governed by
                        // IsYenCommaEdit, not by a separate flag.
                        if (!m_oMLEdit.SupplyStringPriceSymbol(
                                                                bIsMinusSign,
                                                                sValue04,
                                                                oPrintVariable.EditParameter.PriceSymbolSettings.PriceSymbol,
                                                                oPrintVariable.EditParameter.PriceSymbolSettings.IsZeroToEmpty,
                                                                out sValue05))
                        {
                            if (m_oPrintOperationSettings.ErrorSettings.IsYenCommaEdit)
                            {
                                ShowError("Err06010601", new object[] { oPrintVariable.Name });
                                return false;
                            }
                            else
                            {
                                ShowError("Wrn06010601", new object[] { oPrintVariable.Name });
                                sValue05 = string.Empty;
                                bIsPrintable = false;
                            }
                        }
                    }

                    //文字付加
                    string sValue06;
                    if (!bIsPrintable || !oPrintVariable.EditParameter.AddCharacterSettings.IsEnabled)
                    {
                        sValue06 = sValue05;
                    }
                    else
                    {
                        // Adds AddChar at the configured Position. A failure here is governed by
                        // IsAddChar.
                        if (!m_oMLEdit.SupplyString(sValue05, oPrintVariable.EditParameter.AddCharacterSettings.AddChar, oPrintVariable.EditParameter.AddCharacterSettings.Position, out sValue06))
                        {
                            if (m_oPrintOperationSettings.ErrorSettings.IsAddChar)
                            {
                                ShowError("Err06010701", new object[] { oPrintVariable.Name });
                                return false;
                            }
                            else
                            {
                                ShowError("Wrn06010701", new object[] { oPrintVariable.Name });
                                sValue06 = string.Empty;
                                bIsPrintable = false;
                            }
                        }
                    }

                    string sValue07;
                    // Alignment is skipped for EnumAlignment.None. A JustifyString failure is
                    // always a hard error.
                    if (!bIsPrintable || oPrintVariable.EditParameter.Alignment == EnumAlignment.None)
                    {
                        sValue07 = sValue06;
                    }
                    else
                    {
                        if (!m_oMLEdit.JustifyString(sValue06, oPrintVariable.EditParameter.Alignment, out sValue07))
                        {
                            ShowError("Err06010801", new object[] { oPrintVariable.Name });
                            return false;
                        }
                    }

                    string sValue08;
                    // Replacement applies the variable's ReplaceSettings; a failure is always a
                    // hard error.
                    if (!bIsPrintable || !oPrintVariable.EditParameter.ReplaceSettings.IsEnabled)
                    {
                        sValue08 = sValue07;
                    }
                    else
                    {
                        if (!m_oMLEdit.ReplaceString(sValue07, oPrintVariable.EditParameter.ReplaceSettings, out sValue08))
                        {
                            ShowError("Err06010901", new object[] { oPrintVariable.Name });
                            return false;
                        }
                    }

                    //ゼロ埋めをする
                    string sValue09;
                    // When ZeroFilling is set, the value is run through SpaceToZero; a failure is
                    // always a hard error.
                    if (!bIsPrintable || !oPrintVariable.EditParameter.ZeroFilling)
                    {
                        sValue09 = sValue08;
                    }
                    else
                    {
                        if (!m_oMLEdit.SpaceToZero(sValue08, out sValue09))
                        {
                            ShowError("Err06011001", new object[] { oPrintVariable.Name });
                            return false;
                        }
                    }

                    //編集後の文字列を、変数桁数分展開
                    int iLength;
                    // For binary-data variables the working width is twice the declared length.
                    // For example, Length 4 gives iLength 8.
                    if (oPrintVariable.IsBinaryData)
                    {
                        iLength = oPrintVariable.Length * 2;
                    }
                    else
                    {
                        iLength = oPrintVariable.Length;
                    }

                    // The edited value is first cut to at most iLength with LeftB, then passed to
                    // GetLengthString with the same width before being stored back into its
                    // element slot.
                    sAns = m_oMLEncoding.LeftB(sValue09, iLength);
                    sAns = m_oMLEdit.GetLengthString(sAns, iLength);

                    //編集後の値を配列変数への編集用データ格納用配列に戻します
                    sValues[i] = sAns;
                }
                //配列変数への編集処理用に分解していたものを、配列変数に戻してやる形で文字変数にセットする際の区切り文字を挿入する処理
                if (sValues.Length > 1)
                {
                    SetDataToVariableRecord(LibString.MakeSeparatorText(sValues, new string('\u0006', 1)), EnumVariableEditDataModify.Padding, false, eReference, oPrintVariable, oVariables, ref oVariableData);
                }
                else
                {
                    // Bynariデータパック処理
                    SetDataToVariableRecord(sValues[0], EnumVariableEditDataModify.TrimAndPadding, oPrintVariable.IsBinaryData, eReference, oPrintVariable, oVariables, ref oVariableData);
                }
                //編集した値を参照子に設定する
                if (!SetReferencedChildData(eReference, oPrintVariable, oVariables, ref oVariableData))
                {
                    // After writing, the edited value is pushed to referencing child variables; a
                    // failure stops the pass.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// タックス計算追加前のMLComponentに対応していた仕様を疑似的に実装します
        /// </summary>
        /// <param name="sTarget">PrintDataSettings.SourceValueに格納されているデータ想定</param>
        /// <param name="oTaxEditSettings">TaxEditSettings</param>
        /// <param name="sEditValue">タックス編集済みの値</param>
        /// <returns>処理結果 0:成功 -1:失敗（エラー） 1:失敗（ワーニング）</returns>
        /// <remarks>４条件ないと不整合が発生しても想定桁数を超えて計算のメソッドに流し込まれてしまうので、
        /// （見つけたら落ちるとかすれば良いかもしれないが）、絶対に条件を回避するのはやめましょう</remarks>
        private int GetTaxStringForMLComponent(string sTarget, TaxEditSettings oTaxEditSettings, out string sEditValue)
        {
            // sEditValue is empty on every early return, so callers never receive a partial value.
            sEditValue = string.Empty;

            decimal decTaxRate;
            // The rate source is chosen in priority order: IsFixed uses TaxRate; UserTax asks
            // m_oMLComponentPrintInfo; Variable uses TaxRate, which the caller may have
            // overwritten; any other type uses the common TaxInfos table.
            if (oTaxEditSettings.IsFixed)
            {
                decTaxRate = oTaxEditSettings.TaxRate;
            }
            else if (oTaxEditSettings.TaxSelectionType == EnumTaxSelectionType.UserTax)
            {//0:可変消費税率を使用する
                // TaxSelectionNumber is 1-based and the user-tax lookup is 0-based. For example,
                // selection 1 asks for index 0. If the lookup fails, -1 is returned.
                if (!m_oMLComponentPrintInfo.GetUserTax(oTaxEditSettings.TaxSelectionNumber - 1, out decTaxRate))
                {
                    return -1;
                }
            }
            else if (oTaxEditSettings.TaxSelectionType == EnumTaxSelectionType.Variable)
            {
                decTaxRate = oTaxEditSettings.TaxRate;
            }
            else
            {
                // The valid range is 1..Count. For example, with 3 entries, selection 0 or 4
                // returns -1, and selection 3 reads index 2.
                if (oTaxEditSettings.TaxSelectionNumber < 1 || m_oMLComponentPrintInfo.CommonSettings.TaxInfos.Count < oTaxEditSettings.TaxSelectionNumber)
                {
                    return -1;
                }
                // A disabled table entry counts as no rate and returns -1, the same as an
                // out-of-range number.
                if (!m_oMLComponentPrintInfo.CommonSettings.TaxInfos[oTaxEditSettings.TaxSelectionNumber - 1].IsEnabled)
                {
                    return -1;
                }
                decTaxRate = m_oMLComponentPrintInfo.CommonSettings.TaxInfos[oTaxEditSettings.TaxSelectionNumber - 1].TaxRate;
            }

            // Only a failure of the tax calculation itself returns 1. The caller may treat that as
            // a warning, whereas every rate-lookup failure above returns -1.
            if (!m_oMLEdit.GetTaxString(sTarget, decTaxRate, oTaxEditSettings.Type, oTaxEditSettings.RoundType, oTaxEditSettings.RoundPoint, out sEditValue))
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 指定したデータから、チェックデータを算出し、チェック対象変数に反映します。
        /// </summary>
        /// <param name="oVariableData">変数情報</param>
        /// <returns>成功:true,失敗false</returns>  
        private bool SetCrossCheckData(ref string[] oVariableData)
        {
            // Wrapper for the cross-check pass. It processes the layout image, then each loaded
            // global, head and tail image, and returns false on the first failure.
            if (!SetCrossCheckData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!SetCrossCheckData(EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oHeadFile != null)
            {
                if (!SetCrossCheckData(EnumPrintVariableReference.Head, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oTailFile != null)
            {
                if (!SetCrossCheckData(EnumPrintVariableReference.Tail, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 指定したデータから、チェックデータを算出し、変数情報に反映します
        /// </summary>
        /// <param name="eReference">変数情報取得先の印刷イメージ</param>
        /// <param name="oVariableData">変数情報</param>
        /// <returns>成功:true,失敗false</returns>  
        private bool SetCrossCheckData(EnumPrintVariableReference eReference, ref string[] oVariableData)
        {
            // Only top-level Join variables with cross checking enabled are checked.
            TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oVariables = GetVariables(eReference);
            var oPrintVariables = oVariables.Where(oItem => oItem.Type == TELRIVIA.MLV5.Common.Variable.EnumVariableType.Join &&
                                                            oItem.JoinSettings.CrossCheckSettings.IsEnabled == true &&
                                                            oItem.IsChild == false);
            foreach (TELRIVIA.MLV5.Common.Variable.Data.VariableItem oPrintVariable in oPrintVariables)
            {
                if (!m_oTargetVariableInfos.CanEdit(eReference, oPrintVariable.Number))
                {
                    continue;
                }

                // A join variable must have at least one child; with none it is reported and the
                // pass stops.
                List<Variable.Data.VariableItem> oChildVariables = oVariables.GetChildVariables(oPrintVariable.Number);
                if (oChildVariables == null || oChildVariables.Count < 1)
                {
                    ShowError("Err06050201", new object[] { oPrintVariable.Name });
                    return false;
                }

                // Any binary-data child makes the cross check an error for this join variable and
                // ends the pass.
                var oBynaryVariables = oChildVariables.Where(oItem=>oItem.IsBinaryData == true );
                if (oBynaryVariables != null && oBynaryVariables.Count() > 0)
                {
                    ShowError("Err06050202", new object[] { oPrintVariable.Name });
                    return false;
                }

                // relation check
                oPrintVariable.JoinSettings.CrossCheckSettings.IsChangedExecuted = false;
                // IsChangedExecuted has just been reset to false, so after a skipped or failed
                // check it reports no change for this record. The compare variable is looked up in
                // the same image; if it is missing, an error ends the pass.
                TELRIVIA.MLV5.Common.Variable.Data.VariableItem oCompareVariable = oVariables.GetVariable(oPrintVariable.JoinSettings.CrossCheckSettings.CompareVariable);
                if (oCompareVariable == null) 
                {
                    ShowError("Err06050203", new object[] { oPrintVariable.Name });
                    return false;
                }

                // Both the join value and the compare value are read from the current image's
                // data.
                string sValue = GetDataFromVariableRecord(eReference, oPrintVariable, oVariables, oVariableData);
                string sDestValue = GetDataFromVariableRecord(eReference, oCompareVariable, oVariables, oVariableData);

                try
                {
                    // If ExecuteCrossCheck returns false or throws, this join variable is left
                    // unchanged and the loop moves on to the next one. Neither case fails the
                    // pass.
                    if (!m_oMLCheck.ExecuteCrossCheck(sValue, sDestValue))
                    {
                        continue;
                    }
                }
                catch
                {
                    continue;
                }

                // The shared m_oStringBuilder is cleared before and after use. The new value keeps
                // LeftB(ConvertPos − 1), appends ConvertChar, then adds MidB from ConvertPos + 1.
                // For example, ConvertPos 4 keeps bytes 1–3, inserts the character, then continues
                // from byte 5.
                m_oStringBuilder.Clear();
                m_oStringBuilder.Append(m_oMLEncoding.LeftB(sValue, oPrintVariable.JoinSettings.CrossCheckSettings.ConvertPos - 1));
                m_oStringBuilder.Append(oPrintVariable.JoinSettings.CrossCheckSettings.ConvertChar);
                m_oStringBuilder.Append(m_oMLEncoding.MidB(sValue, oPrintVariable.JoinSettings.CrossCheckSettings.ConvertPos + 1));
                // The rebuilt join value is written with Padding only, without trimming.
                SetDataToVariableRecord(m_oStringBuilder.ToString(), EnumVariableEditDataModify.Padding, false, eReference, oPrintVariable, oVariables, ref oVariableData);
                m_oStringBuilder.Clear();
                // Marked as changed only after the replacement has been written. The updated join
                // value is then split back into its children by DevideJoinVariableData.
                oPrintVariable.JoinSettings.CrossCheckSettings.IsChangedExecuted = true;

                // Divide Data
                if (!DevideJoinVariableData(eReference, oPrintVariable, oVariables, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 結合変数に格納されているデータから、参照変数へデータを格納
        /// </summary>
        /// <param name="eReference">変数情報取得先の印刷イメージ</param>
        /// <param name="oJoinVariable">結合変数</param>
        /// <param name="oVariableList">CrossCheckの変数リスト格納変数</param>
        /// <param name="oVariableData">変数情報</param>
        /// <returns>成功:true,失敗 false</returns>
        private bool DevideJoinVariableData(EnumPrintVariableReference eReference, TELRIVIA.MLV5.Common.Variable.Data.VariableItem oJoinVariable, TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oVariableList, ref string[] oVariableData)
        {
            // Slices the current join value into the children in list order, starting at byte 1
            // and advancing by each child's length. For example, lengths 3, 5 and 2 read from
            // bytes 1, 4 and 9.
            string sSource = GetDataFromVariableRecord(eReference, oJoinVariable, oVariableList, oVariableData);
            List<Variable.Data.VariableItem> oChildVariables = oVariableList.GetChildVariables(oJoinVariable.Number);
            // Repeats the child check because this method reads its own child list; an empty list
            // reports Err06050201 and returns false.
            if (oChildVariables == null || oChildVariables.Count < 1)
            {
                ShowError("Err06050201", new object[] { oJoinVariable.Name });
                return false;
            }

            int iStartIndex = 1;
            foreach (Variable.Data.VariableItem oItem in oChildVariables)
            {
                // Each child receives exactly its own length of bytes and is written with
                // TrimAndPadding.
                string sSetValue = m_oMLEncoding.MidB(sSource, iStartIndex, oItem.Length);
                // set
                SetDataToVariableRecord(sSetValue, EnumVariableEditDataModify.TrimAndPadding, false, eReference, oItem, oVariableList, ref oVariableData);
                iStartIndex += oItem.Length;
            }
            return true;
        }

        /// <summary>
        /// 数値変数の値をもとに、チェックディジットを算出し、チェック対象変数に反映します。
        /// </summary>
        /// <param name="oVariableData">変数情報</param>
        /// <returns>成功:true,失敗false</returns> 
        private bool SetCDData(ref string[] oVariableData)
        {
            // Wrapper for the check-digit pass. It uses the same image order and stop-on-failure
            // rule as the other wrappers.
            if (!SetCDData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!SetCDData(EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oHeadFile != null)
            {
                if (!SetCDData(EnumPrintVariableReference.Head, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oTailFile != null)
            {
                if (!SetCDData(EnumPrintVariableReference.Tail, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 数値変数の値をもとに、チェックディジットを算出し、チェック対象変数に反映します。
        /// </summary>
        /// <param name="eReference">変数情報取得先の印刷イメージ</param>
        /// <param name="oVariableData">変数情報</param>
        /// <returns>成功:true,失敗false</returns> 
        private bool SetCDData(EnumPrintVariableReference eReference, ref string[] oVariableData)
        {
            TELRIVIA.MLV5.Common.Variable.Data.ArrayOfVariable oVariables = GetVariables(eReference);
            // Only top-level Calculate variables of type CheckDigit are processed.
            var oPrintVariables = oVariables.Where(oItem => oItem.Type == TELRIVIA.MLV5.Common.Variable.EnumVariableType.Calculate &&
                                                            oItem.CalculateSettings.CalculateType == TELRIVIA.MLV5.Common.Variable.EnumCalculateType.CheckDigit &&
                                                            oItem.IsChild == false);
            foreach (TELRIVIA.MLV5.Common.Variable.Data.VariableItem oPrintVariable in oPrintVariables)
            {
                if (!m_oTargetVariableInfos.CanEdit(eReference, oPrintVariable.Number))
                {
                    continue;
                }

                // The source text is assembled in the shared m_oStringBuilder, cleared first, by
                // appending one slice per configured item in Items order.
                m_oStringBuilder.Clear();
                foreach (TELRIVIA.MLV5.Common.Variable.Data.CheckDigitItemVariable item in oPrintVariable.CalculateSettings.CheckDigitSettings.Items)
                {
                    string sValue = string.Empty;
                    // Fixed items supply FixedData and Variable items supply the referenced
                    // variable's current value. Any other item type contributes a slice of an
                    // empty string.
                    switch (item.ItemType)
                    {
                        case EnumCheckDigitItemType.Fixed:
                            sValue = item.FixedData;
                            break;
                        case EnumCheckDigitItemType.Variable:
                            TELRIVIA.MLV5.Common.Variable.Data.VariableItem oCDVariable = oVariables.GetVariable(item.Number);
                            // A referenced variable missing from this image's list reports
                            // Err06040401 and ends the pass.
                            if (oCDVariable == null)
                            {
                                ShowError("Err06040401", new object[] { oPrintVariable.Name });
                                return false;
                            }
                            sValue = GetDataFromVariableRecord(eReference, oCDVariable, oVariables, oVariableData);
                            break;
                        default:
                            break;
                    }
                    // Each item contributes bytes StartPos..EndPos, inclusive. For example,
                    // StartPos 1 and EndPos 4 append 4 bytes.
                    m_oStringBuilder.Append(m_oMLEncoding.MidB(sValue, item.StartPos, item.EndPos - item.StartPos + 1));
                }

                string sAns;
                // Both a false return and an empty digit count as failure. IsCheckDigit decides
                // whether that aborts the pass or only warns.
                bool bRet = m_oMLEdit.CalculateCheckDigit(m_oStringBuilder.ToString(), oPrintVariable.CalculateSettings.CheckDigitSettings, out sAns);
                if (!bRet || string.IsNullOrEmpty(sAns))
                {
                    if (m_oPrintOperationSettings.ErrorSettings.IsCheckDigit)
                    {
                        ShowError("Err06040402", new object[] { oPrintVariable.Name });
                        return false;
                    }
                    else
                    {
                        ShowError("Wrn06040402", new object[] { oPrintVariable.Name });
                        // In warning mode an empty string is written, which TrimAndPadding then
                        // fits to the variable's width.
                        sAns = string.Empty;
                    }
                }

                //計算値を各印刷イメージの変数に反映します
                SetDataToVariableRecord(sAns, EnumVariableEditDataModify.TrimAndPadding, false, eReference, oPrintVariable, oVariables, ref oVariableData);
                // The computed digit is propagated to referencing child variables; a failure ends
                // the pass.
                if (!SetReferencedChildData(eReference, oPrintVariable, oVariables, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 編集後の文字列を、copy変数へ格納します
        /// </summary>
        /// <param name="oVariableData">変更する変数値</param>
        /// <returns>成功「true」、失敗「false」</returns>
        private bool SetCopyDataAfterEdit(ref string[] oVariableData)
        {
            // Wrapper for the copy-after-edit pass. It handles the layout image, then each loaded
            // global, head and tail image, and returns false as soon as one image fails.
            if (!SetCopyDataAfterEdit(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!SetCopyDataAfterEdit(EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oHeadFile != null)
            {
                if (!SetCopyDataAfterEdit(EnumPrintVariableReference.Head, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oTailFile != null)
            {
                if (!SetCopyDataAfterEdit(EnumPrintVariableReference.Tail, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
