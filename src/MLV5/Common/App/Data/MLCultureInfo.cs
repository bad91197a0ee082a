using System;
using System.IO;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// One culture the application can be used in.
    /// </summary>
    [Serializable]
    public class MLCultureInfo : MLDataBase
    {
        /// <summary>The culture name, e.g. ja-JP.</summary>
        public string Name { get; set; }

        /// <summary>
        /// トレースログに出力する
        /// </summary>
        public void OutputParam(StreamWriter stream)
        {
            stream.WriteLine("MLCultureInfo Name={0}", this.Name);
        }
    }
}
