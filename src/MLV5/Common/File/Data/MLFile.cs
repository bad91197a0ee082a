using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.File.Data
{
    public class MLFile
    {
        public static int ApplicationFileVersion { get; set; }
        public string CodePageName { get; set; }
        public TELRIVIA.MLV5.Common.Design.Data.DesignSettings DesignSettings { get; set; }
        public int FileVersion { get; set; }
        public TELRIVIA.MLV5.Common.Input.Data.InputSettings InputSettings { get; set; }
        public ArrayOfVariable Variables { get; set; }
    }
}
