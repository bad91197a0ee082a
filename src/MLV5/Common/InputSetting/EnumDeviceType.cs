namespace TELRIVIA.MLV5.Common.InputSetting
{
    /// <summary>
    /// The kind of printer a layout is made for. ThermalTransferPrinter and Label are other names
    /// of TelriviaPrinter, the thermal transfer label printer; XML files may use any of them.
    /// </summary>
    public enum EnumDeviceType
    {
        TelriviaPrinter = 0,
        ThermalTransferPrinter = TelriviaPrinter,
        Label = TelriviaPrinter,
        ColorPrinter = 1
    }
}
