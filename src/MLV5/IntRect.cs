/*
 * An integer rectangle value type with an empty flag kept apart from its size, convertible to and
 * from WPF Rect and Int32Rect. Constructors turn point pairs and vectors into a top-left origin
 * with a non-negative size, and they turn doubles into integers with Round, or with Floor and
 * Ceiling when expand is given. The X, Y, Width and Height setters clear the empty flag. Left,
 * Top, Right and Bottom move one edge, keep the opposite edge and leave the flag as it is.
 * Contains, Intersect and Union honor the flag, while Equals and GetHashCode ignore it.
 */
using System;
using System.Text;
using Int32Rect = System.Windows.Int32Rect;

namespace TELRIVIA.MLV5
{
	/// <summary>矩形を表します。</summary>
	/// <remarks>座標はすべて整数値とします。</remarks>
	public struct IntRect
	{
		//--------------------------------------------------
		//  フィールド
		//--------------------------------------------------

		/// <summary>空かどうかを示す値が設定されます。</summary>
		private bool m_bEmpty;

		/// <summary>X座標が設定されます。</summary>
		private int m_nX;

		/// <summary>Y座標が設定されます。</summary>
		private int m_nY;

		/// <summary>幅が設定されます。</summary>
		private int m_nWidth;

		/// <summary>高さが設定されます。</summary>
		private int m_nHeight;

		//--------------------------------------------------
		//  プロパティ
		//--------------------------------------------------

		/// <summary>空の矩形を取得します。</summary>
		/// <returns>空の矩形。</returns>
		public static IntRect Empty
		{
			get
			{
				// Empty has IsEmpty true and all values zero. default(IntRect) is instead a
				// non-empty zero-size rectangle at the origin.
				return new IntRect( true );
			}
		}

		//--------------------------------------------------
		//  初期化
		//--------------------------------------------------

		/// <summary>空かどうかを指定して矩形構造体を初期化します。</summary>
		/// <param name="bEmpty">空かどうかを示す値。</param>
		public IntRect( bool bEmpty = false )
		{
			m_bEmpty = bEmpty;
			m_nX = 0;
			m_nY = 0;
			m_nWidth = 0;
			m_nHeight = 0;
		}

		/// <summary>指定したサイズを持つ矩形構造体を初期化します。</summary>
		/// <param name="oSize">矩形のサイズ。</param>
		public IntRect( IntSize oSize )
		{
			// Only a size is given, so the origin is (0,0).
			m_bEmpty = false;
			m_nX = 0;
			m_nY = 0;
			m_nWidth = oSize.Width;
			m_nHeight = oSize.Height;
		}

		/// <summary>指定した座標を持つ矩形構造体を初期化します。</summary>
		/// <param name="oPoint">矩形の座標。</param>
		public IntRect( IntPoint oPoint )
		{
			// This is a zero-size rectangle that is not empty, so Contains is true for that same
			// point.
			m_bEmpty = false;
			m_nX = oPoint.X;
			m_nY = oPoint.Y;
			m_nWidth = 0;
			m_nHeight = 0;
		}

		/// <summary>指定した２つの座標を持つ矩形構造体を初期化します。</summary>
		/// <param name="oPoint1">矩形の座標１。</param>
		/// <param name="oPoint2">矩形の座標２。</param>
		public IntRect( IntPoint oPoint1, IntPoint oPoint2 )
		{
			m_bEmpty = false;
			// Taking the minimum and the absolute difference works in any point order. For
			// example, (5,2) and (1,7) give X=1, Y=2, W=4, H=5.
			m_nX = Math.Min( oPoint1.X, oPoint2.X );
			m_nY = Math.Min( oPoint1.Y, oPoint2.Y );
			m_nWidth = Math.Abs( oPoint1.X - oPoint2.X );
			m_nHeight = Math.Abs( oPoint1.Y - oPoint2.Y );
		}

		/// <summary>指定した左上の座標と幅と高さを持つ矩形構造体を初期化します。</summary>
		/// <param name="oLocation">矩形の左上の座標。</param>
		/// <param name="oSize">矩形のサイズ。</param>
		public IntRect( IntPoint oLocation, IntSize oSize )
		{
			m_bEmpty = false;
			m_nX = oLocation.X;
			m_nY = oLocation.Y;
			m_nWidth = oSize.Width;
			m_nHeight = oSize.Height;
		}

		/// <summary>指定した座標と移動ベクトルを持つ矩形構造体を初期化します。</summary>
		/// <param name="oPoint">矩形の座標。</param>
		/// <param name="oVector">移動ベクトル。</param>
		public IntRect( IntPoint oPoint, IntVector oVector )
		{
			m_bEmpty = false;
			// A negative component moves the origin back and flips the size. For example, point
			// (10,10) with vector (-3,4) gives X=7, W=3, Y=10, H=4.
			if( oVector.X < 0 )
			{
				m_nX = oPoint.X + oVector.X;
				m_nWidth = -oVector.X;
			}
			else
			{
				m_nX = oPoint.X;
				m_nWidth = oVector.X;
			}
			if( oVector.Y < 0 )
			{
				m_nY = oPoint.Y + oVector.Y;
				m_nHeight = -oVector.Y;
			}
			else
			{
				m_nY = oPoint.Y;
				m_nHeight = oVector.Y;
			}
		}

		/// <summary>指定した左上の座標と幅と高さを持つ矩形構造体を初期化します。</summary>
		/// <param name="nX">矩形の左上の座標のX座標。</param>
		/// <param name="nY">矩形の左上の座標のY座標。</param>
		/// <param name="nWidth">矩形の幅。</param>
		/// <param name="nHeight">矩形の高さ。</param>
		public IntRect( int nX, int nY, int nWidth, int nHeight )
		{
			m_bEmpty = false;
			m_nX = nX;
			m_nY = nY;
			m_nWidth = nWidth;
			m_nHeight = nHeight;
		}

		/// <summary>指定した左上の座標と幅と高さを持つ矩形構造体を初期化します。</summary>
		/// <param name="nX">矩形の左上の座標のX座標。</param>
		/// <param name="nY">矩形の左上の座標のY座標。</param>
		/// <param name="nWidth">矩形の幅。</param>
		/// <param name="nHeight">矩形の高さ。</param>
		public IntRect( double nX, double nY, double nWidth, double nHeight )
		{
			m_bEmpty = false;
			// Math.Round rounds midpoints to even and each value is rounded on its own. For
			// example, X=0.5 and W=0.5 give X=0 and W=0.
			m_nX = (int)Math.Round( nX );
			m_nY = (int)Math.Round( nY );
			m_nWidth = (int)Math.Round( nWidth );
			m_nHeight = (int)Math.Round( nHeight );
		}

		/// <summary>指定した左上の座標と幅と高さを持つ矩形構造体を初期化します。</summary>
		/// <param name="nX">矩形の左上の座標のX座標。</param>
		/// <param name="nY">矩形の左上の座標のY座標。</param>
		/// <param name="nWidth">矩形の幅。</param>
		/// <param name="nHeight">矩形の高さ。</param>
		/// <param name="bExpand">拡張するかどうかを示す値。</param>
		public IntRect( double nX, double nY, double nWidth, double nHeight, bool bExpand )
		{
			m_bEmpty = false;
			// Expand floors the origin and ceils the far edge, while the other branch does the
			// opposite. The size is taken from the far edge, so for X=0.5, W=1.0 expand gives
			// X=0, W=2, ending at 2 while the source ends at 1.5.
			if( bExpand )
			{
				m_nX = (int)Math.Floor(   nX );
				m_nY = (int)Math.Floor(   nY );
				m_nWidth =  (int)Math.Ceiling( nX + nWidth ) - m_nX;
				m_nHeight = (int)Math.Ceiling( nY + nHeight ) - m_nY;
			}
			else
			{
				// Without expand, a span narrower than one whole unit can give width 0 or less.
				// For example, X=0.2 and W=0.5 give X=1 and W=floor(0.7)-1=-1.
				m_nX = (int)Math.Ceiling( nX );
				m_nY = (int)Math.Ceiling( nY );
				m_nWidth =  (int)Math.Floor(   nX + nWidth ) - m_nX;
				m_nHeight = (int)Math.Floor(   nY + nHeight ) - m_nY;
			}
		}

		/// <summary>指定した矩形に変換する。</summary>
		/// <param name="oRect">値をコピーする矩形。</param>
		public IntRect( System.Windows.Rect oRect )
		{
			m_bEmpty = oRect.IsEmpty;
			m_nX = (int)Math.Round( oRect.X );
			m_nY = (int)Math.Round( oRect.Y );
			m_nWidth = (int)Math.Round( oRect.Width );
			m_nHeight = (int)Math.Round( oRect.Height );
		}

		/// <summary>指定した矩形に変換する。</summary>
		/// <param name="oRect">値をコピーする矩形。</param>
		/// <param name="bExpand">拡張するかどうかを示す値。</param>
		public IntRect( System.Windows.Rect oRect, bool bExpand )
			: this( oRect.X, oRect.Y, oRect.Width, oRect.Height, bExpand )
		{
			// The chained constructor sets the flag to false, so it is overwritten here from the
			// source Rect.
			m_bEmpty = oRect.IsEmpty;
		}

		/// <summary>結果の矩形を作ります</summary>
		/// <param name="oRect">値をコピーする矩形。</param>
		/// <param name="oVector">変動するベクトル。</param>
		public IntRect( IntRect oRect, IntVector oVector )
		{
			// The moved copy keeps the source's empty flag and size.
			m_bEmpty = oRect.IsEmpty;
			this.m_nX = oRect.X + oVector.X;
			this.m_nY = oRect.Y + oVector.Y;
			this.m_nWidth = oRect.Width;
			this.m_nHeight = oRect.Height;
		}

		//--------------------------------------------------
		//  プロパティ
		//--------------------------------------------------

		/// <summary>空かどうかを取得します。</summary>
		/// <returns>空ならtrue。</returns>
		public bool IsEmpty{ get{ return m_bEmpty; } }

		/// <summary>矩形左上のX座標を取得または設定します。</summary>
		/// <value>矩形左上のX座標。</value>
		public int X
		{
			get
			{
				return m_nX;
			}
			set
			{
				// Setting any of X, Y, Width or Height turns an empty rectangle into a real one.
				m_nX = value;
				m_bEmpty = false;
			}
		}

		/// <summary>矩形左上のY座標を取得または設定します。</summary>
		/// <value>矩形左上のY座標。</value>
		public int Y
		{
			get
			{
				return m_nY;
			}
			set
			{
				m_nY = value;
				m_bEmpty = false;
			}
		}

		/// <summary>矩形の幅を取得または設定します。</summary>
		/// <value>矩形の幅。</value>
		public int Width
		{
			get
			{
				return m_nWidth;
			}
			set
			{
				m_nWidth = value;
				m_bEmpty = false;
			}
		}

		/// <summary>矩形の高さを取得または設定します。</summary>
		/// <value>矩形の高さ。</value>
		public int Height
		{
			get
			{
				return m_nHeight;
			}
			set
			{
				m_nHeight = value;
				m_bEmpty = false;
			}
		}

		/// <summary>矩形の左のX座標を取得または設定します。</summary>
		/// <value>矩形の左のX座標。</value>
		public int Left
		{
			get
			{
				return m_nX;
			}
			set
			{
				// The right edge stays fixed. For example, X=10 and W=5 (right 15) with Left set
				// to 12 give W=3, and the right edge is still 15.
				m_nWidth += m_nX - value;
				m_nX = value;
			}
		}

		/// <summary>矩形の上のY座標を取得または設定します。</summary>
		/// <value>矩形の上のY座標。</value>
		public int Top
		{
			get
			{
				return m_nY;
			}
			set
			{
				// The bottom edge stays fixed, in the same way as the Left setter.
				m_nHeight += m_nY - value;
				m_nY = value;
			}
		}

		/// <summary>矩形の右のX座標を取得または設定します。</summary>
		/// <value>矩形の右のX座標。</value>
		public int Right
		{
			get
			{
				return m_nX + m_nWidth;
			}
			set
			{
				// X stays fixed, so a Right value smaller than X gives a negative width.
				m_nWidth = value - m_nX;
			}
		}

		/// <summary>矩形の下のY座標を取得または設定します。</summary>
		/// <value>矩形の下のY座標。</value>
		public int Bottom
		{
			get
			{
				return m_nY + m_nHeight;
			}
			set
			{
				m_nHeight = value - m_nY;
			}
		}

		/// <summary>矩形の左上の座標を表す構造体を取得または設定します。</summary>
		/// <value>矩形の左上の座標を表す構造体。</value>
		public IntPoint Location{ get{ return new IntPoint( m_nX, m_nY ); } set{ m_nX = value.X; m_nY = value.Y; } }

		/// <summary>矩形のサイズを表す構造体を取得または設定します。</summary>
		/// <value>矩形のサイズを表す構造体。</value>
		public IntSize Size{ get{ return new IntSize( m_nWidth, m_nHeight ); } set{ m_nWidth = value.Width; m_nHeight = value.Height; } }

		/// <summary>矩形の中心のX座標を取得します。</summary>
		/// <value>矩形の中心のX座標。</value>
		public double CenterX{ get{ return m_nX + m_nWidth / 2.0; } }

		/// <summary>矩形の中心のY座標を取得します。</summary>
		/// <value>矩形の中心のY座標。</value>
		public double CenterY{ get{ return m_nY + m_nHeight / 2.0; } }
		
		/// <summary>矩形の中心の座標を表す構造体を取得します。</summary>
		/// <value>矩形の中心の座標を表す構造体。</value>
		public IntPoint Center{ get{ return new IntPoint( CenterX, CenterY ); } }

		/// <summary>矩形の左上の座標を表す構造体を取得または設定します。</summary>
		/// <value>矩形の左上の座標を表す構造体。</value>
		public IntPoint TopLeft{ get{ return new IntPoint( Left, Top ); } set{ Left = value.X; Top = value.Y; } }
		
		/// <summary>矩形の右上の座標を表す構造体を取得または設定します。</summary>
		/// <value>矩形の右上の座標を表す構造体。</value>
		public IntPoint TopRight{ get{ return new IntPoint( Right, Top ); } set{ Right = value.X; Top = value.Y; } }
		
		/// <summary>矩形の上端の中央の座標を表す構造体を取得します。</summary>
		/// <value>矩形の上端の中央の座標を表す構造体。</value>
		public IntPoint TopCenter{ get{ return new IntPoint( CenterX, Top ); } }
		
		/// <summary>矩形の左端の中央の座標を表す構造体を取得します。</summary>
		/// <value>矩形の左端の中央の座標を表す構造体。</value>
		public IntPoint MiddleLeft{ get{ return new IntPoint( Left, CenterY ); } }
		
		/// <summary>矩形の右端の中央の座標を表す構造体を取得します。</summary>
		/// <value>矩形の右端の中央の座標を表す構造体。</value>
		public IntPoint MiddleRight{ get{ return new IntPoint( Right, CenterY ); } }
		
		/// <summary>矩形の下端の中央の座標を表す構造体を取得します。</summary>
		/// <value>矩形の下端の中央の座標を表す構造体。</value>
		public IntPoint BottomCenter{ get{ return new IntPoint( CenterX, Bottom ); } }
		
		/// <summary>矩形の左下の座標を表す構造体を取得または設定します。</summary>
		/// <value>矩形の左下の座標を表す構造体。</value>
		public IntPoint BottomLeft{ get{ return new IntPoint( Left, Bottom ); } set{ Left = value.X; Bottom = value.Y; } }

		/// <summary>矩形の右下の座標を表す構造体を取得または設定します。</summary>
		/// <value>矩形の右下の座標を表す構造体。</value>
		public IntPoint BottomRight{ get{ return new IntPoint( Right, Bottom ); } set{ Right = value.X; Bottom = value.Y; } }

		//--------------------------------------------------
		//  即値変換
		//--------------------------------------------------

		/// <summary>指定した矩形に変換する。</summary>
		/// <returns>変換後の矩形。</returns>
		public System.Windows.Rect ToRect()
		{
			// The empty flag is lost, so Empty becomes Rect(0,0,0,0) rather than Rect.Empty. A
			// negative width or height makes WPF's Rect constructor throw ArgumentException.
			return new System.Windows.Rect(X, Y, Width, Height);
		}

		/// <summary>指定した矩形に変換する。</summary>
		/// <returns>変換後の矩形。</returns>
		public Int32Rect ToRect32()
		{
			// As with ToRect, the empty flag is not carried over.
			return new Int32Rect(X, Y, Width, Height);
		}

		/// <summary>指定した矩形に変換する。</summary>
		/// <param name="oRect">値をコピーする矩形。</param>
		/// <returns>変換後の矩形。</returns>
		public static Int32Rect ToRect32(System.Windows.Rect oRect)
		{
			// Goes through the rounding constructor, so each coordinate is rounded to the nearest
			// integer with midpoints to even.
			return (new IntRect(oRect)).ToRect32();
		}

		/// <summary>指定した座標が矩形内にあるかどうかを判断します。</summary>
		/// <param name="oPoint">対象となる座標を表す構造体。</param>
		/// <returns>矩形内にあればtrue。</returns>
		public bool Contains( IntPoint oPoint )
		{
			// A point is checked as a zero-size rectangle, so the right and bottom edges count as
			// inside. For example, X=0, W=10 contains x=10.
			return Contains( oPoint.X, oPoint.Y, 0, 0 );
		}

		/// <summary>指定した矩形が矩形内にあるかどうかを判断します。</summary>
		/// <param name="oRect">対象となる矩形。</param>
		/// <returns>矩形内にあればtrue。</returns>
		public bool Contains( IntRect oRect )
		{
			return Contains( oRect.X, oRect.Y, oRect.Width, oRect.Height );
		}

		/// <summary>指定した座標が矩形内にあるかどうかを判断します。</summary>
		/// <param name="nX">対象となる座標のX座標。</param>
		/// <param name="nY">対象となる座標のY座標。</param>
		/// <returns>矩形内にあればtrue。</returns>
		public bool Contains( int nX, int nY )
		{
			return Contains( nX, nY, 0, 0 );
		}

		/// <summary>指定した矩形が矩形内にあるかどうかを判断します。</summary>
		/// <param name="nX">対象となる矩形のX座標。</param>
		/// <param name="nY">対象となる矩形のY座標。</param>
		/// <param name="nWidth">対象となる矩形の幅。</param>
		/// <param name="nHeight">対象となる矩形の高さ。</param>
		/// <returns>矩形内にあればtrue。</returns>
		private bool Contains( int nX, int nY, int nWidth, int nHeight )
		{
			// An empty rectangle contains nothing. The argument's own empty flag is not checked,
			// only its coordinates.
			if( m_bEmpty )
			{
				return false;
			}
			// The target must start at or after this left edge and end at or before this right
			// edge. For example, (0,0,10,10) rejects (5,0,6,1) because 5+6=11 > 10.
			if( nX < m_nX || m_nX + m_nWidth < nX + nWidth )
			{
				return false;
			}
			if( nY < m_nY || m_nY + m_nHeight < nY + nHeight )
			{
				return false;
			}
			return true;
		}

		//--------------------------------------------------
		//  派生矩形生成
		//--------------------------------------------------

		/// <summary>位置は同じでサイズは指定した値の矩形を取得します。</summary>
		/// <param name="oSize">サイズを表す構造体。</param>
		/// <returns>位置は同じでサイズは指定した値の矩形。</returns>
		public IntRect GetRect( IntSize oSize )
		{
			return new IntRect( X, Y, oSize.Width, oSize.Height );
		}

		//--------------------------------------------------
		//  即値変換
		//--------------------------------------------------

		/// <summary>指定したオブジェクトが現在のインスタンスと等しいかどうかを判断します。</summary>
		/// <param name="oObject">インスタンスと比較するオブジェクト。</param>
		/// <returns>指定したオブジェクトが現在のインスタンスと等しければtrue。</returns>
		public override bool Equals( object oObject )
		{
			// Equality ignores the empty flag, so Empty equals new IntRect(0,0,0,0).
			return oObject is IntRect && Equals( (IntRect)oObject );
		}

		/// <summary>指定したオブジェクトが現在のインスタンスと等しいかどうかを判断します。</summary>
		/// <param name="oObject">インスタンスと比較するオブジェクト。</param>
		/// <returns>指定したオブジェクトが現在のインスタンスと等しければtrue。</returns>
		public bool Equals( IntRect oObject )
		{
			return X.Equals( oObject.X ) && Y.Equals( oObject.Y ) && Width.Equals( oObject.Width ) && Height.Equals( oObject.Height );
		}

		/// <summary>現在のインスタンスのハッシュコードを取得します。</summary>
		/// <returns>現在のインスタンスのハッシュコード。</returns>
		public override int GetHashCode()
		{
			// Equal rectangles give equal hashes. Different ones may collide: (1,2,1,2) and
			// (0,0,0,0) both give 0.
			return X ^ Y ^ Width ^ Height;
		}

		/// <summary>現在の矩形を表す文字列を取得します。</summary>
		/// <returns>現在の矩形を表す文字列。</returns>
		public override string ToString()
		{
			// Produces "X,Y,Width,Height", for example "1,2,3,4". The empty flag is not shown.
			StringBuilder oBuilder = new StringBuilder();
			oBuilder.Append( X );
			oBuilder.Append( ',' );
			oBuilder.Append( Y );
			oBuilder.Append( ',' );
			oBuilder.Append( Width );
			oBuilder.Append( ',' );
			oBuilder.Append( Height );
			return oBuilder.ToString();
		}

		//--------------------------------------------------
		//  取得
		//--------------------------------------------------

		/// <summary>指定した矩形の共通領域を取得します。</summary>
		/// <param name="oRect1">矩形１。</param>
		/// <param name="oRect2">矩形２。</param>
		/// <returns>矩形の共通領域。</returns>
		public static IntRect Intersect( IntRect oRect1, IntRect oRect2 )
		{
			// Disjoint rectangles give WPF Rect.Empty, which maps to an IntRect with IsEmpty true;
			// an empty one has no area to share (ToRect drops its flag).
			if( oRect1.IsEmpty || oRect2.IsEmpty )
			{
				return Empty;
			}
			return new IntRect( System.Windows.Rect.Intersect( oRect1.ToRect(), oRect2.ToRect() ) );
		}

		//--------------------------------------------------

		/// <summary>幅と高さを拡大します。</summary>
		/// <param name="oSize">拡大する幅と高さを表す構造体。</param>
		public void Inflate( IntSize oSize )
		{
			// Only the size grows. The origin and the empty flag stay, so inflating Empty leaves
			// it empty, and negative values shrink the rectangle.
			m_nWidth += oSize.Width;
			m_nHeight += oSize.Height;
		}

		//--------------------------------------------------

		/// <summary>座標を移動します。</summary>
		/// <param name="oVector">移動ベクトル。</param>
		public void Offset( IntVector oVector )
		{
			// The origin shifts while the size and the empty flag are unchanged.
			m_nX += oVector.X;
			m_nY += oVector.Y;
		}

		//--------------------------------------------------

		/// <summary>指定した座標を含むように拡張します。</summary>
		/// <param name="oPoint">矩形に含める座標。</param>
		public void Union( IntPoint oPoint )
		{
			if( m_bEmpty )
			{
				// Width and height are left as they were, which for Empty is zero, so the result
				// is a zero-size rectangle at the point.
				m_nX = oPoint.X;
				m_nY = oPoint.Y;
				m_bEmpty = false;
			}
			else
			{
				// For example, (0,0,4,4) with point (6,-2) gives left 0, right 6, top -2 and
				// bottom 4, so the result is (0,-2,6,6).
				int nLeft = Math.Min( Left, oPoint.X );
				int nRight = Math.Max( Right, oPoint.X );
				m_nX = nLeft;
				m_nWidth = nRight - nLeft;
				int nTop = Math.Min( Top, oPoint.Y );
				int nBottom = Math.Max( Bottom, oPoint.Y );
				m_nY = nTop;
				m_nHeight = nBottom - nTop;
			}
		}

		/// <summary>指定した矩形を含むように拡張します。</summary>
		/// <param name="oRect">矩形に含める矩形。</param>
		public void Union( IntRect oRect )
		{
			// An empty argument adds nothing; an empty target takes the other rectangle whole.
			if( oRect.IsEmpty )
			{
				return;
			}
			if( m_bEmpty )
			{
				m_nX = oRect.X;
				m_nY = oRect.Y;
				m_nWidth = oRect.Width;
				m_nHeight = oRect.Height;
				m_bEmpty = false;
			}
			else
			{
				// For example, (0,0,2,2) united with (5,5,1,1) gives right 6 and bottom 6, so the
				// result is (0,0,6,6).
				int nLeft = Math.Min( Left, oRect.Left );
				int nRight = Math.Max( Right, oRect.Right );
				m_nX = nLeft;
				m_nWidth = nRight - nLeft;
				int nTop = Math.Min( Top, oRect.Top );
				int nBottom = Math.Max( Bottom, oRect.Bottom );
				m_nY = nTop;
				m_nHeight = nBottom - nTop;
			}
		}
	}
}
