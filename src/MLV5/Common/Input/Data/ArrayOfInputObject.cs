/*
 * A serializable collection of input screen objects, built on MLDataCollectionBase.
 */
namespace TELRIVIA.MLV5.Common.Input.Data
{
    [System.Serializable]
    public class ArrayOfInputObject : MLDataCollectionBase<InputObjectBase>
    {
    }
}
