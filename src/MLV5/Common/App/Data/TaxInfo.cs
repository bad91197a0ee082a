using System;
using System.IO;

namespace TELRIVIA.MLV5.Common.App.Data
{
    [Serializable]
    public class TaxInfo : MLDataBase
    {
        public void OutputParam(StreamWriter p0) { throw new NotImplementedException(); }
        public bool IsEnabled { get; set; }
        public decimal TaxRate { get; set; }
    }
}
