using System;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// A date and time variable: the print's base time (or its system time) some days in the past
    /// or future (a fixed number, or the value of a variable), written in Format (a .NET date and
    /// time format, e.g. "yyyy/MM/dd").
    /// </summary>
    [Serializable]
    public class DateTimeSettings : MLDataBase
    {
        public string Format { get; set; }
        public bool IsSystemDateTime { get; set; }
        public EnumPastOrFuture PastOrFuture { get; set; }
        /// <summary>The days of a Fixed PassTimeType.</summary>
        public int PassTime { get; set; }
        public EnumPassTimeType PassTimeType { get; set; }
        public VariableNumber PassTimeVariableNumber { get; set; }
    }
}
