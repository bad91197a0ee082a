using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public class MLComponentPrintInfo
    {
        public MLComponentPrintInfo(int p0, int p1, string p2, string p3, string p4, double p5, double p6, int p7, bool p8, bool p9, bool p10, int p11, string p12, int p13, string p14, int p15, CommonSettings p16, string p17, object p18, bool p19, bool p20, ArrayOfMLFileInfo p21, ArrayOfMLFileInfo p22, ArrayOfMLFileInfo p23) { throw new NotImplementedException(); }
        public bool GetUserTax(int p0, out decimal p1) { throw new NotImplementedException(); }
        public List<PrintCommandInfo> CommandInfos { get; set; }
        public CommonSettings CommonSettings { get; set; }
        public MLComponentFormoverlayTypes FormoverlayType { get; set; }
        public bool HeaderTailSetting { get; set; }
        public string PortType { get; set; }
        public MLPrintType PrintType { get; set; }
        public bool SortMark { get; set; }
    }
}
