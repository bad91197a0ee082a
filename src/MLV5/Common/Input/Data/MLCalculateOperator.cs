/*
 * Represents one token of a calculation expression: its text, precedence, token class, key and
 * start and end positions, each with change notification. The key is either a VariableNumber or an
 * object ID string. Clone copies strings as they are and clones VariableNumber keys. Compare
 * orders operators by token text and then by precedence.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
	/// <summary>
	/// 計算オペレータクラス
	/// </summary>
	[System.Serializable]
	public class MLCalculateOperator : MLDataBase, IComparer<object>
	{
        #region プロパティ

        private string m_sToken;
		/// <summary>
		/// トークン
		/// </summary>
		public string Token
		{
            get
            {
				return m_sToken;
            }
            set
            {
                if (value != m_sToken)
                {
					m_sToken = value;
					this.NotifyPropertyChanged("Token");
                }
            }
		}

		private EnumPrecedence m_ePrecedenceLevel;
		/// <summary>
		/// 優先順位
		/// </summary>
		public EnumPrecedence PrecedenceLevel
		{
			get
			{
				return m_ePrecedenceLevel;
			}
			set
			{
				if (value != m_ePrecedenceLevel)
				{
					m_ePrecedenceLevel = value;
					this.NotifyPropertyChanged("PrecedenceLevel");
				}
			}
		}

		private EnumTokenClass m_eTokenClass;
		/// <summary>
		/// 種類
		/// </summary>
		public EnumTokenClass TokenClass
		{
			get
			{
				return m_eTokenClass;
			}
			set
			{
				if (value != m_eTokenClass)
				{
					m_eTokenClass = value;
					this.NotifyPropertyChanged("TokenClass");
				}
			}
		}

		/// <summary>
		/// The two XmlElement attributes make the serializer write the key as a VariableNumber or
		/// an ObjectID element, depending on its runtime type. Only these two types are declared
		/// for it.
		/// </summary>
		private object m_oKey;
		/// <summary>
		/// キー
		/// </summary>
		[XmlElement(ElementName = "VariableNumber", Type = typeof(Variable.Data.VariableNumber), Namespace = "TELRIVIA.MLV5.Common.Variable.Data")]
		[XmlElement(ElementName = "ObjectID", Type = typeof(string))]
		public object Key
		{
			get
			{
				return m_oKey;
			}
			set
			{
				if (value != m_oKey)
				{
					m_oKey = value;
					this.NotifyPropertyChanged("Key");
				}
			}
		}

		private int m_nSPos;
		/// <summary>
		/// キーワード開始位置
		/// </summary>
		public int SPos
		{
			get
			{
				return m_nSPos;
			}
			set
			{
				if (value != m_nSPos)
				{
					m_nSPos = value;
					this.NotifyPropertyChanged("SPos");
				}
			}
		}

		private int m_nEPos;
		/// <summary>
		/// キーワード終了位置
		/// </summary>
		public int EPos
		{
			get
			{
				return m_nEPos;
			}
			set
			{
				if (value != m_nEPos)
				{
					m_nEPos = value;
					this.NotifyPropertyChanged("EPos");
				}
			}
		}
		#endregion

		#region IClonable メンバ

		/// <summary>
		/// 複製
		/// </summary>
		/// <returns>複製したオブジェクト</returns>
		public override object Clone()
		{
			MLCalculateOperator io_NewCalcOperator = new MLCalculateOperator();

			io_NewCalcOperator.Token = this.Token;
			io_NewCalcOperator.PrecedenceLevel = this.PrecedenceLevel;
			io_NewCalcOperator.TokenClass = this.TokenClass;
			io_NewCalcOperator.SPos = this.SPos;
			io_NewCalcOperator.EPos = this.EPos;

			// Strings are shared, VariableNumber keys are cloned, and any other key type becomes
			// null on the copy.
			if (this.Key is string)
			{
				io_NewCalcOperator.Key = this.Key;
			}
			else if(this.Key is Common.Variable.Data.VariableNumber)
			{
				io_NewCalcOperator.Key = (this.Key as Common.Variable.Data.VariableNumber).Clone() as Common.Variable.Data.VariableNumber;
			}
			else
			{
				io_NewCalcOperator.Key = null;
			}
			
			return io_NewCalcOperator;
		}
		#endregion

		#region IComparer メンバー

		/// <summary>
		/// 比較メソッド
		/// </summary>
		/// <param name="x">オブジェクト1</param>
		/// <param name="y">オブジェクト2</param>
		/// <returns>比較結果</returns>
		public int Compare(object x, object y)
		{
			//オブジェクトをキャスト
			MLCalculateOperator io_X = (MLCalculateOperator)x;
			// The casts throw InvalidCastException for non-operator arguments. A null argument or
			// a null Token throws when Token is read.
			MLCalculateOperator io_Y = (MLCalculateOperator)y;

			int i;	//比較結果格納用
			// Uses culture-sensitive string comparison and normalizes the result to -1, 0 or 1.
			// For example, two "+" tokens tie and fall through to precedence.
			i = io_X.Token.CompareTo(io_Y.Token);
			if (i > 0) return 1;
			if (i < 0) return -1;

			//優先順位比較
			if (io_X.PrecedenceLevel > io_Y.PrecedenceLevel) return 1;
			// A higher precedence enum value sorts after a lower one.
			if (io_X.PrecedenceLevel < io_Y.PrecedenceLevel) return -1;

			// Key, SPos, EPos and TokenClass do not affect ordering, so operators that differ only
			// in those fields compare equal.
			return 0;
		}
		#endregion
    }
}
