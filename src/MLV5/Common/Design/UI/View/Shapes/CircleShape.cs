namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    public class CircleShape
    {
        public TELRIVIA.MLV5.Common.InputSetting.EnumDeviceType DeviceType { get; set; }
        public System.Func<int, double> GetPixel { get; set; }
        public System.Windows.Size PixelSize { get; set; }
        public CircleViewModel ViewModel { get; set; }
    }
}
