/*
 * Reads delimited records that may span several lines from a file. ReadFields appends lines until
 * LibString.AnalyzeDelimitedText accepts the text, and it rejoins lines with the exact line-break
 * bytes that separated them in the file. ReadLine recovers those bytes by reading raw bytes after
 * each line. The StreamReader m_oStream reads from this same stream, so the reader and the raw
 * byte reads share one Position. That is why each line starts by discarding the reader's buffer
 * and why ReadLine seeks by the line's encoded byte length.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace TELRIVIA.MLV5
{
	/// <summary>
	/// Log4j形式のレコードにも対応できるストリームを表すクラスです。
	/// </summary>
	public class CustomFileStream : FileStream
	{
		#region メンバ変数

		private StreamReader m_oStream = null;
		private System.Text.Encoding m_oEncoding = null;

		#endregion
		#region プロパティ

		public char DelimiteredCharacter
		{
			get;
			set;
		}

		public char QuotedCharacter
		{
			get;
			set;
		}

		public bool HasFieldsEnclosedInQuotes
		{
			get;
			set;
		}

		public bool TrimWhiteSpace
		{
			get;
			set;
		}

		#endregion
		#region コンストラクタ

		public CustomFileStream(string sFilePath, FileMode oFileMode, FileAccess oFileAccesss, System.Text.Encoding oEncoding)
			: base(sFilePath, oFileMode, oFileAccesss)
		{
			this.m_oEncoding = oEncoding;
			// The reader wraps this stream itself, so its buffering moves this stream's Position.
			this.m_oStream = new StreamReader(this, oEncoding);
			this.Seek(0, SeekOrigin.Begin);
		}

		#endregion
		#region メソッド
		/// <summary>
		/// 1レコードを最後まで読み込みます。
		/// </summary>
		/// <returns>1レコード分のフィールドを格納した配列オブジェクト。</returns>
		/// <remarks>
		/// CSVの場合、"（ダブルクォート）"で括られたフィールドに改行が含まれる場合がありますが、
		/// LibString.AnalyzeDelimitedText()と組み合わせてフィールド数が足りなければ次のレコードに繋げて処理をして、
		/// フィールド数が足りていれば処理を終了するようなやり方をしないと改行が含まれる場合に対応できません。
		/// 
		/// Log4jの場合、毎行が先頭にログのレベル(DEBUG、INFO、WARNなど)が入っている形式ということに加え改行を含む場合を考慮すると
		/// 前の行と繋げて処理をするという方法ができず、Log4j専用の処理をしないといけないので、
		/// 新たに引数として、レコードセパレータを返すように改造しました。
		/// これで、フィールドをセパレートした行をレコード単位に戻せます。
		/// </remarks>
		public string[] ReadFields()
		{
			string[] oFields = null;

			StringBuilder sbRecord = new StringBuilder();

			if (this.m_oStream == null)
			{
				return oFields;
			}

			while (true)
			{
				// ReadLine leaves Position just past the line break, so the reader's buffered
				// characters are stale and must be dropped before the next line.
				this.m_oStream.DiscardBufferedData();   // バッファデータを破棄

				string sLine = null;
				string sRecordSeparator = null;     // レコードセパレータ
				sLine = this.ReadLine(out sRecordSeparator);
				if (sLine == null)
				{
					// At end of file, the result of the last failed parse is returned, or null
					// when no line was read.
					return oFields;
				}

				sbRecord.Append(sLine);

				if (LibString.AnalyzeDelimitedText(sbRecord.ToString(), DelimiteredCharacter, QuotedCharacter,HasFieldsEnclosedInQuotes, TrimWhiteSpace, out oFields))
				{
					break;
				}
				// The separator is appended only after a failed parse, so a field spanning lines
				// keeps its original CR or LF bytes.
				sbRecord.Append(sRecordSeparator);
			}

			return oFields;
		}

		private string ReadLine(out string sRecordSeparator)
		{
			string sRecord = string.Empty;
			sRecordSeparator = null;
			long nLinePosition = this.Position;
			sRecord = this.m_oStream.ReadLine();
			if (sRecord == null)
			{
				return sRecord;
			}
			if (this.m_oStream.EndOfStream)
			{
				return sRecord;
			}

			// The line's encoded byte count puts the seek on the first line-break byte. For
			// example, "abc" in UTF-8 is 3 bytes.
			byte[] aRecord = this.m_oEncoding.GetBytes(sRecord);
			this.Seek(nLinePosition + aRecord.Length, SeekOrigin.Begin);

			bool bFoundCr = false;
			bool bFoundLf = false;
			long nOffset = 0;
			List<byte> oRecordSeparator = new List<byte>();
			while (true)
			{
				int nByte = this.ReadByte();
				if (nByte == -1)
				{
					break;
				}

				oRecordSeparator.Add((byte)nByte);
				// For the bytes CR, LF, 'X', CR is collected and the LF after it ends the loop
				// with separator CRLF. For LF, 'X', the 'X' sets the offset to -1.
				if (nByte == 0x0A)
				{
					if (bFoundCr)
					{
						break;
					}
					if (bFoundLf)
					{
						nOffset = -1;
						break;
					}
					bFoundLf = true;
				}
				else if (nByte == 0x0D)
				{
					if (bFoundCr)
					{
						nOffset = -1;
						break;
					}
					bFoundCr = true;
				}
				else
				{
					nOffset = -1;
					break;
				}
			}

			if (nOffset < 0)
			{
				// Stepping back one byte returns the byte that is not part of the separator to the
				// next line and removes it from the collected separator.
				long nPosition = this.Position + nOffset;
				this.Seek(nPosition, SeekOrigin.Begin);
				if (oRecordSeparator.Count > 0)
				{
					oRecordSeparator.RemoveAt(oRecordSeparator.Count - 1);
				}
			}
			sRecordSeparator = this.m_oEncoding.GetString(oRecordSeparator.ToArray());
			return sRecord;
		}

		#endregion
	}
}
