/*
 * Wraps a single read-write string value with no logic of its own.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    public class PrintHistoryDesignData
    {
        public string Value
        {
            get;
            set;
        }
    }
}
