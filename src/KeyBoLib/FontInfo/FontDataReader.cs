using System;
using System.IO;

namespace KeyBoLib.FontInfo
{
    internal class FontDataReader
    {
        public ushort ReadUInt16() { throw new NotImplementedException(); }
        public Stream BaseStream { get; set; }
    }
}
