/*
 * Base control for design shapes. The typed constructor binds the object view model as
 * DataContext, listens for property changes on its ObjectData and for printer changes on the
 * design view model, and forwards these to virtual hooks that derived shapes override.
 * ObjectViewModel and ObjectData are resolved from DataContext on every access rather than stored.
 * Dispose removes both subscriptions, while OnRemoved removes only the data subscription, so a
 * removed shape keeps receiving printer changes until it is disposed.
 */
using System;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View.Shapes.Primitives;

namespace TELRIVIA.MLV5.Common.Design.UI.View.Shapes
{
    /// <summary>
    /// 基礎オブジェクトクラス
    /// </summary>
    public class ShapeBase : TELRIVIA.MLV5.Controls.LingualUserControl, IDisposable
    {
        #region コンストラクタ
        /// <summary>
        /// 基礎オブジェクトコンストラクタ
        /// </summary>
        public ShapeBase()
        {
        }

        /// <summary>
        /// 基礎オブジェクトコンストラクタ
        /// </summary>
        /// <param name="eShapeType">オブジェクト種類</param>
        /// <param name="oObjectViewModel">オブジェクトViewModel</param>
        /// <param name="oViewModel">デザインViewModel</param>
        public ShapeBase(EnumShapeType eShapeType, ShapesViewModelBase oObjectViewModel, DesignViewModelBase oViewModel)
        {
            // DataContext is assigned first because ObjectData, read on the following lines,
            // resolves through it. A null view model leaves ObjectData null, and no data
            // subscription is made.
            DataContext = oObjectViewModel;
            m_eShapeType = eShapeType;
            m_oViewModel = oViewModel;
            SnapsToDevicePixels = true;
            if (ObjectData != null)
            {
                ObjectData.PropertyChanged += Data_PropertyChanged;
            }
            if (m_oViewModel != null)
            {
                // Stays attached through the view model's event until Dispose removes it.
                m_oViewModel.PrinterChanged += Design_PrinterChanged;
            }
            // Both handlers are empty in this class.
            Loaded += ShapeBase_Loaded;
            Unloaded += ShapeBase_Unloaded;
        }
        #endregion

        /// <summary>
        /// Null when the parameterless constructor is used; no printer-change subscription exists
        /// then, and Dispose has nothing to remove from it.
        /// </summary>
        protected DesignViewModelBase m_oViewModel = null;
        
        #region プロパティ
        /// <summary>
        /// オブジェクト種類
        /// </summary>
        private EnumShapeType m_eShapeType = EnumShapeType.Unknown;
        /// <summary>
        /// オブジェクト種類
        /// </summary>
        public EnumShapeType ShapeType
        {
            // Fixed at construction; the parameterless constructor leaves it Unknown.
            get { return m_eShapeType; }
        }

        /// <summary>
        /// オブジェクトViewModel
        /// </summary>
        public ShapesViewModelBase ObjectViewModel
        {
            // A DataContext of any other type yields null, which in turn makes ObjectData null.
            get { return DataContext as ShapesViewModelBase; }
        }

        /// <summary>
        /// オブジェクトデータ
        /// </summary>
        public DesignObject ObjectData
        {
            get
            {
                if (ObjectViewModel != null)
                {
                    return ObjectViewModel.ObjectData;
                }
                return null;
            }
        }

        /// <summary>
        /// 印刷エリア内オブジェクトであるかどうか
        /// </summary>
        public Boolean IsDesignArea
        {
            get
            {
                // Every shape type except OutCommand and OutRfid counts as inside the design area,
                // Unknown included.
                return !(ShapeType == EnumShapeType.OutCommand || ShapeType == EnumShapeType.OutRfid);
            }
        }

        /// <summary>
        /// 変数をドロップすることができるか
        /// </summary>
        public virtual Boolean CanDropVariable { get; protected set; }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// オブジェクトデータと比較
        /// <param name="oObjectData">オブジェクトデータ</param>
        /// <returns>同一かどうか(true:同一)</returns>
        /// </summary>
        public Boolean EqualsObjectData(DesignObject oObjectData)
        {
            // Uses DesignObject's == operator against the data bound right now; with no view model
            // bound, the comparison is against null.
            return (ObjectData == oObjectData);
        }

        /// <summary>
        /// 配置された時の処理
        /// </summary>
        /// <param name="bCreatingNew">新規作成出来たどうか</param>
        protected virtual void OnPlaced(Boolean bCreatingNew)
        {
            // 何もしない
        }

        /// <summary>
        /// 追加された時の処理
        /// </summary>
        public virtual void OnAdded()
        {
            // 何もしない
        }

        /// <summary>
        /// 削除された時の処理
        /// </summary>
        public virtual void OnRemoved()
        {
            // Must run while DataContext still holds the same view model. The handler is removed
            // from whatever ObjectData resolves to now, not from the object subscribed in the
            // constructor.
            if (ObjectData != null)
            {
                ObjectData.PropertyChanged -= Data_PropertyChanged;
            }
        }

        /// <summary>
        /// オーバーレイ再描画
        /// </summary>
        public virtual void OnOverlayUpdated()
        {
            // 何もしない
        }

        /// <summary>
        /// ZOrder変更時
        /// </summary>
        public virtual void OnZOrderChanged()
        {
            // 何もしない
        }

        /// <summary>
        /// 再描画
        /// </summary>
        public virtual void OnRefresh()
        {
            // 何もしない
        }

        /// <summary>
        /// 移動後の位置の取得
        /// </summary>
        /// <param name="oVector">移動ベクトル[dot]</param>
        /// <returns>移動後の描画領域[dot]</returns>
        public virtual IntPoint GetPointAfterMove(IntVector oVector)
        {
            // The base class ignores the vector and returns a default IntPoint; a real position
            // needs an override.
            return new IntPoint();
        }
        #endregion

        #region プロテクトメソッド
        /// <summary>
        /// プリンタと互換性の変更時処理
        /// </summary>
        protected virtual void OnPrinterChanged()
        {
            // 何もしない
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// インスタンス破棄
        /// </summary>
        public virtual void Dispose()
        {
            // The same DataContext rule as in OnRemoved holds here. The printer handler is removed
            // only if a design view model was given.
            if (ObjectData != null)
            {
                ObjectData.PropertyChanged -= Data_PropertyChanged;
            }
            if (m_oViewModel != null)
            {
                m_oViewModel.PrinterChanged -= Design_PrinterChanged;
            }
        }
        #endregion

        #region プロテクトメソッド
        /// <summary>
        /// エラー表示用状態表示用Tip作成
        /// </summary>
        /// <param name="sMessage">表示するエラーメッセージ</param>
        /// <returns></returns>
        protected ErrorTip CreateErrorTip(String sMessage)
        {
            // Requires bound ObjectData, since its Name is read without a null check.
            return new ErrorTip(ObjectData.Name, sMessage);
        }
        #endregion

        #region 内部処理
        /// <summary>
        /// データ変更時処理
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">イベント引数</param>
        protected virtual void Data_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // 何もしない
        }

        /// <summary>
        /// 表示時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShapeBase_Loaded(Object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 非表示時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShapeBase_Unloaded(Object sender, System.Windows.RoutedEventArgs e)
        {
            // 不要のため何もしない
        }

        /// <summary>
        /// プリンタ変更時処理
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">EventArgs</param>
        private void Design_PrinterChanged(Object sender, EventArgs e)
        {
            // Derived shapes react through the OnPrinterChanged override and never touch the event
            // subscription themselves.
            OnPrinterChanged();
        }
        #endregion
    }
}
