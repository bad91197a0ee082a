namespace TELRIVIA.MLV5.Common.Input.Data
{
    public class InputSettings : MLDataBase
    {
        public ArrayOfInputObject InputObjects { get; set; }
        public PrintOperationSettings PrintOperationSettings { get; set; }
    }
}
