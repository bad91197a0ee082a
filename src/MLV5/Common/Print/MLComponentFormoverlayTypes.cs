namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// The component's form overlay option (0 to 3, as ComponentController passes it).
    /// </summary>
    public enum MLComponentFormoverlayTypes
    {
        None = 0,
        Save = 1,
        Load = 2,
        Auto = 3
    }
}
