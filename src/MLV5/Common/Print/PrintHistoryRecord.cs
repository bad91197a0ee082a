using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Print
{
    public class PrintHistoryRecord
    {
        public DateTime BaseDateTime { get; set; }
        public List<PrintHistoryDesignData> DesignData { get; set; }
        public DateTime PrintDateTime { get; set; }
    }
}
