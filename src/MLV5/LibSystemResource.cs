//-------------------------------------------------------------------------
// システムリソースの操作などを行うライブラリ
//-------------------------------------------------------------------------
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// システムリソースの操作などを行うライブラリです。
    /// </summary>
    internal static class LibSystemResource
    {
        /// <summary>
        /// 排他
        /// </summary>
        private static readonly Object SyncObject = new Object();

        /// <summary>
        /// 強制ガベージコレクトを行うしきい値のデフォルト値
        /// </summary>
        private static readonly int GcCollectForcedThresholdDefaultValue = 0;
        /// <summary>
        /// 強制ガベージコレクトを行うしきい値の最小値
        /// </summary>
        private static readonly int GcCollectForcedThresholdMinValue = 0;
        /// <summary>
        /// 強制ガベージコレクトを行うしきい値の最大値
        /// </summary>
        private static readonly int GcCollectForcedThresholdMaxValue = 2048;

        /// <summary>
        /// 強制ガベージコレクトのパラメータが設定済みかどうか
        /// </summary>
        private static bool IsSetGcCollectForced = false;
        /// <summary>
        /// 強制ガベージコレクトが有効かどうか
        /// </summary>
        private static bool IsEnableGcCollectForced = false;
        /// <summary>
        /// 強制ガベージコレクトを行うしきい値[MBytes]
        /// </summary>
        private static int GcCollectForcedThreshold = GcCollectForcedThresholdDefaultValue;


        /// <summary>
        /// 一度のみガベージコレクト
        /// id:CS-V4.8.2_02 LTLの「１ラベルごとの改ページ機能」の対応（2015/09/10）
        /// </summary>
        private static bool IsSetOnlyOnceGcCollect = false;
        /// <summary>
        /// 一度のみガベージコレクト
        /// id:CS-V4.8.2_02 LTLの「１ラベルごとの改ページ機能」の対応（2015/09/10）
        /// </summary>
        private static bool IsEnableOnlyOnceGcCollect = false;
        /// <summary>
        /// 一度のみガベージコレクト実行
        /// CS-V4.9.2
        /// </summary>
        private static bool bIsRunOnlyOnceGcCollect = false;


        /// <summary>
        /// 一度のみガベージコレクトが実行されたかどうかを示す値を取得または設定します。
        /// </summary>
        public static bool IsRunOnlyOnceGcCollect
        {
            // Reports whether ExecuteOnlyOnceGcCollect has already collected.
            get
            {
                return LibSystemResource.bIsRunOnlyOnceGcCollect;
            }
            // Writing false lets the next ExecuteOnlyOnceGcCollect collect again, which re-arms
            // the one-shot collection.
            set
            {
                LibSystemResource.bIsRunOnlyOnceGcCollect = value;
            }
        }

        /// <summary>
        /// 強制ガベージコレクトのしきい値を設定を行います。
        /// [このメソッドを呼び出すともとに戻ることはできません。]
        /// </summary>
        /// <param name="IsEnable">有効かどうか</param>
        /// <param name="Threshold">しきい値[MBytes] 0:機能無効 0以外:最小値0、最大値2048 どちらでもない場合はデフォルト値が設定</param>
        public static void SetGcCollectForcedThreshold(bool IsEnable, int Threshold)
        {
            // All setting state changes under SyncObject. The first call wins, and later calls
            // return without changing anything.
            lock (SyncObject)
            {
                if (LibSystemResource.IsSetGcCollectForced == true)
                {
                    return;
                }

                LibSystemResource.IsEnableGcCollectForced = IsEnable;
                // Values outside 0..2048 become the default 0, so 5000 behaves like 0. A threshold
                // of 0 makes ExecuteGcCollectForced collect on every call without checking memory.
                if (Threshold < GcCollectForcedThresholdMinValue || GcCollectForcedThresholdMaxValue < Threshold)
                {
                    LibSystemResource.GcCollectForcedThreshold = GcCollectForcedThresholdDefaultValue;
                }
                else
                {
                    LibSystemResource.GcCollectForcedThreshold = Threshold;
                }
                // Set last, so any later call finds the settings already fixed.
                LibSystemResource.IsSetGcCollectForced = true;

            }
        }

        /// <summary>
        /// 条件に応じて強制ガベージコレクトを行います。
        /// 強制ガベージコレクトのパラメータが設定されていない場合や、
        /// ガベージコレクトが無効設定の場合は当メソッドは無効となります。
        /// </summary>
        public static void ExecuteGcCollectForced()
        {
            //-----------------------------------------
            // 強制ガベージコレクトのパラメータ確認
            // 強制ガベージコレクトが無効の場合は無効
            //-----------------------------------------
            lock (SyncObject)
            {
                // Does nothing until SetGcCollectForcedThreshold has run with IsEnable true.
                if (LibSystemResource.IsSetGcCollectForced == false || LibSystemResource.IsEnableGcCollectForced == false)
                {
                    return;
                }
            }

            Process pro;
            long MemoryBeforeGccollect;

            if (0 < LibSystemResource.GcCollectForcedThreshold)
            {
                pro = Process.GetCurrentProcess();
                // Two integer divisions give the working set in whole MB. With a threshold of 512,
                // a reading of 600 goes on to collect and 400 returns.
                MemoryBeforeGccollect = pro.WorkingSet64 / 1024 / 1024;
                // The Process object is disposed as soon as the reading is taken.
                pro.Dispose();
                if (MemoryBeforeGccollect < LibSystemResource.GcCollectForcedThreshold)
                {
                    return;
                }
            }
            // Reached when the threshold is 0 or memory is at or above it.
            ExecuteGCCollect();

        }

        /// <summary>
        /// 一度のみガベージコレクトのパラメータを設定を行います。
        /// [このメソッドを呼び出すともとに戻ることはできません。]
        /// </summary>
        /// <param name="IsEnable">有効かどうか</param>
        public static void SetOnlyOnceGcCollect(bool IsEnable)
        {
            // Same first-call-wins rule as SetGcCollectForcedThreshold, with its own set flag.
            lock (SyncObject)
            {
                if (LibSystemResource.IsSetOnlyOnceGcCollect == true)
                {
                    return;
                }

                LibSystemResource.IsEnableOnlyOnceGcCollect = IsEnable;
                LibSystemResource.IsSetOnlyOnceGcCollect = true;
            }
        }

        /// <summary>
        /// 一度のみガベージコレクトを行います（1回のみ）
        /// </summary>
        public static void ExecuteOnlyOnceGcCollect()
        {
            lock (SyncObject)
            {
                // Before SetOnlyOnceGcCollect has run, this does nothing.
                if (LibSystemResource.IsSetOnlyOnceGcCollect == false)
                {
                    return;
                }
            }

            // Collects only when enabled and not yet run, then marks it as run. Later calls skip
            // until IsRunOnlyOnceGcCollect is set back to false.
            if (LibSystemResource.IsEnableOnlyOnceGcCollect == true &&
                bIsRunOnlyOnceGcCollect == false)
            {
                ExecuteGCCollect();
                bIsRunOnlyOnceGcCollect = true;
            }
        }

        /// <summary>
        /// バックグラウンドSTA内でシステムリソースを解放を促す。
        /// </summary>
        public static void ReleaseUIElementOnBackgroundSTA()
        {
            try
            {
                // Runs one pass of this thread's dispatcher queue through DoEvents, so queued work
                // such as releasing UI elements gets to run.
                DoEvents();
            }
            catch
            {
                // このメソッド内で例外が起こることはない。
            }
        }

        /// <summary>
        /// ディスパッチャに終了を通知し、キュー格納されている処理を実行させる。
        /// </summary>
        public static void NotifyEndOfBackgroundSTA()
        {
            try
            {
                // Queues shutdown at SystemIdle, the lowest priority, so everything already queued
                // runs first.
                Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.SystemIdle);
                // Pumps and blocks this thread until that queued shutdown executes.
                Dispatcher.Run();
            }
            catch
            {
                // ディスパッチャが既に終了済の場合に例外が起こる可能性があるがアプリケーションは継続可能のためスルー
                // ※ステータス検知ループ中（dispacher.run()中）で発生する
            }
        }

        /// <summary>
        /// 現在のスレッドのウィンドウメッセージループを処理する
        /// </summary>
        /// <param name="count">処理するメッセージ数</param>
        /// <remarks>通常、メインスレッドでメッセージループが処理されている前提のため
        /// そのままコールすると例外が発生するので注意。
        /// 例外が発生することは保証外。</remarks>
        public static void PumpMessage(int count = 1)
        {
            try
            {
                // Runs DoEvents count times. A count of 0 or less does nothing, and the first
                // exception ends the loop silently.
                for (int i = 0; i < count; i++)
                {
                    DoEvents();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// スレッドのメッセージループをひとつ進める
        /// </summary>
        private static void DoEvents()
        {
            // This nested frame keeps pumping inside PushFrame until its Continue becomes false.
            DispatcherFrame frame = new DispatcherFrame();
            // The exit callback is queued at Background priority, so work queued at a higher
            // priority runs before the frame stops.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
            // Returns once ExitFrames has cleared Continue.
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// メッセージループを終了する（DoEventsで使用）
        /// </summary>
        /// <param name="f">終了するメッセージループのDispatherFrame</param>
        /// <returns>常にnull</returns>
        private static Object ExitFrames(Object f)
        {
            ((DispatcherFrame)f).Continue = false;
            // The dispatcher requires a return value from the callback; null is enough here.
            return null;
        }

        /// <summary>
        /// ガベージコレクションを行う
        /// デストラクタ実行用
        /// デストラクタ実行を待つためにWaitForPendingFinalizersを実行するため、
        /// 重いメソッドにつき、呼び出す際には注意が必要。
        /// </summary>
        private static void ExecuteGCCollect()
        {
            // The first pass finds unreachable objects and queues those that have finalizers.
            GC.Collect();
            // Blocks until the finalizer thread has run them.
            GC.WaitForPendingFinalizers();
            // The second pass reclaims objects released by those finalizers.
            GC.Collect();
        }
    }
}
