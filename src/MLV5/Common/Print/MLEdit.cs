using System;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public class MLEdit
    {
        public bool CalculateCheckDigit(string p0, CheckDigitSettings p1, out string p2) { throw new NotImplementedException(); }
        public bool CalculatePriceCd(string p0, out string p1) { throw new NotImplementedException(); }
        public string GetLengthString(string p0, int p1) { throw new NotImplementedException(); }
        public bool GetTaxString(string p0, decimal p1, object p2, object p3, object p4, out string p5) { throw new NotImplementedException(); }
        public bool JustifyString(string p0, EnumAlignment p1, out string p2) { throw new NotImplementedException(); }
        public string PackNewLine(string p0, bool p1) { throw new NotImplementedException(); }
        public bool PackString(string p0, string p1, bool p2, out string p3) { throw new NotImplementedException(); }
        public bool ReplaceString(string p0, ReplaceSettings p1, out string p2) { throw new NotImplementedException(); }
        public bool SpaceToZero(string p0, out string p1) { throw new NotImplementedException(); }
        public bool SupplyString(string p0, string p1, object p2, out string p3) { throw new NotImplementedException(); }
        public bool SupplyStringComma(string p0, bool p1, out string p2, out bool p3) { throw new NotImplementedException(); }
        public bool SupplyStringPriceSymbol(bool p0, string p1, string p2, bool p3, out string p4) { throw new NotImplementedException(); }
    }
}
