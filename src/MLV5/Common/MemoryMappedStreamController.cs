using System;
using System.IO.MemoryMappedFiles;

namespace TELRIVIA.MLV5.Common
{
    public class MemoryMappedStreamController
    {
        public static bool EndOfData(MemoryMappedViewStream p0) { throw new NotImplementedException(); }
        public static string[] ReadFields(MemoryMappedViewStream p0) { throw new NotImplementedException(); }
        public static void WriteLine(ref MemoryMappedFile p0, ref MemoryMappedViewStream p1, string p2) { throw new NotImplementedException(); }
    }
}
