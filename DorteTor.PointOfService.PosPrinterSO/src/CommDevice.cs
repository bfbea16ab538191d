/*
 * Moves print jobs from the service object to the printer controller, and turns the controller's
 * replies back into power state, status and completion events. Output gives each job an OutputID
 * and queues it. The output thread started by StartThreadParallel takes jobs through GetSendQueue
 * (priority queue first), sends them with SendData through AsyncOutputMonitor, and keeps jobs that
 * await confirmation in m_PrintWaitQueue under m_PrintWaitQueueCS. RecvData derives power from the
 * CTS or DSR state that the monitor holds, restores the printer on an off-to-on edge, and passes
 * replies through CheckResponse into m_USBRedBufQueue for ReadAction, which removes confirmed jobs
 * and raises OutputComplete. The same thread also runs firmware updates found among a job's
 * tokens, and m_rjCol's QueryRetry decides whether failed or timed-out jobs are retried or
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.IO.Ports;
using System.IO;

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// One instance per device path: every controller call goes through
    /// AsyncOutputMonitor.Instance(DevicePath), so the signals, port state and replies it reads
    /// belong to that path. The send queues, the print-wait queue and m_USBRedBufQueue are per
    /// instance and are shared between callers of Output and the output thread.
    /// </summary>
    public class CommDevice
    {
        #region DataStruct

        //
        // キュー管理用ＣＰ
        //
          internal class CPtrList<T>:List<T>
        {
            public CPtrList()
                : base()
            {

            }

            public bool IsEmpty()
            {
                return (this.Count == 0) ? true : false; ;
            }
            public T RemoveTail()
            {
                // Last() and this[0] throw on an empty list, so callers check IsEmpty first.
                T g = this.Last();
                this.RemoveAt(this.Count - 1);

                return g;
            }
            /// <summary>
            /// Insert(0) shifts every element, so AddHead costs time in proportion to Count. Paired
            /// with RemoveTail or GetTail it gives first-in, first-out order: the first item added
            /// ends up at the tail and is the first one taken there. For m_PrintWaitQueue this
            /// makes the head the newest job and the tail the oldest.
            /// </summary>
            public void AddHead(T data)
            {
                this.Insert(0, data);

            }
            public void AddTail(T data)
            {
                this.Add(data);
            }

            //
            //GetPosition関数
            //
            internal int GetTailPosition()
            {
                // IndexOf returns the first equal item, so with duplicates this can be less than
                // Count - 1.
                int tPos = this.IndexOf(this[this.Count -  1]);
                return tPos;
            }
            //
            //RemoveHead関数
            //
            internal T RemoveHead()
            {
                // With items added by AddHead, index 0 is the newest entry, so RemoveHead takes
                // the most recent job first. It throws ArgumentOutOfRangeException on an empty
                // list, so callers loop on Count or IsEmpty.
                T ret = this[0];

                this.RemoveAt(0);

                return ret;
            }

            //
            //_GettHead()　先頭のデータを取得する
            //
            internal T GetHead()
            {
                T head = this[0];

                return head;
            }

            internal T GetTail()
            {
                T tail = this.Last();

                return tail;
            }

        }

        //
        // キュー管理用ＣＰ
        //
        internal class AtomicQueue<T> : List<T>
        {
            /// <summary>
            /// Lock object for the methods of this queue that take it. IsEmpty, GetTailPosition and
            /// the inherited List members such as Count, Contains and IndexOf run without it, so a
            /// caller that combines them with the locked methods can see the list between two
            /// changes.
            /// </summary>
            Object CS = new Object();
            /// <summary>
            /// position counts adds minus tail removals, and GetNext reads at it. RemoveHead does
            /// not change it, so it can drift from Count.
            /// </summary>
            int position = 0;
            public AtomicQueue()
                : base()
            {

            }

            public bool IsEmpty()
            {
                return (this.Count == 0) ? true : false; ;
            }


            /// <summary>
            /// Declared without override or new, this hides List&lt;T&gt;.Clear. A call through a
            /// plain List&lt;T&gt; reference therefore runs the base Clear and leaves position
            /// unchanged, and only a call on an AtomicQueue&lt;T&gt; reference resets both.
            /// </summary>
            public void Clear()
            {
                lock (CS)
                {
                    position = 0;
                    base.Clear();
                }
            }

            /// <summary>
            /// Last() throws InvalidOperationException on an empty queue, and the lock is released
            /// as the exception leaves the lock block. The caller must check IsEmpty first, as
            /// FlashSendQueue and ClearPrinterData do.
            /// </summary>
            public T RemoveTail()
            {
                lock (CS)
                {
                    T g = this.Last();
                    this.RemoveAt(this.Count - 1);

                    position--;
                    return g;
                }
            }
            public void AddHead(T data)
            {
                lock (CS)
                {

                    this.Insert(0, data);
                    position++;
                }
            }
            public void AddTail(T data)
            {

                lock (CS)
                {
                    this.Add(data);
                    position++;
                }
            }

            /// <summary>
            /// Increments position before reading, so with position 0 the first call returns index
            /// 0 and leaves position at 1. Because AddHead and AddTail also raise position, a call
            /// made right after one add reads index 1 and throws ArgumentOutOfRangeException when
            /// there is only one element.
            /// </summary>
            public T GetNext()
            {
                lock (CS)
                {
                    position++;
                    return this[position-1];

                }
            }
            /// <summary>
            /// The decrement and the +1 cancel out, so this returns this[pos] for the value passed.
            /// The caller's variable is not changed, because pos is an int passed by value.
            /// </summary>
            public T GetPrev(int pos)
            {
                lock (CS)
                {
                    pos--;
                    return this[pos + 1];

                }
            }

            //
            //GetPosition関数
            //
            internal int GetTailPosition()
            {
                int tPos = this.IndexOf(this[this.Count - 1]);
                return tPos;
            }

            //
            //RemoveHead関数
            //
            internal T RemoveHead()
            {
                lock (CS)
                {
                    T ret = this[0];

                    this.RemoveAt(0);

                    return ret;
                }
            }

            //
            //_GettHead()　先頭のデータを取得する
            //
            internal T GetHead()
            {
                lock (CS)
                {
                    T head = this[0];

                    return head;
                }
            }

            internal T GetTail()
            {
                lock (CS)
                {
                    T tail = this.Last();

                    return tail;
                }

            }

        }

        #endregion

        #region Constants


        /// <summary>
        /// Values stored in SENDQUEUEDATA.target. ClearPrinterData discards queued jobs whose
        /// target equals M_COMMTARGET_PRINTER and keeps the others, such as drawer jobs, in their
        /// queue order.
        /// </summary>
        public static readonly int M_COMMTARGET_PRINTER = 1;
        public static readonly int M_COMMTARGET_DRAWER = 2;
        public static readonly int G_PrintERSTATUSSIZE = 4;

        #endregion

        #region Member Valiables

        //
        //  任意のレジスタ値を取得するタイムアウト時間
        //
        private const int M_GETREGISTERTIMEOUT = 1000;

        /// <summary>
        /// Written under m_SendErrorCodeCS through SetSendErrorCode. SendData stores 5 after a
        /// failed LAN write and 0 after a failed serial write. GetSendErrorCode reads it back under
        /// the same lock.
        /// </summary>
        private long m_SendErrorCode;
        //
        //  ＤＬクラスへのＩＦ クラス
        //
        private DLLWrapper fjmfconv;

        // **** プリンタ優先度制御・送信キュー制御対応 ****
        AtomicQueue<SENDQUEUEDATA> m_DataSendQueue =new AtomicQueue<SENDQUEUEDATA>();
        /// <summary>
        /// Output puts a job with prior 0 into m_PriorSendQueue and a job with any other prior
        /// value into m_NormalSendQueue. RetryPrintWaitQueue also refills m_PriorSendQueue, so jobs
        /// that are resent go ahead of new normal work.
        /// </summary>
        AtomicQueue<SENDQUEUEDATA> m_NormalSendQueue = new AtomicQueue<SENDQUEUEDATA>();
        AtomicQueue<SENDQUEUEDATA> m_PriorSendQueue = new AtomicQueue<SENDQUEUEDATA>();

        //
        //  印刷完了待ちキューＣＳ
        //
        CPtrList<PRINTWAITDATA> m_PrintWaitQueue= new CPtrList<PRINTWAITDATA>();

        //
        //  ポインタ
        //
        private PosPrinterService m_pPOSPrinter;

        //
        //  送信スレッド制御用フラグ
        //
        private bool m_KillDataOutputThread;
        private bool m_KillSendThread;
        private bool m_KillRecvThread;
        private bool m_KillPowerCheckThread;
        /// <summary>
        /// Loop condition of the task that StartSendBlankThread starts. StartSendBlankThread clears
        /// it before the task is created, and StopSendBlankThread sets it so that the task leaves
        /// its loop after the current send and sleep.
        /// </summary>
        private bool m_KillSendBlankThread = false;

        // **** このポートが割り当てられたデバイステーブル ****
        string m_DeviceName;
        /// <summary>
        /// Set by SetPrinterName. DoUpdateFirmware calls Contains on it to pick the power-off wait
        /// limit and to decide on a RestorePrinter(true) after a failed version check, so it must
        /// be set before any firmware update job runs; Contains on a null string throws.
        /// </summary>
        string m_PrinterName;

        //自クラス構成
        public bool m_fParallel;
        /// <summary>
        /// Set in the constructor from the PrinterIF setting, true only for the value "SERIAL".
        /// RecvData then judges power by DSR instead of CTS, and DoUpdateFirmware adds the
        /// serial-only waits after the restart.
        /// </summary>
        public bool m_fSerial;
        /// <summary>
        /// Read and written under m_fResrtCmdSendCS. DoUpdateFirmware clears it after the printer
        /// has gone off during an update on a serial link.
        /// </summary>
        public bool m_fResrtCmdSend;

        //
        //  コマンド群
        //
        private char[] m_szCommName = new char[256];
        private char[] m_szCommInitStr =new char[256];
        private char[] m_szProtocol = new char[256];
        private char[] m_szID = new char[256];
        private char[] m_szResetTimeout = new char[256];

        /// <summary>
        /// Backing field of m_PowerOn, read and written only through that property under
        /// m_IsPowerOnCS. IsPowerOn and SetPowerOn lock m_IsPowerOnCS again around the property.
        /// Monitor locks are re-entrant for the thread that holds them, so this nesting does not
        /// block.
        /// </summary>
        private bool PowerOn_;
        //
        //電源ON状態フラグ
        //
        internal bool m_PowerOn
        {
            get
            {
                lock (m_IsPowerOnCS)
                {
                    return PowerOn_;
                }
                
            }
            set
            {
                lock (m_IsPowerOnCS)
                {
                    PowerOn_ = value;
                }
                
            }

        }

        //
        //シリアル接続時の印刷スレッド制御用フラグ群
        //
        private bool m_KillDataOutputThreadSerial;
        private bool m_KillSendThreadSerial;
        private bool m_KillPowerCheckThreadSerial;
        private bool m_KillRecvThreadSerial;

        //
        // **** FPSXX10IIシリーズサスペンド・スタンバイ対応 ****
        // 
        //  サスペンド・スタンバイ復帰用スレッド制御用フラグ
        //
        private object m_fResrtCmdSendCS = new object();
        /// <summary>
        /// StopDataOutputThread sets m_KillDataOutputThread under this lock. The output loop checks
        /// the flag only at the top of each pass, so a stop takes effect after the current job, its
        /// send wait and the wait-queue check have finished.
        /// </summary>
        private object m_KillDataOutputThreadCS = new object();

        private object m_SuspendStandbyCS = new object();
        private bool m_IsSuspendStandby = false;

        private object m_SuspendStandbyWaitCS = new object();
        /// <summary>
        /// Starts true. SetPowerOnSuspend(true) clears it. When RecvData then fails to restore the
        /// printer, it closes the port and sets the flag back to true, so that port close happens
        /// once per suspend rather than on every failed pass.
        /// </summary>
        private bool m_IsSuspendStandbyWait = true;



        //
        //  印字データ送信スレッド
        //
        private System.Threading.Thread m_pDataOutputThread;

        //
        //  送信完了フラグ
        //
        private bool m_IsDataSended;

        //
        //  受信データ確認フラグ
        //
        private bool m_IsConfrimDataReceived;
        
        //
        //  送信失敗フラグ
        //
        private bool m_DisposeData;

        // **** 電源断時の未送信データ復旧対応 ****
        // 未送信データリメイン情報
        private bool m_IsRemainData;
        private long lRemainIdx;
        private long lRemainDataSize;
        /// <summary>
        /// Unsent data kept from before a power cut. On the off-to-on edge, RecvData discards the
        /// remaining data when both m_fDataRecovery and m_IsRemainData are set, clearing the flag,
        /// the size and the buffer together.
        /// </summary>
        private byte[] m_RemainData;

        // **** Hashtable→Queueに変更 ****

        internal AtomicQueue<byte[]> m_USBRedBufQueue = new AtomicQueue<byte[]>();
        // **** 電源断検知フラグ・排他変数用意 ****
        private bool _IsDitectPowerOffStatus;
        private object m_DitectPowerOffStatusCS = new object();

        // **** ITG202 サスペンド・スタンバイ時のパケット送信後の待機時間調整 ****
        internal int m_nSendBlankCnt = 0;

        // **** CommandID毎の受信時間値調整可能とする ****
        private long m_lInsNo;

        // **** 言語ID AIBと２色印刷有りをサポートする ****
        private int m_MfBmpForm; // 2 黒 / 4 赤 / 8 黒赤 / 16 透過

        //
        //  コントロール完了待ちフラグ
        //
        private bool _RestorePrinterDone;
        private object m_IsDataSendedCS = new object();
        private object m_IsConfrimDataReceivedCS = new object();
        private object m_DisposeDataCS = new object();
        private object m_SendErrorCodeCS = new object();
        private object m_LastOutputIDCS = new object();
        /// <summary>
        /// A Mutex, taken with WaitOne and freed with ReleaseMutex on the same thread. It is
        /// re-entrant for its owner: the output loop holds it while SyncRead runs, and a completion
        /// reply parsed there reaches DestroyPrintWaitQueue, which takes it a second time and
        /// releases only that inner hold.
        /// </summary>
        System.Threading.Mutex m_PrintWaitQueueCS = new System.Threading.Mutex();
        // **** プリンタ優先度制御・送信キュー制御対応 ****
        private object m_IsPowerOnCS = new object();
        /// <summary>
        /// Locked both by the m_RestorePrinterDone property and by GetPrinterRestoreFlg and
        /// SetPrinterRestoreFlg around it; this nests safely because Monitor locks are re-entrant.
        /// </summary>
        private object m_RestorePrinterCS = new object();
        // **** 言語ID AIBと２色印刷有りをサポートする ****
        private object m_MfBmpFormMultiFontCS = new object();

        //
        //  電源断検知フラグ
        //
        private bool m_IsDitectPowerOffStatus
        {
            // Set true by ReadAction when a power-on notice arrives and m_fIsOnlineRecover is not
            // set. On a parallel link, SendData and FirmwareWrite check it, clear it, mark power
            // off and fail the send as a momentary power cut.
            get
            {
                lock (m_DitectPowerOffStatusCS)
                {
                    return _IsDitectPowerOffStatus;
                }
            }

            set
            {
                lock (m_DitectPowerOffStatusCS)
                {
                    _IsDitectPowerOffStatus = value;
                }
            }

        }

        //
        //  コントロール完了待ちフラグ
        //
        private bool m_RestorePrinterDone
        {
            get
            {

                lock (m_RestorePrinterCS)
                {
                    return _RestorePrinterDone;
                }

            }

            set
            {

                lock (m_RestorePrinterCS)
                {
                    _RestorePrinterDone = value;
                }

            }
        }

        // **** 印字中エラー リトライ復旧対応 ****
        //
        // 空AXE自動送信
        //
        private Task<bool> m_pSendBlankThread = null;
        //
        // ポートチェックフラグ
        //
        private bool m_CheckPrinterIdle;

        //
        // ポートチェック・フラグスタック
        //
        private bool m_CheckPrinterIdleStack;
        //
        // 送信データ（電源断・再起動後復旧含む）に対するタイムアウト設定値
        //
        private int m_SendTimeout;

        //
        // ジャーナル・レシートプリンタ用コレクション
        //
        private RJCollection m_rjCol;

        // **** 設定値取得コマンド対応 ****
        private object m_GetNVRAMSizeCS;
        //
        // NVRAMサイズ
        //
        private string m_strNVRAMSize;
        //
        // iniファイル値
        //
        private INI_INF pIni;

        // **** 電源断時の未送信データ復旧対応 ****
        //
        // CommDevice自クラス
        //
        private bool m_fDataRecovery;

        //  送信スレッド設定フラグ
        //
        private System.Threading.EventWaitHandle h_EventSendThread;

        // **** FirmwareUpdate中の瞬断無効対応 ****
        //
        // CommDevice自クラス
        //
        private bool m_fIsOnlineRecover;


        /// <summary>
        /// リセットコマンド送信待ちタイムアウト時間
        /// </summary>
        private int m_lResetTimeout;
     

        // **** リセット待ちタイムアウト時間 ****
        // アサインフラグ
        private bool m_fResetFail;

        //
        // アウトプットID
        //
        public long m_LastOutputID;

        // **** 12rev  電源OFF時のコマンドリトライ送信対応 ****
        public bool m_IsUSB=true;

        /// <summary>
        /// Port guard used in two ways. SendData, FirmwareWrite and the output loop bracket port
        /// work with its Lock and Unlock methods, while DoUpdateFirmware and GetFirmwareVersion use
        /// a C# lock statement on the object itself. ReadAction also hands it the drawer state, and
        /// Disconnect asks it to close the port.
        /// </summary>
        public SharedPort m_SharedPort = new SharedPort();

        private long tempOputputID = 0;

        #endregion
        // 
        // **** スロットコメンドの不具合対応 ****
        //
        string DevicePath = "";
          /// <summary>
          /// Used without null checks throughout, so the logger passed to the constructor must not
          /// be null.
          /// </summary>
          NLogManager LogManager = null;

        #region  Constructor Destructor
        /// <summary>
        /// Puts the device in the power-on, nothing-pending state that StatusInitialize also
        /// restores, and reads the link type for this device path from ConfigHolder. m_fParallel
        /// stays false until Connect, and m_IsUSB keeps its field default of true. The converter
        /// instance created at the end yields the handle m_lInsNo that SetFontTypeFaceList passes
        /// to setFontList.
        /// </summary>
        public CommDevice(PosPrinterService pPOSPrinter, RJCollection pRJCollection, INI_INF pIniInf, string devicePath,NLogManager logger)
        {

            DevicePath = devicePath;
            LogManager = logger;
            m_pPOSPrinter = pPOSPrinter;
            m_fParallel = false;
            // **** 16rev SIOカード対応 ****
            // パラレル，シリアルの選択
            if (ConfigHolder.Instance(DevicePath).PrinterIF == "SERIAL")
            {
                m_fSerial = true;
            }
            else
            {
                m_fSerial = false;
            }

            // Output IDs start at 2, because AssignOutputID increments before it returns the
            // value.
            m_LastOutputID = 1;

            // Starting as powered on means that the first RecvData seeing the signal high does not
            // run the off-to-on restore. Only a drop to off followed by a rise back triggers
            // RestorePrinter.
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
            m_GetNVRAMSizeCS = new object();
            fjmfconv = new MultiFontConverter();
            // The handle kept here identifies this converter instance in later setFontList calls
            // made by SetFontTypeFaceList.
            m_lInsNo = fjmfconv.createDllInstance();

        }


        #endregion

        #region Print

        /// <summary>
        /// Called from ReadAction after DestroyPrintWaitQueue has found and removed the ID. The
        /// cast of the long ID to int is lossless, because AssignOutputID keeps IDs within
        /// 1..65535.
        /// </summary>
        private void OnOutputCompleteEvent(long lOutputID)
        {
            OutputCompleteEvent e = new OutputCompleteEvent();

            //
            //  出力終了イベント
            //
            e.EventType = 4;

            //
            //  OutputID
            //
            e.OutputID = (int)lOutputID;

            //
            //  イベントエントリ
            //
            m_pPOSPrinter.DoQueueEvent(e);

        }

        /// <summary>
        /// Sends one firmware unit for DoUpdateFirmware as a series of chunks, each a write request
        /// that waits for its result. Before each chunk it runs a receive pass on parallel or USB
        /// links, then throws PosControlException when power is off, when a power cut was flagged
        /// on parallel, or when the printer reports an error. A zero length returns Failure without
        /// sending.
        /// </summary>
        private Microsoft.PointOfService.ErrorCode FirmwareWrite(SENDQUEUEDATA SendData)
        {
            // **** ロガー ****
            String logFnc = "CPOSPrinter::FirmwareWrite";
            LogManager.ENTERIN(logFnc);

            int Timeouts;
            long lSendLen;
            long lLen;
            long lOutputID = 0;
            long lNotify = 0;
            bool fSucceeded = false;
            // **** ロガー ****
            Microsoft.PointOfService.ErrorCode ret;
            Microsoft.PointOfService.ErrorCode ret_stat = 0;

            //
            // **** 15rev Responseベースへ変更 - OverlappedIO用の初期化 ****
            //
            System.Threading.Overlapped osOverlapped = new System.Threading.Overlapped();

            // **** 経過時間ログ取得 ****
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

             // **** データ長0の際は送信処理自体をやめる ****
            if (SendData.lLen == 0)
            {
                // **** ロガー ****
                return Microsoft.PointOfService.ErrorCode.Failure;
            }

            //
            // **** 15rev Responseベースへ変更 - OverlappedIO初期化 ****
            //
            osOverlapped.EventHandleIntPtr = (IntPtr)0;

            Timeouts = 60000;

            lLen = 0;

            //
            // 送信済データが全データになるまで繰り返す
            //
            // **** 経過時間ログ取得 ****
            sw.Start();
            lSendLen = 0;
            fSucceeded = false ;
            while (true)
            {
                //
                //  非同期出力Byボードのポートフラグを確認
                //
                if ((this.m_fParallel) || (this.m_IsUSB))
                {
                    // The receive pass updates the power flag and the error status that the three
                    // checks below read, so a printer that went off during the previous chunk is
                    // caught before the next chunk is sent.
                    this.m_SharedPort.Lock();
                    RecvData();
                    this.m_SharedPort.Unlock();
                }

                // Offline here reaches DoUpdateFirmware as a caught PosControlException;
                // DoUpdateFirmware then reports progress 2201 and fails the update with Illegal.
                if (!IsPowerOn())
                {
                    ret_stat = Microsoft.PointOfService.ErrorCode.Offline;
                    throw new Microsoft.PointOfService.PosControlException(logFnc + ":Power Off", ret_stat);
                }

                // **** ＦＷアップデート中に瞬断検知対応 ****
                if (this.m_fParallel)
                {
                    if (GetDitectPowerOffStatus())
                    {
                        SetDitectPowerOffStatus(false);
                        m_rjCol.PowerStatusRecieveAction(false);
                        SetPowerOn(false);

                        ret_stat = Microsoft.PointOfService.ErrorCode.Offline;
                        throw new Microsoft.PointOfService.PosControlException(logFnc + ":instantaneous interruption detection", ret_stat);
                    }
                }

                // Any non-zero error status stops the firmware transfer with a Failure exception,
                // whatever the specific status value was.
                ret = (Microsoft.PointOfService.ErrorCode)m_rjCol.QueryErrorStatus();
                if (ret != 0)
                {
                    // **** ロガー ****
                    LogManager.logger.Error(String.Format(logFnc + "実行前にプリンタが電源OFF状態であるため、データの送信を失敗させます。内部エラー =  {0}", ret));
                    ret_stat = Microsoft.PointOfService.ErrorCode.Illegal;
                    throw new Microsoft.PointOfService.PosControlException(logFnc + ":Error during data transmission", Microsoft.PointOfService.ErrorCode.Failure);
                }

                //
                // 送信データを準備
                //
                // **** 12rev  電源OFF時のコマンドリトライ送信対応 ****
                // **** SIOカード対応 ****
                if (this.m_fParallel)
                {
                    // Each chunk is at most 2048 bytes over USB and 1024 bytes on other links. For
                    // example, 5120 bytes over USB go as 2048, 2048 and 1024.
                    if (SendData.lLen - lSendLen > 1024)
                    {
                        lLen = 1024;
                    }
                    else
                    {
                        lLen = SendData.lLen - lSendLen;
                    }
                }
                else if (this.m_IsUSB)
                {
                    if (SendData.lLen - lSendLen > 2048)
                    {
                        lLen = 2048;
                    }
                    else
                    {
                        lLen = SendData.lLen - lSendLen;
                    }
                }
                else
                {
                    if (SendData.lLen - lSendLen > 1024)
                    {
                        lLen = 1024;
                    }
                    else
                    {
                        lLen = SendData.lLen - lSendLen;
                    }
                }

                this.m_SharedPort.Lock();

                // Skip and Take copy the current chunk into a new array. For a 5120-byte unit over
                // USB, the second pass starts at lSendLen 2048 and takes bytes 2048..4095.
                byte[] Data = SendData.pData.Skip((int)lSendLen).Take((int)lLen).ToArray();
                // An exception thrown after Lock skips the matching Unlock below; the shared port
                // stays locked only if SharedPort itself releases it.
                int nSendTimeout = int.Parse(pIni.SendTimeouts);
                // Waits up to SendTimeouts ms for the controller's write result. A failure reply
                // or a timeout both return false and end the update with Offline.
                fSucceeded = AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, Data, RequestObject.Request.Priority.PRIORITY_NORMAL, nSendTimeout);
                if (!fSucceeded)
                {
                    ret = Microsoft.PointOfService.ErrorCode.Offline;
                    throw new Microsoft.PointOfService.PosControlException(logFnc + ":MakeRequest Failure", ret);
                }

                this.m_SharedPort.Unlock();


                LogManager.Dump(NLogManager.Level.INF, Data, 0, Data.Length, "FirmwareWrite");

                lSendLen += lLen;

                if (!(lSendLen < SendData.lLen))
                {
                    break;
                }
            }

            // **** 経過時間ログ取得 ****
            sw.Stop();

            // A failed write throws inside the loop, so when the loop ends normally the last write
            // succeeded and this yields Success.
            ret_stat =  (fSucceeded ? Microsoft.PointOfService.ErrorCode.Success
                                    : Microsoft.PointOfService.ErrorCode.Illegal);

            return ret_stat;
        }

        #endregion 

        #region General purpose functions

        // **** NIB設定値へ変更 ****
        internal bool StartThreadParallel()
        {
            // Must run before the output thread starts, because GetSendQueue waits on
            // h_EventSendThread when both queues are empty. The event is manual-reset, so
            // GetSendQueue resets it after each idle wait.
            Int32 ret = 0;
            
            // **** スレッディング処理見直し ****
            h_EventSendThread = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);

            if ((h_EventSendThread == null))
            {
                return false;
            }

            ret = StartDataOutputThreadParallel();
            if (ret != 0)
            {
                return false;
            }

            return true;
        }
        // **** スレッディング処理見直し ****
        internal bool EndThread()
        {
            // The thread is stopped before the event is dropped. If the event were set to null
            // while the loop still ran, GetSendQueue's WaitOne on an idle pass would throw
            // NullReferenceException.
            StopDataOutputThread();

            // **** スレッディング処理見直し ****
            h_EventSendThread = null;

            return true;
        }

        /// <summary>
        /// Sets the kill flag and joins the thread, so it blocks until the current pass ends; a
        /// long send wait or a firmware update delays the return. Thread.Join on the calling thread
        /// itself never returns, so this must not be called from the output thread. It returns 0 on
        /// every path.
        /// </summary>
        private int StopDataOutputThread()
        {
            int ret = 0;

            // **** データ出力スレッドの停止処理 ****
            if (m_pDataOutputThread == null)
            {
                return ret;
            }

            lock (m_KillDataOutputThreadCS)
            {
                m_KillDataOutputThread = true;
            }

            try
            {
                m_pDataOutputThread.Join();
            }
            catch (Exception)
            {
                // **** ロガー ****
                LogManager.logger.Error(String.Format("同期・非同期処理用スレッド終了に失敗しました。"));
            }
            // **** ロガー ****
            LogManager.logger.Info(String.Format("同期・非同期処理用スレッド終了に成功しました。"));
            m_pDataOutputThread = null;

            return ret;
        }

        /// <summary>
        /// A call while m_pDataOutputThread is set returns 0 without starting another thread, and
        /// the kill flag is cleared only when a new thread is about to start.
        /// </summary>
        private int StartDataOutputThreadParallel()
        {
            int ret = 0;

            if (m_pDataOutputThread != null)
            {
                return ret;
            }

            m_KillDataOutputThread = false;

            // **** ワーカースレッド廃止 ****
            m_pDataOutputThread = new System.Threading.Thread(DoDataOutputThread);
            m_pDataOutputThread.Start();

            return ret;
        }


        // **** スレッディング処理見直し ****
        private void DoDataOutputThread()
        {
            // m_SendTimeout is read once when the thread starts, so a later change made by Connect
            // is not seen by a running loop. The buffered-reply clean-up just below also runs only
            // once, before the first pass.
            long ptWaitTimeout = m_SendTimeout;
            // **** 初回起動時にdata_clear****
            USBRedBufQueue_Delete_exPowON();

            while (!m_KillDataOutputThread)
            {
                // Per-pass state: lRetCode carries the send result, or the status or timeout code
                // of the wait-queue check, into QueryRetry.
                int lRetCode = 0; //戻り値
                int fTimeoutReset = 0;
                // **** プリンタ優先度制御・送信キュー制御対応 ****
                SENDQUEUEDATA pSendData = GetSendQueue();
                PRINTWAITDATA pWaitData;

                // GetSendQueue returns null when both queues are empty, after its 1 ms idle wait,
                // or when a token job built no bytes. The else branch then runs one receive pass
                // instead of sending.
                if (pSendData != null)
                {
                    // Jobs with fMode set go into the wait queue before they are sent, so a
                    // completion reply that arrives during SendData can already find them.
                    if (pSendData.fMode == true)
                    {
                        pWaitData = new PRINTWAITDATA(pSendData);
                        m_PrintWaitQueueCS.WaitOne();
                        m_PrintWaitQueue.AddHead(pWaitData);
                        LogManager.logger.Info("印刷完了待ちキューAddHead OutputID=" + pWaitData._SendData.OutputID.ToString());
                        m_PrintWaitQueueCS.ReleaseMutex();
                    }

                    // **** プリンタ優先度制御・送信キュー制御対応 ****
                    lRetCode = SendData(false, pSendData.pData, pSendData.lLen, int.Parse(pIni.SendTimeouts), pSendData.OutputID, pSendData.fMode);

                    //
                    // ポートクローズorOutputErrorによる送信失敗
                    //
                    if (lRetCode != 0 && pSendData.notify == 1)
                    {
                        // **** プリンタ優先度制御・送信キュー制御対応 ****
                        int station = 0;
                        // Reached only for a notify-1 job whose send result was non-zero: the
                        // error status code, 5 for a power cut, or 10 for a timeout. The station
                        // for QueryRetry comes from the token, or is Receipt for a raw-byte job.
                        if (pSendData.pTokenData != null)
                            station = (int)pSendData.pTokenData.Station;
                        else
                            station = (int)Microsoft.PointOfService.PrinterStation.Receipt;       //  nativeモードなのでRECEIPTを設定

                        // QueryRetry decides whether the station's error allows automatic retry.
                        // True moves the whole wait queue back to the priority queue for sending;
                        // false drops every waiting entry without raising OutputComplete for them.
                        bool bIsAuto = m_rjCol.QueryRetry(station, lRetCode);

                        if (bIsAuto)
                        {
                            RetryPrintWaitQueue();
                        }
                        else
                        {
                            m_PrintWaitQueueCS.WaitOne();
                            while (!m_PrintWaitQueue.IsEmpty())
                            {
                                PRINTWAITDATA data = m_PrintWaitQueue.RemoveTail();
                                // RemoveTail takes the oldest entry first, and
                                // DestroyPrintWaitData only clears the entry's byte buffer.
                                DestroyPrintWaitData(data);
                            }
                            m_PrintWaitQueueCS.ReleaseMutex();
                        }
                    }
                    else
                    {
                        // **** 印刷完了待ちキューエントリー時間再設定処理 ****
                        m_PrintWaitQueueCS.WaitOne();
                        // This branch runs after a successful send, and also after a failed send
                        // of any job whose notify is not 1. When the job just sent is the newest
                        // wait entry, its time stamp is reset, so the wait timeout below counts
                        // from when the send finished.
                        if (m_PrintWaitQueue.IsEmpty() == false)
                        {
                            pWaitData = m_PrintWaitQueue.GetHead();
                            if (pWaitData != null)
                            {
                                if (pWaitData._SendData.OutputID == pSendData.OutputID)
                                {
                                    //***** 指定したデータを検索		
                                    m_PrintWaitQueue.Find(x => x._SendData.OutputID == pSendData.OutputID)._tSend = System.Environment.TickCount;
                                    LogManager.logger.Info(String.Format("印刷完了待ちキュー OutputID=" + pWaitData._SendData.OutputID.ToString() + " 時間再設定"));
                                }
                                m_PrintWaitQueueCS.ReleaseMutex();
                            }
                            else
                            {
                                m_PrintWaitQueueCS.ReleaseMutex();
                            }
                        }
                        else
                        {
                            m_PrintWaitQueueCS.ReleaseMutex();
                        }
                        //
                        //プリンタへの送信完了が成功したら送信元スレッドを起こす
                        //
                        // **** 受信処理への依存部分を変更 ****
                        // **** プリンタ優先度制御・送信キュー制御対応 ****
                        if (pSendData.pTokenData != null)
                        {
                            // Phase 2 of the token callback runs after the send. Phase 1 ran in
                            // GetSendQueue before the bytes were built from the tokens.
                            pSendData.pTokenData.funcESCCallBack(2, pSendData.pTokenData);
                        }
                        // Only notify 2 has a caller waiting on ewh; its result code is set before
                        // the handle is signalled so the woken caller reads it.
                        switch (pSendData.notify)
                        {
                            case 0:
                            case 1:
                                break;
                            // **** YesOrNoCancel対応 ****
                            case 2:

                                // **** スレッディング処理見直し ****
                                pSendData.pNotify.val = lRetCode;

                                // **** プリンタ優先度制御・送信キュー制御対応 ****
                                pSendData.ewh.Set();

                                break;
                        }

                        // **** プリンタ優先度制御・送信キュー制御対応 **** 	
                        if (pSendData.pTokenData != null)
                        {
                            //** ** フラッシュメモリの書き換え中の不具合対応 ****
                            SENDTOKEN ptr = pSendData.pTokenData; // メモリリーク改善対応
                            // DestroySendToken zeroes each token's bytes, empties TokenList and
                            // sets its ref argument to null, so writing ptr back also clears
                            // pTokenData; the next line clears it again.
                            DestroySendToken(ref ptr);
                            pSendData.pTokenData = ptr;
                            pSendData.pTokenData = null;
                        }
                        //** ** フラッシュメモリの書き換え中の不具合対応 ****
                        if (pSendData.pData != null)
                        {
                            pSendData.pData = null;
                        }
                        pSendData = null; // メモリリーク改善対応

                        //********* ポートの解放 ***************
                        this.m_SharedPort.Lock();

                        this.m_SharedPort.Unlock();
                    }
                }
                else
                {
                    // With no job to send, one receive pass keeps the power state and the
                    // completion replies current between jobs.
                    RecvData();
                }

                //**************************************************************
                //ここから　印刷完了待ちキューのエントリー時間超過チェック処理
                //**************************************************************
                // **** 印刷完了待ちキューエントリー時間再設定処理 ****
                m_PrintWaitQueueCS.WaitOne();
                // The tail entry is the oldest job waiting. While it is unconfirmed, a printer
                // error or a timeout longer than m_SendTimeout retries or drops the whole wait
                // queue.
                if (m_PrintWaitQueue.IsEmpty()==false)
                {
                    pWaitData = m_PrintWaitQueue.GetTail();
                    if (pWaitData != null)
                    {
                        //****** ステータス確認
                        lRetCode = (int)m_rjCol.QueryErrorStatus();
                        //--------》印刷完了待ちキューデータを一度全部読み込んでから、
                        //一旦解放して、リトライ処理に移る。
                        //リトライ処理の中では、改めて印刷完了待ちキューから
                        //データを全て読み込んで印刷完了待ちキューデータを
                        //空にして送信を再開している。
                        if (lRetCode != 0)
                        {

                            // **** プリンタ優先度制御・送信キュー制御対応 ****
                            int station = 0;
                            if (pWaitData._SendData.pTokenData != null)
                            {
                                station = (int)pWaitData._SendData.pTokenData.Station;
                            }
                            else
                            {
                                station = (int)Microsoft.PointOfService.PrinterStation.Receipt;       //  nativeモードなのでRECEIPTを設定
                            }

                            // The mutex is released before QueryRetry and before
                            // RetryPrintWaitQueue or the drop loop take it again, so the retry
                            // path runs without holding the wait queue.
                            m_PrintWaitQueueCS.ReleaseMutex();

                            bool IsAutoRetry = m_rjCol.QueryRetry(station, lRetCode);

                            if (IsAutoRetry)
                            {
                                RetryPrintWaitQueue();
                            }
                            else
                            {
                                m_PrintWaitQueueCS.WaitOne();
                                while (!m_PrintWaitQueue.IsEmpty())
                                {
                                    PRINTWAITDATA data = m_PrintWaitQueue.RemoveTail();
                                    DestroyPrintWaitData(data);
                                }
                                m_PrintWaitQueueCS.ReleaseMutex();
                            }

                        }
                        else
                        {
                            //タイムアウト検出処理
                            if ((System.Environment.TickCount - pWaitData._tSend) > ptWaitTimeout)
                            {    //呼び元CSに戻す

                                // **** ビジー状態で送信後5秒の無送信がないとFPSXX10II無反応対応 ****
                                SyncRead(M_GETREGISTERTIMEOUT, pWaitData);
                                // Before the timeout is declared, replies are read for up to
                                // M_GETREGISTERTIMEOUT (1000 ms). If a completion reply removes
                                // this entry in the meantime, the pass ends without a timeout. The
                                // elapsed time is measured with int TickCount subtraction, which
                                // stays correct across the counter's wraparound.
                                if (m_PrintWaitQueue.Contains(pWaitData) == false)
                                {
                                    m_PrintWaitQueueCS.ReleaseMutex();
                                    continue;
                                }

                                LogManager.logger.Error(String.Format("タイムアウトしたOutputID = " + pWaitData._SendData.OutputID.ToString()));

                                // Code 10 is the timeout code; SendData and RestorePrinter also
                                // return it on timeout.
                                lRetCode = 10;

                                // **** プリンタ優先度制御・送信キュー制御対応 ****
                                int station = 0;
                                if (pWaitData._SendData.pTokenData != null)
                                {
                                    station = (int)pWaitData._SendData.pTokenData.Station;
                                }
                                else
                                {
                                    station = (int)Microsoft.PointOfService.PrinterStation.Receipt; //  nativeモードなのでRECEIPTを設定
                                }

                                m_PrintWaitQueueCS.ReleaseMutex();

                                bool IsAutoRetry = m_rjCol.QueryRetry(station, lRetCode);

                                if (IsAutoRetry)
                                {
                                    RetryPrintWaitQueue();
                                }
                                else
                                {
                                    m_PrintWaitQueueCS.WaitOne();
                                    while (!m_PrintWaitQueue.IsEmpty())
                                    {
                                        PRINTWAITDATA data = m_PrintWaitQueue.RemoveTail();
                                        DestroyPrintWaitData(data);
                                    }
                                    m_PrintWaitQueueCS.ReleaseMutex();
                                }

                            }
                            else
                            {
                                m_PrintWaitQueueCS.ReleaseMutex();
                            }
                        }
                    }
                    else
                    {
                        m_PrintWaitQueueCS.ReleaseMutex();
                    }
                }
                else
                {
                    m_PrintWaitQueueCS.ReleaseMutex();
                }
            }
           
        }
        #endregion
        #region user function

        //
        //  処理単位の情報を格納する構造体です。
        //
        public SENDTOKEN MakeSendToken(Microsoft.PointOfService.PrinterStation station, RJDevice pObject, pfuncESCCallBack pfuncESCCallBack)
        {
            //
            // メモリ確保
            //
            var ptr = new SENDTOKEN();
            // The token list starts empty. GetSendQueue later flattens the tokens into one buffer,
            // and DestroySendToken clears them after the send or in ClearPrinterData.
            ptr.TokenList = new List<TOKEN>();

            //
            // 初期化
            //
            ptr.Station = station;
            ptr.pObject = pObject;
            ptr.funcESCCallBack = pfuncESCCallBack;

            return ptr;

        }

        // **** 印字中エラー リトライ復旧対応 ****
        //
        //印字完了待ちキューデータ破棄処理
        //
        private bool DestroyPrintWaitQueue(long lOutputID)
        {
            // Returns true only when an entry with the ID was found and removed. For a queue
            // holding IDs 7, 6, 5 from head to tail, the reversed view is 5, 6, 7, so a request
            // for ID 6 matches at its second step.
            bool ret = false;   //処理成功の戻り値
            string logFnc = "CCommDevice::DestroyPrintWaitQueue";
            LogManager.ENTERIN(logFnc);
            LogManager.logger.Info(String.Format("  lOutputID is " + lOutputID.ToString()));
            m_PrintWaitQueueCS.WaitOne();

            // The list is reversed in place so the search starts from the oldest entry; it is
            // always reversed back before the mutex is released.
            m_PrintWaitQueue.Reverse();
            // Remove runs inside foreach and is followed at once by break, so the enumerator is
            // never advanced after the list changes; advancing it would throw
            // InvalidOperationException.
            foreach (PRINTWAITDATA loop in m_PrintWaitQueue)
            {
                LogManager.logger.Info("OutputIDSerch" + loop._SendData.OutputID.ToString());
                if (loop._SendData.OutputID == lOutputID)
                {
                    LogManager.logger.Info("OutputIDSerch:Hit" + loop._SendData.OutputID.ToString());
                    //--------》印刷完了待ちキュー上の送信データを解放。
                    if (loop._SendData.pData != null)
                    {
                        loop._SendData.pData = null;
                    }
                    //----》送信データを印刷完了待ちキューから消す
                    m_PrintWaitQueue.Remove(loop);
                    LogManager.logger.Info("  Remove OK");
                    ret = true;
                    break;
                }
            }

            //----》反転した並びを元に戻す
            m_PrintWaitQueue.Reverse();
            m_PrintWaitQueueCS.ReleaseMutex();
            LogManager.EXIT(logFnc);
            return ret;
        }


        //
        //印字完了待ちキュー各データ破棄処理
        //
        //  PrintWaitQueueに格納したときに確保した、
        //  送信テータ用バッファを開放する
        //  格納用ワークエリアも開放
        //
        private void DestroyPrintWaitData(PRINTWAITDATA pPrintWaitData)
        {
            // Clears the entry's byte buffer. Callers pass an entry they have already taken off
            // the queue with RemoveTail, and a null argument is ignored.
            SENDQUEUEDATA pqueueData;

            if (pPrintWaitData == null)
            {
                return;
            }

            pqueueData = pPrintWaitData._SendData;
            if (pqueueData.pData != null)
            {
                pqueueData.pData = null;
            }
            pPrintWaitData = null;
        }
        //
        //印刷完了待ちキューデータ再設定処理
        //
        //  印刷していたけど、送信途中でエラーが起きたため、
        //　改めてプリンタに再送信する場合の処理
        //
        // **** スレッディング処理見直し ****
        private void RetryPrintWaitQueue()
        {
            string logFnc = "CCommDevice::RetryPrintWaitQueue";
            LogManager.ENTERIN(logFnc);

            int iPos = 0;

            PRINTWAITDATA pPrintWaitData;

            //
            // 送信キューにつめるためにCSを取る
            //
            // **** プリンタ優先度制御・送信キュー制御対応 ****
            m_PrintWaitQueueCS.WaitOne();
            // Waiting jobs move into the priority queue oldest-first by tail insertion, so they
            // are taken next and in their original order. An entry whose data is already cleared
            // ends the move and stays out of both queues.
            while ( m_PrintWaitQueue.Count!=0)
            {
                pPrintWaitData = m_PrintWaitQueue.RemoveHead();
                if (pPrintWaitData._SendData.pData == null)
                {
                    break;
                }

                // **** プリンタ優先度制御・送信キュー制御対応 ****
                SENDQUEUEDATA SData = new SENDQUEUEDATA();
                // The new job keeps the OutputID, fMode, length, target and pNotify, so a resent
                // fMode job enters the wait queue again under the same ID. notify and ewh are not
                // copied. With pTokenData null, GetSendQueue returns the copied bytes unchanged.
                SData.fMode = pPrintWaitData._SendData.fMode;
                SData.OutputID = pPrintWaitData._SendData.OutputID;
                SData.lLen = pPrintWaitData._SendData.lLen;
                SData.target = pPrintWaitData._SendData.target;
                // Tokens are not copied; retried jobs resend only the flattened bytes.
                SData.pTokenData = null;
                // A fresh copy is needed because the original entry's pData is cleared a few lines
                // below.
                SData.pData = new byte[pPrintWaitData._SendData.pData.Length];
                Array.Copy(pPrintWaitData._SendData.pData, SData.pData, pPrintWaitData._SendData.pData.Length);
                SData.pNotify = pPrintWaitData._SendData.pNotify;

                m_PriorSendQueue.AddTail(SData);

                //** ** フラッシュメモリの書き換え中の不具合対応 ****
                if (pPrintWaitData._SendData.pData != null)
                {
                    pPrintWaitData._SendData.pData = null;
                }
                pPrintWaitData = null; // メモリリーク改善対応
                iPos++;
            }
            m_PrintWaitQueueCS.ReleaseMutex();
            LogManager.logger.Info(String.Format("  DataCount {0}", iPos));
            LogManager.EXIT(logFnc);
        }


        #endregion
        #region Message sending
        //
        //  印刷処理時の送信要求をスレッドに渡す
        //  印刷データはIDと共に送信要求キューに積まれ、
        //  送信要求スレッドがポートにデータを送信する。
        //
        internal long Output(int target, SENDTOKEN pTokenData, bool fMode, int prior, long notify, InnerError pNotify, System.Threading.EventWaitHandle ptr,ref object CSptr , byte[] pbData)
        {
            // Queues one job and returns its OutputID at once; the output thread sends it later.
            // With pbData null, the bytes are built from pTokenData in GetSendQueue. For notify 2,
            // ptr is the handle that the thread sets after the send, with the result stored in
            // pNotify.val first.
            long lOutputID;
            SENDQUEUEDATA pSendData = new SENDQUEUEDATA();

            //
            // メモリ確保
            //
            pSendData.target = target;
            if (pbData == null)
            {
                pSendData.pTokenData = pTokenData;
            }
            else
            {
                // **** JPOSプロパティフラグ設定値対応 ****
                pbData.CopyTo(pSendData.pData, 0);
            }
            pSendData.notify = notify;

            // **** プリンタ優先度制御・送信キュー制御対応 ****
            pSendData.ewh = ptr;
            pSendData.pNotify = pNotify;
            pSendData.pNotifyCS = CSptr;

            // ユニークな出力IDを作る
            lOutputID = AssignOutputID();

            pSendData.OutputID = lOutputID;
            pSendData.fMode = fMode;
            // **** リクエストキューに登録

            if (prior == 0)
            {
                m_PriorSendQueue.AddHead(pSendData);
            }
            else
            {
                m_NormalSendQueue.AddHead(pSendData);
            }

            return lOutputID;
        }
        // **** プリンタ優先度制御・送信キュー制御対応 ****
        // **** バッファフラッシュ時のAbortError不具合対応 ****
        private void FlashSendQueue()
        {
            // Empties both send queues without sending anything. Callers waiting with notify 2 on
            // a dropped job are not signalled here, and m_PrintWaitQueue is left as it is.
            SENDQUEUEDATA pSendData;

            while( m_PriorSendQueue.IsEmpty() == false)
            {
                pSendData = m_PriorSendQueue.RemoveTail();
                pSendData.pData = null;
                pSendData = null; // メモリリーク改善対応
            }

            while(m_NormalSendQueue.IsEmpty() == false)
            {
                pSendData = m_NormalSendQueue.RemoveTail();
                pSendData.pData = null;
                pSendData = null; // メモリリーク改善対応
            }
        }

        //
        //印刷依頼キューから１データを返す
        //
        // **** プリンタ優先度制御・送信キュー制御対応 ****
        private SENDQUEUEDATA GetSendQueue()
        {
            SENDQUEUEDATA pSendData;
            int index = 0;
            int readindex2 = 0;
            AtomicQueue<TOKEN> Atoken = new AtomicQueue<TOKEN>();

            pSendData = null;

            // The priority queue is always drained before the normal queue. Output adds at the
            // head and this removes from the tail, so each queue is FIFO.
            if (!m_PriorSendQueue.IsEmpty())
            {
                pSendData = m_PriorSendQueue.RemoveTail();
            }
            else if (!m_NormalSendQueue.IsEmpty())
            {
                pSendData = m_NormalSendQueue.RemoveTail();
            }

            // With nothing to send, the state is set to Idle and the thread waits 1 ms, so the
            // output loop does not spin at full speed.
            if (pSendData == null)
            {
                m_pPOSPrinter.m_State = Microsoft.PointOfService.ControlState.Idle;
                // WaitOne(1) returns early if another thread sets the event. Reset rearms the
                // manual-reset event, so that the next idle wait blocks again.
                h_EventSendThread.WaitOne(1);
                h_EventSendThread.Reset();
            }

            if (pSendData == null)
            {
                return null;

            }

            //
            // 送信Queueからデータを１つ取り出す
            //
            if (pSendData.pTokenData != null)
            {
                // 送信直前処理実行
                pSendData.pTokenData.funcESCCallBack(1, pSendData.pTokenData);

                // A token job whose total size is 0 is returned with no bytes. SendData returns 0
                // for null data without sending, so such a job counts as a successful send.
                if (pSendData.pTokenData.TokenListAllDataSize > 0)
                {
                    //
                    // **** 16rev SIOカード対応 ****
                    //
                    // トークン中のデータは分割しているかもしれないので一旦全部一つの領域にコピーする
                    //
                    pSendData.pData = new byte[pSendData.pTokenData.TokenListAllDataSize];
                    // The buffer was sized from TokenListAllDataSize, so the token lengths must
                    // not add up to more than that, or Array.Copy throws ArgumentException.
                    pSendData.lLen = 0;
                    
                    index = 0;
                    // Tokens are copied in reversed list order into one contiguous buffer; the
                    // Reverse call changes the stored TokenList itself.
                    pSendData.pTokenData.TokenList.Reverse();
                    foreach (var loop in pSendData.pTokenData.TokenList)
                    {
                        // **** ファームウェア更新トークン ****
                        if (loop.Token == 502)
                        {
                            byte[] pFNamewk;

                            pFNamewk = loop.pData;

                            try
                            {
                                // The token's bytes hold an ASCII file name. The whole update runs
                                // synchronously on the output thread, so no other job is sent
                                // until it ends. A PosControlException is caught here and its code
                                // kept in readindex2.
                                readindex2 = DoUpdateFirmware(pFNamewk);
                            }
                            catch (Microsoft.PointOfService.PosControlException e)
                            {
                                // **** ロガー ****
                                LogManager.logger.Error(e.Message);
                                readindex2 = (Int32)e.ErrorCode;
                            }
                        }
                        else
                        {
                            if (loop.lDataLen > 0)
                            {
                                Array.Copy(loop.pData, 0, pSendData.pData, index, loop.lDataLen);
                                index = index + (int)loop.lDataLen;
                                // lLen grows with each copied token. Tokens of 3 and 5 bytes land
                                // at offsets 0..2 and 3..7, giving lLen 8.
                                pSendData.lLen = index;
                            }
                        }
                    }

                    // A token job that produced no bytes, such as a firmware-only job, is not sent
                    // at all.
                    if (pSendData.lLen == 0)
                    {
                        return null;
                    }
                }
                else
                {
                    pSendData.pData = null;
                    pSendData.lLen = 0;
                }

            }
            return pSendData;
        }
        #endregion
        #region Control Status

        internal void RecvDataInisitlaize()
        {
        }

        /// <summary>
        /// Reads the send and reset timeouts from the ini settings, then opens the port through the
        /// controller and checks the line signal. A failure throws PosControlException with
        /// NoHardware for a missing signal or Failure for the open. Over LAN the open result is not
        /// checked; readiness is judged by CTS alone.
        /// </summary>
        internal void Connect(string port, string protocol, bool fParallel, bool fSerial, bool fUSB, string iD, string resetTimeout)
        {
            const string logFnc = "CCommDevice::Open";
            // **** 送信エラー対策にパラメータ公開 ****
            m_SendTimeout = int.Parse(pIni.SendTimeouts);

            // **** 設定値取得コマンド対応 ****
            m_lResetTimeout = int.Parse(pIni.ResetTimeout);

            m_fParallel = fParallel;

            int nRetry;
            if (pIni.fLAN)
            {
                // **** パケット送信対応 ****
                AsyncOutputMonitor.Instance(DevicePath).MakePortOpenRequest(DevicePath);
                nRetry = 0;
                // Over LAN, CTS is polled up to 10 times 10 ms after the port opens; USB gets 3
                // tries, and a missing signal is reported as NoHardware.
                while (!QueryCTSSignal())
                {
                    if (nRetry >= 10)
                    {
                        throw new Microsoft.PointOfService.PosControlException("Power OFF", Microsoft.PointOfService.ErrorCode.NoHardware);
                    }
                    nRetry++;
                    System.Threading.Thread.Sleep(10);
                }
            }
            else
            {

                if (pIni.fUSB)
                {
                    nRetry = 0;
                    while (!QueryCTSSignal())
                    {
                        if (nRetry >= 3)
                        {
                            throw new Microsoft.PointOfService.PosControlException("Power OFF", Microsoft.PointOfService.ErrorCode.NoHardware);
                        }
                        nRetry++;
                        System.Threading.Thread.Sleep(10);
                    }
                }

                nRetry = 0;
                // Open is retried up to 3 times at 10 ms intervals before Failure is reported.
                while (!AsyncOutputMonitor.Instance(DevicePath).MakePortOpenRequest(DevicePath))
                {
                    if (nRetry >= 3)
                    {
                        throw new Microsoft.PointOfService.PosControlException("Port Open Failed", Microsoft.PointOfService.ErrorCode.Failure);
                    }
                    nRetry++;
                    System.Threading.Thread.Sleep(10);
                }

                // **** SIOカード対応 ****
                if (fSerial)
                {
                    // The DSR check request is sent once. The loop then polls QueryDSRSignal,
                    // which returns the state that AsyncOutputMonitor last received, sleeping 10
                    // ms between tries.
                    AsyncOutputMonitor.Instance(DevicePath).MakeDSRCheckRequest(DevicePath);

                    nRetry = 0;
                    while (!QueryDSRSignal())
                    {
                        if (nRetry >= 3)
                        {
                            throw new Microsoft.PointOfService.PosControlException("Power OFF", Microsoft.PointOfService.ErrorCode.NoHardware);
                        }
                        nRetry++;
                        System.Threading.Thread.Sleep(10);
                    }
                }
            }
        }

         /// <summary>
         /// Resets the same flags as the constructor, including the OutputID counter, so the next
         /// AssignOutputID returns 2 again. The send and wait queues are not touched.
         /// </summary>
         internal void StatusInitialize()
        {
            //送受信コントロールフラグ初期化
            m_LastOutputID = 1;

            //
            // PowerOn
            //
            m_PowerOn = true;
            //
            // 送信完了フラグ
            //
            m_IsDataSended = true;
            //
            // 送信データ存在フラグ
            //
            m_IsConfrimDataReceived = true;
            //
            // 送信条件適合フラグ
            //
            m_DisposeData = false;

            // **** 送信エラー対応 ****
            m_SendErrorCode = 0;

        }
        #endregion
        #region Direct I/O method

        // **** プリンタ優先度制御・送信キュー制御対応 ****
        private long AssignOutputID()
        {
            // With the counter starting at 1, the first ID is 2. After 65535 the increment gives
            // 65536, which wraps to 1, so later IDs cycle through 1..65535. That range fits the
            // four hex digits that InportProcessID writes.
            long lOutputID =0;
            lock (m_LastOutputIDCS)
            {
                m_LastOutputID = m_LastOutputID + 1;

                // 1..65535
                if (m_LastOutputID > 65535)
                {
                    m_LastOutputID = 1;
                }
                lOutputID = m_LastOutputID;
            }
            return lOutputID;
        }

        // **** プリンタ優先度制御・送信キュー制御対応 ****
        private int SendData(bool fNoError, byte[] pData, long lLen, int Timeouts, long lOutputID, bool fMode)
        {
            //
            // fNoError　プリンタがbusy 0 ：条件有 1：無条件
            //
            int ret = 0;
            // Null or empty data returns 0 before any lock is taken, so the job counts as sent.
            if(pData==null || pData.Length==0)
            {
                return ret;
            }

            // **** プリンタ優先度制御・送信キュー制御対応 ****
            byte[] dataConf = new byte[11] { 0x1D, 0x28,0x48,0x6,0x00,0x30,0x30,0x20,0x20,0x20,0x20}; 

            // Every job is followed by this 11-byte trailer. In fMode its last four bytes carry
            // the OutputID; otherwise they stay 0x20, which ReadAction's isSpace check treats as a
            // reply without an ID.
            if (fMode == true)                                          //	process ID設定（印刷完了待つためのID。リクエストIDとは違う。）
            {
                InportProcessID(lOutputID, ref dataConf);
            }

            // The trailer goes after the job data, and the combined array is what is sent and
            // logged.
            byte[] DataW = pData.Concat(dataConf).ToArray();

            // 電源断検知フラグをクリアする
            m_IsDitectPowerOffStatus = false;

            //
            // **** 16rev SIOカード対応、 ****
            // パラレルの場合の処理を移動
            //
            this.m_SharedPort.Lock();

            // The power-cut flag was cleared just before this pass, so a power-on notice read from
            // now on is caught by the parallel check below. Exceptions from this pass, such as
            // CheckResponse's rethrow of a device exception, are swallowed so that the send goes
            // ahead.
            try
            {
                RecvData();
            }
            catch (System.Exception)
            {
            }

            // fNoError false means the printer's error status is checked before sending; the
            // output loop always passes false, and with true the check is skipped.
            if (!fNoError)
            {
                //
                //デバイスステータスがキャンセル可能なエラーかどうかの確認
                //        (プリンタエラー・オンライン状態/ペーパーエンド/オーバーヒート/ブラックマーク/ジャム)
                //
                Int64 iErrorKind = 0;
                iErrorKind = m_rjCol.QueryErrorStatus(); ;

                ret = (int)iErrorKind;

                // Status codes 4 and 5 are treated as a power cut, and 1, 3, 6, 7 and 104 as stop
                // errors; either way the job is not sent, and the code goes back to the caller as
                // the send result.
                if (iErrorKind == 5 || iErrorKind == 4)
                {
                    //ハード的な電源供給停止の場合
                    LogManager.logger.Error(String.Format("送信スレッド内で電源断を検知しました。"));
                    goto L_SendData_Exit;


                }
                if ((iErrorKind == 3 || iErrorKind == 1 || iErrorKind == 104 || iErrorKind == 6) || (iErrorKind == 7))
                {
                    LogManager.logger.Error(String.Format("送信スレッド内でカバーオープン、ペーパーエンド、オーバーヒート、ブラックマークエラー、カッタジャム、ペーパージャムのいずれかを検知しました。"));
                    // 即時終了
                    goto L_SendData_Exit;


                }
            }

            if (this.m_fParallel)
            {
                if (GetDitectPowerOffStatus())
                {
                    ret = 5;
                    SetDitectPowerOffStatus(false);
                    m_rjCol.PowerStatusRecieveAction(false);       //  ステータスフラグによる

                    SetPowerOn(false);
                    LogManager.logger.Error(String.Format("送信スレッド内で電源断（瞬断）を検知しました。"));
                    goto L_SendData_Exit;

                
                }
            }

            bool fSucceeded;
            AsyncOutputMonitor.Instance(DevicePath).FlushResponses(DevicePath);
            int nSendTimeout = int.Parse(pIni.SendTimeouts);
            fSucceeded = false;
            
            if(pIni.fSerial)
            {
                // A serial write waits for its result with no time limit (-1). Other links wait up
                // to SendTimeouts ms.
                fSucceeded = AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, DataW, RequestObject.Request.Priority.PRIORITY_HIGH, -1);
            }
            else
            {
                fSucceeded = AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, DataW, RequestObject.Request.Priority.PRIORITY_HIGH, nSendTimeout);
            }
         
            // On a failed write, LAN marks power off, stores send error code 5 and returns 5.
            // Serial logs, stores code 0 and returns the status read above. Any other link goes on
            // into the wait loop below, where a reply or the timeout decides the result.
            if (!fSucceeded)
            {

                if (pIni.fLAN)
                {
                    //
                    // **** 16rev ****
                    // 本IFはメッセージキューが自動生成されないため、自動返信が動作しない。
                    // 自動返信機構が動作しないと、送信失敗による印刷失敗を自動で復旧しない
                    // ため、ここで送信エラーを設定する。
                    //
                    SetSendErrorCode(5);
                    DataW = null;
                    SetPowerOn(false);

                    ret = 5;
                    goto L_SendData_Exit;

                }
                // **** SIOカード対応 ****
                else if (pIni.fSerial)
                {
                    LogManager.logger.Error(String.Format("書き込み失敗"));
                    SetSendErrorCode(0);
                    goto L_SendData_Exit;
                }
            }

            LogManager.Dump(NLogManager.Level.INF, DataW, 0, DataW.Length, "SendDataParallel");

            // Waits for a receive pass that returns true, which ReadAction gives when it handles
            // an ID reply. Passing Timeouts yields 10, and a non-zero error status ends the wait
            // with that status.
            int tSend;
            tSend = System.Environment.TickCount;
            while (true)
            {
                if ((System.Environment.TickCount - tSend) > Timeouts)
                {
                    ret = 10;
                    break;
                }

                bool ret1 = false;
                ret1 = RecvData();
  
                if (ret1)
                {
                    break;
                }
                if (!fNoError)
                {
                    //****ステータス検出
                    ret = (int)m_rjCol.QueryErrorStatus();
                    if (ret != 0)
                    {
                        LogManager.logger.Error("送信スレッド内(印字完了確認待ち）でエラーを検知しました。");
                        LogManager.logger.Error("送信確認の続行不可のため、処理を終了します。");
                        break;
                    }

                }
                // In fMode, completion is confirmed later through the print-wait queue, so only
                // one receive pass is made here instead of waiting up to Timeouts.
                if (fMode)
                {
                    break;
                }
                // Sleep(0) only gives up the rest of the time slice, so without fMode this loop
                // polls continuously until a reply or the timeout.
                System.Threading.Thread.Sleep(0);
            }
        
        // Every exit path comes here so that the port lock taken before sending is always
        // released.
        L_SendData_Exit:
            this.m_SharedPort.Unlock();

            return ret;

        }

        // **** ペリフェラルR7.6 ファームアップ対応 ****
        // **** プリンタ優先度制御・送信キュー制御対応 ****
        private bool ReadAction(byte[] bBuf)
        {
            // Handles one buffered message from CheckResponse. It returns true for an ID reply
            // (first byte 0x37 with subcommand 0x22 or 0x25 and four ID bytes) and for an empty
            // buffer. On true, RecvData stops draining the buffer and SendData's wait loop ends.
            int e = 1;
            byte[] cardData = new byte[6];

            string fwVersion = "";
            var readindex2 = 0;
            int nRecvStartTime = 0;
            bool bRet = false;

            bool IsDrawerErrorOpen = false;
            bool IsDrawerStatusChanged = false;

            // An empty message counts as handled and returns true, which also ends the caller's
            // drain loop.
            if (bBuf.Length == 0)
            {
                return true;
            }

            LogManager.Dump(NLogManager.Level.INF, bBuf, 0, bBuf.Length, "RecvData");

            //
            //更新ステータス処理
            //
            if ((bBuf[0] == 0x5F) || (bBuf[0] == 0x3B))
            {
                //
                // 電源オン通知の場合
                //
                if (bBuf[0] == 0x3B)
                {
                    // m_fIsOnlineRecover lets one power-on notice pass without flagging a power
                    // cut, and clears itself when it does.
                    if (this.m_fIsOnlineRecover)
                    {
                        LogManager.logger.Info("電源オン通知取得しましたが直前でリセットコマンドを送信しているので、瞬断とはみなしません。");
                        this.m_fIsOnlineRecover = false;
                    }
                    else
                    {
                        LogManager.logger.Info("電源オン通知取得");
                        SetDitectPowerOffStatus(true);
                    }

                }
                // 受信データ（ステータス）配列の各１バイトに対し、DirectIOActionを実行
                foreach (var loop in bBuf)
                {
                    // Every byte of these messages, the lead byte included, goes to DirectIOAction
                    // one at a time through a copy, so bBuf itself is not changed.
                    byte b = loop;
                    m_rjCol.DirectIOAction(ref b);
                }
                LogManager.Dump(NLogManager.Level.INF, bBuf, 0, bBuf.Length, "RecvData");
                return bRet;

            }
            //
            // **** 印字中エラー リトライ復旧対応 ****
            // プリンタ特設コマンドのステータス値の場合
            //
            if (bBuf[0] == 0x37)  //プリンタ特設コマンドのステータス値の場合
            {

                // cardData holds the two header bytes at 0 and 1 and the four ID bytes at 2..5.
                cardData[0] = bBuf[0];
                while (true)
                {
                    // The byte index e doubles as a parser state: 1 reads the subcommand, 2..6
                    // collect the ID, and 50/100/200/300 handle offline, NVRAM, version and serial
                    // replies. Zero or any unknown state ends the parse through default.
                    switch (e)
                    {
                        case 1:
                            if (bBuf[e] == 0x22)
                            {
                                cardData[1] = bBuf[e];
                                e = 2;
                            }
                            else if (bBuf[e] == 0x25)
                            {
                                cardData[1] = bBuf[e];
                                e = 2;
                            }
                            else if (bBuf[e] == 0x28 || bBuf[e] == 0x29)
                            {
                                // SetOffLineMsg
                                cardData[1] = bBuf[e];
                                // State 50 makes the next loop pass forward the bytes after the
                                // two header bytes; the header bytes have just been passed here.
                                e = 50;
                                m_rjCol.DirectIOAction(ref cardData[0]);
                                m_rjCol.DirectIOAction(ref cardData[1]);

                                LogManager.Dump(NLogManager.Level.INF, cardData, 0, 2, "ReadAction1");
                            }
                            // **** 15rev 設定値取得の対応 ****
                            // **** TIJMCRF-18 ****
                            else if (bBuf[e] == 0x31)
                            {
                                // NVRAMサイズ
                                e = 100;

                                fwVersion = "";
                            }
                            else if (bBuf[e] == 0x60) //ファームのバージョンを取得
                            {

                                e = 200;
                                m_rjCol.m_FWVersionMsg = "";
                                readindex2 = 0;
                                LogManager.logger.Info("ＦＷバージョン受信開始");

                                nRecvStartTime = System.Environment.TickCount;

                            }
                            // **** TIJMCRF-18 ****
                            else if (bBuf[e] == 0x61) //ファーム製造番号を取得
                            {

                                e = 300;
                                m_rjCol.m_FWSerialCntMsg = "";
                                readindex2 = 0;
                                LogManager.logger.Info("ＦＷシリアル番号受信開始");

                                nRecvStartTime = System.Environment.TickCount;

                            }
                            else
                            {
                                e = 0;
                            }
                            break;

                        case 2:
                            // A 0 right after the subcommand means that no ID follows: the three
                            // bytes go to DirectIOAction and false is returned, so no job is
                            // confirmed.
                            if (bBuf[e] == 0)
                            {
                                cardData[e] = (byte)bBuf[e];
                                m_rjCol.DirectIOAction(ref cardData[0]);
                                m_rjCol.DirectIOAction(ref cardData[1]);
                                m_rjCol.DirectIOAction(ref cardData[2]);

                                LogManager.Dump(NLogManager.Level.INF, cardData, 0, 3, "ReadAction2");

                                e = 0;

                                return bRet;
                            }
                            cardData[e] = (byte)bBuf[e];
                            e = e + 1;
                            break;

                        case 3:
                        case 4: // **** スレッディング処理見直し ****
                        case 5:
                            // A message that ends before all four ID bytes returns false without
                            // touching the wait queue. For example, a message of length 4 stops
                            // when e reaches 4.
                            if (bBuf.Length <= e)
                            {
                                e = 0;
                                return bRet;
                            }
                            cardData[e] = (byte)bBuf[e];
                            e = e + 1;
                            break;

                        case 6:
                            // **** キャンセルコマンド対応 ****
                            // **** バッファリング印刷のキャンセル対応 ****
                            bool isSpace = cardData.Skip(2).All(x => x == 0x20);
                            // Four 0x20 bytes are what SendData leaves when fMode is false, so
                            // such replies confirm no job but still return true.
                            if (!isSpace)
                            {
                                try
                                {
                                    long lngOutputID = 0;
                                    int nIdx = 0;
                                    nIdx =2;
                                    // This reverses InportProcessID: 0x3n gives n, and 0x4n gives
                                    // n+9, so 0x41 maps back to 10. The four digits are then
                                    // joined, for example "12AB" gives 0x12AB.
                                    for (var i = nIdx; i < 6; i++)
                                    {
                                        if ((cardData[i] & 0xF0) == 0x30)
                                        {
                                            // 下位4bit のみ残している。
                                            cardData[i] = (byte)(cardData[i] & 0xF);
                                        }
                                        else
                                        {

                                            cardData[i] = (byte)((cardData[i] & 0xF) + 9);
                                            // 下位４bit を残し、＋９
                                        }
                                    }
                                    // 数値に変換
                                    var hex1 = (byte)(cardData[2] * 0x10 + cardData[3]);
                                    var hex2 = (byte)(cardData[4] * 0x10 + cardData[5]);
                                    // hex1 and hex2 are the high and low bytes. For the bytes 0x31
                                    // 0x32 0x41 0x42 the digits become 1, 2, 10 and 11, so hex1 is
                                    // 0x12, hex2 is 0xAB and lngOutputID is 0x12AB (4779).
                                    lngOutputID = hex1 * 0x100 + hex2;
                                    // The completion event is raised only when the ID was still in
                                    // the wait queue, so a repeated or stale reply raises no
                                    // second event.
                                    if (DestroyPrintWaitQueue(lngOutputID) )
                                    {
                                        OnOutputCompleteEvent(lngOutputID);
                                    }
                                }
                                catch (System.FormatException)
                                {
                                    bRet = false;
                                }

                                bRet = true;
                            }
                            else
                            {
                                bRet = true;
                            }
                            e = 0;
                            return bRet;

                        // Reached on the pass after state 1 set e to 50. The loop below skips
                        // indexes 0 and 1, which were already passed on.
                        case 50:
                            //  OffLine or Error はこちらのケース。
                            int nCount = 0;
                            foreach (var loop in bBuf)
                            {
                                if (nCount > 1)
                                {
                                    byte b = loop;
                                    m_rjCol.DirectIOAction(ref b);
                                }
                                nCount++;
                            }

                            LogManager.Dump(NLogManager.Level.INF, bBuf, 0, nCount, "ReadAction4");

                            e = 0;
                            return bRet;

                        // **** TIJMCRF-18 ****
                        case 100:
                            // NVRAMサイズ受信
                            lock (m_GetNVRAMSizeCS)
                            {
                                // The NVRAM size is the ASCII text after the two header bytes,
                                // including the trailing NUL that CheckResponse keeps on each
                                // message. GetNVRAMSize returns it under the same lock.
                                m_strNVRAMSize = Encoding.ASCII.GetString(bBuf.Skip(2).ToArray());
                            }
                            return bRet;

                        // The whole message, header and terminator included, becomes
                        // m_FWVersionMsg, and the check flag is cleared, which ends
                        // DoUpdateFirmware's version wait. While the flag is set, the bytes are
                        // not passed to DirectIOAction.
                        case 200:
                            // Version受信
                            foreach (var loop in bBuf)
                            {
                                if (!m_rjCol.Get_FWVersionCheck())
                                {
                                    byte b = loop;
                                    m_rjCol.DirectIOAction(ref b);
                                }

                                readindex2++;
                            }

                            m_rjCol.m_FWVersionMsg = (string)(Encoding.ASCII.GetString(bBuf));
                            // **** TIJMCRF-18 ****
                            byte[] tempcard = m_rjCol.m_FWVersionMsg.ToCharArray().Select(x => (byte)x).ToArray<byte>();
                            LogManager.Dump(NLogManager.Level.INF, tempcard, 0, tempcard.Length, "ReadAction5");

                            m_rjCol.Set_FWVersionCheck(false);

                            return bRet;

                        // **** TIJMCRF-18 ****
                        case 300:
                            // FW製造番号受信

                            foreach (var loop in bBuf)
                            {
                                byte b = loop;
                                // Each byte is appended as its decimal text, so a message 0x37
                                // 0x61 0x00 adds "55", "97" and "0". State 1 cleared the text when
                                // it saw 0x61, so it holds this message only.
                                m_rjCol.m_FWSerialCntMsg += loop.ToString();

                                readindex2++;
                            }


                            byte[] tempcard2 = m_rjCol.m_FWSerialCntMsg.ToCharArray().Select(x => (byte)x).ToArray<byte>();
                            LogManager.Dump(NLogManager.Level.INF, tempcard2, 0, tempcard2.Length, "ReadAction:ＦＷシリアル番号受信データ");
                            return bRet;

                        // State 0 or any state without a case ends the parse with false.
                        default:
                            e = 0;
                            return false;

                    }
                }

            }

            //
            // ジャーナルステータス、ドロワーステータス
            //
            // **** 印字中エラー リトライ復旧対応 ****
            if ((bBuf[0] & 0x93) == 0x10)
            {
                // The mask picks lead bytes with bit 4 set and bits 0, 1 and 7 clear. Only a block
                // of exactly four bytes goes to StatusReceiveAction, and its true result passes
                // the drawer state to the shared port.
                if (bBuf.Length == 4)
                {


                    LogManager.Dump(NLogManager.Level.INF, bBuf, 0, bBuf.Length, "ReadAction:受信データ(ASBとして認識したデータ");
                    // **** 13rev クレードルのドロワの状態取得対応 ****
                    if(m_rjCol.StatusReceiveAction(bBuf, ref IsDrawerErrorOpen))
                    {
                        m_SharedPort.SetDrawerStatus(IsDrawerErrorOpen);
                    }
                }
            }
            else if  ((bBuf[0] & 0x90) !=0 )
            {
                // Other lead bytes with bit 4 or bit 7 set go to DirectIOAction, except 0x11 and
                // 0x13, which are ignored. Any other message returns false untouched.
                if (bBuf[0] == 0x11)
                {
                }
                else if (bBuf[0] == 0x13)
                {
                }
                else
                {
                    // **** 13rev クレードルのドロワの状態取得対応 ****
                    m_rjCol.DirectIOAction(ref bBuf[0]);
                }
            }
            else
            {
                return bRet;
            }

            // **** 13rev クレードルのドロワの状態取得対応 ****
            return bRet;

        }
        /// <summary>
        /// One receive pass: power comes from the line signal (DSR on serial, CTS otherwise, forced
        /// low while suspended), recovery runs on an off-to-on edge, then replies are read and
        /// buffered messages go to ReadAction until one returns true. It returns false whenever
        /// power is off.
        /// </summary>
        internal bool RecvData()
        {
            const string logFnc = "CCommDevice::RecvData";
            bool bRet = false;
            bool bCTS = false;

            // **** シリアル対応 ****
            if (m_fSerial)
            {
                bCTS = QueryDSRSignal();
            }
            else
            {
                bCTS = QueryCTSSignal();
            }
            // **** スリープモード通知対応 ****
            if (IsPowerOnSuspend())
            {
                bCTS = false;
            }
            // On an off-to-on change, a USB port is reopened first. When data recovery is on, any
            // data left unsent from before the power cut is dropped.
            if ((IsPowerOn() == false) & (bCTS == true))//	電源オフからオンへ変化したら復旧処理を発動する
            {
                // If the USB reopen fails, bCTS becomes false here, so the code below treats the
                // pass as power off and the edge is tried again on a later pass.
                LogManager.logger.Info("電源オフからオンへ変化\n");
                if (m_IsUSB)
                {
                    bool bPortReOpen;

                    bPortReOpen = PortReOpen();
                    if (bPortReOpen == false)
                    {
                        LogManager.logger.Error("電源オン状態でしたがポートのオープンに失敗したため、電源オフ状態は継続します。");
                        bCTS = false;
                    }
                }

                if (this.m_fDataRecovery)
                {
                    // **** 電源断検知時の未送信ファイル破棄処理 ****
                    if (m_IsRemainData)
                    {
                        LogManager.logger.Info("電源オンを検知したため、未送信データを破棄します。");
                        m_IsRemainData = false;
                        lRemainDataSize = 0;
                        m_RemainData = null;
                    }
                }

            }
            else if (bCTS == false)//	電源オフを検知したら送信スレッドの処理を中止する。
            {
                // On USB a drop marks power off and closes the port at once. The block below then
                // updates the status flags for every link type.
                if (m_IsUSB == true)
                {
                    // **** スリープモード通知対応 ****
                    SetPowerOn(bCTS);
                    // **** wReq.1.14.8 デバイスがビジー状態かどうかを判定する ****
                    PortClose(true);
                }



            }

            //
            // CTS確認
            //
            if (bCTS==false)
            {
                m_rjCol.PowerStatusRecieveAction(bCTS); //powerの状態を確認してPowerStatusRecieveActionへ
                SetPowerOn(bCTS);//PowerOnを更新
                return (bRet);
            }
            else
            {

                //
                //  プリンターの再起動処理を実行
                //  PowerOnになったタイミングで一回のみ実行
                //  リセットに失敗したら止まる。
                //
                if ((IsPowerOn() == false) & (bCTS == true))//	電源オフからオンへ変化したら復旧処理を発動する
                {
                    // IsPowerOn is still false here, because SetPowerOn(true) runs only after a
                    // successful restore. A failed restore leaves power off, so the next pass with
                    // the signal high tries the restore again.
                    long lRetCode;
                        // RestorePrinter waits up to 5000 ms for the Reset reply, so this receive
                        // pass, and whoever called it, waits that long.
                        lRetCode = RestorePrinter(false);     //  リンク段から実行（ユーザーからのリセット実行と排他しない）
 
                        if (lRetCode != 0)
                        {
                            LogManager.logger.Error(String.Format(" RecvData内で、リセットコマンド送信処理失敗"));

                            LogManager.logger.Error(String.Format(" リセットコマンドが送信できなかったため、電源オフ状態は継続します。"));

                            // **** スリープモード通知対応 ****
                            if (m_IsSuspendStandbyWait == false)
                            {
                                PortClose(true);
                                lock (m_SuspendStandbyWaitCS)
                                {
                                    m_IsSuspendStandbyWait = true;
                                }

                            }

                            // **** リセット待ちタイムアウト時間 ****

                            m_fResetFail = true;

                            return (bRet);
                        }

                      
                        // **** プリンタ優先度制御・送信キュー制御対応 ****
                        m_rjCol.PowerStatusRecieveAction(bCTS); //powerの状態を確認してPowerStatusRecieveActionを実施
                        SetPowerOn(bCTS);       //電源「入り」
                        m_fResetFail = false;
                }

                // **** 受信データを取り込む ****
                CheckResponse();

                //  USBキャッシュデータが存在する
                
                while ( m_USBRedBufQueue.Count != 0)
                {

                    //USBレッドバッファから最初の1つのデータを取得　		
                    bRet = ReadAction(m_USBRedBufQueue.RemoveHead());
                    // Messages left after a true result stay queued for the next pass, and the
                    // next caller's ReadAction sees them first.
                    if (bRet == true)
                    {
                        return bRet;
                    }
                }
            }

            return bRet;
        }
        // **** プリンタ優先度制御・送信キュー制御対応 ****
        private bool SyncRead(int timeout, PRINTWAITDATA targetWaitData)
        {
            // Called with the wait-queue mutex held. It reads replies until the target entry
            // leaves the queue or timeout ms pass, and returns the last ReadAction result: false
            // if nothing was read or the time ran out.
            const string logFnc = "CCommDevice::SyncRead";

            bool WaitDataFind = m_PrintWaitQueue.Contains(targetWaitData);
            bool bRet = false;

            // A negative timeout, or an entry already removed, returns false right away without
            // reading.
            if (timeout < 0 || WaitDataFind == false)
            {
                return bRet;
            }
            int tTimeOut = System.Environment.TickCount;
            while (WaitDataFind)
            {
                if ((System.Environment.TickCount - tTimeOut) > timeout)
                {
                    bRet = false;
                    break;
                }
                CheckResponse();
                // 
                if (m_USBRedBufQueue.Count > 0)
                {
                    bRet = ReadAction(m_USBRedBufQueue.RemoveHead());
                }

                WaitDataFind = m_PrintWaitQueue.Contains(targetWaitData);
            }

            return bRet;
        }

        // **** プリンタ優先度制御・送信キュー制御対応 ****
        private void InportProcessID(long lOutputID, ref byte[] dataConf)
        {
            // IDs above 0xFFFF would lose their high bits in the byte casts; AssignOutputID's
            // 65535 limit keeps IDs within the four digits.
            byte hh, ll;
            byte[] id=new byte[4];

            // The OutputID is written as four hex digits into bytes 7..10 of the confirmation
            // command. Digits 0-9 become 0x30-0x39 and digits 10-15 become 0x41-0x46, so ID 0x12AB
            // is sent as 0x31 0x32 0x41 0x42.
            hh = (byte)(lOutputID / 0x100);
            ll = (byte)(lOutputID % 0x100);

            // digit設定
            id[0] = (byte)(hh >> 4);
            id[1] = (byte)(hh & 0xF);
            id[2] = (byte)(ll >> 4);
            id[3] = (byte)(ll & 0xF);

            for (int i = 0; i < 4; i++)
            {
                if (id[i] > 0x9)
                    id[i] = (byte)((id[i] - 0x9) | 0x40);
                else
                    id[i] = (byte)(id[i] | 0x30);
                dataConf[i + 7] = id[i]; // 7～10バイト目にセット
            }

        }

        private void USBRedBufQueue_Delete_exPowON()
        {
            // Runs before the output loop starts, so no ReadAction pass sees the messages dropped
            // here. Messages shorter than three bytes are dropped without the comparison.
            Int32 powerONFlag = 0;
            byte[] PdelkeyBuf;

            // **** USBレッドバックファ取得対応 ****
            while (m_USBRedBufQueue.Count != 0)
            {
                // ヘッドの値を取得
                byte[] tempkeyBuf = m_USBRedBufQueue.GetHead();
                if(tempkeyBuf.Length>=3)
                {
                    // Before the output loop starts, all buffered replies are dropped except
                    // power-on notices (3B 31 00). One copy is put back for each notice found, so
                    // the power-on edge is still handled.
                    if ((tempkeyBuf[0] == 0x3B) && (tempkeyBuf[1] == 0x31) && (tempkeyBuf[2] == 0x00))
                    {
                        // マッチした場合は　1 増やす（ 復旧バッファは複数存在してもよい）
                        powerONFlag++;
                    }
                }
                //  バッファのデータを読み出したら読み飛ばす
                m_USBRedBufQueue.RemoveHead();
            }

            // The same three-byte array is queued once for each notice found; ReadAction only
            // reads its bytes through copies.
            PdelkeyBuf = new byte[3] { 0x3B, 0x31, 0x00 };
            for (int cnt = 0; cnt < powerONFlag; cnt++)
            {
                m_USBRedBufQueue.AddTail(PdelkeyBuf);
            }

        }

        // **** プリンタ優先度制御・送信キュー制御対応 ****
        private void SetSendErrorCode(int value)
        {
            // Calls with an int argument, such as SendData's 5 and 0, bind to this overload rather
            // than the long one; both write the same field under the same lock.
            lock (m_SendErrorCodeCS)
            {
                m_SendErrorCode = value;
            }
        }
        #endregion
        #region Auxiliary function
        /// <summary>
        /// Zeroes each token's data and empties the list. Setting ptr to null through ref clears
        /// the caller's variable only, so callers that copied a field into a local either assign it
        /// back or clear the field themselves.
        /// </summary>
        internal void DestroySendToken(ref SENDTOKEN ptr)
        {
            if (ptr == null)
            {
                return;
            }

            if (ptr.TokenList != null)
            {
                //** ** フラッシュメモリの書き換え中の不具合対応 ****
                foreach (var loop in ptr.TokenList)
                {
                    if (loop.pData !=null)
                    {
                        System.Array.Clear(loop.pData, 0, loop.pData.Length);
                    }
                }
                ptr.TokenList.Clear(); // メモリリーク改善対応
            }
            ptr = null;
        }

        /// <summary>
        /// Runs a complete firmware update on the output thread. It checks power and error state,
        /// sends the file in 5 KB units through FirmwareWrite, waits for the printer to go off and
        /// come back on, waits on serial for errors to clear, then requests the version and
        /// compares it through DoFwVersionCheck. Failures report progress 2201 and throw
        /// PosControlException; a failed version check reports 2201 but still returns 0.
        /// </summary>
        private int DoUpdateFirmware(byte[] pFNamewk)
        {
            // **** ロガー ****
            String logFnc = "CPOSPrinter::DoUpdateFirmware";
            LogManager.ENTERIN(logFnc);

            SENDQUEUEDATA psenddata = new SENDQUEUEDATA();
            string fname;
            byte[] pData;
            int nileng;
            Microsoft.PointOfService.ErrorCode ret_stat;
            Microsoft.PointOfService.ErrorCode ret_write;
            int progress;
            int lastProgress;
            int ret_fwback;

            int nFWUpOrgTimeout;
            // Unit size 5 * 1024 = 5120 bytes. A 12000-byte file goes out as 5120, 5120 and 1760.
            int nASBSendUnit = 5 * 1024;
            UInt32 nUpdateFWMaxSize = 4000000000;
            bool fosr;
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

            fname = System.Text.Encoding.ASCII.GetString(pFNamewk);

            //USBの場合はiniのリセットタイムアウトを使用する
            if (m_IsUSB == true)
            {
                // The wait limit for the power-off and power-on phases is the ini reset timeout on
                // USB and 5000 ms otherwise; the power-on phase allows three times this value.
                nFWUpOrgTimeout = m_lResetTimeout;
            }
            else
            {
                nFWUpOrgTimeout = 5000;
            }

            int nSendSize = 0;
            fosr = true;
            ret_stat = Microsoft.PointOfService.ErrorCode.Success;

            //ダウンロード失敗時の再送ワーク初期化
            OnUpdFirmPROGRESS(0);
            lastProgress = 0;

            // **** SIOカード対応、 ****
            if ((this.m_fParallel == true) || (this.m_IsUSB == true))
            {
                lock (this.m_SharedPort)
                {
                    RecvData();     //更新データが正しく到着しているか確認する
                }
            }

            //  **** 電源状態の確認を行う。（送信データ本体）	
            if (IsPowerOn() == false)
            {
                ret_stat = Microsoft.PointOfService.ErrorCode.Failure;
                LogManager.logger.Error(String.Format(logFnc + "実行前にプリンタが電源OFF状態であるため、データの送信を失敗させます。内部エラー =  {0}", ret_stat));

                OnUpdFirmPROGRESS(2201);
                throw new Microsoft.PointOfService.PosControlException(logFnc + ":Data transmission failure (Power OFF)", ret_stat);
 
            }

            ret_stat = (Microsoft.PointOfService.ErrorCode)m_rjCol.QueryErrorStatus();


            if (ret_stat != Microsoft.PointOfService.ErrorCode.Success)
            {
                // **** ロガー ****
                LogManager.logger.Error(String.Format(logFnc + "実行前にプリンタがエラー状態であるため、データの送信を失敗させます。内部エラー =  {0}", ret_stat));
                ret_stat = Microsoft.PointOfService.ErrorCode.Failure;

                OnUpdFirmPROGRESS(2201);
                throw new Microsoft.PointOfService.PosControlException(logFnc + ":Data transmission failure (Printer Error)", ret_stat);

            }

            //-----------------------------
            //	FWアップファイルの読込
            //-----------------------------
            FileInfo wkfileinfo = new FileInfo(fname);
            // A missing file fails before any progress report other than the initial 0.
            if (wkfileinfo.Exists == false)
            {
                ret_stat = Microsoft.PointOfService.ErrorCode.Failure;
                throw new Microsoft.PointOfService.PosControlException(logFnc + ":Target file does not exist.", ret_stat);

            }

            if (wkfileinfo.Length > nUpdateFWMaxSize)
            {
                ret_stat = Microsoft.PointOfService.ErrorCode.Failure;
                throw new Microsoft.PointOfService.PosControlException(logFnc + ":FW file is too large.", ret_stat);

            }

            nileng = (int)wkfileinfo.Length;

            // **** 開くタイミングを変更 ****
            FileStream fs;
            try
            {
                fs = File.OpenRead(fname);
            }
            catch (Exception)
            {
                ret_stat = Microsoft.PointOfService.ErrorCode.Failure;
                throw new Microsoft.PointOfService.PosControlException(logFnc + ":File read failed", ret_stat);

            }
            m_rjCol.SetFWDownLoadErr(false);
            if (m_fParallel == true)
            {
                SetDitectPowerOffStatus(false);
            }

            //送信キューの登録
            //ASB送信単位ずつに分割して送信する
            int filesize;
            int SentDataSize;
            pData = new byte[fs.Length];
            SentDataSize = (int)fs.Length;

            int SendSize;
            while (true)
            {
                // The file is sent in 5 KB units, and each unit is split again by FirmwareWrite.
                // Each unit is read to the start of pData, so every send uses only the first
                // SendSize bytes.
                if (((SentDataSize - nSendSize) > nASBSendUnit))
                {
                    SendSize = nASBSendUnit;
                }
                else
                {
                    SendSize = SentDataSize - nSendSize;
                }
                if ((SendSize < 1))
                {
                    break;
                }
                try
                {
                    // **** 送信用バッファに読込む ****
                    filesize = fs.Read(pData, 0, SendSize);
                    // A short read throws inside the try, and the catch below replaces that
                    // exception with the "File read failure" one.
                    if ((filesize != SendSize))
                    {
                        throw new Microsoft.PointOfService.PosControlException(logFnc + ":Could not read all data.", ret_stat);
                    }

                    if (filesize == 0)
                        break;
                }
                catch (System.Exception)
                {
                    throw new Microsoft.PointOfService.PosControlException(logFnc + ":File read failure", ret_stat);
                }

                psenddata.pData = pData;
                psenddata.lLen = SendSize;
                try
                {

                    ret_write = FirmwareWrite(psenddata);
                }
                catch (Microsoft.PointOfService.PosControlException e)
                {
                    LogManager.logger.Error(e.Message);
                    OnUpdFirmPROGRESS(2201);
                    ret_write = e.ErrorCode;
                }

                if(ret_write != Microsoft.PointOfService.ErrorCode.Success)
                {
                    ret_stat = Microsoft.PointOfService.ErrorCode.Illegal;

                    OnUpdFirmPROGRESS(2201);
                    throw new Microsoft.PointOfService.PosControlException(logFnc + ":Data transmission failure", ret_stat);
                }

                // The download-error flag was cleared before the loop, so only an error reported
                // during this update stops it. The loop then ends, and the check after it throws
                // Failure.
                if (m_rjCol.Get_FWDownLoadErr())
                {
                    fosr = false;
                    // **** ロガー ****
                    LogManager.logger.Error(String.Format(logFnc + "  DoUpdateFirmware 内で送信中 ASBのFWアップデートエラー受信" ));
                    break;
                }

                nSendSize = nSendSize + SendSize;

                //ファームアップ進捗値取得(1/10～9/10まで)
                progress = nSendSize * 10 / SentDataSize;
                // Progress is reported in tenths, 10..90, and only when the tenth changes. A
                // 51200-byte file reaches 1 after its first unit, so the event carries 2110; the
                // final 10 is skipped, because 100 is reported after the version check.
                if (progress != lastProgress && progress != 10)
                {
                    OnUpdFirmPROGRESS(progress * 10);
                    lastProgress = progress;
                }
                
            }
            if (fosr == false)
            {
                ret_stat = Microsoft.PointOfService.ErrorCode.Failure; 
                OnUpdFirmPROGRESS(2201);
                throw new Microsoft.PointOfService.PosControlException(logFnc + ":Error during transmit loop", ret_stat);

            }


            //                          電源断待ち
            //ステータスから更新状態を確認する
            sw.Restart();
            // **** 受信コール（プリンタ電源断後も動作）****
            while (true)
            {
                lock (this.m_SharedPort)
                {
                    RecvData();
                    //ステータスから電源断を確認する
                }
                // A finished update shows first as the power going off, then as it coming back on;
                // each wait has its own timeout, and the power-on wait allows three times
                // nFWUpOrgTimeout.
                if (IsPowerOn() == false) break;


                // **** RD1-2/10シリーズ対応 ****
                if (m_PrinterName.Contains("FP1000") || m_PrinterName.Contains("FP2000L") || m_PrinterName.Contains("FP2000") || m_PrinterName.Contains("FP2100") || m_PrinterName.Contains("FP2200") || m_PrinterName.Contains("FP510II"))
                {
                    //ファイルサイズに応じた時間待っても
                    //終了しない場合にはタイムアウトと見做す。
                    if (sw.ElapsedMilliseconds > 45 * nileng / 1000)
                    {
                        // For printers whose name contains one of the listed models, the limit is
                        // 45 ms per 1000 bytes of file: 51200 bytes give 45 * 51200 / 1000 = 2304
                        // ms. Other printers use nFWUpOrgTimeout.
                        ret_stat = Microsoft.PointOfService.ErrorCode.Timeout;
                        OnUpdFirmPROGRESS(2201);
                        throw new Microsoft.PointOfService.PosControlException(String.Format(logFnc + " :UpdateFW Time-out when waiting for power off {0} msec", 45 * nileng / 1000), ret_stat);
                    }
                }
                else
                {
                    //ASBの書込み完了から終了までの最大待ち時間を待ってもまだ
                    //電源がオフにならない場合にはタイムアウトとする
                    if (sw.ElapsedMilliseconds > nFWUpOrgTimeout)
                    {
                        ret_stat = Microsoft.PointOfService.ErrorCode.Timeout;
                        OnUpdFirmPROGRESS(2201);
                        throw new Microsoft.PointOfService.PosControlException(String.Format(logFnc + ":UpdateFW Time-out when waiting for power off"), ret_stat);
                    }
                }
                if (m_rjCol.Get_FWDownLoadErr())
                {
                    fosr = false;
                    ret_stat = Microsoft.PointOfService.ErrorCode.Failure;
                }
              
                System.Threading.Thread.Sleep(10);
            }

            // **** スリープモード通知対応 ****
            if (m_fSerial)
            {
                lock (m_fResrtCmdSendCS)
                {
                    m_fResrtCmdSend = false;
                }
            }
            //
            //電源オン待ち
            //
            sw.Restart();
            while (true)
            {
                lock (this.m_SharedPort)
                {
                    RecvData();
                }
                if (IsPowerOn() == true)
                {
                    // **** スリープモード通知対応 ****
                    // 電源オン通知直後の送信を避けるため待ち合わせを行う
                    System.Threading.Thread.Sleep(500);
                    break;
                }
                if (sw.ElapsedMilliseconds > 3 * nFWUpOrgTimeout)
                {
                    ret_stat = Microsoft.PointOfService.ErrorCode.Timeout;
                    OnUpdFirmPROGRESS(2201);
                    throw new Microsoft.PointOfService.PosControlException((String.Format(logFnc + ":UpdateFW Time-out when waiting for power off")), ret_stat);
                }

                if ((this.m_fParallel == true) || (this.m_IsUSB == true))
                {
                    lock (this.m_SharedPort)
                    {
                        RecvData();     //更新データが正しく到達しているか確認する
                    }
                }
                System.Threading.Thread.Sleep(10);
            }

            if (m_fSerial)
            {
                //
                // シリアル接続の場合はエラー状態が解消するのをまつ
                //
                sw.Restart();
                // On serial, after power returns, the update waits up to 5000 ms for the error
                // status to read 0 before it requests the version.
                while (true)
                {
                    bool rrc;
                    lock (m_fResrtCmdSendCS)
                    {
                        rrc = m_fResrtCmdSend;
                    }
                    if (m_rjCol.QueryErrorStatus() == 0)
                    {
                        break;
                    }
                    if (sw.ElapsedMilliseconds > 5000)
                    {
                        ret_stat = Microsoft.PointOfService.ErrorCode.Timeout;
                        OnUpdFirmPROGRESS(2201);
                        throw new Microsoft.PointOfService.PosControlException(String.Format(logFnc + ":UpdateFW Reset command wait timeout"), ret_stat);
                    }


                    System.Threading.Thread.Sleep(10);
                }
            }
            //
            //バージョン確認
            //
            m_rjCol.Set_FWVersionCheck(true);
            // **** スレッディング処理見直し ****
            if (!GetFirmwareVersion())
            {
                ret_stat = Microsoft.PointOfService.ErrorCode.Failure;
                OnUpdFirmPROGRESS(2201);
                throw new Microsoft.PointOfService.PosControlException(logFnc + ":Failed to get device version", ret_stat);
            }

            //m_rjCol.Get_FWVersionCheck()がfalseに落ちるまで待機する。
            sw.Restart();
            // The check flag was set before the version request, so the reply that
            // GetFirmwareVersion leaves in ReadReponsesCache is what RecvData reads here first;
            // its handler clears the flag.
            while (true)
            {

                lock (this.m_SharedPort)
                {
                    RecvData();
                }
                // ReadAction's version handler clears the check flag; this loop waits for that, up
                // to SendTimeouts milliseconds.
                if (m_rjCol.Get_FWVersionCheck() == false) break;

                long nSendTimeout = long.Parse(pIni.SendTimeouts);
                if (sw.ElapsedMilliseconds > nSendTimeout)
                {
                    ret_stat = Microsoft.PointOfService.ErrorCode.Timeout;
                    OnUpdFirmPROGRESS(2201);
                    throw new Microsoft.PointOfService.PosControlException(String.Format(logFnc + ":FW version receive timeout"), ret_stat);
                }


                System.Threading.Thread.Sleep(100);
            }
            // **** DLLとのバージョンチェック対応 ****
            ret_fwback = m_pPOSPrinter.DoFwVersionCheck(fname);
            
            // **** FW自動更新の失敗処理改修 ****
            ret_stat = (ret_fwback == 2)? Microsoft.PointOfService.ErrorCode.Success : Microsoft.PointOfService.ErrorCode.Failure;

            // Only a DoFwVersionCheck result of 2 counts as success. On failure, printers whose
            // name contains one of the listed models are also reset with RestorePrinter(true).
            if (ret_stat == Microsoft.PointOfService.ErrorCode.Success)
            {
                OnUpdFirmPROGRESS(100);
            }
            else
            {
                OnUpdFirmPROGRESS(2201);
                if (m_PrinterName.Contains("FP1000") || m_PrinterName.Contains("FP2000L") || m_PrinterName.Contains("FP2000") || m_PrinterName.Contains("FP2100") || m_PrinterName.Contains("FP2200") || m_PrinterName.Contains("FP510II"))
                {
                    RestorePrinter(true);
                }

            }

            // The result reaches the caller through progress events and exceptions; a normal
            // return is always 0.
            return 0;
        }

        // **** スレッディング処理見直し ****
        private bool GetFirmwareVersion()
        {
            // **** ロガー ****
            string logFnc = "CPOSPrinter::GetFirmwareVersion";
            // Sends the version command and polls every 100 ms for a Read reply, up to
            // SendTimeouts ms. The reply is put back for the receive path instead of being parsed
            // here. It returns true or throws.
            LogManager.ENTERIN(logFnc);

            Microsoft.PointOfService.ErrorCode ret_stat = Microsoft.PointOfService.ErrorCode.Success;
            int slen;
            int timeout;
            bool fSucceeded = false;
            int nLen = 0;
            // **** ファームウェアサイズ対応 ****
            byte[] sendData = new byte[9];
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

            //プリンタのステータス要求
            ret_stat = ((Microsoft.PointOfService.ErrorCode)m_rjCol.QueryErrorStatus());

            if (ret_stat != Microsoft.PointOfService.ErrorCode.Success)
            {
                // **** ロガー ****
                OnUpdFirmPROGRESS(2201);


                throw new Microsoft.PointOfService.PosControlException(String.Format(logFnc + ":In GetFirmwareVersion, the printer is in an error state before execution, causing the data transmission to fail. Internal Error = {0}", ret_stat), ret_stat);

            }

            // **** スレッディング処理見直し ****
            lock (this.m_SharedPort)
            {
                //
                //ファームウェアバージョン取得コマンドデータ作成する
                //
                sendData[nLen++] = 0x1D;
                sendData[nLen++] = 0x65;    // 'e'
                sendData[nLen++] = 0x52;    // 'R'
                sendData[nLen++] = 0x45;    // 'E'
                sendData[nLen++] = 0x41;    // 'A'
                sendData[nLen++] = 0x44;    // 'D'
                sendData[nLen++] = 0x46;    // 'F'
                sendData[nLen++] = 0x49;    // 'I'
                sendData[nLen++] = 0x58;    // 'X'
                //
                //送信
                //
                slen = int.Parse(pIni.SendTimeouts);
                timeout = slen;
                sw.Start();

                int nSendTimeout = int.Parse(pIni.SendTimeouts);
                fSucceeded = AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, sendData, RequestObject.Request.Priority.PRIORITY_NORMAL, nSendTimeout);
                if (!fSucceeded)
                {
                    // **** ロガー ****
                    OnUpdFirmPROGRESS(2201);
                    throw new Microsoft.PointOfService.PosControlException(logFnc + ":MakeRequest Failure", ret_stat);
                }

                this.m_SharedPort.Unlock();

                LogManager.Dump(NLogManager.Level.INF, sendData, 0, sendData.Length, "FirmwareWrite");
                 

                ResponseObject.Response Response;

                while (true)
                {
                    // GetResponse with timeout 0 looks once and returns null at once when no Read
                    // reply is queued; the 100 ms sleep below sets the polling rate.
                    Response = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.Read, 0);
                    if (Response != null)
                    {
                        // The reply is left for the receive path, which reads the version from it.
                        lock (AsyncOutputMonitor.Instance(DevicePath).ResponsesCS)
                        {
                            AsyncOutputMonitor.Instance(DevicePath).ReadReponsesCache.Enqueue(Response);
                        }
                        break;
                    }
                    if (sw.ElapsedMilliseconds > timeout)
                    {
                        sw.Stop();
                        OnUpdFirmPROGRESS(2201);

                        throw new Microsoft.PointOfService.PosControlException(logFnc + ":Send Timeout", Microsoft.PointOfService.ErrorCode.Timeout);
                    }
                
                    System.Threading.Thread.Sleep(100);
                }
            }
            return fSucceeded;
        }

      
        #endregion

        #region Aid
        /// <summary>
        /// Sends a reset request, then takes replies straight off AsyncOutputMonitor.Responses for
        /// up to 5000 ms. It returns 0 on a successful Reset reply, -1 on a failed one or on a
        /// device exception, and 10 on timeout. Over LAN it returns 0 at once when fEnable is false
        /// and power is off. Replies of kinds not handled below are discarded.
        /// </summary>
        public long RestorePrinter(bool fEnable)
        {
            //プリンタを再起動し、起動完了を待つ

            //fEnable  Falseの場合、ポート未オープン考慮

            // **** TIJMCRF-41 ポートオープン前にリセットコマンドを送信しない ****
            if (pIni.fLAN)
            {
                if (fEnable == false)
                {
                    if (IsPowerOn() == false)
                    {
                        return 0;

                    }
                }
            }

            
            int btime;
            long lRet;

            // The restore flag stays set until a successful Reset reply; a timeout, a failed reply
            // or a device exception returns with it still set.
            SetPrinterRestoreFlg(true);
            // fEnable is sent to the controller as the reset's single data byte, 0x01 for true and
            // 0x00 for false.
            AsyncOutputMonitor.Instance(DevicePath).MakeResetRequest(DevicePath, fEnable);
            btime = Environment.TickCount;
            while (true)
            {
                // Replies are read for up to 5000 ms. Read replies that arrive meanwhile go into
                // ReadReponsesCache so they are not lost; a PortClose reply only marks the reset
                // as failed and the wait goes on.
                if((Environment.TickCount-btime)>5000)      //	リセットタイムアウト
                {

                    // **** バグ 対応 ****
                    m_fResetFail = true;
                    lRet = 10;
                    break;
                }

                // **** ResponseMessageの処理
                ResponseServer.Instance(DevicePath).WaitOne(10);

                ResponseObject.Response ResponseMessage = null;
                if (AsyncOutputMonitor.Instance(DevicePath).Responses.Count != 0)
                {
                    lock (AsyncOutputMonitor.Instance(DevicePath).ResponsesCS) 
                    {
                        ResponseMessage = AsyncOutputMonitor.Instance(DevicePath).Responses.Dequeue();
                    }
                }
                else
                {
                    continue;
                }

                // **** スレッディング処理見直し ****
                if(ResponseMessage == null)
                {
                    continue;
                }

                // Only Reset and DeviceException replies end the wait before the timeout;
                // PortClose, Read and Write keep it going.
                switch (ResponseMessage.Api)
                {

                    case ResponseObject.Response.ResponseApi.Reset:

                        if (ResponseMessage.ApiResponse == true)
                        {
                            // **** NIB設定値へ変更 ****
                            if (pIni.fLAN)
                            {
                                // **** FW Upgrade オンライン回復対応 ****
                                AsyncOutputMonitor.Instance(DevicePath).MakeCTSCheckRequest(DevicePath);
                            }
                            // **** ロガー ****
                            LogManager.logger.Info("リセットコマンド送信完了" );

                            SetPrinterRestoreFlg(false);

                            return 0;
                        }
                        return -1;

                    // With fEnable false, a port-close reply also marks power off and closes the
                    // port here, so the next RecvData can see a fresh off-to-on edge.
                    case ResponseObject.Response.ResponseApi.PortClose:
                        if (!fEnable)
                        {
                            // **** バッファリング印刷のキャンセル対応 ****
                            m_rjCol.PowerStatusRecieveAction(false);
                            SetPowerOn(false);
                            // **** リセットコマンド送信時にポートのインスタンスを生成するように制御修正 ****
                            PortClose(true);
                        }
                        m_fResetFail = true;
                        break;

                    // **** ロガー ****
                    case ResponseObject.Response.ResponseApi.DeviceException:
                        // **** ロガー ****
                        LogManager.logger.Error("PrinterControllerで例外発生");
                        LogManager.logger.Error(ResponseMessage.DeviceException.ExceptionName);
                        LogManager.logger.Error(ResponseMessage.DeviceException.ExceptionDetail);

                        return -1;

                    // **** プリンタ優先度制御・送信キュー制御対応 ****
                    case ResponseObject.Response.ResponseApi.Read:
                        lock (AsyncOutputMonitor.Instance(ResponseMessage.IF.DeviceIF.DevicePath).ResponsesCS)
                        {
                            AsyncOutputMonitor.Instance(DevicePath).ReadReponsesCache.Enqueue(ResponseMessage);
                        }
                        break;

                    case ResponseObject.Response.ResponseApi.Write:
                        break;
                }
            }
            return lRet;
        }

        // **** 待ち時間短縮検証対応 ****
        private bool PortReOpen()
        {
            // Close is sent before open, and each waits up to the monitor's reply timeout.
            AsyncOutputMonitor.Instance(DevicePath).MakePortCloseRequest(DevicePath);
            AsyncOutputMonitor.Instance(DevicePath).MakePortOpenRequest(DevicePath);

            return true;
        }


        // *****************
        // ステータス画面のステータスラベル更新
        // *****************
        private void OnUpdFirmPROGRESS(int iProgress)
        {
            StatusUpdateEvent e = new StatusUpdateEvent();
            // Values up to 100 are sent as 2100 plus the value, for example 70 becomes 2170.
            // Larger values such as 2201 are sent unchanged, so 2201 means the update failed.
            e.EventType = 5;

            // **** JPOSプロパティフラグ設定値対応 ****
            if (iProgress > 100)
            {
                e.Data = iProgress;
            }
            else
            {
                // **** FW自動更新の失敗処理改修 ****
                e.Data = 2100 + iProgress;
            }

            // **** JPOSイベント通知
            m_pPOSPrinter.DoQueueEvent(e);
                
        }

        //
        internal void ClearPrinterData()
        {
            // Jobs for the drawer target stay queued. The print-wait queue and any caller waiting
            // on a discarded job are not touched.
            int iPos;

            // **** TargetがPrintのデータのみ処理するように修正 ****
            SENDQUEUEDATA SenData;
            System.Collections.Generic.List<SENDQUEUEDATA> ITG_Priorlist = new System.Collections.Generic.List<SENDQUEUEDATA>();

            // Only printer-target jobs are discarded. The others are pulled out tail-first and put
            // back at the head, so their order in the queue stays the same.
            while ( m_PriorSendQueue.IsEmpty()!=true)
            {
                SenData = m_PriorSendQueue.RemoveTail();
                if (SenData.target == M_COMMTARGET_PRINTER)
                {
                    if (SenData.pTokenData != null)
                    {
                        var ptr = SenData.pTokenData;
                        DestroySendToken(ref ptr);
                        SenData.pTokenData = null;
                    }
                    SenData.pData = null;
                    SenData = null;
                }
                else
                {
                    ITG_Priorlist.Insert(0, SenData);
                }
            }

            // Example: a priority queue holding A (drawer), B (printer) and C (drawer) from head
            // to tail gives C, B, A through RemoveTail; B is discarded and the list becomes [A,
            // C]. Taking Last each time re-adds C and then A at the head, restoring A, C from head
            // to tail.
            while (ITG_Priorlist.Count != 0)
            {
                SenData = ITG_Priorlist.Last();
                ITG_Priorlist.RemoveAt(ITG_Priorlist.Count - 1);
                m_PriorSendQueue.AddHead(SenData);
            }

            System.Collections.Generic.List<SENDQUEUEDATA> ITG_Normallist = new System.Collections.Generic.List<SENDQUEUEDATA>();

            while ( m_NormalSendQueue.IsEmpty()!=true)
            {
                SenData = m_NormalSendQueue.RemoveTail();
                if (SenData.target == M_COMMTARGET_PRINTER)
                {
                    if (SenData.pTokenData != null)
                    {
                        var ptr = SenData.pTokenData;
                        DestroySendToken(ref ptr);
                        SenData.pTokenData = null;
                    }
                    SenData.pData = null;
                    SenData = null;
                }
                else
                {
                    ITG_Normallist.Insert(0, SenData);
                }
            }

            while (ITG_Normallist.Count != 0)
            {
                SenData = ITG_Normallist.Last();
                ITG_Normallist.RemoveAt(ITG_Normallist.Count - 1);
                m_NormalSendQueue.AddHead(SenData);
            }
        }


        /// <summary>
        /// These return the last state that AsyncOutputMonitor stored from received replies; no
        /// request is sent, so a check request must have been answered first for the value to be
        /// current.
        /// </summary>
        internal bool QueryDSRSignal()
        {
            return AsyncOutputMonitor.Instance(DevicePath).DSRSignal;
        }

        internal bool QueryCTSSignal()
        {

            return AsyncOutputMonitor.Instance(DevicePath).CTSSignal;
        }
        // **** TIJMCRF-41 ポートオープン前にリセットコマンドを送信しない ****
        private bool GetPrinterRestoreFlg()
        {
            bool bRetVal;
            lock (m_RestorePrinterCS)
            {
                bRetVal = m_RestorePrinterDone;
            }
            return bRetVal;

        }

        private void SetPrinterRestoreFlg(bool value)
        {
            lock (m_RestorePrinterCS)
            {
                m_RestorePrinterDone = value;
            }
        }

        // **** TIJMCRF-18 ****
        internal void InitialNVRAMSize()
        {
            // After this, GetNVRAMSize returns an empty string until ReadAction stores a new NVRAM
            // reply.
            lock (m_GetNVRAMSizeCS)
            {
                m_strNVRAMSize = "";
            }
            // **** ロガー ****
            LogManager.logger.Info("NVRAMサイズ確保領域初期化");
        }

        // **** TIJMCRF-18 ****
        internal string GetNVRAMSize()
        {
            string strRetVal;
            lock (m_GetNVRAMSizeCS)
            {
                strRetVal = m_strNVRAMSize;
            }
            // **** ロガー ****
            LogManager.logger.Info(String.Format("取得したNVRAMサイズ = {0}", strRetVal));

            return strRetVal;
        }

        bool IsPowerOn()
        {
            // The m_PowerOn accessor takes m_IsPowerOnCS as well; Monitor locks are re-entrant, so
            // taking it twice on one thread does not block.
            bool bRetVal;
            lock (m_IsPowerOnCS)
            {
                bRetVal = m_PowerOn;
            }
            return bRetVal;
        }

        void SetPowerOn(bool value)
        {
            lock (m_IsPowerOnCS)
            {
                m_PowerOn = value;
            }
        }

        // **** スリープモード通知対応 (start) ****
        // **** スリープモード通知処理 ****
        internal void SetPowerOnSuspend(bool value)
        {
            // true marks suspend: RecvData then treats the line signal as low and marks power off,
            // so the first signal-high pass after leaving suspend runs the printer restore.
            if (value)
            {
                // **** ロガー ****
                LogManager.logger.Info("サスペンド・スタンバイ状態へ遷移しました。");
                lock (m_SuspendStandbyWaitCS)
                {
                    m_IsSuspendStandbyWait = false;
                }
            }
            else
            {
                // **** ロガー ****
                LogManager.logger.Info("サスペンド・スタンバイ状態から復帰しました。");
            }

            lock (m_SuspendStandbyWaitCS)
            {
                m_IsSuspendStandby = value;
            }
        }

        bool IsPowerOnSuspend()
        {
            bool bRetVal;
            lock (m_SuspendStandbyCS)
            {
                bRetVal = m_IsSuspendStandby;
            }
            return bRetVal;
        }
        // **** スリープモード通知対応 (end) ****

        bool IsDataSended()
        {
            bool bRetVal;

            lock (m_IsDataSendedCS)
            {
                bRetVal = m_IsDataSended;
            }
            return bRetVal;
        }

        void SetDataSended(bool value)
        {
            lock (m_IsDataSendedCS)
            {
                m_IsDataSended = value;
            }
        }

        long GetSendErrorCode()
        {
            long lRetVal;

            lock (m_SendErrorCodeCS)
            {
                lRetVal = m_SendErrorCode;
            }
            return lRetVal;
        }

        void SetSendErrorCode(long value)
        {
            lock (m_SendErrorCodeCS)
            {
                m_SendErrorCode = value;
            }
        }

        bool IsConfrimDataReceived()
        {
            bool bRetVal;

            lock (m_IsConfrimDataReceivedCS)
            {
                bRetVal = m_IsConfrimDataReceived;
            }
            return bRetVal;
        }

        void SetConfrimDataReceived(bool value)
        {
            lock (m_IsConfrimDataReceivedCS)
            {
                m_IsConfrimDataReceived = value;
            }
        }

        bool GetDisposeData()
        {
            bool bRetVal;
            lock (m_DisposeDataCS)
            {
                bRetVal = m_DisposeData;
            }
            return bRetVal;
        }

        void SetDisposeData(bool value)
        {
            lock (m_DisposeDataCS)
            {
                m_DisposeData = value;
            }
        }

        // **** プリンタ優先度制御・送信キュー制御対応 ****
        bool GetDitectPowerOffStatus()
        {
            // The m_IsDitectPowerOffStatus property already locks m_DitectPowerOffStatusCS, so
            // these wrappers need no lock of their own.
            bool bRetVal;
            bRetVal = m_IsDitectPowerOffStatus;
            return bRetVal;
        }

        void SetDitectPowerOffStatus(bool value)
        {
            m_IsDitectPowerOffStatus = value;
        }
        #endregion

        #region Read: property access methods
        /// <summary>
        /// Non-zero results of setFontList become a positive status: -106 and -111 map to 106 and
        /// 111, and any other non-zero value, such as -3 or +106, maps to 111. Zero passes through
        /// unchanged.
        /// </summary>
        internal long SetFontTypeFaceList(string fontList)
        {
            // **** SetFontTypefaceListの戻り値TIMEOUTよりエラーステータスの優先度を上げる ****
            long ret = fjmfconv.setFontList(m_lInsNo, fontList);
            if (ret != 0)
            {
                // **** プロパティ取得処理変更対応 ****
                if ((-1 * ret) == 106 || (-1 * ret) == 111)
                    return (ret * -1);                                   // 戻り値をエラーステータスに書き換える対応
                else
                    return 111;
            }
            else
                return ret;
        }

        // **** 言語ID AIBと２色印刷有りをサポートする ****
        internal bool SetMfBmpFormMultiFont(int iValue)
        {
            // Accepted values combine an alignment hundreds digit (0, 1, 2, 3) with a color of 2,
            // 4, 8 or 16; anything else is rejected and the stored value is kept.
            switch (iValue)
            {
                case 2: /* 黒 */
                case 4: /* 赤 */
                case 8: /* 黒赤 */
                case 16: /* 透過 */
                case 102: /* 揃え右 / 黒 */
                case 104: /* 揃え右 / 赤 */
                case 108: /* 揃え右 / 黒赤 */
                case 116: /* 揃え右 / 透過 */
                case 202: /* 中央寄せ/ 黒 */
                case 204: /* 中央寄せ / 赤 */
                case 208: /* 中央寄せ / 黒赤 */
                case 216: /* 中央寄せ / 透過 */
                case 302: /* 下詰め / 黒 */
                case 304: /* 下詰め / 赤 */
                case 308: /* 下詰め / 黒赤 */
                case 316: /* 下詰め / 透過 */
                    break;
                default:
                    return false;
            }

            // **** スレッド分離 ****
            lock (m_MfBmpFormMultiFontCS)
            {
                m_MfBmpForm = iValue;
            }
            return true;
        }

        /// <summary>
        /// When m_pPOSPrinter.GetCapRec2Color() is true, 104 is returned regardless of the stored
        /// value.
        /// </summary>
        internal int GetMfBmpFormMultiFont()
        {
            // **** 2色印刷対応 ****  
            if (m_pPOSPrinter.GetCapRec2Color())
            {
                return 104;
            }

            int iRetVal;

            // **** スレッド分離 ****
            lock (m_MfBmpFormMultiFontCS)
            {
                iRetVal = m_MfBmpForm;
            }
            return iRetVal;
        }
        /// <summary>
        /// The close request goes out only while IsPortOpen is true; IsPortOpen turns false when a
        /// successful close reply arrives.
        /// </summary>
        private void PortClose(bool isPowerOff)
        {
            if(AsyncOutputMonitor.Instance(DevicePath).IsPortOpen == true)
            {
                AsyncOutputMonitor.Instance(DevicePath).MakePortCloseRequest(DevicePath);
            }
        }
        // **** プリンタ優先度制御・送信キュー制御対応 ****
        private void CheckResponse()
        {
            // This drains at most one Read response per call; RecvData and SyncRead call it in
            // loops to collect more.
            ResponseObject.Response ResponseMessage = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.Read, 0);
            // With no Read reply queued, nothing is parsed and m_USBRedBufQueue is left as it was.
            if (ResponseMessage == null) return;

            // A failed read reply ends the call silently. A reply carrying a device exception
            // throws a plain Exception with its detail text; SendData's first receive pass
            // swallows it, while other RecvData callers receive it.
            if (ResponseMessage.ApiResponse == false)
            {
                return;
            }

            if (ResponseMessage.DeviceException != null)
            {
                // **** ロガー ****
                throw new Exception(ResponseMessage.DeviceException.ExceptionDetail);
            }

            // The telegram is cut into messages for m_USBRedBufQueue: 4-byte status blocks,
            // NUL-terminated messages, and single lead bytes that go straight to DirectIOAction.
            // The loop runs until every byte is consumed, appending further Read replies when a
            // message is incomplete.
            byte[] bData = ResponseMessage.ReceiveTelegram.TelegramArray;
            int tStart = Environment.TickCount;
            while (bData.Length != 0)
            {
                // A first byte matching (b & 0x93) == 0x10 marks a 4-byte status block; fewer than
                // 4 bytes means the block is split across reads, so up to about 11 more 10 ms
                // reads are tried before the lead byte is handed over by itself.
                if ((bData[0] & 0x93) == 0x10)
                {
                    // ステータス値なら
                    if (bData.Length < 4)
                    {
                        // 読み込んだデータが４byte未満
                        int retry = 0;
                        // Each retry sleeps 10 ms before looking again, and once retry passes 10
                        // the short block's lead byte is handled by itself, about 110 ms after the
                        // first try.
                        while (true)
                        {
                            
                            System.Threading.Thread.Sleep(10);
                            ResponseObject.Response readMessage = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.Read, 0);
                            if (readMessage != null)
                            {
                                bData = bData.Concat(readMessage.ReceiveTelegram.TelegramArray).ToArray();
                                break;
                            }
                            if (retry > 10)
                            {
                                m_rjCol.DirectIOAction(ref bData[0]);
                                bData = bData.Skip(1).ToArray();
                                break;
                            }
                            retry++;
                        }
                    }
                    else if (((bData[3] & 0xF) == 0xF) || ((bData[3] & 0x8) == 0)) // **** ENQ対応 ****
                    {
                        // A complete block is queued when its fourth byte has low nibble 0xF or
                        // bit 3 clear. Otherwise only the lead byte goes to DirectIOAction and the
                        // scan moves on by one byte.
                        m_USBRedBufQueue.AddTail( new byte[4] { bData[0], bData[1], bData[2], bData[3] });
                        bData = bData.Skip(4).ToArray();
                    }
                    else
                    {
                        // **** ロガー ****
                        int tEnd = Environment.TickCount - tStart;
                        m_rjCol.DirectIOAction(ref bData[0]);
                        bData = bData.Skip(1).ToArray();
                    }
                }
                else if (bData[0] == 0)
                {
                    // ヌルコードは飛ばす
                    bData = bData.Skip(1).ToArray();
                }
                else
                {
                    // With no NUL yet, the loop waits in 10 ms steps for another Read reply and
                    // appends it. Once more than SendTimeouts ms have passed since the call began,
                    // the bytes are logged and dropped.
                    int iNull = Array.IndexOf(bData, (byte)0);
                    if (iNull == -1)
                    {
                        //ヌルなし  受信したがヌルが見つからない。
                        while (true)
                        {
                       
                            System.Threading.Thread.Sleep(10);
                            ResponseObject.Response readMessage = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.Read, (ulong)0);
                            if (readMessage != null)
                            {
                                bData = bData.Concat(readMessage.ReceiveTelegram.TelegramArray).ToArray();
                                break;
                            }
                            int tEnd = Environment.TickCount - tStart;
                            // **** 送信エラー対策にパラメータ公開 ****
                            if (tEnd > int.Parse(pIni.SendTimeouts))
                            {
                                // **** ロガー ****
                                LogManager.logger.Error("受信したが～0x00を確認できないためタイムアウトでよみすてる。");
                                LogManager.Dump(NLogManager.Level.ERR, bData);
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Each message is queued with its trailing NUL, so ReadAction sees the
                        // terminator; the NUL is then skipped so the next loop starts on the next
                        // message.
                        byte[] Temp = bData.TakeWhile(x => x != 0).Concat(new byte[1] { 0 }).ToArray();
                        m_USBRedBufQueue.AddTail(Temp);
                        bData = bData.SkipWhile(x => x != 0).ToArray();
                        if (bData.Length >= 1)
                        {
                            if (bData[0] == 0)
                            {
                                bData = bData.Skip(1).ToArray();
                            }
                        }
                    }
                }
            }
        }

        internal void SetPrinterName(string printerName)
        {
            m_PrinterName = printerName;
        }
        /// <summary>
        /// With IsClose the SO unregisters from the controller; otherwise only the shared port is
        /// closed. The send queues are emptied in both cases, even when the first step throws.
        /// </summary>
        internal void Disconnect(bool IsClose)
        {
            
            try
            {
                if (IsClose)
                    AsyncOutputMonitor.Instance(DevicePath).UnregisterSO(DevicePath);
                else
                    // **** ポートオープン待ち処理の修正 ****
                    // SharedPortでポート閉じる
                    m_SharedPort.CloseSharedPort(DevicePath);
            }
            finally
            {
                //排他
                FlashSendQueue();
            }
        }
        #endregion

        #region Task
        // **** ITG202 サスペンド・スタンバイ時のパケット送信後の待機時間調整 ****
        //
        // 空AXE自動送信開始
        //
        internal bool StartSendBlankThread()
        {
            // Only over LAN; every path returns false, and the started task keeps sending until
            // StopSendBlankThread sets the kill flag.
            bool fRet;
            byte[] Data;

            int nSendSize;
            int pnLen;
            int nLen;

            // **** LAN接続時のみ ****
            if (pIni.fLAN == false)
            {
                return false;
            }
            
            nSendSize = 0;
            pnLen = 4098;
            Data = new byte[pnLen];
            fRet = false;
            m_KillSendBlankThread = false;

            // 末尾に <DLE><ドットフィード><1> を設定する
            const int lineSize = 1;

            // The three control bytes sit at the very end of the block; the zero bytes before them
            // fill it up to size.
            nLen = Data.Length;
            nSendSize = 0;

            Data[nLen - 3] = 0x10;
            Data[nLen - 2] = 0x04;
            Data[nLen - 1] = (byte)lineSize;

            // The task sends a 4098-byte block, zero except for the DLE 04 01 tail, every 100 ms
            // over LAN until m_KillSendBlankThread is set. m_nSendBlankCnt counts only the sends
            // that succeed.
            m_pSendBlankThread = new Task<bool>(() => {
                // The counter restarts at 0 each time a task starts, so it counts only the
                // successful sends of the current task.
                m_nSendBlankCnt = 0;
                while (m_KillSendBlankThread == false)
                {
                    // Each request waits up to 5000 ms for its write result, and a 100 ms sleep
                    // follows every attempt, so one cycle takes between about 100 and 5100 ms.
                    fRet = AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, Data, RequestObject.Request.Priority.PRIORITY_NORMAL, 5000);
                    System.Threading.Thread.Sleep(100);
                    if (!fRet)
                    {
                        continue;
                    }
                    m_nSendBlankCnt++;
                }
                return fRet;
            });  
            bool ret = false;
            m_pSendBlankThread.Start();

            return ret;
        }

        //
        // 空AXE自動送信停止
        //
        public int StopSendBlankThread()
        {
            int ret;
            int nRetryCount = 0;
            // **** 送信空コマンド修正対応 ****
            int nTempRetry = 5;

            // With no task started, the call returns 0 without touching the kill flag.
            if (m_pSendBlankThread == null)
            {
                return 0;
            }

            m_KillSendBlankThread = true;

            ret = 0;
            // The loop clears the reference without waiting for the task, so the blank-send task
            // finishes on its own after it sees the kill flag.
            while (m_pSendBlankThread?.IsCompleted == false)
            {
                m_pSendBlankThread = null;
            }
            m_pSendBlankThread = null;

            return ret;
        }

        // **** 空AXEの受信データを破棄 ****
        public int RecvReadVariData(out byte[] RcvData)
        {
            // Takes at most one Read reply without waiting, with ReadReponsesCache checked first.
            // A reply that is taken is removed from the queue either way, even when it fails and
            // 112 is returned.
            int tmp = Environment.TickCount;

            // **** ResponseQueueを見て非同期受信を確認する ****
            ResponseObject.Response ResponseMessage = null;
            ResponseMessage = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.Read, 0);
            if (ResponseMessage != null)
            {
                // Code 112 means no successful read was waiting; RcvData is then null.
                if (ResponseMessage.ApiResponse == true)
                {
                    RcvData = ResponseMessage.ReceiveTelegram.TelegramArray;
                    LogManager.Dump(NLogManager.Level.INF, RcvData);
                }
                else
                {
                    RcvData = null;
                    return 112;
                }
            }
            else
            {
                RcvData = null;
                return 112;
            }
            return 0;
        }

        #endregion
    }
}
