using System;

namespace TELRIVIA.MLV5.Common.Print
{
    public class PrintPresetData
    {
        public void GetSortingMarkCutType(TELRIVIA.MLV5.Common.InputSetting.EnumDeviceType p0, int p1, out EnumSortingMarkCutType p2, out int p3) { throw new NotImplementedException(); }
    }
}
