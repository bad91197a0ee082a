namespace TELRIVIA.MLV5.Common.Print
{
    public enum MLComponentFormoverlayTypes
    {
        Load,
        Save
    }
}
