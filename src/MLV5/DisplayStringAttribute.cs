using System;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// At most one per target element.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class DisplayStringAttribute : Attribute
    {
        public string ResourceKey { get; set; }
    }
}
