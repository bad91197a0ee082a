using System.Collections.Generic;

namespace KeyBoLib.FontInfo
{
	/// <summary>
	/// The glyph IDs of a coverage table, in coverage index order.
	/// </summary>
	internal class CoverageTable
	{
		private List<ushort> mGlyphIds;
		public CoverageTable()
		{
			mGlyphIds = new List<ushort>();
		}

		public IList<ushort> GlyphIds
		{
			get { return mGlyphIds; }
		}

		public void Read(FontDataReader reader, long offset)
		{
			mGlyphIds.Clear();
			reader.BaseStream.Position = offset;
			ushort format = reader.ReadUInt16();
			ushort count = reader.ReadUInt16();	// Format1: glyph count, Format2: range count
			for (int i = 0; i < count; i++)
			{
				switch (format)
				{
					case 1:
						mGlyphIds.Add(reader.ReadUInt16());
						break;
					case 2:
						{
							// Each range is start glyph, end glyph and the coverage index of its
							// start; ranges come in coverage index order.
							ushort start = reader.ReadUInt16();
							ushort end = reader.ReadUInt16();
							reader.ReadUInt16();
							for (int glyphId = start; glyphId <= end; glyphId++)
							{
								mGlyphIds.Add((ushort)glyphId);
							}
						}
						break;
					default:
						return;
				}
			}
		}
	}
}
