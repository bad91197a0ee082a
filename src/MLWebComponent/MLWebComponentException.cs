/*
 * A COM-visible exception that carries a component error code inside its HRESULT and also answers
 * a host's IObjectSafety queries. The constructor adds a fixed offset to the code and Number
 * subtracts it again, while the safety methods only record which of two option bits the host has
 * switched on.
 */
using System;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLWebComponent
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("DBB2AF70-5639-41a3-A210-7D435E345200")]
    [ProgId("MLWebComponent.MLWebComponentException")]
    [Serializable()]
    public class MLWebComponentException : Exception, IMLWebComponentException, _Exception, IObjectSafety
    {
        const Int32 INTERFACESAFE_FOR_UNTRUSTED_CALLER=0x00000001;
        const Int32 INTERFACESAFE_FOR_UNTRUSTED_DATA=0x00000002;

        const Int32 S_OK=0;
        const UInt32 E_FAIL=0x80004005;

        // The options the host has enabled through SetInterfaceSafetyOptions; none until it asks.
        private Int32 m_nEnabledOptions=0;

        public MLWebComponentException(Int32 nHResult, String sMessage)
            : base(sMessage)
        {
            // The offset added here equals the two constants Number subtracts (-2147221504 + 512),
            // so a code of 5 becomes -2147220987 and Number returns 5.
            base.HResult = -2147220992 + nHResult;
        }

        public Int32 Number
        {
            get { return base.HResult - -2147221504 - 512; }
        }

        public UInt32 GetInterfaceSafetyOptions(ref System.Guid riid,
            ref Int32 pdwSupportedOptions, ref Int32 pdwEnabledOptions)
        {
            pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER |
                INTERFACESAFE_FOR_UNTRUSTED_DATA;
            pdwEnabledOptions = m_nEnabledOptions;

            return S_OK;
        }

        public UInt32 SetInterfaceSafetyOptions(ref System.Guid riid,
            Int32 dwOptionSetMask, Int32 dwEnabledOptions)
        {
            if ((dwOptionSetMask & ~(INTERFACESAFE_FOR_UNTRUSTED_CALLER |
                INTERFACESAFE_FOR_UNTRUSTED_DATA)) != 0)
            {
                return E_FAIL;
            }
            // Only masked bits change: from 1, mask 2 with enabled 2 gives 3, then mask 1 with
            // enabled 0 gives 2.
            m_nEnabledOptions = (m_nEnabledOptions & ~dwOptionSetMask) | (dwEnabledOptions & dwOptionSetMask);
            return S_OK;
        }
    }
}
