using System;

namespace TELRIVIA.MLV5.Common.File
{
    public class CommonSourceAssemblySerializationBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName) { throw new NotImplementedException(); }
    }
}
