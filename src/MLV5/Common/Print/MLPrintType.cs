namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// What the component prints: the layout, its header or its tail (0, 1, 2).
    /// </summary>
    public enum MLPrintType
    {
        Normal = 0,
        Header = 1,
        Tail = 2
    }
}
