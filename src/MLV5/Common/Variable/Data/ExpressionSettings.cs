/*
 * The expression text of an Expression kind of Calculate variable.
 */
namespace TELRIVIA.MLV5.Common.Variable.Data
{
    [System.Serializable]
    public class ExpressionSettings : TELRIVIA.MLV5.Common.MLDataBase
    {
        public string Expression { get; set; }
    }
}
