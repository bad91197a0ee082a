/*
 * Figure data whose constructor marks its input object type as Circle.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
	/// <summary>
	/// 円クラス
	/// </summary>
	[Serializable]
	public class Circle : FigureBase
	{
		#region コンストラクタ
		/// <summary>
		/// 既定のコンストラクタです。
		/// </summary>
		public Circle() 
		{
			base.m_eInputObjectType = InputSetting.EnumInputObjectType.Circle;
		}
		#endregion
	}
}
