/*
 * A serializable MLDataCollectionBase of untyped objects; it adds no members.
 */
using System;

namespace TELRIVIA.MLV5.Common.Sort.Data
{
    [Serializable]
    public class ArrayOfAssignmentItem : MLDataCollectionBase<object>
    {
    }
}
