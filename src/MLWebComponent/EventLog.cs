using System;

namespace TELRIVIA.MLWebComponent
{
    public static class EventLog
    {
        public static void TryWriteEntry(Exception p0, System.Diagnostics.EventLogEntryType p1) { throw new NotImplementedException(); }
    }
}
