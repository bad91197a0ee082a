using System;
using System.Diagnostics;

namespace TELRIVIA.MLWebComponent
{
    /// <summary>
    /// Writes to the Windows event log; where it cannot (no rights, no event log) nothing happens.
    /// </summary>
    public static class EventLog
    {
        private const string SOURCE = "MLWebComponent";

        public static void TryWriteEntry(Exception oException, EventLogEntryType eType)
        {
            try
            {
                System.Diagnostics.EventLog.WriteEntry(SOURCE, oException.ToString(), eType);
            }
            catch
            {
            }
        }
    }
}
