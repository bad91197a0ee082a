using System.Collections.Generic;

namespace TELRIVIA.MLV5.Functions
{
    /// <summary>
    /// A function of the calculation: true with its result when the arguments are valid.
    /// </summary>
    public interface IMLFunction
    {
        bool Run(List<string> oArguments, out string sOutData);
    }
}
