using System;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// Settings shared by every component of the process (embedded in the component).
    /// </summary>
    [Serializable]
    public class CommonSettings
    {
        public CommonSettings()
        {
            this.TaxInfos = new ArrayOfTaxInfo();
        }

        public ArrayOfTaxInfo TaxInfos { get; set; }
    }
}
