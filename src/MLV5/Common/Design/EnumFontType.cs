/*
 * Text.CreatePrintGraphicData traces its drawings only for the WindowsGDI type.
 */
namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumFontType
    {
        TELRIVIAFont,
        WindowsGDI
    }
}
