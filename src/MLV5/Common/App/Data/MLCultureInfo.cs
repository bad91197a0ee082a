using System;
using System.IO;

namespace TELRIVIA.MLV5.Common.App.Data
{
    [Serializable]
    public class MLCultureInfo : MLDataBase
    {
        public void OutputParam(StreamWriter p0) { throw new NotImplementedException(); }
    }
}
