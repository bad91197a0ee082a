//-------------------------------------------------------------------------
// 数値関係のライブラリ
//-------------------------------------------------------------------------
using System; using System.IO;
using System.Threading; using System.ComponentModel;
using System.Collections; using System.Collections.Generic;
using System.Windows; using System.Windows.Controls; using System.Windows.Media; using System.Windows.Input; using System.Windows.Shapes;
using System.Windows.Media.Imaging; using System.Windows.Documents;
using System.Data; using System.Data.SqlClient;



namespace TELRIVIA.MLV5
{
	/// <summary>
	/// 数値関係のメソッドを定義したライブラリクラスです。
	/// </summary>
	public sealed class LibNumber<T> where T : IComparable
	{
		/// <summary>
		/// Returns the smaller argument as judged by CompareTo. On a tie nValue1 is returned, so
		/// GetSmall(3, 3) gives the first 3.
		/// </summary>
		static public T GetSmall(T nValue1, T nValue2)
		{
			if (nValue1.CompareTo(nValue2) > 0)
			{ return nValue2; }
			else
			{ return nValue1; }
		}

		/// <summary>
		/// Mirror of GetSmall: nValue2 is returned only when it is strictly greater, so ties also
		/// return nValue1.
		/// </summary>
		static public T GetLarge(T nValue1, T nValue2)
		{
			if (nValue1.CompareTo(nValue2) < 0)
			{ return nValue2; }
			else
			{ return nValue1; }
		}

		/// <summary>
		/// Both bounds are inclusive. If nMinValue is above nMaxValue, no value can satisfy both
		/// tests and the result is false.
		/// </summary>
		static public bool IsWithin(T nValue, T nMinValue, T nMaxValue)
		{
			if (nValue.CompareTo(nMinValue) >= 0 &&
				nValue.CompareTo(nMaxValue) <= 0)
			{ return true; }
			return false;
		}

		/// <summary>
		/// Compares magnitudes but returns the caller's signed value: (-3, 2) gives 2, and (-2, 2)
		/// gives -2 because ties keep nValue1. These float helpers do not use T, yet callers still
		/// have to close the generic type, for example LibNumber&lt;int&gt;.
		/// </summary>
		static public float GetAbsSmall(float nValue1, float nValue2)
		{
			float nValueA = Math.Abs(nValue1);
			float nValueB = Math.Abs(nValue2);

			if (nValueA.CompareTo(nValueB) > 0)
			{ return nValue2; }
			else
			{ return nValue1; }
		}

		/// <summary>
		/// Same magnitude test as GetAbsSmall, reversed: (-3, 2) gives -3, and equal magnitudes
		/// again return nValue1.
		/// </summary>
		static public float GetAbsLarge(float nValue1, float nValue2)
		{
			float nValueA = Math.Abs(nValue1);
			float nValueB = Math.Abs(nValue2);

			if (nValueA.CompareTo(nValueB) < 0)
			{ return nValue2; }
			else
			{ return nValue1; }
		}

		/// <summary>
		/// A null value, and any value Convert.ToInt16 rejects, falls back to nDefault. That covers
		/// strings that do not parse and numbers outside the short range. With the range 0..100,
		/// "12" gives 12 and "200" gives nDefault.
		/// </summary>
		public static short GetRangeValue(object oValue, short nMin, short nMax, short nDefault)
		{
			if (oValue == null) return nDefault;
			try
			{
				short nVal = Convert.ToInt16(oValue);
				if (nMin <= nVal && nVal <= nMax) return nVal;
				return nDefault;
			}
			catch
			{
				// 変換失敗の場合は何もしない
			}
			return nDefault;
		}

		/// <summary>
		/// Int32 version of the same rule. Convert.ToInt32 rounds a fractional value before the
		/// inclusive range check, so 3.7 is tested as 4.
		/// </summary>
		public static int GetRangeValue(object oValue, int nMin, int nMax, int nDefault)
		{
			if (oValue == null) return nDefault;
			try
			{
				int nVal = Convert.ToInt32(oValue);
				if (nMin <= nVal && nVal <= nMax) return nVal;
				return nDefault;
			}
			catch
			{
				// 変換失敗の場合は何もしない
			}
			return nDefault;
		}

		/// <summary>
		/// Generic version without conversion, with inclusive bounds. A null nValue makes CompareTo
		/// throw, and the catch turns that into nDefault.
		/// </summary>
		public static T GetRangeValue(T nValue, T nMin, T nMax, T nDefault)
		{
			try
			{
				if (nValue.CompareTo(nMin) < 0) { return nDefault; }
				if (nValue.CompareTo(nMax) > 0) { return nDefault; }
				return nValue;
			}
			catch
			{
				// 変換失敗の場合は何もしない
				return nDefault;
			}
		}

		/// <summary>
		/// Rounds half away from zero at nDigits decimals. With 1 digit, 1.25 gives floor(12.5 +
		/// 0.5) / 10 = 1.3 and -1.25 gives ceiling(-12.5 - 0.5) / 10 = -1.3. A negative nDigits
		/// rounds to tens, hundreds and so on.
		/// </summary>
		static public double ToHalfAdjust(double nValue, int nDigits)
		{
			double nDig = Math.Pow(10.0, (double)nDigits);
			if (nValue > 0)
			{ return Math.Floor(nValue * nDig + 0.5) / nDig; }
			else
			{ return Math.Ceiling(nValue * nDig - 0.5) / nDig; }
		}

		/// <summary>
		/// Rounds away from zero. At 1 digit, 1.21 becomes ceiling(12.1) / 10 = 1.3, and -1.21
		/// becomes floor(-12.1) / 10 = -1.3.
		/// </summary>
		static public double ToRoundUp(double nValue, int nDigits)
		{
			double nDig = Math.Pow(10.0, (double)nDigits);
			if (nValue > 0)
			{ return Math.Ceiling(nValue * nDig) / nDig; }
			else
			{ return Math.Floor(nValue * nDig) / nDig; }
		}

		/// <summary>
		/// Truncates toward zero. At 1 digit, 1.29 becomes floor(12.9) / 10 = 1.2, and -1.29
		/// becomes ceiling(-12.9) / 10 = -1.2.
		/// </summary>
		static public double ToRoundDown(double nValue, int nDigits)
		{
			double nDig = Math.Pow(10.0, (double)nDigits);
			if (nValue > 0)
			{ return Math.Floor(nValue * nDig) / nDig; }
			else
			{ return Math.Ceiling(nValue * nDig) / nDig; }
		}

		/// <summary>
		/// Dispatch needs the exact boxed type. A boxed ushort, uint or ulong falls through to the
		/// null result, just like null or any other type.
		/// </summary>
		static public List<bool> GetBits(object oValue)
		{
			if (oValue is byte)
			{
				return GetBits((byte)oValue);
			}
			if (oValue is short)
			{
				return GetBits((short)oValue);
			}
			if (oValue is int)
			{
				//Int型のビット操作の場合
				return GetBits((int)oValue);
			}
			if (oValue is long)
			{
				return GetBits((long)oValue);
			}

			// データ型が不正の場合、nullを返す。
			return null;
		}

		/// <summary>
		/// Lists the bits least significant first, one entry per bit, so position i is bit i of the
		/// input. For example, 6 (binary 110) gives false, true, true, then five false.
		/// </summary>
		static public List<bool> GetBits(byte nValue)
		{
			List<bool> ret = new List<bool>(8);

			for (int i = 0; i < 8; i++)
			{
				if ((nValue & 0x01) != 0)
				{
					ret.Add(true);
				}
				else
				{
					ret.Add(false);
				}

				nValue = (byte)(nValue >> 1);
			}

			return ret;
		}

		/// <summary>
		/// Exactly 16 passes read each bit once. The arithmetic shift copies the sign bit in from
		/// the top, but those copies are never read. So -2 gives false followed by 15 true.
		/// </summary>
		static public List<bool> GetBits(short nValue)
		{
			List<bool> ret = new List<bool>(16);

			for (int i = 0; i < 16; i++)
			{
				if ((nValue & 0x01) != 0)
				{
					ret.Add(true);
				}
				else
				{
					ret.Add(false);
				}

				nValue = (short)(nValue >> 1);
			}

			return ret;
		}

		/// <summary>
		/// Same least-significant-first layout over 32 bits.
		/// </summary>
		static public List<bool> GetBits(int nValue)
		{
			List<bool> ret = new List<bool>(32);

			for (int i = 0; i < 32; i++)
			{
				if ((nValue & 0x01) != 0)
				{
					ret.Add(true);
				}
				else
				{
					ret.Add(false);
				}

				nValue = (int)(nValue >> 1);
			}

			return ret;
		}

		/// <summary>
		/// Same layout over 64 bits.
		/// </summary>
		static public List<bool> GetBits(long nValue)
		{
			List<bool> ret = new List<bool>(64);

			for (int i = 0; i < 64; i++)
			{
				if ((nValue & 0x01) != 0)
				{
					ret.Add(true);
				}
				else
				{
					ret.Add(false);
				}

				nValue = (long)(nValue >> 1);
			}

			return ret;
		}
		/// <summary>
		/// pInt32 の上位 16 ビットを返します。 
		/// </summary>
		/// <param name="nValue">Int32 のパラメータ</param>
		/// <returns>pInt32 の上位 16 ビット（HIWORD）</returns>
		static public ushort HiWord(uint nValue)
		{
			// A right shift of a uint is logical, so the upper half lands in the low 16 bits:
			// 0x80010002 gives 0x8001 and 0x12345678 gives 0x1234.
			if ((nValue & 0x80000000) == 0x80000000)
				return (ushort)(nValue >> 16);
			else
				return (ushort)((nValue >> 16) & 0xffff);
		}
		/// <summary>
		/// pInt32 の下位 16 ビットを返します。 
		/// </summary>
		/// <param name="nValue">Int32 のパラメータ</param>
		/// <returns>pInt32 の下位 16 ビット</returns>
		static public ushort LoWord(uint nValue)
		{
			// Keeps only the low 16 bits, so 0x12345678 gives 0x5678.
			return (ushort)(nValue & 0xffff);
		}
		/// <summary>
		/// 指定した 16 ビット値から 32 ビット値を生成します。下位 16 ビットは前に指定した 
		/// 16 ビット値に設定され、上位 16 ビット値は次の 16 ビット値に設定されます。
		/// </summary>
		/// <param name="nLoWord">下位のビット</param>
		/// <param name="nHiWord">上位のビット</param>
		static public Int32 MakeInt32(ushort nLoWord, ushort nHiWord)
		{
			// Both ushorts widen to int before the shift, so the result is the pattern hi:lo read
			// as a signed Int32. Lo 0x0002 with hi 0x0001 gives 65538; a hi of 0x8000 or more
			// gives a negative number.
			return ((nHiWord << 16) | (nLoWord & 0xffff));
		}

		/// <summary>
		/// 新規番号を取得する
		/// 新規番号が無い場合はfalseを返す
		/// </summary>
		/// <param name="oNumbers">登録番号</param>
		/// <param name="nNewNumber">登録された新規番号</param>
		/// <param name="nMin">登録番号の最小値</param>
		/// <param name="nMax">登録番号の最大値</param>
		/// <param name="oInvalidNumbers">使用しない番号</param>
		/// <returns>true:新規番号を取得、false:取得失敗</returns>
		public static bool GetNewNumber(List<int> oNumbers, out int nNewNumber,
				int nMin = 1, int nMax = int.MaxValue, IList<int> oInvalidNumbers = null)
		{
			// nNewNumber stays 0 whenever false is returned.
			nNewNumber = 0;

			// Picks the lowest value in [nMin, nMax] that is in neither list. With oNumbers {1, 2,
			// 4} and oInvalidNumbers {3} the result is 5. Each candidate runs a linear Contains on
			// both lists, and nMin above nMax returns false at once.
			for (int i = nMin; i <= nMax; i++)
			{
				if (oInvalidNumbers != null)
				{
					if (oInvalidNumbers.Contains(i) == true)
					{
						continue;
					}
				}

				if (oNumbers.Contains(i) == false)
				{
					nNewNumber = i;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 新規番号を取得する
		/// 新規番号が無い場合はfalseを返す
		/// </summary>
		/// <param name="oNumbers">登録番号</param>
		/// <param name="nMin">登録番号の最小値</param>
		/// <param name="nMax">登録番号の最大値</param>
		/// <param name="nLastNumber">前回取得した番号</param>
		/// <param name="oInvalidNumbers">使用しない番号</param>
		/// <param name="nNewNumber">登録された新規番号</param>
		/// <returns>true:新規番号を取得、false:取得失敗</returns>
		public static bool GetNewNumber(List<int> oNumbers,
			int nMin, int nMax, int nLastNumber, IList<int> oInvalidNumbers, out int nNewNumber)
		{
			nNewNumber = 0;

			// Searches from one past the previous number and wraps around. With range 1..5,
			// oNumbers {1, 3} and nLastNumber 3, the search starts at 4 and returns 4.
			nLastNumber++;

			// A start outside the range restarts at nMin. For example, nLastNumber 5 in 1..5 gives
			// a start of 6, which resets to 1.
			if (nLastNumber < nMin || nLastNumber > nMax)
			{
				nLastNumber = nMin;
			}

			for (int i = nLastNumber; i <= nMax; i++)
			{
				if (oInvalidNumbers != null)
				{
					if (oInvalidNumbers.Contains(i) == true)
					{
						continue;
					}
				}

				if (oNumbers.Contains(i) == false)
				{
					nNewNumber = i;
					return true;
				}
			}
			// The second pass covers nMin up to just before the start, so the previous number is
			// the last candidate tried. Together the two loops test each value in the range once.
			for (int i = nMin; i < nLastNumber; i++)
			{
				if (oInvalidNumbers != null)
				{
					if (oInvalidNumbers.Contains(i) == true)
					{
						continue;
					}
				}

				if (oNumbers.Contains(i) == false)
				{
					nNewNumber = i;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// ピクセル値をポイント値に変換する
		/// </summary>
		/// <param name="Pixel">ピクセル値</param>
		/// <param name="Dpi">解像度</param>
		/// <returns>ポイント値</returns>
		public static double PixelToPoint(double Pixel, double Dpi)
		{
			// Uses 72 points per inch, so 96 pixels at 96 dpi give 72 points. A Dpi of 0 divides
			// to infinity.
			return Pixel * (72 / Dpi);
		}
		/// <summary>
		/// ポイント値をピクセル値に変換する
		/// </summary>
		/// <param name="Point">ポイント値</param>
		/// <param name="Dpi">解像度</param>
		/// <returns>ピクセル値</returns>
		public static double PointToPixcel(double Point, double Dpi)
		{
			// Inverse of PixelToPoint: 12 points at 96 dpi give 16 pixels.
			return Point * (Dpi / 72);
		}
	}

}
