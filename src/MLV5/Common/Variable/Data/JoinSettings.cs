namespace TELRIVIA.MLV5.Common.Variable.Data
{
    public class JoinSettings : MLDataBase
    {
        /// <summary>
        /// Of a part of a joined variable: where its value sits in the part's width (Left, Center,
        /// Right, without the spaces around it), or Cut: the value as it is, cut to the width.
        /// </summary>
        public EnumJoinAlignment Alignment { get; set; }
        /// <summary>Read for every joined variable, so it is there even when a layout file leaves it out.</summary>
        public CrossCheckSettings CrossCheckSettings { get; set; } = new CrossCheckSettings();
    }
}
