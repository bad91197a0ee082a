/*
 * Holds LayoutInfo items that can be copied element by element and searched by file path.
 * GetLayoutInfo resolves relative paths against a base folder. It compares files rather than path
 * strings, and returns the first matching item, or null if none matches.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.File;

namespace TELRIVIA.MLV5.Common.Sort.Data
{
    /// <summary>
    /// レイアウト情報の配列クラス
    /// </summary>
    [Serializable]
    public class ArrayOfLayoutInfo : MLDataCollectionBase<LayoutInfo>
    {
        /// <summary>クローンの作成</summary>
        public override object Clone()
        {
            // The copy holds the result of each element's Clone rather than the same references.
            // If a Clone result is not a LayoutInfo, the as cast makes it null, and null is added.
            ArrayOfLayoutInfo _oClone = new ArrayOfLayoutInfo();

            foreach (LayoutInfo Data in this)
            {
                _oClone.Add((Data.Clone() as LayoutInfo));
            }

            return _oClone;
        }

        /// <summary>
        /// レイアウト情報取得
        /// パスの同一性判定を文字列比較でなくファイル比較で判断
        /// </summary>
        /// <param name="sBaseFilePath">フルパス名(絶対パス)のフォルダパス</param>
        /// <param name="sLayoutFilePath">ファイルパス</param>
        /// <returns>
        /// 正常：フルパス名のファイルのLayoutInfo
        /// 異常：null
        /// </returns>
        public LayoutInfo GetLayoutInfo(string sBaseFilePath, string sLayoutFilePath)
        {
            string sTargetFilePath = sLayoutFilePath;
            string sStoredFilePath;

            // The target path is resolved once before the loop. Each stored FileName is resolved
            // against the same base inside the loop, so both sides are absolute before they are
            // compared.
            if (Path.IsPathRooted(sTargetFilePath) == false)
            {
                sTargetFilePath = LibString.GetRootedPathFromBasePath(sBaseFilePath, sTargetFilePath);
            }

            foreach (LayoutInfo Data in this)
            {
                // ベースパスを付けて絶対パスにする
                sStoredFilePath = Data.FileName;

                if (Path.IsPathRooted(sStoredFilePath) == false)
                {
                    sStoredFilePath = LibString.GetRootedPathFromBasePath(sBaseFilePath, sStoredFilePath);
                }

                // The first match wins. If two entries refer to the same file, the later ones are
                // never returned.
                if (Library.EqualsFilePath(sTargetFilePath, sStoredFilePath) == true)
                {
                    return Data;
                }
            }

            // An empty collection also reaches this line and returns null.
            return null;
        }
    }
}
