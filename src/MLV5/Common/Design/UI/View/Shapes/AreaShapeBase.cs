using System;
using System.Windows;
using System.Windows.Media;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// 印刷エリア内オブジェクトの基底クラス: the design object's drawing, measured in the
    /// printer's dots and shown in pixels.
    /// </summary>
    public class AreaShapeBase : ShapeBase
    {
        /// <summary>
        /// プリンタの印字密度[dot/mm]
        /// </summary>
        private double m_dDpm;

        /// <summary>
        /// オーバーレイ（オブジェクトの領域を示す枠）
        /// </summary>
        private System.Windows.Shapes.Rectangle m_oOverlay;

        /// <param name="eShapeType">オブジェクト種類</param>
        /// <param name="oObjectViewModel">オブジェクトViewModel</param>
        /// <param name="oViewModel">デザインViewModel</param>
        /// <param name="dDpm">プリンタの印字密度[dot/mm]</param>
        public AreaShapeBase(EnumShapeType eShapeType, ShapesViewModelBase oObjectViewModel, DesignViewModelBase oViewModel, double dDpm)
            : base(eShapeType, oObjectViewModel, oViewModel)
        {
            m_dDpm = dDpm;
            IsEnableObject = true;
            m_oOverlay = new System.Windows.Shapes.Rectangle() { Stroke = Brushes.Gray, StrokeThickness = 1, IsHitTestVisible = false, Visibility = Visibility.Collapsed };
            Content = m_oOverlay;
        }

        #region プロパティ
        /// <summary>
        /// 個別に印刷がオンかどうか
        /// </summary>
        public bool IsEnableObject { get; set; }

        /// <summary>
        /// 描画内容（描画がない場合はnull）
        /// </summary>
        public DrawingGroup DrawGroup { get; protected set; }

        /// <summary>
        /// 反転領域に白黒で表示するオブジェクト（GetAreaShapeBrushがnullの場合に使う）
        /// </summary>
        public AreaShapeBase BlackWhiteShape { get; set; }

        /// <summary>
        /// 回転
        /// </summary>
        public EnumRotation Rotation
        {
            get { return ObjectData.Rotation; }
        }

        /// <summary>
        /// 回転前の幅[dot]
        /// </summary>
        public int DotWidth
        {
            get { return ObjectData.AreaShapeWidth; }
        }

        /// <summary>
        /// 回転前の高さ[dot]
        /// </summary>
        public int DotHeight
        {
            get { return ObjectData.AreaShapeHeight; }
        }

        /// <summary>
        /// ラベル上の領域[dot]: X, Y is the corner the object turns about (bottom left at 90,
        /// bottom right at 180, top right at 270 degrees).
        /// </summary>
        public IntRect DotRect
        {
            get
            {
                int nX = ObjectData.X;
                int nY = ObjectData.Y;
                switch (Rotation)
                {
                    case EnumRotation.Rotation90: return new IntRect(nX, nY - DotWidth, DotHeight, DotWidth);
                    case EnumRotation.Rotation180: return new IntRect(nX - DotWidth, nY - DotHeight, DotWidth, DotHeight);
                    case EnumRotation.Rotation270: return new IntRect(nX - DotHeight, nY, DotHeight, DotWidth);
                    default: return new IntRect(nX, nY, DotWidth, DotHeight);
                }
            }
        }

        /// <summary>
        /// 実際に描画される領域[dot]（DotRectの左上からの相対位置）
        /// </summary>
        public virtual IntRect DrawingRect
        {
            get { return new IntRect(DotRect.Size); }
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// ドットからピクセルへの変換（横）
        /// </summary>
        public double GetPixelX(Int32 nDot)
        {
            return Library.DotToPixel(m_dDpm, nDot, LibImage.DpiX);
        }

        /// <summary>
        /// ドットからピクセルへの変換（縦）
        /// </summary>
        public double GetPixelY(Int32 nDot)
        {
            return Library.DotToPixel(m_dDpm, nDot, LibImage.DpiY);
        }

        /// <summary>
        /// 反転領域に描画するブラシ（描画がない場合はnull）
        /// </summary>
        public virtual Brush GetAreaShapeBrush()
        {
            return DrawGroup == null ? null : new DrawingBrush(DrawGroup);
        }

        /// <summary>
        /// オーバーレイの表示
        /// </summary>
        /// <param name="bIsVisible">表示するかどうか</param>
        /// <param name="bIsSelected">選択中の色で表示するかどうか</param>
        public void ShowOverlay(bool bIsVisible, bool bIsSelected)
        {
            m_oOverlay.Stroke = bIsSelected ? Brushes.Blue : Brushes.Gray;
            m_oOverlay.Visibility = bIsVisible ? Visibility.Visible : Visibility.Collapsed;
            OnOverlayUpdated();
        }

        /// <summary>
        /// 前面の反転オブジェクトと交差したことの通知: the reverse shows this object through it,
        /// so it stays shown.
        /// </summary>
        /// <param name="oFrontReverseShape">前面の反転オブジェクト</param>
        public void NotifyIntersectFrontReverseObjects(AreaShapeBase oFrontReverseShape)
        {
            Visibility = Visibility.Visible;
            InvalidateVisual();
        }
        #endregion

        /// <summary>
        /// 描画
        /// </summary>
        protected override void OnRender(DrawingContext oDrawingContext)
        {
            if (DrawGroup != null)
            {
                oDrawingContext.DrawDrawing(DrawGroup);
            }
            base.OnRender(oDrawingContext);
        }
    }
}
