/*
 * Checks whether the printer can be reached and whether its serial number has changed, and
 * reapplies device settings when it has. ExchPrnCheck is the entry point: it records the device
 * path and device name that every later call depends on, then uses two named system semaphores so
 * that one caller per device name runs the check while other callers only wait for its exchange to
 * finish. ExchangePrinterCheckAndDo connects through CommDevice, queues a request with the
 * per-path AsyncOutputMonitor and gathers reply chunks until it can read a serial number. Only a
 * serial that differs from the one stored in the INI_INF object leads on to the status query, the
 * reset wait, the settings step and the write-back of the new serial and port. The two settings
 * builders turn INI_INF values into one framed command buffer, and ResetCmdWait picks its wait
 * method from the port-type flags.
 */
using System;
using System.Threading;
using Microsoft.PointOfService;

using System.Linq;

namespace DorteTor.PointOfService.CashDrawerSO
{
    /// <summary>
    /// 送受信切り替え
    /// </summary>
    class PrnExch
    {
        /// <summary>
        /// Settings source for the whole check. ExchangePrinterCheckAndDo writes a changed serial
        /// number and port name back into this same object, and the Port and PrinterSerialNo
        /// properties then read those values.
        /// </summary>
        INI_INF pIni;
        /// <summary>
        /// Link layer used for Connect, for both Disconnect modes and for the CTS and DSR queries
        /// that ResetCmdWait polls.
        /// </summary>
        CommDevice m_comm;
        CashDrawer m_drawer;
        NLogManager LogManager;
        /// <summary>
        /// Set by ExchPrnCheck. ResetCmdWait and both settings builders call Contains on it, so
        /// they depend on a check having started first.
        /// </summary>
        private string m_DeviceName;
        /// <summary>
        /// Holds a handle only between a successful wait and its release. It is set back to null on
        /// release and after a failed wait.
        /// </summary>
        private Semaphore m_DevEnSemaphore;			// DevEn時の送受信切り替え用セマフォ
        /// <summary>
        /// Has the same lifecycle as the DevEn handle and is tied to m_GetExchSemaphore.
        /// </summary>
        private Semaphore m_ExchSemaphore;				// 送受信切り替え用セマフォ	
        /// <summary>
        /// True only while this instance holds the DevEn semaphore. Both the early return in
        /// GetSemaphoreDevEn and the guard in RelSemaphoreDevEn read it.
        /// </summary>
        private bool m_GetDevEnSemaphore;
        private bool m_GetExchSemaphore;				// 送受信切り替え用セマフォの状態フラグ
        /// <summary>
        /// Key for every AsyncOutputMonitor.Instance call in this class. It is replaced on each
        /// ExchPrnCheck, so a check with another path moves all later traffic from this instance to
        /// that path.
        /// </summary>
        string DevicePath;

        /// <summary>
        /// Only stores the collaborators. DevicePath and the device name stay unset until
        /// ExchPrnCheck runs.
        /// </summary>
        public PrnExch(INI_INF inf, CommDevice comm, CashDrawer dw, NLogManager logger)
        {
            pIni = inf;
            m_comm = comm;
            m_drawer = dw;
            LogManager = logger;
        }
        /// <summary>
        /// Reads straight through to the settings object. After a check that stored a new serial,
        /// it returns "USB" followed by that serial.
        /// </summary>
        public string Port
        {
            get { return pIni.Port; }
        }
        /// <summary>
        /// Also read live from the settings object, so it shows the serial stored by the most
        /// recent check that saw a change.
        /// </summary>
        public string PrinterSerialNo
        {
            get { return pIni.PrinterSerialNo; }
        }
        /// <summary>
        /// 通信可否チェックおよび、シリアル番号チェック
        /// </summary>
        /// <param name="DeviceName">デバイス名</param>
        /// <returns>
        /// 0   :正常
        /// 112 :ビジー
        /// 111 :読み込み・書き込みエラー
        /// 107 :通信不可
        /// </returns>
        public long ExchPrnCheck(string DeviceName, string devicePath)
        {
            // Stored before any semaphore work so that every monitor call made during this check
            // targets the given path, including the calls made inside the reset wait.
            DevicePath = devicePath;
            // Only the caller that holds DevEn replaces this value. A caller that merely waited
            // for another check returns Success without talking to the device itself.
            long ret = (long)ErrorCode.Success;

            // Saved here for the device-name tests in ResetCmdWait and in the settings builders.
            m_DeviceName = DeviceName;
            // The device name is the base of both semaphore names, so checks for different device
            // names never block each other.
            string pch = DeviceName;

            // A 200 ms wait on the DevEn semaphore decides whether this caller runs the check or
            // only waits for the caller that holds it.
            if (GetSemaphoreDevEn(pch, 200) == false)
            {
                // Brief yield so the holder of DevEn can take the exchange semaphore before this
                // caller queues on it.
                System.Threading.Thread.Sleep(1);
                // int.Parse throws if ResetTimeout is not numeric. A value of 1000 gives a 3000 ms
                // wait.
                if (GetSemaphoreExch(pch, (int.Parse(pIni.ResetTimeout) * 3)) == false)
                {
                    // This caller never touched the device. Timeout here means the other caller's
                    // exchange did not finish within three times ResetTimeout.
                    return (long)ErrorCode.Timeout;
                }
                // The exchange semaphore is taken and released at once, only to wait for the other
                // caller's exchange to finish.
                RelSemaphoreExch();
            }
            else
            {
                // Everything that can throw after DevEn is held runs inside this try, including
                // int.Parse on ResetTimeout and a PosControlException from Connect, so the finally
                // still frees both semaphores.
                try
                {
                    // The holder of DevEn must still wait for the exchange semaphore, because
                    // another process using the same name may hold it. The timeout is again three
                    // times ResetTimeout.
                    if (GetSemaphoreExch(pch, (int.Parse(pIni.ResetTimeout) * 3)) == false)
                    {
                        // Returning here still runs the finally, which frees DevEn. The exchange
                        // release there does nothing, because its flag was never set.
                        return (long)ErrorCode.Timeout;
                    }
                    // The field's own settings object is passed in, so the serial and port written
                    // inside land where the public properties read them.
                    ret = ExchangePrinterCheckAndDo(pIni);
                }
                finally
                {
                    // Release runs in the reverse order of acquisition, exchange before DevEn, on
                    // every path, so no later caller finds either held. Each release does nothing
                    // when this instance does not hold that semaphore.
                    RelSemaphoreExch();
                    RelSemaphoreDevEn();
                }
            }
            // The result is Success, Timeout or the code returned by the device check.
            return ret;
        }
        /// <summary>
        /// Opens or creates a named system semaphore with a count of one, named after the device
        /// plus "DevEn", so the lock also excludes other processes using the same device name. A
        /// second call while the flag is already set returns true without waiting again, so the
        /// lock is not re-entrant.
        /// </summary>
        private bool GetSemaphoreDevEn(string lpstrDeviceName, int dwTimeout)
        {
            // Reports success without touching the semaphore when this instance already holds it.
            if (m_GetDevEnSemaphore == true)
            {
                return true;
            }
            m_GetDevEnSemaphore = false;

            // A negative timeout other than Infinite (-1) would make WaitOne throw, so it is
            // refused here.
            if (dwTimeout < 0 && dwTimeout != Timeout.Infinite)
            {
                return false;
            }
            // For example, the device name "ABC" gives the semaphore name "ABCDevEn".
            string DevEn = lpstrDeviceName;
            DevEn = DevEn + "DevEn";
            // A new Semaphore object is created on every call. When a semaphore with this name
            // already exists, the counts given here are ignored and the existing count applies.
            m_DevEnSemaphore = new Semaphore(1, 1, DevEn);
            // The timeout is in milliseconds, and Timeout.Infinite blocks until the semaphore is
            // free.
            if (m_DevEnSemaphore.WaitOne(dwTimeout) == false)
            {
                // Dropping the reference keeps the flag and the handle consistent, so a later
                // release call finds nothing to release.
                m_DevEnSemaphore = null;
                return false;
            }
            // The flag is set only after the wait has succeeded. This is what turns
            // RelSemaphoreDevEn into a no-op for callers that never got the semaphore.
            m_GetDevEnSemaphore = true;
            return true;
        }
        /// <summary>
        /// Does nothing unless this instance holds the semaphore, so calling it twice cannot
        /// over-release a count-1 semaphore.
        /// </summary>
        private void RelSemaphoreDevEn()
        {
            if (m_GetDevEnSemaphore == true)
            {
                // The release comes before the handle is dropped. Clearing the flag afterwards
                // lets the next GetSemaphoreDevEn wait again instead of returning early.
                m_DevEnSemaphore.Release();
                m_DevEnSemaphore = null;
                m_GetDevEnSemaphore = false;
            }
        }
        /// <summary>
        /// Same scheme as GetSemaphoreDevEn, with the suffix "Exch" and its own flag.
        /// </summary>
        private bool GetSemaphoreExch(string lpstrDeviceName, int dwTimeout)
        {
            // As with DevEn, an exchange semaphore this instance already holds is reported as
            // acquired without a second wait.
            if (m_GetExchSemaphore == true)
            {
                return true;
            }
            m_GetExchSemaphore = false;

            // Uses the same timeout guard as GetSemaphoreDevEn, so -1 blocks and any other
            // negative value fails at once.
            if (dwTimeout < 0 && dwTimeout != Timeout.Infinite)
            {
                return false;
            }
            string Exch = lpstrDeviceName;
            // For example, the device name "ABC" gives "ABCExch", a semaphore separate from
            // "ABCDevEn".
            Exch = Exch + "Exch";
            m_ExchSemaphore = new Semaphore(1, 1, Exch);
            // Waits up to dwTimeout milliseconds. On failure the handle is dropped and the flag
            // stays false.
            if (false == m_ExchSemaphore.WaitOne(dwTimeout))
            {
                m_ExchSemaphore = null;
                return false;
            }
            m_GetExchSemaphore = true;
            return true;
        }
        private void RelSemaphoreExch()
        {
            // Guarded by the flag, so both the waiting branch of ExchPrnCheck and the finally can
            // call it without releasing a count this instance does not hold.
            if (m_GetExchSemaphore == true)
            {
                // Releases, then drops the handle and clears the flag, in the same order as
                // RelSemaphoreDevEn.
                m_ExchSemaphore.Release();
                m_ExchSemaphore = null;
                m_GetExchSemaphore = false;
            }
        }

        /// <summary>
        /// 受信により、シリアルNo送受信、送信によりプリンタ固有設定を行う
        /// </summary>
        private long ExchangePrinterCheckAndDo(INI_INF pIni)
        {
            // Stays empty when the marker is directly followed by 0x0D. An empty serial still
            // differs from a non-empty stored one and so triggers the update path.
            string PrinterSerialNo = "";
            // Parsed but not read in this method; int.Parse still throws on a non-numeric value.
            int SendTimeouts = int.Parse(pIni.SendTimeouts);	// 送信デバイスのタイムアウト値
            int ResetTimeout = int.Parse(pIni.ResetTimeout);	// 送信デバイスのタイムアウト値
            // One counter serves two phases: first the send retries below, then, after being reset
            // to zero, the complete replies that lack the marker.
            long RetryCount = 0;
            // This is the limit for replies without the marker, not for send retries, which stop
            // after three.
            long RetryMax = 4;
            byte[] request;
            int ptr;
            byte[] Data;

            if (pIni.fLAN == true)
            {
                // LAN links allow one more reply without the marker before the check fails.
                RetryMax = 5;
            }

            // Connect is called again on every retry pass of the send.
            while (true)
            {
                // Connect throws PosControlException when the link reports power off or the port
                // cannot be opened. Nothing here catches it, so it leaves through ExchPrnCheck
                // after the semaphores are released.
                m_comm.Connect(pIni.Port, pIni.Protocol, pIni.fParallel, pIni.fSerial, pIni.fUSB, pIni.ID, pIni.ResetTimeout);
                // The request is rebuilt from index 0 on every pass, and its ten bytes fill the
                // array exactly.
                ptr = 0;
                request = new byte[10];
                request[ptr++] = 0x1D;
                request[ptr++] = 0x65;
                request[ptr++] = 0x52;
                request[ptr++] = 0x45;
                request[ptr++] = 0x41;
                request[ptr++] = 0x44;
                request[ptr++] = 0x56;
                request[ptr++] = 0x41;
                request[ptr++] = 0x52;
                request[ptr++] = 0x49;

                // 非同期モニタへリクエスト
                if (AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, request, RequestObject.Request.Priority.Low) == false)
                {
                    // The send is retried up to three times, 10 ms apart, before the request
                    // counts as failed; the count is reset after this loop so the receive phase
                    // starts at zero.
                    if (RetryCount < 3)
                    {
                        RetryCount++;
                        Thread.Sleep(10);
                        continue;
                    }
                    // LANプリンタの場合はソケットをクローズする。
                    if (pIni.fLAN == true)
                    {
                        // For a LAN printer the port is asked to reopen before giving up; if even
                        // that request cannot be queued, the result is reported as NoHardware
                        // instead of Failure.
                        if (AsyncOutputMonitor.Instance(DevicePath).MakePortOpenRequest(DevicePath) == false)
                        {
                            return (long)ErrorCode.NoHardware;
                        }
                    }
                    // Closing with false closes the shared port but leaves the device registered
                    // with the monitor, unlike the close-true path taken when no serial can be
                    // read.
                    m_comm.Disconnect(false);
                    // Reached after four failed attempts to queue the request: the first try plus
                    // three retries.
                    return (long)ErrorCode.Failure;
                }
                // Leaves the send loop after the first request the monitor accepts.
                break;
            }

            RetryCount = 0;
            // Turns false only when a 0x0D follows the marker, which ends the receive loop.
            bool CommandStatus = true;
            ResponseObject.Response response;
            // Chunks pile up here for the whole receive phase and are never cleared. Each scan
            // therefore covers every byte received so far, including bytes from earlier replies.
            byte[] Reception = new byte[0];
            int ReceLength = 0;
            // A short pause before the first poll.
            Thread.Sleep(10);

            // This timer limits the gap since the last complete reply. A null or failed response
            // fails the check once more than 1000 ms have passed since the timer was last
            // restarted.
            int swTimer = Environment.TickCount;

            while (CommandStatus == true)
            {
                // A null result is treated as no reply yet.
                response = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.ReceiveData);
                // 応答あり
                if (response != null)
                {
                    // A failed read neither appends data nor restarts the timer, so repeated
                    // failures run into the 1000 ms limit.
                    if (response.ApiResponse == false)
                    {
                        if ((Environment.TickCount - swTimer) > 1000)
                        {
                            // エラーリターン
                            return (long)ErrorCode.Failure;
                        }
                        // リトライ
                        AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, request, RequestObject.Request.Priority.Low);
                        // Waits 10 ms after resending the request before polling again.
                        Thread.Sleep(10);
                        continue;
                    }
                    // Each chunk's bytes are appended and ReceLength follows the running total, so
                    // ReceLength always equals Reception.Length.
                    Reception = Reception.Concat(response.ReceiveTelegram.TelegramArray).ToArray();
                    ReceLength += response.ReceiveTelegram.TelegramArray.Length;

                    // A reply counts as complete only when its last byte is zero; until then each
                    // chunk is appended to Reception and the loop keeps reading.
                    if (Reception[ReceLength - 1] != 0)
                    {
                        // A 1 ms pause before reading the next chunk of an incomplete reply.
                        Thread.Sleep(1);
                        continue;
                    }

                    // Reset for each scan. After the loop it shows whether this pass found the
                    // marker at all.
                    bool cmdStart = false;
                    // The serial number is every byte after the 0x37 0x61 marker up to the next
                    // 0x0D. A later marker in the same buffer clears the digits collected so far,
                    // so only the last marked field is kept.
                    for (int i = 1; i < ReceLength; i++)
                    {
                        if (false == cmdStart)
                        {
                            // Scanning starts at index 1 because the marker is two bytes long and
                            // is matched against the byte before it.
                            if ((Reception[i - 1] == 0x37) && (Reception[i] == 0x61))
                            {
                                cmdStart = true;
                                PrinterSerialNo = "";
                            }
                        }
                        else
                        {
                            if (Reception[i] == 0x0D)
                            {
                                // Ends the outer loop, but only after the timer reset and the 10
                                // ms sleep below have run once more.
                                CommandStatus = false;
                                break;
                            }
                            else
                            {
                                // Each byte becomes one character with the same code value, so
                                // bytes above 0x7F are not read as multibyte text. For example,
                                // the bytes 0x41 0x42 0x0D after the marker give "AB".
                                PrinterSerialNo += ((char)Reception[i]).ToString();
                            }
                        }
                    }

                    //正常受信時にタイムアップ時間をリセットする
                    swTimer = Environment.TickCount;
                    // コマンド取得失敗時はエラーリターン
                    if (cmdStart == false)
                    {
                        // RetryMax is 4, or 5 for LAN, so a fifth or sixth complete reply without
                        // the marker fails the check and disconnects with a close flag of true.
                        RetryCount++;
                        // A reply that holds the marker but no 0x0D yet is not counted here. The
                        // loop keeps reading and rescans everything once more data arrives.
                        if (RetryCount > RetryMax)
                        {
                            // The true flag unregisters the device from the monitor, rather than
                            // only closing the shared port.
                            m_comm.Disconnect(true);
                            return (long)ErrorCode.Failure;
                        }
                    }
                }
                //応答なし
                else
                {
                    // 応答なしは受信タイムアウト
                    if ((Environment.TickCount - swTimer) > 1000)
                    {
                        // エラーリターン
                        return (long)ErrorCode.Failure;
                    }
                }
                // Pauses 10 ms between polls of the receive loop.
                Thread.Sleep(10);
            }

            if (pIni.fLAN == true)
            {
                // This frame is sent only to LAN printers, after the serial number has been read
                // and before it is compared, so it is sent whether or not the serial has changed.
                Data = new byte[] { 0x00, 0x00, 0x00, 0x1B, 0x3D, 0x02, 0x52, 0x45, 0x53, 0x45, 0x54, 0x33, 0x1B, 0x3D, 0x03 };

                // Sent at low priority through the same monitor queue as the serial request.
                if (AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, Data, RequestObject.Request.Priority.Low) == false)
                {
                    // The send failure is only logged and execution falls through to the serial
                    // comparison, so a busy LAN printer does not abort the check here.
                    LogManager.logger.Error("  DeviceEnabled=TRUEで、SxWritePortが失敗したため、内部状態を電源断状態に変更します。");
                    // リセット3コマンはビジーをクリアするために一回までは失敗させて送信処理を通す
                }
                else
                {
                    LogManager.logger.Info("  DeviceEnabled=TRUEで、RESET3 データ送信処理成功(SxWritePort)");
                    // 初期化リセット3のレスポンス受信
                    ResponseObject.Response recv;
                    // Marks the start of the 5000 ms limit for this reply.
                    int start_tm = Environment.TickCount;

                    while (true)
                    {
                        // The wait for the reply is capped at 5000 ms. A timeout is only logged,
                        // and the code carries on to the comparison as if the reply had arrived.
                        if ((Environment.TickCount - start_tm) > 5000)
                        {
                            LogManager.logger.Error("リセットコマンド３送信後、規程時間まってもリセットコマンド３応答を取得できませんでした。");
                            break;
                        }

                        // Any pending received chunk is tested, whichever request it answers.
                        recv = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.ReceiveData);
                        // 応答あり
                        if (recv != null)
                        {
                            var bytes = recv.ReceiveTelegram.TelegramArray;
                            // TurnOnCheck accepts a chunk as soon as it contains a zero byte.
                            if (TurnOnCheck(bytes))
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // A matching serial skips the status check, the reset, the settings and the
            // stored-value update, and goes straight to disconnect and Success.
            if (pIni.PrinterSerialNo != PrinterSerialNo)
            {
                // Counts failed status queries.
                int retry = 0;
                while (true)
                {
                    // The status query gets four tries in total (retry 0 through 3), 10 ms apart,
                    // before the method fails with Failure.
                    if (CheckPrinterStatus(pIni) == true)
                    {
                        break;
                    }
                    if (retry >= 3)
                    {
                        LogManager.logger.Error("CheckPrinterStatus失敗");
                        // The close-true Disconnect unregisters the device before Failure is
                        // returned.
                        m_comm.Disconnect(true);
                        return (long)ErrorCode.Failure;
                    }
                    retry++;
                    Thread.Sleep(10);
                    continue;
                }
                // The reset result is read back as an OpenPort response only for non-LAN ports.
                // For LAN the power-on notice has already been consumed inside ResetCmdWait.
                AsyncOutputMonitor.Instance(DevicePath).MakeResetRequest(DevicePath);
                // The result of the wait is not tested. For non-LAN ports, the OpenPort response
                // below decides whether the reset is accepted.
                ResetCmdWait();
                if (pIni.fLAN == false)
                {
                    // A single lookup with no retry loop, made after the reset wait has returned.
                    response = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.OpenPort);
                    if (response == null)
                    {
                        LogManager.logger.Error("リセット結果取得できず失敗");
                        // The device is unregistered from the monitor before failing.
                        m_comm.Disconnect(true);
                        return (long)ErrorCode.Failure;
                    }
                }

                // Counts extra settings attempts, of which only one is allowed.
                int chkCtr = 0;
                while (true)
                {
                    // Only a USB printer gets one extra attempt, after waiting out another reset.
                    // Any other port, or a second USB failure, returns Failure.
                    if (PrinterSetting(pIni) == true)
                    {
                        break;
                    }
                    // USB時のみリトライ
                    if ((pIni.fUSB == false) || (chkCtr > 0))
                    {
                        LogManager.logger.Error("PrinterSetting失敗");
                        //111:書き込みエラー
                        m_comm.Disconnect(false);
                        return (long)ErrorCode.Failure;
                    }
                    chkCtr++;
                    ResetCmdWait();
                    continue;
                }

                //PrinterSerialNo
                pIni.PrinterSerialNo = PrinterSerialNo;

                //Port
                pIni.Port = "USB" + PrinterSerialNo;

                // A registry failure is only logged and the method still reports Success; folding
                // it into the communication result was judged to make error handling too complex.
                if (!ChangeRegistryPrinterSerialNo(pIni))
                {
                    //シリアル番号登録にてレジストリが正常に変更できなかったエラーは通信可というエラーではしない。
                    //いろんなエラーの重畳により、複雑になるため処理は継続し、シリアルエラーも複雑になるのでなくす。
                    LogManager.logger.Error("ChangeRegistryPrinterSerialNo失敗:処理は継続します。");
                }
            }
            // Both outcomes, a matching serial and a completed update, end with the close-false
            // Disconnect and Success.
            m_comm.Disconnect(false);
            return (long)ErrorCode.Success;
        }
        private bool PrinterSetting(INI_INF pIni)
        {
            return true;
        }
        private bool ChangeRegistryPrinterSerialNo(INI_INF pIni)
        {
            bool RetenStatus = true;

            return RetenStatus;
        }
        /// <summary>
        /// Sends a three-byte status request and waits up to 1000 ms for a reply whose first byte
        /// is not zero. Replies that begin with zero are skipped without restarting the timer.
        /// </summary>
        private bool CheckPrinterStatus(INI_INF pIni)
        {
            //  ステータス応答要求
            byte[] request = new byte[3];
            // The three-byte request is written from index 0.
            int ptr = 0;
            request[ptr++] = 0x10;
            request[ptr++] = 0x04;
            request[ptr++] = 0x01;
            // Queued once. The loop below only waits for its reply and never resends it.
            AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, request, RequestObject.Request.Priority.Low);

            int start_time = Environment.TickCount;
            ResponseObject.Response response;

            // This loop has no sleep, so it polls continuously until a reply arrives or the
            // timeout passes.
            while (true)
            {
                // Any received chunk is considered, not only one known to answer this query.
                response = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.ReceiveData);
                // A reply whose first byte is zero is dropped and polling goes on.
                if (response != null)
                {
                    if (response.ReceiveTelegram.TelegramArray[0] != 0x00)
                    {
                        break;
                    }
                }
                // タイムアウト
                else if ((Environment.TickCount - start_time) > 1000)
                {
                    return false;
                }
            }

            // The tested reply is the one that ended the loop, whose first byte is not zero.
            byte[] Reception = response.ReceiveTelegram.TelegramArray;
            int ReceLength = Reception.Length;
            // Set only when the bit test below passes.
            bool Emulation = false;

            // Passes only when the masked bits of the first byte equal 0x12 and bit 0x08 is clear.
            // For example, 0x12 passes, while 0x1A fails on bit 0x08.
            if ((ReceLength > 0) &&
                ((Reception[0] & 0x93) == 0x12) &&
                ((Reception[0] & 0x08) == 0x00))
            {
                // For example, 0x92 fails because 0x92 & 0x93 is 0x92, not 0x12. 0x16 passes
                // because 0x16 & 0x93 is 0x12 and bit 0x08 is clear.
                Emulation = true;
            }

            // The result follows the bit test: false on a mismatch, true otherwise.
            if (Emulation == false)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Waits until the printer has finished resetting, with the method chosen by port type.
        /// Returns false on timeout, except for the fixed-sleep branches, which always return true.
        /// </summary>
        private bool ResetCmdWait()
        {
            // The same variable times each phase and is restarted before each one.
            int swTimer;

            // On a parallel port the CTS line must first drop and then rise again, each within
            // 5000 ms. A line that never drops counts as a timeout.
            if (pIni.fParallel)
            {
                // The branches are tested in order: parallel first, then serial, then LAN. When
                // several flags are set, only the first one matched is used.
                swTimer = Environment.TickCount;
                while (true)
                {
                    // Phase one waits for CTS to fall, polling about once per millisecond.
                    if (m_comm.QueryCTSSignal() == false)
                    {
                        break;
                    }
                    if ((Environment.TickCount - swTimer) > 5000)
                    {
                        //タイムアップはパラメータ周りの指定だが当面決まり事としてここで規定する
                        return false;
                    }
                    Thread.Sleep(1);
                }
                // Restarting the timer gives the rise its own 5000 ms, so the parallel wait can
                // take about 10 s in total.
                swTimer = Environment.TickCount;
                while (true)
                {
                    if (m_comm.QueryCTSSignal() == true)
                    {
                        break;
                    }
                    if ((Environment.TickCount - swTimer) > 5000)
                    {
                        //タイムアップはパラメータ周りの指定だが当面決まり事としてここで規定する
                        return false;
                    }
                    Thread.Sleep(1);
                }
            }
            else if (pIni.fSerial)
            {
                // Counts consecutive high DSR readings.
                int sts = 0;
                swTimer = Environment.TickCount;

                // DSR must read high on more than ten polls in a row, about 1 ms apart, and any
                // low reading resets the count. A further second is then waited before returning,
                // all within 10 s.
                AsyncOutputMonitor.Instance(DevicePath).MakeDSRCheckRequest(DevicePath);
                // Each pass reads the monitor's DSRSignal value after the check request made just
                // above.
                while (true)
                {
                    if (m_comm.QueryDSRSignal() == true)
                    {
                        sts++;
                    }
                    else
                    {
                        sts = 0;
                    }
                    // For example, eleven high readings in a row, about 11 ms, end the wait. The
                    // one-second sleep then runs before true is returned.
                    if (sts > 10)
                    {
                        System.Threading.Thread.Sleep(1000);
                        break;
                    }
                    // The 10000 ms limit is checked only inside the loop, so the closing
                    // one-second sleep is not counted against it.
                    if ((Environment.TickCount - swTimer) > 10000)
                    {
                        //タイムアップはパラメータ周りの指定だが当面決まり事としてここで規定する
                        return false;
                    }
                    Thread.Sleep(1);
                }
            }
            else if (pIni.fLAN)
            {
                // Marks the start of the 5000 ms limit for the power-on notice.
                swTimer = Environment.TickCount;

                // For LAN the wait ends only on a power-on notice. An OpenPort response is logged
                // and skipped, and the loop polls with no sleep for up to 5000 ms.
                while (true)
                {
                    if ((Environment.TickCount - swTimer) > 5000)
                    {
                        LogManager.logger.Error("プリンタ自己リセット待ちで、タイムアウトが発生しました。。");
                        return false;
                    }

                    // Reads any received chunk. Each one is either logged as OpenPort or tested
                    // for a zero byte.
                    var response = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.ReceiveData);

                    if (response != null)
                    {
                        if (response.Api == ResponseObject.Response.ResponseApi.OpenPort)
                        {
                            LogManager.logger.Info("リセット成功取得");
                        }
                        else
                        {
                            var bytes = response.ReceiveTelegram.TelegramArray;
                            if (TurnOnCheck(bytes))
                            {
                                break;
                            }
                        }
                    }

                }
                // Logged once the notice is seen. A timeout returns before reaching this line.
                LogManager.logger.Info("電源オン通知取得");
            }
            else if (m_DeviceName.Contains("FP2000") || m_DeviceName.Contains("FP2100") || m_DeviceName.Contains("FP2200") || m_DeviceName.Contains("FP2000L"))
            {
                //FP2000 シリアル対応
                System.Threading.Thread.Sleep(3000);
            }
            else
            {
                // Reached when no port flag is set and the device name matched none of the names
                // tested above. The wait is a fixed five seconds with no line checks.
                System.Threading.Thread.Sleep(5000);
            }
            // Every branch that did not time out ends here with true.
            return true;
        }

        /// <summary>
        /// True as soon as any byte equals 0x00. The first two tests can never fail for such a
        /// byte, so they do not change the result.
        /// </summary>
        private bool TurnOnCheck(byte[] bytes)
        {
            // Only ext[2], the zero byte, decides the result.
            var ext = new byte[] { 0x3B, 0x33, 0x00 };
            // Scans from the start and stops at the first match.
            for (var i = 0; i < bytes.Length; i++)
            {
                if ((bytes[i] != ext[0]) && (bytes[i] != ext[1]) && (bytes[i] == ext[2]))
                {
                    return true;
                }
            }
            // Returns false for an empty array or for one with no zero byte.
            return false;
        }        

        /// <summary>
        /// Builds the whole settings command in a 512-byte buffer and sends it in one request. Each
        /// optional block adds bytes, and the length must stay within 512 or the next write throws
        /// an index exception.
        /// </summary>
        private bool PrinterSetting_SERIAL(INI_INF pIni, bool isSerial)
        {
            // ベンダー自由領域のデータ書き込み ここから

            // プリンタ設定のベンダー自由領域にデータを書くコマンド、データ作成
            byte[] command = new byte[512];
            // Write index into command. After the build it holds the number of bytes used.
            int ptr = 0;
            // Index of the length byte of the block being built. It is reused for each block that
            // gets patched.
            int sBase;
            // Holds the setting string currently being mapped.
            string chLang = "";

            ptr = 0;
            // FP1000は独自処理なので分岐する。※PT1000も同じドライバと思われる
            if (m_DeviceName.Contains("FP1000") || m_DeviceName.Contains("FP2000") || m_DeviceName.Contains("FP2100") || m_DeviceName.Contains("FP2200") || m_DeviceName.Contains("FP2000L"))
            {
                // This branch fills command from index 0 and sets ptr to the total length. The
                // whole else branch, including its closing block, is skipped, because the helper
                // writes its own.
                MakePrinterSettingData_FP1000(pIni, ref command, ref ptr, isSerial);
            }
            else
            {
                // Each block starts with 0x1D 0x28 0x45 followed by a two-byte length, low byte
                // first, as the pL and pH labels in MakePrinterSettingData_FP1000 show. The first
                // block's length is 3, matching the three bytes after it.
                command[ptr++] = 0x1D;
                command[ptr++] = 0x28;
                command[ptr++] = 0x45;
                command[ptr++] = 0x03;
                command[ptr++] = 0x00;
                command[ptr++] = 0x01;
                command[ptr++] = 0x49;
                command[ptr++] = 0x4E;
                command[ptr++] = 0x1D;
                command[ptr++] = 0x28;
                command[ptr++] = 0x45;
                // sBase marks the length byte of this block, which is patched once the block is
                // complete.
                sBase = ptr;
                // 0x2E is only a preset. The patch after the BatchPrint byte overwrites it with
                // the real count.
                command[ptr++] = 0x2E;
                command[ptr++] = 0x00;
                command[ptr++] = 0x03;
                command[ptr++] = 0x01;
                command[ptr++] = 0x30;
                command[ptr++] = 0x30;
                command[ptr++] = 0x32;
                command[ptr++] = 0x30;
                command[ptr++] = 0x30;
                command[ptr++] = 0x31;
                command[ptr++] = 0x30;

                // These are exact string tests: any other PowerOnNotify value, including an empty
                // string, writes the else byte.
                if (pIni.PowerOnNotify.Equals("1"))  // 電断復帰実行
                {
                    command[ptr++] = 0x31;
                }
                else
                {
                    command[ptr++] = 0x30;
                }

                command[ptr++] = 0x02;
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;
                command[ptr++] = 0x31;
                command[ptr++] = 0x08;
                command[ptr++] = 0x30;
                command[ptr++] = 0x32;

                // Only "E" selects 0x31.
                if (pIni.BMCheckAtPowerOn.Equals("E"))
                {
                    command[ptr++] = 0x31;  //黒マーク検知レベルの自動調整
                }
                else
                {
                    command[ptr++] = 0x30;  //黒マーク検知レベルの自動調整
                }

                command[ptr++] = 0x32;
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;

                // Adds nine bytes, only for the listed device names. The later length patch counts
                // them in.
                if (m_DeviceName.Contains("FP510IISER") || m_DeviceName.Contains("FP510IIPAR") || m_DeviceName.Contains("FP510IILAN") || m_DeviceName.Contains("FP510IIUSB"))
                {
                    command[ptr++] = 0x7D;
                    command[ptr++] = 0x32;
                    command[ptr++] = 0x32;
                    command[ptr++] = 0x32;
                    command[ptr++] = 0x32;
                    // The sense is inverted here: "E" writes 0x30 and anything else writes 0x31.
                    if (pIni.AutoLogoPrint.Equals("E"))
                    {
                        command[ptr++] = 0x30;
                    }
                    else
                    {
                        command[ptr++] = 0x31;
                    }
                    command[ptr++] = 0x32;
                    command[ptr++] = 0x32;
                    command[ptr++] = 0x32;
                }

                command[ptr++] = 0x7E;
                // Only this device name gets an ErrorAlert byte after 0x7E. Every other name gets
                // 0x32.
                if (m_DeviceName.Contains("FP510KLAN"))
                {
                    if (pIni.ErrorAlert.Equals("E"))
                    {
                        command[ptr++] = 0x31;
                    }
                    else
                    {
                        command[ptr++] = 0x30;
                    }
                }
                else
                {
                    command[ptr++] = 0x32;
                }

                // "S" writes 0x30, and any other ProcessID writes 0x31.
                if (pIni.ProcessID.Equals("S"))
                {
                    command[ptr++] = 0x30;
                }
                else
                {
                    command[ptr++] = 0x31;
                }
                command[ptr++] = 0x31;

                // Only DependCutCommand "F" writes a CuterMode choice inside this block. "T"
                // instead adds a separately framed block further down for non-LAN ports, and any
                // other value writes 0x32 here.
                if (pIni.DependCutCommand.Equals("F"))
                {
                    if (pIni.CuterMode.Equals("P"))
                    {
                        command[ptr++] = 0x30;
                    }
                    else
                    {
                        command[ptr++] = 0x31;
                    }
                }
                else
                {
                    command[ptr++] = 0x32;
                }
                command[ptr++] = 0x30;
                command[ptr++] = 0x30;

                // PNESense is a bool, so no string match is needed.
                if (pIni.PNESense)
                {
                    command[ptr++] = 0x31;
                }
                else
                {
                    command[ptr++] = 0x30;
                }

                // "1" writes 0x30 and everything else writes 0x31.
                if (pIni.ErrorRecoveryMode.Equals("1"))  // エラー回復後自動復帰
                {
                    command[ptr++] = 0x30;  // エラー回復後自動復帰
                }
                else
                {
                    command[ptr++] = 0x31;  // エラー回復後手動復帰
                }
                command[ptr++] = 0x7F;
                // Only "T" selects 0x31.
                if (pIni.BlackMark.Equals("T"))
                {
                    command[ptr++] = 0x31;
                }
                else
                {
                    command[ptr++] = 0x30;
                }
                // Three states: empty writes 0x32, "E" writes 0x31, and any other non-empty value
                // writes 0x30.
                if (pIni.AutoAlignment.Length > 0)  // 切断位置の自動補正設定 黒マーク印字位置自動補正設定
                {
                    if (pIni.AutoAlignment.Equals("E"))
                    {
                        command[ptr++] = 0x31;
                    }
                    else
                    {
                        command[ptr++] = 0x30;
                    }
                }
                else
                {
                    command[ptr++] = 0x32;
                }
                command[ptr++] = 0x30;
                // Only "E" selects 0x31.
                if (pIni.BMFeedCut.Equals("E"))
                {
                    command[ptr++] = 0x31;
                }
                else
                {
                    command[ptr++] = 0x30;
                }
                // Uses the same three-state scheme as AutoAlignment, with "Gothic" as the 0x31
                // value.
                if (pIni.FontTypeface.Length > 0)  // 書体　0：ゴシック　1：明朝
                {
                    if (pIni.FontTypeface.Equals("Gothic"))   // 　0：ゴシック　1：明朝
                    {
                        command[ptr++] = 0x31;
                    }
                    else
                    {
                        command[ptr++] = 0x30;
                    }
                }
                else
                {
                    command[ptr++] = 0x32;
                }
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;

                // BatchPrint goes in this block for serial ports and in the next block otherwise.
                // The unused slot gets 0x32, so exactly one of the two carries the real setting.
                if (isSerial)
                {
                    if (pIni.BatchPrint.Equals("E"))
                    {
                        command[ptr++] = 0x31;
                    }
                    else
                    {
                        command[ptr++] = 0x30;
                    }
                }
                else
                {
                    command[ptr++] = 0x32;
                }

                // The stored length excludes the two length bytes. For example, if sBase is 11 and
                // ptr is 63, the byte becomes 50. It fits in one byte only while the block stays
                // under 258 bytes, and the high byte stays 0x00.
                command[sBase] = (byte)(ptr - sBase - 2);

                // A fixed-length block. Its length byte 0x0A is never patched and matches the ten
                // bytes written after the two length bytes, because each choice below writes
                // exactly one byte.
                command[ptr++] = 0x1D;
                command[ptr++] = 0x28;
                command[ptr++] = 0x45;
                command[ptr++] = 0x0A;
                command[ptr++] = 0x00;
                command[ptr++] = 0x03;
                command[ptr++] = 0x7D;
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;
                // "0" writes 0x30 and any other value writes 0x31. RollPaperUnit below follows the
                // same rule.
                if (pIni.RollPaperUnitPE.Equals("0"))
                {
                    command[ptr++] = 0x30;
                }
                else
                {
                    command[ptr++] = 0x31;
                }
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;
                command[ptr++] = 0x32;
                if (pIni.RollPaperUnit.Equals("0"))
                {
                    command[ptr++] = 0x30;
                }
                else
                {
                    command[ptr++] = 0x31;
                }
                // The other half of the BatchPrint split made in the previous block.
                if (!isSerial)
                {
                    if (pIni.BatchPrint.Equals("E"))
                    {
                        command[ptr++] = 0x31;
                    }
                    else
                    {
                        command[ptr++] = 0x30;
                    }
                }
                else
                {
                    command[ptr++] = 0x32;
                }

                // The third block, whose length is patched later only for non-LAN ports.
                command[ptr++] = 0x1D;
                command[ptr++] = 0x28;
                command[ptr++] = 0x45;
                sBase = ptr;
                // 0x19 is the preset length byte at sBase.
                command[ptr++] = 0x19;
                command[ptr++] = 0x00;
                command[ptr++] = 0x05;
                command[ptr++] = 0x01;
                command[ptr++] = 0x04;
                command[ptr++] = 0x00;
                command[ptr++] = 0x02;
                command[ptr++] = 0x07;
                command[ptr++] = 0x00;

                // The line-width entry is left out for the FP32L device names, which instead get
                // the paper-width entry further on.
                if (!m_DeviceName.Contains("FP32LSER") && !m_DeviceName.Contains("FP32LPAR") && !m_DeviceName.Contains("FP32LLAN") && !m_DeviceName.Contains("FP32LUSB"))
                {
                    // LineChars is matched exactly. An unlisted value writes 0x30, the same byte
                    // as "48".
                    command[ptr++] = 0x03;
                    if (pIni.LineChars.Equals("53"))
                    {
                        command[ptr++] = 0x35;
                    }
                    else if (pIni.LineChars.Equals("48"))
                    {
                        command[ptr++] = 0x30;
                    }
                    else if (pIni.LineChars.Equals("42"))
                    {
                        command[ptr++] = 0x2A;
                    }
                    else if (pIni.LineChars.Equals("36"))
                    {
                        command[ptr++] = 0x24;
                    }
                    else if (pIni.LineChars.Equals("35"))
                    {
                        command[ptr++] = 0x23;
                    }
                    else if (pIni.LineChars.Equals("32"))
                    {
                        command[ptr++] = 0x20;
                    }
                    else
                    {
                        command[ptr++] = 0x30;
                    }
                    command[ptr++] = 0x00;
                }

                // Entry marker for PrintLevel, followed by a two-byte value.
                command[ptr++] = 0x05;

                // chLang is reused for several settings in turn.
                chLang = pIni.PrintLevel;
                // The tests use Contains and run in order, so a value holding several of these
                // digit pairs takes the first branch that matches.
                if (chLang.Contains("70"))
                {
                    command[ptr++] = 0xFA;
                    command[ptr++] = 0xFF;
                }
                else if (chLang.Contains("75"))
                {
                    command[ptr++] = 0xFB;
                    command[ptr++] = 0xFF;
                }
                else if (chLang.Contains("80"))
                {
                    command[ptr++] = 0xFC;
                    command[ptr++] = 0xFF;
                }
                else if (chLang.Contains("85"))
                {
                    command[ptr++] = 0xFD;
                    command[ptr++] = 0xFF;
                }
                else if (chLang.Contains("90"))
                {
                    command[ptr++] = 0xFE;
                    command[ptr++] = 0xFF;
                }
                else if (chLang.Contains("95"))
                {
                    command[ptr++] = 0xFF;
                    command[ptr++] = 0xFF;
                }
                else if (chLang.Contains("100"))
                {
                    command[ptr++] = 0x00;
                    command[ptr++] = 0x00;
                }
                else if (chLang.Contains("105"))
                {
                    command[ptr++] = 0x01;
                    command[ptr++] = 0x00;
                }
                else if (chLang.Contains("110"))
                {
                    command[ptr++] = 0x02;
                    command[ptr++] = 0x00;
                }
                else if (chLang.Contains("115"))
                {
                    command[ptr++] = 0x03;
                    command[ptr++] = 0x00;
                }
                else if (chLang.Contains("120"))
                {
                    command[ptr++] = 0x04;
                    command[ptr++] = 0x00;
                }
                else if (chLang.Contains("125"))
                {
                    command[ptr++] = 0x05;
                    command[ptr++] = 0x00;
                }
                else if (chLang.Contains("130"))
                {
                    command[ptr++] = 0x06;
                    command[ptr++] = 0x00;
                }
                else
                {
                    // An unmatched PrintLevel writes the same pair as "100".
                    command[ptr++] = 0x00;
                    command[ptr++] = 0x00;
                }

                // PrintSpeed is matched exactly: "1" to "11" map to 0x01 to 0x0B, and any other
                // value writes 0x09, the same as "9".
                command[ptr++] = 0x06;
                chLang = pIni.PrintSpeed;
                if (chLang.Equals("1"))
                {
                    command[ptr++] = 0x01;
                }
                else if (chLang.Equals("2"))
                {
                    command[ptr++] = 0x02;
                }
                else if (chLang.Equals("3"))
                {
                    command[ptr++] = 0x03;
                }
                else if (chLang.Equals("4"))
                {
                    command[ptr++] = 0x04;
                }
                else if (chLang.Equals("5"))
                {
                    command[ptr++] = 0x05;
                }
                else if (chLang.Equals("6"))
                {
                    command[ptr++] = 0x06;
                }
                else if (chLang.Equals("7"))
                {
                    command[ptr++] = 0x07;
                }
                else if (chLang.Equals("8"))
                {
                    command[ptr++] = 0x08;
                }
                else if (chLang.Equals("9"))
                {
                    command[ptr++] = 0x09;
                }
                else if (chLang.Equals("10"))
                {
                    command[ptr++] = 0x0A;
                }
                else if (chLang.Equals("11"))
                {
                    command[ptr++] = 0x0B;
                }
                else
                {
                    command[ptr++] = 0x09;
                }

                command[ptr++] = 0x00;              // 予備

                command[ptr++] = 0x61;
                // "S" and any unlisted value both write 0x00.
                if (pIni.PowerSave.Equals("S"))
                {
                    command[ptr++] = 0x00;
                }
                else if (pIni.PowerSave.Equals("1"))
                {
                    command[ptr++] = 0x01;
                }
                else if (pIni.PowerSave.Equals("2"))
                {
                    command[ptr++] = 0x02;
                }
                else
                {
                    command[ptr++] = 0x00;
                }

                command[ptr++] = 0x00;              // 予備

                command[ptr++] = 0x74;
                // "F" writes 0x01 0x00, and any other value writes 0x01 0x01.
                if (pIni.Color.Equals("F"))
                {
                    command[ptr++] = 0x01;
                    command[ptr++] = 0x00;
                }
                else
                {
                    command[ptr++] = 0x01;
                    command[ptr++] = 0x01;
                }

                if (m_DeviceName.Contains("FP32LSER") || m_DeviceName.Contains("FP32LPAR") || m_DeviceName.Contains("FP32LLAN") || m_DeviceName.Contains("FP32LUSB"))
                {
                    // For example, PaperWidth 400 gives 400 × 25.4 / 203 ≈ 50.05, which becomes 50
                    // and is sent. PaperWidth 2032 gives 254 and sends 'F'.
                    command[ptr++] = 0x75;
                    // The result is cast to long, so the fraction is dropped. Only results of 26
                    // to 70, 80 or 83 are sent as they are; anything else sends the byte 'F'.
                    long s = (long)(pIni.PaperWidth * 25.4 / 203.0);
                    if ((s >= 26) && (s <= 70))
                    {
                        command[ptr++] = (byte)s;
                    }
                    else if ((s == 80) || s == 83)
                    {
                        command[ptr++] = (byte)s;
                    }
                    else
                    {
                        command[ptr++] = (byte)'F';
                    }
                    command[ptr++] = 0x00;              // 予備
                }

                command[ptr++] = 0x76;
                // BlackLevel uses the same table and the same Contains order as PrintLevel.
                chLang = pIni.BlackLevel;
                if (chLang.Contains("70"))
                {
                    command[ptr++] = 0xfa;
                    command[ptr++] = 0xFF;
                }
                else if (chLang.Contains("75"))
                {
                    command[ptr++] = 0xFB;
                    command[ptr++] = 0xFF;
                }
                else if (chLang.Contains("80"))
                {
                    command[ptr++] = 0xFC;
                    command[ptr++] = 0xFF;
                }
                else if (chLang.Contains("85"))
                {
                    command[ptr++] = 0xFD;
                    command[ptr++] = 0xFF;
                }
                else if (chLang.Contains("90"))
                {
                    command[ptr++] = 0xFE;
                    command[ptr++] = 0xFF;
                }
                else if (chLang.Contains("95"))
                {
                    command[ptr++] = 0xFF;
                    command[ptr++] = 0xFF;
                }
                else if (chLang.Contains("100"))
                {
                    command[ptr++] = 0x00;
                    command[ptr++] = 0x00;
                }
                else if (chLang.Contains("105"))
                {
                    command[ptr++] = 0x01;
                    command[ptr++] = 0x00;
                }
                else if (chLang.Contains("110"))
                {
                    command[ptr++] = 0x02;
                    command[ptr++] = 0x00;
                }
                else if (chLang.Contains("115"))
                {
                    command[ptr++] = 0x03;
                    command[ptr++] = 0x00;
                }
                else if (chLang.Contains("120"))
                {
                    command[ptr++] = 0x04;
                    command[ptr++] = 0x00;
                }
                else if (chLang.Contains("125"))
                {
                    command[ptr++] = 0x05;
                    command[ptr++] = 0x00;
                }
                else if (chLang.Contains("130"))
                {
                    command[ptr++] = 0x06;
                    command[ptr++] = 0x00;
                }
                else
                {
                    // An unmatched BlackLevel writes the same pair as "100".
                    command[ptr++] = 0x00;
                    command[ptr++] = 0x00;
                }

                // Everything from here to the closing length patch is built only for non-LAN
                // ports. For LAN, the length byte of the block opened at the sBase above is never
                // patched and keeps its preset value.
                if (!pIni.fLAN)
                {
                    // Adds a three-byte entry for the listed names only.
                    if (m_DeviceName.Contains("FP510IISER") || m_DeviceName.Contains("FP510IIPAR") || m_DeviceName.Contains("FP510IILAN") || m_DeviceName.Contains("FP510IIUSB"))
                    {
                        command[ptr++] = 0x7A;
                        chLang = pIni.TofatAutoLogo;
                        // Tested in order with Contains. An unlisted value falls back to 0x73, the
                        // same byte as "11.5".
                        if (chLang.Contains("11.5"))
                        {
                            command[ptr++] = 0x73;
                        }
                        else if (chLang.Contains("4.5"))
                        {
                            command[ptr++] = 0x2D;
                        }
                        else if (chLang.Contains("1.5"))
                        {
                            command[ptr++] = 0x0F;
                        }
                        else
                        {
                            command[ptr++] = 0x73;
                        }
                        command[ptr++] = 0x00;
                    }

                    // Adds two three-byte buzzer entries, for this device name only.
                    if (m_DeviceName.Contains("FP510KLAN"))
                    {
                        command[ptr++] = 0x7D;
                        // Matches "1" to "5" exactly. Any other value writes 0x02, the same as
                        // "2".
                        if (pIni.BuzzerInterval.Equals("1"))
                        {
                            command[ptr++] = 0x1;
                        }
                        else if (pIni.BuzzerInterval.Equals("2"))
                        {
                            command[ptr++] = 0x02;
                        }
                        else if (pIni.BuzzerInterval.Equals("3"))
                        {
                            command[ptr++] = 0x03;
                        }
                        else if (pIni.BuzzerInterval.Equals("4"))
                        {
                            command[ptr++] = 0x04;
                        }
                        else if (pIni.BuzzerInterval.Equals("5"))
                        {
                            command[ptr++] = 0x05;
                        }
                        else
                        {
                            command[ptr++] = 0x02;
                        }
                        command[ptr++] = 0x00;

                        command[ptr++] = 0x7E;
                        // Accepts either a digit or its English word. An unlisted value writes
                        // 0x03, the same as "3".
                        if (pIni.BuzzerRepetition.Equals("0") || pIni.BuzzerRepetition.Equals("Zero"))
                        {
                            command[ptr++] = 0x00;
                        }
                        else if (pIni.BuzzerRepetition.Equals("1") || pIni.BuzzerRepetition.Equals("One"))
                        {
                            command[ptr++] = 0x01;
                        }
                        else if (pIni.BuzzerRepetition.Equals("2") || pIni.BuzzerRepetition.Equals("Two"))
                        {
                            command[ptr++] = 0x02;
                        }
                        else if (pIni.BuzzerRepetition.Equals("3") || pIni.BuzzerRepetition.Equals("Three"))
                        {
                            command[ptr++] = 0x03;
                        }
                        else if (pIni.BuzzerRepetition.Equals("4") || pIni.BuzzerRepetition.Equals("Four"))
                        {
                            command[ptr++] = 0x04;
                        }
                        else if (pIni.BuzzerRepetition.Equals("5") || pIni.BuzzerRepetition.Equals("Five"))
                        {
                            command[ptr++] = 0x05;
                        }
                        else
                        {
                            command[ptr++] = 0x03;
                        }
                        command[ptr++] = 0x00;
                    }

                    // Adds a three-byte entry for the listed names.
                    if (m_DeviceName.Contains("FP32LSER") || m_DeviceName.Contains("FP32LPAR") || m_DeviceName.Contains("FP32LLAN") || m_DeviceName.Contains("FP32LUSB"))
                    {
                        command[ptr++] = 0x7F;
                        command[ptr++] = 0x00;
                        command[ptr++] = 0x00;
                    }

                    // The length is patched here, before the optional cutter and serial blocks,
                    // because those blocks carry their own length fields.
                    command[sBase] = (byte)(ptr - sBase - 2);

                    //電動アーム開閉連動設定情報、フィード連動設定情報(ADM仕様対応)
                    if (pIni.DependCutCommand.Equals("T"))
                    {
                        // A fixed-length block: its four bytes after the length field are 0x05,
                        // 0x7F and the two CuterMode bytes.
                        command[ptr++] = 0x1D;
                        command[ptr++] = 0x28;
                        command[ptr++] = 0x45;
                        command[ptr++] = 0x04;
                        command[ptr++] = 0x00;
                        command[ptr++] = 0x05;
                        command[ptr++] = 0x7F;
                        // "C" and any unlisted value both write 0x00 0x00.
                        if (pIni.CuterMode.Equals("P"))
                        {
                            command[ptr++] = 0x01;
                            command[ptr++] = 0x00;
                        }
                        else if (pIni.CuterMode.Equals("F"))
                        {
                            command[ptr++] = 0x02;
                            command[ptr++] = 0x00;
                        }
                        else if (pIni.CuterMode.Equals("C"))
                        {
                            command[ptr++] = 0x00;
                            command[ptr++] = 0x00;
                        }
                        else
                        {
                            command[ptr++] = 0x00;
                            command[ptr++] = 0x00;
                        }
                    }

                    // 割り込みコマンド処理、明示的に設定データを送信したほうがよいとのことで
                    if (isSerial)
                    {
                        // Serial-only blocks. The baud-rate block's length follows its digit
                        // count: 0x06 for a four-digit rate (two fixed bytes plus four digits),
                        // 0x07 for five digits and 0x08 for the six-digit default.
                        command[ptr++] = 0x1D;
                        command[ptr++] = 0x28;
                        command[ptr++] = 0x45;
                        // Contains is tested in this order, so a protocol string holding "9600"
                        // matches before "19200" is tested, since "19200" contains "9600" only if
                        // the digits line up. Any unlisted rate falls through to the 8-byte
                        // default block.
                        if (pIni.Protocol.Contains("2400"))
                        {
                            command[ptr++] = 0x06;
                            command[ptr++] = 0x00;
                            command[ptr++] = 0x0B;
                            command[ptr++] = 0x01;
                            command[ptr++] = 0x32;      //2
                            command[ptr++] = 0x34;      // 4
                            command[ptr++] = 0x30;      // 0
                            command[ptr++] = 0x30;      // 0
                        }
                        else if (pIni.Protocol.Contains("4800"))
                        {
                            command[ptr++] = 0x06;
                            command[ptr++] = 0x00;
                            command[ptr++] = 0x0B;
                            command[ptr++] = 0x01;
                            command[ptr++] = 0x34;
                            command[ptr++] = 0x38;
                            command[ptr++] = 0x30;
                            command[ptr++] = 0x30;
                        }
                        else if (pIni.Protocol.Contains("9600"))
                        {
                            command[ptr++] = 0x06;
                            command[ptr++] = 0x00;
                            command[ptr++] = 0x0B;
                            command[ptr++] = 0x01;
                            command[ptr++] = 0x39;
                            command[ptr++] = 0x36;
                            command[ptr++] = 0x30;
                            command[ptr++] = 0x30;
                        }
                        else if (pIni.Protocol.Contains("19200"))
                        {
                            command[ptr++] = 0x07;
                            command[ptr++] = 0x00;
                            command[ptr++] = 0x0B;
                            command[ptr++] = 0x01;
                            command[ptr++] = 0x31;
                            command[ptr++] = 0x39;
                            command[ptr++] = 0x32;
                            command[ptr++] = 0x30;
                            command[ptr++] = 0x30;
                        }
                        else if (pIni.Protocol.Contains("38400"))
                        {
                            command[ptr++] = 0x07;
                            command[ptr++] = 0x00;
                            command[ptr++] = 0x0B;
                            command[ptr++] = 0x01;
                            command[ptr++] = 0x33;
                            command[ptr++] = 0x38;
                            command[ptr++] = 0x34;
                            command[ptr++] = 0x30;
                            command[ptr++] = 0x30;
                        }
                        else if (pIni.Protocol.Contains("57600"))
                        {
                            command[ptr++] = 0x07;
                            command[ptr++] = 0x00;
                            command[ptr++] = 0x0B;
                            command[ptr++] = 0x01;
                            command[ptr++] = 0x35;
                            command[ptr++] = 0x37;
                            command[ptr++] = 0x36;
                            command[ptr++] = 0x30;
                            command[ptr++] = 0x30;
                        }
                        else
                        {
                            command[ptr++] = 0x08;
                            command[ptr++] = 0x00;
                            command[ptr++] = 0x0B;
                            command[ptr++] = 0x01;
                            command[ptr++] = 0x31;
                            command[ptr++] = 0x31;
                            command[ptr++] = 0x35;
                            command[ptr++] = 0x32;
                            command[ptr++] = 0x30;
                            command[ptr++] = 0x30;
                        }

                        // A fixed three-byte block: 0x0B, 0x02 and one choice byte.
                        command[ptr++] = 0x1D;
                        command[ptr++] = 0x28;
                        command[ptr++] = 0x45;
                        command[ptr++] = 0x03;
                        command[ptr++] = 0x00;
                        command[ptr++] = 0x0B;
                        command[ptr++] = 0x02;
                        // The O patterns give 0x31 and the E patterns give 0x32. Anything else,
                        // including the N patterns, gives 0x30.
                        if (pIni.Protocol.Contains("O,8,1,x") ||
                            pIni.Protocol.Contains("O,8,1,p") ||
                            pIni.Protocol.Contains("O,7,1,x") ||
                            pIni.Protocol.Contains("O,7,1,p"))
                        {
                            command[ptr++] = 0x31;      //1
                        }
                        else if (pIni.Protocol.Contains("E,8,1,x") ||
                            pIni.Protocol.Contains("E,8,1,p") ||
                            pIni.Protocol.Contains("E,7,1,x") ||
                            pIni.Protocol.Contains("E,7,1,p"))
                        {
                            command[ptr++] = 0x32;      //2
                        }
                        else
                        {
                            command[ptr++] = 0x30;      //0
                        }

                        // A fixed block whose value byte is always 0x31.
                        command[ptr++] = 0x1D;
                        command[ptr++] = 0x28;
                        command[ptr++] = 0x45;
                        command[ptr++] = 0x03;
                        command[ptr++] = 0x00;
                        command[ptr++] = 0x0B;
                        command[ptr++] = 0x03;
                        command[ptr++] = 0x31;

                        // For example, a protocol containing "N,8,1,x" writes 0x38 and one
                        // containing "N,7,1,x" writes 0x37. A protocol matching none of the listed
                        // patterns also writes 0x37.
                        command[ptr++] = 0x1D;
                        command[ptr++] = 0x28;
                        command[ptr++] = 0x45;
                        command[ptr++] = 0x03;
                        command[ptr++] = 0x00;
                        command[ptr++] = 0x0B;
                        command[ptr++] = 0x04;
                        if (pIni.Protocol.Contains("O,8,1,x") ||
                            pIni.Protocol.Contains("O,8,1,p") ||
                            pIni.Protocol.Contains("E,8,1,x") ||
                            pIni.Protocol.Contains("E,8,1,p") ||
                            pIni.Protocol.Contains("N,8,1,x") ||
                            pIni.Protocol.Contains("N,8,1,p"))
                        {
                            command[ptr++] = 0x38;      //8 rev.020
                        }
                        else
                        {
                            command[ptr++] = 0x37;      //7
                        }
                    }
                }

                // The closing block, written for LAN and non-LAN ports alike. Its length of 4
                // covers 0x02 and the three bytes after it.
                command[ptr++] = 0x1D;
                command[ptr++] = 0x28;
                command[ptr++] = 0x45;
                command[ptr++] = 0x04;
                command[ptr++] = 0x00;
                command[ptr++] = 0x02;
                command[ptr++] = 0x4F;
                command[ptr++] = 0x55;
                command[ptr++] = 0x54;          //OUT
            }

            // Only the first ptr bytes are logged.
            LogManager.Dump(NLogManager.Level.INF, command, ptr);
            AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, command, RequestObject.Request.Priority.Low);

            // Non-LAN ports must produce a reply to the settings write or the step fails. Serial
            // ports first wait one second for it.
            if (!pIni.fLAN)	// 初期化応答 受信
            {
                // Serial ports wait one second first. Other non-LAN ports look for the reply at
                // once.
                if (pIni.fSerial)
                {
                    System.Threading.Thread.Sleep(1000);	// 応答を待つ必要があります
                }
                // A single lookup with no retry.
                if (AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.ReceiveData) == null)
                {
                    return false;
                }
            }
            // ベンダー自由領域のデータ書き込み ここまで
            if (!ResetCmdWait())
            {
                return false;
            }
            // Reached only when the reply check passed and the reset wait succeeded.
            return true;

        }

        /// <summary>
        /// Fills Data from index 0 and returns the used length in pLength, in the same framing as
        /// the generic layout: each block's length byte is patched after the block is built.
        /// </summary>
        private bool MakePrinterSettingData_FP1000(INI_INF pIni, ref byte[] Data, ref int pLength, bool isSerial)
        {
            // Write index into Data. It starts at 0 and ends as the total length handed back
            // through pLength.
            int Base;
            string tmp = "";
            // Position of the length byte of the block currently being built.
            int sBase = 0;

            Base = 0;

            Data[Base++] = 0x1D;
            Data[Base++] = 0x28;   // 0x28 固定
            Data[Base++] = 0x45;   // {0x40, 0x45, 0x42, 0x49} どれでもいい
            Data[Base++] = 0x03;   // pL, pH 後に来る処理内容数を教えるコマンド
            Data[Base++] = 0x00;   // pL
            Data[Base++] = 0x01;   // pH
            Data[Base++] = 0x49;   // 0x49
            Data[Base++] = 0x4E;   // 0x4E 上下2つある情報を一つとして扱うコマンド

            Data[Base++] = 0x1D;
            Data[Base++] = 0x28;   // 0x28 固定
            Data[Base++] = 0x45;   // {0x40, 0x45, 0x42, 0x49} どれでもいい

            // Records where the 0x2E preset sits so the patch below can replace it.
            sBase = Base;
            Data[Base++] = 0x2E;   // pL
            Data[Base++] = 0x00;   // pH
            Data[Base++] = 0x03;   // 設定書き込み、読み出し
            Data[Base++] = 0x01;   // モジュールの指定 ※別途プリンタの実機仕様書に記載が。

            // 以下、各モジュールの個別設定からなるデータ（※別途プリンタの実機仕様書に記載が。

            // ＦＰ１０００の設定
            Data[Base++] = 0x30;    Data[Base++] = 0x30;
            Data[Base++] = 0x32;    Data[Base++] = 0x30;
            Data[Base++] = 0x30;    Data[Base++] = 0x31;

            // Names matched by this test write 0x32 here, and all other names write 0x30.
            if (m_DeviceName.Contains("FP2000") || m_DeviceName.Contains("FP2100") || m_DeviceName.Contains("FP2200") || m_DeviceName.Contains("FP2000L"))
            {
                Data[Base++] = 0x32;    // 機械設定2 0x00:ＦＰ３０００−Ｔ 0x01:ＦＰ３０００−Ｔ４８０
            }
            else
            {
                Data[Base++] = 0x30;    // 機械設定2 0x00:ＦＰ３０００−Ｔ 0x01:ＦＰ３０００−Ｔ４８０
            }

            // Follows the same PowerOnNotify rule as the generic builder.
            if (pIni.PowerOnNotify.Equals("1"))  // 電断復帰実行
            {
                Data[Base++] = 0x31;    // 機械設定3 0x00:電断復帰通知しない、0x01：電断復帰通知する
            }
            else
            {
                Data[Base++] = 0x30;    // 機械設定3 0x00:電断復帰通知しない、0x01：電断復帰通知する
            }

            Data[Base++] = 0x02;   // 動作設定
            Data[Base++] = 0x32;    Data[Base++] = 0x32;    Data[Base++] = 0x32;
            Data[Base++] = 0x32;    Data[Base++] = 0x32;    Data[Base++] = 0x32;
            Data[Base++] = 0x32;    Data[Base++] = 0x31;
            Data[Base++] = 0x08;    Data[Base++] = 0x30;    Data[Base++] = 0x32;

            // Only names containing this string use BMCheckAtPowerOn. Other names always write
            // 0x32.
            if (m_DeviceName.Contains("FP2200"))
            {
                if (pIni.BMCheckAtPowerOn.Equals("E"))  // 黒マーク検知レベルの自動調整
                {
                    Data[Base++] = 0x31;    // 動作設定11 「0x00:スキップ」「0x01:黒マーク検知レベルの自動調整実行」
                }
                else
                {
                    Data[Base++] = 0x30;    // 動作設定11
                }
            }
            else
            {
                Data[Base++] = 0x32;    // 動作設定11 「0x00:スキップ」「0x01:黒マーク検知レベルの自動調整実行」
            }

            Data[Base++] = 0x32;    Data[Base++] = 0x32;    Data[Base++] = 0x32;
            Data[Base++] = 0x32;    Data[Base++] = 0x32;

            // "FP2000LAN" also contains "FP2000L", so it is excluded explicitly.
            if (m_DeviceName.Contains("FP2000L") && !m_DeviceName.Contains("FP2000LAN"))
            {
                Data[Base++] = 0x7A;    // 用紙残量の自動検知間隔の設定
                Data[Base++] = 0x32;
                Data[Base++] = 0x32;
                Data[Base++] = 0x32;
                Data[Base++] = 0x32;
                Data[Base++] = 0x32;
                Data[Base++] = 0x30;
                Data[Base++] = 0x32;
                // "D" writes 0x30, and any other value writes 0x31.
                if (pIni.PaperOutSensor.Equals("D")) // 0x00:レシートペーパーエンドセンサー0x01：ジャーナルペーパーニアエンドセンサー
                {
                    Data[Base++] = 0x30;
                }
                else
                {
                    Data[Base++] = 0x31;
                }
            }

            // Adds nine bytes, 0x7C plus eight fixed bytes, for the matched names. They lie inside
            // the block whose length is patched below, as do the nine bytes of the 0x7A entry
            // above.
            if (m_DeviceName.Contains("FP2000") || m_DeviceName.Contains("FP2100") || m_DeviceName.Contains("FP2200") || m_DeviceName.Contains("FP2000L"))
            {
                Data[Base++] = 0x7C;    // 用紙残量の自動検知間隔の設定
                Data[Base++] = 0x32;
                Data[Base++] = 0x32;
                Data[Base++] = 0x32;
                Data[Base++] = 0x32;
                Data[Base++] = 0x30;
                Data[Base++] = 0x30;
                Data[Base++] = 0x30;
                Data[Base++] = 0x32;
            }

            // The 0x7D entry is a fixed 0x32, then the BuzzerAfterCut byte, then six fixed bytes.
            Data[Base++] = 0x7D;
            Data[Base++] = 0x32;        // 0x00:「ピーピーピー」と吹鳴  0x01:1回だけ「ピー」と吹鳴 0x02:無鳴動
            // Empty writes 0x32, "D" writes 0x30, and any other non-empty value writes 0x31.
            if (pIni.BuzzerAfterCut.Length > 0)
            {
                if (pIni.BuzzerAfterCut.Equals("D"))   // 減詰まり報知音鳴動設定
                {
                    Data[Base++] = 0x30;       // 「0x00:減詰まり報知音鳴動設定無効、
                }
                else
                {
                    Data[Base++] = 0x31;       // 「0x01:減詰まり報知音鳴動設定有効
                }
            }
            else
            {
                Data[Base++] = 0x32;
            }
            Data[Base++] = 0x32;    Data[Base++] = 0x32;  Data[Base++] = 0x32;
            Data[Base++] = 0x32;    Data[Base++] = 0x32;  Data[Base++] = 0x30;

            Data[Base++] = 0x7E;
            Data[Base++] = 0x32;    Data[Base++] = 0x32;    Data[Base++] = 0x31;    Data[Base++] = 0x32;
            Data[Base++] = 0x30;    Data[Base++] = 0x30;

            // 手動切断時動作設定信
            if (pIni.PNESense)   // 手動カット実行後の、用紙終端センサの読み取りタイミングを以下の値に設定する
            {
                Data[Base++] = 0x31;   // 0x00:切断実行前に、用紙終端検知、0x01:切断実行後に、ロール外しを促して、用紙終端検知
            }
            else
            {
                Data[Base++] = 0x30;   // 0x00:切断実行前に、用紙終端検知、0x01:切断実行後に、ロール外しを促して、用紙終端検知
            }

            // "1" writes 0x30 and anything else writes 0x31, as in the generic builder.
            if (pIni.ErrorRecoveryMode.Equals("1"))  // エラー回復後自動復帰
            {
                Data[Base++] = 0x30;   // 操作情報
            }
            else
            {
                Data[Base++] = 0x31;   // 操作情報 「0x00:エラー回復後、自動印字」、「0x01:エラー回復後、手動印字
            }
            Data[Base++] = 0x7F;
            // BlackMark here and BMFeedCut below apply only to names containing this string. Other
            // names write 0x32.
            if (m_DeviceName.Contains("FP2200"))   // 黒マーク給紙時の切断
            {
                if (pIni.BlackMark.Equals("T"))   // 「0x00:黒マーク給紙のみ対応FPの設定」、「0x01:黒マーク給紙対応C仕様対応FPの設定」
                {
                    Data[Base++] = 0x31;    // カスタマイズ用情報 0x00:メッセージ同期の感覚を初期化のままにする
                }
                else
                {
                    Data[Base++] = 0x30;    // カスタマイズ用情報 0x00:メッセージ同期の感覚を初期化のままにする
                }
            }
            else
            {
                Data[Base++] = 0x32;    // カスタマイズ用情報 0x00:メッセージ同期の感覚を初期化のままにする
            }
                     
            // Follows the same three-state rule as the generic builder.
            if (pIni.AutoAlignment.Length > 0)  // オートアラインメント
            {
                if (pIni.AutoAlignment.Equals("E"))
                {
                    Data[Base++] = 0x31;
                }
                else
                {
                    Data[Base++] = 0x30;    
                }
            }
            else
            {
                Data[Base++] = 0x32;    
            }
            Data[Base++] = 0x32; 
            if (m_DeviceName.Contains("FP2200"))   // 黒マーク給紙時の切断
            {
                if (pIni.BMFeedCut.Equals("E"))    // カスタマイズ用情報 0x00:メッセージ同期の感覚を初期化のままにする
                {
                    Data[Base++] = 0x31;    // カスタマイズ用情報 0x00:メッセージ同期の感覚を初期化のままにする
                }
                else
                {
                    Data[Base++] = 0x30;    // カスタマイズ用情報 0x00:メッセージ同期の感覚を初期化のままにする
                }
            }
            else
            {
                Data[Base++] = 0x32;    // カスタマイズ用情報 0x00:メッセージ同期の感覚を初期化のままにする
            }
            if (pIni.FontTypeface.Length > 0)  // 書体　0：ゴシック　1：明朝
            {
                if (pIni.FontTypeface.Equals("Gothic"))   // 　0：ゴシック　1：明朝
                {
                    Data[Base++] = 0x31;
                }
                else
                {
                    Data[Base++] = 0x30;
                }
            }
            else
            {
                Data[Base++] = 0x32;    // カスタマイズ用情報 0x00:メッセージ同期の感覚を初期化のままにする
            }
            // Only "E" selects 0x31.
            if (pIni.CutAtCoverClose.Equals("E"))    // 捲き取りリール設定
            {
                Data[Base++] = 0x31; 
            }
            else
            {
                Data[Base++] = 0x30;   
            }
            Data[Base++] = 0x31;

            // Serial ports write 0x30, and other ports write 0x32.
            if (isSerial) {
                Data[Base++] = 0x30;   // シリアル通信モード設定
            } else {
                Data[Base++] = 0x32;   // シリアル通信モード設定
            }

            // The length again excludes its own two bytes, and it must stay below 256 because only
            // the low byte is patched.
            Data[sBase] = (byte)(Base - sBase - 2);

            // The second block of this builder.
            Data[Base++] = 0x1D;
            Data[Base++] = 0x28;
            Data[Base++] = 0x45;

            sBase = Base;
            // A 0x19 preset, replaced by the patch after the DependCutCommand entry.
            Data[Base++] = 0x19;
            Data[Base++] = 0x00;
            Data[Base++] = 0x05;
            Data[Base++] = 0x01;
            Data[Base++] = 0x04;
            Data[Base++] = 0x00;
            Data[Base++] = 0x03;
            
            // 共通
            if (pIni.FuncDPI.Equals("E"))
            {
                if (pIni.RecLineCharsList.Equals("42,51,64") || pIni.RecLineCharsList.Equals("42,51"))
                {
                    Data[Base++] = 0x8E;
                }
                else if (pIni.RecLineCharsList.Equals("30,36,45") || pIni.RecLineCharsList.Equals("30,36"))
                {
                    Data[Base++] = 0x82;
                }
                else
                {
                    Data[Base++] = 0x8E;
                }
            }
            else
            {
                // Matches the full list string exactly, in either its three-value or two-value
                // form. An unlisted list writes 0x30, the same as "48,57,72".
                if (pIni.RecLineCharsList.Equals("53,64,80") || pIni.RecLineCharsList.Equals("53,64"))
                {
                    Data[Base++] = 0x35;
                }
                else if (pIni.RecLineCharsList.Equals("48,57,72") || pIni.RecLineCharsList.Equals("48,57"))
                {
                    Data[Base++] = 0x30;
                }
                else if (pIni.RecLineCharsList.Equals("42,51,64") || pIni.RecLineCharsList.Equals("42,51"))
                {
                    Data[Base++] = 0x2A;
                }
                else if (pIni.RecLineCharsList.Equals("36,43,54") || pIni.RecLineCharsList.Equals("36,43"))
                {
                    Data[Base++] = 0x24;
                }
                else if (pIni.RecLineCharsList.Equals("35,42,52") || pIni.RecLineCharsList.Equals("35,42"))
                {
                    Data[Base++] = 0x23;
                }
                else if (pIni.RecLineCharsList.Equals("32,38,48") || pIni.RecLineCharsList.Equals("32,38"))
                {
                    Data[Base++] = 0x20;
                }
                else if (pIni.RecLineCharsList.Equals("30,36,45") || pIni.RecLineCharsList.Equals("30,36"))
                {
                    Data[Base++] = 0x1E;
                }
                else
                {
                    Data[Base++] = 0x30;
                }
            }
            Data[Base++] = 0x00;    //印字行密度調整　通常は０　３段階切替の場合
            Data[Base++] = 0x05;    // 0x09:JIS78モード, 0x0A:JIS83

            // PrintLevel uses the same table and Contains order as in the generic builder.
            tmp = pIni.PrintLevel;

            if (tmp.Contains("70"))
            {
                Data[Base++] = 0xFA;
                Data[Base++] = 0xFF;
            }
            else if (tmp.Contains("75"))
            {
                Data[Base++] = 0xFB;
                Data[Base++] = 0xFF;
            }
            else if (tmp.Contains("80"))
            {
                Data[Base++] = 0xFC;
                Data[Base++] = 0xFF;
            }
            else if (tmp.Contains("85"))
            {
                Data[Base++] = 0xFD;
                Data[Base++] = 0xFF;

            }
            else if (tmp.Contains("90"))
            {
                Data[Base++] = 0xFE;
                Data[Base++] = 0xFF;

            }
            else if (tmp.Contains("95"))
            {
                Data[Base++] = 0xFF;
                Data[Base++] = 0xFF;
            }
            else if (tmp.Contains("100"))
            {
                Data[Base++] = 0x00;
                Data[Base++] = 0x00;
            }
            else if (tmp.Contains("105"))
            {
                Data[Base++] = 0x01;
                Data[Base++] = 0x00;
            }
            else if (tmp.Contains("110"))
            {
                Data[Base++] = 0x02;
                Data[Base++] = 0x00;
            }
            else if (tmp.Contains("115"))
            {
                Data[Base++] = 0x03;
                Data[Base++] = 0x00;
            }
            else if (tmp.Contains("120"))
            {
                Data[Base++] = 0x04;
                Data[Base++] = 0x00;
            }
            else if (tmp.Contains("125"))
            {
                Data[Base++] = 0x05;
                Data[Base++] = 0x00;
            }
            else if (tmp.Contains("130"))
            {
                Data[Base++] = 0x06;
                Data[Base++] = 0x00;
            }
            else
            {
                Data[Base++] = 0x00;
                Data[Base++] = 0x00;
            }

            Data[Base++] = 0x06;        // 動作設定２
            tmp = pIni.PrintSpeed;

            if (m_DeviceName.Contains("FP2000") || m_DeviceName.Contains("FP2100") || m_DeviceName.Contains("FP2200") || m_DeviceName.Contains("FP2000L"))
            {
                // int.Parse throws on a non-numeric PrintSpeed. The value is clamped to 100..400
                // and mapped in steps of 10. For example, 100 gives 1, 250 gives 16, and 400 gives
                // 31.
                int setSpeed = int.Parse(tmp);

                if (setSpeed < 100)
                {
                    setSpeed = 100;
                }
                if (setSpeed > 400)
                {   //370だと画面では表示が出来ずエラーなので、丸めて作る。
                    setSpeed = 400;
                }
                Data[Base++] = (byte)((setSpeed - 90) / 10);
            }
            else if (tmp.Contains("100"))
            {
                // For other names, PrintSpeed is matched by Contains in order from "100" upwards.
                // For example, "1000" matches "100" first and writes 0x01.
                Data[Base++] = 0x01;
            }
            else if (tmp.Contains("110"))
            {
                Data[Base++] = 0x02;
            }
            else if (tmp.Contains("120"))
            {
                Data[Base++] = 0x03;
            }
            else if (tmp.Contains("130"))
            {
                Data[Base++] = 0x04;
            }
            else if (tmp.Contains("140"))
            {
                Data[Base++] = 0x05;
            }
            else if (tmp.Contains("150"))
            {
                Data[Base++] = 0x06;
            }
            else if (tmp.Contains("160"))
            {
                Data[Base++] = 0x07;
            }
            else if (tmp.Contains("170"))
            {
                Data[Base++] = 0x08;
            }
            else if (tmp.Contains("180"))
            {
                Data[Base++] = 0x09;
            }
            else if (tmp.Contains("190"))
            {
                Data[Base++] = 0x0A;
            }
            else if (tmp.Contains("200"))
            {
                Data[Base++] = 0x0B;
            }
            else if (tmp.Contains("210"))
            {
                Data[Base++] = 0x0C;
            }
            else if (tmp.Contains("220"))
            {
                Data[Base++] = 0x0D;
            }
            else if (tmp.Contains("250"))
            {
                Data[Base++] = 0x0E;
            }
            else if (tmp.Contains("270"))
            {
                Data[Base++] = 0x0F;
            }
            else if (tmp.Contains("300"))
            {
                Data[Base++] = 0x10;
            }
            else
            {
                // An unmatched speed writes 0x09, the same byte as "180".
                Data[Base++] = 0x09;
            }
            Data[Base++] = 0x00;        // 予備

            Data[Base++] = 0x77;        // 動作設定119
            tmp = pIni.PaperOutBuzzer;

            // Contains is tested in the order N, O, C. "ON" holds both letters and writes 0x01
            // because "N" is tested first. No match writes 0x04.
            if (tmp.Contains("N"))
            {
                Data[Base++] = 0x01;
            }
            else if (tmp.Contains("O"))
            {
                Data[Base++] = 0x02;
            }
            else if (tmp.Contains("C"))
            {
                Data[Base++] = 0x03;
            }
            else
            {
                Data[Base++] = 0x04;
            }
            Data[Base++] = 0x00;        // 予備

            tmp = pIni.FuncLanguageSpec;

            // FuncLanguageSpec "D" leaves out the whole three-byte 0x7B entry, which makes the
            // block three bytes shorter.
            if (!tmp.Equals("D"))
            {        //機能対応　外字 対応
                Data[Base++] = 0x7B;
                tmp = pIni.LanguageSpec;

                // Tests use Contains in order, so for example "10" selects 0x00 because it
                // contains "0".
                if (tmp.Contains("0"))
                {
                    Data[Base++] = 0x00;
                }
                else if (tmp.Contains("1"))
                {
                    Data[Base++] = 0x01;
                }
                else if (tmp.Contains("2"))
                {
                    Data[Base++] = 0x02;
                }
                else if (tmp.Contains("3"))
                {
                    Data[Base++] = 0x03;
                }
                else if (tmp.Contains("4"))
                {
                    Data[Base++] = 0x04;
                }
                else if (tmp.Contains("5"))
                {
                    Data[Base++] = 0x05;
                }
                else
                {
                    Data[Base++] = 0x00;
                }

                Data[Base++] = 0x00;
            }

            Data[Base++] = 0x7C;        // リモート給紙スイッチブザー設定
            tmp = pIni.ErrorAlert;

            // Uses the same N, O, C order. An unmatched ErrorAlert writes 0x01, the same as "N".
            if (tmp.Contains("N"))
            {
                Data[Base++] = 0x01;
            }
            else if (tmp.Contains("O"))
            {
                Data[Base++] = 0x02;
            }
            else if (tmp.Contains("C"))
            {
                Data[Base++] = 0x03;
            }
            else
            {
                Data[Base++] = 0x01;       // スキップ
            }
            Data[Base++] = 0x00;        // 予備


            //ブザー関連を先扱いとする
            tmp = pIni.BuzzerRepetition;

            // The interval and repetition entries are left out entirely when BuzzerRepetition is
            // "D".
            if (!tmp.Equals("D"))
            {
                Data[Base++] = 0x7D;

                tmp = pIni.BuzzerInterval;

                // Contains is tested in order: "12" contains "1" and writes 0x01. An unmatched
                // value writes 0x02.
                if (tmp.Contains("1"))
                {
                    Data[Base++] = 0x01;
                }
                else if (tmp.Contains("2"))
                {
                    Data[Base++] = 0x02;
                }
                else if (tmp.Contains("3"))
                {
                    Data[Base++] = 0x03;
                }
                else if (tmp.Contains("4"))
                {
                    Data[Base++] = 0x04;
                }
                else if (tmp.Contains("5"))
                {
                    Data[Base++] = 0x05;
                }
                else
                {
                    Data[Base++] = 0x02;
                }
                Data[Base++] = 0x00;        // 予備

                Data[Base++] = 0x7E;
                tmp = pIni.BuzzerRepetition;

                // Contains is tested in order, so a value such as "10" matches the "0" branch
                // first.
                if (tmp.Contains("0") || tmp.Contains("Zero"))
                {
                    Data[Base++] = 0x00;
                }
                else if (tmp.Contains("1") || tmp.Contains("One"))
                {
                    Data[Base++] = 0x01;
                }
                else if (tmp.Contains("2") || tmp.Contains("Two"))
                {
                    Data[Base++] = 0x02;
                }
                else if (tmp.Contains("3") || tmp.Contains("Three"))
                {
                    Data[Base++] = 0x03;
                }
                else if (tmp.Contains("4") || tmp.Contains("Four"))
                {
                    Data[Base++] = 0x04;
                }
                else if (tmp.Contains("5") || tmp.Contains("Five"))
                {
                    Data[Base++] = 0x05;
                }
                else
                {
                    Data[Base++] = 0x03;
                }
                Data[Base++] = 0x00;
            }

            //電動アーム開閉連動設定情報、フィード連動設定情報(ADM仕様対応)
            if (pIni.DependCutCommand.Equals("T"))
            {
                // Here the cutter entry is three bytes inside the patched block, not a separately
                // framed block as in the generic builder.
                Data[Base++] = 0x7F;
                if (pIni.CuterMode.Equals("P"))
                {
                    Data[Base++] = 0x01;
                    Data[Base++] = 0x00;
                }
                else if (pIni.CuterMode.Equals("F"))
                {
                    Data[Base++] = 0x02;
                    Data[Base++] = 0x00;
                }
                else
                {
                    Data[Base++] = 0x00;
                    Data[Base++] = 0x00;
                }
            }

            // Patched after the cutter entry, so the optional 0x7B, buzzer and cutter entries all
            // count toward this length. For example, if sBase is 20 and Base is 50, the byte
            // becomes 28.
            Data[sBase] = (byte)(Base - sBase - 2);

            // 割り込みコマンド処理、明示的に設定データを送信したほうがよいとのことで
            if (isSerial)
            {
                // The serial blocks follow the same layout and Contains order as in the generic
                // builder.
                Data[Base++] = 0x1D;
                Data[Base++] = 0x28;
                Data[Base++] = 0x45;
                if (pIni.Protocol.Contains("2400"))
                {
                    Data[Base++] = 0x06;
                    Data[Base++] = 0x00;
                    Data[Base++] = 0x0B;
                    Data[Base++] = 0x01;
                    Data[Base++] = 0x32;        //2
                    Data[Base++] = 0x34;        // 4
                    Data[Base++] = 0x30;        // 0
                    Data[Base++] = 0x30;
                }
                else if (pIni.Protocol.Contains("4800"))
                {
                    Data[Base++] = 0x06;
                    Data[Base++] = 0x00;
                    Data[Base++] = 0x0B;
                    Data[Base++] = 0x01;
                    Data[Base++] = 0x34;
                    Data[Base++] = 0x38;
                    Data[Base++] = 0x30;
                    Data[Base++] = 0x30;
                }
                else if (pIni.Protocol.Contains("9600"))
                {
                    Data[Base++] = 0x06;
                    Data[Base++] = 0x00;
                    Data[Base++] = 0x0B;
                    Data[Base++] = 0x01;
                    Data[Base++] = 0x39;
                    Data[Base++] = 0x36;
                    Data[Base++] = 0x30;
                    Data[Base++] = 0x30;
                }
                else if (pIni.Protocol.Contains("19200"))
                {
                    Data[Base++] = 0x07;
                    Data[Base++] = 0x00;
                    Data[Base++] = 0x0B;
                    Data[Base++] = 0x01;
                    Data[Base++] = 0x31;
                    Data[Base++] = 0x39;
                    Data[Base++] = 0x32;
                    Data[Base++] = 0x30;
                    Data[Base++] = 0x30;
                }
                else if (pIni.Protocol.Contains("38400"))
                {
                    Data[Base++] = 0x07;
                    Data[Base++] = 0x00;
                    Data[Base++] = 0x0B;
                    Data[Base++] = 0x01;
                    Data[Base++] = 0x33;
                    Data[Base++] = 0x38;
                    Data[Base++] = 0x34;
                    Data[Base++] = 0x30;
                    Data[Base++] = 0x30;
                }
                else if (pIni.Protocol.Contains("57600"))
                {
                    Data[Base++] = 0x07;
                    Data[Base++] = 0x00;
                    Data[Base++] = 0x0B;
                    Data[Base++] = 0x01;
                    Data[Base++] = 0x35;
                    Data[Base++] = 0x37;
                    Data[Base++] = 0x36;
                    Data[Base++] = 0x30;
                    Data[Base++] = 0x30;
                }
                else
                {
                    Data[Base++] = 0x08;
                    Data[Base++] = 0x00;
                    Data[Base++] = 0x0B;
                    Data[Base++] = 0x01;
                    Data[Base++] = 0x31;
                    Data[Base++] = 0x31;
                    Data[Base++] = 0x35;
                    Data[Base++] = 0x32;
                    Data[Base++] = 0x30;
                    Data[Base++] = 0x30;
                }


                Data[Base++] = 0x1D;
                Data[Base++] = 0x28;
                Data[Base++] = 0x45;
                Data[Base++] = 0x03;
                Data[Base++] = 0x00;
                Data[Base++] = 0x0B;
                Data[Base++] = 0x02;
                if (pIni.Protocol.Contains("O,8,1,x") ||
                    pIni.Protocol.Contains("O,8,1,p") ||
                    pIni.Protocol.Contains("O,7,1,x") ||
                    pIni.Protocol.Contains("O,7,1,p"))
                {
                    Data[Base++] = 0x31;        //1
                }
                else if (pIni.Protocol.Contains("E,8,1,x") ||
                    pIni.Protocol.Contains("E,8,1,p") ||
                    pIni.Protocol.Contains("E,7,1,x") ||
                    pIni.Protocol.Contains("E,7,1,p"))
                {
                    Data[Base++] = 0x32;    //2
                }
                else
                {
                    Data[Base++] = 0x30;    //0
                }

                Data[Base++] = 0x1D;
                Data[Base++] = 0x28;
                Data[Base++] = 0x45;
                Data[Base++] = 0x03;
                Data[Base++] = 0x00;
                Data[Base++] = 0x0B;
                Data[Base++] = 0x03;
                Data[Base++] = 0x31;

                Data[Base++] = 0x1D;
                Data[Base++] = 0x28;
                Data[Base++] = 0x45;
                Data[Base++] = 0x03;
                Data[Base++] = 0x00;
                Data[Base++] = 0x0B;
                Data[Base++] = 0x04;
                if (pIni.Protocol.Contains("O,8,1,x") ||
                    pIni.Protocol.Contains("O,8,1,p") ||
                    pIni.Protocol.Contains("E,8,1,x") ||
                    pIni.Protocol.Contains("E,8,1,p") ||
                    pIni.Protocol.Contains("N,8,1,x") ||
                    pIni.Protocol.Contains("N,8,1,p"))
                {
                    Data[Base++] = 0x38;  // //8 rev.020
                }
                else
                {
                    Data[Base++] = 0x37;        //7
                }

            }

            // The closing block, written for every port type.
            Data[Base++] = 0x1D;
            Data[Base++] = 0x28;
            Data[Base++] = 0x45;
            Data[Base++] = 0x04;
            Data[Base++] = 0x00;
            Data[Base++] = 0x02;
            Data[Base++] = 0x4F;
            Data[Base++] = 0x55;
            Data[Base++] = 0x54;    //0x4F:'O' 0x55:'U' 0x54:'T'

            // pLength holds the total number of bytes written, which the caller uses as the send
            // length.
            pLength = Base;

            // Always returns true. The used length reaches the caller through pLength.
            return true;
        }
    }
}
