namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// The kinds of 2D codes, then the kinds of composite symbols (GS1 DataBar, with an optional
    /// 2D component).
    /// </summary>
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
        Gs1_QrCode,
        Gs1_DataBar_Omnidirectional,
        Gs1_DataBar_Truncated,
        Gs1_DataBar_Stacked,
        Gs1_DataBar_StackedOmnidirectional,
        Gs1_DataBar_Limited,
        Gs1_DataBar_Expanded
    }
}
