/*
 * Extracts every file of a cabinet into the folder holding the cabinet, using the Windows
 * SetupIterateCabinet API. ExtractAll starts the iteration in Extract context, and the setup API
 * calls CallBack for each notification; CallBack routes found files to OnFileFound and finished
 * files to OnFileExtractComplete. OnFileFound asks MakeExtractFileName for a target path and
 * writes it back into the unmanaged FILE_IN_CABINET_INFO, then either tells the API to extract or
 * skips entries that resolve outside the base folder. The only state shared across callbacks is
 * the cabinet path given to the constructor.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace TELRIVIA.MLWebComponent.Web
{
    /// <summary>
    /// Cabinetファイルの展開クラス
    /// </summary>
    public class CabinetFile
    {
        /// <summary>
        /// The cabinet's path; its folder is the base under which every file is extracted.
        /// </summary>
        private string m_sCabFileFullPath = "";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sCabFileName"></param>
        public CabinetFile(string sCabFileName)
        {
            m_sCabFileFullPath = sCabFileName;
        }

        /// <summary>
        /// Cabinetファイルを展開します。
        /// </summary>
        /// <returns>通知処理結果</returns>
        public bool ExtractAll()
        {
            bool bResult = true;

            // SetupIterateCabinet calls this delegate synchronously for each notification before
            // it returns.
            PSP_FILE_CALLBACK oCallbackDelegate = new PSP_FILE_CALLBACK(this.CallBack);

            // This context value comes back to CallBack and makes OnFileFound extract files
            // instead of only listing them.
            uint nContext = (uint)SetupIterateCabinetAction.Extract;

            // Cabinetのファイルを走査開始
            if (!SetupApiWrapper.SetupIterateCabinet(m_sCabFileFullPath, 0, oCallbackDelegate, nContext))
            {
                bResult = false;
            }

            // Reports only whether SetupIterateCabinet returned success.
            return bResult;
        }

        /// <summary>
        /// Cabinet走査中に発生したイベントに対する処理
        /// </summary>
        /// <param name="context">指定したコンテキスト</param>
        /// <param name="notification">呼び出しの理由を示す値</param>
        /// <param name="param1">各通知の理由による値</param>
        /// <param name="param2">各通知の理由による値</param>
        /// <returns>0:ファイルの展開、処理を中止する</returns>
        private uint CallBack(uint context, uint notification, IntPtr param1, IntPtr param2)
        {
            uint nResult = 0;

            // Notifications not listed return 0.
            switch (notification)
            {
                // Cabinetのファイルが検出された
                case SetupApiWrapper.SPFILENOTIFY_FILEINCABINET:
                    nResult = OnFileFound(context, notification, param1, param2);
                    break;

                // ファイルが展開された
                case SetupApiWrapper.SPFILENOTIFY_FILEEXTRACTED:
                    nResult = OnFileExtractComplete(param1);
                    break;

                // 次のCabinetファイルが必要な旨
                case SetupApiWrapper.SPFILENOTIFY_NEEDNEWCABINET:
                    // Returns 0 without writing a new cabinet path into the parameters.
                    nResult = 0;
                    break;
            }

            return nResult;
        }

        /// <summary>
        /// Cabinetのファイルが検出された
        /// </summary>
        /// <param name="context">指定したコンテキスト</param>
        /// <param name="notification">呼び出しの理由を示す値</param>
        /// <param name="param1">各通知の理由による値</param>
        /// <param name="param2">各通知の理由による値</param>
        /// <returns>ファイル操作の指示</returns>
        private uint OnFileFound(uint context, uint notification, IntPtr param1, IntPtr param2)
        {
            uint nResult = 0;

            // param1 points to the unmanaged FILE_IN_CABINET_INFO for the current entry; it is
            // read into a managed copy so that the target name can be set.
            FILE_IN_CABINET_INFO oFileInfo = (FILE_IN_CABINET_INFO)Marshal.PtrToStructure(param1, typeof(FILE_IN_CABINET_INFO));

            switch (context)
            {
                // Cabinet情報の取得（ファイルは展開しない）
                case (uint)SetupIterateCabinetAction.Iterate:
                    // Iterate mode skips every file, so nothing is written to disk.
                    nResult = (uint)FILEOP.FILEOP_SKIP;
                    break;

                // Cabinetファイルの個々の展開
                case (uint)SetupIterateCabinetAction.Extract:
                    // The name stored in the cabinet is resolved against the cabinet's folder; a
                    // null result means it points outside that folder.
                    string sTargetName = MakeExtractFileName(Marshal.PtrToStringAuto(oFileInfo.NameInCabinet));
                    if (sTargetName == null)
                    {
                        // 展開先フォルダの外を指すファイルは展開しない
                        nResult = (uint)FILEOP.FILEOP_SKIP;
                        break;
                    }
                    // FullTargetName is marshalled as at most 260 characters including the
                    // terminator, so a longer path is cut short when copied back.
                    oFileInfo.FullTargetName = sTargetName;
                    // NameInCabinet goes back as the setup API's own pointer, which is neither
                    // freed nor replaced here.
                    Marshal.StructureToPtr(oFileInfo, param1, false);
                    nResult = (uint)FILEOP.FILEOP_DOIT;
                    break;
            }

            // Any other context value leaves 0, which is FILEOP_ABORT.
            return nResult;
        }

        /// <summary>
        /// ファイルが展開された
        /// </summary>
        /// <param name="param1">展開されたファイル情報</param>
        /// <returns>展開結果のエラーコード</returns>
        private uint OnFileExtractComplete(IntPtr param1)
        {
            FILEPATHS oFilePaths = (FILEPATHS)Marshal.PtrToStructure(param1, typeof(FILEPATHS));
            // Returning the extraction's own Win32 error code passes a failed write back to the
            // setup API; 0 means no error.
            return oFilePaths.Win32Error;
        }

        /// <summary>
        /// Cabinet展開ファイル情報
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private class FILE_IN_CABINET_INFO
        {
            /// <summary>
            /// Field order and types follow the unmanaged layout written by the setup API, since
            /// PtrToStructure and StructureToPtr copy the fields in sequence.
            /// </summary>
            public IntPtr NameInCabinet;
            public UInt32 FileSize;
            public UInt32 Win32Error;
            public UInt16 DosDate, DosTime, DosAttribs;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string FullTargetName;
        }

        /// <summary>
        /// ファイル情報
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private class FILEPATHS
        {
            public string Target;
            public string Source;
            public uint Win32Error;
            public uint Flags;
        }

        /// <summary>
        /// ファイル操作の指示
        /// </summary>
        private enum FILEOP : uint
        {
            /// <summary>
            /// Returned for the file-found notification to tell the setup API what to do with the
            /// entry.
            /// </summary>
            FILEOP_ABORT = 0,
            FILEOP_DOIT = 1,
            FILEOP_SKIP = 2,
        }

        /// <summary>
        /// Cabinet走査モード
        /// </summary>
        private enum SetupIterateCabinetAction : uint
        {
            /// <summary>
            /// Passed as the iteration context and read back in OnFileFound to choose between
            /// listing and extracting.
            /// </summary>
            Iterate = 0,
            Extract = 1,
        }

        /// <summary>
        /// ファイル作成日時に関する構造体
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private class FILETIME
        {
            /// <summary>
            /// The two 32-bit halves of a 64-bit file time.
            /// </summary>
            public uint dwLowDateTime;
            public uint dwHighDateTime;
        }

        /// <summary>
        /// ファイル作成日時に関する構造体
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private class SYSTEMTIME
        {
            public UInt16 wYear;
            public UInt16 wMonth;
            public UInt16 wDayOfWeek;
            public UInt16 wDay;
            public UInt16 wHour;
            public UInt16 wMinute;
            public UInt16 wSecond;
            public UInt16 wMilliseconds;
        }

        /// <summary>
        /// SetupApi.dllのラッパークラス
        /// </summary>
        private class SetupApiWrapper
        {
            [DllImport("SetupApi.dll", CharSet = CharSet.Auto)]
            public extern static bool SetupIterateCabinet(
                string cabinetFile,
                uint reserved,
                PSP_FILE_CALLBACK callBack,
                uint context);

            /// <summary>
            /// Notification codes that CallBack compares against to route each call.
            /// </summary>
            public const uint SPFILENOTIFY_FILEINCABINET = 0x00000011;
            public const uint SPFILENOTIFY_NEEDNEWCABINET = 0x00000012;
            public const uint SPFILENOTIFY_FILEEXTRACTED = 0x00000013;

            public const uint NO_ERROR = 0x00000000;
        }

        /// <summary>
        /// Cabinet走査時のイベント委譲関数のデリゲート
        /// </summary>
        /// <param name="context">指定したコンテキスト</param>
        /// <param name="notification">呼び出しの理由を示す値</param>
        /// <param name="param1">各通知の理由による値</param>
        /// <param name="param2">各通知の理由による値</param>
        /// <returns>処理された通知のメッセージごとの定義による</returns>
        private delegate uint PSP_FILE_CALLBACK(uint context, uint notification, IntPtr param1, IntPtr param2);

        /// <summary>
        /// Kernel32.dllのラッパークラス
        /// </summary>
        private class KernelApiWrapper
        {
            [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
            public extern static uint GetLastError();
        }

        /// <summary>
        /// 日時操作用クラス
        /// </summary>
        private class DateTimeConvert
        {
            [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
            public extern static uint GetLastError();

            [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
            public extern static bool DosDateTimeToFileTime(
                UInt16 wFatDate,
                UInt16 wFatTime,
                FILETIME lpFileTime);

            [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
            public extern static bool FileTimeToLocalFileTime(
                FILETIME lpFileTime,
                FILETIME lpLocalFileTime);

            [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
            public extern static bool FileTimeToSystemTime(
                FILETIME lpFileTime,
                SYSTEMTIME lpSystemTime);
        }

        /// <summary>
        /// ExtractFileName の取得
        /// </summary>
        /// <param name="sFileName">Cabinetファイル名</param>
        /// <returns>ExtractFileName（展開先フォルダの外を指す場合は null）</returns>
        private string MakeExtractFileName(string sFileName)
        {
            // m_sCabFileFullPathにはCabファイルのフルパス
            // sFileNameはCabファイル格納パスから見た相対パス
            // 絶対パスでは無いケースがあるので絶対パスになるようにする
            string sBaseDir = System.IO.Path.GetDirectoryName(m_sCabFileFullPath);
            // If sFileName is rooted, Path.Combine returns it unchanged, so it is the containment
            // check below that keeps such names inside the base folder.
            string sOutPath = System.IO.Path.Combine(sBaseDir, sFileName);

            // An empty folder name, as with a bare file name, is taken as the current directory.
            string sBaseFullPath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(sBaseDir) ? "." : sBaseDir);
            // The trailing separator stops a sibling folder with the same prefix, such as cabs2
            // beside cabs, from passing the StartsWith test.
            if (!sBaseFullPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                sBaseFullPath += System.IO.Path.DirectorySeparatorChar;
            }
            string sOutFullPath = System.IO.Path.GetFullPath(sOutPath);
            // Example: with the cabinet in cabs and an entry named ..\a.txt, the full path lands
            // beside cabs and does not start with the cabs folder plus a separator, so null is
            // returned. The comparison ignores case.
            if (!sOutFullPath.StartsWith(sBaseFullPath, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            string sPath = System.IO.Path.GetDirectoryName(sOutPath);
            // Subfolders named in the entry are created before the setup API writes the file.
            if (!string.IsNullOrEmpty(sPath) && !System.IO.Directory.Exists(sPath))
            {
                System.IO.Directory.CreateDirectory(sPath);
            }

            // The combined path is returned as built, not the fully resolved one, so it stays
            // relative if the cabinet path was relative.
            return sOutPath;
        }

    }
}
