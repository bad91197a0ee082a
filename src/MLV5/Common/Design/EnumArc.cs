/*
 * Names the part of a circle that an arc covers: the full circle, one quadrant or one half.
 */
namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumArc
    {
        FullCircle,
        UpperRightQuadrant,
        LowerRightQuadrant,
        LowerLeftQuadrant,
        UpperLeftQuadrant,
        RightSemicircle,
        LowerSemicircle,
        LeftSemicircle,
        UpperSemicircle
    }
}
