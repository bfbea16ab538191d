/*
 * Queues drawer output, flattens it into a byte buffer and passes it on, and manages the
 * connection through the per-path AsyncOutputMonitor. Output puts an entry on the priority or
 * normal queue. GetSendQueue takes the oldest entry, priority first, and flattens its tokens.
 * DoDataOutputThread records fMode entries on the wait queue before SendData appends the
 * confirmation sequence and reads the response. Connect opens the port and polls CTS or DSR with
 * bounded retries, and RestorePrinter maps the reply to a reset into a status code. Some flags are
 * properties that take a private lock on each read and write.
 */
using Microsoft.PointOfService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections.Concurrent;

namespace DorteTor.PointOfService.CashDrawerSO
{
    public partial class CommDevice
    {
        //***********************************プライベート変数宣言***********************************
        private string DevicePath;
        private NLogManager NLogManager;
        //************************************************************************

        long m_SendErrorCode;

        private CashDrawerService m_pCashDrawer;

        private bool m_KillDataOutputThread;
        private bool m_KillSendThread;
        private bool m_KillRecvThread;
        private bool m_KillPowerCheckThread;

        private string m_DeviceName;
        
        /// <summary>
        /// Codes that callers pass as Output's target; Output copies the value into
        /// SENDQUEUEDATA.target without checking it.
        /// </summary>
        public static readonly int M_COMMTARGET_PRINTER  = 1;
        public static readonly int M_COMMTARGET_DRAWER   = 2;

        /// <summary>
        /// Each get and set takes m_IsPowerOnCS around _PowerOn; that lock object comes from a
        /// field initializer, so it already exists when the constructor assigns through this
        /// property.
        /// </summary>
        private bool m_PowerOn
        {
            get
            {
                lock (m_IsPowerOnCS)
                {
                    return _PowerOn;
                }
            }

            set
            {
                lock (m_IsPowerOnCS)
                {
                    _PowerOn = value;
                }
            }
        }

        // シリアル通信設定
        public bool m_fParallel;
        public bool m_fSerial;
        public bool m_fResrtCmdSend;
        public bool _PowerOn;
        private bool m_KillDataOutputThreadSerial;
        private bool m_KillSendThreadSerial;
        private bool m_KillPowerCheckThreadSerial;
        private bool m_KillRecvThreadSerial;

        // パラレル通信設定
        private bool m_KillDataOutputThreadParallel;

        private bool m_IsSuspendStandby;
        private bool m_IsSuspendStandbyWait;

        // USBファンクション
        public bool m_IsUSB = true;
        public SharedPort m_SharedPort = new SharedPort();
        private AtomicQueue<TOKEN> m_USBRedBufQueue;

        private bool m_IsDataSended;
        private bool m_IsConfrimDataReceived;
        private bool m_DisposeData;

        private bool m_IsRemainData;
        private long lRemainIdx;
        private long lRemainDataSize;
        private byte[] m_RemainData;

        private bool _IsDitectPowerOffStatus;
        /// <summary>
        /// Lock-guarded like m_PowerOn; SendData sets it to false before each send.
        /// </summary>
        private bool m_IsDitectPowerOffStatus
        {
            get
            {
                lock(m_DitectPowerOffStatusCS)
                {
                    return _IsDitectPowerOffStatus;
                }
            }

            set
            {
                lock(m_DitectPowerOffStatusCS)
                {
                    _IsDitectPowerOffStatus = value;
                }
            }
        }

        private bool _RestorePrinterDone;
        private bool m_RestorePrinterDone
        {
            get
            {
                lock(m_RestorePrinterCS)
                {
                    return _RestorePrinterDone;
                }
            }

            set
            {
                lock(m_RestorePrinterCS)
                {
                    _RestorePrinterDone = value;
                }
            }
        }

        private bool m_CheckPrinterIdle;
        private bool m_CheckPrinterIdleStack;
        private int m_SendTimeout;

        /// <summary>
        /// Output adds at the head of the priority or normal queue and GetSendQueue removes from
        /// the tail, so each queue is served oldest first; m_PrintWaitQueue receives fMode entries
        /// from DoDataOutputThread.
        /// </summary>
        private AtomicQueue<SENDQUEUEDATA> m_DataSendQueue = new AtomicQueue<SENDQUEUEDATA>();
        private AtomicQueue<SENDQUEUEDATA> m_NormalSendQueue = new AtomicQueue<SENDQUEUEDATA>();
        private AtomicQueue<SENDQUEUEDATA> m_PriorSendQueue = new AtomicQueue<SENDQUEUEDATA>();
        private AtomicQueue<PRINTWAITDATA> m_PrintWaitQueue = new AtomicQueue<PRINTWAITDATA>();

        private RJCollection m_rjCol;

        private char[] m_szCommName = new char[256];
        private char[] m_szCommInitStr = new char[256];
        private char[] m_szProtocol = new char[256];
        private char[] m_szID = new char[256];
        private char[] m_szResetTimeout = new char[256];
        private string m_strNVRAMSize;
        private INI_INF pIni;

        private bool m_fDataRecovery;
        private bool m_fIsOnlineRecover;
        private int m_lResetTimeout;
        private bool m_fResetFail;

        private object m_hMultiFontDLL;
        public long m_LastOutputID;
        private object m_DitectPowerOffStatusCS = new object();
        private object m_IsPowerOnCS = new object();
        private object m_RestorePrinterCS = new object();
        private object m_lInsNo = null;
        public uint m_BTNextOpenTime;
        public bool m_BTDrawerStatus;
        public volatile bool m_BTReopening = false;
        public volatile bool m_BTDontReopen = false;

        /// <summary>
        /// Starts in the state StatusInitialize restores (output ID 1, power on, data sent and
        /// confirmed, no send error) and defaults to parallel rather than serial.
        /// </summary>
        public CommDevice(CashDrawerService pCashDrawer, RJCollection pRJCollection, INI_INF pIniInf, string devicePath, NLogManager logger)
        {
            DevicePath = devicePath;
            m_pCashDrawer = pCashDrawer;
            NLogManager = logger;
            m_fParallel = true;
            m_fSerial = false;
            m_LastOutputID = 1;
            m_PowerOn = true;
            m_IsDataSended = true;
            m_IsConfrimDataReceived = true;
            m_DisposeData = false;
            m_SendErrorCode = 0;
            m_RestorePrinterDone = false;
            m_rjCol = pRJCollection;
            pIni = pIniInf;
            m_IsDitectPowerOffStatus = false;
            m_IsSuspendStandby = false;
            m_IsSuspendStandbyWait = true;
            m_fIsOnlineRecover = false;
            m_fResrtCmdSend = false;
            m_fResetFail = false;
            m_hMultiFontDLL = null;
            m_BTNextOpenTime = 0;
            m_BTDrawerStatus = false;
        }

        /// <summary>
        /// A List-backed queue whose mutating methods lock CS. AddHead inserts at index 0 and
        /// RemoveTail takes the last element, so pairing them gives first-in, first-out order.
        /// position counts adds minus tail removals, and IsEmpty reads Count without the lock.
        /// </summary>
        private class AtomicQueue<T>
        {
            private object CS = new object();

            private List<T> m_Queue = new List<T>();

            public int position { get; private set; }

            public AtomicQueue()
            {
            }

            public bool IsEmpty()
            {
                if (m_Queue.Count == 0)
                {
                    return true;
                }
                return false;
            }
            public T RemoveTail()
            {
                lock (CS)
                {
                    // Enumerable.Last throws InvalidOperationException on an empty list, so
                    // callers check IsEmpty first, as GetSendQueue does.
                    T value = m_Queue.Last<T>();
                    m_Queue.RemoveAt(m_Queue.Count - 1);
                    this.position--;
                    return value;
                }
            }
            public void AddHead(T data)
            {
                lock (CS)
                {
                    m_Queue.Insert(0, data);
                    position++;
                }
            }

            public void AddTail(T data)
            {
                lock (CS)
                {
                    m_Queue.Add(data);
                    position++;
                }
            }

            /// <summary>
            /// Returns the element at the index position held before the call and leaves position
            /// one higher; the List indexer throws ArgumentOutOfRangeException when position is not
            /// below Count.
            /// </summary>
            public T GetNext()
            {
                lock (CS)
                {
                    this.position++;
                    return m_Queue[this.position - 1];
                }
            }

            /// <summary>
            /// The decrement and the +1 cancel, so GetPrev(3) returns the element at index 3;
            /// position is not changed.
            /// </summary>
            public T GetPrev(int pos)
            {
                lock (CS)
                {
                    pos--;
                    return m_Queue[pos + 1];
                }
            }
        }

        /// <summary>
        /// Builds a token container with an empty list; GetSendQueue later calls funcESCCallBack
        /// and flattens TokenList.
        /// </summary>
        public SENDTOKEN MakeSendToken(Microsoft.PointOfService.PrinterStation station, RJDevice pObject, pfuncESCCallBack pfuncESCCallBack)
        {
            return new SENDTOKEN
            {
                TokenList = new List<TOKEN>(),
                Station = station,
                pObject = pObject,
                funcESCCallBack = pfuncESCCallBack
            };
        }

        /// <summary>
        /// When pbData is given, it is copied into the new entry's pData with CopyTo, which needs
        /// that array to exist and to hold at least pbData.Length bytes. When pbData is null, the
        /// token data is kept and GetSendQueue flattens it later.
        /// </summary>
        internal long Output(int target, SENDTOKEN pTokenData, bool fMode, int prior, int notify, ref long lNotify, byte[] pbData)
        {
            SENDQUEUEDATA pSendData = new SENDQUEUEDATA();

            pSendData.target = target;

            if (pbData == null)
            {
                pSendData.pTokenData = pTokenData;
            }
            else
            {
                pbData.CopyTo(pSendData.pData, 0);
            }

            // AssignOutputID returns 1, so every entry and the returned value carry output ID 1.
            var OutputID = AssignOutputID();
            pSendData.OutputID = OutputID;
            pSendData.fMode = fMode;

            // Priority 0 is queued ahead of normal traffic; both paths hand the taken entry to the
            // output step.
            if (prior == 0)
            {
                // The entry passed on is whatever GetSendQueue picks, the oldest priority entry if
                // any, so it need not be the one just added.
                m_PriorSendQueue.AddHead(pSendData);
                DoDataOutputThread(GetSendQueue());
            }
            else
            {
                m_NormalSendQueue.AddHead(pSendData);
                var pSendQueue = GetSendQueue();
                DoDataOutputThread(pSendQueue);
            }

            return OutputID;
        }

        /// <summary>
        /// Returns null when both queues are empty, setting the service state to Idle. It also
        /// returns null when the tokens flatten to zero bytes, and then the removed entry is
        /// dropped.
        /// </summary>
        private SENDQUEUEDATA GetSendQueue()
        {
            AtomicQueue<TOKEN> pSendToken = new AtomicQueue<TOKEN>();

            SENDQUEUEDATA pSendQueue = null;

            if (!m_PriorSendQueue.IsEmpty())
            {
                pSendQueue = m_PriorSendQueue.RemoveTail();
            }
            else if (!m_NormalSendQueue.IsEmpty())
            {
                pSendQueue = m_NormalSendQueue.RemoveTail();
            }

            if (pSendQueue == null)
            {
                m_pCashDrawer.m_State = Microsoft.PointOfService.ControlState.Idle;
            }

            if (pSendQueue == null)
            {
                return null;
            }

            if (pSendQueue.pTokenData != null)
            {
                // The callback runs with 1 before TokenListAllDataSize is read, so any change it
                // makes to the token is seen below.
                pSendQueue.pTokenData.funcESCCallBack(1, pSendQueue.pTokenData);
                if (pSendQueue.pTokenData.TokenListAllDataSize > 0)
                {
                    pSendQueue.pData = new byte[pSendQueue.pTokenData.TokenListAllDataSize];
                    pSendQueue.lLen = 0;

                    int pos = 0;
                    // List.Reverse works in place, so TokenList stays reversed and bytes are
                    // packed from the last token to the first. Tokens of 3 and 5 bytes added in
                    // that order, with a size of 8, put the 5-byte token in bytes 0–4 and the
                    // 3-byte one in 5–7.
                    pSendQueue.pTokenData.TokenList.Reverse();
                    foreach (TOKEN token in pSendQueue.pTokenData.TokenList)
                    {
                        // Token 502's data goes to DoUpdateFirmware, which returns 0 without
                        // acting, and adds no bytes to the buffer.
                        if (token.Token == 502)
                        {
                            byte[] FName = token.pData;
                            DoUpdateFirmware(FName);
                        }
                        else if (token.lDataLen > 0)
                        {
                            // Array.Copy throws ArgumentException if the token lengths add up to
                            // more than TokenListAllDataSize.
                            Array.Copy(token.pData, 0, pSendQueue.pData, pos, token.lDataLen);
                            pos += (int)token.lDataLen;
                            pSendQueue.lLen = pos;
                        }
                    }
                    if (pSendQueue.lLen == 0)
                    {
                        return null;
                    }
                }
                else
                {
                    pSendQueue.pData = null; //pbDataは以前のpSendQueueのpDataかもしれないので元データがNULLなら、nullを設定する。
                    pSendQueue.lLen = 0; //データがNULLなら、以前のpSendQueueのpDatalLenは無効
                }
            }

            return pSendQueue;
        }


        //--------変数宣言------
        public static readonly int G_PrintERSTATUSSIZE = 4;

        // The drawer has no firmware update (UpdateFirmware fails with Illegal), so a firmware token does nothing.
        private int DoUpdateFirmware(byte[] pFNamewk)
        {
            return 0;
        }

        internal void RecvDataInisitlaize()
        {
        }
        /// <summary>
        /// The LAN and USB branches are chosen by pIni.fLAN and pIni.fUSB, and fSerial decides
        /// whether DSR is polled at the end.
        /// </summary>
        internal void Connect(string port, string protocol, bool fParallel, bool fSerial, bool fUSB, string iD, string resetTimeout)
        {
            // int.Parse throws FormatException if SendTimeouts is not numeric, before any port
            // work starts.
            m_SendTimeout = int.Parse(pIni.SendTimeouts);
            m_fParallel = fParallel;

            // LAN opens the port, requests a CTS check, then polls CTS up to 11 times with 10 ms
            // sleeps between, about 100 ms, before failing as Offline. It returns without the
            // port-open and DSR steps below.
            if (pIni.fLAN)
            {
                int tryCount = 0;
                //通信先IPアドレス・ポート番号設定
                AsyncOutputMonitor.Instance(DevicePath).MakePortOpenRequest(DevicePath);
                AsyncOutputMonitor.Instance(DevicePath).MakeCTSCheckRequest(DevicePath);
                while (true)
                {
                    if (QueryCTSSignal())
                    {
                        break;
                    }

                    if (tryCount >= 10)
                    {
                        throw new PosControlException("Power OFF", ErrorCode.Offline);
                    }
                    ++tryCount;
                    Thread.Sleep(10);
                }
                return;
            }
            // USB polls CTS up to 4 times with 100 ms sleeps between, about 300 ms, and on success
            // continues to the common port open.
            if (pIni.fUSB)
            {
                int tryCount = 0;
                while (true)
                {
                    if (QueryCTSSignal())
                    {
                        break;
                    }

                    if (tryCount >= 3)
                    {
                        throw new PosControlException("Power OFF", ErrorCode.Offline);
                    }
                    ++tryCount;
                    Thread.Sleep(100);
                }
            }

            //内部的にシリアルかパラレルする
            int setOpenTryCount = 0;
            // MakePortOpenRequest is tried up to 4 times, 10 ms apart; a fourth false result ends
            // with Failure rather than Offline.
            while (true)
            {
                if (AsyncOutputMonitor.Instance(DevicePath).MakePortOpenRequest(DevicePath))
                {
                    break;
                }

                if (setOpenTryCount >= 3)
                {
                    throw new PosControlException("Port Open Failed", ErrorCode.Failure);
                }
                ++setOpenTryCount;
                Thread.Sleep(10);
            }

            int checkTryCount = 0;
            // Without fSerial the loop below exits on its first pass, so only serial connections
            // wait for DSR, again with up to 4 checks 10 ms apart.
            if (fSerial)
            {
                AsyncOutputMonitor.Instance(DevicePath).MakeDSRCheckRequest(DevicePath);
            }
            while (true)
            {
                if (!fSerial || QueryDSRSignal())
                {
                    break;
                }

                if (checkTryCount >= 3)
                {
                    throw new PosControlException("Power OFF", ErrorCode.Offline);
                }
                ++checkTryCount;
                Thread.Sleep(10);
            }
        }

        internal void Disconnect()
        {
        }

        internal void StatusInitialize()
        {
            // Restores the counters and flags the constructor sets, without touching the queues or
            // the connection.
            m_LastOutputID = 1;

            m_PowerOn = true;
            m_IsDataSended = true;
            m_IsConfrimDataReceived = true;
            m_DisposeData = false;

            m_SendErrorCode = 0;
        }

        private long AssignOutputID()
        {
            return 1;
        }

        //---------------------------------------
        //  通信スレッド(Buffer Out)
        //---------------------------------------
        private void DoDataOutputThread(SENDQUEUEDATA pSendData)
        {
            // Runs on the caller's thread, because Output calls it directly after each enqueue.
            int c_iResult = 0;
            int Timeouts = m_SendTimeout;
            long lLen = 0;
            long OutputID = 0;

            USBRedBufQueue_Delete_exPowON();

            if (pSendData != null)
            {
                //印刷完了レスポンス待ちに積む
                if (pSendData.fMode)
                {
                    // PRINTWAITDATA clears pTokenData on this same entry object, so from here on
                    // the entry keeps only the flattened pData and lLen that SendData uses.
                    PRINTWAITDATA pWaitData = new PRINTWAITDATA(pSendData);
                    m_PrintWaitQueue.AddHead(pWaitData);
                    NLogManager.logger.Info("印刷完了待ちキューAddHead(OutputID={0})", pWaitData._SendData.OutputID);
                }
            }

            // Nothing is sent when no entry with data was taken.
            if (pSendData != null)
            {
                // pIni.SendTimeouts is parsed again here rather than taken from m_SendTimeout; if
                // SendData throws, SetDataSended(true) below is skipped.
                c_iResult = SendData(false, pSendData.pData, pSendData.lLen, int.Parse(pIni.SendTimeouts), pSendData.OutputID, pSendData.fMode);
            }
            SetDataSended(true); // シリアルIFの場合でも送った事自体は真でOK
            return;
        }

        private int SendData(bool fNoError, byte[] pData, long lLen, int Timeouts, long lOutputID, bool fMode)
        {
            // Null or empty data counts as a successful send: error code 0, sent flag true, result
            // 0.
            if (pData == null || pData.Length == 0)
            {
                SetSendErrorCode(0);
                SetDataSended(true);
                return 0;
            }

            // 確認用コードシーケンス
            byte[] dataConf = new byte[11] { 0x1d, 0x28, 0x48, 0x06, 0x00, 0x30, 0x30, 0x20, 0x20, 0x20, 0x20 };

            int size;

            int retCode = 0;

            // With fMode the output ID is written into bytes 7–10 of the confirmation sequence;
            // otherwise those bytes keep their template values.
            if (fMode)
            {
                InportProcessID(lOutputID, ref dataConf);
            }

            // The confirmation sequence goes after the payload, so a 5-byte payload gives a
            // 16-byte buffer whose last 11 bytes are dataConf.
            var buf = pData.Concat(dataConf).ToArray();
            size = buf.Length;

            //通電検知フラグをFalseにする
            m_IsDitectPowerOffStatus = false;

            NLogManager.Dump(NLogManager.Level.INF, buf, 0, size, "SendDataParallel");

            //レスポンス確認
            CheckResponse(DevicePath);

            // retCode is never changed, so each call that gets this far returns 0; failures show
            // only as the exception CheckResponse can throw.
            return retCode;
        }

        private void InportProcessID(long lOutputID, ref byte[] dataConf)
        {
            // The 0000 format pads to at least four digits, so ID 1 becomes "0001" and fills bytes
            // 7–10 with 0x30, 0x30, 0x30, 0x31. An ID of five or more characters, such as 12345,
            // or -5 as "-0005", runs past index 10, and the catch resets all four bytes to 0x20.
            var strOutputID = string.Format("{0:0000}", lOutputID);
            int idx = 7;
            try
            {
                foreach (var c in strOutputID)
                {
                    dataConf[idx] = (byte)c;
                    idx++;
                }
            }
            catch(IndexOutOfRangeException)
            {
                dataConf[7] = (byte)0x20;
                dataConf[8] = (byte)0x20;
                dataConf[9] = (byte)0x20;
                dataConf[10] = (byte)0x20;
            }
        }

        private void USBRedBufQueue_Delete_exPowON()
        {
        }
        private void SetSendErrorCode(int value)
        {
            m_SendErrorCode = value;
        }

        private void SetDataSended(bool value)
        {
            m_IsDataSended = value;
        }

        internal void DestroySendToken(ref SENDTOKEN ptr)
        {
            // Zeroes every token's pData before clearing the list, then nulls the caller's
            // reference through ref; a null argument is ignored.
            if (ptr == null)
            {
                return;
            }

            if (ptr.TokenList != null)
            {
                foreach (TOKEN token in ptr.TokenList)
                {
                    if (token.pData != null)
                    {
                        Array.Clear(token.pData, 0, token.pData.Length);
                    }
                }
                ptr.TokenList.Clear();
            }

            ptr = null;
        }

        //------------------------------------------------------------------
        // プリンタリセット指定時のプリンタ復旧処理を行う。
        // --- パラメタ ---
        // [in] bEnable :     プリンタリセット指示
        //　　BOOL ：True：プリンタリセットあり需要パターン
        //              FALSE：プリンタリセットなし需要パターン
        //　　long  ：成功（成功を示す値）失敗
        // --- 戻り値 ---
        //０  プリンタが実行可能であることを示す。
        //１  プリンタが通信可能であることを示す。
        //－１ プリンタの状態がわからないことを示す。
        //１０ プリンタが使用不能であることを示す。
        // --- ポストコンディション ---
        // なし
        //------------------------------------------------------------------
        public long RestorePrinter(bool fEnable)
        {
            //ASP独立動作対応
            //デバイスなしの状態で(CTSチェック)メッセージを送信
            AsyncOutputMonitor.Instance(DevicePath).MakeResetRequest(DevicePath);

            //ASPから返答が返ってくるもしくは、返答がない場合は、失敗としてifをでる
            var startTime = Environment.TickCount;
            // Polls for about 5000 ms. Each pass waits up to 10 ms on this path's ResponseServer
            // handle, then dequeues at most one response under ResponsesCS. Responses whose Api is
            // not Reset, PowerCheck or Error are dequeued and discarded.
            while (true)
            {
                if (Environment.TickCount - startTime > 5000) //タイムアウト時間が5秒間
                {
                    m_fResetFail = true;
                    return 10;
                }

                ResponseServer.Instance(DevicePath).WaitOne(10);

                if (AsyncOutputMonitor.Instance(DevicePath).Responses.Count != 0)
                {
                    ResponseObject.Response resObjResponse;
                    lock(AsyncOutputMonitor.Instance(DevicePath).ResponsesCS)
                    {
                        resObjResponse = AsyncOutputMonitor.Instance(DevicePath).Responses.Dequeue();
                    }

                    if(resObjResponse != null)
                    {
                        switch(resObjResponse.Api)
                        {
                            case ResponseObject.Response.ResponseApi.Reset:
                                //結果判定フラグに応じて、リセット結果を返す
                                if (resObjResponse.ApiResponse)
                                {
                                    NLogManager.logger.Info("リセットコマンド送信完了");
                                    return 0;
                                }
                                return -1;

                            // fEnable matters only here: when it is false, a power-check reply
                            // also reports power off to the RJCollection and closes the port
                            // before 10 is returned.
                            case ResponseObject.Response.ResponseApi.PowerCheck:
                                //通電失敗
                                if (!fEnable)
                                {
                                    m_rjCol.PowerStatusRecieveAction(false);
                                    PortClose(true);
                                }
                                m_fResetFail = true;
                                return 10;

                            case ResponseObject.Response.ResponseApi.Error:
                                //想定外のエラー
                                NLogManager.logger.Error("PrinterControllerで例外発生");
                                NLogManager.logger.Error(resObjResponse.DeviceException.ExceptionName);
                                NLogManager.logger.Error(resObjResponse.DeviceException.ExceptionDetail);
                                return -1;
                        }
                    }
                }
            }
        }

        internal void Disconnect(bool IsClose)
        {
            //close:true 初期IFにloadして、通常IFにドロワ or プリンタからアクセススしないようにする
            //close:false リソース独占権をプリンタ or ドロワが持つようにして、ハンドルは閉じない
            if (IsClose)
            {
                AsyncOutputMonitor.Instance(DevicePath).UnregisterSO(DevicePath);
            }
            else
            {
                m_SharedPort.CloseSharedPort(DevicePath);
            }

        }

        /// <summary>
        /// Returns the result of the CTS check request, not the CTS signal; QueryCTSSignal reads
        /// the signal.
        /// </summary>
        private bool PortReOpen()
        {
            //ASP独立動作対応
            //通電検知用のusb_closeでportcloseに変更しているので、ここは修正不要
            AsyncOutputMonitor.Instance(DevicePath).MakePortCloseRequest(DevicePath);
            return AsyncOutputMonitor.Instance(DevicePath).MakeCTSCheckRequest(DevicePath);
        }

        /// <summary>
        /// These read the monitor's current signal value without requesting a new check; callers
        /// needing a fresh value request one first, as Connect does for DSR.
        /// </summary>
        public bool QueryDSRSignal()
        {
            return AsyncOutputMonitor.Instance(DevicePath).DSRSignal;
        }

        public bool QueryCTSSignal()
        {
            return AsyncOutputMonitor.Instance(DevicePath).CTSSignal;
        }

        private void PortClose(bool isPowerOff)
        {
            // A close is requested only when the monitor reports the port open.
            if (AsyncOutputMonitor.Instance(DevicePath).IsPortOpen)
            {
                AsyncOutputMonitor.Instance(DevicePath).MakePortCloseRequest(DevicePath);
            }
        }

        /// <summary>
        /// Requests a read, then inspects the Read response. No response, or ApiResponse false,
        /// returns quietly; only a successful response carrying a DeviceException throws, with its
        /// ExceptionDetail as the message.
        /// </summary>
        private void CheckResponse(string DevicePath)
        {
            AsyncOutputMonitor.Instance(DevicePath).MakeReadRequest(DevicePath);

            var responseObject = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.Read);
            if(responseObject is null)
            {
                return;
            }

            if(!responseObject.ApiResponse)
            {
                return;
            }

            if (!(responseObject.DeviceException is null))
            {
                throw new System.Exception(responseObject.DeviceException.ExceptionDetail);
            }
        }
    }
}
