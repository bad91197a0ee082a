/*
 * Unknown comes first, so it is the value of a field that was never set.
 */
namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// デザイナ上のオブジェクト（図形）の種類
    /// </summary>
    public enum EnumShapeType
    {
        Unknown,
        Reverse,
        RedArea,
        OutCommand,
        OutRfid,
        Circle,
        Text,
        Graphic
    }
}
