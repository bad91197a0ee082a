namespace TELRIVIA.MLV5
{
	/// <summary>移動ベクトルを表します。</summary>
	/// <remarks>成分はすべて整数値とします。</remarks>
	public struct IntVector
	{
		/// <summary>
		/// Has no constructor, so a new vector is (0, 0).
		/// </summary>
		public int X { get; set; }
		public int Y { get; set; }
	}
}
