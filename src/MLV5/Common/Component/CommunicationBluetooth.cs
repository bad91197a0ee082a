/*
 * Talks to a device over a Bluetooth RFCOMM socket through direct Winsock and Bluetooth API calls,
 * exposed through the Communication overrides. Open starts Winsock, creates the socket and
 * connects to the serial-port service at the hex address given to the constructor; Close and the
 * finalizer close the socket and clean up Winsock. Each send path first drains pending input with
 * ReceiveBufferClear, then writes with SendData, then reads replies through RecvData, which waits
 * with select and gathers recv chunks. Replies are a single ACK or NAK after output, or an
 * STX-to-ETX frame after the ENQ status request. Static helpers search for nearby devices and pair
 * with one by PIN.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.IO;
using System.Management;
using System.Security.Permissions;
using System.Security.Principal;
using System.Security.AccessControl;
using System.ComponentModel;
using System.Net.Sockets;
using Microsoft.Win32.SafeHandles;

namespace TELRIVIA.MLV5.Common.Component
{
	/// <summary>
	/// Class:	CommunicationBluetooth
	/// </summary>
	/// <remarks>
	/// Bluetoothの通信を実行する
	/// </remarks>
	
	class CommunicationBluetooth : Communication
	{
        #region 構造体

        /// <summary>
        /// Passed to select as its timeout. RecvData fills it from milliseconds, and leaving both
        /// fields at zero makes select return at once instead of waiting.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal class TimeValue
        {
            /// <summary>
            /// 秒(相対時間)を指定
            /// </summary>
            public int Seconds;
            /// <summary>
            /// マイクロ秒(相対時間)を指定
            /// </summary>
            public int Microseconds;

        }


        /// <summary>
        /// ソケットに対するソケットディスクリプタの集合
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class fd_set
        {
            /// <summary>
            /// 配列内にあるソケット ディスクリプタの数
            /// </summary>
            public uint fd_count;

            /// <summary>
            /// ソケット ディスクリプタを格納する配列
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = FD_SETSIZE)]
            public IntPtr[] fd_array;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public fd_set()
            {
                // The array always has FD_SETSIZE slots, matching the fixed length declared for
                // marshalling, and fd_count says how many of those slots are in use.
                this.fd_array = new IntPtr[FD_SETSIZE];
            }

            /// <summary>
            /// fd_countをゼロに設定
            /// </summary>
            public void FD_ZERO()
            {
                // Only the count is reset. Old handles stay in the array but lie beyond fd_count,
                // so nothing reads them.
                this.fd_count = 0;
            }

            /// <summary>
            /// fdというディスクリプタをセットに追加
            /// </summary>
            /// <param name="fd"></param>
            public void FD_SET(IntPtr fd)
            {
                // The scan ends with i equal to fd_count only when fd is absent, and only then is
                // fd appended. Adding the same handle twice therefore leaves a single entry.
                uint i = 0;
                for (i = 0; i < this.fd_count; i++)
                {
                    if (this.fd_array[i] == fd)
                    {
                        break;
                    }
                }
                if (i == this.fd_count)
                {
                    this.fd_array[i] = fd;
                    this.fd_count++;
                }
            }

            /// <summary>
            /// ファイル ディスクリプタfdをセットから削除する
            /// </summary>
            /// <param name="fd"></param>
            public void FD_CLR(IntPtr fd)
            {
                // Later entries shift down one slot to keep the used part contiguous. For example,
                // removing b from [a, b, c] leaves [a, c] with fd_count 2. A handle that is not in
                // the set changes nothing.
                for (int i = 0; i < this.fd_count; i++)
                {
                    if (this.fd_array[i] == fd)
                    {
                        while (i < this.fd_count - 1)
                        {
                            this.fd_array[i] = this.fd_array[i + 1];
                            i++;
                        }
                        this.fd_count--;
                        break;
                    }
                }
            }

            /// <summary>
            /// ディスクリプタfdがセット内のメンバーかどうかを確認する
            /// </summary>
            /// <param name="fd"></param>
            /// <returns></returns>
            public bool FD_ISSET(IntPtr fd)
            {
                // Delegates the membership test to Winsock, where a nonzero result means the
                // handle is in the set.
                return __WSAFDIsSet(fd, this) != 0;
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct WSAData
        {
            /// <summary>
            /// WSAStartup fills this struct. Open checks only the call's return value and reads
            /// none of these fields.
            /// </summary>
            public short wVersion;
            public short wHighVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = WSADESCRIPTION_LEN + 1)]
            public string szDescription;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = WSASYS_STATUS_LEN + 1)]
            public string szSystemStatus;
            public short iMaxSockets;
            public short iMaxUdpDg;
            public int lpVendorInfo;
        }

        /// <summary>
        /// BD_ADDR(48bitアドレス)を救納するためのデータ構造体　
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct SOCKADDR_BTH
        {
            /// <summary>
            /// Pack = 1 keeps the fields adjacent, so Marshal.SizeOf gives 2 + 8 + 16 + 4 = 30
            /// bytes. Open passes that size to connect as the address length.
            /// </summary>
            public short addressFamily;
            public ulong btAddr;
            public Guid serviceClassId;
            public uint port;
        }

        /// <summary>
        /// 日時構造体
        /// </summary>
        private struct SYSTEMTIME
        {
            /// <summary>
            /// Eight 16-bit fields, embedded twice in BLUETOOTH_DEVICE_INFO. Their size counts
            /// towards the dwSize that Initialize computes.
            /// </summary>
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMiliseconds;
        }

        #endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="sDeviceAddress">Bluetoothデバイスアドレス</param>

		public CommunicationBluetooth(string sDeviceAddress)
		{
			// デバイスアドレス
			m_sDeviceAddress = sDeviceAddress;
		}

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CommunicationBluetooth()
		{
			// Releases the socket and Winsock if the owner never called Close. After a Close the
			// handle is already zero, so this call then does nothing more.
			Close();
		}

		/// <summary>
		/// プロパティ取得
		/// </summary>
		/// <remarks>
		/// 使用しているBluetoothデバイスアドレス
		/// </remarks>
		public string DeviceAddress
		{
			get
			{
				return m_sDeviceAddress;
			}
		}

		/// <summary>
		/// 利用可能なデバイスの取得
		/// </summary>
		/// <param name="Timeout">タイムアウト時間</param>
		/// <returns></returns>
		public static object EnumerateBluetoothDevices(int Timeout)
		{
			int nError;
			// Address 0 means no filter, so every device found is returned. The search error code
			// is not passed on, and a failed search gives an array with no rows.
			var orgDeviceInfos = SearchDeviceInfos(Timeout, 0, out nError);

			object[,] retDeviceInfos = new object[orgDeviceInfos.Count, 3];
			for (int i = 0; i < orgDeviceInfos.Count; i++)
			{
				// The 64-bit address becomes 12 lower-case hex digits with leading zeros, for
				// example 0x1A2B3C4D5E6F gives "1a2b3c4d5e6f". Column 2 holds the device name and
				// column 3 holds "True" or "False" for authentication.
				retDeviceInfos[i, 0] = orgDeviceInfos[i].Address.ToString("x12");
				retDeviceInfos[i, 1] = orgDeviceInfos[i].szName;
				retDeviceInfos[i, 2] = orgDeviceInfos[i].fAuthenticated.ToString();
			}
			return retDeviceInfos;
		}

		/// <summary>
		/// Bluetoothペアリング
		/// </summary>
		/// <param name="sDeviceAddress"></param>
		/// <param name="sPinCode"></param>
		/// <param name="nTimeOut"></param>
		/// <returns></returns>
		public static int Authenticate(string sDeviceAddress, string sPinCode, int nTimeOut)
        {
            // Result codes are 0 for paired, -22 for an address that is not hex or a device not
            // found, and -21 for a failed search. -23 means the device was rejected as not
            // authenticated, and -24 covers every other failure, including exceptions such as a
            // null PIN.
            int nRet = 0;
            ulong nAddress = 0;
            try
            {
                nAddress = Convert.ToUInt64(sDeviceAddress, 16);
            }
            catch
            {
                return -22;
            }

            try
            {
                // Any existing pairing is removed first so the device is paired afresh. The return
                // value is not checked, so a device that was never paired goes on to the search.
                BluetoothRemoveDevice(ref nAddress);

                int nError;
                // Searching with a nonzero address stops at the first device whose address
                // matches, so deviceInfos holds at most one entry.
                var deviceInfos = SearchDeviceInfos(nTimeOut, nAddress, out nError);
                if (nError == ERROR_SUCCESS)
                {
                    if (deviceInfos.Count == 0)
                    {
                        return -22;
                    }
                }
                else
                {
                    return -21;
                }

                BLUETOOTH_DEVICE_INFO devInfo = deviceInfos[0];
                // The PIN is passed with its character count as the passkey length. No parent
                // window and no specific radio are given.
                int authenticated = BluetoothAuthenticateDevice(
                    IntPtr.Zero,
                    IntPtr.Zero,
                    ref devInfo,
                    sPinCode,
                    sPinCode.Length);
                if (authenticated != ERROR_SUCCESS)
                {
                    if (authenticated == ERROR_NOT_AUTHENTICATED)
                    {
                        nRet = -23;
                    }
                    else
                    {
                        nRet = -24;
                    }
                }
            }
            catch
            {
                nRet = -24;
            }
            return nRet;
        }

		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
            try
            {
                WSAData wsaData;
                // Every successful WSAStartup is paired with WSACleanup inside Close, once a
                // socket was asked for.
                int error = WSAStartup(2, out wsaData);
                if (error != 0)
                {
                    throw new SocketException(WSANOTINITIALISED);
                }

                // AF_BTH with SOCK_STREAM and BTHPROTO_RFCOMM requests a Bluetooth RFCOMM stream
                // socket.
                m_oSocket = socket(AF_BTH, SOCK_STREAM, BTHPROTO_RFCOMM);
                // INVALID_SOCKET is -1, compared here through ToInt32. The handle stays stored
                // even then, so the Close in the catch still reaches WSACleanup.
                if (m_oSocket.ToInt32() == INVALID_SOCKET)
                {
                    error = Marshal.GetLastWin32Error();
                    throw new SocketException(error);
                }
            }
            catch (Exception ex)
            {
                // Close undoes whatever part of the setup succeeded before the error is rethrown
                // as a CommunicationException with code -1.
                Close();
                throw new CommunicationException(ex.Message, -1);
            }

            try
            {
                // The stored address must be hex text such as "001122334455". Text that fails to
                // parse raises FormatException and ends as code -2.
                ulong nBTAddress = Convert.ToUInt64(DeviceAddress, 16);
                SOCKADDR_BTH remoteEndpoint = new SOCKADDR_BTH();
                remoteEndpoint.addressFamily = AF_BTH;
                remoteEndpoint.btAddr = nBTAddress;
                // With port 0 and the serial-port service GUID, the Bluetooth stack finds the
                // RFCOMM channel by service lookup.
                remoteEndpoint.serviceClassId = new Guid(UUID_SPP);
                remoteEndpoint.port = 0;

                int remoteEndpointSize = Marshal.SizeOf(remoteEndpoint);

                int connected = connect(m_oSocket, ref remoteEndpoint, remoteEndpointSize);
                // A failed connect turns the Winsock error into a SocketException, which ends as
                // code -1 after Close.
                if (connected == SOCKET_ERROR)
                {
                    connected = Marshal.GetLastWin32Error();
                    throw new SocketException(connected);
                }
            }
            catch (SocketException ex)
            {
                // Open's failure codes are -2 for a malformed address, -4 for IOException, and -1
                // for socket, connect and any other error. Every path closes first.
                Close();
                throw new CommunicationException(ex.Message, -1);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException)
            {
                Close();
                throw new CommunicationException(ex.Message, -2);
            }
            catch (IOException ex)
            {
                Close();
                throw new CommunicationException(ex.Message, -4);
            }
            catch (InvalidOperationException ex)
            {
                Close();
                throw new CommunicationException(ex.Message, -1);
            }
            catch (Exception ex)
            {
                Close();
                throw new CommunicationException(ex.Message, -1);
            }
        }

		#region Bluetooth用変数
		private const string UUID_SPP = "00001101-0000-1000-8000-00805F9B34FB";	// シリアルポートプロファイルのUUID
		

		/// <summary>
		/// The largest number of bytes a single recv call asks for. RecvData also uses it as the
		/// chunk size when no size is requested.
		/// </summary>
		private const int BT_RECEIVE_BUFFER = 8129; // Bluetoothの受信バッファのサイズ

		#region Specific constants

        private const int AF_BTH = 32; // Bluetooth
        private const int SOCK_STREAM = 1;
		private const int BTHPROTO_RFCOMM = 3;

		/// <summary>
		/// Passed as a recv flag, MSG_PEEK copies waiting bytes without removing them.
		/// GetInputCount relies on this to count input without consuming it.
		/// </summary>
		internal const int MSG_PEEK= 0x2;

		// Winsock
		private const int SOCKET_OK = 0;
		/// <summary>
		/// INVALID_SOCKET and SOCKET_ERROR share the value -1 but test different calls.
		/// INVALID_SOCKET checks the result of socket, while SOCKET_ERROR checks connect, send and
		/// select.
		/// </summary>
		private const int INVALID_SOCKET = -1;
		private const int SOCKET_ERROR = -1;
		/// <summary>
		/// fd_set uses this both for the array it allocates and for its marshalled length, so the
		/// two always agree.
		/// </summary>
		private const int FD_SETSIZE = 64;
		/// <summary>
		/// The +1 in WSAData's string sizes leaves room for the terminating character.
		/// </summary>
		private const int WSADESCRIPTION_LEN = 256;
		private const int WSASYS_STATUS_LEN = 128;
		
		// エラーコード
		private const int WSAETIMEDOUT= 10060;     // タイムアウト
		/// <summary>
		/// Used as the SocketException code when WSAStartup fails.
		/// </summary>
		private const int WSANOTINITIALISED = 10093;

		// Win32エラー名称
		private const int ERROR_SUCCESS = 0;
		private const int WAIT_TIMEOUT = 258;
		/// <summary>
		/// SearchDeviceInfos reports this for a zero timeout and does not search.
		/// </summary>
		private const int ERROR_BAD_ARGUMENTS = 160;
		private const int ERROR_NO_MORE_ITEMS = 259;
		/// <summary>
		/// Authenticate maps this result to -23 and every other failure to -24.
		/// </summary>
		private const int ERROR_NOT_AUTHENTICATED = 1244;

		// Bluetoothデバイス名の最大長
		private const int BLUETOOTH_MAX_NAME_SIZE = 248;

		#endregion

		/// <summary>
		/// ソケットのハンドル
		/// </summary>
		private IntPtr m_oSocket = IntPtr.Zero;

		/// <summary>
		/// Hex text of the device address, set only by the constructor and parsed in Open.
		/// </summary>
		private string m_sDeviceAddress;

		#endregion

		#region Bluetooth APIs

		#region Winsock

        /// <summary>
        /// Requests a Winsock version and fills WSAData. The value 2 asks for version 2.0, with the
        /// major version in the low byte, and Open treats any nonzero result as failure.
        /// </summary>
        [DllImport("wsock32.dll", EntryPoint = "WSAStartup", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        internal static extern int WSAStartup(Int16 wVersionRequested, out WSAData lpWSAData);

        [DllImport("wsock32.dll", EntryPoint = "WSACleanup", SetLastError = true)]
        internal static extern int WSACleanup();

        [DllImport("wsock32.dll", EntryPoint = "socket", SetLastError = true)]
        internal static extern IntPtr socket(int af, int type, int protocol);

		/// <summary>
		/// ソケット接続
		/// </summary>
        [DllImport("wsock32.dll", EntryPoint = "connect", SetLastError = true)]
        internal static extern int connect(IntPtr socket, ref SOCKADDR_BTH addr, int addrlen);

        /// <summary>
        /// send and recv take raw pointers, so callers pin their arrays with fixed for the length
        /// of the call.
        /// </summary>
        [DllImport("ws2_32.dll", EntryPoint = "send", SetLastError = true)]
        internal unsafe static extern int send(IntPtr socket, byte* buffer, int len, int flags);

		/// <summary>
		/// 接続指向ソケットからデータを受信
		/// </summary>
        [DllImport("ws2_32.dll", EntryPoint = "recv", SetLastError = true)]
        internal unsafe static extern int recv(IntPtr socket, byte* buffer, uint dwBufferCount, uint Flags);

		/// <summary>
		/// 1つまたは複数のソケットの状態を検査
		/// </summary>
		[DllImport("ws2_32.dll", EntryPoint="select", SetLastError=true)]
        internal static extern int select(
				int nfds,
				fd_set readFDs,
				fd_set writeFDs,
				fd_set exceptFDs,
				TimeValue timeout);

        /// <summary>
        /// Returns 0 on success. Otherwise the static Close reads the last Win32 error.
        /// </summary>
        [DllImport("wsock32.dll", EntryPoint = "closesocket", SetLastError = true)]
        internal static extern int closesocket(IntPtr socket);

        /// <summary>
        /// Called only by fd_set.FD_ISSET, and returns nonzero when the handle is in the set.
        /// </summary>
        [DllImport("Ws2_32.dll", CharSet = CharSet.Ansi, SetLastError = false, ExactSpelling = false)]
        private static extern int __WSAFDIsSet(
				IntPtr fd,
				fd_set set);

		#endregion

        #region Bluetooth functions
 
        /// <summary>
        /// Returns the first device found in deviceInfo together with a finder handle. An invalid
        /// handle means nothing was found or the search failed, with the reason in the last Win32
        /// error.
        /// </summary>
        [DllImport("irprops.cpl", SetLastError = true)]
        private static extern SafeHandleBluetoothFindDevice BluetoothFindFirstDevice(
			ref BLUETOOTH_DEVICE_SEARCH_PARAMS searchParams,
			ref BLUETOOTH_DEVICE_INFO deviceInfo);

        /// <summary>
        /// Overwrites devinfo with the next device, and returns false when none remain, which ends
        /// the loop in SearchDeviceInfos.
        /// </summary>
        [DllImport("irprops.cpl", SetLastError = true)]
        private static extern bool BluetoothFindNextDevice(
			SafeHandle find,
			ref BLUETOOTH_DEVICE_INFO devinfo);

		 /// <summary>
		 /// バインドされていないBluetoothデバイスに認証を求める
		 /// </summary>
        [DllImport("Irprops.cpl", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int BluetoothAuthenticateDevice(
			IntPtr hwndParent,
			IntPtr hRadio,
			ref BLUETOOTH_DEVICE_INFO pbtdi,
			string pszPasskey,
			int ulPasskeyLength);

        /// <summary>
        /// 登録済みのBluetoothデバイスを削除する
        /// </summary>
        [DllImport("bthprops.cpl", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int BluetoothRemoveDevice(ref ulong Address);

        #endregion

		#region Bluetooth構造体

        /// <summary>
        /// 検索条件を指定する
        /// </summary>
        private struct BLUETOOTH_DEVICE_SEARCH_PARAMS
		{
            /// <summary>
            /// 構造体のサイズ
            /// </summary>
            internal uint dwSize;
            /// <summary>
            /// TrueのときBluetooth 認証デバイスを返す
            /// </summary>
            internal bool fReturnAuthenticated;
            /// <summary>
            /// TrueのときデバイスがBluetooth にかつて認証されていたとき、
            /// デバイスの対応情報を返す
            /// </summary>
            internal bool fReturnRemembered;
            /// <summary>
            /// SearchDeviceInfos sets this and the other return flags true, so authenticated,
            /// remembered, unknown and connected devices are all listed.
            /// </summary>
            internal bool fReturnUnknown;
            /// <summary>
            /// TrueのときBluetoothの範囲内にある接続済みデバイスを含める
            /// </summary>
            internal bool fReturnConnected;
            /// <summary>
            /// TrueのときBluetooth 検出を発行する
            /// </summary>
            internal bool fIssueInquiry;
            /// <summary>
            /// タイムアウト時間
            /// </summary>
            internal byte cTimeoutMultiplier;
            /// <summary>
            /// NULLを指定
            /// </summary>
            internal IntPtr hRadio;

            internal void Initialize()
            {
                // Must run before the struct is passed to the API, which expects dwSize to hold
                // the struct's size. SearchDeviceInfos calls it first.
                this.dwSize = (uint)Marshal.SizeOf(typeof(BLUETOOTH_DEVICE_SEARCH_PARAMS));
            }
		};

        /// <summary>
        /// Bluetoothデバイス情報を保存する
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct BLUETOOTH_DEVICE_INFO
        {
            /// <summary>
            /// 構造体のサイズ
            /// </summary>
            public uint dwSize;
            /// <summary>
            /// Bluetoothアドレス
            /// </summary>
            public ulong Address;
            /// <summary>
            /// デバイスのクラスタイプ
            /// </summary>
            public uint ulClassofDevice;
            /// <summary>
            /// デバイスがBluetoothの範囲内にある接続されているかどうかを示す。
            /// TrueのときBluetooth 範囲内に接続されている
            /// </summary>
            public bool fConnected;
            /// <summary>
            /// デバイスがかつてBluetoothデバイスと認証されていたかどうかを示す
            /// </summary>
            public bool fRemembered;
            /// <summary>
            /// デバイスがBluetoothデバイスと認証されたかどうかを示す
            /// </summary>
            public bool fAuthenticated;
            /// <summary>
            /// デバイスが最後に見られたSYSTEMTIME構造体
            /// </summary>
            public SYSTEMTIME stLastSeen;
            /// <summary>
            /// Bluetoothデバイスが最後に使われたSYSTEMTIME構造体を返す
            /// </summary>
            public SYSTEMTIME stLastUsed;
            /// <summary>
            /// デバイスの名前
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = BLUETOOTH_MAX_NAME_SIZE)]
            public string szName;

            public void Initialize()
            {
                // Must run before BluetoothFindFirstDevice receives the struct, so that dwSize
                // holds the marshalled size including the name buffer.
                this.dwSize = (uint)Marshal.SizeOf(typeof(BLUETOOTH_DEVICE_INFO));
            }
		};

        #endregion

        /// <summary>
        /// SafeHandleBluetoothFindDevicehandle
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, UnmanagedCode = true)]
		private sealed class SafeHandleBluetoothFindDevice : SafeHandleZeroOrMinusOneIsInvalid
		{
            /// <summary>
            /// Bluetoothデバイスファインダを終了し、リソースを解放
            /// </summary>
            [DllImport("irprops.cpl", SetLastError = true)]
            [ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
            private static extern bool BluetoothFindDeviceClose(IntPtr hFind);

            /// <summary>
            /// The marshaller creates the handle through this parameterless constructor when
            /// BluetoothFindFirstDevice returns. Passing true marks the handle as owned, so
            /// ReleaseHandle closes it.
            /// </summary>
            private SafeHandleBluetoothFindDevice()
                : base(true) { }

            protected override bool ReleaseHandle()
            {
                // Runs once when the handle is disposed, which here is at the end of the using
                // block in SearchDeviceInfos.
                return BluetoothFindDeviceClose(this.handle);
            }
        }

		#endregion

		/// <summary>
		/// 閉じる
		/// </summary>
		public override bool Close()
		{
			// The field is zeroed after the static Close, so a second Close or the finalizer finds
			// no socket and returns true without calling Winsock again.
			bool ret = Close(m_oSocket, DeviceAddress);
			m_oSocket = IntPtr.Zero;
			return ret;
		}

		/// <summary>
		/// 指定バイトデータ、印字関連メソッドで使用されます。
		/// </summary>
		/// <remarks>
		/// 指定バイトデータのデータを送信します。
		/// </remarks>
		/// <param name="byteArray">バイトデータ </param>
		/// <param name="ackCount">送信正常受信回数</param>
		/// <returns>エラーコード。エラーが無い場合 0 を返す。</returns>
		public override int Output(byte[] byteArray, int ackCount)
        {
            int nRet = 0;
            try
            {
                // Stale input is discarded first so that the ACK or NAK read later belongs to this
                // send.
                nRet = ReceiveBufferClear(); // 受信バッファをクリアする
                if (nRet != 0)
                {
                    return nRet;
                }
                nRet = SendData(byteArray);
                if (nRet != 0)
                {
                    // A send timeout maps to -20, and any other send error or exception maps to
                    // -2.
                    if (nRet == WSAETIMEDOUT)
                    {
                        return -20;
                    }
                    else
                    {
                        return -2;
                    }
                }
            }
            catch (Exception)
            {
                return -2;
            }

			// 送信ベリファイON
			if ((OutputAckCheck == true) && (0 < ackCount))
			{
				// Each expected acknowledgement is read in turn. An unexpected byte (-17 from
				// StatusOfOutput) makes it read again, while ACK, NAK, timeout, other errors and
				// no data end the wait. With ackCount 2, for example, two ACKs return 0, but a NAK
				// on the second read returns -5 at once.
				for (int i = 0; i < ackCount; i++)
				{
					// 判定できる応答を受信するまで繰り返す
					do
					{
						nRet = StatusOfOutput();
					} while ((nRet != 0) && (nRet != -5) &&
						(nRet != -4) && (nRet != -3)
							&& (nRet != -1) && (nRet != -18));

					// 送信ベリファイ結果エラーの場合、エラーコードを返却する。
					if (nRet == -5)
						return -5;
					if (nRet == -4)
						return -4;
					if (nRet == -3)
						return -3;
					if (nRet == -18)
						return -18;
				}
			}
			// With verification off, or after every acknowledgement was ACK, nRet is 0 here.
			return nRet;
		}

		/// <summary>
		/// 指定バイトデータ、印字関連メソッドで使用されます。
		/// </summary>
		/// <remarks>
		/// ステータス確認送信後、指定のバイトデータを送信します。
		/// 1.プリンタにステータス取得コマンド送信。
		/// 2.取得したステータスが送信可能状態かどうか確認する。
		/// 送信不許可状態の場合、エラーコードを返す。
		/// 3.送信可能な場合、、指定データを送信する。(送信ベリファイON場合、ベリファイ結果を確認)
		/// </remarks>
		/// <param name="byteArray">バイトデータ </param>
		/// <param name="status">取得したステータス</param>
		/// <param name="ackCount">送信正常受信回数</param>
		/// <returns>エラーコード。エラーが無い場合 0 を返す。</returns>
		public override int StatusCheckOutput(byte[] byteArray, out byte[] status, int ackCount)
        {
            int nRet = 0;

			// Check status
            nRet = GetStatus(out status);
            // A failed status request returns its code (-2, -3, -4, -18 or -20) before anything is
            // sent.
            if (nRet != 0)
			{
                return nRet;
            }

			// Check not sendable status code 
            nRet = CheckStatus(status[2]);
            // When GetStatus returned 0, status holds 9 or 25 bytes, so status[2] exists.
            // CheckStatus judges that third byte, and any nonzero verdict is returned unchanged.
            if (nRet != 0)
			{
                return nRet;
            }

            try
            {
                nRet = ReceiveBufferClear(); // 受信バッファをクリアする
                if (nRet != 0)
                {
                    return nRet;
                }
                nRet = SendData(byteArray);
                if (nRet != 0)
                {
                    return nRet == WSAETIMEDOUT ? -20 : -2;
                }
            }
            catch (Exception)
            {
                return -2;
            }

			// 送信ベリファイON
			if (OutputAckCheck)
			{
				// Unlike Output, only one acknowledgement is read, and an unexpected reply (-17)
				// is returned rather than retried.
				nRet = StatusOfOutput();
			}
			return nRet;
		}

		/// <summary>
		/// ステータスリクエストメソッドで使用されます。
		/// </summary>
		/// <remarks>
		/// プリンタにステータス取得コマンド送信。
		/// 取得したステータスを返却する。
		/// </remarks>
		/// <param name="status">取得したステータス</param>
		/// <returns>エラーコード。エラーが無い場合 0 を返す。</returns>
		public override int GetStatus(out byte[] status)
        {
            int nRet = 0;
            byte[] sendData = new byte[1];
            // The single byte ENQ is the status request. Its reply is read by StatusOfGetStatus.
            sendData[0] = (byte)CommonDefinition.CHARACTER_CODE.ENQ;
            // status is never null on return. It is empty here, a single zero byte after a send
            // failure, or the frame buffer from StatusOfGetStatus.
            status = new byte[0];

            try
            {
                nRet = ReceiveBufferClear(); // 受信バッファをクリアする
                if (nRet != 0)
                {
                    return nRet;
                }
                nRet = SendData(sendData);
                if (nRet != 0)
                {
                    if (nRet == WSAETIMEDOUT)
                    {
                        status = new byte[1];
                        return -20;
                    }
                    else
                    {
                        status = new byte[1];
                        return -2;
                    }
                }
            }
            catch (Exception)
            {
                status = new byte[1];
                return -2;
            }

			// 返却ステータスを受信する
            nRet = StatusOfGetStatus(out status);
            return nRet;
		}

		/// <summary>
		/// 受信データ取得メソッドで使用されます。
		/// </summary>
		/// <remarks>
		/// 受信バッファからデータを読み込み返却する。
		/// </remarks>
		/// <param name="length">取得データ数</param>
		/// <returns>取得データ</returns>
		public override byte[] GetInputData(int length)
		{
			byte[] retData = null;

			int dataLength = 0;

			// A non-waiting peek tells how many bytes are buffered. When there are none, an empty
			// array is returned rather than null.
			dataLength = GetInputCount();
            if (dataLength < 1)
            {
                // 受信データなし
                retData = new byte[0];
                return retData;
            }

			int realgetDataLen = length;

			// 必要データ長が「0」の場合、バッファにあるデータを取得する
			if (realgetDataLen == 0)
			{
				// A length of 0 takes all buffered bytes, and a larger request is cut to what is
				// buffered. For example, with 5 bytes buffered and 8 asked, 5 are read.
				realgetDataLen = dataLength;
			}
			// バッファに足りない場合、足りないデータを取得する
			else if (dataLength < realgetDataLen)
			{
				realgetDataLen = dataLength;
			}

            // 受信バッファからデータを取得する
            int nRet = RecvData(realgetDataLen, ref retData, 0, 0);
            // A timeout of 0 reads without waiting. Any error also gives an empty array.
            if (nRet != 0 || retData == null)
			{
                // データを取得できませんでした。
                retData = new byte[0];
            }
            return retData;
		}

		/// <summary>
		/// 受信データ数取得メソッドで使用されます。。
		/// </summary>
		/// <remarks>
		/// 受信バッファのデータを読み出さずに確認し、データ数を返却する。
		/// </remarks>
		/// <returns>取得データ</returns>
		public override int GetInputCount()
		{
			int dataLength = 0;
            byte[] buf = null;
            // One peek with no size asks for up to BT_RECEIVE_BUFFER bytes, so the count never
            // exceeds that size. When no data is waiting, select reports a timeout and the result
            // is 0.
            int nRet = RecvData(null, ref buf, 0, MSG_PEEK);
            if (nRet == 0)
            {
                dataLength = buf.Length;
            }
            return dataLength;
		}

		private static bool Close(IntPtr oSocket, string sDeviceAddress)
		{
			bool ret = false;

			try
			{
                // A zero handle means the socket was never opened or is already closed. True is
                // returned without calling WSACleanup.
                if (oSocket == IntPtr.Zero)
				{
					return true;
				}

				// ソケット・クローズ
                int nError = closesocket(oSocket);
				// The result reports only whether closesocket succeeded. The error read below is
				// not returned.
				if (nError == SOCKET_OK)
				{
					ret = true;
				}
				else
				{
					nError = Marshal.GetLastWin32Error();
				}
				// 終了: also when closesocket failed (an invalid socket from a failed Open), so
				// each WSAStartup is paired with one cleanup.
				WSACleanup();
			}
			catch(Exception)
			{
			}
			finally
			{
                oSocket = IntPtr.Zero;
			}

			return ret;
		}

		private static List<BLUETOOTH_DEVICE_INFO> SearchDeviceInfos(int Timeout, ulong nSearchAddress, out int nError)
		{
			nError = 0;

			List<BLUETOOTH_DEVICE_INFO> retList = new List<BLUETOOTH_DEVICE_INFO>();

			// A zero timeout returns an empty list with ERROR_BAD_ARGUMENTS. Callers must check
			// nError to tell this apart from no devices found.
			if (Timeout == 0)
			{
				nError = ERROR_BAD_ARGUMENTS;
				return retList;
			}

			try
			{
				// 検索の秒数は 1.28秒×設定したタイムアウト値
				// タイムアウトは1.28秒単位で設定できる仕様
				byte nTimeOut = 0;
				// The seconds become 1.28-second units, rounded; for example, 10 gives 7.8125,
				// which rounds to 8. The value then goes through text into a byte, so a result
				// outside 0 to 255, such as from a negative timeout or one above 327 seconds,
				// fails to parse and leaves the multiplier at 0.
				double dTimeOut = Math.Round((double)Timeout / 1.28);
				byte.TryParse(dTimeOut.ToString(), out nTimeOut);

				// 検索条件
				BLUETOOTH_DEVICE_SEARCH_PARAMS searchParams = new BLUETOOTH_DEVICE_SEARCH_PARAMS();
				searchParams.Initialize();
				searchParams.fReturnAuthenticated = true;
				searchParams.fReturnRemembered = true;
				searchParams.fReturnUnknown = true;
				searchParams.fReturnConnected = true;
				// fIssueInquiry starts a new radio inquiry lasting cTimeoutMultiplier units, so
				// BluetoothFindFirstDevice can block for about that long.
				searchParams.fIssueInquiry = true;
				searchParams.cTimeoutMultiplier = nTimeOut; // 1.28秒単位
                searchParams.hRadio = IntPtr.Zero;
				
				BLUETOOTH_DEVICE_INFO deviceInfo = new BLUETOOTH_DEVICE_INFO();
				deviceInfo.Initialize();

				using (SafeHandleBluetoothFindDevice handle = BluetoothFindFirstDevice(ref searchParams, ref deviceInfo))
				{
                    // An invalid handle leaves the list empty and puts the last Win32 error in
                    // nError.
                    if (handle.IsInvalid)
					{
						nError = Marshal.GetLastWin32Error();
					}
					else
					{
						do
						{
							// With no address filter, every device is added. With a filter, only
							// the first matching device is added and the walk stops there.
							if (nSearchAddress == 0)
							{
								retList.Add(deviceInfo);
							}
							if (deviceInfo.Address == nSearchAddress)
							{
								retList.Add(deviceInfo);
								break;
							}
						} while (true == BluetoothFindNextDevice(handle, ref deviceInfo));
					}
				}
			}
			catch (Exception ex)
			{
				// If any exception is thrown, the list is emptied and nError takes its HResult,
				// so callers see a search error.
				retList.Clear();
				nError = ex.HResult;
			}

			return retList;
		}

		private unsafe int SendData(byte[] sendData)
		{
			int nError = 0;
			int nSendData = 0;

			fixed(byte* pSendData = sendData)
			{
				// Returns 0 or the Win32 error. The count of bytes that send reports is not
				// returned.
				nSendData = send(m_oSocket, pSendData, sendData.Length, 0);
				if (nSendData == SOCKET_ERROR)
				{
					nError = Marshal.GetLastWin32Error();
				}
			}

			return nError;
		}

		/// <summary>
		/// データ受信
		/// </summary>
		/// <param name="nRequestedReceiveSize">受信サイズ</param>
		/// <param name="recvData">受信データ</param>
		/// <param name="nTimeOut">
		/// 受信タイムアウト(ミリ秒)。
		/// 0の場合は待機せずに確認する
		/// </param>
		/// <param name="nFlags">受信フラグ</param>
		/// <returns>0=正常、それ以外=エラーコード</returns>
		private unsafe int RecvData(
				int? nRequestedReceiveSize,
				ref byte[] recvData,
				long nTimeOut,
				uint nFlags)
		{
			// When no socket is open, -1 is returned at once. Otherwise nError ends as a select or
			// recv error, WSAETIMEDOUT, or the last error read after recv.
			int nError = -1;

			if (m_oSocket == IntPtr.Zero)
			{
				return nError;
			}

			// ディスクリプタセットの作成
			// 監視対象ソケットに“m_oSocket”を設定
			fd_set fds = new fd_set();
			// The set holds only this socket, so a positive select result means this socket is
			// readable.
			fds.FD_ZERO();
			fds.FD_SET(m_oSocket);

			// タイムアウト値の作成
			// タイムアウト未設定の場合は待機時間0とする
			TimeValue selectTime = new TimeValue();
			if (nTimeOut > 0)
			{
				// Milliseconds split into seconds and microseconds; for example, 2500 gives 2
				// seconds and 500000 microseconds. A value of 0 or less leaves both fields at
				// zero, so select polls without waiting.
				selectTime.Seconds = (int)(nTimeOut / 1000);
				selectTime.Microseconds = (int)(nTimeOut % 1000) * 1000;
			}

			int recvTotalSize = 0;	// 受信トータルサイズ
			List<byte[]> recvEnqueue = new List<byte[]>();

			// The chunk size is the requested size capped at BT_RECEIVE_BUFFER, or
			// BT_RECEIVE_BUFFER when no size is given. tempBuff is reused for every recv.
			int nCurrentReceiveSize = BT_RECEIVE_BUFFER;
			if (nRequestedReceiveSize != null)
			{
				// 受信バッファよりも多い場合、受信バッファサイズを受信開始。
				if (nRequestedReceiveSize > BT_RECEIVE_BUFFER)
				{
					nCurrentReceiveSize = BT_RECEIVE_BUFFER;
				}
				else
				{
					nCurrentReceiveSize = (int)nRequestedReceiveSize;
				}
			}

			// 読み取り用バッファ
			byte[] tempBuff = new byte[nCurrentReceiveSize];

			for (;;)
			{
				// SELECT関数の実行
				int nRes = select(
						0,
						fds,
						null,
						null,
						selectTime);

				//  select関数のタイムアウト時間切れ
				//  select関数の内部でエラー発生
				if (nRes == SOCKET_ERROR)
				{
					nError = Marshal.GetLastWin32Error();
					break;
				}
				else if (nRes == 0)
				{
					// Only this first select waits for the full timeout. Nothing arriving within
					// it returns WSAETIMEDOUT with empty data.
					nError = WSAETIMEDOUT;
					break;
				}
				// 通信中
				else if (fds.FD_ISSET(m_oSocket))
				{
					int nReceiveBytes = 0;

					// 再度、必要データ数を確認する
					uint currentReceiveSizeToRequest = (uint)nCurrentReceiveSize;
					if (nRequestedReceiveSize != null)
					{
						// Each recv asks for at most the bytes still missing. For example, a
						// request of 10000 reads 8129 first, then 10000 - 8129 = 1871.
						if ((nCurrentReceiveSize + recvTotalSize) <= nRequestedReceiveSize)
						{
							currentReceiveSizeToRequest = (uint)nCurrentReceiveSize;
						}
						else
						{
							currentReceiveSizeToRequest = (uint)(nRequestedReceiveSize - recvTotalSize);
						}
					}

					fixed (byte* pTempBuff = tempBuff)
					{
						nReceiveBytes = recv(
								m_oSocket,	// SOKET
								pTempBuff,	// バッファへのポインタ
								currentReceiveSizeToRequest,	// バッファサイズ
								nFlags);		// フラグ
						// The last Win32 error is read right after recv while the buffer is still
						// pinned. A nonzero error, or a result of 0 or less, ends the loop, and
						// the bytes gathered so far are still copied into recvData.
						nError = Marshal.GetLastWin32Error();
					}
					// 受信エラー？
					if (nError != 0 || nReceiveBytes <= 0)
					{
						break;
					}
					else
					{
						// Each chunk is copied out because the next recv overwrites tempBuff.
						byte[] recvBytes = new byte[nReceiveBytes];
						Array.Copy(tempBuff, recvBytes, nReceiveBytes);
						recvEnqueue.Add(recvBytes);
						recvTotalSize += nReceiveBytes;

						// 読み込みサイズが要求サイズより小さい場合、SELECT、RECVの実行を終了する。(無通信状態)
						// A peek leaves the bytes waiting, so it reads only once.
						if (nReceiveBytes < currentReceiveSizeToRequest || (nFlags & MSG_PEEK) != 0)
						{
							break;
						}

						// タイムアウト「0」
						TimeValue timeValue = new TimeValue();
						// Further chunks are read only if data is already waiting. This select
						// uses a zero timeout, so an empty buffer ends the read with success.
						nRes = select(
								0,
								fds,
								null,
								null,
								timeValue);

						//  select関数のタイムアウト時間切れ
						//  select関数の内部でエラー発生
						if (nRes == SOCKET_ERROR)
						{
							nError = Marshal.GetLastWin32Error();
							break;
						}
						else if (nRes == 0)
						{
							break;
						}
						else
						{
                            // 受信ジョブがバッファオーバーフローになるため対処
                            if (nRequestedReceiveSize != null)
                            {
                                // Stops once the requested total is reached, so a sized read never
                                // takes more than it asked for.
                                if (recvTotalSize >= nRequestedReceiveSize)
                                {
                                    break;
                                }
                            }
						}
					}
				}
			}

			// recvData is always replaced. It is empty when nothing arrived, and otherwise holds
			// the chunks end to end in arrival order.
			recvData = new byte[recvTotalSize];
			// 既に受け取ったデータをコピーする
			if (recvTotalSize > 0)
			{
				int receiveIdx = 0;
				// 数ブロックだけある場合がある。
				foreach (byte[] recvBytes in recvEnqueue)
				{
					Array.Copy(recvBytes, 0, recvData, receiveIdx, recvBytes.Length);
					receiveIdx += recvBytes.Length;
				}
			}
			
			return nError;
		}

		/// <summary>
		/// 出力後のステータスを取得する。
		/// </summary>
		/// <returns>ステータス</returns>
		/// <remarks>
		/// ACK受信後、ステータス確認
		/// 1.ACK=0x6 受信場合、成功
		/// 2.NAK=0x15 受信場合、送信失敗
		/// 3.タイムアウト
		///   ※通信エラー。通信設定・接続対象を確認して下さい
		///   ※エラーでない場合、タイムアウト値を大きくして下さい
		/// 4.データなし
		/// </remarks>
		private int StatusOfOutput()
		{
			byte[] status = null;
			int statusValue = 0;
            try
            {
                // Reads one byte, waiting up to TimeOut. The results are 0 for ACK, -5 for NAK,
                // -17 for any other byte, -18 for no data, -4 for a timeout, and -3 for other
                // errors or exceptions.
                int nRet = RecvData(1, ref status, TimeOut, 0);
                if (nRet != 0)
                {
                    // タイムアウトエラー
                    if (nRet == WSAETIMEDOUT)
                    {
                        return -4;
                    }
                    else
                    { // タイムアウトでないが、物理エラーが発生する
                        return -3;
                    }
                }
                statusValue = status.Length;
            }
            catch (Exception)
            {
                return -3;
            }

			if (statusValue == 0)
			{
				// データを受信出来ませんでした。
				statusValue = -18;
			}
			else if (status[0] == (byte)CommonDefinition.CHARACTER_CODE.ACK)
			{
				// 送信成功
				statusValue = 0;
			}
			else if (status[0] == (byte)CommonDefinition.CHARACTER_CODE.NAK)
			{
				// 送信失敗
				statusValue = -5;
			}
			else
			{
				// 想定外の応答
				statusValue = -17;
			}

			return statusValue;
		}

		/// <summary>
		/// GetStatusで送信された際の返却ステータス取得
		/// </summary>
		/// <param name="status">ステータス</param>
		/// <returns>エラーコード。エラーが無い場合 0 を返す。</returns>
		private int StatusOfGetStatus(out byte[] status)
		{
            int nRet = 0;

			// ステータス IO
			if (Protocol == Communication.Protocols.IO)
			{
				// The expected payload is 9 bytes for IO and 25 otherwise. The buffer stays
				// zero-filled unless a frame of exactly the right length arrives.
				status = new byte[9];
			}
			else
			{
                status = new byte[25];
            }
			bool isStx = false;		// STX受信か
			bool isEtx = false;		// ETX受信か
			List<byte> notcheckStatusEnqueue = new List<byte>();

			do
			{
                byte[] recvDataByte = null;

                try
                {
                    // Each pass reads everything already buffered, or one byte when nothing is
                    // buffered, waiting up to TimeOut. A timeout on any pass returns -4, which is
                    // how an unfinished frame ends.
                    int receivedCount = GetInputCount();
                    if (receivedCount < 1)
                    {
                        receivedCount = 1;
                    }
					nRet = RecvData(receivedCount, ref recvDataByte, TimeOut, 0);
					if (nRet != 0)
					{
                        // タイムアウトエラー
						if (nRet == WSAETIMEDOUT)
						{
							return -4;
						}
						else
						{	// タイムアウトでないが、物理エラーが発生する
							return -3;
						}
                    }

                    // A read that succeeded but brought no bytes is reported as -18.
                    if (recvDataByte.Length == 0)
                    {
                        return -18;
                    }
                }
                catch (Exception)
                {
                    return -3;
                }

				// Bytes before the first STX are dropped, and bytes after it are kept until the
				// ETX, which is itself not kept. A later STX is kept as data, and bytes after the
				// ETX are ignored. For example, a stray byte, STX, 9 bytes and ETX yield those 9
				// bytes.
				for (int i = 0; i < recvDataByte.Length; i++)
				{
					// ETX
					if ((isStx == true) && (recvDataByte[i] == (byte)CommonDefinition.CHARACTER_CODE.ETX))
					{
						isEtx = true;
					}

					if (isEtx == false)
					{
						if (isStx == true)
						{
							notcheckStatusEnqueue.Add(recvDataByte[i]);
						}
					}

					// STX
					if (recvDataByte[i] == (byte)CommonDefinition.CHARACTER_CODE.STX)
					{
						isStx = true;
					}
				}
			} while (!(isEtx && isStx));

			// A payload of the wrong length, or any Protocol other than Status4 and IO, gives -3
			// with status left zero-filled.
			if (Protocol == Communication.Protocols.Status4 &&
				notcheckStatusEnqueue.Count == 25)
			{
				notcheckStatusEnqueue.CopyTo(status);
			}
			else if (Protocol == Communication.Protocols.IO &&
				notcheckStatusEnqueue.Count == 9)
			{
				notcheckStatusEnqueue.CopyTo(status);
			}
			else
			{
                nRet = -3;
            }

            return nRet;
		}

		/// <summary>
		/// 受信バッファのクリア
		/// </summary>
		private int ReceiveBufferClear()
		{
            byte[] recvData = null;
            // Reads and discards whatever is waiting without blocking, one chunk after another
            // until a short read or an empty poll. The result of RecvData is not checked, and 0 is
            // always returned.
            RecvData(null, ref recvData, 0, 0);
            return 0;
		}
	}
}
