using System;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public class PrintFieldInfos
    {
        public System.Collections.Generic.Dictionary<string, int> Fields { get { throw new NotImplementedException(); } }
        public static PrintFieldInfos Create(ArrayOfInputObject p0) { throw new NotImplementedException(); }
    }
}
