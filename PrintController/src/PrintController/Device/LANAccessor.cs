/*
 * Drives a network printer through an ILANDLLWrapper chosen from the printer name; the constructor
 * starts the wrapper, opens the port and pings the device to seed the signal and power flags. Open
 * starts two background threads. One pings every second to track power and recover the printer;
 * the other polls received bytes into a concurrent queue that Read drains one chunk at a time.
 * Write queues telegrams and sends them on pool tasks under a named mutex built from the port, and
 * Reset reopens the port, sends a cancel and a reset command, then waits for a three-byte reply.
 * The lock m_RestoreCSS keeps the reader, the power check and Reset off the port at the same
 * moment, and Dispose stops both threads and closes the port.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using PrintController.Common;
using PrintController.MyException;


namespace PrintController.Device
{
    /// <summary>
    /// LAN関連の汎用的なアクセスクラス
    /// スレッドセーフではないので、クラス使用側でロックのこと。
    /// </summary>
    internal class LANAccessor : IDeviceAccessor, IDisposable
    {
        private ILANDLLWrapper wrapper;
        /// <summary>
        /// IntPtr.Zero means no port is open; Close sets the handle back to zero, and
        /// IsPortHandleValid also rejects -1.
        /// </summary>
        private IntPtr handler;
        /// <summary>
        /// Upper limit in milliseconds for the reply wait in Reset.
        /// </summary>
        internal const int G_RESET_WAITTIME = 5000;
        public const int INVALID_HANDLE_VALUE = -1; //WinAPI.h : #define INVALID_HANDLE_VALUE ((HANDLE)(LONG_PTR)-1)

        #region プロパティ
        /// <summary>
        /// #3387用対応
        /// リセットコマンド3送信をOpen完了直後に行っているため、Closeではハードウェア的にキャンセル送信を
        /// 行わないようになっている。
        /// デバイスに対してコマンドでも投げないと、デバイスが不要なエラー情報を返してくる状況になっていた。
        /// その為、リセットコマンド３送信時にtrueになる変数で事前にキャンセル送信をしているか
        /// 管理することで、Close時にキャンセル送信を行うかどうかコントロールすることにした。
        /// </summary>
        private bool m_SendCancelSuccess = false;

        /// <summary>
        /// Fifteen-byte command written by Reset, which counts the write as failed unless all
        /// fifteen bytes are reported written.
        /// </summary>
        private static readonly Byte[] DataRESET3
            = new Byte[] { 0x00, 0x00, 0x00, 0x1B, 0x3D, 0x02, 0x52, 0x45, 0x53, 0x45, 0x54, 0x33, 0x1B, 0x3D, 0x03 };//[ESC]=[STX]RESET3[ESC]=[ETX]
        /// <summary>
        /// Four zeroed bytes, written by the power-check thread after a minute without writes while
        /// the signal is up.
        /// </summary>
        private static SharedObject.Telegram DataNULL = new SharedObject.Telegram(new byte[4]);

        /// <summary>
        /// 書き込み排他用Mutex名の接頭辞
        /// </summary>
        private static readonly string PRINTER_MUTEX = "FP32LLAN_201009101431307";

        #region 読み取りスレッド関連
        /// <summary>
        /// 読み取りスレッド
        /// </summary>
        private Thread ReadThread = null;
        /// <summary>
        /// 受信スレッドを終了する指示
        /// </summary>
        private volatile bool m_KillThreadLAN = false;
        #endregion 読み取りスレッド関連

        #region 電源チェックスレッド関連
        /// <summary>
        /// 電源チェックスレッド
        /// </summary>
        private Thread PowerCheckThread = null;
        /// <summary>
        /// 電源チェックスレッドを終了する指示
        /// </summary>
        private volatile bool m_KillPowerCheckThreadLAN = false;
        #endregion 電源チェックスレッド関連

        /// <summary>
        /// Set from ping results in the constructor and the power-check thread, and cleared by a
        /// failed write. Write throws while it is false, and Dispose chooses its shutdown path from
        /// it.
        /// </summary>
        private bool m_CTSSignal = false;
        /// <summary>
        /// The mutex is opened by name from the prefix plus the port, so accessors for the same
        /// port, even in other processes, share it and their writes do not interleave.
        /// </summary>
        private Mutex m_SxWritePortMx;

        public SharedObject.DeviceInterface DeviceIF { get; set; }

        /// <summary>
        /// プリンタの電源状態（True:オン, False:オフ）
        /// </summary>
        private bool IsPowerOn()
        {
            // Reads and writes go through m_IsPowerOnCS so the power-check thread, the read thread
            // and Reset all see one value.
            lock (m_IsPowerOnCS)
            {
                return m_PowerOn;
            }
        }
        private void SetPowerOn(bool value)
        {
            lock (m_IsPowerOnCS)
            {
                m_PowerOn = value;
            }
        }
        private bool m_PowerOn = false;
        /// <summary>
        /// Loops until m_KillPowerCheckThreadLAN is set. Each round pings the device while holding
        /// m_RestoreCSS, so it never overlaps a Reset or a receive.
        /// </summary>
        private void DoPowerCheckThread()
        {
            bool result = false;
            int ngCount = 0;
            sw.Start();
            while (m_KillPowerCheckThreadLAN == false)
            {
                lock (m_RestoreCSS)
                {
                    try
                    {
                        result = wrapper.SendICMP(DeviceIF.DevicePath.ToString());
                    }
                    catch
                    {
                        result = false;
                    }
                    // Two failed pings in a row still count as success; only the third turns
                    // result false. For example, fail, fail, fail gives ngCount 1, 2, 3 and
                    // results true, true, false, and one success resets the count to 0.
                    if (result == false)
                    {
                        ngCount++;
                        if (ngCount < 3)
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        ngCount = 0;
                        try
                        {
                            // Every completed Write also restarts sw, so this fires only after 60
                            // s with no write at all.
                            if (m_CTSSignal == true  
                             && sw.ElapsedMilliseconds > 60 * 1000)//１秒ごとに判定するが、長時間印字要求がないと、無駄に印字するため、この判定追加す
                            {
                                this.Write(DataNULL);//日本語化対策。30msec以上電断すると、デバイスが勝手に初期化され、文字コードも初期化(UTF-8へ)される。  
                                                     //NULLデータを送信し、文字コードが初期化して
                                sw.Restart();        //いないか1分に一度チェックするようにした。    
                            }
                        }
                        catch
                        {
                        }
                    }
                    // OnSuspend sets m_SuspendResume after a system resume, and the reset here is
                    // retried each second until it succeeds.
                    if (this.m_SuspendResume == true)
                    {
                        try
                        {
                            this.Reset(false);
                            this.m_SuspendResume = false;
                        }
                        catch (Exception)
                        {
                            this.m_SuspendResume = true;
                        } 
                    }
                    // When the device was marked off and the ping now succeeds, the port is reset
                    // instead of only flipping the flag. Reset sets the power flag itself on
                    // success; a failure leaves it off, so the next round tries again.
                    if ((this.IsPowerOn() == false) && (result == true))
                    {
                        try
                        {    //プリンタ電断前にエラー要因を除去できた場合に、キャンセル送信しないと電断前のデータも
                            this.Reset(false);//印刷してしまう、（プリンタが認識している異常を取り除いてあげる必要がある。
                            m_CTSSignal = result;               
                        }
                        catch (Exception)
                        {
                            m_CTSSignal = false;
                        }
                    }
                    else
                    {
                        // In every other case the ping result becomes both the power flag and the
                        // signal flag, so going offline takes the third failed ping.
                        SetPowerOn(result);
                        m_CTSSignal = result;
                    }
                }
                // The sleep is outside the lock, so the read thread and Reset can take the lock
                // between rounds.
                Thread.Sleep(1000);
            }
            Thread.Sleep(1);//スレッドチェンジ
        }

        /// <summary>
        /// Held by Reset, by each read-thread receive and by each power-check round.
        /// </summary>
        private object m_RestoreCSS = new object();

        /// <summary>
        /// プリンタ復帰処理中かどうかのCS
        /// </summary>
        private object m_IsPowerOnCS = new object();
        #endregion プロパティ


        /// <summary>
        /// Filled by the read thread and drained by Read; the concurrent queue needs no further
        /// lock.
        /// </summary>
        private ConcurrentQueue<SharedObject.Telegram> TelegramBuf = new ConcurrentQueue<SharedObject.Telegram>();
        /// <summary>
        /// Measures time since the last completed write or keep-alive write.
        /// </summary>
        private Stopwatch sw = new Stopwatch();

        //違うスレッド上で同じデバイスへのWriteを抑止するためのロック用オブジェクト
        private Object WriteCS = new Object();
        /// <summary>
        /// Guarded by WriteCS. Each Write adds one telegram and starts one task that removes at
        /// most one.
        /// </summary>
        Queue<SharedObject.Telegram> WriteQueue = new Queue<SharedObject.Telegram>();

        public LANAccessor(SharedObject.SoInformation soInformation)
        {
            // The power-event subscription is made before the port is opened and is removed again
            // in Dispose.
            Microsoft.Win32.SystemEvents.PowerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(OnSuspend);
            this.DeviceIF = soInformation.DeviceIF;
            // The mutex name is the fixed prefix plus DeviceIF.Port, so it differs per port.
            string m_SxReadPortMxName = PRINTER_MUTEX + soInformation.DeviceIF.Port;
            this.m_SxWritePortMx = new Mutex(false, m_SxReadPortMxName);

            
            // Only one listed name selects the other wrapper; every other name, listed or not,
            // uses the same wrapper.
            switch (soInformation.DeviceIF.PrinterName)
            {
                case "FP510":
                    wrapper = new App.SxJcpWrapper();
                    break;
                case "FP2000":
                case "FP2100":
                case "FP2200":
                case "FP2000L":
                    wrapper = new App.FtfpcpWrapper();
                    break;
                default:
                    wrapper = new App.FtfpcpWrapper();
                    break;
            }


            this.wrapper.Startup();

            // A new instance holds a zero handle, so the port is always opened here. The first
            // ping sets m_CTSSignal and m_PowerOn directly, without the lock.
            if (IsPortHandleValid() == false)
            {
                handler = wrapper.OpenPort(soInformation.DeviceIF.DevicePath.ToString());
                this.m_CTSSignal = this.wrapper.SendICMP(this.DeviceIF.DevicePath.ToString());
                this.m_PowerOn = this.m_CTSSignal;
            }
        }

        #region IDeciceAccessor メンバ

        /// <summary>
        /// ポートのハンドルを開放
        /// </summary>
        public void Dispose()
        {
            // A new delegate for the same method on this instance compares equal to the one added
            // in the constructor, so this removes that subscription.
            Microsoft.Win32.SystemEvents.PowerModeChanged -= new Microsoft.Win32.PowerModeChangedEventHandler(OnSuspend);
            // Both loops test their flags once per pass. The 10 ms sleep gives them a chance to
            // leave before the port is closed, and the Abort calls below end any thread still
            // running.
            m_KillPowerCheckThreadLAN = true;
            m_KillThreadLAN = true;

            Thread.Sleep(10);//子スレッドが終了する前にストリーム解放しない為の待
            if (IsPortHandleValid())
            {
                #region ハードウェアの返却待ち解消をする
                //自身のCTSの状態でスレッドで処理するのか見極める
                if (m_CTSSignal == false)
                {
                    // With the signal down, the cancel and the close run on two separate threads
                    // that are started and never joined. Dispose returns without waiting for them,
                    // and the two calls may overlap.
                    Thread tng_SendCancel = new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            wrapper.SendCancel(DeviceIF.DevicePath.ToString());
                            LogManager.logger.Info("Dispose内でSendCansel成功");
                        }
                        catch
                        {
                            LogManager.logger.Info("Dispose内SendCancelで失敗");
                        }

                    }));
                    Thread tng_CloseHndle = new Thread(new ThreadStart(() =>
                    {
                        try
                        {
                            wrapper.ClosePort(handler);
                            LogManager.logger.Info("Dispose内でClosePort成功");
                        }
                        catch
                        {
                            LogManager.logger.Info("Dispose内ClosePortで失敗");
                        }
                    }));

                    tng_SendCancel.Start();
                    tng_CloseHndle.Start();
                }
                else
                {
                    //送信キャンセル→Closeを同じスレッドで順に行う

                    try
                    {
                        // With the signal up, the cancel is sent before the port is closed on this
                        // thread. Each step logs its own failure, and neither stops the other.
                        wrapper.SendCancel(DeviceIF.DevicePath.ToString());
                        LogManager.logger.Info("Dispose内でSendCansel成功");
                    }
                    catch
                    {
                        LogManager.logger.Info("Dispose内SendCancelで失敗");
                    }
                    try
                    {
                        wrapper.ClosePort(handler);
                        LogManager.logger.Info("Dispose内でClosePort成功");
                    }
                    catch
                    {
                        LogManager.logger.Info("Dispose内ClosePortで失敗");
                    }
                }
                #endregion
            }
            // Write's task tests SafeWaitHandle.IsClosed before calling ReleaseMutex because of
            // this disposal.
            m_SxWritePortMx.Dispose();
            // When Open was never called the thread is null, and the resulting exception is
            // swallowed here like any other Abort failure.
            try { PowerCheckThread.Abort(); }
            catch { }
            this.PowerCheckThread = null;
            try { ReadThread.Abort(); }
            catch { }
            this.ReadThread = null;
        }

        private bool m_SuspendResume = false;
        private void OnSuspend(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            LogManager.logger.Info("電源状態変化を検知");
            // Only Resume is acted on; the power-check thread picks up the flag within about a
            // second.
            if (e.Mode == Microsoft.Win32.PowerModes.Resume)
            {
                this.m_SuspendResume = true;
            }
        }

        /// <summary>
        /// リードキューの先頭から取り出す
        /// </summary>
        /// <returns></returns>
        public SharedObject.Telegram Read()
        {
            SharedObject.Telegram ret;
            // Returns one received chunk per call in arrival order, or null when nothing is
            // queued.
            if ((this.TelegramBuf.Count > 0)
                &&
                (this.TelegramBuf.TryDequeue(out ret)))
            {
                return ret;    
            }
            return null;
        }

        /// <summary>
        /// ライトキューの末尾にデータを追加し、書き込みスレッドを開始する。
        /// </summary>
        /// <param name="requestTelegram"></param>
        public void Write(SharedObject.Telegram requestTelegram)
        {
            bool ret = false;
            // Throws at once when no valid port is held, before anything is queued.
            if (IsPortHandleValid() == false)
            {
                throw new Exception("Portが不正のため書き込みできませんでした。");
            }

            lock (this.WriteCS)
            {
                this.WriteQueue.Enqueue(requestTelegram);
            }
            // The task waits on the shared mutex, then takes the oldest queued telegram under
            // WriteCS and writes it. That telegram is not necessarily the one this call added.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {

                this.m_SxWritePortMx.WaitOne();
                try 
                {
                    lock (this.WriteCS)
                    {
                        if (this.WriteQueue.Count > 0)
                        {
                            SharedObject.Telegram writeTelgram = this.WriteQueue.Dequeue();
                    
                            int wReturnValue = 0;

                            wrapper.Write(handler, writeTelgram.TelegramArray, ref wReturnValue);
                            LogManager.logger.Info(string.Format("Write終了"));
                            // A successful write restarts the keep-alive stopwatch.
                            sw.Restart();
                        }
                        ret = true;
                    }
                }
                catch (Exception)
                {
                    // Any write error marks the signal down. Later Write calls then throw until a
                    // ping in the power-check thread sets it again.
                    m_CTSSignal = false;
                }
                finally
                {
                    // ReleaseMutex is skipped once Dispose has closed the mutex handle.
                    if (!this.m_SxWritePortMx.SafeWaitHandle.IsClosed)
                    {
                        this.m_SxWritePortMx.ReleaseMutex();
                    }
                }
            });
            
            // This check runs right after the task is started, so it catches failures of earlier
            // writes rather than this one.
            if (m_CTSSignal == false)
            {
                throw new Exception("書き込み中に電断検知");
            }
        }

        /// <summary>
        /// 電源チェックスレッドと読み取りスレッドを開始し、ポートが有効かを確認する。
        /// </summary>
        /// <param name="soInformation">サービスオブジェクト情報</param>
        public void Open(SharedObject.SoInformation soInformation)
        {
            // Each thread is created only once and started only when it is not alive, so repeated
            // Open calls reuse running threads. The handle check comes after the threads start, so
            // a failed Open leaves them running.
            try
            {
                if (this.PowerCheckThread == null)
                {
                    this.PowerCheckThread = new Thread(new ThreadStart(DoPowerCheckThread));
                }
                if (this.PowerCheckThread.IsAlive == false)
                {
                    this.PowerCheckThread.Start();
                }
                if (this.ReadThread == null)
                {
                    this.ReadThread = new Thread(new ThreadStart(this.DoReadThread));
                }
                if (this.ReadThread.IsAlive == false)
                {
                    this.ReadThread.Start();
                }

                if (IsPortHandleValid() == false)
                {
                    throw new Exception("Open失敗");
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// このインスタンスが保持する接続情報で、デバイスに対する切断を試みる。
        /// </summary>
        public void Close()
        {
            // Without a valid handle this only logs. Otherwise the handle is cleared to zero in
            // finally, so it is invalid afterwards even when ClosePort throws.
            if (IsPortHandleValid() == false)
            {
                LogManager.logger.Info("未オープン状態でClose実行");
                return;
            }
            try
            {
                wrapper.ClosePort(handler);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                 this.handler = IntPtr.Zero;
            }
        }

        /// <summary>
        /// CTSから受け取ったステータスを返却する
        /// </summary>
        public bool CheckCTSSignal()
        {
            return this.m_CTSSignal;
        }

        /// <summary>
        /// ハンドルが設定されているかを返却する
        /// </summary>
        public bool CheckDSRSignal()
        {
            // Reports only that some handle is set; unlike IsPortHandleValid, it does not reject
            // -1.
            if (this.handler == IntPtr.Zero) 
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool IsPortHandleValid()
        {
            // A handle is usable only when it is neither zero, which marks a closed port, nor -1,
            // the Windows invalid-handle value.
            return ((this.handler != IntPtr.Zero) && (this.handler != new IntPtr(INVALID_HANDLE_VALUE)));
        }

        /// <summary>
        /// プリンタの復旧処理
        /// </summary>
        public void Reset(bool IsDeviceEnabled)
        {
            // m_RestoreCSS is held for the whole recovery, so the read thread and power-check
            // rounds wait. The port is always closed and reopened first.
            lock(this.m_RestoreCSS)
            {
                LogManager.logger.Info("RestorePrinter関数開始");
            
                this.Close();
                this.handler = this.wrapper.OpenPort(this.DeviceIF.DevicePath.ToString());

                // Passing true marks the cancel as already sent, which skips the cancel step
                // below.
                if (IsDeviceEnabled == true)
                {
                    m_SendCancelSuccess = true;
                }
                #region キャンセル送信
                try
                {
                    // The cancel is sent only when m_SendCancelSuccess is false and the handle is
                    // valid. A wrapper error here becomes DeviceDisconnectException.
                    if (this.m_SendCancelSuccess == false)
                    {
                        if (this.IsPortHandleValid() == true)
                        {
                            this.wrapper.SendCancel(this.DeviceIF.DevicePath.ToString());
                            LogManager.logger.Info("Reset内でSendCansel成功");
                            m_SendCancelSuccess = true;//trueの時はClose時にWrite行わない 
                        }
                        else
                        {
                            LogManager.logger.Info("Reset内でSendCansel未実施：Open失敗しているため。");
                        }
                    }
                }
                catch
                {
                    throw new DeviceDisconnectException("Reset内SendCancelで電断発生");
                }
                #endregion キャンセル送信

                // If reopening by DevicePath gave no valid handle, a second attempt is made with
                // DeviceIF.Port.
                if (this.IsPortHandleValid() == false)
                {
                    LogManager.logger.Info("Reset内でOpen実行");
                    //ドライバでTO待ちになる10秒程度はかかる
                    try
                    {
                        this.handler = this.wrapper.OpenPort(this.DeviceIF.Port);
                        LogManager.logger.Info("Reset内でOpen成功");
                    }
                    catch
                    {
                        throw new DeviceDisconnectException("Reset内Openで電断発生");

                    }
                }
                LogManager.logger.Info("Reset内でSetUseICMP実行");
                try
                {
                    //デバイスドライバ側でPingを使用する設定にしておく
                    this.wrapper.SetUseICMP(true);
                }
                catch
                {
                    LogManager.logger.Error("SetUseICMP失敗。内部状態を電源断状態に変更");
                    throw new DeviceDisconnectException("Reset内SetUseICMPで電断発生");
                }
                LogManager.logger.Info("SetUseICMP成功");

                #region リセットコマンド3送信
                System.Threading.Thread.Sleep(500);
                int wReturnValue = 0;
                LogManager.logger.Info("Reset内でRESET3送信");

                // The handle is tested again right before the write. A failed write marks power
                // off, reads the wrapper's error code, closes the port and throws.
                if (this.IsPortHandleValid() == true)
                {    //CloseとWriteが非同期実行のため。
                    try
                    {
                        this.wrapper.Write(this.handler, DataRESET3, ref wReturnValue);
                    }
                    catch
                    {
                        this.SetPowerOn(false);

                        LogManager.logger.Error("WritePort失敗");
                        int i = this.wrapper.GetError(this.handler);
                        this.Close();
                        if (this.IsPortHandleValid() == false)
                        {
                            LogManager.logger.Error("エラーコード {0}", i);
                        }
                        throw new DeviceDisconnectException("Reset内WritePortで電断発生");
                    }
                }
                else
                {
                    this.SetPowerOn(false);

                    LogManager.logger.Error("ハンドルが無効なため、RESET3送信をスキップ");
                    throw new DeviceDisconnectException("Reset内でハンドルが無効");
                }

                // A short write counts as a disconnect: all 15 bytes of DataRESET3 must be
                // reported as written.
                if (wReturnValue != DataRESET3.Length)
                {
                    this.SetPowerOn(false);

                    LogManager.logger.Error("WritePortでデータをすべて送信できませんでした。内部状態を電源断状態に変更");
                    throw new DeviceDisconnectException("WritePortでデータをすべて送信できませんでした");
                }
                // Clearing the flag after a full write means the next Reset sends the cancel
                // again, unless its caller passes true.
                this.m_SendCancelSuccess = false;
                LogManager.logger.Info("Reset内でRESET3送信成功");


                #endregion リセットコマンド3送信

                #region リセットコマンド３応答待ち
                // Elapsed time is taken by wrapping subtraction, so a negative tick count still works.
                int wStartTime = Environment.TickCount;
                // Collects the accepted reply bytes; Position counts how many of the three
                // expected bytes have matched so far.
                MemoryStream receiveTelegrams = new MemoryStream();
                do
                {
                    int lreturnValue = 0;
                    byte[] rTempBuffer = { 0x00 };
                    bool isReadable = true;

                    if (this.IsPortHandleValid() == true)
                    {
                        try
                        {
                            this.wrapper.RecvOneByte(this.handler, ref rTempBuffer[0], ref lreturnValue);
                        }
                        catch
                        {
                            System.Threading.Thread.Sleep(10);
                        }
                    }
                    else
                    {
                        this.SetPowerOn(false);
                        isReadable = false;
                    }
                    // When no byte was read or the handle is invalid, the loop sleeps 10 ms. In a
                    // do-while, continue jumps to the time test, so the 5000 ms limit still
                    // applies.
                    if ((isReadable == false) || (lreturnValue < 1))
                    {
                        System.Threading.Thread.Sleep(10);
                        continue;
                    }
                    // Bytes are matched by position: 0x3B is kept only as the first byte, 0x33
                    // only as the second, and 0x00 completes the reply only as the third. Any byte
                    // out of place is dropped without losing progress, so 0x3B, 0x41, 0x33, 0x00
                    // succeeds, while 0x33, 0x3B, 0x00 stops at position 1 and keeps waiting.
                    switch (rTempBuffer[0])
                    {
                        case 0x33:
                            if (receiveTelegrams.Position == 1)
                            {
                                receiveTelegrams.Write(rTempBuffer, 0x00, 1);
                            }
                            else
                            {
                                LogManager.logger.Trace("リセットコマンド３送信後、受け捨てたデータ", rTempBuffer[0]);
                            }
                            break;
                        case 0x00:
                            if (receiveTelegrams.Position == 2)
                            {
                                LogManager.logger.Info("リセットコマンド３応答取得");
                                LogManager.Dump(LogManager.Level.INF, receiveTelegrams.ToArray());
                                LogManager.logger.Info("リセット成功");


                                // Success sets the power flag, which lets the read thread resume
                                // polling.
                                this.SetPowerOn(true);

                                return; //リセット成功条件達成　
                            }
                            else
                            {
                                LogManager.logger.Trace("リセットコマンド３送信後、受け捨てたデータ", rTempBuffer[0]);
                            }

                            break;
                        case 0x3B:
                            if (receiveTelegrams.Position == 0)
                            {
                                receiveTelegrams.Write(rTempBuffer, 0x00, 1);
                            }
                            else
                            {
                                LogManager.logger.Trace("リセットコマンド３送信後、受け捨てたデータ", rTempBuffer[0]);
                            }
                            break;
                        default:
                            //何かバイトデータを受け取った
                            break;
                    }
                } while ((Environment.TickCount - wStartTime) <= LANAccessor.G_RESET_WAITTIME); //応答がなくても、5秒経過したら終了
                #endregion リセットコマンド３応答待ち
                // Reaching this line means 5000 ms passed without the full reply, so power is
                // marked off and DeviceDisconnectException is thrown.
                LogManager.logger.Error("リセットコマンド３送信後、規程時間まってもリセットコマンド３応答を取得できませんでした。");
                this.SetPowerOn(false);
                throw new DeviceDisconnectException("リセットコマンドタイムアウト");
            }
        }
        #endregion

        #region 読み取りスレッド
        /// <summary>
        /// スレッドで行う読み込み関数
        /// </summary>
        private void DoReadThread()
        {
            // Polls only while the power flag is set, taking m_RestoreCSS for each receive so it
            // never runs during Reset or a ping round.
            while (m_KillThreadLAN == false)
            {
                if (IsPowerOn())
                {
                    lock(this.m_RestoreCSS)
                    {
                        if (this.IsPortHandleValid() == false) 
                        {
                            Thread.Sleep(1);
                            continue;
                        }
            
                        // Each pass uses a fresh 256-byte buffer. The wrapper fills the buffer and
                        // the length by reference, and the queued telegram is built with that
                        // length.
                        byte[] readTelegram = new byte[256];
                        int read_length = 0;
                        try
                        {
                            wrapper.Recv(this.handler, ref readTelegram, ref read_length);
                        }
                        catch
                        {
                            // A receive error counts as no data, so nothing is queued on this
                            // pass.
                            read_length = 0;
                        }
                        //不正なデータは無視は受信データ解析するDeviceインスタンスに丸投げ処理する前提のもと
                        if ((readTelegram == null) || (read_length < 1))
                        {
                            Thread.Sleep(1);
                            continue;
                        }
                        TelegramBuf.Enqueue(new SharedObject.Telegram(readTelegram, read_length));
                    }
                }
                // The 1 ms sleep on every pass keeps the loop from spinning, including while power
                // is off.
                Thread.Sleep(1);

            }
            Thread.Sleep(1);
        }
        #endregion 読み取りスレッド
    }
}
