/*
 * Builds the inverted view of one reversing shape. Show walks the shape list up to the reversing
 * shape and keeps the shapes that pass its filters and whose drawn area overlaps it, converting
 * each overlap into the reversing shape's own rotated pixel frame. Overlapping reverse-type shapes
 * are only collected as rectangles in the returned GeometryGroup. Other shapes become children of
 * this canvas, either as a ReverseGrid that replays the shape's drawing or as the shape's
 * black-and-white substitute. The canvas carries an effect for all its children, and Show finishes
 * by sizing it to the reversing shape and rotating it into place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// 反転した時に表示するオブジェクト群
    /// </summary>
    public class ReverseShapeContent : Canvas
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ReverseShapeContent()
        {
            // Set once for the whole canvas, so every child Show adds renders through this effect
            // without needing its own.
            this.Effect = new TELRIVIA.MLV5.Effects.InvertBlackWhiteEffect();
        }

        /// <summary>
        /// 反転した時に表示するエリア表示
        /// </summary>
        /// <param name="oMySelfShape">自分自身のオブジェクト</param>
        /// <param name="oReverseShapes">反転対象のオブジェクト群</param>
        /// <param name="bBack">背面の場合，自動的にチェックモードにする</param>
        /// <param name="oOnColor">ライティングモードのオンが反転する場合の色</param>
        /// <param name="oOffColor">ライティングモードのオフが反転する場合の色</param>
        /// <param name="oReverseGroup">反転エリアのGroup</param>
        /// <param name="bContainMyShape">自分自身のオブジェクトを含めるか</param>
        public void Show(AreaShapeBase oMySelfShape, ArrayOfAreaShape oReverseShapes,
                         Boolean bBack, Color oOnColor, Color oOffColor,Int32 nVectorX,Int32 nVectorY,
                         out GeometryGroup oReverseGroup,Boolean bContainMyShape = false)
        {
            // Overlaps are measured against this dot rectangle, and offsets and clip rectangles
            // are taken from its corners.
            IntRect oMySelfRect = oMySelfShape.DotRect;

            // A new group is created on every call, so the caller gets an empty group when nothing
            // overlaps; only overlaps with other reverse-type shapes are added to it.
            oReverseGroup = new GeometryGroup();

            // Only this colour pair changes the background; any other combination keeps whatever
            // Background the canvas already had.
            if (oOnColor == Colors.Black && oOffColor == Colors.Transparent)
                this.Background = Brushes.Transparent;

            Boolean bIsMyself = false;
            List<IntersectObjectInfo> oIntersectObjects = new List<IntersectObjectInfo>();
            // List order matters. With bContainMyShape false the loop stops on reaching
            // oMySelfShape, so only the shapes before it count. With true, oMySelfShape itself is
            // processed and the loop stops on the following item. If oMySelfShape is not in the
            // list, every entry is examined.
            foreach (AreaShapeBase oReverseShape in oReverseShapes)
            {
                if (bContainMyShape)
                {
                    // Reached only on the item after oMySelfShape, because bIsMyself was set
                    // during the previous pass.
                    if (bIsMyself == true) break;
                }

                if (oReverseShape == oMySelfShape)
                {
                    bIsMyself = true;
                    if (!bContainMyShape) break;
                }

                // Red areas never contribute to the inverted view.
                if (oReverseShape.ShapeType == EnumShapeType.RedArea)
                    continue;

                // 個別オンの場合
                if (oReverseShape.IsEnableObject == false) continue;

                // Check印刷の場合は自分以外のチェック系（芯ズレプレビューOFF＆自身のオブジェクト）はオフにする
                if (bBack == true)
                {
                    // In back mode oMySelfShape keeps its overlay. Every other shape reaching this
                    // point has its overlay turned off, including shapes that later turn out not
                    // to overlap.
                    if(oReverseShape != oMySelfShape)
                    oReverseShape.ShowOverlay(false,false);
                }

                // デザインモード or 標準モード
                if (!oReverseShape.ObjectViewModel.IsEditMode)
                {
                    // The preview and print-mode filters apply only outside edit mode; in edit
                    // mode such shapes are kept regardless.
                    if (oReverseShape.ObjectData.CanPreview == false) continue;

                    // 印刷方式が印刷モードを通過しない場合は続行
                    if (oReverseShape.ObjectData.PrintMode == EnumPrintMode.NotPrint) continue;
                }

                IntRect oReverseRect = IntRect.Empty;
                oReverseRect = oReverseShape.DotRect;
                // The overlap test uses the drawn extent rather than DotRect alone. Its location
                // is DotRect's location shifted by DrawingRect's X and Y, and its size is
                // DrawingRect's size. For example, DotRect at (100,50) with DrawingRect
                // (-5,-3,40,20) gives (95,47,40,20).
                IntRect oReverseShapeRect = new IntRect(oReverseRect.Location, oReverseShape.DotRect.Size);
                oReverseShapeRect.X += oReverseShape.DrawingRect.X;
                oReverseShapeRect.Y += oReverseShape.DrawingRect.Y;
                oReverseShapeRect.Width = oReverseShape.DrawingRect.Width;
                oReverseShapeRect.Height = oReverseShape.DrawingRect.Height;

                IntRect oIntersectRect = IntRect.Empty;
                oIntersectRect = IntRect.Intersect(oReverseShapeRect, oMySelfRect);
                // Shapes whose drawn area does not touch the reversing rectangle are dropped
                // before any notification or brush lookup.
                if (oIntersectRect.IsEmpty) continue;

                // 反転していたら，背面のオブジェクトを表示する必要がある
                oReverseShape.NotifyIntersectFrontReverseObjects(oMySelfShape);

                // 描画ブラシ
                Brush oIntersectBrush = oReverseShape.GetAreaShapeBrush();
                // Stays Rect.Empty if the reversing shape's rotation matches none of the four
                // cases. Each case expresses the overlap relative to the reversing shape's
                // unrotated local frame, and width and height are swapped for 90 and 270 degrees.
                Rect oIntersectDrawRect = Rect.Empty;

                // 派生先のオブジェクトとオーバーラップしている場合の描画領域を求める
                switch (oMySelfShape.Rotation)
                {
                    case EnumRotation.Rotation0:
                        oIntersectDrawRect = new Rect(oMySelfShape.GetPixelX(oIntersectRect.Left - oMySelfRect.Left), oMySelfShape.GetPixelY(oIntersectRect.Top - oMySelfRect.Top),
                                                  oMySelfShape.GetPixelX(oIntersectRect.Width), oMySelfShape.GetPixelY(oIntersectRect.Height));
                        break;

                    case EnumRotation.Rotation90:
                        // Take a self rect of Left 10, Top 20, Right 110, Bottom 70 and an overlap
                        // of Left 30, Top 40, Right 60, Bottom 50. X comes from 70-50=20 dots and
                        // Y from 30-10=20 dots. The width comes from the overlap height of 10 and
                        // the height from its width of 30, each converted by GetPixelX or
                        // GetPixelY.
                        oIntersectDrawRect = new Rect(oMySelfShape.GetPixelX(oMySelfRect.Bottom - oIntersectRect.Bottom), oMySelfShape.GetPixelY(oIntersectRect.Left - oMySelfRect.Left),
                                                   oMySelfShape.GetPixelX(oIntersectRect.Height), oMySelfShape.GetPixelY(oIntersectRect.Width));
                        break;

                    case EnumRotation.Rotation180:
                        // Both offsets are measured from the right and bottom edges of the
                        // reversing rectangle instead of its left and top.
                        oIntersectDrawRect = new Rect(oMySelfShape.GetPixelX(oMySelfRect.Right - oIntersectRect.Right), oMySelfShape.GetPixelY(oMySelfRect.Bottom - oIntersectRect.Bottom), oMySelfShape.GetPixelX(oIntersectRect.Width),
                                                  oMySelfShape.GetPixelY(oIntersectRect.Height));
                        break;

                    case EnumRotation.Rotation270:
                        oIntersectDrawRect = new Rect(oMySelfShape.GetPixelX(oIntersectRect.Top - oMySelfRect.Top), oMySelfShape.GetPixelY(oMySelfRect.Right - oIntersectRect.Right),
                                                   oMySelfShape.GetPixelX(oIntersectRect.Height), oMySelfShape.GetPixelY(oIntersectRect.Width));
                        break;
                }

                // BaseRect is the shape's plain DotRect, not the drawing-adjusted rectangle used
                // in the overlap test; GetObjectClipRect positions and clips the shape from it.
                IntersectObjectInfo oIntersectObject = new IntersectObjectInfo()
                {
                    BaseRect = oReverseShape.DotRect,
                    ReverseRect = oMySelfRect,
                    IntersectRect = oIntersectDrawRect,
                    IntersectBrush = oIntersectBrush,
                    AreaShape = oReverseShape
                };
                // Children are built in a second pass over this list in shape-list order, so a
                // later shape is added on top of earlier ones.
                oIntersectObjects.Add(oIntersectObject);
            }

            // Earlier content is removed even when nothing overlaps, leaving an empty canvas that
            // is still sized and transformed below.
            Children.Clear();
            if (oIntersectObjects.Count > 0)
            {
                // Nonzero fill makes overlapping rectangles from several reverse shapes merge into
                // one filled region instead of cancelling where they overlap.
                oReverseGroup.FillRule = System.Windows.Media.FillRule.Nonzero;
                foreach (IntersectObjectInfo oIntersectObject in oIntersectObjects)
                {
                    // 反転が来た場合
                    if (oIntersectObject.AreaShape != oMySelfShape && oIntersectObject.AreaShape.ShapeType == EnumShapeType.Reverse)
                    {
                        // Another reverse shape is not drawn on this canvas; only its overlap
                        // rectangle, in this canvas's local pixels, is handed back through
                        // oReverseGroup.
                        oReverseGroup.Children.Add(new RectangleGeometry(oIntersectObject.IntersectRect));
                        continue;
                    }

                    // One grid is made per overlapping shape, but it is attached to the canvas
                    // only on the path where the shape has a brush.
                    ReverseGrid oContent = new ReverseGrid();
                    oContent.AreaShape = oIntersectObject.AreaShape;
                    oContent.ReverseBrush = oIntersectObject.IntersectBrush;
                    // The shape's full size in its own pixels; the grid fills this area when
                    // drawing text or when falling back to ReverseBrush.
                    oContent.ObjectSize = new Size(oIntersectObject.AreaShape.GetPixelX(oIntersectObject.AreaShape.DotWidth), oIntersectObject.AreaShape.GetPixelY(oIntersectObject.AreaShape.DotHeight));
                    // グループで回転
                    TransformGroup oGroup = new TransformGroup();
                    TranslateTransform oTt = new TranslateTransform();
                    RotateTransform oRt = new RotateTransform(Library.GetRotationAngle(oIntersectObject.AreaShape.Rotation));
                    // The translation is added first, so the offsets set in the switch below are
                    // applied before the rotation taken from Library.GetRotationAngle.
                    oGroup.Children.Add(oTt);
                    oGroup.Children.Add(oRt);

                    #region 描画領域を求める

                    // オブジェクトを切り出す
                    Rect oClipRect = Rect.Empty;
                    Int32 X = 0;
                    Int32 Y = 0;
                    // Only the translation differs per rotation; every case calls
                    // GetObjectClipRect with the same arguments. X and Y stay 0 if the rotation
                    // matches no case.
                    switch (oIntersectObject.AreaShape.Rotation)
                    {
                        case EnumRotation.Rotation0:
                            // 0度回転
                            oClipRect = GetObjectClipRect(oMySelfShape, oIntersectObject.BaseRect, oIntersectObject.ReverseRect, oIntersectObject.AreaShape.Rotation, out X, out Y);
                            break;

                        case EnumRotation.Rotation90:
                            // 90度回転
                            oTt.X = -oIntersectObject.AreaShape.GetPixelX(oIntersectObject.AreaShape.DotWidth);
                            oTt.Y = 0;
                            oClipRect = GetObjectClipRect(oMySelfShape, oIntersectObject.BaseRect, oIntersectObject.ReverseRect, oIntersectObject.AreaShape.Rotation, out X, out Y);
                            break;

                        case EnumRotation.Rotation180:
                            // 180度回転
                            oTt.X = -oIntersectObject.AreaShape.GetPixelX(oIntersectObject.AreaShape.DotWidth);
                            oTt.Y = -oIntersectObject.AreaShape.GetPixelY(oIntersectObject.AreaShape.DotHeight);
                            oClipRect = GetObjectClipRect(oMySelfShape, oIntersectObject.BaseRect, oIntersectObject.ReverseRect, oIntersectObject.AreaShape.Rotation, out X, out Y);
                            break;

                        case EnumRotation.Rotation270:
                            // 270度回転
                            oTt.X = 0;
                            oTt.Y = -oIntersectObject.AreaShape.GetPixelY(oIntersectObject.AreaShape.DotHeight);
                            oClipRect = GetObjectClipRect(oMySelfShape, oIntersectObject.BaseRect, oIntersectObject.ReverseRect, oIntersectObject.AreaShape.Rotation, out X, out Y);
                            break;
                    }

                    #endregion 描画領域を求める


                    // 白黒用描画ブラシがNULLの場合
                    if (oIntersectObject.IntersectBrush == null)
                    {
                        // 白黒用オブジェクトは現時点ではテキスト系のみ
                        AreaShapeBase oBWShape = oIntersectObject.AreaShape.BlackWhiteShape;
                        // Without a brush, the shape is shown through its BlackWhiteShape
                        // substitute using the same transform group, clip and position. If there
                        // is no substitute, nothing is added for this shape.
                        if (oBWShape != null)
                        {
                            oBWShape.RenderTransform = oGroup;
                            oBWShape.Clip = new RectangleGeometry(oClipRect);
                            // X and Y are the shape's dot offset from the reversing rectangle's
                            // top-left corner, so the substitute sits at the same relative place
                            // inside this canvas.
                            Canvas.SetTop(oBWShape, oIntersectObject.AreaShape.GetPixelY(Y));
                            Canvas.SetLeft(oBWShape, oIntersectObject.AreaShape.GetPixelX(X));
                            Children.Add(oBWShape);
                        }
                        // oContent is never attached on this path; only the substitute, if any,
                        // appears.
                        oContent.InvalidateVisual();
                        continue;
                    }

                    // 描画用
                    oContent.ReverseTransForm = oGroup;
                    //此处进行反转的处理
                    if (oIntersectObject.AreaShape != oMySelfShape && oIntersectObject.AreaShape.ObjectData.PrintColor == EnumPrintColor.Reverse)
                    {
                        // Applies only to other shapes whose print colour is Reverse. It comes on
                        // top of the canvas-level effect set in the constructor.
                        oContent.Effect = new TELRIVIA.MLV5.Effects.InvertBlackWhiteEffect();
                    }
                    // Placed at its dot offset from the reversing rectangle's corner, converted
                    // with the overlapping shape's own pixel scale; a negative offset puts it
                    // partly outside the canvas.
                    Canvas.SetTop(oContent, oIntersectObject.AreaShape.GetPixelY(Y));
                    Canvas.SetLeft(oContent, oIntersectObject.AreaShape.GetPixelX(X));
                    Children.Add(oContent);
                    oContent.InvalidateVisual();
                }
            }

            // The canvas always takes the reversing shape's unrotated pixel size, whatever
            // children were added.
            Width = oMySelfShape.GetPixelX(oMySelfShape.DotRect.Width);
            Height = oMySelfShape.GetPixelY(oMySelfShape.DotRect.Height);
            // マージンを求めて移動させる
            TransformGroup oWholeGroup = new TransformGroup();

            TranslateTransform oTt2 = new TranslateTransform();
            RotateTransform oRt2 = new RotateTransform(); ;

            // The translation is applied before rotation about the origin. At 90 degrees with zero
            // vectors, corner (0,0) moves to (0,-H) and rotates to (H,0), while (W,H) ends at
            // (0,W). The canvas thus fills an H by W box starting at the origin.
            switch (oMySelfShape.Rotation)
            {
                case EnumRotation.Rotation0:    // 0度
                    oTt2.X = oMySelfShape.GetPixelX(nVectorX);
                    oTt2.Y = oMySelfShape.GetPixelY(nVectorY);
                    oRt2.Angle = 0;
                    break;

                case EnumRotation.Rotation90:    // 90度
                    if (nVectorY < 0)
                        oTt2.Y = -oMySelfShape.GetPixelY(oMySelfShape.DotRect.Height) - oMySelfShape.GetPixelY(nVectorY);
                    else
                    {
                        oTt2.Y = -oMySelfShape.GetPixelY(oMySelfShape.DotRect.Height);
                        oTt2.X = -oMySelfShape.GetPixelY(nVectorY);
                    }

                    // -270 degrees is the same turn as +90, which WPF applies clockwise.
                    oRt2.Angle = -270;
                    break;

                case EnumRotation.Rotation180://180度
                    // No width or height shift is added at 180 degrees. With vector (vx,vy),
                    // corner (0,0) ends at (vx,vy) and (W,H) at (vx-W,vy-H), so the turned canvas
                    // extends up and left of the offset.
                    oTt2.X = -oMySelfShape.GetPixelX(nVectorX);
                    oTt2.Y = -oMySelfShape.GetPixelY(nVectorY);
                    oRt2.Angle = -180;
                    break;

                case EnumRotation.Rotation270://270度
                    // Mirrors the 90-degree case on the other axis. With zero vectors, (0,0) moves
                    // to (-W,0) and the -90 turn brings it to (0,W), so the canvas again fills an
                    // H by W box from the origin.
                    if (nVectorX < 0)
                        oTt2.X = -oMySelfShape.GetPixelX(oMySelfShape.DotRect.Width) - oMySelfShape.GetPixelX(nVectorX);
                    else
                    {
                        oTt2.X = -oMySelfShape.GetPixelX(oMySelfShape.DotRect.Width);
                        oTt2.Y = -oMySelfShape.GetPixelX(nVectorX);
                    }

                    oRt2.Angle = -90;
                    break;
            }
            oWholeGroup.Children.Add(oTt2);
            oWholeGroup.Children.Add(oRt2);
            // Replaces any transform set by an earlier Show call instead of adding to it.
            this.RenderTransform = oWholeGroup;
            this.InvalidateVisual();
        }

        /// <summary>
        /// Returns a clip rectangle in the reversing shape's pixels, and through nX and nY the
        /// shape's dot offset from the reversing rectangle's top-left corner. When the reversing
        /// rectangle starts at or before the shape on an axis, the clip starts at 0 and spans the
        /// reversing rectangle. Otherwise it starts at the negative offset and spans the shape's
        /// extent plus that offset. At 90 and 270 degrees, the shape's height feeds W and its width
        /// feeds H. Example at 0 degrees: shape Left 30 Width 40, reversing Left 50 gives nX = X =
        /// -20 and W = 40 + 20 = 60.
        /// </summary>
        private Rect GetObjectClipRect(AreaShapeBase oMySelfShape, IntRect oBaseRect, IntRect oReverseRect, EnumRotation eRotation, out Int32 nX, out Int32 nY)
        {
            Rect oClipRect = Rect.Empty;
            nX = 0; nY = 0;
            Int32 W = 0;
            Int32 H = 0;
            Int32 X = 0;
            Int32 Y = 0;
            // Any other rotation leaves every value at 0, and the rectangle is built from those
            // zeros.
            switch (eRotation)
            {
                case EnumRotation.Rotation0:
                case EnumRotation.Rotation180:
                    if (oReverseRect.X <= oBaseRect.X)
                    {
                        nX = oBaseRect.Left - oReverseRect.Left;
                        X = 0;
                        W = oReverseRect.Right - oReverseRect.Left;
                    }
                    else
                    {
                        nX = oBaseRect.Left - oReverseRect.Left;
                        X = nX;
                        W = oBaseRect.Width + Math.Abs(nX);
                    }

                    if (oReverseRect.Y <= oBaseRect.Y)
                    {
                        nY = oBaseRect.Top - oReverseRect.Top;
                        Y = 0;
                        H = oReverseRect.Bottom - oReverseRect.Top;
                    }
                    else
                    {
                        nY = oBaseRect.Top - oReverseRect.Top;
                        Y = nY;
                        H = oBaseRect.Height + Math.Abs(nY);
                    }
                    break;

                case EnumRotation.Rotation90:
                case EnumRotation.Rotation270:
                    if (oReverseRect.X <= oBaseRect.X)
                    {
                        nX = oBaseRect.Left - oReverseRect.Left;
                        X = 0;
                        W = oReverseRect.Right - oReverseRect.Left;
                    }
                    else
                    {
                        nX = oBaseRect.Left - oReverseRect.Left;
                        X = nX;
                        W = oBaseRect.Height + Math.Abs(nX);
                    }

                    if (oReverseRect.Y <= oBaseRect.Y)
                    {
                        nY = oBaseRect.Top - oReverseRect.Top;
                        Y = 0;
                        H = oReverseRect.Bottom - oReverseRect.Top;
                    }
                    else
                    {
                        nY = oBaseRect.Top - oReverseRect.Top;
                        Y = nY;
                        H = oBaseRect.Width + Math.Abs(nY);
                    }
                    break;
            }

            // Converted with the reversing shape's pixel scale, whereas Show positions the shape
            // with the overlapping shape's own scale.
            oClipRect = new Rect(oMySelfShape.GetPixelX(X), oMySelfShape.GetPixelY(Y), oMySelfShape.GetPixelX(W), oMySelfShape.GetPixelY(H));
            return oClipRect;
        }

        /// <summary>
        /// 交差中のオブジェクト情報
        /// </summary>
        private class IntersectObjectInfo
        {
            /// <summary>
            /// オブジェクトのドットサイズ
            /// </summary>
            public IntRect BaseRect { get; set; }

            /// <summary>
            /// 反転中のオブジェクトのドットサイズ
            /// </summary>
            public IntRect ReverseRect { get; set; }

            /// <summary>
            /// 交差の描画領域
            /// </summary>
            public Rect IntersectRect { get; set; }

            /// <summary>
            /// 交差中のオブジェクト
            /// </summary>
            public AreaShapeBase AreaShape { get; set; }

            /// <summary>
            /// 交差の描画ブラシ
            /// </summary>
            public Brush IntersectBrush { get; set; }
        }

        /// <summary>
        /// リバース用グリッド
        /// </summary>
        public class ReverseGrid : Grid
        {
            /// <summary>
            /// 描画したいオブジェクト
            /// </summary>
            public AreaShapeBase AreaShape { get; set; }

            /// <summary>
            /// 座標移動
            /// </summary>
            public Transform ReverseTransForm { get; set; }

            /// <summary>
            /// 反転用ブラシ
            /// </summary>
            public Brush ReverseBrush { get; set; }

            /// <summary>
            /// ピクセル単位オブジェクトのサイズ
            /// </summary>
            public Size ObjectSize { get; set; }

            /// <summary>
            /// 描画のオーバーライド
            /// </summary>
            protected override void OnRender(DrawingContext oDrawingContext)
            {
                // Show assigns ReverseTransForm before adding the grid to the canvas. Everything
                // drawn below is translated and rotated by it, and the Pop at the end balances
                // this push.
                oDrawingContext.PushTransform(ReverseTransForm);

                // Text shapes are drawn from their text drawing; every other type replays its
                // DrawGroup or, if there is none, fills with ReverseBrush.
                switch (AreaShape.ObjectData.ObjectType)
                {
                    case EnumObjectType.Text:
                        TextShape oTextShape = AreaShape as TextShape;
                        // An object of Text type whose shape is not a TextShape draws nothing.
                        if (oTextShape != null)
                        {
                            DrawingGroup oBorderGroup = null, oTextGroup = oTextShape.GetTextDrawingWithoutBorder(out oBorderGroup);

                            Geometry oGeometry = new RectangleGeometry(new Rect(this.ObjectSize));
                            // A DrawingBrush stretches its drawing's bounds to the filled area by
                            // default, so the text drawing is scaled to the full ObjectSize
                            // rectangle.
                            oDrawingContext.DrawGeometry(new DrawingBrush(oTextGroup), null, oGeometry);

                            // 枠線は後ろに描画しないと反転時に隠れてしまうため
                            if (oBorderGroup != null)
                            {
                                oDrawingContext.DrawDrawing(oBorderGroup);
                            }
                        }
                        break;

                    default:
                        // Each child drawing is replayed in the shape's own coordinates under the
                        // pushed transform.
                        if (AreaShape.DrawGroup != null)
                        {
                            foreach (var oDraw in AreaShape.DrawGroup.Children)
                            {
                                oDrawingContext.DrawDrawing(oDraw);
                            }
                        }
                        else if(ReverseBrush!=null)
                        {
                            //サイズが0の場合などはDrawGroup作られない→何も描かないようにしているが，
                            //反転する挙動となるため、壁紙オーバーラップ部のみ白く描いていた。
                            //これを防止する対策を入れる。

                            Geometry oGeomrty = new RectangleGeometry(new Rect(this.ObjectSize));

                            oDrawingContext.DrawGeometry(ReverseBrush, null, oGeomrty);
                        }
                        break;
                }

                // Runs on every path, including the case where nothing was drawn, so the push is
                // always undone.
                oDrawingContext.Pop();
            }
        }
    }
}
