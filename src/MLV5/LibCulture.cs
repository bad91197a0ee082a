using System;

namespace TELRIVIA.MLV5
{
    public static class LibCulture
    {
        public static System.Globalization.CultureInfo GetMLDefaultCulture() { throw new NotImplementedException(); }
        public static string GetMLDefaultCultureName() { throw new NotImplementedException(); }
    }
}
