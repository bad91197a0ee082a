using System;

namespace KeyBoLib.FontInfo
{
    internal class CoverageTable
    {
        public void Read(FontDataReader p0, long p1) { throw new NotImplementedException(); }
        public System.Collections.Generic.IList<ushort> GlyphIds { get; set; }
    }
}
