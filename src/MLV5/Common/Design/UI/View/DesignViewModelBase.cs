using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;

namespace TELRIVIA.MLV5.Common.Design.UI.View
{
    /// <summary>
    /// デザインViewModel: makes the shapes of a layout's design objects and lays them on a label.
    /// </summary>
    public class DesignViewModelBase : IDisposable
    {
        /// <summary>
        /// 印刷用かどうか（印刷用でなければオブジェクトの領域を枠で示す）
        /// </summary>
        private bool m_bIsPrint;
        /// <summary>
        /// 編集モードかどうか
        /// </summary>
        private bool m_bIsEditMode;
        /// <summary>
        /// レイアウトの印字密度[dot/mm]
        /// </summary>
        private double m_dDpm;
        private DesignSettings m_oDesignSettings;

        /// <param name="oPrinterManager">プリンタ管理（the printer is the document's here）</param>
        /// <param name="bIsPrint">印刷用かどうか</param>
        /// <param name="bIsEditMode">編集モードかどうか</param>
        /// <param name="dDpm">レイアウトの印字密度[dot/mm]</param>
        /// <param name="oDesignSettings">レイアウトのデザイン設定</param>
        public DesignViewModelBase(PrinterManager oPrinterManager, bool bIsPrint, bool bIsEditMode, double dDpm, DesignSettings oDesignSettings)
        {
            m_bIsPrint = bIsPrint;
            m_bIsEditMode = bIsEditMode;
            m_dDpm = dDpm;
            m_oDesignSettings = oDesignSettings;
        }

        /// <summary>
        /// プリンタの変更（the shapes listen to it）
        /// </summary>
        public event EventHandler PrinterChanged;
        public string BodyLayoutCodePage { get; set; }
        public string BodyLayoutFullPath { get; set; }

        /// <summary>
        /// Lays the shape of oDesignObject, prepared for printing, on the label canvas oLabel,
        /// whose dot (0, 0) is at oOffset. A circle is drawn by its shape, a text or a graphic
        /// from its print image; an object printed in reverse inverts its area with the shapes
        /// laid before it (oLabelShapes, to which this shape is added).
        /// </summary>
        /// <returns>false for a kind of object that has no shape</returns>
        public bool AddShape(Canvas oLabel, Point oOffset, DesignObject oDesignObject, ArrayOfAreaShape oLabelShapes)
        {
            AreaShapeBase oShape;
            ShapesViewModelBase oViewModel;
            switch (oDesignObject.ObjectType)
            {
                case EnumObjectType.Circle:
                    oViewModel = new CircleViewModel((Circle)oDesignObject);
                    CircleShape oCircleShape = new CircleShape((CircleViewModel)oViewModel, this, m_dDpm, m_oDesignSettings.DeviceType);
                    oCircleShape.OnRefresh();
                    oShape = oCircleShape;
                    break;
                case EnumObjectType.Text:
                    oViewModel = new ShapesViewModelBase(oDesignObject);
                    TextShape oTextShape = new TextShape(oViewModel, this, m_dDpm);
                    oTextShape.SetTextDrawing(CreateImageDrawing(oDesignObject), null);
                    oShape = oTextShape;
                    break;
                case EnumObjectType.Graphic:
                    oViewModel = new ShapesViewModelBase(oDesignObject);
                    oShape = new GraphicShape(oViewModel, this, m_dDpm, CreateImageDrawing(oDesignObject));
                    break;
                default:
                    return false;
            }
            oViewModel.IsEditMode = m_bIsEditMode;
            oShape.Width = oShape.GetPixelX(oShape.DotWidth);
            oShape.Height = oShape.GetPixelY(oShape.DotHeight);
            oShape.ShowOverlay(!m_bIsPrint, false);

            // The shape draws unturned from its top left corner; turned about it, it is moved
            // back into its area.
            TransformGroup oTransform = new TransformGroup();
            switch (oShape.Rotation)
            {
                case EnumRotation.Rotation90: oTransform.Children.Add(new TranslateTransform(-oShape.Width, 0)); break;
                case EnumRotation.Rotation180: oTransform.Children.Add(new TranslateTransform(-oShape.Width, -oShape.Height)); break;
                case EnumRotation.Rotation270: oTransform.Children.Add(new TranslateTransform(0, -oShape.Height)); break;
            }
            oTransform.Children.Add(new RotateTransform(Library.GetRotationAngle(oShape.Rotation)));
            oShape.RenderTransform = oTransform;
            Canvas.SetLeft(oShape, oOffset.X + oShape.GetPixelX(oShape.DotRect.X));
            Canvas.SetTop(oShape, oOffset.Y + oShape.GetPixelY(oShape.DotRect.Y));
            oLabel.Children.Add(oShape);
            oLabelShapes.Add(oShape);

            if (oDesignObject.PrintColor == EnumPrintColor.Reverse)
            {
                // The content inverts a white area with what is drawn in it. Its children lie
                // on the label's axes, so its own turn (for use inside a turned shape) is dropped.
                ReverseShapeContent oReverse = new ReverseShapeContent() { Background = Brushes.White };
                GeometryGroup oReverseGroup;
                oReverse.Show(oShape, oLabelShapes, false, Colors.Black, Colors.White, 0, 0, out oReverseGroup, true);
                oReverse.RenderTransform = Transform.Identity;
                Canvas.SetLeft(oReverse, Canvas.GetLeft(oShape));
                Canvas.SetTop(oReverse, Canvas.GetTop(oShape));
                oLabel.Children.Add(oReverse);
            }
            return true;
        }

        /// <summary>
        /// The print image of an object as a drawing in its colour, transparent where nothing
        /// prints; the object's area becomes the image's size. GetGraphicData gives rows of
        /// nWidth / 8 bytes from the top, the leftmost dot in the highest bit, 1 for a printed dot.
        /// </summary>
        private DrawingGroup CreateImageDrawing(DesignObject oDesignObject)
        {
            int nWidth, nHeight;
            byte[] abImage = oDesignObject.GetGraphicData(false, out nWidth, out nHeight);
            oDesignObject.AreaShapeSize = new IntSize(nWidth, nHeight);

            Color oOnColor = (oDesignObject.PrintColor == EnumPrintColor.Red) ? Colors.Red : Colors.Black;
            BitmapSource oImage = BitmapSource.Create(nWidth, nHeight, LibImage.DpiX, LibImage.DpiY, PixelFormats.Indexed1, new BitmapPalette(new Color[] { Colors.Transparent, oOnColor }), abImage, nWidth / 8);
            DrawingGroup oGroup = new DrawingGroup();
            oGroup.Children.Add(new ImageDrawing(oImage, new Rect(0, 0, Library.DotToPixel(m_dDpm, nWidth, LibImage.DpiX), Library.DotToPixel(m_dDpm, nHeight, LibImage.DpiY))));
            return oGroup;
        }

        /// <summary>
        /// The shapes stop listening to this view model.
        /// </summary>
        public void Dispose()
        {
            PrinterChanged = null;
        }
    }
}
