namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>
    /// None is 0, the default of an unset field.
    /// </summary>
    public enum EnumCommaEdit
    {
        None,
        Half
    }
}
