using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// The settings of one kind of 2D code; the layout file names the kind with xsi:type (the
    /// kinds of the QR code family so far).
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "TELRIVIA.MLV5.Common.Design.Data")]
    [XmlInclude(typeof(QRModelOneSettings)), XmlInclude(typeof(QRModelTwoSettings)), XmlInclude(typeof(MicroQRSettings)), XmlInclude(typeof(GS1QRSettings))]
    public abstract class TwoDimensionCodeSettingsBase : MLDataBase
    {
    }
}
