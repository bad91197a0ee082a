namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// The kind of a design object, one for each object class that DesignObjectSettings lists.
    /// </summary>
    public enum EnumObjectType
    {
        Circle,
        Text,
        Command,
        Rfid,
        RedArea,
        Reverse,
        Triangle,
        Table,
        Rectangle,
        AutoShape,
        Barcode,
        TwoDimensionCode,
        CompositeSymbol,
        Graphic,
        Line
    }
}
