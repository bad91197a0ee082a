/*
 * Draws a full circle, or a quarter or half of one, inside a pixel-sized rectangle, using a border
 * pen, an interior fill and on-colour opacity. The instance Show passes the shape's data to the
 * static Show, which calls GetBrush. GetBrush draws into a DrawingGroup, returns a DrawingBrush
 * that wraps the group, and may output a clip geometry. The instance stores the group and clip in
 * DrawGroup and Clip and invalidates the visual. OnRender then replays the group's drawings. The
 * device type decides whether the off colour fills the background rectangle or the shape's
 * interior.
 */
using System.Windows;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
	/// <summary>
	/// 円形状コンテンツクラス
	/// </summary>
	public class CircleShapeContent : ShapeContentBase
	{
		#region メソッド
		/// <summary>
		/// 表示処理
		/// </summary>
		/// <param name="oShape">円形状</param>
		/// <param name="oOnColor">点灯色</param>
		/// <param name="oOffColor">消灯色</param>
		public void Show(CircleShape oShape, System.Windows.Media.Color oOnColor, System.Windows.Media.Color oOffColor)
		{
			Geometry ioClipGeometry;
			DrawingGroup ioGroup = new DrawingGroup();

            // A fresh group is passed in so that GetBrush draws into an object this control keeps.
            // The brush that GetBrush returns is not used on this path.
            Show(oShape.ViewModel.MyData, oShape.PixelSize,  oOnColor, oOffColor, oShape.GetPixel, out ioClipGeometry, oShape.DeviceType, ioGroup);

					// The group and clip are assigned only after drawing has finished, so the
					// render that InvalidateVisual triggers sees complete content.
					DrawGroup = ioGroup;
					Clip = ioClipGeometry;
					InvalidateVisual();		// レイアウトを更新させるため

        }


		public static void Show(TELRIVIA.MLV5.Common.Design.Data.Circle oCircle, System.Windows.Size oPixelSize, System.Windows.Media.Color oOnColor, System.Windows.Media.Color oOffColor, System.Func<int, double> fGetPixel, out System.Windows.Media.Geometry oClipGeometry, TELRIVIA.MLV5.Common.InputSetting.EnumDeviceType oDeviceType, System.Windows.Media.DrawingGroup oGroup = null)
		{
			oClipGeometry = new RectangleGeometry();
			GetBrush(oCircle, oPixelSize, oOnColor, oOffColor, fGetPixel, false, out oClipGeometry, oDeviceType, oGroup);
		}



		/// <summary>
		/// Returns a DrawingBrush over oGroup, or null if any step throws. oClipGeometry is set
		/// only when the on colour's alpha is 0 and stays null otherwise.
		/// </summary>
		public static System.Windows.Media.Brush GetBrush(TELRIVIA.MLV5.Common.Design.Data.Circle oCircle, System.Windows.Size oPixelSize, System.Windows.Media.Color oOnColor, System.Windows.Media.Color oOffColor, System.Func<int, double> fGetPixel, bool bPrint,   out System.Windows.Media.Geometry oClipGeometry, TELRIVIA.MLV5.Common.InputSetting.EnumDeviceType oDeviceType = EnumDeviceType.TelriviaPrinter, System.Windows.Media.DrawingGroup oGroup = null)
		{

			oClipGeometry = null;
			
			try
			{
				// When the caller passes no group, the new one can be reached only through the
				// returned brush.
				if (oGroup == null)
				{
					oGroup = new System.Windows.Media.DrawingGroup();
				}

				// The on colour's alpha becomes a 0–1 opacity, for example 128 gives about 0.502.
				// This opacity is applied later with PushOpacity, while the brush itself is built
				// fully opaque.
				double nOpacity = ((double)oOnColor.A) / 255;

				System.Windows.Media.Color io_OnColr;
				io_OnColr = new System.Windows.Media.Color();
				io_OnColr.A = 0xff;
				io_OnColr.R = oOnColor.R;
				io_OnColr.G = oOnColor.G;
				io_OnColr.B = oOnColor.B;
				System.Windows.Media.SolidColorBrush OnBrush = new System.Windows.Media.SolidColorBrush(io_OnColr);
				System.Windows.Media.Color OffColr;
				// The off colour keeps its own alpha, unlike the on colour.
				OffColr = oOffColor;
				System.Windows.Media.SolidColorBrush OffBrush = new System.Windows.Media.SolidColorBrush(OffColr);

				// An alpha of 0 pushes opacity 0, so the on-coloured parts become invisible. This
				// flag then selects the clip computation further down.
				bool bPaintWhite = (oOnColor.A == 0);	//半透明色（白のみ）

				Rect io_Rect = new Rect(oPixelSize);
				System.Windows.Point drawCenter = new System.Windows.Point(io_Rect.Width / 2, io_Rect.Height / 2);
				double nBorder = fGetPixel(oCircle.BorderThickness);
				bool bIsBackground = oCircle.IsBackground;
				// A border at least as thick as half the width or half the height forces a solid
				// fill with no border. For example, in a 40x30 rectangle the centre is (20, 15),
				// so a 15-pixel border takes the filled path.
				if (nBorder >= drawCenter.X || nBorder >= drawCenter.Y)
				{
					bIsBackground = true;
				}
				if (bIsBackground)
				{
					nBorder = 0;
				}

				System.Windows.Media.Brush OnParallelColorBrush;
				// For the printer device type, the interior is filled only in background mode.
				// Other device types fill a bordered interior with the off colour.
				if (oDeviceType == EnumDeviceType.TelriviaPrinter)
				{
					OnParallelColorBrush = (bIsBackground ? OnBrush : null);
				}
				else
				{
					OnParallelColorBrush = (bIsBackground ? OnBrush : OffBrush);
				}
				// The pen uses the opaque on brush. Its width is 0 in background mode because
				// nBorder was reset.
				System.Windows.Media.Pen pen = new System.Windows.Media.Pen(OnBrush, nBorder);
				pen.DashStyle = Library.GetDashStyle(oCircle.LineType);

				// The radii are inset by half the border so the stroke stays inside the rectangle.
				// For example, 100x60 with a 10-pixel border gives centre (50, 30) and radii 45
				// and 25.
				System.Windows.Media.EllipseGeometry eg = 
					new System.Windows.Media.EllipseGeometry(drawCenter, drawCenter.X - nBorder / 2, drawCenter.Y - nBorder / 2);

				System.Windows.Media.PathFigure pf = new System.Windows.Media.PathFigure();

				pf.IsClosed = false;		//イメージ拡散させないためFalseにしておく

				// Each arc uses the inset radii so that it lies on the same curve as the full
				// ellipse eg.
				System.Windows.Size oArcSize = new System.Windows.Size(drawCenter.X - nBorder / 2, drawCenter.Y - nBorder / 2);


				// Each arc is traced clockwise starting on the circle. Quarter cases add two
				// unstroked lines back to the centre, so the fill is a pie wedge while only the
				// arc is stroked. Half cases join two quarter arcs and are filled up to their
				// chord.
				switch (oCircle.Arc)
				{
					case EnumArc.UpperRightQuadrant:		//1/4　　　　右上
               pf.StartPoint = new System.Windows.Point(drawCenter.X, 0 + nBorder / 2);
               // The ArcSegment arguments are end point, radii, rotation 0, small arc, clockwise
               // sweep and stroked. Every case below uses these settings.
               pf.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(io_Rect.Width - nBorder / 2, drawCenter.Y - nBorder / 2), oArcSize, 0, false, System.Windows.Media.SweepDirection.Clockwise, true));

               pf.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(io_Rect.Width - nBorder / 2, drawCenter.Y), false));
               pf.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(drawCenter.X, drawCenter.Y), false));
               break;
					case EnumArc.LowerRightQuadrant:		//1/4　　　　右下
               pf.StartPoint = new System.Windows.Point(io_Rect.Width - nBorder / 2, drawCenter.Y);
               pf.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(drawCenter.X + nBorder / 2, io_Rect.Height - nBorder / 2), oArcSize, 0, false, System.Windows.Media.SweepDirection.Clockwise, true));

               pf.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(drawCenter.X, io_Rect.Height - nBorder / 2), false));
               pf.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(drawCenter.X, drawCenter.Y), false));
               break;
					case EnumArc.LowerLeftQuadrant:			//1/4　　　　左下
               pf.StartPoint = new System.Windows.Point(drawCenter.X, io_Rect.Height - nBorder / 2);
               pf.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(0 + nBorder / 2, drawCenter.Y + nBorder / 2), oArcSize, 0, false, System.Windows.Media.SweepDirection.Clockwise, true));

               pf.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(0 + nBorder / 2, drawCenter.Y), false));
               pf.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(drawCenter.X, drawCenter.Y), false));
               break;
					case EnumArc.UpperLeftQuadrant:			//1/4		左上
               pf.StartPoint = new System.Windows.Point(0 + nBorder / 2, drawCenter.Y);
               pf.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(drawCenter.X - nBorder / 2, 0 + nBorder / 2), oArcSize, 0, false, System.Windows.Media.SweepDirection.Clockwise, true));

               pf.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(drawCenter.X, 0 + nBorder / 2), false));
               pf.Segments.Add(new System.Windows.Media.LineSegment(new System.Windows.Point(drawCenter.X, drawCenter.Y), false));
               break;
					case EnumArc.RightSemicircle:			//1/2		右半分
               pf.StartPoint = new System.Windows.Point(drawCenter.X, 0 + nBorder / 2);
               pf.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(io_Rect.Width - nBorder / 2, drawCenter.Y), oArcSize, 0, false, System.Windows.Media.SweepDirection.Clockwise, true));
               pf.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(drawCenter.X, io_Rect.Height - nBorder / 2), oArcSize, 0, false, System.Windows.Media.SweepDirection.Clockwise, true));
               break;
					case EnumArc.LowerSemicircle:			//1/2		下半分
               pf.StartPoint = new System.Windows.Point(io_Rect.Width - nBorder / 2, drawCenter.Y);
               pf.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(drawCenter.X, io_Rect.Height - nBorder / 2), oArcSize, 0, false, System.Windows.Media.SweepDirection.Clockwise, true));
               pf.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(0 + nBorder / 2, drawCenter.Y), oArcSize, 0, false, System.Windows.Media.SweepDirection.Clockwise, true));
               break;
					case EnumArc.LeftSemicircle:			//1/2		左半分
               pf.StartPoint = new System.Windows.Point(drawCenter.X, io_Rect.Height - nBorder / 2);
               pf.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(0 + nBorder / 2, drawCenter.Y), oArcSize, 0, false, System.Windows.Media.SweepDirection.Clockwise, true));
               pf.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(drawCenter.X, 0 + nBorder / 2), oArcSize, 0, false, System.Windows.Media.SweepDirection.Clockwise, true));
               break;
					case EnumArc.UpperSemicircle:			//1/2		上半分
               pf.StartPoint = new System.Windows.Point(0 + nBorder / 2, drawCenter.Y);
               pf.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(drawCenter.X, 0 + nBorder / 2), oArcSize, 0, false, System.Windows.Media.SweepDirection.Clockwise, true));
               pf.Segments.Add(new System.Windows.Media.ArcSegment(new System.Windows.Point(io_Rect.Width - nBorder / 2, drawCenter.Y), oArcSize, 0, false, System.Windows.Media.SweepDirection.Clockwise, true));
               break;
					default:
						// Any other arc value, including a full circle, leaves pf null, and the
						// whole ellipse eg is drawn instead.
						pf = null;
						break;
				}


				//ここで背景描画 Banner Print の場合は透明
				using (System.Windows.Media.DrawingContext dc = oGroup.Open())
				{
					// The printer device type paints the whole rectangle with the off colour
					// first. Other device types pass neither a brush nor a pen.
					if (oDeviceType == EnumDeviceType.TelriviaPrinter)
					{
						dc.DrawRectangle(OffBrush, null, io_Rect);
					}
					else
					{
						dc.DrawRectangle(null, null, io_Rect);
					}
					if (pf == null)
					{
						if (bIsBackground)
						{
							// In background mode the opacity is pushed before the fill, so the
							// fill is drawn at the on colour's alpha.
							dc.PushOpacity(nOpacity);
							dc.DrawGeometry(OnParallelColorBrush, null, eg);
						}
						else
						{
							// With a border, the interior fill is drawn at full opacity and only
							// the border stroke is drawn at nOpacity.
							dc.DrawGeometry(OnParallelColorBrush, null, eg);
							dc.PushOpacity(nOpacity);
							dc.DrawGeometry(null, pen, eg);
						}
					}
					else
					{
						System.Windows.Media.PathGeometry pg = new System.Windows.Media.PathGeometry();
						pg.Figures.Add(pf);
						if (bIsBackground)
						{
							dc.PushOpacity(nOpacity);
							dc.DrawGeometry(OnParallelColorBrush, null, pg);
						}
						else
						{
							dc.DrawGeometry( OnParallelColorBrush, null, pg);

							dc.PushOpacity(nOpacity);
							dc.DrawGeometry(null, pen, pg);
						}
					}
					// One Pop balances the single PushOpacity that each branch performs.
					dc.Pop();
				}


				// Collects rectangles that cover the parts of the bounding box outside the chosen
				// arc. The clip step subtracts them from the border band.
				System.Windows.Media.GeometryGroup io_HatchGeometry;
				io_HatchGeometry = new System.Windows.Media.GeometryGroup();
				io_HatchGeometry.FillRule = System.Windows.Media.FillRule.Nonzero;

				switch (oCircle.Arc)
				{
					case EnumArc.UpperRightQuadrant:		//1/4　　　　右上
						io_HatchGeometry.Children.Add(new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0, 0, drawCenter.X, io_Rect.Height)));
						// For the upper-right quadrant, the left half and the lower half of the
						// box together cover everything except that quadrant.
						io_HatchGeometry.Children.Add(new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0, drawCenter.Y, io_Rect.Width, drawCenter.Y)));
						break;
					case EnumArc.LowerRightQuadrant:		//1/4　　　　右下
						io_HatchGeometry.Children.Add(new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0, 0, drawCenter.X, io_Rect.Height)));
						io_HatchGeometry.Children.Add(new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0, 0, io_Rect.Width, drawCenter.Y)));
						break;
					case EnumArc.LowerLeftQuadrant:			//1/4　　　　左下
						io_HatchGeometry.Children.Add(new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(drawCenter.X, 0, drawCenter.X, io_Rect.Height)));
						io_HatchGeometry.Children.Add(new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0, 0, io_Rect.Width, drawCenter.Y)));
						break;
					case EnumArc.UpperLeftQuadrant:			//1/4		左上
						io_HatchGeometry.Children.Add(new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(drawCenter.X, 0, drawCenter.X, io_Rect.Height)));
						io_HatchGeometry.Children.Add(new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0, drawCenter.Y, io_Rect.Width, drawCenter.Y)));
						break;
					case EnumArc.RightSemicircle:			//1/2		右半分
						io_HatchGeometry.Children.Add(new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0, 0, drawCenter.X, io_Rect.Height)));
						break;
					case EnumArc.LowerSemicircle:			//1/2		下半分 
						io_HatchGeometry.Children.Add(new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0, 0, io_Rect.Width, drawCenter.Y)));
						break;
					case EnumArc.LeftSemicircle:			//1/2		左半分 
						io_HatchGeometry.Children.Add(new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(drawCenter.X, 0, drawCenter.X, io_Rect.Height)));
						break;
					case EnumArc.UpperSemicircle:			//1/2		上半分
						io_HatchGeometry.Children.Add(new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0, drawCenter.Y, io_Rect.Width, drawCenter.Y)));
						break;
				}

				//クリップ処理
				if (bPaintWhite)
				{
					// Used only when the on colour is fully transparent. The clip is the rectangle
					// minus the pen-widened outline, after the arc's excluded parts are removed
					// from that outline. As a result, the visible border band is cut out of the
					// control's clip.
					System.Windows.Media.EllipseGeometry io_OutLineEllipseGeometry;
					io_OutLineEllipseGeometry = new System.Windows.Media.EllipseGeometry(drawCenter, drawCenter.X - nBorder / 2, drawCenter.Y - nBorder / 2);

                    System.Windows.Media.Geometry io_BorderGeometry = io_OutLineEllipseGeometry.GetWidenedPathGeometry(pen);

                    System.Windows.Media.Geometry io_ExcludeGeometry = System.Windows.Media.Geometry.Combine(io_BorderGeometry, io_HatchGeometry, System.Windows.Media.GeometryCombineMode.Exclude, null);

                    oClipGeometry = System.Windows.Media.Geometry.Combine(new System.Windows.Media.RectangleGeometry(io_Rect), io_ExcludeGeometry,
                        System.Windows.Media.GeometryCombineMode.Exclude, null);

				}


				// The brush wraps the same group that the instance Show keeps in DrawGroup.
				System.Windows.Media.Brush io_Brush = new System.Windows.Media.DrawingBrush(oGroup);

				return io_Brush;
			}
			catch
			{
			}

			// Exceptions are swallowed here, so callers must handle a null brush.
			return null;
		}


		/// <summary>
		/// Replays the stored drawings directly. When DrawGroup is null, only the base rendering
		/// runs.
		/// </summary>
		protected override void OnRender(System.Windows.Media.DrawingContext dc)
		{
			//透明色（白のみ）ならこれは不要
			if (DrawGroup != null)
			{
				foreach (Drawing o in DrawGroup.Children)
				{
					dc.DrawDrawing(o);
				}
			}

			base.OnRender(dc);
		}

		#endregion メソッド

	}
}
