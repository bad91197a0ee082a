/*
 * Holds the web component's design font settings and forced-garbage-collection settings, on top of
 * the shared component settings base. The constructor gives the font an empty name, size 10 and
 * fallback on. The three collection settings keep their type defaults (false, 0, false) unless the
 * settings file sets them.
 */
namespace TELRIVIA.MLWebComponent.Settings
{
    /// <summary>
    /// Settings of the web component: MLWebComponentSettings.xml beside the component's dll.
    /// </summary>
    public class MLWebComponentSettings : TELRIVIA.MLV5.Common.Component.MLComponentSettings
    {
        public MLWebComponentSettings()
        {
            this.DesignDefaultWindowsFontName = string.Empty;
            this.DesignDefaultWindowsFontSize = 10;
            this.IsEnableFallBackFont = true;
        }

        public string DesignDefaultWindowsFontName { get; set; }
        public double DesignDefaultWindowsFontSize { get; set; }
        public bool IsEnableFallBackFont { get; set; }
        public bool IsEnableGcCollectForced { get; set; }
        public int GcCollectForcedThreshold { get; set; }
        public bool IsEnableOnlyOnceGcCollect { get; set; }
    }
}
