namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    public class ArrayOfCheckTableDataItem : MLDataCollectionBase<object>
    {
    }
}
