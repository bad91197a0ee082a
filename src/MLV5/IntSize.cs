namespace TELRIVIA.MLV5
{
	/// <summary>サイズを表します。</summary>
	/// <remarks>幅と高さはすべて整数値とします。</remarks>
	public struct IntSize
	{
		/// <summary>
		/// Nothing here stops a negative width or height.
		/// </summary>
		public IntSize( int width, int height ) : this()
		{
			Width = width;
			Height = height;
		}

		public int Width { get; set; }
		public int Height { get; set; }
	}
}
