/*
 * Keeps one process-wide table of installed GDI fonts keyed by face name and answers lookups
 * against it. GetInstance builds the single instance lazily under a shared lock, and on the first
 * call it takes the culture name from LibCulture. LoadSystemFontData fills the static dictionary
 * from FontService, but only while that dictionary is empty. FindFontData and IsInstallFontData
 * only read the table. Until LoadSystemFontData has run, both of them report no match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Markup;
using System.Windows;
using TELRIVIA.MLV5.Win32APIs;

namespace TELRIVIA.MLV5.Common.App.Data
{
	/// <summary>
	/// Windowsフォント(GDIフォント)
	/// </summary>
	public class WindowsFontGDIFontData
	{
		/// <summary>
		/// 排他処理オブジェクト
		/// </summary>
		private static object m_oStaticLockObject;

		/// <summary>
		/// GDIフォントの文化の名前
		/// </summary>
		private static string m_sGDIFontDataCultureName;

        /// <summary>
        /// Windows標準フォント - 国別データ保存用リスト（システムで持っているロジカルフォント一覧）
        /// </summary>
        private static Dictionary<string, Win32APIs.GDI32.FontData> m_oGDIFontData;

		/// <summary>
		/// Windowsフォント(GDIフォント)データクラス
		/// </summary>
		private static WindowsFontGDIFontData m_oWindowsFontGDIFontData;

		/// <summary>
		/// 静的コンストラクタ
		/// </summary>
		static WindowsFontGDIFontData()
		{
			// The lock object and the empty table exist before any instance. This lets GetInstance
			// and LoadSystemFontData lock and test Count without null checks.
			m_oStaticLockObject = new object();
			m_oGDIFontData = new Dictionary<string, Win32APIs.GDI32.FontData>();
		}

        /// <summary>
        /// GDIフォントの文化情報
        /// </summary>
        private CultureInfo m_oGDIFontDataCulutureInfo;

        /// <summary>
        /// 文化情報検索リスト
        /// </summary>
        private List<XmlLanguage> m_oCultureSearchList;

        /// <summary>
        /// プライベートコンストラクタ
        /// </summary>
        private WindowsFontGDIFontData(string sSettingsCultureName)
        {
            this.m_oGDIFontDataCulutureInfo = new CultureInfo(sSettingsCultureName);

            // ユーザー設定文化情報　＞　英語（米国） が検索順です。
            this.m_oCultureSearchList = new List<XmlLanguage>();
            // ユーザー設定文化情報
            this.m_oCultureSearchList.Add(XmlLanguage.GetLanguage(sSettingsCultureName));
            // 英語（米国）
            this.m_oCultureSearchList.Add(XmlLanguage.GetLanguage(@"en-us"));
        }

		/// <summary>
		/// インスタンス取得
		/// </summary>
		/// <returns>Windowsフォント(GDIフォント)データクラスのインスタンス</returns>
		public static WindowsFontGDIFontData GetInstance()
		{
			lock (m_oStaticLockObject)
			{
				// The instance is created once and every later call returns the same object.
				// m_sGDIFontDataCultureName is read only here, so it matters only before the first
				// call.
				if (m_oWindowsFontGDIFontData == null)
				{
					// 初回時に、GDIフォントの文化の名前が
					// 不明だった場合
					if (string.IsNullOrEmpty(m_sGDIFontDataCultureName))
					{
						// アプリの、既定のパスにある
						// 設定値から文化の名前を取得する。
						m_sGDIFontDataCultureName = LibCulture.GetMLDefaultCultureName();
					}

                    m_oWindowsFontGDIFontData = new WindowsFontGDIFontData(m_sGDIFontDataCultureName);
				}

				return m_oWindowsFontGDIFontData;
			}
		}

        /// <summary>
        /// フォントデータ一覧を取得します。(名称がキーです)
        /// </summary>
        public Dictionary<string, Win32APIs.GDI32.FontData> FontData
        {
            get
            {
                // Returns the shared static dictionary itself rather than a copy, so a caller that
                // changes it changes the table for every user of the class.
                if (m_oGDIFontData == null)
                {
                    return null;
                }
                return m_oGDIFontData;
            }
        }

		/// <summary>
		/// Windowsフォント一覧初期化
		/// </summary>
		public void LoadSystemFontData()
		{
			lock (m_oStaticLockObject)
			{
				// Filling only an empty table makes repeated calls cheap. The lock stops two
				// threads from adding entries at the same time.
				if (m_oGDIFontData.Count <= 0)
				{
                    List<Win32APIs.GDI32.FontData> fontDataList = FontService.GetAllGDIFonts();
                    foreach (Win32APIs.GDI32.FontData fontData in fontDataList)
					{
                        string key = fontData.LogFont.elfLogFont.lfFaceName;
						// When several fonts share a face name, the first one returned by
						// GetAllGDIFonts is kept. FindFontData then compares against that entry's
						// charset only.
						if (!m_oGDIFontData.ContainsKey(key))
						{
                            m_oGDIFontData.Add(key, fontData);
						}
					}
				}
			}
		}

		/// <summary>
		/// Windowsフォント検索(.net win32ファミリ名、文字セット)
		/// </summary>
		/// <param name="sWin32FamilyName">.net win32ファミリ名</param>
		/// <param name="eCharSet">文字セット(任意)</param>
		/// <param name="oLogFont">ロジカルフォント</param>
		/// <returns>該当の有無</returns>
        public bool FindFontData(string sWin32FamilyName, Win32APIs.GDI32.LogFontCharSet eCharSet, out Win32APIs.GDI32.ENUMLOGFONTEX oLogFont)
		{
			// oLogFont must be assigned on every path. Each failure returns it as a default
			// struct.
			oLogFont = new Win32APIs.GDI32.ENUMLOGFONTEX();

			if (string.IsNullOrEmpty(sWin32FamilyName))
			{
				return false;
			}

			if ((FontData == null) || (FontData.Count <= 0))
			{
				return false;
			}

			// ロジカルフォントを取得
			if (FontData.ContainsKey(sWin32FamilyName))
			{
                Win32APIs.GDI32.FontData fontData;
                FontData.TryGetValue(sWin32FamilyName, out fontData);

				// DEFAULT_CHARSET works as a wildcard that accepts whatever charset is stored. Any
				// other value must equal the stored entry's lfCharSet, so a face that exists under
				// a different charset still returns false.
				if ((eCharSet == Win32APIs.GDI32.LogFontCharSet.DEFAULT_CHARSET) ||
					(fontData.LogFont.elfLogFont.lfCharSet == eCharSet))
				{
					oLogFont = fontData.LogFont;
					return true;
				}
			}

			return false;
		}

        /// <summary>
        /// Windowsフォント検索
        /// </summary>
        /// <param name="lfFAceName">ロジカルフォント.lfFaceName,".Net win32 Family Name"</param>
        /// <returns>該当の有無</returns>
        public bool IsInstallFontData(string lfFAceName)
        {
            if (string.IsNullOrEmpty(lfFAceName))
            {
                return false;
            }

            if ((FontData == null) || (FontData.Count <= 0))
            {
                return false;
            }

            // Matching is exact on the key, using the dictionary's default case-sensitive string
            // comparer.
            return FontData.ContainsKey(lfFAceName);
        }
	}
}
