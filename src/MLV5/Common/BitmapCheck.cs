using System;

namespace TELRIVIA.MLV5.Common
{
    public static class BitmapCheck
    {
        public static bool IsValidateBitmapBlack() { throw new NotImplementedException(); }
    }
}
