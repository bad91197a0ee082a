using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// The print history of one record: the data of its objects as they were printed, and when.
    /// </summary>
    public class PrintHistoryRecord
    {
        public PrintHistoryRecord()
        {
            this.DesignData = new List<PrintHistoryDesignData>();
        }

        public DateTime BaseDateTime { get; set; }
        public List<PrintHistoryDesignData> DesignData { get; set; }
        public DateTime PrintDateTime { get; set; }
    }
}
