using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// The sort and cut settings given for each record of a print, in place of the layout's.
    /// </summary>
    public class PrintPresetData
    {
        private List<KeyValuePair<EnumSortingMarkCutType, int>> m_oPresets;

        /// <summary>
        /// The sort and cut type and the print number of each record, from the first of the range.
        /// </summary>
        public PrintPresetData(List<KeyValuePair<EnumSortingMarkCutType, int>> oPresets)
        {
            this.m_oPresets = oPresets;
        }

        /// <summary>
        /// The settings of the record nIndex of the range; a record after the last given takes the
        /// last ones. The settings are the same for every device type.
        /// </summary>
        public void GetSortingMarkCutType(TELRIVIA.MLV5.Common.InputSetting.EnumDeviceType eDeviceType, int nIndex, out EnumSortingMarkCutType eSortingMarkCutType, out int nPrintNumber)
        {
            KeyValuePair<EnumSortingMarkCutType, int> oPreset = this.m_oPresets[Math.Min(nIndex, this.m_oPresets.Count - 1)];
            eSortingMarkCutType = oPreset.Key;
            nPrintNumber = oPreset.Value;
        }
    }
}
