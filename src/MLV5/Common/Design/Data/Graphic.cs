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

        /// <summary>The size in dots of an input graphic's image.</summary>
        [NonSerialized]
        private int m_nPrintWidth;
        [NonSerialized]
        private int m_nPrintHeight;

        /// <summary>
        /// Where the image prints in the graphic's area: centred, its top left corner this far
        /// from the area's (0 for an image of the area's size). bIsRotation gives it along the
        /// label's axes, turned with the object as the printer turns the image about its corner
        /// (Rotation90 turns the image's right to the label's top).
        /// </summary>
        public int GetGraphicDataBasePosX(bool bIsRotation)
        {
            return this.GetGraphicDataBasePos(bIsRotation).X;
        }
        public int GetGraphicDataBasePosY(bool bIsRotation)
        {
            return this.GetGraphicDataBasePos(bIsRotation).Y;
        }
        private IntPoint GetGraphicDataBasePos(bool bIsRotation)
        {
            int nWidth, nHeight;
            this.GetGraphicData(false, out nWidth, out nHeight);
            int nX = (this.SizeWidth - nWidth) / 2;
            int nY = (this.SizeHeight - nHeight) / 2;
            switch (bIsRotation ? this.Rotation : EnumRotation.Rotation0)
            {
                case EnumRotation.Rotation90: return new IntPoint(nY, -nX);
                case EnumRotation.Rotation180: return new IntPoint(-nX, -nY);
                case EnumRotation.Rotation270: return new IntPoint(-nY, nX);
                default: return new IntPoint(nX, nY);
            }
        }

        /// <summary>
        /// The image of an input graphic for the label being printed, in the form GetGraphicData
        /// gives, and its size in dots.
        /// </summary>
        public void SetPrintGraphicData(byte[] abData, int nWidth, int nHeight)
        {
            this.m_abPrintGraphicData = abData;
            this.m_nPrintWidth = nWidth;
            this.m_nPrintHeight = nHeight;
        }

        /// <summary>
        /// Forgets an input graphic's image, so that a record without one prints none.
        /// </summary>
        public void InitPrintGraphicData()
        {
            this.m_abPrintGraphicData = null;
        }

        /// <summary>
        /// The image that prints, one bit per dot (1 black), rows from the top, the leftmost dot
        /// in the highest bit; nPixelWidth and nPixelHeight are its size in dots (a fixed
        /// graphic's SizeWidth and SizeHeight).
        /// </summary>
        public override byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
        {
            bool bIsFixed = this.GraphicType == EnumGraphicType.Fixed;
            nPixelWidth = bIsFixed ? this.SizeWidth : this.m_nPrintWidth;
            nPixelHeight = bIsFixed ? this.SizeHeight : this.m_nPrintHeight;
            return bIsFixed ? this.GraphicData : this.m_abPrintGraphicData;
        }

        /// <summary>
        /// A fixed graphic's image, in the form GetGraphicData gives (base64 in the layout file).
        /// </summary>
        public byte[] GraphicData { get; set; }
        public EnumGraphicType GraphicType { get; set; }
        /// <summary>
        /// An input graphic's image is the file that the value of a variable (VariableReference1,
        /// VariableNumber1) names.
        /// </summary>
        public TELRIVIA.MLV5.Common.Variable.Data.VariableNumber VariableNumber1 { get; set; }
        public TELRIVIA.MLV5.Common.Variable.EnumVariableReference? VariableReference1 { get; set; }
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
