using System;
using System.IO;
using System.Reflection;

namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// The common sources are built into several assemblies: a type that another of them wrote is
    /// read as the same type of this assembly, also where it is the argument of a generic type.
    /// </summary>
    public class CommonSourceAssemblySerializationBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Assembly oOwnAssembly = typeof(CommonSourceAssemblySerializationBinder).Assembly;
            return Type.GetType(typeName + ", " + assemblyName,
                oName =>
                {
                    try
                    {
                        return Assembly.Load(oName);
                    }
                    catch (IOException)
                    {
                        return oOwnAssembly;
                    }
                },
                (oAssembly, sName, bIgnoreCase) => oOwnAssembly.GetType(sName) ?? (oAssembly != null ? oAssembly.GetType(sName) : Type.GetType(sName)));
        }
    }
}
