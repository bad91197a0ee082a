/*
 * Two format choices for a file: Binary and Xml.
 */
namespace TELRIVIA.MLV5.Common.File
{
    public enum FileFormat
    {
        Binary,
        Xml
    }
}
