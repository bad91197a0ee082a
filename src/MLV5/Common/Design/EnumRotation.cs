/*
 * Quarter turns; GetGraphicDataBasePos and AddShape map each one to an offset.
 */
namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumRotation
    {
        Rotation0,
        Rotation90,
        Rotation180,
        Rotation270
    }
}
