using System.IO;

namespace KeyBoLib.FontInfo
{
	/// <summary>
	/// Reads font table data, which is stored big-endian.
	/// </summary>
	internal class FontDataReader : BinaryReader
	{
		public FontDataReader(Stream stream)
			: base(stream)
		{
		}

		public override ushort ReadUInt16()
		{
			byte[] data = ReadBytes(2);
			if (data.Length < 2)
			{
				throw new EndOfStreamException();
			}
			return (ushort)((data[0] << 8) | data[1]);
		}
	}
}
