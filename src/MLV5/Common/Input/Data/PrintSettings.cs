/*
 * A serializable pair: the print number and the sorting mark/cut type.
 */
using TELRIVIA.MLV5.Common.Print;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    [System.Serializable]
    public class PrintSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public int PrintNumber { get; set; }
        public EnumSortingMarkCutType SortingMarkCutType { get; set; }
    }
}
