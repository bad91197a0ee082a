/*
 * Holds the settings for a price check (a variable number, start and end positions, an error
 * character and a tax flag) and raises NotifyPropertyChanged when one of them changes. Every
 * setter compares first, so assigning the current value raises nothing. Clone copies the plain
 * values and gives the copy its own VariableNumber.
 */
using System;
using System.ComponentModel;       // INotifyPropertyChanged等

using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
	/// <summary>
	/// 価格チェック手順・コードクラスです。
	/// </summary>
	[Serializable]
	public class PriceCheckCodeSettings : MLDataBase
	{
		#region メンバ変数

		/// <summary>変数番号</summary>
		private VariableNumber m_oVariableNumber = new VariableNumber();
		/// <summary>開始位置</summary>
		private int m_nStartPos = 1;
		/// <summary>終了位置</summary>
		private int m_nEndPos = 1;
		/// <summary>エラー文字</summary>
		private string m_sErrorChar = string.Empty;
		/// <summary>課税税抜きか</summary>
		private bool m_bIsAfterEditTax = false;
		#endregion

		#region プロパティ
		/// <summary>変数番号</summary>
		public VariableNumber VariableNumber
		{
			get
			{
				return m_oVariableNumber;
			}
			set
			{
				if (value != m_oVariableNumber)
				{
					m_oVariableNumber = value;
					this.NotifyPropertyChanged("VariableNumber");
				}
			}
		}

		/// <summary>/// 開始位置</summary>
		public int StartPos
		{
			get
			{
				return m_nStartPos;
			}
			set
			{
				if (value != m_nStartPos)
				{
					m_nStartPos = value;
					this.NotifyPropertyChanged("StartPos");
				}
			}
		}

		/// <summary>/// 終了位置</summary>
		public int EndPos
		{
			get
			{
				return m_nEndPos;
			}
			set
			{
				if (value != m_nEndPos)
				{
					m_nEndPos = value;
					this.NotifyPropertyChanged("EndPos");
				}
			}
		}

		/// <summary>/// エラー文字</summary>
		public string ErrorChar
		{
			get
			{
				return m_sErrorChar;
			}
			set
			{
				// String inequality in C# compares by value, so the same text raises no
				// notification.
				if (value != m_sErrorChar)
				{
					m_sErrorChar = value;
					this.NotifyPropertyChanged("ErrorChar");
				}
			}
		}

		/// <summary>/// 課税税抜きか</summary>
		public bool IsAfterEditTax
		{
			get { return m_bIsAfterEditTax; }
			set
			{
				if (m_bIsAfterEditTax != value)
				{
					m_bIsAfterEditTax = value;

					this.NotifyPropertyChanged("IsAfterEditTax");
				}
			}
		}
		#endregion

		#region メソッド
		public override object Clone()
		{
			// The initializer goes through the setters, so the new object raises notifications for
			// any value that differs from the field defaults.
			PriceCheckCodeSettings oSettings = new PriceCheckCodeSettings
			{
				EndPos = this.EndPos,
				ErrorChar = this.ErrorChar,
				IsAfterEditTax = this.IsAfterEditTax,
				StartPos = this.StartPos,
			};

			if (this.VariableNumber != null)
			{
				// The variable number is cloned so that the copy and the source do not share one
				// instance.
				oSettings.VariableNumber = this.VariableNumber.Clone() as VariableNumber;
			}
			else
			{
				// Null is assigned explicitly because the field starts as a new VariableNumber,
				// which would otherwise stay in the copy.
				oSettings.VariableNumber = null;
			}

			return oSettings;
		}
		#endregion
	}
}
