namespace TELRIVIA.MLV5.Common.Variable.Data
{
    public class JoinSettings : MLDataBase
    {
        public CrossCheckSettings CrossCheckSettings { get; set; }
    }
}
