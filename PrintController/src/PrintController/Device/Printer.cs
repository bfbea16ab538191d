/*
 * Printer runs one printer device on behalf of up to two shared-object clients, a printer SO and a
 * drawer SO, and answers each of their requests with a Response. EnqueueRequest queues requests,
 * and each DoRequest call takes the next one and hands it to RequestExecuter, which picks a
 * handler by API and stamps the request's sequence number on the result. IsOnline and IsOpened are
 * state shared by every handler: Open sets both, the close paths clear them, and the DSR/CTS
 * checks and Reset set IsOnline from what the device reports. When both SOs are connected, open,
 * close and reset requests from the drawer SO are answered as successes without touching the
 * device. Writes from the drawer SO that start with a fixed byte prefix go to the device with no
 * online check. Responses and received telegrams go into separate queues, and each enqueue signals
 * the wait handle given to the constructor; the nested RJCollection keeps printer error flags
 * taken from status bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RequestObject;
using ResponseObject;
using SharedObject;
using PrintController.Common;
using System.Threading;
using PrintController.MyException;

namespace PrintController.Device
{
    /// <summary>
    /// Holds one device accessor with its request, response and received-telegram queues. It also
    /// holds the SO registrations, the online/open state and an error-flag tracker, and turns each
    /// dequeued request into a Response.
    /// </summary>
    public class Printer
    {
        // リセットでの待ち時間
        private readonly int G_RESET_WAITTIME = 5000;
        
        // リクエストキュー
        private RequestQueue requestQueue = new RequestQueue();
        // レスポンスキュー
        private ResponseQueue responseQueue = new ResponseQueue();
        // 電文レスポンスキュー
        private ResponseTelegramQueue responseTelegramQueue = new ResponseTelegramQueue();

        /// <summary>
        /// Created once in the constructor and kept for the printer's lifetime, so its error flags
        /// carry over between status updates; it is public so other code can feed it status bytes
        /// and query the flags.
        /// </summary>
        public RJCollection rJCollection;

        /// <summary>
        /// These shared response objects are reused on every call; GetResponse overwrites its
        /// fields and returns the same instance each time (CheckDSR and CheckCTS use their own).
        /// </summary>
        private static Response WRITE_RESPONSE = new Response() { Api = Response.ResponseApi.API_WRITE, IF = null, ApiResponse = false, DeviceException = null, ReceiveTelegram = null };
        private static Response DSR_RESPONSE = new Response() { Api = Response.ResponseApi.API_IS_ONLINE, IF = null, ApiResponse = false, DeviceException = null, ReceiveTelegram = null };
        private static Response CTS_RESPONSE = new Response() { Api = Response.ResponseApi.API_IS_POWER, IF = null, ApiResponse = false, DeviceException = null, ReceiveTelegram = null };
        /// <summary>
        /// GetResponse overwrites IF, ApiResponse and ReceiveTelegram on this one instance on every
        /// call. Any holder of an earlier returned reference therefore sees the newer values.
        /// </summary>
        internal static Response READ_RESPONSE = new Response() { Api = Response.ResponseApi.API_READ, IF = null, ApiResponse = false, DeviceException = null, ReceiveTelegram = null };

        /// <summary>
        /// Signalled right after every enqueue into the response queue and the received-telegram
        /// queue, so a consumer waiting on it wakes with an item already available.
        /// </summary>
        internal EventWaitHandle _responseTelegramQueue_Notifyer;

        /// <summary>
        /// Read and written by request handling, Read, the signal checks and Reset. It is volatile
        /// so each read sees the most recent write without taking a lock.
        /// </summary>
        internal volatile bool IsOnline;

        /// <summary>
        /// Lock object that guards only the DSR/CTS signal reads and the device reset; Open, Write,
        /// Read and Close call the device without taking it.
        /// </summary>
        private object PrinterCS = new object();

        /// <summary>
        /// Set only by a successful Open and cleared by the close paths. Open skips the device only
        /// when this and IsOnline are both true, because a signal check can make IsOnline true
        /// while this stays false.
        /// </summary>
        private bool IsOpened;
        public bool IsDrawerPortOpened;
        internal bool temp_dsr;

        /// <summary>
        /// Takes the wait handle that every later enqueue of a response or telegram will signal.
        /// The three queues are cleared before the handle is stored.
        /// </summary>
        public Printer(EventWaitHandle responseTelegramQueue_Notifyer)
        {
            requestQueue.ClearAllQueue();
            responseQueue.ClearAllQueue();
            responseTelegramQueue.ClearAllQueue();
            _responseTelegramQueue_Notifyer = responseTelegramQueue_Notifyer;
            rJCollection = new RJCollection();
        }

        // 対応デバイスインターフェース
        public IDeviceAccessor device { get; set; }

        /// <summary>
        /// 接続した(オープン済みの)SO情報
        /// </summary>
        private SoInformation PrinterSO;
        /// <summary>
        /// Each slot holds at most one SO of its type; registering another SO of the same type
        /// replaces the earlier one.
        /// </summary>
        private SoInformation DrawerSO;

        /// <summary>
        /// オープン済みのSO情報を登録する
        /// </summary>
        /// <param name="soInformation"></param>
        public void AddSoInfomation(SoInformation soInformation)
        {
            // The slot is chosen by the SO's type. An SO that is neither a printer SO nor a drawer
            // SO is ignored, and the early return makes the printer branch exclusive.
            if (soInformation.DeviceIF.SoType == SharedObject.SoType.PRINTER_SO)
            {
                this.PrinterSO = soInformation;
                return;
            }
            else if (soInformation.DeviceIF.SoType == SharedObject.SoType.DRAWER_SO)
            {
                this.DrawerSO = soInformation;
            }
        }

        /// <summary>
        /// Clears the slot by type alone and does not compare the passed object with the one
        /// registered, so removing any printer SO empties the printer slot.
        /// </summary>
        public void RemoveSoInfomation(SoInformation soInformation)
        {
            if (soInformation.DeviceIF.SoType == SharedObject.SoType.PRINTER_SO)
            {
                this.PrinterSO = null;
                return;
            }
            else if (soInformation.DeviceIF.SoType == SharedObject.SoType.DRAWER_SO)
            {
                this.DrawerSO = null;
            }
        }

        public bool IsConnectPrinterSO()
        {
            return this.PrinterSO != null;
        }

        public bool IsConnectDrwerSO()
        {
            return this.DrawerSO != null;
        }

        /// <summary>
        /// Builds a new list in fixed order, printer SO first and then drawer SO; with nothing
        /// registered the list is empty.
        /// </summary>
        public List<SoInformation> GetConnectSOs()
        {
            List<SoInformation> sos = new List<SoInformation>();
            if (IsConnectPrinterSO())
            {
                sos.Add(PrinterSO);
            }
            if (IsConnectDrwerSO())
            {
                sos.Add(DrawerSO);
            }

            return sos;
        }

        public void Dispose()
        {
            device.Dispose();
        }

        public IDeviceAccessor GetDeviceAccessor()
        {
            return this.device;
        }

        /// <summary>
        /// リクエストをリクエスト待ち行列に積む
        /// </summary>
        /// <param name="request"></param>
        public void EnqueueRequest(Request request)
        {
            this.requestQueue.EnqueueRequest(request);
        }

        /// <summary>
        /// リクエストを実行してレスポンスを応答する
        /// </summary>
        public Response DoRequest(List<SoInformation> sos)
        {
            Request request;
            // When nothing was dequeued the request stays null, and null is returned without
            // running any handler.
            this.requestQueue.DequeueRequest(out request);
            
            if (request == null)
            {
                return null;
            }

            // An exception thrown from RequestExecuter, such as for an unknown API, is not caught
            // here and reaches the caller.
            Response response = RequestExecuter(request, sos);
            // The response carries the request's sequence number so the caller can match it with
            // the request. A close by the controller itself has no response.
            if (response != null)
            {
                response.SequenceNumber = request.SequenceNumber;
            }
            
            return response;
        }

        /// <summary>
        /// リクエスト待ち行列に入っている数をかえす
        /// </summary>
        public int CountRequests()
        {
            return this.requestQueue.Count();
        }

        /// <summary>
        /// レスポンス用の電文をレスポンス待ち行列に積む
        /// </summary>
        public void EnqueueResponseTelegram(Telegram telegram)
        {
            // The telegram is queued before the handle is set so that a woken consumer finds it.
            this.responseTelegramQueue.EnqueueResponseTelegram(telegram);
            _responseTelegramQueue_Notifyer.Set();
        }

        /// <summary>
        /// レスポンスをレスポンス待ち行列に積む
        /// </summary>
        public void EnqueueResponse(Response response, SoInformation soInformation)
        {
            // The response is stored paired with the SO it is addressed to, so whoever dequeues it
            // knows where to send it.
            this.responseQueue.EnqueueResponse(new KeyValuePair<Response, SoInformation>(response, soInformation));
            _responseTelegramQueue_Notifyer.Set();
        }

        /// <summary>
        /// レスポンスをレスポンス待ち行から取り出す
        /// </summary>
        public void DequeueResponse(out KeyValuePair<Response, SoInformation> response)
        {
            this.responseQueue.DequeueResponse(out response);
        }

        /// <summary>
        /// Returns true only when the request comes from a drawer SO and the list holds both a
        /// printer SO and a drawer SO. For example, sos = [printer, drawer] with a request from the
        /// drawer gives true, while sos = [drawer] or a request from the printer gives false. The
        /// count test is implied by the two Exists checks.
        /// </summary>
        private bool IsRequestFromDrawerSOandConnectPrinterSOandDrwerSO(SoInformation soInformation, List<SoInformation> sos)
        {
            int numOfSOs = sos.Count;
            bool is_from_drawerSO = soInformation.DeviceIF.SoType == SoType.DRAWER_SO; //ドロワー用のSOからの要求？
            bool is_printerSO_connected = sos.Exists(x => x.DeviceIF.SoType == SoType.PRINTER_SO);
            bool is_drawerSO_connected = sos.Exists(x => x.DeviceIF.SoType == SoType.DRAWER_SO);

            if ((numOfSOs >= 2) && is_from_drawerSO && is_printerSO_connected && is_drawerSO_connected)
            {
                LogManager.logger.Info("接続済みSOがドロワとプリンターで要求がドロワSOからの要求です。");
                return true;
            }
            return false;
        }

        /// <summary>
        /// オープン実行
        /// </summary>
        /// <returns>実行結果</returns>
        private Response Open(SoInformation soInformation, List<SoInformation> sos)
        {
            LogManager.logger.Info("プリンタOpen実行");

            // In that case the drawer SO's open succeeds without opening the device, and IsOnline
            // and IsOpened keep their values.
            if (IsRequestFromDrawerSOandConnectPrinterSOandDrwerSO(soInformation, sos))
            {
                LogManager.logger.Info("プリンタOpenをバイパスします。");
                return new Response() { Api = Response.ResponseApi.API_OPEN, IF = soInformation, ApiResponse = true, ReceiveTelegram = null };
            }

            // Already open and online: success is returned without reopening. If IsOpened is true
            // but a failed signal check cleared IsOnline, execution goes on and the device is
            // opened again.
            if (IsOnline == true && IsOpened == true)
            {
                LogManager.logger.Error("Open済みのため、Open未実施で終了");
                return new Response() { Api = Response.ResponseApi.API_OPEN, IF = soInformation, ApiResponse = true, ReceiveTelegram = null }; ;
            }
            
            try
            {
                // The flags are set only after Open returns without throwing. If it throws, both
                // keep their previous values and the catch reports failure.
                this.device.Open(soInformation);

                LogManager.logger.Info("Open成功");
                IsOnline = true;
                IsOpened = true;

                Response response = new Response()
                {
                    Api = Response.ResponseApi.API_CONNECTED_PRINTER_OPEN,
                    ApiResponse = true,
                    IF = soInformation
                };

                // Before returning the open result, a separate API_CONNECTED_PRINTER_OPEN notice
                // for the same SO is sent through the pipe client. An exception from SendData also
                // ends in the catch below, after the flags have already been set.
                PipeClient.Instance.SendData(response, soInformation);

                return new Response()
                {
                    Api = Response.ResponseApi.API_OPEN,
                    IF = soInformation,
                    ReceiveTelegram = null,
                    DeviceException = null,
                    ApiResponse = true
                };
            }
            catch (Exception ex)
            {
                // A failure carries the exception's full type name and its stack trace, not its
                // message.
                return new Response()
                {
                    Api = Response.ResponseApi.API_OPEN,
                    IF = soInformation,
                    ApiResponse = false,
                    DeviceException = new ExceptionWrapper()
                    {
                        ExceptionName = ex.GetType().FullName,
                        ExceptionDetail = ex.StackTrace
                    }
                };
            }
        }

        /// <summary>
        /// Returns true only when the array has at least ten bytes and its first ten equal the
        /// fixed sequence below, compared one by one. Bytes after the tenth are not examined, and a
        /// null or shorter array gives false.
        /// </summary>
        bool isREADVALI(Byte[] binary) 
        {
            if (binary == null || binary.Length < 10) return false;

            int i = 0;
            if (binary[i++] != 0x1d) return false;
            if (binary[i++] != 0x65) return false;
            if (binary[i++] != 0x52) return false;
            if (binary[i++] != 0x45) return false;
            if (binary[i++] != 0x41) return false;
            if (binary[i++] != 0x44) return false;
            if (binary[i++] != 0x56) return false;
            if (binary[i++] != 0x41) return false;
            if (binary[i++] != 0x52) return false;
            if (binary[i++] != 0x49) return false;

            return true;
        }

        /// <summary>
        /// Write実行
        /// </summary>
        /// <returns>実行結果</returns>
        private Response Write(Request request, List<SoInformation> sos)
        {
            LogManager.logger.Info("Write実行");
            // A drawer-SO write that starts with that sequence, made while both SOs are connected,
            // goes straight to the device with no online check and no exception handling. Any
            // other drawer-SO write takes the normal path below.
            if (IsRequestFromDrawerSOandConnectPrinterSOandDrwerSO(request.IF, sos) && isREADVALI(request.RequestTelegram.TelegramArray)) 
            {
                this.device.Write(request.RequestTelegram);
                return new Response() { Api = Response.ResponseApi.API_WRITE, IF = request.IF, ApiResponse = true, ReceiveTelegram = null };
            }

            // Writes are refused while offline; the refusal is a failed response carrying the name
            // "InvalidOperationException" and is not thrown.
            if (!IsOnline)
            {
                LogManager.logger.Error("デバイス未オープン");
                return new Response()
                {
                    Api = Response.ResponseApi.API_WRITE,
                    IF = request.IF,
                    ApiResponse = false,
                    DeviceException = new ExceptionWrapper()
                    {
                        ExceptionName = "InvalidOperationException",
                        ExceptionDetail = "デバイス未オープン"
                    },
                    ReceiveTelegram = null
                };
            }

            try
            {
                var length = request.RequestTelegram.TelegramArray.Length;

                // The full outgoing telegram is logged before it is written, so the log shows it
                // even if the write then fails.
                LogManager.Dump(LogManager.Level.INF, request.RequestTelegram.TelegramArray, "Write電文");
                this.device.Write(request.RequestTelegram);

                return new Response() { Api = Response.ResponseApi.API_WRITE, IF = request.IF, ApiResponse = true, ReceiveTelegram = null };
            }
            catch (Exception ex)
            {
                LogManager.logger.Error("Write失敗");
                LogManager.logger.Error(ex);
                return new Response()
                {
                    Api = Response.ResponseApi.API_WRITE,
                    IF = request.IF,
                    ApiResponse = false,
                    DeviceException = new ExceptionWrapper()
                    {
                        ExceptionName = ex.GetType().FullName,
                        ExceptionDetail = ex.StackTrace
                    },
                    ReceiveTelegram = null
                };
            }
        }

        /// <summary>
        /// Read実行
        /// </summary>
        /// <returns>受信電文</returns>
        public Telegram Read()
        {
            // Read is not reached through RequestExecuter. It returns null when offline, when the
            // device gives null or an empty telegram, and when reading throws, so a caller cannot
            // tell these cases apart.
            if (!IsOnline)
            {
                return null;
            }

            try
            {
                Telegram readTelegram = this.device.Read();
                if (readTelegram == null || readTelegram.TelegramArray.Length == 0)
                {
                    return null;
                }

                if (readTelegram != null)
                {
                    LogManager.Dump(LogManager.Level.INF, readTelegram.TelegramArray, "Read電文");
                }

                return readTelegram;
            }
            catch (Exception ex)
            {
                LogManager.logger.Error("Read失敗");
                LogManager.logger.Error(ex);                
                return null;
            }
        }

        /// <summary>
        /// Closes on behalf of an SO and answers with an API_CLOSE response; the parameterless
        /// overload serves closes that have no SO.
        /// </summary>
        private Response CloseDevice(SoInformation soInformation, List<SoInformation> sos)
        {
            try
            {
                if (IsRequestFromDrawerSOandConnectPrinterSOandDrwerSO(soInformation, sos))
                {
                    LogManager.logger.Info("プリンタCloseをバイパスします。");
                    return new Response() { Api = Response.ResponseApi.API_CLOSE, IF = soInformation, ApiResponse = true, ReceiveTelegram = null };
                }

                // If either flag is false, both are cleared and a failure is returned without
                // calling device.Close.
                if (!IsOnline  || !IsOpened)
                {
                    IsOnline = false;
                    IsOpened = false;
                    LogManager.logger.Error("未オープン状態でクローズ呼び出し");
                    return new Response() { Api = Response.ResponseApi.API_CLOSE, IF = soInformation, ApiResponse = false, DeviceException = new ExceptionWrapper() { ExceptionName = "InvalidOperationException", ExceptionDetail = "未オープン状態でクローズ呼び出し" } };
                }

                LogManager.logger.Info("Close実行");
                this.device.Close();
                IsOnline = false;
                IsOpened = false;
                LogManager.logger.Info("Close成功");

                return new Response() { Api = Response.ResponseApi.API_CLOSE, IF = soInformation, ReceiveTelegram = null, DeviceException = null, ApiResponse = true };
            }
            catch (Exception ex)
            {
                LogManager.logger.Error("Close失敗");
                LogManager.logger.Error(ex);
                // On an exception only IsOnline is cleared and IsOpened keeps its value. A later
                // Open still reopens the device, since it skips only when both flags are true.
                IsOnline = false;
                return new Response()
                {
                    Api = Response.ResponseApi.API_CLOSE,
                    IF = soInformation,
                    ReceiveTelegram = null,
                    DeviceException = new ExceptionWrapper() { ExceptionName = ex.GetType().FullName, ExceptionDetail = ex.StackTrace },
                    ApiResponse = false
                };
            }
        }


        /// <summary>
        /// Used for closes with no SO attached and returns nothing. Unlike the other overload it
        /// checks only IsOnline, so it also closes when IsOpened is false, and on an exception it
        /// clears both flags.
        /// </summary>
        public void CloseDevice()
        {
            try
            {
                if (!IsOnline)
                {
                    LogManager.logger.Error("未オープン状態でクローズ呼び出し");
                    return;
                }

                LogManager.logger.Info("Close実行");
                this.device.Close();

                IsOnline = false;
                IsOpened = false;

                LogManager.logger.Info("Close成功");
            }
            catch (Exception ex)
            {
                LogManager.logger.Error("Close失敗");
                LogManager.logger.Error(ex);
                IsOnline = false;
                IsOpened = false;
            }
        }


        /// <summary>
        /// The DSR signal read decides IsOnline: true sets it, false clears it. The device read is
        /// made under PrinterCS so it cannot overlap a CTS read or a reset.
        /// </summary>
        internal Response CheckDSR(SoInformation soInformation)
        {
            // A response of its own per check: a queued reply must keep its IF while the main loop checks again.
            Response DSR_RESPONSE = new Response() { Api = Response.ResponseApi.API_IS_ONLINE };
            try
            {
                bool dsr;

                lock (PrinterCS)
                {
                    dsr = this.device.CheckDSRSignal();
                }

                if (dsr)
                {
                    IsOnline = true;
                }
                else
                {
                    IsOnline = false;
                    LogManager.logger.Info("DSRチェック失敗");
                }

                DSR_RESPONSE.ApiResponse = dsr;
                DSR_RESPONSE.IF = soInformation;

                return DSR_RESPONSE;
            }
            catch (Exception ex)
            {
                // An exception counts as offline: IsOnline is cleared and the response records the
                // exception's type name and stack trace.
                LogManager.logger.Error("DSRチェック例外失敗");
                LogManager.logger.Error(ex);
                IsOnline = false;
                DSR_RESPONSE.ApiResponse = false;
                DSR_RESPONSE.IF = soInformation;
                DSR_RESPONSE.DeviceException = new ExceptionWrapper()
                {
                    ExceptionName = ex.GetType().FullName,
                    ExceptionDetail = ex.StackTrace
                };
                DSR_RESPONSE.ReceiveTelegram = null;

                return DSR_RESPONSE;
            }
        }

        /// <summary>
        /// The same as CheckDSR but with the CTS signal and an API_IS_POWER response. On an
        /// exception IsOnline is left unchanged instead of being cleared.
        /// </summary>
        internal Response CheckCTS(SoInformation soInformation)
        {
            Response CTS_RESPONSE = new Response() { Api = Response.ResponseApi.API_IS_POWER };
            try
            {
                bool cts;

                lock (PrinterCS)
                {
                    cts = this.device.CheckCTSSignal();
                }

                if (cts)
                {
                    IsOnline = true;
                }
                else
                {
                    IsOnline = false;
                    LogManager.logger.Error("CTSチェック失敗");
                }

                CTS_RESPONSE.ApiResponse = cts;
                CTS_RESPONSE.IF = soInformation;

                return CTS_RESPONSE;
            }
            catch (Exception ex)
            {
                LogManager.logger.Error("CTSチェック例外失敗");
                LogManager.logger.Error(ex);
                CTS_RESPONSE.ApiResponse = false;
                CTS_RESPONSE.IF = soInformation;
                CTS_RESPONSE.DeviceException = new ExceptionWrapper()
                {
                    ExceptionName = ex.GetType().FullName,
                    ExceptionDetail = ex.StackTrace
                };
                CTS_RESPONSE.ReceiveTelegram = null;

                return CTS_RESPONSE;
            }
        }


        /// <summary>
        /// The reset flag passed to the device comes from the first telegram byte in
        /// RequestExecuter. A drawer-SO reset made while both SOs are connected is bypassed as a
        /// success.
        /// </summary>
        private Response Reset(SoInformation soInformation, List<SoInformation> sos, bool IsDeviceEnabled)
        {
            try
            {
                LogManager.logger.Info("リセット実行");
                if (IsRequestFromDrawerSOandConnectPrinterSOandDrwerSO(soInformation, sos))
                {
                    LogManager.logger.Info("プリンタResetをバイパスします。");
                    return new Response() { Api = Response.ResponseApi.API_RESET, IF = soInformation, ApiResponse = true, ReceiveTelegram = null };
                }
                lock (PrinterCS)
                {
                    // The reset runs under PrinterCS. Once it returns, IsOnline is set true
                    // whatever it was before.
                    this.device.Reset(IsDeviceEnabled);
                }
                IsOnline = true;
                return new Response() { Api = Response.ResponseApi.API_RESET, IF = soInformation, ApiResponse = true };
            }
            catch (DeviceDisconnectException)
            {
                // A disconnect clears IsOnline and also queues an API_DISCONNECT_CONNECTION
                // response with IsPrinterOnline false for the same SO; that enqueue signals the
                // notifier. A failed reset is still returned.
                IsOnline = false;
                EnqueueResponse(new Response() { Api = Response.ResponseApi.API_DISCONNECT_CONNECTION, IF = soInformation, IsPrinterOnline = false }, soInformation);//リトライ防止
                return new Response() { Api = Response.ResponseApi.API_RESET, IF = soInformation, ApiResponse = false };
            }
            catch (Exception ex)
            {
                // Any other exception is logged and reported as a failed reset, with IsOnline left
                // unchanged.
                LogManager.logger.Error("リセット例外失敗");
                LogManager.logger.Error(ex);
                return new Response() { Api = Response.ResponseApi.API_RESET, IF = soInformation, ApiResponse = false };
            }
        }

        private Response RequestExecuter(Request request, List<SoInformation> sos)
        {
            // Only open, close, write and reset go through the drawer bypass check. The signal
            // checks, drawer-open check and connected-SO query answer any SO directly, and an API
            // not listed here throws InvalidOperationException.
            switch (request.Api)
            {
                case Request.RequestApi.API_OPEN:
                    LogManager.logger.Trace("PortOpen呼び出し");
                    return Open(request.IF, sos);
                case Request.RequestApi.API_CLOSE:
                    LogManager.logger.Trace("PortClose呼び出し");
                    // A close with no SO attached comes from the controller itself; it closes the
                    // port without a response.
                    if (request.IF == null)
                    {
                        LogManager.logger.Info("PrinterControllerによるクローズ");
                        CloseDevice();
                        return null;
                    }
                    else
                    {
                        return CloseDevice(request.IF, sos);
                    }
                case Request.RequestApi.API_WRITE:
                    LogManager.logger.Trace("Write呼び出し");
                    return Write(request, sos);
                case Request.RequestApi.API_DSR:
                    LogManager.logger.Trace("CheckDSR呼び出し");
                    return CheckDSR(request.IF);
                case Request.RequestApi.API_CTS:
                    LogManager.logger.Trace("CheckCTS呼び出し");
                    return CheckCTS(request.IF);
                case Request.RequestApi.API_RESET:
                    LogManager.logger.Trace("Reset呼び出し");
                    // The reset is enabled only when a telegram is present and its first byte is
                    // 0x01. For example [0x01, 0x00] gives true, while [0x00] or a missing
                    // telegram gives false.
                    bool deviceEnabled = false;
                    if (request.RequestTelegram != null)
                    {
                        deviceEnabled = (request.RequestTelegram.TelegramArray[0] == 0x01);
                    }
                    else
                    {
                        deviceEnabled = false;
                    }

                    return Reset(request.IF, sos, deviceEnabled);
                case Request.RequestApi.API_DRAWER_OPEN_CHECK:
                    LogManager.logger.Trace("CheckDrawerOpen呼び出し");
                    return GetDrawerOpenedFlag(request.IF);

                case Request.RequestApi.API_CONNECTED_SO:
                    LogManager.logger.Trace("ConnectedSO呼び出し");
                    return CheckConnectedSO(request.IF, sos);                
                default:
                    throw new InvalidOperationException("呼び出すAPIが想定外: " + request.Api.ToString());
            }
        }

        /// <summary>
        /// Reports whether the given list holds a printer SO and a drawer SO. The answer always has
        /// ApiResponse true, even when the list is empty and both flags are false.
        /// </summary>
        private Response CheckConnectedSO(SoInformation soInformation, List<SoInformation> sos)
        {
            ConnectedSO connectedInfo = new ConnectedSO();
            connectedInfo.IsConnectedPrinterSO = sos.Exists(x => x.DeviceIF.SoType == SoType.PRINTER_SO);
            connectedInfo.IsConnectedDrawerSO = sos.Exists(x => x.DeviceIF.SoType == SoType.DRAWER_SO);
            return new Response()
            {
                Api = Response.ResponseApi.API_CONNECTED_SO,
                ApiResponse = true,
                IF = soInformation,
                ConnectedSOInfo = connectedInfo
            };
        }

        /// <summary>
        /// Returns IsDrawerPortOpened as ApiResponse, as set from outside this class; no device
        /// access happens here.
        /// </summary>
        private Response GetDrawerOpenedFlag(SoInformation soInformation)
        {
            return new Response()
            {
                Api = Response.ResponseApi.API_DRAWER_OPEN_CHECK,
                ApiResponse = this.IsDrawerPortOpened,
                IF = soInformation
            };
        }

        /// <summary>
        /// Takes one received telegram off the queue and reports it through the shared
        /// READ_RESPONSE. A telegram gives ApiResponse true with that telegram, and an empty
        /// dequeue (null) gives ApiResponse false with no telegram.
        /// </summary>
        private Response GetResponse(SoInformation soInformation)
        {
            Telegram telegram;
            
            this.responseTelegramQueue.DequeueResponseTelegram(out telegram);
            
            if (telegram != null)
            {
                READ_RESPONSE.IF = soInformation;
                READ_RESPONSE.ApiResponse = true;
                READ_RESPONSE.ReceiveTelegram = telegram;
                return READ_RESPONSE;
            }
            else
            {
                READ_RESPONSE.IF = soInformation;
                READ_RESPONSE.ApiResponse = false;
                READ_RESPONSE.ReceiveTelegram = null;
                return READ_RESPONSE;
            }
        }

        /// <summary>
        /// Keeps printer error flags between calls. CheckStatusUpdate updates them from status
        /// bytes and reports a return to the error-free state, and QueryErrorStatus says whether
        /// any error is currently set.
        /// </summary>
        public class RJCollection {
            private string m_PrinterName;
            private SoType m_SoType;

            bool m_CoverOpen; //カバーオープン
            bool m_RecEmpty; //紙無し
            bool m_RecHeadTempError; //印字ヘッド温度エラー
            bool m_FatalError; //致命的なエラー 
            bool m_BlackMarkError; //ブラックマークエラー 
            bool m_CutterJamError; //カッターエラー  FP2000のみ 
            bool m_PaperOutWait; //紙切れなう
            bool m_ErrRecover; //エラー復帰中

            public RJCollection() {
                m_CoverOpen = false;
                m_RecEmpty = false;
                m_RecHeadTempError = false;
                m_FatalError = false;
                m_BlackMarkError = false;
                m_CutterJamError = false;
                m_PaperOutWait = false;
                m_ErrRecover = false;
            }

            /// <summary>
            /// Returns true only when a recognised status reply changes at least one flag and
            /// leaves every error flag clear. For example, with the cover flagged open, bytes
            /// {0x00, 0x00, 0x00, 0x0F} clear it and return true; if the cover is then seen open
            /// again, the flag is set but false is returned because an error is active.
            /// </summary>
            public bool CheckStatusUpdate(Byte[] pData, SoInformation soInformation) {
                byte uStatus1, uStatus2, uStatus3;
                bool bStatusChanged;
                bool bCoverChanged, bRecEmptyChanged, bRecHeadTempErrorChanged, bCutterJamErrorChanged, bBlackMarkErrorChanged, bOutOfServiceChanged, bFatalErrorChanged;

                // The printer name and SO type are stored before the length check, so they are
                // updated even for data that is too short.
                m_PrinterName = soInformation.DeviceIF.PrinterName;
                m_SoType = soInformation.DeviceIF.SoType;
                // At least four bytes are needed: three status bytes and, in the fourth, the reply
                // kind. Shorter data leaves every flag untouched and returns false.
                if (pData.Length < 4)
                {
                    return false;
                }
                uStatus1 = pData[0];
                uStatus2 = pData[1];
                uStatus3 = pData[2];

                //ステータスの変化を検出する
                bStatusChanged = false;
                bCoverChanged = false;
                bRecEmptyChanged = false;
                bRecHeadTempErrorChanged = false;
                bCutterJamErrorChanged = false;
                bBlackMarkErrorChanged = false;
                bOutOfServiceChanged = false;
                bFatalErrorChanged = false;

                //ステータスの取得要求に対する応答かどうか
                switch (pData[3])
                {
                    case 0x4F:  //'O' ステータス取得
                    case 0x2F:// '/' ステータス取得要求応答
                    case 0x0F:  //周期的なステータス取得要求応答 
                        //カバーオープンチェック(入力データがEnableならCoverOpen)
                        if ((uStatus1 & 0x20) != 0)
                        {
                            if (m_CoverOpen == false)
                            {
                                m_CoverOpen = true;
                                bStatusChanged = true;
                                bCoverChanged = true;
                            }
                        }
                        else
                        {
                            if (m_CoverOpen == true)
                            {
                                m_CoverOpen = false;
                                bStatusChanged = true;
                                bCoverChanged = true;
                            }
                        }


                        //紙無しチェック
                        if ((uStatus3 & 0x0c) == 0x0c)
                        {
                            if (m_RecEmpty == false)
                            {
                                m_RecEmpty = true;
                                bStatusChanged = true;
                                bRecEmptyChanged = true;
                            }
                        }
                        else
                        {
                            if (m_RecEmpty == true)
                            {
                                m_RecEmpty = false;
                                bStatusChanged = true;
                                bRecEmptyChanged = true;
                            }
                        }

                        

                        //オートカッター位置復帰失敗検出
                        if ((uStatus2 & 0x20) == 0x20)
                        {
                            if(m_FatalError == false)
                            {
                                bStatusChanged = true;
                                m_FatalError = true;
                                bFatalErrorChanged = true;
                            }
                        }
                        else if (m_FatalError == true)
                        {
                            bStatusChanged = true;
                            m_FatalError = false;
                            bFatalErrorChanged = true;
                        }
                        //印字ヘッド温度エラー
                        if (((uStatus2 & 0x40) == 0x40) && ((uStatus1 & 0x20) == 0))
                        {
                            if (m_RecHeadTempError == false)
                            {
                                bStatusChanged = true;
                                m_RecHeadTempError = true;
                                bRecHeadTempErrorChanged = true;
                            }
                        }
                        else if (((uStatus2 & 0x40) == 0) && ((uStatus1 & 0x20) == 0))
                        {
                            if (m_RecHeadTempError == true)
                            {
                                bStatusChanged = true;
                                m_RecHeadTempError = false;
                                bRecHeadTempErrorChanged = true;
                            }
                        }

                        // A name containing one of the listed model strings selects the cutter
                        // check, and any other name selects the black mark check. Only one of
                        // those two flags is examined per call, so the other keeps whatever value
                        // it had.
                        if (m_PrinterName.Contains("FP2000") || m_PrinterName.Contains("FP2100") || m_PrinterName.Contains("FP2200") || m_PrinterName.Contains("FP2000L")) 
                        {
                            //カッターエラー検出
                            if ((uStatus2 & 0x08) != 0)
                            {
                                if (m_CutterJamError == false)
                                {
                                    m_CutterJamError = true;
                                    bStatusChanged = true;
                                    bCutterJamErrorChanged = true;
                                }
                            }
                            else
                            {
                                if (m_CutterJamError == true)
                                {
                                    m_CutterJamError = false;
                                    bStatusChanged = true;
                                    bCutterJamErrorChanged = true;
                                }
                            }
                        }
                        else
                        {
                            //ブラックマークエラー検出
                            if ((uStatus2 & 0x04) != 0)
                            {
                                if (m_BlackMarkError == false)
                                {
                                    m_BlackMarkError = true;
                                    bStatusChanged = true;
                                    bBlackMarkErrorChanged = true;
                                }
                            }
                            else
                            {
                                if (m_BlackMarkError == true)
                                {
                                    m_BlackMarkError = false;
                                    bStatusChanged = true;
                                    bBlackMarkErrorChanged = true;
                                }
                            }
                        }
                        // Every branch that marks a specific flag as changed also sets
                        // bStatusChanged, so the change test holds exactly when bStatusChanged
                        // does. The all-clear test uses the stored flags, including ones not
                        // examined in this call.
                        if (m_CoverOpen == false &&
                            m_RecEmpty == false &&
                            m_RecHeadTempError == false &&
                            m_BlackMarkError == false &&
                            m_CutterJamError == false &&
                            m_FatalError == false &&
                            (bStatusChanged == true || bCoverChanged == true || bRecEmptyChanged == true || bRecHeadTempErrorChanged == true || bBlackMarkErrorChanged == true || bOutOfServiceChanged == true || bFatalErrorChanged == true))
                        {
                            // On a return to the error-free state, the recovery flag is cleared
                            // unless the paper-out wait flag is set.
                            if (m_ErrRecover == true && m_PaperOutWait == false)
                            {
                                m_ErrRecover = false;
                            }
                            return true;
                        }
                        break;
                    default:
                        break;
                }
                return false;
            }

            //APIのクエリ中エラー確認呼び出し
            public bool QueryErrorStatus()
            {
                // True if any of the six error flags is set, as last stored by CheckStatusUpdate;
                // the paper-out wait and recovery flags are not considered.
                bool bStatus;
                bStatus = false;
                if(m_BlackMarkError == true)
                {
                    bStatus = true;
                }
                if(m_RecEmpty == true)
                {
                    bStatus = true;
                }
                if(m_CoverOpen == true)
                {
                    bStatus = true;
                }
                if(m_RecHeadTempError == true)
                {
                    bStatus = true;
                }
                if(m_CutterJamError == true)
                {
                    bStatus = true;
                }
                if(m_FatalError == true)
                {
                    bStatus = true;
                }
                return bStatus;
            }
        }
    }
}
