using System.Text;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    public class PrinterBasicInfo
    {
        /// <summary>The name of the character encoding the printer takes, e.g. Shift_JIS.</summary>
        public string EncodingName { get; set; }

        [XmlIgnore]
        public System.Text.Encoding PrinterEncoding
        {
            get { return Encoding.GetEncoding(this.EncodingName); }
        }
    }
}
