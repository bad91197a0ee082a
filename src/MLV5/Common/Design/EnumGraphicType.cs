namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Fixed: the graphic's image is part of the layout. Input: the print data names the image.
    /// </summary>
    public enum EnumGraphicType
    {
        Fixed,
        Input
    }
}
