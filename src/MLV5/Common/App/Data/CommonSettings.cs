
namespace TELRIVIA.MLV5.Common.App.Data
{
    public class CommonSettings
    {
        public ArrayOfTaxInfo TaxInfos { get; set; }
    }
}
