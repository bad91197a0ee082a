using System;
using System.Globalization;
using System.Threading;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// Switches the calling thread to the library's culture for the length of one call and back.
    /// </summary>
    public class CultureController
    {
        private CultureInfo m_oSavedCulture;

        public CultureController()
        {
            this.m_oSavedCulture = null;
        }

        /// <summary>
        /// Returns true when the culture was changed, so the caller knows to restore it.
        /// </summary>
        public bool ChangeCurrentThreadCultureToMLCulture()
        {
            CultureInfo oCurrent = Thread.CurrentThread.CurrentCulture;
            if (oCurrent.Name == LibCulture.GetMLDefaultCultureName())
            {
                return false;
            }
            this.m_oSavedCulture = oCurrent;
            Thread.CurrentThread.CurrentCulture = LibCulture.GetMLDefaultCulture();
            return true;
        }

        public void RestoreCurrentThreadCulture()
        {
            if (this.m_oSavedCulture != null)
            {
                Thread.CurrentThread.CurrentCulture = this.m_oSavedCulture;
                this.m_oSavedCulture = null;
            }
        }
    }
}
