/*
 * Holds a layout's print details, which DesignSettings keeps: top and bottom margins, the sheet's
 * direction and two flags.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class PrintDetailSettings : MLDataBase
    {
        public bool IsDisabledClearingSheetSize { get; set; }
        public bool IsMillarRotation { get; set; }
        public double MarginBottom { get; set; }
        public double MarginTop { get; set; }
        public EnumSheetDirection SheetDirection { get; set; }
    }
}
