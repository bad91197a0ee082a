namespace TELRIVIA.MLV5.Common.Variable.Data
{
    public class JoinSettings : MLDataBase
    {
        /// <summary>Read for every joined variable, so it is there even when a layout file leaves it out.</summary>
        public CrossCheckSettings CrossCheckSettings { get; set; } = new CrossCheckSettings();
    }
}
