using System;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    /// <summary>
    /// The values of one check table row, one per column.
    /// </summary>
    [Serializable]
    public class ArrayOfCheckTableDataItem : MLDataCollectionBase<string>
    {
    }
}
