using System;
using TELRIVIA.MLV5.Common.App.Authenticate;

namespace TELRIVIA.MLV5.Common.Authenticate
{
    public static class Reader
    {
        public static EnumAuthenticateResult Read(string sFilePath, out LicenseInformation oLicenseInformation) { throw new NotImplementedException(); }
    }
}
