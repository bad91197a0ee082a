/*
 * Holds the zoom percentage, auto-adjust flag, sheet rotation and item display settings used for
 * binding, and raises a change notification when any of them changes. Every zoom change is routed
 * through SetZoomRatio, which clamps the value to 50–500. Assigning ZoomRatio, or calling ZoomUp
 * or ZoomDown, also turns AdjustScreen off. ZoomUp and ZoomDown step by 10 and first check
 * CanZoomUp or CanZoomDown. Clone copies the backing fields directly, so the copy raises no zoom
 * notifications and keeps the source's AdjustScreen value.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Design.Data
{
	/// <summary>
	/// プロパティバインド用の表示配置関係定義
	/// </summary>
	[System.Serializable]
	public class DisplaySettings : MLDataBase
	{
		#region プロパティ
		/// <summary>
		/// 画面表示倍率
		/// </summary>
        private int m_nZoomRatio = Const.Zoom.Default;
		/// <summary>
		/// The setter skips an unchanged value. Any other value goes to SetZoomRatio with clearing
		/// enabled, so the stored result is clamped and AdjustScreen becomes false.
		/// </summary>
		public int ZoomRatio
		{
			get
			{
				return m_nZoomRatio;
			}
			set
			{
				if (value != m_nZoomRatio)
				{
					this.SetZoomRatio(value, true);
				}
			}
		}

		[XmlIgnore]
		public double ZoomScale
		{
			// Converts the percentage to a scale factor, for example 150 gives 1.5. The value is
			// derived, so XML serialization ignores it.
			get { return ZoomRatio / 100.0; }
		}

        private bool m_bAdjustScreen = true;
		/// <summary>
		/// 自動調整機能有効フラグ
		/// </summary>
		public bool AdjustScreen
		{
			get
			{
				return m_bAdjustScreen;
			}
			set
			{
				if (value != m_bAdjustScreen)
				{
					m_bAdjustScreen = value;
					this.NotifyPropertyChanged("AdjustScreen");
				}
			}
		}

        private EnumRotation m_eSheetRotation;
		/// <summary>
		/// シート回転方向
		/// </summary>
		public EnumRotation SheetRotation
		{
			get
			{
				return m_eSheetRotation;
			}
			set
			{
				if (value != m_eSheetRotation)
				{
					m_eSheetRotation = value;
					this.NotifyPropertyChanged("SheetRotation");
				}
			}
		}

		[XmlIgnore]
		public double SheetAngle
		{
			// Derived from the rotation on every read and not serialized, so only SheetRotation
			// needs to be persisted.
			get { return Library.GetRotationAngle(m_eSheetRotation); }
		}

        private DisplayItemSettings m_oItemSettings = new DisplayItemSettings();
		/// <summary>
		/// 表示項目の設定情報
		/// </summary>
		public DisplayItemSettings ItemSettings
		{
			get
			{
				return m_oItemSettings;
			}
			set
			{
				if (value != m_oItemSettings)
				{
					m_oItemSettings = value;
					this.NotifyPropertyChanged("ItemSettings");
				}
			}
		}

		/// <summary>
		/// 画面表示倍率を拡大できるかどうか
		/// </summary>
		[XmlIgnore]
		public bool CanZoomUp
		{
			get { return (this.ZoomRatio < Const.Zoom.Max); }
		}

		/// <summary>
		/// 画面表示倍率を縮小できるかどうか
		/// </summary>
		[XmlIgnore]
		public bool CanZoomDown
		{
			get { return (this.ZoomRatio > Const.Zoom.Min); }
		}
		#endregion

		#region IClonable member

		/// <summary>
		/// 複製
		/// </summary>
		/// <returns>複製したオブジェクト</returns>
		public override object Clone()
		{
			DisplaySettings io_Setting = new DisplaySettings();

			// Writes the fields rather than the properties, because going through the ZoomRatio
			// setter would clear AdjustScreen on the copy.
			io_Setting.m_nZoomRatio = this.ZoomRatio;
			io_Setting.m_bAdjustScreen = this.AdjustScreen;
			io_Setting.m_eSheetRotation = this.SheetRotation;
			if (this.ItemSettings != null)
			{
				// The item settings are deep-copied so that changes on the copy do not reach this
				// instance. A null value stays null.
				io_Setting.ItemSettings = this.ItemSettings.Clone() as DisplayItemSettings;
			}
			else
			{
				io_Setting.ItemSettings = null;
			}

			return io_Setting;
		}

		#endregion

		/// <summary>
		/// ズームアップ
		/// </summary>
		/// <returns>ズームアップした場合はtrue/しなかった場合はfalse</returns>
		public bool ZoomUp()
		{
			// At 500 this returns false and leaves AdjustScreen unchanged. Below 500 the setter
			// clears it, and a value like 495 ends at min(505, 500) = 500.
			if (!this.CanZoomUp)
			{
				return false;
			}

			// 10%アップ（最大500%）
			ZoomRatio = Math.Min(ZoomRatio + Const.Zoom.UpDownChange, Const.Zoom.Max);

			return true;
		}

		/// <summary>
		/// ズームダウン
		/// </summary>
		/// <returns>ズームダウンした場合はtrue/しなかった場合はfalse</returns>
		public bool ZoomDown()
		{
			// At 50 this returns false without side effects. For example, 55 becomes max(45, 50) =
			// 50.
			if (!this.CanZoomDown)
			{
				return false;
			}

			// 10%ダウン（最低50%）
			ZoomRatio = Math.Max(ZoomRatio - Const.Zoom.UpDownChange, Const.Zoom.Min);

			return true;
		}

		/// <summary>
		/// 表示倍率の設定
		/// </summary>
		/// <param name="nValue"></param>
		/// <param name="bClearAdjustScreen">画面自動調整フラグを解除するか</param>
		public void SetZoomRatio(int nValue, bool bClearAdjustScreen)
		{
			// Clamps out-of-range input rather than rejecting it. For example, 30 is stored as 50
			// and 800 as 500.
			if (Const.Zoom.Min > nValue)
			{
				nValue = Const.Zoom.Min;
			}
			else if (nValue > Const.Zoom.Max)
			{
				nValue = Const.Zoom.Max;
			}

			if (bClearAdjustScreen)
			{
				// AdjustScreen is cleared before the ratio is stored, so its notification fires
				// before the ZoomRatio notification.
				this.AdjustScreen = false;
			}
			this.m_nZoomRatio = nValue;
			// The notification fires even when the clamped value equals the current one, for
			// example when 600 is set while already at 500.
			this.NotifyPropertyChanged("ZoomRatio");
		}

		#region Const class

		/// <summary>
		/// プロパティ名定数クラス
		/// </summary>
		public class PropertyName
		{
			/// <summary>
			/// These strings match the names passed to NotifyPropertyChanged in the setters above.
			/// </summary>
			public const string ZoomRatio		= "ZoomRatio";
			public const string AdjustScreen	= "AdjustScreen";
			public const string SheetRotation		= "SheetRotation";
			public const string ItemSettings		= "ItemSettings";
		}

		/// <summary>
		/// 定数クラス
		/// </summary>
		private class Const
		{
			public class Zoom
			{
				/// <summary>
				/// The limits and step are percentages used by the clamp in SetZoomRatio and by the
				/// CanZoom checks.
				/// </summary>
				public const int Min = 50;
				public const int Default = 100;
				public const int Max = 500;

				public const int UpDownChange = 10;
			}
		}
		#endregion
	}
}
