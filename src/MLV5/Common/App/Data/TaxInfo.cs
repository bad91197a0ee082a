using System;
using System.IO;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// One tax rate of the common settings' tax table.
    /// </summary>
    [Serializable]
    public class TaxInfo : MLDataBase
    {
        public bool IsEnabled { get; set; }
        /// <summary>The rate in percent.</summary>
        public decimal TaxRate { get; set; }

        /// <summary>
        /// トレースログに出力する
        /// </summary>
        public void OutputParam(StreamWriter stream)
        {
            stream.WriteLine("TaxInfo IsEnabled={0} TaxRate={1}", this.IsEnabled, this.TaxRate);
        }
    }
}
