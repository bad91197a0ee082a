using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// The settings of one kind of 2D code; the layout file names the kind with xsi:type.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
    [XmlInclude(typeof(QRModelOneSettings)), XmlInclude(typeof(QRModelTwoSettings)), XmlInclude(typeof(MicroQRSettings)), XmlInclude(typeof(GS1QRSettings))]
    [XmlInclude(typeof(SecurityQRSettings)), XmlInclude(typeof(PDF417Settings)), XmlInclude(typeof(MicroPDFSettings)), XmlInclude(typeof(MAXICodeSettings))]
    [XmlInclude(typeof(DataMatrixECC200Settings)), XmlInclude(typeof(GS1DataMatrixSettings))]
    public abstract class TwoDimensionCodeSettingsBase : MLDataBase
    {
    }
}
