/*
 * Exposes printing and printer-communication functions to COM clients, under a ProgId and fixed
 * Guid, by wrapping one WebController that does the actual work. The constructor finds the folder
 * holding this assembly and reads MLWebComponentSettings.xml from it. It then applies font and
 * garbage-collection settings, builds the controller, and subscribes to its six status events.
 * Each property and API method is a one-line pass-through to that controller, and each controller
 * event is re-raised as this class's own event, which COM sinks receive through
 * IMLWebComponentEvent. IObjectSafety answers host queries about two option flags, and
 * ComponentException lets the controller report errors by throwing MLWebComponentException.
 */
using System;
using System.IO;
using System.Security;
using System.Runtime.InteropServices;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLWebComponent.Web;
using TELRIVIA.MLWebComponent.Settings;
using System.Xml.Serialization;

namespace TELRIVIA.MLWebComponent
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach members only through the implemented
    /// interfaces. ComSourceInterfaces exposes the events declared below as connection-point
    /// events, matched by name to IMLWebComponentEvent.
    /// </summary>
    [ProgId("MLWebComponent.MLWebComponent"),
    ComVisible(true),
    Guid("C137E319-41FE-4F0F-BD1F-190424FD7E2B"),
    ClassInterface(ClassInterfaceType.None),
    ComSourceInterfaces(typeof(IMLWebComponentEvent))]

    public class MLWebComponent : IMLWebComponent, IObjectSafety
    {
        #region IObjectSafety の実装
        //
        // Constants
        //
        const Int32 S_OK = 0;
        /// <summary>
        /// HRESULT for a generic failure. It is typed unsigned so the literal fits the UInt32
        /// return type.
        /// </summary>
        const UInt32 E_FAIL = 0x80004005;
        // Implements the IObjectSafety interface
        const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        /// <summary>
        /// The two flags are bit values; combined with | they give the supported-options mask 3.
        /// </summary>
        const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;
        // The options the host has enabled through SetInterfaceSafetyOptions; none until it asks.
        private Int32 m_nEnabledOptions = 0;
        /// <summary>
        /// COM hosts call this to learn which options are supported and which are currently on.
        /// </summary>
        public UInt32 GetInterfaceSafetyOptions(ref Guid riid, ref Int32 pdwSupportedOptions, ref Int32 pdwEnabledOptions)
        {
            // Always advertises both flags, whatever interface riid names.
            pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
            // Reports only what SetInterfaceSafetyOptions has turned on.
            pdwEnabledOptions = m_nEnabledOptions;
            return S_OK;
        }

        /// <summary>
        /// COM hosts call this to turn the two option flags on or off.
        /// </summary>
        public UInt32 SetInterfaceSafetyOptions(ref Guid riid, Int32 dwOptionSetMask, Int32 dwEnabledOptions)
        {
            // A mask with any bit other than the two known flags fails with E_FAIL and leaves the
            // options unchanged.
            if ((dwOptionSetMask & ~(INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA)) != 0)
            {
                return E_FAIL;
            }
            // Only the bits in dwOptionSetMask change. Starting from 0, mask 3 with enabled 1
            // gives 1; then mask 2 with enabled 2 gives (1 & ~2) | 2 = 3. Bits of dwEnabledOptions
            // outside the mask are ignored.
            m_nEnabledOptions = (m_nEnabledOptions & ~dwOptionSetMask) | (dwEnabledOptions & dwOptionSetMask);
            // Returns success even when the new options equal the old ones.
            return S_OK;
        }
        #endregion

        #region Delegate
        //Delegate定義
        public delegate void OutputStatusDelegate(int StatusID, string JobName, int Result);
        /// <summary>
        /// Each delegate has the same parameters as the handler below that is subscribed to the
        /// matching ComponentController event, so arguments pass through unchanged.
        /// </summary>
        public delegate void ExOutputStatusDelegate(int Result);
        /// <summary>
        /// InputData is an object so it can carry whatever data the controller attaches to a send
        /// result.
        /// </summary>
        public delegate void SendDataStatusDelegate(int Result, Object InputData);
        public delegate void RecvStatusDelegate(string Status, int Result);
        public delegate void CutStatusDelegate(int Result);
        public delegate void CancelStatusDelegate(int Result);
        #endregion

        #region Event
        //イベント定義
        public event OutputStatusDelegate OutputStatus;
        /// <summary>
        /// These events are raised only by the m_oComponentController_ handlers at the end of the
        /// class, one handler per event.
        /// </summary>
        public event ExOutputStatusDelegate ExOutputStatus;
        public event SendDataStatusDelegate SendDataStatus;
        public event RecvStatusDelegate RecvStatus;
        public event CutStatusDelegate CutStatus;
        public event CancelStatusDelegate CancelStatus;
        #endregion

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MLWebComponent()
        {
            // Stays empty if the assembly location cannot be worked out. Path.Combine then yields
            // just the settings file name, which resolves against the current directory.
            string sComponentFolderPath = string.Empty;
            try
            {
                // EscapedCodeBase is a file URI; Uri.LocalPath turns it back into an unescaped
                // local path, and GetDirectoryName drops the DLL name.
                sComponentFolderPath = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
            }
            catch { }
            // Must run before the font setup, which reads these settings. LoadSetting also fixes
            // LibSystemResource's garbage-collection options, and because those setters keep only
            // the first call in the process, a later instance's settings file cannot change them.
            MLWebComponentSettings oSettings = LoadSetting(sComponentFolderPath);

            //-----------------------------------------------------
            // WindowsFontTypeFaces
            // V4.5.0 ラベル作成フォント追加対応 (2015.1.23)
            //-----------------------------------------------------
            WindowsFontTypeFaces.Setting(LibCulture.GetMLDefaultCultureName(), oSettings.DesignDefaultWindowsFontName, oSettings.DesignDefaultWindowsFontSize, string.Empty, 0, oSettings.IsEnableFallBackFont);

            // Created before the controller because the controller receives it as its error sink.
            this.m_oComponentException = new ComponentException();
            // The controller is given the component type, the loaded settings and the error sink,
            // and stays the only object this class talks to.
            this.m_oWebController = new WebController(EnumComponentType.MLWebComponent, oSettings, this.m_oComponentException);

            // Each of the six controller events goes to a private handler that re-raises it as
            // this class's public event of the same name.
            this.m_oWebController.OutputStatus += new ComponentController.OutputStatusDelegate(this.m_oComponentController_OutputStatus);
            this.m_oWebController.ExOutputStatus += new ComponentController.ExOutputStatusDelegate(this.m_oComponentController_ExOutputStatus);
            this.m_oWebController.SendDataStatus += new ComponentController.SendDataStatusDelegate(this.m_oComponentController_SendDataStatus);
            this.m_oWebController.RecvStatus += new ComponentController.RecvStatusDelegate(this.m_oComponentController_RecvStatus);
            this.m_oWebController.CutStatus += new ComponentController.CutStatusDelegate(this.m_oComponentController_CutStatus);
            this.m_oWebController.CancelStatus += new ComponentController.CancelStatusDelegate(this.m_oComponentController_CancelStatus);
        }
        #endregion

        #region Private Member
        //-----V4.1.0.0_09-----
        private WebController m_oWebController = null;
        /// <summary>
        /// Handed to the WebController in the constructor and referenced for the component's
        /// lifetime.
        /// </summary>
        private ComponentException m_oComponentException;
        /// <summary>
        /// Every interface member reads the controller through this getter; the field behind it is
        /// assigned only in the constructor.
        /// </summary>
        private WebController Controller
        {
            get { return this.m_oWebController; }
        }

        #endregion

        #region Setting Load
        /// <summary>
        /// 設定ファイルの読込み
        /// </summary>
        /// <param name="sComponentFolder">MLWebComponent.dllのあるフォルダシステム</param>
        /// <returns>読み込んだ設定</returns>
        private MLWebComponentSettings LoadSetting(string sComponentFolder)
        {
            // Default settings, kept when the file does not exist.
            MLWebComponentSettings oSettings = new MLWebComponentSettings();

            try
            {
                // The file name is fixed; only the folder varies with where the DLL sits.
                string strPath = Path.Combine(sComponentFolder, "MLWebComponentSettings.xml");
                if (System.IO.File.Exists(strPath))
                {
                    // Opened read-only with FileShare.Read, so other readers of the file are not
                    // blocked while it is parsed.
                    using (Stream file = new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        XmlSerializer ser;
                        // The file's root element has to match what XmlSerializer expects for
                        // MLWebComponentSettings, otherwise Deserialize throws into the catch
                        // below.
                        ser = new XmlSerializer(typeof(MLWebComponentSettings));

                        // Replaces the defaults entirely with the values read from the file.
                        oSettings = (MLWebComponentSettings)ser.Deserialize(file);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening or deserializing ends here, and the component carries
                // on with default settings.
                string strMessage = ex.Message;
                // Fresh defaults, so a partly failed read leaves no half-filled object behind.
                oSettings = new MLWebComponentSettings();
            }

            //-----------------------------------------------------
            // LibSystemResource
            // V4.3.0 自動ガベージコレクト設定を追加対応 (2014.2.13)
            //-----------------------------------------------------
            LibSystemResource.SetGcCollectForcedThreshold(
                oSettings.IsEnableGcCollectForced,
                oSettings.GcCollectForcedThreshold
                );
            //V4.8.2 LTLの「１ラベルごとの改ページ機能」の対応（2015/09/10）
            LibSystemResource.SetOnlyOnceGcCollect(
                oSettings.IsEnableOnlyOnceGcCollect
                );
            // The same settings object fed to the GC setters goes back to the constructor for the
            // font and controller setup.
            return oSettings;
        }
        #endregion

        #region IMLWebComponent メンバ

        /// <summary>
        /// 設定を行う
        /// </summary>
        public string Setting
        {
            // Like every property and method in the interface regions, this forwards straight to
            // the WebController. The component keeps no copy, so the value lives only in the
            // controller.
            get { return this.Controller.Setting; }
            set { this.Controller.Setting = value; }
        }

        /// <summary>
        /// プロトコル種別
        /// </summary>
        public Protocols Protocol
        {
            // Protocol, Timeout and the other settable properties are read back from the
            // controller, so a getter shows whatever the controller currently holds.
            get { return this.Controller.Protocol; }
            set { this.Controller.Protocol = value; }
        }

        /// <summary>
        /// 応答待ち時間
        /// </summary>
        public int Timeout
        {
            get { return this.Controller.Timeout; }
            set { this.Controller.Timeout = value; }
        }

        /// <summary>
        /// ExOutputメソッドの動作モード
        /// </summary>
        public bool ExOutputAckCheck
        {
            get { return this.Controller.ExOutputAckCheck; }
            set { this.Controller.ExOutputAckCheck = value; }
        }

        /// <summary>
        /// 任意ステータス ID
        /// </summary>
        public int StatusID
        {
            get { return this.Controller.StatusID; }
            set { this.Controller.StatusID = value; }
        }

        /// <summary>
        /// 印刷ジョブ名
        /// </summary>
        public string JobName
        {
            get { return this.Controller.JobName; }
            set { this.Controller.JobName = value; }
        }

        /// <summary>
        /// 汎用帳票ファイル
        /// </summary>
        public string LayoutFile
        {
            get { return this.Controller.LayoutFile; }
            set { this.Controller.LayoutFile = value; }
        }

        /// <summary>
        /// POST形式データ
        /// </summary>
        public string PrnData
        {
            // The string is passed to the controller as given; any parsing of the POST-style data
            // happens there.
            get { return this.Controller.PrnData; }
            set { this.Controller.PrnData = value; }
        }

        /// <summary>
        /// 印刷データ形式
        /// </summary>
        public PrnDataTypes PrnDataType
        {
            get { return this.Controller.PrnDataType; }
            set { this.Controller.PrnDataType = value; }
        }

        /// <summary>
        /// 印字濃度(パーセント) %
        /// </summary>
        public string Darkness
        {
            get { return this.Controller.Darkness; }
            set { this.Controller.Darkness = value; }
        }

        /// <summary>
        /// 印字速度(パーセント) %
        /// </summary>
        public string Speed
        {
            get { return this.Controller.Speed; }
            set { this.Controller.Speed = value; }
        }

        /// <summary>
        /// 印刷オフセット値 dot
        /// </summary>
        public string Offset
        {
            get { return this.Controller.Offset; }
            set { this.Controller.Offset = value; }
        }

        /// <summary>
        /// 多面カット数
        /// </summary>
        public int MultiCut
        {
            get { return this.Controller.MultiCut; }
            set { this.Controller.MultiCut = value; }
        }

        /// <summary>
        /// ソートマーク
        /// </summary>
        public bool SortMark
        {
            get { return this.Controller.SortMark; }
            set { this.Controller.SortMark = value; }
        }

        /// <summary>
        /// カットモード
        /// </summary>
        public bool EjectCut
        {
            get { return this.Controller.EjectCut; }
            set { this.Controller.EjectCut = value; }
        }

        /// <summary>
        /// ヘッダフッダの設定の有無
        /// </summary>
        public bool HeaderTailSetting
        {
            get { return this.Controller.HeaderTailSetting; }
            set { this.Controller.HeaderTailSetting = value; }
        }

        /// <summary>
        /// ヘッダファイル
        /// </summary>
        public string HeaderFile
        {
            // Read-only here; no setter is exposed for the header file, and the same holds for
            // TailFile.
            get { return this.Controller.HeaderFile; }
        }

        /// <summary>
        /// フッタファイル
        /// </summary>
        public string TailFile
        {
            get { return this.Controller.TailFile; }
        }

        /// <summary>
        /// 帳票フォームオーバーレイの切り替え値
        /// </summary>
        public FormoverlayTypes Formoverlay
        {
            get { return this.Controller.Formoverlay; }
            set { this.Controller.Formoverlay = value; }
        }

        /// <summary>
        /// LayoutNameに表示する内容
        /// </summary>
        public string LayoutNameCaption
        {
            get { return this.Controller.LayoutNameCaption; }
            set { this.Controller.LayoutNameCaption = value; }
        }

        /// <summary>
        /// TotalQtyに表示する内容
        /// </summary>
        public int TotalQtyCaption
        {
            get { return this.Controller.TotalQtyCaption; }
            set { this.Controller.TotalQtyCaption = value; }
        }

        /// <summary>
        /// 消費税率 %
        /// </summary>
        public string TaxRate
        {
            get { return this.Controller.TaxRate; }
            set { this.Controller.TaxRate = value; }
        }

        /// <summary>
        /// バージョン
        /// </summary>
        public string Version
        {
            // Read-only; the string comes from the controller on each read.
            get { return this.Controller.Version; }
        }

        /// <summary>
        /// バッファ残り数
        /// </summary>
        public int OutBufferCount
        {
            // Read-only; the count is whatever the controller reports at the moment of the call.
            get { return this.Controller.OutBufferCount; }
        }

        /// <summary>
        /// カット動作
        /// </summary>
        public OutCutTypes OutCut
        {
            get { return this.Controller.OutCut; }
            set { this.Controller.OutCut = value; }
        }

        /// <summary>
        /// 仕分けの有無
        /// </summary>
        public bool Siwake
        {
            get { return this.Controller.Siwake; }
            set { this.Controller.Siwake = value; }
        }

        #endregion


        #region IMLWebComponent メソッド
        /// <summary>
        /// ポートをオープンする
        /// </summary>
        /// <param name="SyncMode">処理モード</param>
        /// <returns>エラーコード</returns>
        public int OpenPort(int SyncMode)
        {
            // SyncMode is passed through unchanged, and the error code returned is the
            // controller's own.
            return this.Controller.OpenPort(SyncMode);
        }

        /// <summary>
        /// ポートをクローズする。
        /// </summary>
        /// <returns>エラーコード</returns>
        public int ClosePort()
        {
            return this.Controller.ClosePort();
        }

        /// <summary>
        /// 印刷を実行する 
        /// </summary>
        /// <returns>エラーコード</returns>
        public int Output()
        {
            return this.Controller.Output();
        }

        /// <summary>
        /// ヘッダを発行する 
        /// </summary>
        /// <returns>エラーコード</returns>
        public int OutputHeader()
        {
            return this.Controller.OutputHeader();
        }

        /// <summary>
        /// フッタを発行する
        /// </summary>
        /// <returns>エラーコード</returns>
        public int OutputTail()
        {
            return this.Controller.OutputTail();
        }

        /// <summary>
        /// プリンタに印刷コマンドを送信する。
        /// </summary>
        /// <param name="Command">コマンド</param>
        /// <returns>エラーコード</returns>
        public int ExOutput(string Command)
        {
            // String form of the command; ExOutputB below is the byte-array form.
            return this.Controller.ExOutput(Command);
        }

        public int ExOutputB(ref byte[] Command)
        {
            // Passed by ref, so if the controller assigns a different array the caller's variable
            // sees it.
            return this.Controller.ExOutputB(ref Command);
        }

        /// <summary>
        /// プリンタからデータを受信する。 
        /// </summary>
        /// <param name="Type"> データ受信有効性チェックの有無</param>
        /// <param name="Length">受信データ長</param>
        /// <returns>RS-232V 通信の場合→ 受信したデータの文字または NULL</returns>
        public object ExInput(int Type, int Length)
        {
            // Returns object so the controller can hand back received data of any type, or null.
            return this.Controller.ExInput(Type, Length);
        }

        /// <summary>
        /// 受信データ蓄積残数を返す。
        /// </summary>
        /// <returns>受信データ蓄積残数</returns>
        public int ExInputCount()
        {
            return this.Controller.ExInputCount();
        }

        /// <summary>
        /// プリンタに送信データにStringを持たせる
        /// </summary>
        /// <param name="Type">対象モード</param>
        /// <param name="Command">送信データ</param>
        /// <param name="Length">受信データの終端の長さ</param>
        /// <param name="EndChar">受信データの終端文字</param>
        /// <returns>レスポンス</returns>
        public object SendStringData(int Type, string Command, int Length, string EndChar)
        {
            // Same shape as SendRawData but with a string command.
            return this.Controller.SendStringData(Type, Command, Length, EndChar);
        }

        /// <summary>
        /// プリンタに送信データにRawDataを持たせる
        /// </summary>
        /// <param name="Type">対象モード</param>
        /// <param name="Command">送信データ</param>
        /// <param name="Length">受信データの終端の長さ</param> 
        /// <param name="EndChar">受信データの終端文字 </param>
        /// <returns>レスポンス</returns>
        public object SendRawData(int Type, ref byte[] Command, int Length, string EndChar)
        {
            // The command array goes by ref, as in ExOutputB.
            return this.Controller.SendRawData(Type, ref Command, Length, EndChar);
        }

        /// <summary>
        /// プリンタから指定したステータスを取得する。
        /// </summary>
        /// <returns>指定したステータス</returns>
        public string GetStatus()
        {
            return this.Controller.GetStatus();
        }

        /// <summary>
        /// プリンタにカット命令を発行する。
        /// </summary>
        /// <returns>エラーコード</returns>
        public int Cut()
        {
            return this.Controller.Cut();
        }

        /// <summary>
        /// プリンタにキャンセル命令を発行する。
        /// </summary>
        /// <returns>エラーコード</returns>
        public int SendCancel()
        {
            return this.Controller.SendCancel();
        }

        /// <summary>
        /// 外部の XML（形式はユーザー自由）を読み込む
        /// </summary>
        /// <param name="Url">ダウンロードファイルの URL</param>
        /// <param name="LocalPath">ローカルファイル名</param>
        /// <param name="Param">使用パラメータ</param>
        /// <returns>エラーコード</returns>
        public int GetFile(string Url, string LocalPath, int Param)
        {
            // Same controller call as GetFileCredential, with an empty user name, password and
            // domain.
            return this.Controller.GetFile(Url, string.Empty, string.Empty, string.Empty, LocalPath, Param);
        }

        /// <summary>
        /// ユーザ認証が必要な外部の XML を読み込む(Basic認証、ダイジェスト認証、NTLM認証対応）
        /// </summary>
        /// <param name="Url">ダウンロードファイルの URL</param>
        /// <param name="UserName">ユーザー名</param>
        /// <param name="Password">パスワード</param>
        /// <param name="Domain">ドメイン</param>
        /// <param name="LocalPath">ローカルファイル名</param>
        /// <param name="Param">使用パラメータ</param>
        /// <returns>エラーコード</returns>
        public int GetFileCredential(string Url, string UserName, string Password, string Domain, string LocalPath, int Param)
        {
            // The credentials are passed through to the controller without being stored here.
            return this.Controller.GetFile(Url, UserName, Password, Domain, LocalPath, Param);
        }

        /// <summary>
        /// プロキシに対しての認証設定を実行する。
        /// </summary>
        /// <param name="UserName">ユーザー名</param>
        /// <param name="Password">パスワード</param> 
        /// <param name="Domain">ドメイン</param>
        /// <returns>エラーコード</returns>
        public int SetProxyCredential(string UserName, string Password, string Domain)
        {
            // Forwards the proxy credentials; whether they persist across calls is up to the
            // controller.
            return this.Controller.SetProxyCredential(UserName, Password, Domain);
        }

        /// <summary>
        /// ユーザが使用する有効(失効は除く)な証明書の選択と、例外ケースの設定 
        /// </summary>
        /// <param name="SubjectName">個人名</param>
        /// <param name="IssuerName">証明機関</param>
        /// <param name="IsMultiErr">複数のエラーを許可するや否や</param>
        /// <returns>エラーコード</returns>
        public int SetClientCertificate(string SubjectName, string IssuerName, bool IsMultiErr)
        {
            return this.Controller.SetClientCertificate(SubjectName, IssuerName, IsMultiErr);
        }

        /// <summary>
        /// 自分の証明書の有無と数
        /// </summary>
        /// <returns>証明書の数</returns>
        public int GetClientCertCount()
        {
            return this.Controller.GetClientCertCount();
        }

        /// <summary>
        /// SetClientCertificateで証明書の設定に失敗した場合に、失敗要因の詳細情報を設定確認する
        /// </summary>
        /// <param name="Index">インデックス番号</param>
        /// <returns>証明書情報</returns>
        public string GetClientCertInfo(int Index)
        {
            return this.Controller.GetClientCertInfo(Index);
        }

        /// <summary>
        /// 出力先のプリンタを取得する。
        /// </summary>
        /// <returns>出力先プリンタ</returns>
        public string GetPrinter()
        {
            return this.Controller.GetPrinter();
        }

        /// <summary>
        /// 出力先のプリンタがカラープリンタかどうかを判定する。
        /// </summary>
        /// <returns>カラープリンタ有無の結果値</returns>
        public bool IsColorPrinter()
        {
            return this.Controller.IsColorPrinter();
        }

        /// <summary>
        /// ヘッダ帳票ファイルを取得する。
        /// </summary>
        /// <param name="HeadLayout">取得ヘッダ帳票ファイル</param>
        /// <returns>エラーコード</returns>
        public int GetHeaderLayoutFile(ref string HeadLayout)
        {
            return this.Controller.GetHeaderLayoutFile(ref HeadLayout);
        }

        /// <summary>
        /// フッタ帳票ファイルを取得する。
        /// </summary>
        /// <param name="TailLayout">取得フッタ帳票ファイル</param>
        /// <returns>エラーコード</returns>	
        public int GetTailLayoutFile(ref string TailLayout)
        {
            return this.Controller.GetTailLayoutFile(ref TailLayout);
        }

        /// <summary>
        /// 指定帳票ファイルのプロパティを取得する。
        /// </summary>
        /// <returns>帳票プロパティ</returns>
        public string GetLayoutFileProperty()
        {
            return this.Controller.GetLayoutFileProperty();
        }

        /// <summary>
        /// 入力フィールド数を返す。
        /// </summary>
        /// <returns>入力フィールド数</returns>
        public int GetInputCount()
        {
            return this.Controller.GetInputCount();
        }

        /// <summary>
        /// 指定入力フィールドのデフォルト帳票データを返す。
        /// </summary>
        /// <param name="Index">入力フィールドインデックス</param>
        /// <returns>指定入力フィールドのデフォルト帳票データ</returns>
        public string GetInputFields(int Index)
        {
            return this.Controller.GetInputFields(Index);
        }

        /// <summary>
        /// 指定フィールドに任意に値を設定する。
        /// </summary>
        /// <param name="Name">指定フィールド</param>
        /// <param name="Data">任意の値</param>
        /// <returns>エラーコード</returns>
        public int SetPrnDataField(string Name, string Data)
        {
            return this.Controller.SetPrnDataField(Name, Data);
        }

        /// <summary>
        /// 印刷データの行数を取得する
        /// </summary>
        /// <returns>印刷データの行数</returns>
        public int GetPrnDataRowCount()
        {
            return this.Controller.GetPrnDataRowCount();
        }

        /// <summary>
        /// 指定行の印刷データを取得する
        /// </summary>
        /// <param name="Index">行位置</param>
        /// <returns>指定行の項目</returns>
        public string GetPrnDataRow(int Index)
        {
            return this.Controller.GetPrnDataRow(Index);
        }

        /// <summary>
        /// 印刷データを設定する
        /// </summary>
        /// <param name="Data">印刷データ</param>
        /// <returns>エラーコード</returns>
        public int SetPrnDataRow(string Data)
        {
            return this.Controller.SetPrnDataRow(Data);
        }
        #endregion

        #region APIではない処理
        /// <summary>
        /// Sits in the non-API region but forwards to the controller the same way as the API
        /// members.
        /// </summary>
        public string GetDriverNameList(int Param)
        {
            return this.Controller.GetDriverNameList(Param);
        }

        public int ClearPrintJob(string DriverName)
        {
            return this.Controller.ClearPrintJob(DriverName);
        }


        #region Bluetooth
        /// <summary>
        /// The Bluetooth calls pass their arguments, timeouts included, to the controller
        /// unchanged.
        /// </summary>
        public int Authenticate(string Key, string LocalPath)
        {
            return this.Controller.Authenticate(Key, LocalPath);
        }
        public Object EnumerateBluetoothDevices(int Timeout)
        {
            return this.Controller.EnumerateBluetoothDevices(Timeout);
        }
        public int AuthenticateBluetoothDevice(string Address, string PIN, int Timeout)
        {
            return this.Controller.AuthenticateBluetoothDevice(Address, PIN, Timeout);
        }
        #endregion
        #endregion

        #region eventのイベント

        /// <summary>
        /// Re-raises the controller event. The null check means that with no subscriber nothing
        /// happens, rather than a NullReferenceException.
        /// </summary>
        void m_oComponentController_OutputStatus(int StatusID, string JobName, int Result)
        {
            if (this.OutputStatus != null)
            {
                this.OutputStatus(StatusID, JobName, Result);
            }
        }

        /// <summary>
        /// Same forwarding pattern for the ExOutput result.
        /// </summary>
        void m_oComponentController_ExOutputStatus(int Result)
        {
            if (this.ExOutputStatus != null)
            {
                this.ExOutputStatus(Result);
            }
        }

        /// <summary>
        /// Forwards InputData as received, without copying or inspecting it.
        /// </summary>
        void m_oComponentController_SendDataStatus(int Result, object InputData)
        {
            if (this.SendDataStatus != null)
            {
                this.SendDataStatus(Result, InputData);
            }
        }

        /// <summary>
        /// Same forwarding pattern for receive status.
        /// </summary>
        void m_oComponentController_RecvStatus(string Status, int Result)
        {
            if (this.RecvStatus != null)
            {
                this.RecvStatus(Status, Result);
            }
        }

        /// <summary>
        /// Same forwarding pattern for the cut result.
        /// </summary>
        void m_oComponentController_CutStatus(int Result)
        {
            if (this.CutStatus != null)
            {
                this.CutStatus(Result);
            }
        }

        /// <summary>
        /// Same forwarding pattern for the cancel result.
        /// </summary>
        void m_oComponentController_CancelStatus(int Result)
        {
            if (this.CancelStatus != null)
            {
                this.CancelStatus(Result);
            }
        }
        #endregion
    }

    /// <summary>
    /// Error sink handed to the WebController; every error report becomes a thrown exception.
    /// </summary>
    internal class ComponentException : TELRIVIA.MLV5.Common.Component.IComponentException
    {
        public ComponentException()
        {
        }

        #region IComponentException メンバ

        /// <summary>
        /// Never returns normally. It always throws MLWebComponentException carrying nHResult and
        /// sMessage, so whoever called into the controller sees the failure as an exception.
        /// </summary>
        public void ExceptionExecute(int nHResult, string sMessage)
        {
            throw new MLWebComponentException(nHResult, sMessage);
        }
        #endregion
    }
}
