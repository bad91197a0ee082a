using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.File.Data
{
    /// <summary>
    /// A layout file (.mllayx): the XML form of this class, read with XmlSerializer.
    /// </summary>
    public class MLFile
    {
        /// <summary>
        /// The newest layout file version this library reads; a layout with a higher FileVersion
        /// comes from a newer application.
        /// </summary>
        public static int ApplicationFileVersion
        {
            get { return 1; }
        }

        public string CodePageName { get; set; }
        public TELRIVIA.MLV5.Common.Design.Data.DesignSettings DesignSettings { get; set; }
        public int FileVersion { get; set; }
        public TELRIVIA.MLV5.Common.Input.Data.InputSettings InputSettings { get; set; }
        public ArrayOfVariable Variables { get; set; } = new ArrayOfVariable();
    }
}
