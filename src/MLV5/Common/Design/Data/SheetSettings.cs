/*
 * Holds a layout's sheet width, height and sensor type; DesignSettings keeps one as SheetSettings.
 */
using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class SheetSettings : MLDataBase
    {
        public TELRIVIA.MLV5.Common.Printer.EnumSensorTypes SensorType { get; set; }
        public double SheetHeight { get; set; }
        public double SheetWidth { get; set; }
    }
}
