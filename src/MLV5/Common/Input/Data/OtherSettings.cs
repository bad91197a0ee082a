/*
 * Two serializable flags: bad bitmap detection and form overlay.
 */
namespace TELRIVIA.MLV5.Common.Input.Data
{
    [System.Serializable]
    public class OtherSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public bool IsDetectBadBitmap { get; set; }
        public bool IsFormOverlay { get; set; }
    }
}
