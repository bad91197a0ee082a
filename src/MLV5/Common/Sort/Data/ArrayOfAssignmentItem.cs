namespace TELRIVIA.MLV5.Common.Sort.Data
{
    public class ArrayOfAssignmentItem : MLDataCollectionBase<object>
    {
    }
}
