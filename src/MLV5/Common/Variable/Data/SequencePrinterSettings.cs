namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// The printer's count of a Printer sequence: it counts on by Increment from one label to the
    /// next (below 0 it counts down); a layout gives the Increment of its SequenceSettings, by
    /// which the component counts on from one record to the next.
    /// </summary>
    public class SequencePrinterSettings : MLDataBase
    {
        public int Increment { get; set; } = 1;
    }
}
