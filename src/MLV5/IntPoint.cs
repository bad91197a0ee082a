using System;

namespace TELRIVIA.MLV5
{
	/// <summary>座標を表します。</summary>
	/// <remarks>座標はすべて整数値とします。</remarks>
	public struct IntPoint
	{
		/// <summary>
		/// The double constructor rounds halves to even, as Math.Round does by default: 2.5 gives
		/// 2, 3.5 gives 4.
		/// </summary>
		public IntPoint( int x, int y ) : this()
		{
			X = x;
			Y = y;
		}

		/// <summary>小数の座標は最も近い整数に丸めます。</summary>
		public IntPoint( double x, double y ) : this( (int)Math.Round( x ), (int)Math.Round( y ) )
		{
		}

		public int X { get; set; }
		public int Y { get; set; }
	}
}
