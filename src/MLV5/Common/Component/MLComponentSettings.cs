
namespace TELRIVIA.MLV5.Common.Component
{
    public class MLComponentSettings
    {
        public object /*?*/ AlternativeFont { get; set; }
        public bool IsFileForwardCompatibleError { get; set; }
        public bool IsGraphicCommandConvert { get; set; }
        public bool IsLog { get; set; }
        public bool IsSheetCountError { get; set; }
        public bool IsWindowsFontTraceLog { get; set; }
        public string LogFolder { get; set; }
        public int WindowsFontDrawingNumberOfTimes { get; set; }
        public string WindowsFontTraceLogFolder { get; set; }
    }
}
