using System;
using System.Globalization;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// The culture that the library formats and parses in, whatever the machine's culture is.
    /// </summary>
    public static class LibCulture
    {
        private const string ML_DEFAULT_CULTURE_NAME = "ja-JP";

        public static CultureInfo GetMLDefaultCulture()
        {
            return new CultureInfo(GetMLDefaultCultureName());
        }

        public static string GetMLDefaultCultureName()
        {
            return ML_DEFAULT_CULTURE_NAME;
        }
    }
}
