/*
 * Groups the error, header/tail, other and print settings; each is null until it is set.
 */
namespace TELRIVIA.MLV5.Common.Input.Data
{
    public class PrintOperationSettings : MLDataBase
    {
        public ErrorSettings ErrorSettings { get; set; }
        public HeaderTailSettings HeaderTailSettings { get; set; }
        public OtherSettings OtherSettings { get; set; }
        public PrintSettings PrintSettings { get; set; }
    }
}
