namespace TELRIVIA.MLV5.Common.Design
{
    public enum EnumSymbolTypes
    {
        MaxiCode,
        Pdf417,
        MicroPdf,
        DataMatrix,
        Gs1_DataMatrix,
        QrCode_Model1,
        QrCode_Model2,
        SecurityQr,
        MicroQr,
        Gs1_QrCode
    }
}
