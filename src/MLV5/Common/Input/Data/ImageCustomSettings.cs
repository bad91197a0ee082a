/*
 * A serializable settings class with no members of its own.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    [Serializable]
    public class ImageCustomSettings : MLDataBase
    {
    }
}
