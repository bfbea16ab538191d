/*
 * Keeps one process-wide registry of open printers, keyed by printer name plus connection
 * interface name, and drives their request, read and response cycles. CreatePrinterInstance builds
 * a Printer with a USB, LAN or serial accessor and attaches service objects to it, while
 * RemovePrinterInstance disposes the Printer and drops it. DoRequestAllDevice sends each printer's
 * queued requests to its device and queues any result, then signals the auto-reset event that
 * WaitForQueueingResponse waits on before SendAllResponse hands the results to tasks that send
 * them. ReadAllDevice polls line signals, drawer status and received telegrams and sends each
 * change or telegram over the pipe to every service object bound to that printer. A failed send
 * closes that service object.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using PrintController.Common;

namespace PrintController.Device
{
    /// <summary>
    /// デバイスマネージャ
    /// </summary>
    public class DeviceManager
    {
        /// <summary>
        /// メインスレッドのリクエスト処理完了を通知するイベント
        /// </summary>
        public EventWaitHandle SORegistNotify = new EventWaitHandle(false, EventResetMode.AutoReset);

        /// <summary>
        /// SendAllResponseスレッドのレスポンス送信処理完了を通知するイベント
        /// </summary>
        internal EventWaitHandle responseTelegramQueue_Notifyer = new EventWaitHandle(true, EventResetMode.AutoReset);

        /// <summary>
        /// スレッドセーフにするためのオブジェクト
        /// </summary>
        private Object DeviceManagerCS = new Object();

        // 自身（シングルトンインスタンス）
        private static DeviceManager deviceManager = new DeviceManager();
        private DeviceManager() { /* 外部からのインスタンス化を抑止する */ }

        /// <summary>
        /// このインスタンスを取得します。
        /// </summary>
        public static DeviceManager Instance { get { return deviceManager; } }

        /// <summary>
        /// 接続中のデバイスインスタンスを保管
        /// key    ：型名＋接続IF種別
        /// *例）FP2000Ethernet
        /// value  ：Printerインスタンス 
        /// </summary>
        public ConcurrentDictionary<string, Printer> OpenedDevices = new ConcurrentDictionary<string, Printer>();

        /// <summary>
        /// レスポンスキューへの格納通知を最大1秒待つ
        /// </summary>
        internal void WaitForQueueingResponse()
        {
            // Waits at most 1000 ms and returns either way. The event starts signalled and resets
            // itself, so the first call returns at once and each later call consumes one Set from
            // EnqueueResponse. Several Sets before a wait count as one.
            responseTelegramQueue_Notifyer.WaitOne(1000);
        }

        /// <summary>
        /// 全Printerが保持するリクエスト数を返却
        /// </summary>
        /// <returns>リクエスト数</returns>
        public int CountRequest()
        {
            // Adds up the queued request counts of every printer in the registry; with no printers
            // open the result is 0.
            int count = 0;
            foreach (KeyValuePair<String, Printer> printer in Instance.OpenedDevices)
            {
                count += printer.Value.CountRequests();
            }
            return count;
        }

        /// <summary>
        /// Printerインスタンスを生成（SxD2oへのリクエストキューも生成する）
        /// サービスオブジェクトがSxD2oにRegistTelegram発行時に使用される。
        /// </summary>
        /// <param name="soInformation">サービスオブジェクト情報</param>
        public void CreatePrinterInstance(SharedObject.SoInformation soInformation)
        {
            LogManager.logger.Info("Printerインスタンス生成実行");
            // The Printer is built before the duplicate check and shares this manager's response
            // event.
            Printer printer = new Printer(responseTelegramQueue_Notifyer);
            //接続機器名によって、インスタンスを振り分ける
            String deviceName = soInformation.DeviceIF.PrinterName + soInformation.DeviceIF.ConnectionIF.ToString();
            // The key is PrinterName followed by the ConnectionIF name; for example, a printer
            // named "P" over Ethernet gives "PEthernet". Every lookup in this class builds the key
            // the same way, so two service objects for the same printer and interface share one
            // Printer.
            if (Instance.OpenedDevices.ContainsKey(deviceName))
            {
                // 既に生成済
                LogManager.logger.Info("Printerインスタンス生成不要");
                // An existing Printer just gains another service object; no new accessor or port
                // is opened on this path.
                Instance.OpenedDevices[deviceName].AddSoInfomation(soInformation);
                return;
            }
            // Only USB, Ethernet and Serial get an accessor; any other interface value throws
            // InvalidOperationException before anything is registered.
            switch (soInformation.DeviceIF.ConnectionIF)
            {
                case SharedObject.ConnectionInterface.USB:
                    #region デバイスインスタンス生成
                    printer.device = new USBAccessor(soInformation);
                    #endregion デバイスインスタンス生成
                    break;
                case SharedObject.ConnectionInterface.Ethernet:
                    #region デバイスインスタンス生成
                    // The LAN accessor opens its port and pings the device in its constructor, so
                    // this line already reaches the network.
                    printer.device = new LANAccessor(soInformation);
                    #endregion デバイスインスタンス生成
                    break;
                case SharedObject.ConnectionInterface.Serial:
                    #region デバイスインスタンス生成
                    printer.device = new SerialPortAccessor(soInformation);
                    #endregion デバイスインスタンス生成
                    break;
                default:
                    throw new InvalidOperationException("IFの文字列が不正");
            }


            // デバイスインスタンス情報をPrinterクラスに登録
            printer.device.DeviceIF = soInformation.DeviceIF;
            LogManager.logger.Info(soInformation.DeviceIF.ConnectionIF.ToString() + "インタフェースで接続開始");

            // printerインスタンスリストへ登録
            Printer registered = Instance.OpenedDevices.GetOrAdd(deviceName, printer);
            // GetOrAdd covers a race with another caller that also passed the ContainsKey check.
            // If that caller's Printer won, the one built here is disposed and the service object
            // is attached to the winner instead.
            Boolean result = ReferenceEquals(registered, printer);
            if (!result) { printer.Dispose(); }
            registered.AddSoInfomation(soInformation);
            // SORegistNotify is set only when this call added the Printer, so a waiter on it wakes
            // once per new device rather than once per service object.
            if (result) { SORegistNotify.Set(); LogManager.logger.Info("Printerインスタンス生成成功"); }
        }

        /// <summary>
        /// Printerインスタンスを削除
        /// </summary>
        /// <param name="soInformation"></param>
        public void RemovePrinterInstance(SharedObject.SoInformation soInformation)
        {
            LogManager.logger.Info("Printerインスタンス削除実行");
            // The same lock is taken by SendAllResponse, so responses are not taken from a Printer
            // while it is being disposed and removed here.
            lock (DeviceManagerCS)
            {
                String deviceName = soInformation.DeviceIF.PrinterName + soInformation.DeviceIF.ConnectionIF.ToString();
                Printer openedPrinter;
                if (Instance.OpenedDevices.TryGetValue(deviceName, out openedPrinter))
                {
                    // Disposal comes before removal. When the key is missing, both steps are
                    // skipped and the call only logs that no removal was needed.
                    openedPrinter.Dispose();
                }

                Printer printer;
                if (Instance.OpenedDevices.TryRemove(deviceName, out printer))
                {
                    LogManager.logger.Info("Printerインスタンス削除成功");
                    return;
                }
                LogManager.logger.Info("Printerインスタンス削除不要");
                return;
            }
        }

        /// <summary>
        /// Printer固有のキューへリクエストオブジェクトを格納する
        /// </summary>
        /// <param name="request">リクエストオブジェクト</param>
        public void EnqueueRequest(RequestObject.Request request)
        {
            // まず格納するPrinterを検索する。
            Printer storePrinter = GetPrinter(request);
            // GetPrinter returns null only after all of its lookups miss, so a request for a
            // printer that was never created fails here with InvalidOperationException instead of
            // being queued.
            if (storePrinter == null)
            {
                throw new InvalidOperationException("Printerが未オープンです");
            }

            storePrinter.EnqueueRequest(request);
        }

        /// <summary>
        /// OpenedDevices内のPrinterが持つリクエストキューのリクエストに対応するデバイスへリクエストを格納する。
        /// </summary>
        public void DoRequestAllDevice()
        {
            // OpenされているDeviceへRequest要求格納要求を行う
            foreach (KeyValuePair<String, Printer> printer in Instance.OpenedDevices)
            {
                #region Printerが持つリクエストキューのリクエストを実際にデバイスへ送信
                // The service objects are looked up fresh for each printer, so DoRequest sees the
                // set currently bound to it.
                List<SharedObject.SoInformation> sos = InstanceHolder.Instance.FindSos(printer.Value);
                ResponseObject.Response edRsp = DoRequest(printer.Value, sos);
                // A null result means this printer produced no response in this pass; nothing is
                // queued and the 1 ms pause is skipped.
                if (edRsp != null)
                {
                    // リクエストの結果、対象IFの情報をレスポンスオブジェクトに設定してレスポンスキューへ格納する。
                    Instance.EnqueueResponse(edRsp, edRsp.IF, printer.Value);
                    Thread.Sleep(1); // 同一スレッド内で動くので、ビジーループにならない様に、少し待ち時間を入れてあげる
                }
                #endregion Printerが持つリクエストキューのリクエストを実際にデバイスへ送信
            }
        }

        /// <summary>
        /// PrinterのCmdリストへレスポンスオブジェクトを追加
        /// </summary>
        /// <param name="response">リスポンス用オブジェクト</param>
        /// <param name="printer">登録対象Printer</param>
        private void EnqueueResponse(ResponseObject.Response response, SharedObject.SoInformation soInformation, Printer printer)
        {
            // The response is stored together with the service object it is addressed to. Setting
            // the event afterwards lets a waiter in WaitForQueueingResponse return before its 1000
            // ms timeout.
            printer.EnqueueResponse(response, soInformation);
            // SendAllResponseスレッドのレスポンス送信処理を開始させるための、イベントを送出する
            responseTelegramQueue_Notifyer.Set();
        }

        /// <summary>
        /// デバイスがレスポンスとして返却するテレグラムをレスポンスキューへ格納する
        /// </summary>
        /// <param name="response">レスポンス用テレグラム</param>
        /// <param name="printer">登録対象Printer</param>
        private void EnqueueResponseTelegram(SharedObject.Telegram response, Printer printer)
        {
            printer.EnqueueResponseTelegram(response);
        }

        /// <summary>
        /// PrinterのCmdListに格納されているコマンドを送信し、レスポンスを返却する
        /// </summary>
        /// <param name="printer">処理対象Printer</param>
        /// <returns>レスポンスオブジェクト</returns>
        private ResponseObject.Response DoRequest(Printer printer, List<SharedObject.SoInformation> sos)
        {
            return printer.DoRequest(sos);
        }

        /// <summary>
        /// このインスタンスが保持する全デバイス（リストに積まれている分）に対して
        /// テレグラムが受信できているのか、ReadQueueをチェックしていく。
        /// </summary>
        public void ReadAllDevice()
        {
            List<SharedObject.SoInformation> sos;
            foreach (KeyValuePair<String, Printer> printerDevice in Instance.OpenedDevices)
            {
                sos = InstanceHolder.Instance.FindSos(printerDevice.Value);

                SharedObject.Telegram readTelegram;
                // Serial ports report readiness through DSR; every other interface goes through
                // CheckCTS and the Printer's IsOnline flag.
                if (!(printerDevice.Value.device.DeviceIF.ConnectionIF.Equals(SharedObject.ConnectionInterface.Serial)))
                {
                    // IsOnline is sampled before CheckCTS so that a change made by that call can
                    // be detected. Only a transition is broadcast, never the steady state.
                    bool isOnline = printerDevice.Value.IsOnline;
                    ResponseObject.Response rdCTSRsp = printerDevice.Value.CheckCTS(null);

                    if (printerDevice.Value.IsOnline != isOnline)
                    {
                        foreach (SharedObject.SoInformation soInformation in sos)
                        {
                            // One response object is reused for every service object, with IF
                            // rewritten just before each send.
                            rdCTSRsp.IF = soInformation;
                            LogManager.logger.Trace("レスポンスオブジェクト送信");
                            LogManager.logger.Trace(" SO ID: {0}", soInformation.SOID);
                            LogManager.logger.Trace(" API: {0}", rdCTSRsp.Api.ToString());
                            LogManager.logger.Trace(" Result: {0}", rdCTSRsp.ApiResponse.ToString());
                            try
                            {
                                ResponseObject.PipeClient.Instance.SendData(rdCTSRsp, soInformation);
                            }
                            catch (Exception)
                            {
                                LogManager.logger.Error(" SendData失敗のためSO IDを削除: {0}", soInformation.SOID);
                                // A failed send closes that service object, and the loop carries
                                // on with the remaining ones.
                                InstanceHolder.Instance.CloseUnusedDevice(soInformation);

                            }
                        }
                    }
                }
                else
                {
                    //シリアルであれば
                    ResponseObject.Response rdDsrRsp = printerDevice.Value.CheckDSR(null);
                    sos = InstanceHolder.Instance.FindSos(printerDevice.Value);

                    // temp_dsr holds the last DSR result that was sent, so a message goes out only
                    // when the new result differs. For example, false then true sends once, and a
                    // second true sends nothing.
                    if (rdDsrRsp.ApiResponse != printerDevice.Value.temp_dsr)
                    {
                        printerDevice.Value.temp_dsr = rdDsrRsp.ApiResponse;
                        foreach (SharedObject.SoInformation soInformation in sos)
                        {
                            LogManager.logger.Trace("レスポンスオブジェクト送信");
                            LogManager.logger.Trace(" SO ID: {0}", soInformation.SOID);
                            LogManager.logger.Trace(" API: {0}", rdDsrRsp.Api.ToString());
                            LogManager.logger.Trace(" Result: {0}", rdDsrRsp.ApiResponse.ToString());

                            rdDsrRsp.IF = soInformation;
                            try
                            {
                                ResponseObject.PipeClient.Instance.SendData(rdDsrRsp, soInformation);
                            }
                            catch (Exception)
                            {
                                LogManager.logger.Error(" SendData失敗のためSO IDを削除: {0}", soInformation.SOID);
                                InstanceHolder.Instance.CloseUnusedDevice(soInformation);
                            }
                        }
                    }
                }

                // Each pass takes at most one telegram from the printer's read queue, plus any
                // extra pieces the loop below pulls in to complete a status block.
                readTelegram = ReadDevice(printerDevice.Value);
                if (readTelegram != null)
                {
                    bool tmpDrawerPortOpened;
                    // UpdateDrawerStatus returns false when a status block is cut off at the end
                    // of the buffer. The next queued piece is then appended and the whole buffer
                    // is checked again, until a check passes or the read queue is empty.
                    while (true)
                    {
                        // The drawer state is sampled before each check, so the comparison after
                        // the loop reflects only the change made by the last check.
                        tmpDrawerPortOpened = printerDevice.Value.IsDrawerPortOpened;
                        if (UpdateDrawerStatus(readTelegram, printerDevice.Value))
                        {
                            break;
                        }

                        SharedObject.Telegram readTelegram2 = ReadDevice(printerDevice.Value);
                        if (readTelegram2 == null)
                        {
                            break;
                        }
                        readTelegram.AppendTelegram(readTelegram2.TelegramArray);
                    }

                    // Only a change of drawer state is reported: a Hardware response whose
                    // ApiResponse is the new open flag, built fresh for each service object.
                    if (tmpDrawerPortOpened != printerDevice.Value.IsDrawerPortOpened)
                    {
                        foreach (SharedObject.SoInformation soInformation in sos)
                        {
                            ResponseObject.Response rdDrawerSignalRsp = new ResponseObject.Response
                            {
                                Api = ResponseObject.Response.ResponseApi.Hardware,
                                IF = soInformation,
                                ApiResponse = printerDevice.Value.IsDrawerPortOpened
                            };

                            LogManager.logger.Trace("レスポンスオブジェクト送信");
                            LogManager.logger.Trace(" API: {0}", rdDrawerSignalRsp.Api.ToString());
                            LogManager.logger.Trace(" Result: {0}", rdDrawerSignalRsp.ApiResponse.ToString());

                            try
                            {
                                ResponseObject.PipeClient.Instance.SendData(rdDrawerSignalRsp, soInformation);
                            }
                            catch (Exception)
                            {
                                LogManager.logger.Error(" SendData失敗のためSO IDを削除: {0}", soInformation.SOID);
                                InstanceHolder.Instance.CloseUnusedDevice(soInformation);
                            }
                        }
                    }

                    // The status check runs only when exactly one service object is bound and it
                    // is a PosMonitorServer. If CheckStatusUpdate reports a change for it, the
                    // device is reset with false. A reset failure is only logged and no response
                    // is sent.
                    if ((sos.Count == 1) &&
                        (sos.Exists(x => x.DeviceIF.SoType == SharedObject.SoType.PosMonitorServer)))
                    {
                        SharedObject.SoInformation sharedObject = sos.Find(x => x.DeviceIF.SoType == SharedObject.SoType.PosMonitorServer);
                        if ((sharedObject != null)
                            &&
                            (printerDevice.Value.rJCollection.CheckStatusUpdate(readTelegram.TelegramArray, sharedObject))
                            )
                        {
                            try
                            {
                                printerDevice.Value.device.Reset(false);
                            }
                            catch
                            {
                                LogManager.logger.Error("リセット失敗");
                                //リセット失敗
                                //レスポンスは返さない。
                            }
                        }
                    }
                }

                // Printer.READ_RESPONSE is a single shared object. Its fields are filled here, IF
                // is set per service object before each send, and all three fields are cleared
                // after the loop so no telegram or target is left in it.
                if (readTelegram != null)
                {
                    Printer.READ_RESPONSE.ApiResponse = true;
                    Printer.READ_RESPONSE.ReceiveTelegram = readTelegram;

                    foreach (SharedObject.SoInformation soInformation in sos)
                    {
                        Printer.READ_RESPONSE.IF = soInformation;

                        LogManager.logger.Trace("レスポンスオブジェクト送信");
                        LogManager.logger.Trace(" SO ID: {0}", soInformation.SOID);
                        LogManager.logger.Trace(" API: {0}", Printer.READ_RESPONSE.Api.ToString());
                        LogManager.logger.Trace(" Result: {0}", Printer.READ_RESPONSE.ApiResponse.ToString());
                        LogManager.logger.Info("：送信■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■" + soInformation.SOID.ToString());
                        try
                        {
                            ResponseObject.PipeClient.Instance.SendData(Printer.READ_RESPONSE, soInformation);
                        }
                        catch (Exception)
                        {
                            InstanceHolder.Instance.CloseUnusedDevice(soInformation);

                        }
                    }
                    Printer.READ_RESPONSE.IF = null;
                    Printer.READ_RESPONSE.ApiResponse = false;
                    Printer.READ_RESPONSE.ReceiveTelegram = null;
                }
            }
        }

        /// <summary>
        /// レスポンス受信時、ドロア状態を格納
        /// </summary>
        /// <param name="telegram"></param>
        /// <param name="printer"></param>
        /// <returns>true:終了、または最後のデータが18またはBだった場合、ステータスを更新すると同時に終了 false:最後のデータが18またはBじゃなかったので次のテレグラムを格納するために終了</returns>
        private bool UpdateDrawerStatus(SharedObject.Telegram telegram, Printer printer)
        {
            // Treats the first byte equal to 0x10 or 0x14 as the start of a four-byte status
            // block. A buffer with no such byte leaves message null and counts as handled.
            var buf = telegram.TelegramArray;
            byte[] message = null;

            while (buf.Length != 0)
            {
                var offset = Array.FindIndex(buf, x => x == 0x10 || x == 0x14);
                if (offset == -1) // ステータスなし
                {
                    break;
                }
                // A block that starts within the last three bytes cannot be complete, and
                // returning false makes ReadAllDevice append the next read. For example, a 6-byte
                // buffer with the marker at index 3 gives 3 + 4 = 7 > 6.
                if (offset + 4 > buf.Length)
                {
                    // ステータスに満たないデータジャストだった場合
                    return false;
                }

                if (buf[offset] == (byte)'7') // データ中の0x10と0x100を間違って拾わないように
                {
                    return true;
                }

                try
                {
                    message = new[] {buf[offset], buf[offset+1], buf[offset+2], buf[offset+3]};
                }
                catch (IndexOutOfRangeException)
                {
                    return false;
                }
                break;
            }

            if (message == null) // ライトしたテレグラムの応答を待っているときは何もしない
            {
                return true;
            }

            // The drawer flag changes only when the low four bits of the fourth byte are all set,
            // or when bit 0x08 of that byte is clear; other blocks are accepted without an update.
            // Bit 0x04 of the first byte then decides the state, so {0x14, x, x, 0x0F} sets
            // IsDrawerPortOpened to false and {0x10, x, x, 0x0F} sets it to true.
            if ((message[3] & 0x0F) == 0x0F || (message[3] & 0x08) == 0x00)
            {
                LogManager.Dump(LogManager.Level.INF, message, 0, message.Length, "DrawerOpenedステータス更新");

                if ((message[0] & 0x04) != 0) // Close時に自己取消信号がきて、ずっと1になってるパターンが初期不良で出てた
                {
                    printer.IsDrawerPortOpened = false;
                }
                else
                {
                    printer.IsDrawerPortOpened = true;
                }
            }

            return true;
        }

        /// <summary>
        /// 全Printerディテール→レスポンスキューより
        /// 全レスポンスオブジェクトを返却
        /// </summary>
        public void SendAllResponse()
        {
            // Holding DeviceManagerCS keeps RemovePrinterInstance from disposing a printer while
            // its responses are being taken.
            lock (DeviceManagerCS)
            {
                #region 全デバイスのレスポンスキューに溜まったレスポンスを返却する

                foreach (KeyValuePair<String, Printer> printer in Instance.OpenedDevices)
                {
                    // response is declared inside the loop, so each task below captures its own
                    // pair rather than whichever pair comes last.
                    KeyValuePair<ResponseObject.Response, SharedObject.SoInformation> response;
                    // Only one response per printer is taken on each call. A pair with a null Key
                    // means that printer's queue was empty.
                    printer.Value.DequeueResponse(out response);
                    if (response.Key == null)
                    {
                        continue;
                    }
                    try
                    {
                        // The send runs on a thread-pool task, so this method does not wait on the
                        // pipe. Send errors are handled inside the task; the outer catch only
                        // covers starting it.
                        System.Threading.Tasks.Task.Factory.StartNew(() =>
                        {
                            // The service object is looked up again at send time, and the response
                            // is dropped when it is no longer registered.
                            if (InstanceHolder.Instance.FindSosFromSOInfomation(response.Value))
                            {
                                LogManager.logger.Trace("レスポンスオブジェクト送信");
                                LogManager.logger.Trace(" SO ID: {0}", response.Value.SOID);
                                LogManager.logger.Trace(" API: {0}", response.Key.Api.ToString());
                                LogManager.logger.Trace(" Result: {0}", response.Key.ApiResponse.ToString());

                                try
                                {
                                    ResponseObject.PipeClient.Instance.SendData(response.Key, response.Value);
                                }
                                catch (Exception)
                                {
                                    InstanceHolder.Instance.CloseUnusedDevice(response.Value);
                                }
                            }
                        });
                    }
                    catch (Exception e)
                    {
                        LogManager.logger.Error(e);
                    }
                    // The 1 ms sleep runs only for printers that had a response, because the empty
                    // case continues past it.
                    System.Threading.Thread.Sleep(1);
                }
                #endregion 全デバイスのレスポンスキューに溜まったレスポンスを返却する
                return;
            }
        }

        /// <summary>
        /// PrinterからReadメソッド経由でテレグラムを取り出す
        /// </summary>
        /// <param name="printer">処理対象Printer</param>
        private SharedObject.Telegram ReadDevice(Printer printer)
        {
            return printer.Read();
        }

        /// <summary>
        /// リクエスト情報に対応するPrinterを返却
        /// </summary>
        /// <param name="request">対象リクエスト</param>
        /// <returns>リクエスト格納対象Printer 見つからない場合はnull</returns>
        private Printer GetPrinter(RequestObject.Request request)
        {
            // Builds the same name key as CreatePrinterInstance, taken from the request's service
            // object information.
            String deviceName = request.IF.DeviceIF.PrinterName + request.IF.DeviceIF.ConnectionIF.ToString();

            //全力で拾いに行こうとしてなかなか返却できないことがあるので、255回まで調べる
            for (int i = 0; i < 255; ++i)
            {
                // TryGetValue is retried up to 255 times with no delay, and the first non-null
                // Printer is returned. If every attempt misses, the method returns null.
                Printer printer;
                Instance.OpenedDevices.TryGetValue(deviceName, out printer);
                if (printer != null)
                {
                    return printer;
                }
            }
            return null;
        }
    }
}
