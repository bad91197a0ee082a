/*
 * Job kinds for BaseCommandBuilder: BackSide adds the back side command, FormoverlayLoad and
 * FormoverlaySave the overlay commands.
 */
namespace TELRIVIA.MLV5.Common.Print
{
    public enum EnumBaseCommandType
    {
        FormoverlayLoad,
        FormoverlaySave,
        Standard,
        ExpandedLoad,
        ExpandedSave,
        Expanded,
        BackSide
    }
}
