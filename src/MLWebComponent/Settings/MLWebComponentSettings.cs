
namespace TELRIVIA.MLWebComponent.Settings
{
    public class MLWebComponentSettings : TELRIVIA.MLV5.Common.Component.MLComponentSettings
    {
        public string DesignDefaultWindowsFontName { get; set; }
        public object /*?*/ DesignDefaultWindowsFontSize { get; set; }
        public int GcCollectForcedThreshold { get; set; }
        public bool IsEnableFallBackFont { get; set; }
        public bool IsEnableGcCollectForced { get; set; }
        public bool IsEnableOnlyOnceGcCollect { get; set; }
    }
}
