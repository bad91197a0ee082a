using System;
using System.IO;
using System.Xml;
using TELRIVIA.MLV5.Common.App.Authenticate;

namespace TELRIVIA.MLV5.Common.Authenticate
{
    /// <summary>
    /// Reads a licence file: an XML document (root License: Application, Key, ExpirationDate,
    /// DocumentMode, Signature) signed with the maker's key.
    /// </summary>
    public static class Reader
    {
        public static EnumAuthenticateResult Read(string sFilePath, out LicenseInformation oLicenseInformation)
        {
            oLicenseInformation = null;
            if (!System.IO.File.Exists(sFilePath))
            {
                return EnumAuthenticateResult.NotExistFile;
            }

            byte[] abFile;
            try
            {
                abFile = System.IO.File.ReadAllBytes(sFilePath);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return EnumAuthenticateResult.IoError;
            }

            var oDocument = new XmlDocument();
            try
            {
                using (var oStream = new MemoryStream(abFile))
                {
                    oDocument.Load(oStream);
                }
                XmlElement oRoot = oDocument.DocumentElement;
                if (oRoot.Name != "License" || oRoot["Signature"] == null)
                {
                    return EnumAuthenticateResult.InvalidFormat;
                }
                oLicenseInformation = new LicenseInformation(
                    oRoot["Application"].InnerText,
                    oRoot["Key"].InnerText,
                    XmlConvert.ToDateTime(oRoot["ExpirationDate"].InnerText, XmlDateTimeSerializationMode.Local),
                    XmlConvert.ToBoolean(oRoot["DocumentMode"].InnerText));
            }
            catch (Exception ex) when (ex is XmlException || ex is NullReferenceException || ex is FormatException)
            {
                oLicenseInformation = null;
                return EnumAuthenticateResult.InvalidFormat;
            }

            if (!VerifySignature(oDocument))
            {
                oLicenseInformation = null;
                return EnumAuthenticateResult.Falsificated;
            }
            return EnumAuthenticateResult.Success;
        }

        /// <summary>
        /// The signature can only be checked with the maker's public key, which is not part of this
        /// build: no licence verifies, so every licence is refused.
        /// </summary>
        private static bool VerifySignature(XmlDocument oDocument)
        {
            return false;
        }
    }
}
