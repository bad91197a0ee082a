namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// Whether a variable's value is edited (EditParameter) before it prints; None leaves it as it is.
    /// </summary>
    public enum EnumVariableEditParameterType
    {
        None,
        Parameter,
        PopupEnable
    }
}
