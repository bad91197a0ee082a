/*
 * Models a circle or arc on a label design: its size, border thickness, line type, background flag
 * and two colour settings, each changed through setters that raise notifications. The Width and
 * Height setters keep the base drawing-area size equal to the shape, and the area-size overrides
 * route back through those setters, so either side can be resized. ExchangeDpm rescales the dot
 * values for a new resolution and clamps them per device type; GetPrintingMode then picks command
 * or graphic output, and GetGraphicData rasterises the graphic case. The variable methods move
 * colour references between global and local variable numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes;
using System.Windows;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// 円オブジェクトが持つデータです。
    /// </summary>
    [Serializable]
    public class Circle : DesignObject
    {
        #region 内部クラス

        /// <summary>
        /// Defaults and limits for the circle's settings. Min values are dot counts passed straight
        /// to Library.RoundRange in ExchangeDpm, while Width.Max and Height.Max are handed to
        /// Library.MmToDot as millimetre lengths for non-TelriviaPrinter devices.
        /// </summary>
        public class Const
        {
            public struct Width
            {
                internal const double Default = 10;
                public const int Min = 8;
                public readonly static decimal Max = 1456;
            }

            public struct Height
            {
                internal const double Default = 10;
                public const int Min = 8;
                public readonly static decimal Max = 1456;
            }

            internal struct Arc
            {
                internal const EnumArc Default = EnumArc.FullCircle;
            }

            public struct BorderThickness
            {
                /// <summary>
                /// Min and Max bound the border in dots when ExchangeDpm runs for a
                /// TelriviaPrinter; other devices keep Min but take their upper bound from MmMax.
                /// </summary>
                internal const int Default = 2;
                public const int Max = 99;
                public const int Min = 1;

                /// <summary>
                /// Millimetre cap on border thickness for non-TelriviaPrinter devices; ExchangeDpm
                /// turns it into dots at the new resolution.
                /// </summary>
                public const double MmMax = 100d;
            }

            public struct DataType
            {
                public const EnumDataType Default = EnumDataType.Variable;
            }

            public struct IsVariable
            {
                public const bool Default = false;
            }

            internal struct IsBackground
            {
                internal const bool Default = false;
            }

            internal struct LineType
            {
                internal const EnumLineType Default = EnumLineType.Solid;
            }
        }

        #endregion

        #region フィールド

        /// <summary>
        /// Backing fields for the properties below. GetPrintingMode and GetGraphicData read them
        /// directly, and Clone writes the colour fields directly so the copy raises no colour
        /// notifications.
        /// </summary>
        private EnumLineType m_eLineType;
        private int m_nBorderThickness;
        private EnumArc m_eArc;
        private bool m_bIsBackground;
        private int m_nHeight;
        private int m_nWidth;
        private ObjectColorSettings m_oLineColor;
        private ObjectColorSettings m_oBackGroundColor;

        #endregion

        #region インスタンス変数

        /// <summary>
        /// 線種
        /// </summary>
        public EnumLineType LineType
        {
            get { return m_eLineType; }
            set
            {
                if (value != m_eLineType)
                {
                    m_eLineType = value;
                    // PrintingMode is raised as well because GetPrintingMode tests the line type,
                    // so a change can switch between command and graphic output.
                    this.NotifyPropertyChanged("LineType");
                    this.NotifyPropertyChanged("PrintingMode");
                }
            }
        }

        /// <summary>
        /// 罫線の太さ
        /// </summary>
        public int BorderThickness
        {
            get { return m_nBorderThickness; }
            set
            {
                if (value != m_nBorderThickness)
                {
                    m_nBorderThickness = value;
                    // The border thickness is one of the values checked by ArcCommand.InBounds,
                    // hence the PrintingMode notification.
                    this.NotifyPropertyChanged("BorderThickness");
                    this.NotifyPropertyChanged("PrintingMode");
                }
            }
        }

        /// <summary>
        /// 円弧
        /// </summary>
        public EnumArc Arc
        {
            get { return m_eArc; }
            set
            {
                if (value != m_eArc)
                {
                    // Arc is not an input to GetPrintingMode, so unlike the other shape settings
                    // it raises no PrintingMode notification.
                    m_eArc = value;
                    this.NotifyPropertyChanged("Arc");
                }
            }
        }

        /// <summary>
        /// 背景色
        /// </summary>
        public bool IsBackground
        {
            get { return m_bIsBackground; }
            set
            {
                if (value != m_bIsBackground)
                {
                    m_bIsBackground = value;
                    // With a background set, GetPrintingMode always returns Graphic, so this flag
                    // also affects PrintingMode.
                    this.NotifyPropertyChanged("IsBackground");
                    this.NotifyPropertyChanged("PrintingMode");
                }
            }
        }

        /// <summary>
        /// 高さ
        /// </summary>
        public int Height
        {
            get { return m_nHeight; }
            set
            {
                if (value != m_nHeight)
                {
                    m_nHeight = value;
                    this.NotifyPropertyChanged("Height");
                    this.NotifyPropertyChanged("PrintingMode");

                    // Keeps the base drawing-area size equal to Width by Height after every real
                    // change; assigning an unchanged value skips both this and the notifications.
                    this.UpdateAreaShapeRect();
                }
            }
        }

        /// <summary>
        /// 幅
        /// </summary>
        public int Width
        {
            get { return m_nWidth; }
            set
            {
                if (value != m_nWidth)
                {
                    m_nWidth = value;
                    this.NotifyPropertyChanged("Width");
                    this.NotifyPropertyChanged("PrintingMode");

                    // As with Height, the area size follows, so resizing through Width or through
                    // AreaShapeWidth ends in the same state.
                    this.UpdateAreaShapeRect();
                }
            }
        }

        /// <summary>
        /// 罫線色
        /// </summary>
        public ObjectColorSettings LineColor
        {
            get { return m_oLineColor; }
            set
            {
                if (value != m_oLineColor)
                {
                    // Colour changes raise only their own name, since GetPrintingMode does not
                    // look at colours.
                    m_oLineColor = value;
                    this.NotifyPropertyChanged("LineColor");
                }
            }
        }

        /// <summary>
        /// 背景色
        /// </summary>
        public ObjectColorSettings BackGroundColor
        {
            get { return m_oBackGroundColor; }
            set
            {
                if (value != m_oBackGroundColor)
                {
                    m_oBackGroundColor = value;
                    this.NotifyPropertyChanged("BackGroundColor");
                }
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// Only the object type is passed to the base. The fields keep their type defaults (zero
        /// sizes, null colours) until set, because the Const defaults are not applied here.
        /// </summary>
        public Circle()
            : base(EnumObjectType.Circle)
        {
        }

        #endregion

        #region プロパティ
        /// <summary>
        /// 外周線座標を編集可能かどうか
        /// </summary>
        [XmlIgnore]
        public override bool CanEditPos
        {
            get { return true; }
        }

        /// <summary>
        /// A circle carries no data text, so the data string is always empty.
        /// </summary>
        [XmlIgnore]
        public override string DataString
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// コンパクト印刷設定にするか。
        /// </summary>
        [XmlIgnore]
        public override bool CanCompactSetting
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 基本設定に戻すか。
        /// </summary>
        [XmlIgnore]
        public override bool CanBasicSetting
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Setting the area width resizes the circle rather than the area alone: FitToAreaShapeSize
        /// sets Width and Height, and their setters write the area size back. Example: a 40 by 30
        /// circle given AreaShapeWidth 60 becomes 60 by 30, and so does its area.
        /// </summary>
        [XmlIgnore]
        public override int AreaShapeWidth
        {
            // 描画サイズ
            get
            {
                return base.AreaShapeWidth;
            }
            set
            {
                this.FitToAreaShapeSize(value, this.AreaShapeHeight);
            }
        }

        [XmlIgnore]
        public override int AreaShapeHeight
        {
            // 描画サイズ
            get
            {
                return base.AreaShapeHeight;
            }
            set
            {
                this.FitToAreaShapeSize(this.AreaShapeWidth, value);
            }
        }

        /// <summary>
        /// Both dimensions go through FitToAreaShapeSize, so Width is applied before Height.
        /// </summary>
        [XmlIgnore]
        public override IntSize AreaShapeSize
        {
            // 描画サイズ
            get
            {
                return base.AreaShapeSize;
            }
            set
            {
                this.FitToAreaShapeSize(value.Width, value.Height);
            }
        }

        /// <summary>
        /// レイヤー・オーバーレイの設定を行えるか。
        /// </summary>
        [XmlIgnore]
        public override bool CanFormOverLay
        {
            get
            {
                // Layer and overlay settings are offered only in Frame print mode.
                if (this.PrintMode != EnumPrintMode.Frame)
                {
                    return false;
                }
                return true;
            }
        }

        #endregion

        #region メソッド
        /// <summary>
        /// ディープコピー
        /// </summary>
        public override object Clone()
        {
            // The base copy supplies the shared design-object state. The lines below then set the
            // circle's own values through the setters, which can raise notifications and update
            // the area size on the copy.
            Circle oNew = (Circle)base.Clone();

            oNew.LineType = this.LineType;
            oNew.BorderThickness = this.BorderThickness;
            oNew.Arc = this.Arc;
            oNew.IsBackground = this.IsBackground;
            oNew.Height = this.Height;
            oNew.Width = this.Width;

            // Colours are cloned rather than shared, so editing the copy's colour does not change
            // this object; a null colour stays null.
            if (this.LineColor != null)
            {
                oNew.m_oLineColor = this.LineColor.Clone() as ObjectColorSettings;
            }
            else
            {
                oNew.m_oLineColor = null;
            }

            if (this.BackGroundColor != null)
            {
                oNew.m_oBackGroundColor = this.BackGroundColor.Clone() as ObjectColorSettings;
            }
            else
            {
                oNew.m_oBackGroundColor = null;
            }

            return oNew;
        }

        public override void ExchangeDpm(double nOldDpm, double nNewDpm, TELRIVIA.MLV5.Common.Printer.PrinterInfo oNewPrinterInfo, EnumDeviceType oDeviceType)
        {
            // The base rescales its own state first. Border, height and width are then each
            // rescaled by Library.ExchangeDpm and clamped, in that order, with every write going
            // through the setter.
            base.ExchangeDpm(nOldDpm, nNewDpm, oNewPrinterInfo, oDeviceType);

            this.BorderThickness = Library.ExchangeDpm(this.BorderThickness, nOldDpm, nNewDpm);
            // TelriviaPrinter: border clamped to 1..99 dots; other devices: 1 dot up to 100 mm
            // converted at the new resolution.
            if (oDeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // For example, a border that rescales to 120 dots is held at 99, and one that
                // rescales to 0 is raised to 1.
                this.BorderThickness = Library.RoundRange(this.BorderThickness, Const.BorderThickness.Min, Const.BorderThickness.Max);
            }
            else
            {
                //MP用に設定値を適切な範囲に補正する
                int nMaxThickness = Library.MmToDot(nNewDpm, Const.BorderThickness.MmMax);
                this.BorderThickness = Library.RoundRange(this.BorderThickness, Const.BorderThickness.Min, nMaxThickness);
            }

            this.Height = Library.ExchangeDpm(this.Height, nOldDpm, nNewDpm);
            if (oDeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // Height is bounded below by 8 dots and above by the printer's printable area
                // height.
                this.Height = Library.RoundRange(this.Height, Const.Height.Min, oNewPrinterInfo.Area.Height);
            }
            else
            {
                //MP用に設定値を適切な範囲に補正する
                int nMaxHeight = Library.MmToDot(nNewDpm, Const.Height.Max);
                // Here the upper bound is Const.Height.Max taken as millimetres and converted to
                // dots at the new resolution.
                this.Height = Library.RoundRange(this.Height, Const.Height.Min, nMaxHeight);
            }

            this.Width = Library.ExchangeDpm(this.Width, nOldDpm, nNewDpm);
            if (oDeviceType == EnumDeviceType.TelriviaPrinter)
            {
                // Width is capped by the printer's printable area width.
                this.Width = Library.RoundRange(this.Width, Const.Width.Min, oNewPrinterInfo.Area.Width);
            }
            else
            {
                //MP用に設定値を適切な範囲に補正する
                int nMaxWidth = Library.MmToDot(nNewDpm, Const.Width.Max);
                this.Width = Library.RoundRange(this.Width, Const.Width.Min, nMaxWidth);
            }
        }
        #endregion

        #region 印刷系メソッド / プロパティ

        /// <summary>
        /// 印刷モードを取得します。
        /// </summary>
        /// <param name="oPrinterInfo">プリンタ情報</param>
        /// <returns>印刷モード</returns>
        public override EnumPrintingMode GetPrintingMode(PrinterInfo oPrinterInfo)
        {
            // 線種指定がソリッド

            //【pm1759 V6.0追加機能 対応】網掛け指定なし　→　コマンドで描画する
            if (m_eLineType == EnumLineType.Solid
                && !m_bIsBackground
                // 網掛け指定なし（（7）設定仕様-コマンド描画基本I/D一覧を参照）
                // 丸コマンドで設定可能な範囲
                && oPrinterInfo.ArcCommand.InBounds(this.m_nHeight, this.m_nWidth, this.m_nBorderThickness))
            {
                // Command output needs all three conditions: a solid line, no background, and a
                // size the printer's arc command accepts, passed as height, width and border in
                // that order. The Arc setting is not checked.
                return EnumPrintingMode.Command;
            }
            else
            {
                // Any other combination is rasterised through GetGraphicData.
                return EnumPrintingMode.Graphic;
            }
        }

        /// <summary>
        /// 印刷データの作成に必要なイメージデータを取得します。（白黒用）
        /// </summary>
        /// <param name="bDebugSaveFile">デバッグ用：ファイル作出フラグ</param>
        /// <param name="nPixelWidth">イメージの幅(px)</param>
        /// <param name="nPixelHeight">イメージの高さ(px)</param>
        /// <returns>イメージデータ</returns>
        public override byte[] GetGraphicData(bool bDebugSaveFile, out int nPixelWidth, out int nPixelHeight)
        {
            //常にハーフトーンで印刷

            System.Windows.Media.Color oLineColor = GetOnColor();
            // The line takes the on colour and the background is fixed to white, so the brush is
            // drawn in two colours before halftone conversion.
            System.Windows.Media.Color oBackColor = System.Windows.Media.Colors.White;

            // An identity mapping: Width, Height and BorderThickness are already in dots, so the
            // brush is built at one pixel per dot.
            Func<int, double> funcBorder = (nDot) => { return (double)nDot; };
            Geometry oGeo;
            System.Windows.Media.Brush oFillBrush = CircleShapeContent.GetBrush(this, new System.Windows.Size(this.m_nWidth, this.m_nHeight), oLineColor, oBackColor, funcBorder, true, out oGeo, EnumDeviceType.TelriviaPrinter, null);

            // The raster is made at the circle's own size in dots, m_nWidth by m_nHeight, and the
            // pixel size actually produced comes back through the out parameters.
            return base.CreateGraphicDataCore(oFillBrush, EnumConvertMethod.HalfTone, bDebugSaveFile, m_nWidth, m_nHeight, out nPixelWidth, out nPixelHeight);
        }
        #endregion

        #region ヘルパーメソッド
        /// <summary>
        /// 円弧コマンドで出力する場合の円の半径を取得します。
        /// </summary>
        /// <returns>半径</returns>
        public int GetRadius()
        {
            // Integer division uses only the width, so a width of 21 gives radius 10; the height
            // is not consulted.
            return this.Width / 2;
        }

        /// <summary>
        /// 円弧コマンドで出力する場合の円の中心ポイントを取得します。
        /// </summary>
        /// <returns>中心ポイント</returns>
        public IntPoint GetCommandLocate()
        {
            // The centre is the anchor X, Y moved by one radius along each axis, with the signs
            // set by the rotation. With X 100, Y 50 and Width 20 (radius 10), no rotation gives
            // 110,60; 90 gives 110,40; 180 gives 90,40; 270 gives 90,60. Any rotation other than
            // the three listed takes the unrotated case.
            if (this.Rotation == EnumRotation.Rotation90)
            {
                return new IntPoint(this.X + this.GetRadius(), this.Y - this.GetRadius());
            }
            else if (this.Rotation == EnumRotation.Rotation180)
            {
                return new IntPoint(this.X - this.GetRadius(), this.Y - this.GetRadius());
            }
            else if (this.Rotation == EnumRotation.Rotation270)
            {
                return new IntPoint(this.X - this.GetRadius(), this.Y + this.GetRadius());
            }
            else
            {
                return new IntPoint(this.X + this.GetRadius(), this.Y + this.GetRadius());
            }
        }
        #endregion

        #region 変数編集

        /// <summary>
        /// 変数を取込みます
        /// </summary>
        /// <param name="oGlobalVariableNumber"></param>
        /// <param name="oLocalVariableNumber"></param>
        public override void ImportVariable(VariableNumber oGlobalVariableNumber, VariableNumber oLocalVariableNumber)
        {
            // The base handles its own references first. Each colour is then rebound only if it is
            // variable data, refers to a global variable, and its number equals
            // oGlobalVariableNumber.
            base.ImportVariable(oGlobalVariableNumber, oLocalVariableNumber);

            //罫線色
            if (this.m_oLineColor != null
                && this.m_oLineColor.DataType == EnumDataType.Variable
                && this.m_oLineColor.VariableReference == EnumVariableReference.Global
                && this.m_oLineColor.VariableNumber != null
                && this.m_oLineColor.VariableNumber.Equals(oGlobalVariableNumber))
            {
                this.m_oLineColor.VariableReference = EnumVariableReference.Local;
                // A clone of the local number is stored, so the colour does not share the caller's
                // instance.
                this.m_oLineColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
            }
            //背景色
            if (this.m_oBackGroundColor != null
                && this.m_oBackGroundColor.DataType == EnumDataType.Variable
                && this.m_oBackGroundColor.VariableReference == EnumVariableReference.Global
                && this.m_oBackGroundColor.VariableNumber != null
                && this.m_oBackGroundColor.VariableNumber.Equals(oGlobalVariableNumber))
            {
                this.m_oBackGroundColor.VariableReference = EnumVariableReference.Local;
                this.m_oBackGroundColor.VariableNumber = oLocalVariableNumber.Clone() as VariableNumber;
            }
        }

        /// <summary>
        /// 変数に取込まれました
        /// </summary>
        /// <param name="oLocalVariableNumber"></param>
        /// <param name="oGlobalVariableNumber"></param>
        public override void ExportVariable(VariableNumber oLocalVariableNumber, VariableNumber oGlobalVariableNumber)
        {
            // Reverse of ImportVariable: a colour bound to oLocalVariableNumber as a local
            // reference is switched to a global reference.
            base.ExportVariable(oLocalVariableNumber, oGlobalVariableNumber);

            //罫線色
            if (this.m_oLineColor != null
                && this.m_oLineColor.DataType == EnumDataType.Variable
                && this.m_oLineColor.VariableReference == EnumVariableReference.Local
                && this.m_oLineColor.VariableNumber != null
                && this.m_oLineColor.VariableNumber.Equals(oLocalVariableNumber))
            {
                this.m_oLineColor.VariableReference = EnumVariableReference.Global;
                // Here the given global number instance itself is stored, not a clone.
                this.m_oLineColor.VariableNumber = oGlobalVariableNumber;
            }
            //背景色
            if (this.m_oBackGroundColor != null
                && this.m_oBackGroundColor.DataType == EnumDataType.Variable
                && this.m_oBackGroundColor.VariableReference == EnumVariableReference.Local
                && this.m_oBackGroundColor.VariableNumber != null
                && this.m_oBackGroundColor.VariableNumber.Equals(oLocalVariableNumber))
            {
                this.m_oBackGroundColor.VariableReference = EnumVariableReference.Global;
                this.m_oBackGroundColor.VariableNumber = oGlobalVariableNumber;
            }
        }

        /// <summary>
        /// 参照しているグローバル変数の一覧を取得します。取得された一覧は重複を調整していないので、利用する際には、重複を調整してください。
        /// </summary>
        public override List<VariableNumber> GetGlobalVariableNumbers()
        {
            // Starts from the base list and appends each colour's number when the colour is a
            // variable global reference with a valid number. When both colours use the same
            // variable, that number appears twice.
            List<VariableNumber> olist = base.GetGlobalVariableNumbers();

            //罫線色
            if (this.m_oLineColor != null
                && this.m_oLineColor.DataType == EnumDataType.Variable
                && this.m_oLineColor.VariableReference == EnumVariableReference.Global
                && this.m_oLineColor.VariableNumber != null
                && this.m_oLineColor.VariableNumber.IsValid)
            {
                olist.Add(this.m_oLineColor.VariableNumber);
            }

            //背景色
            if (this.m_oBackGroundColor != null
                && this.m_oBackGroundColor.DataType == EnumDataType.Variable
                && this.m_oBackGroundColor.VariableReference == EnumVariableReference.Global
                && this.m_oBackGroundColor.VariableNumber != null
                && this.m_oBackGroundColor.VariableNumber.IsValid)
            {
                olist.Add(this.m_oBackGroundColor.VariableNumber);
            }

            return olist;
        }

        /// <summary>
        /// 参照しているローカル変数の一覧を取得します。取得された一覧は重複を調整していないので、利用する際には、重複を調整してください。
        /// </summary>
        public override List<VariableNumber> GetLocalVariableNumbers()
        {
            // Uses the same tests as the global list, but for local references.
            List<VariableNumber> olist = base.GetLocalVariableNumbers();

            //罫線色
            if (this.m_oLineColor != null
                && this.m_oLineColor.DataType == EnumDataType.Variable
                && this.m_oLineColor.VariableReference == EnumVariableReference.Local
                && this.m_oLineColor.VariableNumber != null
                && this.m_oLineColor.VariableNumber.IsValid)
            {
                olist.Add(this.m_oLineColor.VariableNumber);
            }

            //背景色
            if (this.m_oBackGroundColor != null
                && this.m_oBackGroundColor.DataType == EnumDataType.Variable
                && this.m_oBackGroundColor.VariableReference == EnumVariableReference.Local
                && this.m_oBackGroundColor.VariableNumber != null
                && this.m_oBackGroundColor.VariableNumber.IsValid)
            {
                olist.Add(this.m_oBackGroundColor.VariableNumber);
            }

            return olist;
        }

        #endregion

        #region 描画領域制御

        /// <summary>
        /// 描画領域サイズを更新します。
        /// </summary>
        private void UpdateAreaShapeRect()
        {
            // Writing through base skips this class's AreaShapeSize override, which would call
            // FitToAreaShapeSize and set Width and Height again.
            base.AreaShapeSize = new IntSize(this.Width, this.Height);
        }

        /// <summary>
        /// 図形のサイズを描画領域に合わせます。
        /// </summary>
        private void FitToAreaShapeSize(int nNewWidth, int nNewHeight)
        {
            // Width is set before Height, so between the two writes the area holds the new width
            // with the old height, and a listener on Width sees that state.
            this.Width = nNewWidth;
            this.Height = nNewHeight;
        }

        #endregion

    }
}
