/*
 * An empty serializable class deriving from MLDataBase, adding no members of its own.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class SplitPos : MLDataBase
    {
    }
}
