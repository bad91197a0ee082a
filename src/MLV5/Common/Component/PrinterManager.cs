/*
 * Printer manager whose Initialize only forwards to the base class initialization. It returns
 * false along with the base error text when that fails, and true otherwise, and adds no setup of
 * its own.
 */
using System.Security.Permissions;
using System.ComponentModel;
using TELRIVIA.MLV5.Win32APIs;


namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// プリンタ管理クラス
    /// </summary>
    public class PrinterManager : TELRIVIA.MLV5.Common.Printer.ManagerBase
    {
        #region ローカルメソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PrinterManager()
            : base()
        {
        }

        /// <summary>
        /// プリンタ通信の初期化処理
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        public override bool Initialize(out string sError)
        {
            // 基底クラスの初期化処理を呼び出す
            if (!base.Initialize(out sError))
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
