namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Writes and reads one object to and from a stream.
    /// </summary>
    public interface IStreamIO
    {
        void Serialize(object objects);
        object Deserialize();
    }
}
