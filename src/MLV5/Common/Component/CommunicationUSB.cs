/*
 * Talks to a USB printer through two overlapped Win32 file handles, one for each pipe. Open first
 * finds a device interface path with SetupDi, optionally filtered by product id and serial, and
 * stores it in the static DevicePath. It then opens PIPE01 for writing and PIPE00 for reading.
 * Output, StatusCheckOutput and GetStatus each drain pending input, send through sendData, then
 * read replies through ReceiveData and judge ACK/NAK bytes or an STX…ETX status block. Both I/O
 * helpers start overlapped requests and poll WaitIOCompletion, whose timeout restarts whenever
 * more bytes arrive.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using Microsoft.Win32.SafeHandles;
using System.ComponentModel;

namespace TELRIVIA.MLV5.Common.Component
{
    /// <summary>
    /// USB通信クラス
    /// </summary>
    partial class CommunicationUsb : Communication
    {
        /// <summary>
        /// 1回に送信出来る最大バイト数：4096
        /// </summary>
        private const Int32 MaxBytesToWrite = 4096;

        /// <summary>
        /// 1回に受信出来る最大バイト数：4096
        /// </summary>	
        private const Int32 ReceiveBufferSize = 4096;

        // 固定値
        private const UInt32 GENERIC_WRITE = 0x40000000;
        private const UInt32 GENERIC_READ = 0x80000000;

        private const UInt32 OPEN_EXISTING = 0x00000003;
        /// <summary>
        /// Both pipes are opened with this flag, so every ReadFile and WriteFile here must pass an
        /// OVERLAPPED and wait for completion through its event.
        /// </summary>
        private const UInt32 FILE_FLAG_OVERLAPPED = 0x40000000;
        /// <summary>
        /// A ReadFile or WriteFile returning false with this error only means the request is still
        /// running, not that it failed.
        /// </summary>
        private const UInt32 ERROR_IO_PENDING = 997;
        /// <summary>
        /// Milliseconds per wait slice in WaitIOCompletion. When TimeOut is 0, one empty slice is
        /// enough to time a read out.
        /// </summary>
        private const Int32 EventWaitingTime = 100;
        private const UInt32 DIGCF_DEFAULT = 0x00000001;
        private const UInt32 DIGCF_PRESENT = 0x00000002;
        private const UInt32 DIGCF_ALLCLASSES = 0x00000004;
        private const UInt32 DIGCF_PROFILE = 0x00000008;
        private const UInt32 DIGCF_DEVICEINTERFACE = 0x00000010;

        /// <summary>
        /// デバイスパス情報
        /// </summary>
        static private String devicePathValue = null;

        /// <summary>
        /// 送信用ハンドル
        /// </summary>
        private SafeFileHandle mSendPort;

        /// <summary>
        /// 受信用ハンドル
        /// </summary>
        private SafeFileHandle mReceivePort;

        /// <summary>
        /// 製品ID
        /// </summary>
        private String productIdValue;

        /// <summary>
        /// シリアルナンバー
        /// </summary>
        private String serialNoValue;


        #region プロパティ

        /// <summary>
        /// デバイスパス情報
        /// </summary>
        public static String DevicePath
        {
            // DevicePath is static, so one found path is shared by every instance, and each Open
            // overwrites it with the result of its own search.
            get
            {
                return devicePathValue;
            }
            set
            {
                devicePathValue = value;
            }
        }

        /// <summary>
        /// 製品ID
        /// </summary>
        public String ProductId
        {
            get
            {
                return this.productIdValue;
            }
            set
            {
                this.productIdValue = value;
            }
        }

        /// <summary>
        /// シリアルナンバー
        /// </summary>
        public String SerialNo
        {
            get
            {
                return this.serialNoValue;
            }
            set
            {
                this.serialNoValue = value;
            }
        }
        #endregion

        #region コンストラクタ／デストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommunicationUsb()
        {
            // A zero handle reports IsInvalid as true, so Output, StatusCheckOutput and GetStatus
            // return COMMUNICATION_RESULT_HANDLELESS until Open replaces these handles.
            mSendPort = new SafeFileHandle(IntPtr.Zero, true);
            mReceivePort = new SafeFileHandle(IntPtr.Zero, true);
            this.ProductId = null;
            this.SerialNo = null;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="productId">製品ID</param>
        /// <param name="serialNo">シリアルナンバー</param>
        public CommunicationUsb(String productId = null, String serialNo = null)
        {
            mSendPort = new SafeFileHandle(IntPtr.Zero, true);
            mReceivePort = new SafeFileHandle(IntPtr.Zero, true);
            this.ProductId = productId;
            this.SerialNo = serialNo;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~CommunicationUsb()
        {
            this.Close();
        }
        #endregion


        #region メソッド

        /// <summary>
        /// デバイスパス情報を設定する。
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="serialNo"></param>
        public static unsafe void SetUsbPrintDevicePath(String productId = null, String serialNo = null)
        {
            // Enumerates every present device interface of the class below and keeps the paths
            // that pass the DevicePathCheck filter. The first kept path goes into DevicePath.
            List<String> devicePathList = new List<string>();
            GUID guid = new GUID();

            // This interface class guid is passed both to SetupDiGetClassDevs and to every
            // SetupDiEnumDeviceInterfaces call, so only interfaces of that one class are listed.
            guid.Data1 = 0x28D78FAD;
            guid.Data2 = 0x5A12;
            guid.Data3 = 0x11D1;
            guid.Data4[0] = 0xAE;
            guid.Data4[1] = 0x5B;
            guid.Data4[2] = 0x00;
            guid.Data4[3] = 0x00;
            guid.Data4[4] = 0xF8;
            guid.Data4[5] = 0x03;
            guid.Data4[6] = 0xA8;
            guid.Data4[7] = 0xC2;

            // DIGCF_DEVICEINTERFACE | DIGCF_PRESENT limits the set to devices that are currently
            // attached and expose the interface class.
            IntPtr hwndDevInfoSet = SetupDiGetClassDevs(ref guid, null, IntPtr.Zero, (DIGCF_DEVICEINTERFACE | DIGCF_PRESENT));
            // SetupDiGetClassDevs gives INVALID_HANDLE_VALUE (-1) on failure.
            if (hwndDevInfoSet.ToInt64() == 0 || hwndDevInfoSet.ToInt64() == -1)
            {
                // This is thrown before the try block, so it reaches the caller as a
                // Win32Exception, not wrapped in CommunicationException.
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            try
            {

                SP_DEVICE_INTERFACE_DATA oSpDeviceInterFaceData = new SP_DEVICE_INTERFACE_DATA();
                Boolean success = true;
                UInt32 MemberIndex = 0;
                while (success)
                {
                    // cbSize must be set before each enumeration call or SetupDi rejects the
                    // structure.
                    oSpDeviceInterFaceData.cbSize = (UInt32)Marshal.SizeOf(oSpDeviceInterFaceData);
                    success = SetupDiEnumDeviceInterfaces(hwndDevInfoSet, IntPtr.Zero, ref guid, MemberIndex, ref oSpDeviceInterFaceData);
                    // The index advances on every call. The loop ends on the first call that
                    // returns false, which happens when the set runs out of interfaces or on any
                    // other error.
                    MemberIndex++;
                    if (success)
                    {
                        String devicePath = GetDeviceInterfacePath(hwndDevInfoSet, oSpDeviceInterFaceData);
                        if (string.IsNullOrEmpty(devicePath) == false)
                        {
                            // For a path laid out as prefix#vid_…&pid_…#serial#…, part 1 holds the
                            // vendor and product ids and part 2 holds the serial, which is what
                            // DevicePathCheck compares.
                            String[] devicePathPart = devicePath.Split('#');
                            if (devicePathPart.Length > 1)
                            {
                                // Picks the overload by which filters were given. With only a
                                // serial, the four-argument overload is called with a null
                                // productId, so only the vendor prefix and the serial are matched.
                                if (string.IsNullOrEmpty(productId) == false && string.IsNullOrEmpty(serialNo) == false)
                                {
                                    DevicePathCheck(ref devicePath, devicePathPart, productId, serialNo);
                                }
                                else if (string.IsNullOrEmpty(productId) == false && string.IsNullOrEmpty(serialNo) == true)
                                {
                                    DevicePathCheck(ref devicePath, devicePathPart, productId);
                                }
                                else if (string.IsNullOrEmpty(productId) == true && string.IsNullOrEmpty(serialNo) == false)
                                {
                                    DevicePathCheck(ref devicePath, devicePathPart, null, serialNo);
                                }
                                else
                                {
                                    DevicePathCheck(ref devicePath, devicePathPart);
                                }
                            }
                            else
                            {
                                // A path without any '#' cannot be matched against ids, so it is
                                // dropped.
                                devicePath = null;
                            }
                        }
						
						if (string.IsNullOrEmpty(devicePath) == false)
						{
							devicePathList.Add(devicePath);
						}
                        
                    }
                }

                // When nothing matched, indexing the empty list throws. The catch below then turns
                // this into a CommunicationException with code -4.
                DevicePath = devicePathList[0];

            }
            catch (Exception ex)
            {
                throw new CommunicationException(ex.Message, -4);
            }
            finally
            {
                // The device info set is freed on success and on failure alike.
                SetupDiDestroyDeviceInfoList(hwndDevInfoSet);
            }
        }

        /// <summary>
        /// 通信用オブジェクトをオープンする。
        /// </summary>
        public override void Open()
        {
            try
            {
                // The device is searched again on every Open, so the static DevicePath always
                // reflects this instance's ProductId and SerialNo filters.
                SetUsbPrintDevicePath(this.ProductId, this.SerialNo);

                String sendDevice = Path.Combine(DevicePath, "PIPE01");
                // Share mode 0 opens the pipe exclusively, so a second open of the same device
                // fails while this handle is held.
                mSendPort = CreateFile(sendDevice,
                                                GENERIC_WRITE,
                                                0,
                                                IntPtr.Zero,
                                                OPEN_EXISTING,
                                                FILE_FLAG_OVERLAPPED,
                                                new SafeFileHandle(IntPtr.Zero, true));

                String receiveDevice = Path.Combine(DevicePath, "PIPE00");
                mReceivePort = CreateFile(receiveDevice,
                                                GENERIC_READ,
                                                0,
                                                IntPtr.Zero,
                                                OPEN_EXISTING,
                                                FILE_FLAG_OVERLAPPED,
                                                new SafeFileHandle(IntPtr.Zero, true));

                // If only one pipe opened, that handle is closed so that no half-open pair is left
                // behind.
                if ((mSendPort.IsInvalid) || (mReceivePort.IsInvalid))
                {
                    if (!mReceivePort.IsInvalid)
                    {
                        mReceivePort.Close();
                    }

                    if (!mSendPort.IsInvalid)
                    {
                        mSendPort.Close();
                    }
                    IOException oException = new IOException();
                    // This exception is caught by the catch below and rethrown with the same
                    // message and code -4.
                    throw new CommunicationException(oException.Message, -4);
                }
            }
            catch (Exception ex)
            {
                throw new CommunicationException(ex.Message, -4);
            }
        }

        /// <summary>
        /// 通信用ストリームをクローズする。
        /// </summary>
        public override Boolean Close()
        {
            // Each handle is closed in its own try block, so a failure on the send handle still
            // lets the receive handle close. Both are disposed in finally.
            Boolean toReturn = true;
            Boolean receiveToReturn = true;
            try
            {
                if (!mSendPort.IsClosed)
                {
                    mSendPort.Close();
                }
            }
            catch (Exception)
            {
                toReturn = false;
            }
            finally
            {
                // 例外が出ても必ずDispose()する
                try
                {
                    mSendPort.Dispose();
                }
                catch
                {
                }
            }

            try
            {
                if (!mReceivePort.IsClosed)
                {
                    mReceivePort.Close();
                }
            }
            catch (Exception)
            {
                receiveToReturn = false;
            }
            finally
            {
                // 例外が出ても必ずDispose()する
                try
                {
                    mReceivePort.Dispose();
                }
                catch
                {
                }
            }

            // Returns true only when both handles closed without an exception.
            if (true == toReturn)
            {
                return receiveToReturn;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 出力処理（アクノリッジ判定有り）
        /// </summary>
        /// <param name="byteArray">出力データ</param>
        /// <param name="ackCount">受信するアクノリッジ数</param>
        /// <returns>出力結果</returns>
        public override Int32 Output(Byte[] byteArray, Int32 ackCount)
        {
            Int32 toReturn = 0;

            // 送信ポートがオープンしていなければエラー
            if ((true == this.mSendPort.IsClosed) || (true == this.mSendPort.IsInvalid))
            {
                return CommunicationException.COMMUNICATION_RESULT_HANDLELESS;
            }

            // 通信プロトコルが未定義ならエラー
            if (Protocols.None == this.Protocol)
            {
                return CommunicationException.COMMUNICATION_RESULT_NONE;
            }

            Byte[] receiveData = new Byte[1];

            // TimeOut is set to 0 while draining, so each ReceiveData gives up after one empty
            // wait slice. The loop ends on the first empty read, and finally restores the caller's
            // timeout.
            Int64 currentTimeOut = this.TimeOut;
            this.TimeOut = 0;

            try
            {
                // 受信データバッファをクリア
                do
                {
                    receiveData = this.ReceiveData();
                } while (receiveData.Length != 0);

            }
            catch
            {
                // データ受信出来なかった場合は処理終了する
            }
            finally
            {
                this.TimeOut = currentTimeOut;
            }

            try
            {
                // A write timeout maps to -4 and any other send failure maps to -2. Either way, no
                // acknowledgement is read.
                this.sendData(byteArray);
            }
            catch (TimeoutException)
            {
                return -4;
            }
            catch (Exception)
            {
                return -2;
            }

            // アクノリッジ判定
            if ((true == OutputAckCheck) && (0 < ackCount))
            {
                Int32 receiveAckCount = 0;
                // Keeps reading until ackCount ACK replies have been counted. Replies that are
                // neither ACK nor NAK keep the loop going. For example, with ackCount 2, two reads
                // ending in ACK return COMMUNICATION_RESULT_SUCCESS, while a NAK, an empty read or
                // a read error (-3) ends the loop at once.
                do
                {
                    toReturn = StatusOfOutput(ref receiveAckCount);

                    if (CommunicationException.COMMUNICATION_RESULT_SUCCESS == toReturn)
                    {
                        // 正常は継続
                        continue;
                    }
                    else if ((CommunicationException.COMMUNICATION_RESULT_NOTREADY == toReturn)
                        || (CommunicationException.COMMUNICATION_RESULT_TIMEOUT == toReturn)
                        || (-3 == toReturn))
                    {
                        // Cancel、タイムアウトは抜ける
                        break;
                    }
                    else
                    {
                        // その他は継続
                        continue;
                    }
                } while ((receiveAckCount < ackCount));

                if (-3 == toReturn)
                {
                    return -3;
                }
                else if (CommunicationException.COMMUNICATION_RESULT_NOTREADY == toReturn)
                {
                    return CommunicationException.COMMUNICATION_RESULT_NOTREADY;
                }
                else if (CommunicationException.COMMUNICATION_RESULT_TIMEOUT == toReturn)
                {
                    return CommunicationException.COMMUNICATION_RESULT_TIMEOUT;
                }
            }
            return toReturn;
        }
		/// <summary>
		/// 出力処理（アクノリッジ判定有り）
		/// 追加部分（ステータスコード返却）
		/// </summary>
		/// <param name="binaryArray">出力データ</param>
		/// <param name="status">プリンタステータス</param>
		/// <param name="ackCount">受信するアクノリッジ数</param>
		/// <returns>出力結果</returns>
		public override Int32 StatusCheckOutput(Byte[] binaryArray, out Byte[] status, Int32 ackCount)
        {
            Int32 toReturn = 0;

            // 送信ポートがオープンしていなければエラー
            if ((true == this.mSendPort.IsClosed) || (true == this.mSendPort.IsInvalid))
            {
                status = new Byte[1];

                return CommunicationException.COMMUNICATION_RESULT_HANDLELESS;
            }

            // 通信プロトコルが未定義ならエラー
            if (Protocols.None == this.Protocol)
            {
                status = new Byte[1];

                return CommunicationException.COMMUNICATION_RESULT_NONE;
            }
			
			// The printer status is read before anything is sent. Any nonzero result from
			// GetStatus, or from CheckStatus on status byte 2, is returned without sending the
			// data.
			toReturn = GetStatus(out status);
            if (0 != toReturn)
            {
                return toReturn;
			}
			
			toReturn= CheckStatus(status[2]);
            if (0 != toReturn)
            {
                return toReturn;
			}	

            Byte[] receiveData = new Byte[1];

            // From here on the steps match Output: drain input with a zero timeout, send, then
            // count acknowledgements.
            Int64 currentTimeOut = this.TimeOut;
            this.TimeOut = 0;

            try
            {
                // 受信データバッファをクリア
                do
                {
                    receiveData = this.ReceiveData();
                } while (receiveData.Length != 0);

            }
            catch
            {
                // データ受信出来なかった場合は処理終了する
            }
            finally
            {
                this.TimeOut = currentTimeOut;
            }

            try
            {
                this.sendData(binaryArray);
            }
            catch (TimeoutException)
            {
                return -4;
            }
            catch (Exception)
            {
                return -2;
            }

            // アクノリッジ判定
            if ((true == OutputAckCheck) && (0 < ackCount))
            {
                Int32 receiveAckCount = 0;
                do
                {
                    toReturn = StatusOfOutput(ref receiveAckCount);

                    if (CommunicationException.COMMUNICATION_RESULT_SUCCESS == toReturn)
                    {
                        // 正常は継続
                        continue;
                    }
                    else if ((CommunicationException.COMMUNICATION_RESULT_NOTREADY == toReturn)
                        || (CommunicationException.COMMUNICATION_RESULT_TIMEOUT == toReturn)
                        || (-3 == toReturn))
                    {
                        // Cancel、タイムアウトは抜ける
                        break;
                    }
                    else
                    {
                        // その他は継続
                        continue;
                    }
                } while (receiveAckCount < ackCount);

                if (-3 == toReturn)
                {
                    return -3;
                }
                else if (CommunicationException.COMMUNICATION_RESULT_NOTREADY == toReturn)
                {
                    return CommunicationException.COMMUNICATION_RESULT_NOTREADY;
                }
                else if (CommunicationException.COMMUNICATION_RESULT_TIMEOUT == toReturn)
                {
                    return CommunicationException.COMMUNICATION_RESULT_TIMEOUT;
                }
            }
            return toReturn;
		}

        /// <summary>
        /// ステータス要求
        /// </summary>
        /// <param name="status">プリンタステータス</param>
        /// <returns>結果</returns>
        public override Int32 GetStatus(out Byte[] status)
        {
            Int32 toReturn = 0;

            // 送信ポートがオープンしていなければエラー
            if ((true == this.mSendPort.IsClosed) || (true == this.mSendPort.IsInvalid))
            {
                status = new Byte[1];

                return CommunicationException.COMMUNICATION_RESULT_HANDLELESS;
            }

            // 通信プロトコルが未定義ならエラー
            if (Protocols.None == this.Protocol)
            {
                status = new Byte[1];

                return CommunicationException.COMMUNICATION_RESULT_NONE;
            }

            Byte[] sendData = new Byte[1];
            // The status request is the single ENQ byte. Pending input is drained first so that
            // the reply parsed by StatusOfGetStatus belongs to this request.
            sendData[0] = (Byte)CommonDefinition.CHARACTER_CODE.ENQ;

            Byte[] receiveData = new Byte[1];

            Int64 currentTimeOut = this.TimeOut;
            this.TimeOut = 0;

            try
            {
                // 受信データバッファをクリア
                do
                {
                    receiveData = this.ReceiveData();
                } while (receiveData.Length != 0);

            }
            catch
            {
                // データ受信出来なかった場合は処理終了する
            }
            finally
            {
                this.TimeOut = currentTimeOut;
            }

            try
            {
                this.sendData(sendData);
            }
            catch (TimeoutException)
            {
                status = new Byte[1];

                return -4;
            }
            catch (Exception)
            {
                status = new Byte[1];

                return -2;
            }

            // StatusOfGetStatus both fills status and gives the result code.
            toReturn = StatusOfGetStatus(out status);

            return toReturn;
        }

        /// <summary>
        /// 入力バッファクリア
        /// </summary>
        /// <param name="length">入力バッファの長さ</param>
        /// <returns>受信データ</returns>
        public override Byte[] GetInputData(Int32 length)
        {
            // The zero-filled array of the requested length is returned only when ReceiveData
            // throws. Otherwise the received bytes are returned at whatever length arrived, from 0
            // up to ReceiveBufferSize, regardless of length.
            Byte[] buff = new Byte[length];

            try
            {
                buff = this.ReceiveData();
            }
            catch
            {
                // 何もしない
            }

            return buff;
        }

        /// <summary>
        /// 入力バッファ数取得
        /// </summary>
        /// <returns></returns>
        public override Int32 GetInputCount()
        {
            //CT-S4000のUSBは対応していないので、とりあえずバッファ数無しで返却
            return 0;
        }

        /// <summary>
        /// Nulls devicePath on a mismatch and leaves it untouched on a match. With a productId,
        /// part 1 must equal "vid_0828&amp;pid_" plus the id and part 2 must equal serialNo.
        /// Without one, only the vendor piece before '&amp;' and the serial are compared. All
        /// comparisons ignore case.
        /// </summary>
        private static void DevicePathCheck(ref String devicePath, String[] devicePathPart, String productId, String serialNo)
        {
            if (productId != null)
            {
                String productKey = "vid_0828&pid_" + productId;

                int compareVendor = String.Compare(devicePathPart[1], productKey, StringComparison.OrdinalIgnoreCase);
                int compareSerial = String.Compare(devicePathPart[2], serialNo, StringComparison.OrdinalIgnoreCase);


                if (compareVendor != 0 || compareSerial != 0)
                {
                    devicePath = null;
                    return;
                }

            }
            else
            {
                // Splitting "vid_0828&pid_…" at '&' leaves the vendor piece in element 0, so any
                // product id passes.
                string[] devicePathId = devicePathPart[1].Split('&');

                int compareVendor = String.Compare(devicePathId[0], "vid_0828", StringComparison.OrdinalIgnoreCase);
                int compareSerial = String.Compare(devicePathPart[2], serialNo, StringComparison.OrdinalIgnoreCase);


                if (compareVendor != 0 || compareSerial != 0)
                {
                    devicePath = null;
                }
            }
        }

        /// <summary>
        /// The whole part 1 must equal "vid_0828&amp;pid_" plus productId, ignoring case. The
        /// serial is not checked.
        /// </summary>
        private static void DevicePathCheck(ref String devicePath, String[] devicePathPart, String productId)
        {
            String productKey = "vid_0828&pid_" + productId;

            int compareVendor = String.Compare(devicePathPart[1], productKey, StringComparison.OrdinalIgnoreCase);

            if (compareVendor != 0)
            {
                devicePath = null;
            }
        }

        /// <summary>
        /// Only the vendor piece of part 1 is compared, so any product or serial of that vendor
        /// passes.
        /// </summary>
        private static void DevicePathCheck(ref String devicePath, String[] devicePathPart)
        {
            const String VENDOR_ID = "vid_0828";
            string[] devicePathId = devicePathPart[1].Split('&');

            int compareVendor = String.Compare(devicePathId[0], VENDOR_ID, StringComparison.OrdinalIgnoreCase);


            if (compareVendor != 0)
            {
                devicePath = null;
            }

        }

        /// <summary>
        /// アクノリッジのチェック
        /// </summary>
        /// <param name="receiveAckCount">受信アクノリッジ数</param>
        /// <returns>結果</returns>
        private Int32 StatusOfOutput(ref Int32 receiveAckCount)
        {
            // 受信データの最終バイトでアクノリッジを判定する
            Byte[] receiveData = new Byte[0];
            // Result codes: HANDLELESS when the receive pipe is not open, -3 when the read throws,
            // TIMEOUT when nothing arrives, and otherwise a code decided by the reply's last byte.
            Int32 toReturn = 0;

            // 受信ポートがオープンしていなければエラー
            if ((true == this.mReceivePort.IsClosed) || (true == this.mReceivePort.IsInvalid))
            {
                return CommunicationException.COMMUNICATION_RESULT_HANDLELESS;
            }

            try
            {
                receiveData = this.ReceiveData();
            }
            catch (Exception)
            {
                return -3;
            }

            // ReceiveData returns an empty array when its wait timed out, so an empty reply counts
            // as a timeout.
            if (receiveData.Length == 0)
            {
                toReturn = CommunicationException.COMMUNICATION_RESULT_TIMEOUT;
            }
            else
            {
                // Only the last received byte decides the result. ACK gives SUCCESS and adds one
                // to receiveAckCount, NAK gives NOTREADY, and any other byte gives UNCONDITIONED.
                for (int index = 0; index < receiveData.Length; index++)
                {
                    if (receiveData[receiveData.Length - 1] == (Byte)CommonDefinition.CHARACTER_CODE.ACK)
                    {
                        toReturn = CommunicationException.COMMUNICATION_RESULT_SUCCESS;
                        receiveAckCount += 1;
                        break;
                    }
                    else if (receiveData[receiveData.Length - 1] == (Byte)CommonDefinition.CHARACTER_CODE.NAK)
                    {
                        toReturn = CommunicationException.COMMUNICATION_RESULT_NOTREADY;
                        break;
                    }
                    else
                    {
                        toReturn = CommunicationException.COMMUNICATION_RESULT_UNCONDITIONED;
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Reads one reply and extracts the status block between STX and ETX. It returns SUCCESS
        /// only when exactly 25 bytes lie between them, -3 when the read throws or a marker is
        /// missing, and STATUSNONE on an empty reply.
        /// </summary>
        private Int32 StatusOfGetStatus(out Byte[] status)
        {
            // 受信ポートがオープンしていなければエラー
            if ((true == this.mReceivePort.IsClosed) || (true == this.mReceivePort.IsInvalid))
            {
                status = new Byte[1];

                return CommunicationException.COMMUNICATION_RESULT_HANDLELESS;
            }

            status = new Byte[25];
            Int32 toReturn = 0;

            // 受信したアクノリッジがSTX、ETXを含めたテキスト長さ及びSTXで始まり、ETXで終わっているか判定
            Byte[] receiveData = new Byte[0];

            try
            {
                receiveData = this.ReceiveData();
            }
            catch (Exception)
            {
                return -3;
            }

            if (receiveData.Length == 0)
            {
                toReturn = CommunicationException.COMMUNICATION_RESULT_STATUSNONE;
            }
            else
            {
                // The loop keeps overwriting both positions, so the last STX and the last ETX in
                // the reply are used.
                Int32 statusStart = -1;
                Int32 statusEnd = -1;
                for (Int32 index = 0; index < receiveData.Length; index++)
                {
                    if (CommonDefinition.CHARACTER_CODE.STX == (CommonDefinition.CHARACTER_CODE)receiveData[index])
                    {
                        statusStart = index;
                    }

                    if (CommonDefinition.CHARACTER_CODE.ETX == (CommonDefinition.CHARACTER_CODE)receiveData[index])
                    {
                        statusEnd = index;
                    }
                }

                if ((statusStart == -1) || (statusEnd == -1))
                {
                    toReturn = -3;
                }
                else if (((statusEnd - statusStart) - 1) == status.Length)
                {
                    // For example, STX at index 0 and ETX at index 26 give 26 - 0 - 1 = 25 bytes,
                    // so bytes 1 to 25 are copied. If ETX comes before STX, the difference is
                    // negative and the result is UNCONDITIONED.
                    for (Int32 index = 0; index < status.Length; index++)
                    {
                        status[index] = receiveData[statusStart + 1 + index];
                    }
                    toReturn = CommunicationException.COMMUNICATION_RESULT_SUCCESS;
                }
                else
                {
                    toReturn = CommunicationException.COMMUNICATION_RESULT_UNCONDITIONED;
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Waits for an overlapped request in EventWaitingTime slices and returns the byte count
        /// last polled. The timeout is measured from the last time the count grew, not from the
        /// start, so a slow transfer that keeps making progress does not time out.
        /// </summary>
        private static UInt32 WaitIOCompletion(SafeFileHandle fileHandle, ref OVERLAPPED overlapped, ManualResetEvent ioEvent, Int32 dataLength, Int64 timeout)
        {
            Boolean isSignaled = false;
            UInt32 readLength = 0;
            Int32 nextBaseTime = Environment.TickCount;

            while (false == isSignaled)
            {
                isSignaled = ioEvent.WaitOne(EventWaitingTime, false);

                UInt32 receiveDataLen = 0;
                // bWait is false, so this only polls how many bytes have moved so far without
                // blocking.
                GetOverlappedResult(fileHandle, ref overlapped, out receiveDataLen, false);

                // More bytes than at the last poll restart the timeout clock.
                if (readLength < receiveDataLen) nextBaseTime = Environment.TickCount;       // サイズ増加有Tick更新
                readLength = receiveDataLen;                           // 受信データ数更新


                Int32 currenttickCount = Environment.TickCount;
                Int64 countTimer;


                // Environment.TickCount is an Int32 and wraps from Int32.MaxValue to
                // Int32.MinValue. The elapsed time is therefore worked out in Int64, using a
                // different formula once the current tick is below the base.
                if (nextBaseTime <= currenttickCount)
                {
                    countTimer = (Int64)currenttickCount - (Int64)nextBaseTime;
                }
                else
                {
                    // TickCountが一周した場合はInt64の範囲で経過時間を計算する
                    countTimer = (Int64)Int32.MaxValue - nextBaseTime + (currenttickCount - (Int64)Int32.MinValue);
                }

                // On timeout the pending request is cancelled before TimeoutException is thrown.
                // ReceiveData turns this into an empty read, while sendData passes it on to its
                // caller.
                if (timeout < countTimer)
                {
                    CancelIo(fileHandle);
                    throw new TimeoutException();
                }
            }

            return readLength;
        }
        #endregion


        #region 構造体
        /// <summary>
        /// This is laid out like the Win32 OVERLAPPED structure. hEvent carries the
        /// ManualResetEvent handle, which the system signals when the request completes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private struct OVERLAPPED
        {
            public IntPtr Internal;
            public IntPtr InternalHigh;
            public UInt32 Offset;
            public UInt32 OffsetHigh;
            public IntPtr hEvent;
        }

        /// <summary>
        /// Data4 is a fixed buffer so the struct keeps the native 16-byte guid layout inline. That
        /// is why the struct and the methods filling it are unsafe.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private unsafe struct GUID
        {
            public UInt32 Data1;
            public UInt16 Data2;
            public UInt16 Data3;
            public fixed Byte Data4[8];

        }

        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private struct SP_DEVINFO_DATA
        {
            public UInt32 cbSize;
            public GUID ClassGuid;
            public UInt32 DevInst;
            public IntPtr Reserved;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private struct SP_DEVICE_INTERFACE_DATA
        {
            public UInt32 cbSize;
            public GUID InterfaceClassGuid;
            public UInt32 Flags;
            public IntPtr Reserved;
        }

        /// <summary>
        /// Pack = 1 puts DevicePath right after the four-byte cbSize. The one-element array only
        /// marks where the variable-length UTF-16 path begins inside a larger buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private unsafe struct SP_DEVICE_INTERFACE_DETAIL_DATA
        {
            public UInt32 cbSize;
            public fixed Char DevicePath[1];
        }
        #endregion

        #region Constants

        #endregion

        #region WIN32API

        [DllImport("setupapi",
                    SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevs(ref GUID ClassGuid,
                                                                String Enumerator,
                                                                IntPtr hwndParent,
                                                                UInt32 Flags);


        [DllImport("setupapi",
                    SetLastError = true)]
        private static extern Boolean SetupDiDestroyDeviceInfoList(IntPtr DeviceInfoSet);

        [DllImport("setupapi",
                    SetLastError = true)]
        private static extern Boolean SetupDiEnumDeviceInterfaces(IntPtr DeviceInfoSet,
                                                                    IntPtr DeviceInfoData,
                                                                    ref GUID InterfaceClassGuid,
                                                                    UInt32 MemberIndex,
                                                                    ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData);

        [DllImport("setupapi",
                    CharSet = System.Runtime.InteropServices.CharSet.Unicode,
                    SetLastError = true)]
        private static extern Boolean SetupDiGetDeviceInterfaceDetail(IntPtr DeviceInfoSet,
                                                                        ref SP_DEVICE_INTERFACE_DATA DeviceInterfaceData,
                                                                        ref SP_DEVICE_INTERFACE_DETAIL_DATA DeviceInterfaceDetailData,
                                                                        UInt32 DeviceInterfaceDetailDataSize,
                                                                        out UInt32 RequiredSize,
                                                                        out SP_DEVINFO_DATA DeviceInfoData);


        [DllImport("kernel32",
                    SetLastError = true)]
        private static extern Boolean GetOverlappedResult(SafeFileHandle hFile,
                                                            ref OVERLAPPED lpOverlapped,
                                                            out UInt32 lpNumberOfBytesTransferred,
                                                            Boolean bWait);

        [DllImport("kernel32",
            SetLastError = true)]
        private static extern Boolean CancelIo(SafeFileHandle hFile);

        [DllImport("kernel32", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string lpFileName,
                                                            uint dwDesiredAccess,
                                                            uint dwShareMode,
                                                            IntPtr lpSecurityAttributes,
                                                            uint dwCreationDisposition,
                                                            uint dwFlagsAndAttributes,
                                                            SafeFileHandle hTemplateFile);

        /// <summary>
        /// The buffer and OVERLAPPED are passed as raw pointers, so callers must pin the data. The
        /// bytes-written pointer is null because the count comes from GetOverlappedResult instead.
        /// </summary>
        [DllImport("kernel32",
                    SetLastError = true)]
        private static extern unsafe Boolean WriteFile(SafeFileHandle hFile,
                                                        void* lpBuffer,
                                                        UInt32 nNumberOfBytesToWrite,
                                                        UInt32* lpNumberOfBytesWritten,
                                                        OVERLAPPED* lpOverlapped);

        [DllImport("kernel32",
                    SetLastError = true)]
        private static extern unsafe Boolean ReadFile(SafeFileHandle hFile,
                                                        void* lpBuffer,
                                                        UInt32 nNumberOfBytesToRead,
                                                        UInt32* lpNumberOfBytesRead,
                                                        OVERLAPPED* lpOverlapped);
        #endregion

        /// <summary>
        /// Device path of an interface, read from SetupDi: the first call gives the size of the
        /// detail data, the second fills it. null when it cannot be read.
        /// </summary>
        private static unsafe String GetDeviceInterfacePath(IntPtr hwndDevInfoSet, SP_DEVICE_INTERFACE_DATA oSpDeviceInterFaceData)
        {
            UInt32 requiredSize = 0;
            SP_DEVINFO_DATA oDevInfoData = new SP_DEVINFO_DATA();
            oDevInfoData.cbSize = (UInt32)Marshal.SizeOf(oDevInfoData);
            // The first call passes a null detail buffer of size 0 only to learn requiredSize. A
            // zero size means the path cannot be read, so null is returned.
            SetupDiGetDeviceInterfaceDetail(hwndDevInfoSet, ref oSpDeviceInterFaceData, ref *(SP_DEVICE_INTERFACE_DETAIL_DATA*)null, 0, out requiredSize, out oDevInfoData);
            if (requiredSize == 0)
            {
                return null;
            }

            // A byte buffer of the reported size is viewed as the detail structure, so the whole
            // path fits after cbSize.
            Byte[] detailData = new Byte[requiredSize];
            fixed (Byte* pDetailData = detailData)
            {
                SP_DEVICE_INTERFACE_DETAIL_DATA* pDetail = (SP_DEVICE_INTERFACE_DETAIL_DATA*)pDetailData;
                // cbSize is the size of the fixed part as the system counts it: 8 in a 64-bit
                // process, 6 in a 32-bit one.
                pDetail->cbSize = (UInt32)(IntPtr.Size == 8 ? 8 : 6);
                if (!SetupDiGetDeviceInterfaceDetail(hwndDevInfoSet, ref oSpDeviceInterFaceData, ref *pDetail, requiredSize, out requiredSize, out oDevInfoData))
                {
                    return null;
                }
                // The string is read from DevicePath up to the first null character.
                return new String(pDetail->DevicePath);
            }
        }

        /// <summary>
        /// Reads one buffer from the receive pipe, waiting up to TimeOut; an empty array when
        /// nothing came in that time.
        /// </summary>
        private unsafe Byte[] ReceiveData()
        {
            Byte[] buffer = new Byte[ReceiveBufferSize];
            UInt32 readLength = 0;
            using (ManualResetEvent ioEvent = new ManualResetEvent(false))
            {
                OVERLAPPED overlapped = new OVERLAPPED();
                // The event handle in OVERLAPPED is what WaitIOCompletion waits on. The using
                // block keeps the event alive until the wait has finished.
                overlapped.hEvent = ioEvent.SafeWaitHandle.DangerousGetHandle();
                fixed (Byte* pBuffer = buffer)
                {
                    // False with ERROR_IO_PENDING means the read started asynchronously. Any other
                    // error is thrown as Win32Exception.
                    if (!ReadFile(mReceivePort, pBuffer, ReceiveBufferSize, null, &overlapped))
                    {
                        Int32 nError = Marshal.GetLastWin32Error();
                        if (nError != ERROR_IO_PENDING)
                        {
                            throw new Win32Exception(nError);
                        }
                    }
                    try
                    {
                        // A timeout is not passed on here. It becomes a read of 0 bytes, which
                        // callers treat as "no data".
                        readLength = WaitIOCompletion(mReceivePort, ref overlapped, ioEvent, ReceiveBufferSize, this.TimeOut);
                    }
                    catch (TimeoutException)
                    {
                        readLength = 0;
                    }
                }
            }
            // The 4096-byte buffer is trimmed to the bytes actually read, so an empty array means
            // nothing arrived.
            Array.Resize(ref buffer, (Int32)readLength);
            return buffer;
        }

        /// <summary>
        /// Writes the data to the send pipe in pieces of MaxBytesToWrite, each within TimeOut
        /// (TimeoutException otherwise).
        /// </summary>
        private unsafe void sendData(Byte[] byteArray)
        {
            // Sends in chunks of at most MaxBytesToWrite. For example, 10000 bytes go out as 4096,
            // 4096 and 1808, and an empty array sends nothing.
            Int32 offset = 0;
            while (offset < byteArray.Length)
            {
                Int32 length = Math.Min(MaxBytesToWrite, byteArray.Length - offset);
                using (ManualResetEvent ioEvent = new ManualResetEvent(false))
                {
                    OVERLAPPED overlapped = new OVERLAPPED();
                    overlapped.hEvent = ioEvent.SafeWaitHandle.DangerousGetHandle();
                    // The array is pinned from the current offset, so each chunk starts where the
                    // previous write stopped.
                    fixed (Byte* pData = &byteArray[offset])
                    {
                        if (!WriteFile(mSendPort, pData, (UInt32)length, null, &overlapped))
                        {
                            Int32 nError = Marshal.GetLastWin32Error();
                            if (nError != ERROR_IO_PENDING)
                            {
                                throw new Win32Exception(nError);
                            }
                        }
                        // The offset advances by the bytes actually transferred, so any unwritten
                        // remainder is sent again in the next chunk.
                        offset += (Int32)WaitIOCompletion(mSendPort, ref overlapped, ioEvent, length, this.TimeOut);
                    }
                }
            }
        }
    }


}
