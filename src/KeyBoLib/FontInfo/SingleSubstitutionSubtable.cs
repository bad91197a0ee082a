/*
 * Parses a single-substitution subtable from font data into a map from each covered glyph id to
 * its replacement glyph id. Read seeks to the subtable and reads the format and the coverage
 * offset. It then loads the coverage glyph list and returns to the body to read the fields for
 * format 1 or format 2.
 */
using System.Collections.Generic;

namespace KeyBoLib.FontInfo
{
	internal class SingleSubstitutionSubtable
	{
		private Dictionary<ushort, ushort> mSubstitutions;
		public SingleSubstitutionSubtable()
		{
			mSubstitutions = new Dictionary<ushort, ushort>();
		}

		public System.Collections.Generic.IDictionary<ushort, ushort> Substitutions
		{
			get { return mSubstitutions; }
		}

		public void Read(FontDataReader reader, long offset)
		{
			mSubstitutions.Clear();
			reader.BaseStream.Position = offset;
			ushort format = reader.ReadUInt16();	// フォーマットを繰り出し
			ushort coverageOffset = reader.ReadUInt16();	// カバレッジオフセットを繰り出し
			// The position is saved because CoverageTable.Read seeks elsewhere, while the
			// format-specific fields start right after the coverage offset.
			long saveOffset = reader.BaseStream.Position;
			CoverageTable coverage = new CoverageTable();		// カバレッジテーブルを取得
			coverage.Read(reader, offset + coverageOffset);	// カバレッジテーブルをオフセットから取得
			System.Collections.Generic.IList<ushort> glyphIds = coverage.GlyphIds;		// 全グリフＩＤを取得
			reader.BaseStream.Position = saveOffset;
			switch (format)
			{
				case 1:
					// Format1フォーマットの処理
					// 代理後の値＝元値＋deltaGlyphId
					ushort deltaGlyphId = reader.ReadUInt16();	// 差分ＩＤを取得

					for (int i = 0; i < glyphIds.Count; i++)	// 全グリフＩＤ分処理を繰り返す
					{
						// The ushort cast wraps modulo 65536, so glyph 65530 with delta 10 maps to
						// glyph 4.
						mSubstitutions[glyphIds[i]] = (ushort)(glyphIds[i] + deltaGlyphId);	// 代理後の値＝元値＋deltaGlyphId
					}
					break;
				case 2:
					{
						// Format2フォーマットの処理
						ushort glyphCount = reader.ReadUInt16();	// グリフ数を取得
						// Stops at the shorter of glyphCount and the coverage list. An unknown
						// format leaves the map empty, because it was cleared at the start.
						for (int i = 0; i < glyphCount && i < glyphIds.Count; i++)	// 全グリフＩＤ分処理を繰り返す
						{
							ushort val = reader.ReadUInt16();	// 変換後のグリフＩＤを取得
							// 代理後の値＝変換後値一覧より取得した値
							mSubstitutions[glyphIds[i]] = val;	// 代理後の値＝変換後値一覧より取得した値
						}
					}
					break;
				default:
					break;
			}
		}
	}
}
