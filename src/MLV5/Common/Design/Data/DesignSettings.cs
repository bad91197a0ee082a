using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class DesignSettings : MLDataBase
    {
        /// <summary>
        /// The objects of the back side (bIsBackSide) or of the front side; none for a side the
        /// layout does not have.
        /// </summary>
        public IEnumerable<DesignObject> GetDesignObjects(bool bIsBackSide)
        {
            DesignObjectSettings oSettings = bIsBackSide ? this.BackSettings : this.FrontSettings;
            if (oSettings == null || oSettings.DesignObjects == null)
            {
                return new DesignObject[0];
            }
            return oSettings.DesignObjects;
        }
        public DesignObjectSettings BackSettings { get; set; }
        public ColorPrinterSettings ColorPrinterSettings { get; set; }
        public EnumDeviceType DeviceType { get; set; }
        public DesignObjectSettings FrontSettings { get; set; }
        public string GlobalInformationFile { get; set; }
        public MultipleSettings MultipleSettings { get; set; }
        /// <summary>
        /// The print ticket (Print Schema XML) that document mode prints with; none for the
        /// printer's default.
        /// </summary>
        public byte[] OutputPrintTicket { get; set; }
        public PrintDetailSettings PrintDetailSettings { get; set; }
        public bool PrinterBothSide { get; set; }
        public double PrinterDpm { get; set; }
        public string PrinterModel { get; set; }
        public SheetSettings SheetSettings { get; set; }
    }
}
