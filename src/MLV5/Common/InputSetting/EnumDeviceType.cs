namespace TELRIVIA.MLV5.Common.InputSetting
{
    public enum EnumDeviceType
    {
        TelriviaPrinter,
        ColorPrinter,
        ThermalTransferPrinter,
        Label
    }
}
