namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// Whether a variable's value goes through its EditParameter (VariableItem.EditParameterType).
    /// </summary>
    public enum EnumVariableEditParameterType
    {
        /// <summary>
        /// no edit: the default, for variables that carry no EditParameter
        /// </summary>
        None,
        Parameter,
        PopupEnable
    }
}
