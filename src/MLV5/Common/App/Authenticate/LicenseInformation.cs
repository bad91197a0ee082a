using System;

namespace TELRIVIA.MLV5.Common.App.Authenticate
{
    /// <summary>
    /// What a verified licence grants: one application, for one key, until a date; document mode
    /// (printing through a Windows driver) only when it says so.
    /// </summary>
    public class LicenseInformation
    {
        private string m_sApplicationName;
        private string m_sKey;
        private DateTime m_dtExpirationDate;
        private bool m_bIsDocumentMode;

        internal LicenseInformation(string sApplicationName, string sKey, DateTime dtExpirationDate, bool bIsDocumentMode)
        {
            this.m_sApplicationName = sApplicationName;
            this.m_sKey = sKey;
            this.m_dtExpirationDate = dtExpirationDate;
            this.m_bIsDocumentMode = bIsDocumentMode;
        }

        /// <summary>
        /// Checked at each OpenPort.
        /// </summary>
        public EnumAuthenticateResult DoValidate(bool bIsDocumentMode)
        {
            if (DateTime.Now > this.m_dtExpirationDate)
            {
                return EnumAuthenticateResult.Expired;
            }
            if (bIsDocumentMode && !this.m_bIsDocumentMode)
            {
                return EnumAuthenticateResult.NotAllowColorLayout;
            }
            return EnumAuthenticateResult.Success;
        }

        /// <summary>
        /// Checked when the licence is activated.
        /// </summary>
        public EnumAuthenticateResult DoValidate(string sKey, string sApplicationName)
        {
            if (sApplicationName != this.m_sApplicationName)
            {
                return EnumAuthenticateResult.MismatchedApplication;
            }
            if (sKey != this.m_sKey)
            {
                return EnumAuthenticateResult.MismatchedKey;
            }
            return this.DoValidate(false);
        }
    }
}
