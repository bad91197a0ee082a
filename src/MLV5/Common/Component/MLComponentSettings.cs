namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// Settings of a component, read from its settings file (XML) beside the component.
    /// </summary>
    public class MLComponentSettings
    {
        public MLComponentSettings()
        {
            this.LogFolder = string.Empty;
            this.WindowsFontTraceLogFolder = string.Empty;
            this.AlternativeFont = string.Empty;
        }

        /// <summary>Writes a log line for each call into LogFolder.</summary>
        public bool IsLog { get; set; }
        public string LogFolder { get; set; }
        /// <summary>A layout newer than the application is an error instead of being read.</summary>
        public bool IsFileForwardCompatibleError { get; set; }
        /// <summary>More labels than the sheet holds is an error.</summary>
        public bool IsSheetCountError { get; set; }
        /// <summary>The font printed in place of a Windows font that is not installed.</summary>
        public string AlternativeFont { get; set; }
        /// <summary>Sends graphics converted to the printer's graphic command.</summary>
        public bool IsGraphicCommandConvert { get; set; }
        public bool IsWindowsFontTraceLog { get; set; }
        public string WindowsFontTraceLogFolder { get; set; }
        /// <summary>How many drawings of a Windows font are traced; 0 turns the trace off.</summary>
        public int WindowsFontDrawingNumberOfTimes { get; set; }
    }
}
