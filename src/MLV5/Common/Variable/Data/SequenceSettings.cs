namespace TELRIVIA.MLV5.Common.Variable.Data
{
    public class SequenceSettings : MLDataBase
    {
        public object /*?*/ SequencePrinterSettings { get; set; }
        public EnumSequenceType SequenceType { get; set; }
    }
}
