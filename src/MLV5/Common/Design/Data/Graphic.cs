using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class Graphic : DesignObject
    {
        /// <summary>The image that prints: a fixed graphic's GraphicData, or an input graphic's image.</summary>
        [NonSerialized]
        private byte[] m_abPrintGraphicData;

        public Graphic()
            : base(EnumObjectType.Graphic)
        {
        }

        public int GetGraphicDataBasePosX(bool p0) { throw new NotImplementedException(); }
        public int GetGraphicDataBasePosY(bool p0) { throw new NotImplementedException(); }

        /// <summary>
        /// Forgets an input graphic's image, so that a record without one prints none.
        /// </summary>
        public void InitPrintGraphicData()
        {
            this.m_abPrintGraphicData = null;
        }

        /// <summary>
        /// The image that prints, one bit per dot (1 black), rows of SizeWidth dots from the top,
        /// the leftmost dot in the highest bit; nPixelWidth and nPixelHeight are its size in dots.
        /// </summary>
        public override byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
        {
            nPixelWidth = this.SizeWidth;
            nPixelHeight = this.SizeHeight;
            return this.GraphicType == EnumGraphicType.Fixed ? this.GraphicData : this.m_abPrintGraphicData;
        }

        /// <summary>
        /// A fixed graphic's image, in the form GetGraphicData gives (base64 in the layout file).
        /// </summary>
        public byte[] GraphicData { get; set; }
        public EnumGraphicType GraphicType { get; set; }
        [XmlIgnore]
        public bool HasPrintGraphic
        {
            get { return (this.GraphicType == EnumGraphicType.Fixed ? this.GraphicData : this.m_abPrintGraphicData) != null; }
        }
        public bool IsFinenessRatio { get; set; }
        public EnumPrintMethod PrintMethod { get; set; }
        /// <summary>The size in dots.</summary>
        public int SizeHeight { get; set; }
        public int SizeWidth { get; set; }
    }
}
