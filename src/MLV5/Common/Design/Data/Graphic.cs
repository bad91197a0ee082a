using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class Graphic : DesignObject
    {
        public Graphic()
            : base(EnumObjectType.Graphic)
        {
        }

        public int GetGraphicDataBasePosX(bool p0) { throw new NotImplementedException(); }
        public int GetGraphicDataBasePosY(bool p0) { throw new NotImplementedException(); }
        public void InitPrintGraphicData() { throw new NotImplementedException(); }
        public EnumGraphicType GraphicType { get; set; }
        public bool HasPrintGraphic { get; set; }
        public bool IsFinenessRatio { get; set; }
        public EnumPrintMethod PrintMethod { get; set; }
        public object /*?*/ SizeHeight { get; set; }
        public object /*?*/ SizeWidth { get; set; }
    }
}
