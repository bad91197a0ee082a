/*
 * Deep-copies a collection of AI edit items and renumbers their variables under one parent
 * variable number. SetVariableNumber makes two passes over the items, and they share the list
 * oNumbers of child numbers already in use. The first pass copies each child number from the
 * item's original variable and records it. The second pass gives every item whose child is still 0
 * a child from LibNumber.GetNewNumber, so it depends on the first pass having filled oNumbers.
 */
using System;
using System.Collections.Generic;


namespace TELRIVIA.MLV5.Common.Variable.Data
{
	/// <summary>
	/// 可変値設定画面で使用するAI設定情報のコレクションクラスです。
	/// シーケンスNO順にソートされます。
	/// </summary>
	[Serializable]
	public class ArrayOfEditAIItem : MLDataCollectionBase<EditAIItem>
	{
		/// <summary>
		/// Null entries are copied as null, so the clone keeps the same count and order as this
		/// collection.
		/// </summary>
		public override object Clone()
		{
			ArrayOfEditAIItem oArray;
			oArray = new ArrayOfEditAIItem();
			foreach (EditAIItem oItem in this)
			{
				if (oItem == null)
				{
					oArray.Add(null);
					continue;
				}
				oArray.Add(oItem.Clone() as EditAIItem);
			}

			return oArray;
		}

		/// <summary>
		/// 変数番号を付与する。
		/// </summary>
		/// <param name="oVariableNumber">変数番号</param>
		/// <returns>成功：true，失敗：false</returns>
		public bool SetVariableNumber(VariableNumber oVariableNumber)
		{
			int nNumber;

			List<int> oNumbers = new List<int>();

			foreach (EditAIItem oItem in this)
			{
				// First pass: an AI setting is renumbered only when an original AI variable exists
				// to take its child number from.
				if (oItem.AISetting != null && oItem.OrgAIVariable != null)
				{
					// AI settings and fixed values never record a source number; only
					// variable-type values do.
					oItem.AISetting.OriginalVariableNumber = null;
					oItem.AISetting.Number = oVariableNumber.Clone() as VariableNumber;
					oItem.AISetting.Number.Child = oItem.OrgAIVariable.Number.Child;

					oNumbers.Add(oItem.AISetting.Number.Child);
				}

				switch (oItem.ValueType)
				{
					case EnumAIValueType.Fixed:
						if (oItem.OrgDataVariable != null)
						{
							oItem.Fix.OriginalVariableNumber = null;
							oItem.Fix.Number = oVariableNumber.Clone() as VariableNumber;
							oItem.Fix.Number.Child = oItem.OrgDataVariable.Number.Child;
							oNumbers.Add(oItem.Fix.Number.Child);
						}
						break;
					case EnumAIValueType.Variable:
						if (oItem.OrgDataVariable != null)
						{
							// When the number is unchanged, the original's own source number (none
							// for most variables) is carried over; otherwise the number being replaced is recorded as the
							// original.
							if (oItem.OrgDataVariable.Number.Equals(oItem.Variable.Number) == true)
							{
								oItem.Variable.OriginalVariableNumber = oItem.OrgDataVariable.OriginalVariableNumber == null ? null : oItem.OrgDataVariable.OriginalVariableNumber.Clone() as VariableNumber;
							}
							else
							{
								oItem.Variable.OriginalVariableNumber = oItem.Variable.Number.Clone() as VariableNumber;
							}

							oItem.Variable.Number = oVariableNumber.Clone() as VariableNumber;
							oItem.Variable.Number.Child = oItem.OrgDataVariable.Number.Child;
							oNumbers.Add(oItem.Variable.Number.Child);
						}
						break;
				}
			}

			// Second pass: items with no original to copy from still have child 0 and receive a
			// new child number here.
			foreach (EditAIItem oItem in this)
			{
				if (oItem.AISetting != null && oItem.AISetting.Number.Child == 0)
				{
					// Returning false stops at once, so items handled earlier in either pass stay
					// renumbered.
					if (LibNumber<int>.GetNewNumber(oNumbers, out nNumber, 1, int.MaxValue) == false)
					{
						return false;
					}
					oItem.AISetting.Number = oVariableNumber.Clone() as VariableNumber;
					oItem.AISetting.Number.Child = nNumber;
					// Adding the new number to oNumbers makes later calls in this pass see it as
					// taken.
					oNumbers.Add(nNumber);
				}

				switch (oItem.ValueType)
				{
					case EnumAIValueType.Fixed:
						if (oItem.Fix.Number.Child == 0)
						{
							if (LibNumber<int>.GetNewNumber(oNumbers, out nNumber, 1, int.MaxValue) == false)
							{
								return false;
							}
							oItem.Fix.OriginalVariableNumber = null;
							oItem.Fix.Number = oVariableNumber.Clone() as VariableNumber;
							oItem.Fix.Number.Child = nNumber;
							oNumbers.Add(nNumber);
						}
						break;
					case EnumAIValueType.Variable:
						if (oItem.Variable.Number.Child == 0)
						{
							if (LibNumber<int>.GetNewNumber(oNumbers, out nNumber, 1, int.MaxValue) == false)
							{
								return false;
							}
							// As in the first pass's unequal-number branch, the number being
							// replaced is kept as the original.
							oItem.Variable.OriginalVariableNumber = oItem.Variable.Number.Clone() as VariableNumber;
							oItem.Variable.Number = oVariableNumber.Clone() as VariableNumber;
							oItem.Variable.Number.Child = nNumber;
							oNumbers.Add(nNumber);
						}
						break;
				}
			}
			return true;
		}
	}
}
