/*
 * Shows a circle object by handing itself and its colours to a CircleShapeContent on each refresh,
 * then taking over the drawing and clip that the content built. Rendering goes through the base
 * class, which draws DrawGroup.
 */
using System.Windows;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// 円オブジェクトの図形
    /// </summary>
    public class CircleShape : AreaShapeBase
    {
        /// <summary>
        /// One content object is kept for the shape's life and reused by every refresh.
        /// </summary>
        private CircleShapeContent m_oContent = new CircleShapeContent();

        /// <param name="eDeviceType">印刷先の機器の種類</param>
        public CircleShape(CircleViewModel oObjectViewModel, DesignViewModelBase oViewModel, double dDpm, EnumDeviceType eDeviceType)
            : base(EnumShapeType.Circle, oObjectViewModel, oViewModel, dDpm)
        {
            DeviceType = eDeviceType;
        }

        /// <summary>
        /// 印刷先の機器の種類
        /// </summary>
        public EnumDeviceType DeviceType { get; private set; }

        public CircleViewModel ViewModel
        {
            get { return ObjectViewModel as CircleViewModel; }
        }

        /// <summary>
        /// 回転前のサイズ[pixel]
        /// </summary>
        public Size PixelSize
        {
            // Width and height are converted separately because the horizontal and vertical DPI
            // may differ.
            get { return new Size(GetPixelX(DotWidth), GetPixelY(DotHeight)); }
        }

        /// <summary>
        /// ドットからピクセルへの変換（円は縦横同じ）
        /// </summary>
        public double GetPixel(int nDot)
        {
            // Uses the horizontal DPI for both axes.
            return GetPixelX(nDot);
        }

        /// <summary>
        /// 再描画: black on white, clipped where it is painted white.
        /// </summary>
        public override void OnRefresh()
        {
            // Show has to run first: the drawing and clip are read from the content only after it
            // has built them, and InvalidateVisual then makes OnRender draw the new DrawGroup.
            m_oContent.Show(this, Colors.Black, Colors.White);
            DrawGroup = m_oContent.DrawGroup;
            Clip = m_oContent.Clip;
            InvalidateVisual();
        }
    }
}
