/*
 * Header and tail output settings: a flag, a file name and an output timing for each of the two.
 * The file names stay null until they are set.
 */
using TELRIVIA.MLV5.Common.Print;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    [System.Serializable]
    public class HeaderTailSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public bool HasHeaderOutput { get; set; }
        public bool HasTailOutput { get; set; }
        public string HeaderFileName { get; set; }
        public EnumHeaderOutputTiming HeaderOutputTiming { get; set; }
        public string TailFileName { get; set; }
        public EnumTailOutputTiming TailOutputTiming { get; set; }
    }
}
