/*
 * Maps error identifier strings to integer print-error codes. ConvertPrintError takes one of two
 * routes. A string that starts with "Cmp" and has more characters after it becomes the number
 * parsed from those characters. Every other string goes through an exact-match switch table, and
 * anything the table does not list falls back to 202. All constants in Const.Error start with
 * "Cmp", so they take the parsing route and never reach the table.
 */
using System;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// MLComponentの出力するエラーをMLIIOLibの印字異常データに変換するためのcsです
    /// </summary>
    internal sealed class MLComponentErrorConverter
    {
        #region     <<<< サブ クラス >>>>

        /// <summary>
        /// 定数定義
        /// </summary>
        public class Const
        {

            #region     <<< Error >>>

            /// <summary>
            /// 印字異常コード
            /// </summary>
            public struct Error
            {

                #region     <<< ML9xxx >>>

                /// <summary>
                /// As with the other constants here, ConvertPrintError drops the "Cmp" prefix and
                /// parses the rest, so "Cmp00000320" yields 320 and "Cmp00000321" yields 321.
                /// </summary>
                public const string FindLocalVariable = "Cmp00000320";
                public const string FindGlobalVariable = "Cmp00000321";

                /// <summary>
                /// Int32.Parse drops the leading zeros, so these two give 800 and 801.
                /// </summary>
                public const string InvalidSequence = "Cmp00000800";
                public const string MultiSheetQty = "Cmp00000801";

                /// <summary>
                /// Parsed the same way, this one gives 803.
                /// </summary>
                public const string Formoverlay = "Cmp00000803";

                /// <summary>
                /// These five identifiers parse to the consecutive values 62 through 66.
                /// </summary>
                public const string InvalidGlobalFileVersion = "Cmp00000062";
                public const string InvalidHeadFileVersion = "Cmp00000063";
                public const string InvalidTailFileVersion = "Cmp00000064";
                public const string InvalidTableFileVersion = "Cmp00000065";
                public const string InvalidCheckTableFileVersion = "Cmp00000066";

                #endregion
            }
            #endregion
        }

        #endregion

        #region    <<<< メソッド >>>>

        /// <summary>
        /// Returns the code for one identifier and touches no state. Nothing guards against a null
        /// argument, so null throws NullReferenceException at the Length check. The prefix branch
        /// can also throw FormatException or OverflowException, and neither is caught here, so the
        /// caller receives them.
        /// </summary>
        public static int ConvertPrintError(string sError)
        {
            // The Length > 3 guard keeps the bare string "Cmp" out of this branch. Without it,
            // Substring(3) would be empty and Int32.Parse would throw FormatException. With it,
            // "Cmp" falls through to the switch and returns 202. The comparison is ordinal and
            // case-sensitive, so "cmp00000320" also goes to the switch and gets 202.
            if (sError.Length > 3 && sError.Substring(0, 3) == "Cmp")
            {
                // The remainder is parsed as an integer with the current culture. "Cmp00000801"
                // gives 801. A remainder that is not numeric, such as "CmpX1", throws
                // FormatException. A value above 2147483647 throws OverflowException.
                return Int32.Parse(sError.Substring(3));
            }

            // Each case matches the whole identifier exactly and case-sensitively. Where the same
            // eight digits appear with both the Err and Wrn prefix, this table gives both the same
            // code. For example, Err06010104 and Wrn06010104 both give 404, and Err07060103 and
            // Wrn07060103 both give 332.
            switch (sError)
            {
                //<WrnXXXXXXXX>
                case "Wrn00000001": return 202; //PC-3200のテスト用（未定義工程No.）
                // This entry has no description of its own. It returns 202, the same value the
                // default branch returns.
                case "Err01000001": return 202;
                case "Err02000001": return 202; //付属プログラム実行
                case "Wrn02000002": return 202; //付属プログラムの応答なし
                case "Wrn02000003": return 51;  //ファイルが存在しない
                case "Err02000004": return 51;  //指定ファイルのオープンエラー
                case "Err02000104": return 151; //ファイルの読み込みエラー
                case "Err02000201": return 202; //スクリプトファイルの実行
                case "Err03010001": return 101; //プリンターマネージャー内で
                case "Err03010101": return 152; //プリンターマネージャー内の該当するプリンターが印刷の準備に入らない
                case "Err03020001": return 102; //プリンターデバイスコンテキストの作成
                case "Err03020101": return 153; //プリンターデバイスコンテキストの作成失敗
                case "Err04010101": return 100; //プリンター名を指定してください。
                case "Err04010102": return 103; //プリンター名の解釈エラー
                case "Err04010103": return 100; //指定外のプリンター名
                case "Err05010001": return 202; //シミュレーション終了キー
                case "Err06010101": return 303; //非対応データベース
                case "Err06010102": return 403; //データベースに接続してください
                case "Wrn06010102": return 403; //データベースの接続が解除
                case "Err06010103": return 403; //DSNの取得エラー
                case "Wrn06010103": return 403; //DSNの取得エラー
                case "Err06010104": return 404; //コネクションの確立エラー
                case "Wrn06010104": return 404; //コネクションの確立エラー
                case "Err06010105": return 403; //DSNのクローズに失敗
                case "Wrn06010105": return 403; //DSNのクローズに失敗
                case "Err06010201": return 202; //SQL文が不正
                case "Err06010301": return 202; //その他DBオブジェクト
                case "Err06010401": return 413; //レコードが見つかりません。
                case "Wrn06010401": return 413; //レコードが見つかりません。
                case "Err06010501": return 408; //EOFの押下
                case "Wrn06010501": return 408; //EOF以外のキーで押下
                case "Err06010601": return 408; //SOFの押下
                case "Wrn06010601": return 408; //SOF以外のキーで押下
                case "Err06010701": return 409; //空集合の時の押下
                case "Wrn06010701": return 409; //空集合以外の時の押下
                case "Err06010801": return 202; //オートコミットモードの失敗
                case "Err06010901": return 202; //コミット失敗
                case "Err06011001": return 202; //ロールバック失敗
                case "Err06011101": return 411; //アップデートモードの失敗
                case "Err06020101": return 400; //指定DSN不一致
                case "Wrn06020101": return 400; //指定DSN未オープン
                case "Err06020102": return 400; //読み込みDSN不一致
                case "Err06020103": return 400; //印字データDB No.の指定エラー
                case "Wrn06020103": return 400; //読み込みDSNが指定DSN以外
                case "Err06020201": return 400; //指定テーブル不一致
                case "Wrn06020201": return 400; //指定テーブル未オープン
                case "Err06020202": return 400; //読み込みテーブルが指定テーブル以外
                case "Wrn06020202": return 400; //印字データRST未オープン
                // This is the only entry that returns 300. Neighbouring entries with similar
                // digits return 400, so the digits alone do not predict the code.
                case "Err06020203": return 300; //印字データRST未オープン 3001
                case "Err06020204": return 400; //MLColumn物理名存在チェックでエラー
                case "Wrn06020204": return 400; //MLColumn物理名存在チェックでエラー
                case "Err06020301": return 400; //指定フィールド不一致
                case "Wrn06020301": return 400; //指定フィールド未オープン
                case "Err06020302": return 400; //読み込みフィールドが指定フィールド以外
                case "Wrn06020302": return 400; //指定フィールドのインデックスが指定イン
                case "Err06020303": return 400; //指定フィールドのインデックスが指定イン
                case "Err06020304": return 400; //重複した出力先フィールドの指定
                case "Err06020305": return 400; //印字データに定義で指定したフィールド
                case "Err06020306": return 302; //スコープ外のフィールドの指定
                case "Err06020307": return 400; //フィールドリストに指定したフィールド
                case "Err06020308": return 400; //不明なフィールドタイプ
                case "Err06030101": return 301; //プロパティの設定が行えなかった
                case "Err06030201": return 308; //リストボックスを開くことができない
                case "Err06040101": return 304; //指定IDとＤＳＮの不一致（印字データ）
                case "Err06040102": return 405; //フィールドリスト登録ＤＢのＩＤと
                case "Wrn06040102": return 405; //フィールドリスト登録ＤＢのＩＤと
                case "Err06040201": return 406; //フィールドリスト登録ＴＢＬと読み込みテ
                case "Wrn06040201": return 406; //フィールドリスト登録ＴＢＬと読み込みテ
                case "Err06040301": return 306; //フィールドオブジェクトの生成失敗
                case "Err06040302": return 407; //指定フィールドが存在しない
                case "Wrn06040302": return 407; //指定フィールドが存在しない
                case "Err06040401": return 410; //レコード数が0
                case "Err06040402": return 410; //　　０なのに、EOF又はSOFに到達していない
                case "Wrn06040402": return 410; //　　０なのに、EOF又はSOFに到達していない
                case "Err06050101": return 310; //印字データ取得エラー（返し値は"&ERROR&"）
                case "Err06050102": return 309; //レコードセット取得エラー（返し値は"&ERROR&"）
                case "Err06050103": return 310; //ＳＦ名取得時フィールド名取得エラー（返し値は"&ERROR&"）
                case "Err06050201": return 309; //レコードセットオブジェクト生成失敗
                case "Err06050202": return 309; //DSが指定されていない
                case "Err06050203": return 307; //スコープ外からの指定
                case "Err06050301": return 202; //その他内部エラー
                case "Err06050401": return 202; //テーブル定義の不一致
                case "Err06050501": return 202; //フィールドが無い
                case "Err06050601": return 309; //セキュリティ違反
                case "Err06060101": return 430; //プリンタグループが生成出来ない
                case "Wrn06060101": return 430; //プリンタグループが生成出来ない
                case "Err06060202": return 431; //プリンタグループが存在しない
                case "Err06070101": return 432; //プリンタグループでの印字不具合
                case "Err07010001": return 202; //リスト出力引数エラー
                case "Wrn07010101": return 320; //ラベル外印字フラグON
                case "Err07010101": return 320; //ラベル外印字フラグON
                // The Wrn and Err entries here have different digits and map to different codes,
                // 414 and 154.
                case "Wrn07010102": return 414; //フィードアジャスト値の限界設定
                case "Err07010103": return 154; //フィードアジャスト値の限界設定
                case "Err07010104": return 450; //Ｒ３０００用記述文字数オーバ
                case "Err07020101": return 600; //ＦＯＲＭファイル未定義
                case "Err07020102": return 410; //ＦＯＲＭ未設定
                case "Wrn07020102": return 410; //ＦＯＲＭ未設定
                // Four consecutive identifiers map to four consecutive codes, 470 through 473, one
                // for each line.
                case "Err07020103": return 470; //ファイルからのグローバル情報解析失敗
                case "Err07020104": return 471; //ファイルからのヘッド情報解析失敗
                case "Err07020105": return 472; //ファイルからのテーブル情報解析失敗
                case "Err07020106": return 473; //ファイルからのテール情報解析失敗
                case "Err07030101": return 601; //ＬＡＢＥＬファイル未読み込み
                case "Err07030102": return 410; //指定ラベルフォーム未存在
                case "Wrn07030102": return 410; //指定ラベルフォーム未存在
                case "Err07040101": return 601; //レイアウトファイルが読み込み外
                case "Err07050101": return 601; //レイアウトファイルが読み込み外
                case "Wrn07060101": return 330; //指定再使用位置が発行部数以上
                case "Err07060101": return 330; //指定頁数が発行部数以上
                case "Wrn07060102": return 333; //指定位置がラベルサイズを超えている
                case "Err07060102": return 333; //指定位置がラベルサイズを超えている
                case "Wrn07060103": return 332; //パラメータ未解決
                case "Err07060103": return 332; //パラメータ未解決
                // This is the only entry that returns 806.
                case "Err08000001": return 806; //リボンの残量無し、RFIDデータ不備
                case "Err09010001": return 202; //引数XXX     エラー
                case "Err09010099": return 202; //その他内部エラー
                case "Err09020001": return 202; //引数XXX     エラー
                case "Err09020002": return 202; //RESETボードが実装されていない
                case "Err09020003": return 600; //comodif.xml  の不一致
                case "Err09020004": return 202; // RESETボードを識別する番号が見つからない
                case "Err09020005": return 202; // EZアクティブ用のジオメトリファイルにエントリが見つからない
                case "Err09020006": return 333; // 再使用が出来ない状態
                case "Wrn09020007": return 333; //ラベルカット動作にならず
                case "Err09020008": return 333; //ラベルカット動作にならず
                case "Err09020009": return 610; //再使用中のニアエンド
                case "Wrn09020010": return 610; //再使用中のニアエンド
                case "Err09020011": return 202; // RESETボード記録情報異常
                case "Wrn09020012": return 611; // 異常無しで通常と違う状態
                case "Err09020099": return 202; //その他内部エラー
                case "Err09030001": return 202; //引数XXX     エラー
                case "Err09030099": return 202; //その他内部エラー
                case "Err09040001": return 202; //指定ファイルのPING失敗
                case "Err10000001": return 202; //未定義のエラー
                //<WrnXXXXXXXX>
                case "Wrn11000001": return 202; //未定義のメッセージ
                case "Wrn12010001": return 110; //要求の頁数に達する前にEOFに到達
                case "Wrn12020001": return 111; //ファストフォワード中にNEAR-END検出
                case "Wrn13000001": return 202; //指定フォームファイルはオーバーレイをサポートしない
                case "Wrn13000002": return 202; //指定フォームファイルのロードに失敗
                case "Wrn99000001": return 202; //その他の警告
                // Any identifier not listed returns 202, including an empty string and an Err or
                // Wrn string with unknown digits. Many listed entries also return 202, so a caller
                // cannot tell an unknown identifier from those entries by the result alone.
                default: return 202;            //デフォルト
            }
        }

        #endregion
    }
}
