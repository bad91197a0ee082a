using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.App.Data
{
    public static class FontService
    {
        public static List<Win32APIs.GDI32.FontData> GetAllGDIFonts() { throw new NotImplementedException(); }
    }
}
