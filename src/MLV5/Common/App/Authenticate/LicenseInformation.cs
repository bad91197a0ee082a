using System;

namespace TELRIVIA.MLV5.Common.App.Authenticate
{
    public class LicenseInformation
    {
        public EnumAuthenticateResult DoValidate(bool bIsDocumentMode) { throw new NotImplementedException(); }
        public EnumAuthenticateResult DoValidate(string sKey, string sApplicationName) { throw new NotImplementedException(); }
    }
}
