/*
 * Five boolean switches, each false until set, carried together as one object with no logic of its
 * own.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    public class ReplaceAnyCommandParam
    {
        public bool Counter { get; set; }
        public bool MaxiMode2or3 { get; set; }
        public bool SQRCipherAuto { get; set; }
        public bool SQRCipherManual { get; set; }
        public bool TwoColor { get; set; }
    }
}
