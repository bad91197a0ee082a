/*
 * Holds one string, the initial value, which is null until set.
 */
namespace TELRIVIA.MLV5.Common.Input.Data
{
    public class InitialValueSettings : MLDataBase
    {
        public string InitialValue { get; set; }
    }
}
