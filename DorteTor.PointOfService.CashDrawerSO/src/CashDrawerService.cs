/*
 * Implements a POS for .NET cash drawer service object that reaches the drawer through a printer
 * connection over USB, serial or LAN. The constructor copies configuration into a ConfigHolder
 * kept per device path, then builds the printer, communication, collection and drawer helpers that
 * later calls share. Callers go Open, Claim, DeviceEnabled = true, then OpenDrawer, CheckHealth or
 * property reads, and back out with Release and Close. Enabling starts the shared response
 * receiver, resets and checks the printer, and starts two polling threads. One thread tracks
 * drawer state, queues StatusUpdate events and hands them to the application unless FreezeEvents
 * is set. The other watches a line signal and restores the printer when that signal comes back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Timers;
using System.Xml;
using Microsoft.PointOfService;
using NLog;
using ResponseObject;
using SharedObject;


namespace DorteTor.PointOfService.CashDrawerSO
{
    /// <summary>
    /// Registers the class with POS for .NET as a CashDrawer service object named FPCashDrawer,
    /// with major version 1 and minor version 14.
    /// </summary>
    [ServiceObject(DeviceType.CashDrawer, "FPCashDrawer", "Pelvitia Ixnodex FP Cash Drawer Service Object", 1, 14)]
    public class CashDrawerService : CashDrawer
    {
        /// <summary>
        /// Signature of the internal callback that passes a dequeued event on; evType carries the
        /// event's EventType value and ev the event object itself.
        /// </summary>
        public delegate void PublishEventCallback(int evType, object ev);
        /// <summary>
        /// Set in the constructor to a lambda that forwards to OnEventNotify; DoFireEventToCO is
        /// the only caller.
        /// </summary>
        PublishEventCallback EventCallback;

        // リソースマネージャをインスタンス化
        System.Resources.ResourceManager rm;

        /// <summary>
        /// Interface settings shared with the helpers; the constructor replaces this initial
        /// instance, and GetXmlData fills its interface flags, reset timeout, port and serial
        /// number on Open and on each enable.
        /// </summary>
        public INI_INF inf = new INI_INF();
        /// <summary>
        /// Printer helper used for RestorePrinter during enable and by the power-check thread; Open
        /// builds a new one and Close sets it to null.
        /// </summary>
        RJDevice m_pRj; // プリンタクラスのポインタ
        /// <summary>
        /// Handles the exclusive claim and release, status parsing through CheckStatusUpdate, and
        /// the error query made after the reset at enable.
        /// </summary>
        private RJCollection m_rjCol;
        /// <summary>
        /// Connects and disconnects the printer port during enable and disable.
        /// </summary>
        private CommDevice m_comm;
        /// <summary>
        /// Drawer helper that reads the open or closed state for the event thread and sends the
        /// open command for OpenDrawer.
        /// </summary>
        private CDDevice m_pCd;  // 2013.5.24 車載用プリンタ参考ソースから引用

        /// <summary>
        /// Filled by GetOtherUSBPort with the Port value of the other USB printer entry in the
        /// configuration file; stays empty when no match is found.
        /// </summary>
        private string OtherPrinterSerialNo = "";  /* USBの場合 */

        /// <summary>
        /// Created in the constructor from the configured log file name, folder and level; methods
        /// write entry, exit and result lines through it.
        /// </summary>
        NLogManager LogManager;
        /// <summary>
        /// Runs DoEventThread; created and started at the end of enabling and dropped on disable.
        /// </summary>
        private System.Threading.Thread m_EventThread;  // イベントスレッドハンドル
        /// <summary>
        /// Cleared before the event thread starts and set under m_KillEventThreadCS on disable; the
        /// thread checks it once per pass, then clears the queue and exits.
        /// </summary>
        private bool m_KillEventThread;  // イベントスレッド終了通知フラグ
        private object m_KillEventThreadCS = new object();

        /// <summary>
        /// Runs DoPowerCheck; started right after the event thread when enabling.
        /// </summary>
        private System.Threading.Thread m_PowerCheckThread;  // 2012.11.22 camp問題修正 プリンタ復旧用スレッドハンドル
        /// <summary>
        /// Set on disable; DoPowerCheck reads it after each pause and leaves its loop.
        /// </summary>
        private bool m_KillPowerCheckThread;  // 2012.11.22 camp問題修正 プリンタ復旧用スレッド終了フラグ
        private object m_KillPowerCheckThreadCS = new object();

        /// <summary>
        /// Pending events in arrival order, guarded by m_EventQueueCS: DoQueueEvent appends, the
        /// event thread removes one deliverable event per pass, and disable or thread exit clears
        /// it.
        /// </summary>
        private List<OPOSEvent> m_EventQueue = new List<OPOSEvent>();  // 発生イベントキュー
        private object m_EventQueueCS = new object();

        /// <summary>
        /// While true, the event thread delivers nothing and events stay queued; written under
        /// m_FreezeEventsCS by DoFreezeEvents.
        /// </summary>
        private bool m_FreezeEvents;  // イベントの発生保留の有無
        private bool m_SOFreezeEvents;  // 2013.4.23
        /// <summary>
        /// Shared by DoFreezeEvents and the event thread's dequeue step.
        /// </summary>
        private object m_FreezeEventsCS = new object();
        /// <summary>
        /// Taken by the event thread around the dequeue step and by OnEventNotify after each
        /// delivery.
        /// </summary>
        private object m_SOFreezeEventsCS = new object();   // 2014.4.8

        // CashDrawer固有プロパティ
        internal bool m_CapStatus;
        internal bool m_CapStatusMultiDrawerDetect;
        /// <summary>
        /// Last drawer state read by the event thread; a change between two reads is what queues a
        /// StatusUpdate event, and it is updated only while CapStatus is true.
        /// </summary>
        internal bool m_DrawerOpened;

        // POS for.Net 標準プロパティ
        internal PowerReporting m_CapPowerReporting;
        private bool m_CapStatisticsReporting;
        private bool m_CapUpdateStatistics;
        /// <summary>
        /// Starts Closed; Open moves it to Idle and Close back to Closed, and the Busy and Error
        /// checks in Close, Release and DoDeviceEnabled read it through State.
        /// </summary>
        public ControlState m_State = ControlState.Closed;
        /// <summary>
        /// Text from the last successful CheckHealth call; starts empty.
        /// </summary>
        internal string m_CheckHealthText;
        /// <summary>
        /// Set by Claim once the collection grants exclusive access and cleared by Release; most
        /// public methods throw NotClaimed while it is false.
        /// </summary>
        internal bool m_Claimed;
        private bool m_CapCompareFirmwareVersion;
        private string m_DeviceDescription;
        private string m_DeviceName;
        /// <summary>
        /// Built in the constructor from the printer name, the interface type and the holder's
        /// device path; stays null when PrinterIF is not USB, SERIAL or LAN.
        /// </summary>
        internal string m_SemaphoreDeviceName;   // 排他制御オブジェクト名
        private string m_ServiceObjectDescription;
        /// <summary>
        /// Version text from configuration; the ServiceObjectVersion getter parses it on every
        /// read.
        /// </summary>
        private string m_ServiceObjectVersion;
        /// <summary>
        /// The PowerNotify setter always throws, so reads return this field's default value.
        /// </summary>
        private PowerNotification m_PowerNotify;
        public PowerState _PowerState;
        /// <summary>
        /// Last code stored by SetResultCode; DoCheckHealthExternal reads it after OpenDrawer
        /// returns.
        /// </summary>
        private ErrorCode m_ResultCode;
        private long m_ResultCodeExtended;
        private long m_OutputID;

        /// <summary>
        /// Written by the DeviceEnabled setter and by DoDeviceEnabled; DoDeviceEnabled returns
        /// early when the requested value already matches it.
        /// </summary>
        private bool m_DeviceEnabled;
        /// <summary>
        /// Guards _PowerState through the m_PowerState property.
        /// </summary>
        private object m_PowerStateCS = new object();


        /// <summary>
        /// Configuration is loaded before anything else, because the logger, descriptions,
        /// semaphore name and helpers all take ConfigHolder values for this DevicePath. The helpers
        /// are built in dependency order: the collection first, then the communication object that
        /// takes it, then the printer helper that takes the communication object.
        /// </summary>
        public CashDrawerService()
            : base()
        {
            // CONFIG 要素をメンバ変数にセットする
            InitializeConfigHolder();
            // Needs the log settings that InitializeConfigHolder just stored, so it cannot move
            // above that call.
            this.LogManager = new NLogManager(ConfigHolder.Instance(DevicePath).LogFileName, ConfigHolder.Instance(DevicePath).LogFolder, ConfigHolder.Instance(DevicePath).LogLevel);

            // リソースマネージャをインスタンス化
            rm = new System.Resources.ResourceManager("Strings", System.Reflection.Assembly.GetExecutingAssembly());

            this.m_ServiceObjectVersion = ConfigHolder.Instance(DevicePath).Version;
            this.m_ServiceObjectDescription = ConfigHolder.Instance(DevicePath).Description;
            this.m_DeviceDescription = "FP1 Station Thermal CashDrawer(C)2020 Pelvitia Ixnodex Limited.";
            this.m_DeviceName = "FP 1 Station Thermal CashDrawer";
            // Example: SERIAL with printer name P and device path COM1 gives
            // FP_DRAWER.PSERCOM1.DR; USB gives FP_DRAWER.PCOM1.DR; LAN gives FP_DRAWER.PLANDR_COM1
            // with no .DR suffix.
            switch (ConfigHolder.Instance(DevicePath).PrinterIF)
            {
                case "USB":
                    this.m_SemaphoreDeviceName = "FP_DRAWER." + ConfigHolder.Instance(DevicePath).PrinterName + ConfigHolder.Instance(DevicePath).DevicePath + ".DR";
                    break;
                case "SERIAL":
                    this.m_SemaphoreDeviceName = "FP_DRAWER." + ConfigHolder.Instance(DevicePath).PrinterName + "SER" + ConfigHolder.Instance(DevicePath).DevicePath + ".DR";
                    break;
                case "LAN":
                    this.m_SemaphoreDeviceName = "FP_DRAWER." + ConfigHolder.Instance(DevicePath).PrinterName + "LANDR_" + ConfigHolder.Instance(DevicePath).DevicePath;
                    break;
                default:
                    // Any other value is only logged; construction goes on and the semaphore name
                    // stays null.
                    LogManager.logger.Error("xmlのPrinterIFが\"USB\",\"SERIAL\",\"LAN\"以外です。");
                    break;
            }
            // This new instance replaces the field initializer's, and the collection,
            // communication object and printer helper built below all receive it.
            this.inf = new INI_INF();
            this.m_rjCol = new RJCollection(inf, this, DevicePath, LogManager);
            // The collection keeps the printer name; DoDeviceEnabled later passes it to the
            // printer exchange check.
            m_rjCol.m_DeviceName = ConfigHolder.Instance(DevicePath).PrinterName; /* デバイス名（プリンタ名）*/
            this.m_comm = new CommDevice(this, m_rjCol, inf, DevicePath, LogManager);
            this.m_pRj = new RJDevice(this, inf, this.m_comm, null, LogManager);

            // 2013.5.24 車載用プリンタ参考ソースから引用
            this.m_pCd = new CDDevice(this, DevicePath, LogManager);

            // 2013.5.24 車載用プリンタ参考ソースから引用
            AsyncOutputMonitor.Instance(DevicePath).SetLogger(LogManager);
            // ControllerRegister is one shared instance, unlike the per-path monitor above, and is
            // also given this service object's logger.
            ControllerRegister.Instance.SetLogger(LogManager);

            // CashDrawer 固有プロパティ
            this.EventCallback = new PublishEventCallback((int evType, object ev) =>
            {
                // The evType argument is not used; OnEventNotify reads the type from the event
                // itself.
                this.OnEventNotify((OPOSEvent)ev);
            });
            // The check is case-sensitive and matches a T anywhere: True and T turn status support
            // on, while true or an empty value leave it off.
            if (ConfigHolder.Instance(DevicePath).CapStatus.Contains("T"))
            {
                this.m_CapStatus = true;
            }
            else
            {
                this.m_CapStatus = false;
            }
            m_CapStatusMultiDrawerDetect = false;
            m_CapCompareFirmwareVersion = false;

            // POS for.Net 標準プロパティ
            this.m_CapPowerReporting = PowerReporting.None;   //0066 POSforNET標準ではStandardとなっているが，仕様未実装のためNone指定
            this.m_CapStatisticsReporting = false;
            this.m_CapUpdateStatistics = false;
            this.m_CheckHealthText = "";
            this.m_Claimed = false;
            // Goes through the locked m_PowerState property rather than the public backing field.
            this.m_PowerState = PowerState.Unknown;
            // The description is taken from ServiceObjectDescription here, so it replaces the
            // Description value stored a few lines above.
            this.m_ServiceObjectVersion = ConfigHolder.Instance(DevicePath).Version;
            this.m_ServiceObjectDescription = ConfigHolder.Instance(DevicePath).ServiceObjectDescription;
            // GetXmlData never writes SendTimeouts, so this value survives Open and every enable.
            this.inf.SendTimeouts = "12000";
        }

        // CONFIG 要素をメンバ変数にセットする
        private void InitializeConfigHolder()
        {
            // Copies each named configuration property into the holder for this DevicePath; every
            // later ConfigHolder.Instance(DevicePath) read in this class sees these values.
            ConfigHolder.Instance(DevicePath).LogFileName = GetConfigurationProperty("LogFileName");
            ConfigHolder.Instance(DevicePath).LogFolder = GetConfigurationProperty("LogFolder");
            ConfigHolder.Instance(DevicePath).LogLevel = GetConfigurationProperty("LogLevel");
            ConfigHolder.Instance(DevicePath).Port = GetConfigurationProperty("Port");
            ConfigHolder.Instance(DevicePath).PrinterName = GetConfigurationProperty("PrinterName");
            ConfigHolder.Instance(DevicePath).PrinterIF = GetConfigurationProperty("PrinterIF");
            ConfigHolder.Instance(DevicePath).IpAddress = GetConfigurationProperty("IPAddress");
            ConfigHolder.Instance(DevicePath).Protocol = GetConfigurationProperty("Protocol");
            ConfigHolder.Instance(DevicePath).VID = GetConfigurationProperty("VID");
            ConfigHolder.Instance(DevicePath).PID = GetConfigurationProperty("PID");
            ConfigHolder.Instance(DevicePath).OnTimer = GetConfigurationProperty("OnTimer");
            ConfigHolder.Instance(DevicePath).OffTimer = GetConfigurationProperty("OffTimer");
            ConfigHolder.Instance(DevicePath).DrawerOpenTimeout = GetConfigurationProperty("DrawerOpenTimeout");
            ConfigHolder.Instance(DevicePath).DrawerNo = GetConfigurationProperty("DrawerNo");
            ConfigHolder.Instance(DevicePath).Service = GetConfigurationProperty("Service");
            ConfigHolder.Instance(DevicePath).Version = GetConfigurationProperty("Version");
            ConfigHolder.Instance(DevicePath).Description = GetConfigurationProperty("Description");
            ConfigHolder.Instance(DevicePath).DeviceName = GetConfigurationProperty("DeviceName");
            ConfigHolder.Instance(DevicePath).ServiceObjectDescription = GetConfigurationProperty("ServiceObjectDescription");
            ConfigHolder.Instance(DevicePath).DeviceDescription = GetConfigurationProperty("DeviceDescription");
            ConfigHolder.Instance(DevicePath).ID = GetConfigurationProperty("ID");
            ConfigHolder.Instance(DevicePath).CapStatus = GetConfigurationProperty("CapStatus");
            ConfigHolder.Instance(DevicePath).InvertDrawerStatus = GetConfigurationProperty("InvertDrawerStatus");
            ConfigHolder.Instance(DevicePath).PrinterControllerPath = GetConfigurationProperty("PrinterControllerPath");
            ConfigHolder.Instance(DevicePath).PrinterSerialNo = GetConfigurationProperty("PrinterSerialNo");
            // The holder records its own device path; the constructor reads it back when building
            // the semaphore name.
            ConfigHolder.Instance(DevicePath).DevicePath = DevicePath;
        }

        /// <summary>
        /// Polls a line signal every millisecond and calls RestorePrinter(false) on each
        /// low-to-high edge, that is, when the previous read was false and the current one is true.
        /// USB and LAN watch CTS, while serial watches DSR.
        /// </summary>
        private void DoPowerCheck()
        {
            var methodName = "CCashDrawer::DoPowerCheck";
            LogManager.ENTERIN(methodName);
            // The starting level is sampled before the loop, so a signal that is already high at
            // thread start does not count as a restore.
            var fSignal = false;
            if (inf.fUSB || inf.fLAN)
            {
                fSignal = AsyncOutputMonitor.Instance(DevicePath).CTSSignal;
            }
            else
            {
                fSignal = AsyncOutputMonitor.Instance(DevicePath).DSRSignal;
            }
            while (true)
            {
                var fRestore = false;
                if (inf.fUSB || inf.fLAN)
                {
                    // Example: reads of false, false, true, true give exactly one restore, on the
                    // third read.
                    fRestore = fSignal == false && AsyncOutputMonitor.Instance(DevicePath).CTSSignal == true;
                    fSignal = AsyncOutputMonitor.Instance(DevicePath).CTSSignal;
                }
                else
                {
                    fRestore = fSignal == false && AsyncOutputMonitor.Instance(DevicePath).DSRSignal == true;
                    fSignal = AsyncOutputMonitor.Instance(DevicePath).DSRSignal;
                }
                if (fRestore == true)
                {
                    m_pRj.RestorePrinter(false);
                }
                // The stop flag is checked only after this pause, so the loop makes one more poll
                // after disable sets it.
                System.Threading.Thread.Sleep(1);
                if (m_KillPowerCheckThread == true) break;
            }
        }

        // イベントスレッドを実行する  2012.11.22 camp問題修正 プリンタ復旧動作をイベントスレッドから除去
        private void DoEventThread()
        { /* for SW2-Toolset */
            // Each pass polls the drawer and queues a StatusUpdate on change, takes at most one
            // pending response from the monitor, and then delivers at most one queued event. The
            // loop repeats until m_KillEventThread is set, and a pass sleeps about 10 ms when
            // nothing is delivered or events are frozen.
            var methodName = "CCashDrawer::DoEventThread";
            LogManager.ENTERIN(methodName);
            for (; ; )
            {
                // Drawer polling runs only when the configuration turned CapStatus on; otherwise
                // m_DrawerOpened keeps its value and this thread makes no status events.
                if (m_CapStatus == true)
                {
                    // Example: a previous read of false and a new read of true queues Data 1, true
                    // then false queues Data 0, and equal reads queue nothing.
                    var fPrevious = m_DrawerOpened;
                    m_DrawerOpened = m_pCd.GetDrawerStates(DevicePath);
                    if (fPrevious != m_DrawerOpened)
                    {
                        var one = new StatusUpdateEvent();
                        one.EventType = (int)CashDrawerSO.EventType.StatusUpdateEvent;
                        if (m_DrawerOpened == true)
                        {
                            one.Data = 1;
                        }
                        else
                        {
                            one.Data = 0;
                        }
                        DoQueueEvent(one);
                    }
                    // While the drawer reads open, the helper's open flag is set on every pass,
                    // not only when the state changes.
                    if (m_DrawerOpened == true)
                    {
                        m_pCd.SetDrawerOpenFlag(true);
                    }
                }
                // The response queues are shared with the receiver, so they are read under the
                // monitor's ResponsesCS lock.
                lock (AsyncOutputMonitor.Instance(DevicePath).ResponsesCS)
                {
                    try
                    {
                        ResponseObject.Response res = null;
                        // The read cache is drained before the live queue, and only one response
                        // is handled per pass.
                        if (AsyncOutputMonitor.Instance(DevicePath).ReadReponsesCache.Count != 0)
                        {
                            res = AsyncOutputMonitor.Instance(DevicePath).ReadReponsesCache.Dequeue();
                        }
                        else if (AsyncOutputMonitor.Instance(DevicePath).Responses.Count > 0)
                        {
                            res = AsyncOutputMonitor.Instance(DevicePath).Responses.Dequeue();
                        }
                        if (res != null)
                        {
                            // Status responses go to the collection's status parser, and reset
                            // responses are dropped.
                            if (res.Api == ResponseObject.Response.ResponseApi.Status)
                            {
                                if (m_rjCol.CheckStatusUpdate(res.ReceiveTelegram.TelegramArray, this, true) == true)
                                {
                                    if (AsyncOutputMonitor.Instance(DevicePath).IsConnectPrinterSO(DevicePath) == false)
                                    {
                                    }
                                }
                            }
                            else if (res.Api == ResponseObject.Response.ResponseApi.Reset)
                            {
                                ;
                            }
                            else
                            {
                                // Any other response goes back to the tail of Responses under the
                                // same lock, which places it behind any newer responses already
                                // waiting.
                                AsyncOutputMonitor.Instance(DevicePath).Responses.Enqueue(res);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are logged and the loop continues, so one bad response does not
                        // stop drawer polling or event delivery.
                        LogManager.logger.Error("イベントスレッドのエラー復旧処理で例外", ex.Message);
                    }
                }
                // The freeze flag is read here without a lock and read again under the locks, so a
                // freeze set in between still blocks delivery.
                if (m_FreezeEvents == false)
                {
                    OPOSEvent one = null;
                    lock (m_FreezeEventsCS)
                    {
                        lock (m_SOFreezeEventsCS)  // 2014.4.8
                        {
                            lock (m_EventQueueCS)
                            {
                                var i = 0;
                                // EventDataPresent returns a position that starts at 1, so
                                // the event is at i - 1.
                                if (m_FreezeEvents == false && this.EventDataPresent(ref i) == true)
                                {
                                    // The event is taken out of the queue while all three locks
                                    // are held and fired after they are released, so a handler
                                    // may set FreezeEvents or queue an event.
                                    one = m_EventQueue[i - 1];
                                    m_EventQueue.Remove(one);
                                }
                                else
                                {
                                    // This pause happens while all three locks are held, so
                                    // DoQueueEvent and DoFreezeEvents wait through it.
                                    System.Threading.Thread.Sleep(10);
                                }
                            }
                        }
                    }
                    if (one != null)
                    {
                        this.DoFireEventToCO(one);
                    }
                }
                else
                {
                    System.Threading.Thread.Sleep(10);
                }
                // The stop flag is read under its lock once per pass, after any delivery.
                lock (m_KillEventThreadCS)
                {
                    if (m_KillEventThread == true) break;
                }
            }
            // On exit, every event that was not delivered is discarded.
            lock (m_EventQueueCS)
            {
                m_EventQueue.Clear();
            }
            LogManager.EXIT(methodName);
        }

        // イベントを登録する
        internal void DoQueueEvent(OPOSEvent NewEvent)
        {
            // Appends under the queue lock. The event thread uses it for drawer changes, and as an
            // internal method it can also be called by other types in this assembly.
            lock (m_EventQueueCS)
            {
                m_EventQueue.Add(NewEvent);
            }
        }

        /*!
         * 'QueueIndex'引数には、通知対象のイベントの 1 から始まる位置を格納する。
         * 呼び出し側では 1 を引いた値を添え字として m_EventQueue の要素を取得する。
         */
        private bool EventDataPresent(ref int QueueIndex)
        {
            // Scans the queue from the front and reports the first DirectIO or StatusUpdate event;
            // events of other types are skipped and stay queued. Example: a queue of [other,
            // StatusUpdate] sets QueueIndex to 2 and the caller removes element 1. The caller must
            // hold m_EventQueueCS, because the list may not change during the scan.
            int i;
            // An empty queue returns false and leaves QueueIndex unchanged.
            if (m_EventQueue.Count == 0) return false;
            i = 0;
            foreach (var ev in m_EventQueue)
            {
                i++;
                var evType = ev.EventType;
                if (evType == (int)CashDrawerSO.EventType.DirectIOEvent ||
                    evType == (int)CashDrawerSO.EventType.StatusUpdateEvent)
                {
                    QueueIndex = i;
                    return true;
                }
            }
            return false;
        }

        // イベントを発火させる
        private void DoFireEventToCO(OPOSEvent one)
        {
            var methodName = "CCashDrawer::DoFireEventToCO";
            LogManager.ENTERIN(methodName);
            // The event thread has removed the event from the queue before this call, so a
            // handler that throws cannot make the same event fire twice.
            EventCallback(one.EventType, one);
            LogManager.EXIT(methodName);
        }

        // 2014.4.9
        private void OnEventNotify(OPOSEvent ev)
        {
            // Builds POS for .NET event args from an internal event and raises DirectIOEvent or
            // StatusUpdateEvent, logging the event's fields first. With no handler attached, the
            // event is only logged and is lost, because it has already left the queue. Other event
            // types raise nothing.
            string methodName;

            var eventType = ev.EventType;
            switch (eventType)
            {
                case (int)CashDrawerSO.EventType.DirectIOEvent:
                    methodName = "CCashDrawer::DoFireDirectIOEventToCO";
                    LogManager.ENTERIN(methodName);
                    LogManager.logger.Info(String.Format("  EventNumber = {0}", ((DirectIOEvent)ev).EventNumber));
                    LogManager.logger.Info(String.Format("  Data = {0}", ((DirectIOEvent)ev).Data));
                    LogManager.logger.Info(String.Format("  String = {0}", ((DirectIOEvent)ev).String));
                    if (DirectIOEvent == null)
                    {
                        LogManager.logger.Info("EventHandlerが未登録のためDirectIOEventを通知しません。");
                    }
                    else
                    {
                        var e = new Microsoft.PointOfService.DirectIOEventArgs(((DirectIOEvent)ev).EventNumber, ((DirectIOEvent)ev).Data, ((DirectIOEvent)ev).String);
                        // With no SynchronizingObject, the handler runs directly on the event
                        // thread; otherwise Invoke marshals the call to that object's thread and
                        // blocks until it returns.
                        if (SynchronizingObject == null)
                        {
                            // 非同期
                            DirectIOEvent(this, e);
                        }
                        else
                        {
                            // 同期
                            SynchronizingObject.Invoke(DirectIOEvent, new object[] { this, e });
                        }
                        LogManager.EXIT(methodName);
                    }
                    break;

                // When the event thread queued it, Data is 1 for open and 0 for closed.
                case (int)CashDrawerSO.EventType.StatusUpdateEvent:
                    methodName = "CCashDrawer::DoFireStatusUpdateEventToCO";
                    LogManager.ENTERIN(methodName);
                    LogManager.logger.Info(String.Format("  Data = {0}", ((StatusUpdateEvent)ev).Data));
                    if (StatusUpdateEvent == null)
                    {
                        LogManager.logger.Info("EventHandlerが未登録のためStatusUpdateEventを通知しません。");
                    }
                    else
                    {
                        var e = new Microsoft.PointOfService.StatusUpdateEventArgs(((StatusUpdateEvent)ev).Data);
                        if (SynchronizingObject == null)
                        {
                            // 非同期
                            StatusUpdateEvent(this, e);
                        }
                        else
                        {
                            // 同期
                            SynchronizingObject.Invoke(StatusUpdateEvent, new object[] { this, e });
                        }
                        LogManager.EXIT(methodName);
                    }
                    break;
            }
            // Runs after every branch, including for event types that the switch does not handle.
            lock (m_SOFreezeEventsCS)
            {
                m_SOFreezeEvents = false;
            }
        }

        // プロパティ

        /* [Propety] CapStatus */
        // CKAS09用に変更
        public override bool CapStatus
        {
            // Each property getter in this group logs its name and value at Info level before it
            // returns the backing field.
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapStatus ", "is ", this.m_CapStatus);
                return this.m_CapStatus;
            }
        }

        /* [Propety] CapStatusMultiDrawerDetect */
        // CKAS09で追加
        public override bool CapStatusMultiDrawerDetect
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapStatusMultiDrawerDetect ", "is ", this.m_CapStatusMultiDrawerDetect);
                return this.m_CapStatusMultiDrawerDetect;
            }
        }

        /* [Propety] DrawerOpened */
        public override bool DrawerOpened
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "DrawerOpened ", "is ", this.m_DrawerOpened);
                // Returns the value last polled by the event thread, not a fresh reading, so it
                // lags the drawer by up to one pass.
                return this.m_DrawerOpened;
            }
        }


        /* [Propety] CapPowerReporting */
        public override PowerReporting CapPowerReporting
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapPowerReporting ", "is ", this.m_CapPowerReporting);
                return this.m_CapPowerReporting;
            }
        }

        /* [Propety] CapStatisticsReporting */
        public override bool CapStatisticsReporting
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapStatisticsReporting ", "is ", this.m_CapStatisticsReporting);
                return this.m_CapStatisticsReporting;
            }
        }

        /* [Propety] CapUpdateStatistics */
        public override bool CapUpdateStatistics
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapUpdateStatistics ", "is ", this.m_CapUpdateStatistics);
                return this.m_CapUpdateStatistics;
            }
        }

        /* [Propety] CheckHealthText */
        public override string CheckHealthText
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CheckHealthText ", "is ", this.m_CheckHealthText);
                return this.m_CheckHealthText;
            }
        }

        /* [Propety] Claimed */
        public override bool Claimed
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "Claimed ", "is ", this.m_Claimed);
                return this.m_Claimed;
            }
        }

        /* [Propety] CapCompareFirmwareVersion */
        public override bool CapCompareFirmwareVersion
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapCompareFirmwareVersion ", "is ", this.m_CapCompareFirmwareVersion);
                return this.m_CapCompareFirmwareVersion;
            }
        }

        /* [Propety] DeviceDescription */
        public override string DeviceDescription
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "DeviceDescription ", "is ", this.m_DeviceDescription);
                return this.m_DeviceDescription;
            }
        }

        /// <summary>
        /// Looks in the POS for .NET configuration file for the Port value of the other USB printer
        /// entry. A device path of exactly USB looks for the USB2 entry, and any other path looks
        /// for the USB entry. Only ServiceObject entries named FPPosPrinter with type PosPrinter
        /// are searched. A match is also kept in OtherPrinterSerialNo, and no match returns an
        /// empty string.
        /// </summary>
        private string GetOtherUSBPort()
        {
            string myPath;
            if (DevicePath == "USB")
            {
                myPath = "USB";
            }
            else
            {
                myPath = "USB2";
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver, external references in the document are not fetched while it
            // loads.
            doc.XmlResolver = null;
            // Loads the machine-wide configuration file; a missing file, or a node without the
            // Name, Type, HardwarePath or Value attribute that is read, throws.
            doc.Load(@"C:\ProgramData\Microsoft\Point Of Service\Configuration\Configuration.xml");
            foreach (XmlNode node in doc.SelectNodes("PointOfServiceConfig/ServiceObject"))
            {
                if (node.Attributes["Name"].Value == "FPPosPrinter" && node.Attributes["Type"].Value == "PosPrinter")
                {
                    foreach (XmlNode deviceNode in node.SelectNodes("Device"))
                    {
                        string path = deviceNode.Attributes["HardwarePath"].Value;
                        if (path == "USB2")
                        {
                            if (myPath == "USB")
                            {
                                // The first child whose Name attribute is Port wins; the remaining
                                // children are not read.
                                foreach (XmlNode propNode in deviceNode.ChildNodes)
                                {
                                    if (propNode.Attributes["Name"].Value == "Port")
                                    {
                                        OtherPrinterSerialNo = propNode.Attributes["Value"].Value;
                                        return OtherPrinterSerialNo;
                                    }
                                }
                            }
                        }
                        else if (path == "USB")
                        {
                            if (myPath == "USB2")
                            {
                                foreach (XmlNode propNode in deviceNode.ChildNodes)
                                {
                                    if (propNode.Attributes["Name"].Value == "Port")
                                    {
                                        OtherPrinterSerialNo = propNode.Attributes["Value"].Value;
                                        return OtherPrinterSerialNo;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return "";
        }
        /* [Propety] DeviceEnabled */
        public override bool DeviceEnabled
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "DeviceEnabled ", "is ", this.m_DeviceEnabled);
                return this.m_DeviceEnabled;
            }
            // Enabling starts the external controller process, waits three seconds, starts the
            // shared response receiver, registers this SO with the monitor and then runs
            // DoDeviceEnabled. A PosControlException undoes the registration and is rethrown at
            // once. Any other exception undoes it and retries after five seconds, with two
            // attempts in total, and then throws Failure.
            set
            {
                int RetryError = 0;
                int RetryLimit = 2;
                // This runs before anything else, so an unclaimed caller gets NotClaimed even when
                // disabling.
                if (m_Claimed == false)
                {
                    throw new PosControlException("Claim has not been implemented.",
                        this.SetResultCode(ErrorCode.NotClaimed, "DeviceEnabled.Setter"));
                }

                if (value == true)
                {
                    while (true)
                    {
                        try
                        {
                            // ControllerServiceの起動
                            var controllerPath = ConfigHolder.Instance(DevicePath).PrinterControllerPath;
                            var path = ConfigHolder.Instance(DevicePath).DevicePath;
                            // The controller path comes from configuration and gets the device
                            // path as its only argument; each retry starts a new process.
                            System.Diagnostics.Process.Start(controllerPath, DevicePath);
                            // A fixed pause with no readiness check before the receiver is
                            // started.
                            System.Threading.Thread.Sleep(3000);

                            AsyncOutputMonitor.Instance(DevicePath).StartResponseReceiver(DevicePath);
                            // The shared ControllerRegister registers a printer SO; this SO is the drawer.
                            ControllerRegister.Instance.GetMySoInformation(DevicePath).DeviceIF.SoType = SoType.DRAWER_SO;
                            // Only USB copies the port from INI_INF into the registration; for USB
                            // that port is the combined value built by GetXmlData.
                            if (inf.fUSB == true)
                            {
                                ControllerRegister.Instance.GetMySoInformation(DevicePath).DeviceIF.Port = inf.Port;
                            }
                            AsyncOutputMonitor.Instance(DevicePath).RegisterSO(DevicePath);

                            DoDeviceEnabled(value);
                        }
                        catch (PosControlException e)
                        {
                            // Teardown runs in the reverse order of setup: unregister first, then
                            // stop the receiver.
                            AsyncOutputMonitor.Instance(DevicePath).UnregisterSO(DevicePath);
                            AsyncOutputMonitor.Instance(DevicePath).StopResponseReceiver(DevicePath);
                            LogManager.logger.Error("SO登録失敗");
                            LogManager.logger.Error(e.Message);
                            throw;
                        }
                        catch (Exception e)
                        {
                            AsyncOutputMonitor.Instance(DevicePath).UnregisterSO(DevicePath);
                            AsyncOutputMonitor.Instance(DevicePath).StopResponseReceiver(DevicePath);
                            // Example: the first failure sets RetryError to 1, which is below 2,
                            // so the setter waits and retries; the second failure sets it to 2 and
                            // throws.
                            RetryError += 1;
                            if (RetryError < RetryLimit)
                            {
                                System.Threading.Thread.Sleep(5000);
                            }
                            else
                            {
                                LogManager.logger.Error("SO登録失敗");
                                LogManager.logger.Error(e.Message);
                                throw new PosControlException("SO Failed to Register to Conttroller", ErrorCode.Failure);
                            }
                            continue;
                        }
                        break;
                    }
                }
                else
                {
                    // Disabling runs DoDeviceEnabled before stopping the receiver. A
                    // PosControlException is rethrown; any other exception is logged and the
                    // setter returns without changing m_DeviceEnabled.
                    try
                    {
                        DoDeviceEnabled(value);
                        AsyncOutputMonitor.Instance(DevicePath).StopResponseReceiver(DevicePath);
                    }
                    catch (PosControlException e)
                    {
                        LogManager.logger.Error(e.Message);
                        throw;
                    }
                    catch (Exception e)
                    {
                        LogManager.logger.Error(e.StackTrace);
                        LogManager.logger.Error("SO登録解除失敗");
                        return;
                    }
                }
                // For enabling, this is the assignment that records the new value, because
                // DoDeviceEnabled returns before its own assignment on that path.
                this.m_DeviceEnabled = value;
            }
        }

        /* [Propety] DeviceName */
        public override string DeviceName
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "DeviceName ", "is ", this.m_DeviceName);
                return this.m_DeviceName;
            }
        }

        /* [Propety] PowerState */
        /*
         * POS for .Net 仕様書Ver.1.13
         * 3.15.3.11 PowerState プロパティ
         * 変更履歴↓
         * 2007/06/12 型変更”PowerReporting”から”PowerState”
         */
        public override PowerState PowerState
        {
            // Reads through the locked m_PowerState property; both the constructor and each enable
            // set it to Unknown.
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "PowerState ", "is ", this.m_PowerState);
                return this.m_PowerState;
            }
        }

        /* [Propety] ServiceObjectDescription */
        public override string ServiceObjectDescription
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "ServiceObjectDescription ", "is ", this.m_ServiceObjectDescription);
                return this.m_ServiceObjectDescription;
            }
        }

        /* [Propety] ServiceObjectVersion */
        public override Version ServiceObjectVersion
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "ServiceObjectVersion ", "is ", this.m_ServiceObjectVersion);
                // A new Version is parsed on each read: 1.14 parses, while a single number such as
                // 1 throws, because Version needs at least major and minor parts.
                return new Version(this.m_ServiceObjectVersion);
            }
        }

        /* [Propety] State */
        public override ControlState State
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "State ", "is ", this.m_State);
                return this.m_State;
            }
        }

        /* [Event] DirectIOEvent */
        public override event DirectIOEventHandler DirectIOEvent;

        /* [Event] StatusUpdateEvent */
        public override event StatusUpdateEventHandler StatusUpdateEvent;

        /* [Propety] FreezeEvents */
        public override bool FreezeEvents
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "FreezeEvents ", "is ", this.m_FreezeEvents);
                return this.m_FreezeEvents;
            }
            set
            {
                // DoFreezeEvents has no claim or enable check, so this works in any state,
                // including Closed.
                DoFreezeEvents(value);
            }
        }

        /* [Propety] PowerNotify */
        public override PowerNotification PowerNotify
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "PowerNotify ", "is ", this.m_PowerNotify);
                return this.m_PowerNotify;
            }
            set
            {
                // Always throws Illegal through DoPowerNotify.
                DoPowerNotify(value);
            }
        }

        // メソッド

        /* [Method] CheckHealth */
        public override string CheckHealth(HealthCheckLevel level)
        {
            // Requires an enabled device. The level selects one of three helpers, and the returned
            // text is also stored for CheckHealthText. The External level really opens the drawer.
            var methodName = "CCashDrawer::CheckHealth";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   Level is {0}", level));
            string HealthText = null;

            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            switch (level)
            {
                case HealthCheckLevel.Internal:
                    HealthText = DoCheckHealthInternal();
                    break;
                case HealthCheckLevel.External:
                    HealthText = DoCheckHealthExternal();
                    break;
                case HealthCheckLevel.Interactive:
                    HealthText = DoCheckHealthInteractive();
                    break;
                default:
                    // Unknown level values throw Illegal and leave the previous CheckHealthText
                    // unchanged.
                    throw new PosControlException(methodName + "Unsupported parameter.",
                                                this.SetResultCode(ErrorCode.Illegal, methodName));
            }
            this.m_CheckHealthText = HealthText;
            return HealthText;
        }

        /* [Method] Claim */
        public override void Claim(int timeout)
        {
            // Requires an open device, and a second Claim while already claimed succeeds without
            // doing anything. The collection performs the exclusive claim, and a false result is
            // reported as Timeout.
            var methodName = "CCashDrawer::Claim";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   Timeout is {0}", timeout));

            if (State == ControlState.Closed)
            {
                throw new PosControlException(methodName + ":Close Check",
                    this.SetResultCode(ErrorCode.Closed, methodName));
            }
            if (m_Claimed == true)
            {
                this.SetResultCode(ErrorCode.Success, methodName);
                return;
            }
            // Example: -1 and 0 pass, -5 throws Illegal, and positive values go through unchanged.
            if (timeout < 0 && timeout != -1)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    this.SetResultCode(ErrorCode.Illegal, methodName));
            }

            if ((this.m_rjCol.Claim(timeout, this)) == false)
            {
                throw new PosControlException(methodName + ":Failure to acquire exclusive rights",
                    this.SetResultCode(ErrorCode.Timeout, methodName));
            }

            // On success, the collection's power state is set to Online; this object's
            // m_PowerState is left as it was.
            m_rjCol.m_PowerState = PowerState.Online;
            this.m_Claimed = true;
            this.SetResultCode(ErrorCode.Success, methodName);
        }

        /* [Method] Close */
        public override void Close()
        {
            // Close is refused when the device is already closed, busy or in error. A claimed
            // device is released first, which also disables it, and the printer helper is dropped
            // so that Open builds a fresh one.
            var methodName = "CCashDrawer::Close";
            LogManager.ENTERIN(methodName);

            if (this.State == ControlState.Closed)
            {
                throw new PosControlException(methodName + ":Close Check",
                    this.SetResultCode(ErrorCode.Closed, methodName));
            }
            if (this.State == ControlState.Busy)
            {
                throw new PosControlException(methodName + ":Busy Check",
                    this.SetResultCode(ErrorCode.Busy, methodName));
            }
            if (this.State == ControlState.Busy)
            {
                throw new PosControlException(methodName + ":Busy Check",
                    this.SetResultCode(ErrorCode.Busy, methodName));
            }
            // The Error state is reported with the Busy code.
            if (State == ControlState.Error)
            {
                throw new PosControlException(methodName + ":Busy Check",
                    this.SetResultCode(ErrorCode.Busy, methodName));
            }
            if (m_Claimed == true)
            {
                // Release disables an enabled device first, which disconnects and stops both
                // threads.
                this.Release();
            }
            this.m_pRj = null;
            this.m_State = ControlState.Closed;
            this.SetResultCode(ErrorCode.Success, methodName);
        }

        /* [Method] DirectIO */
        /*
         * POS for .Net 仕様書Ver.1.13
         * 3.15.3.36 DirectIO メソッド
         * SharedPOSDevice1.12追加拡張対応
         * 変更履歴↓
         * 2007/06/12 プリンタ用拡張予定のため【Exception】（注２）に対策する記載追加
         * 2007/10/19 （注２）文言削除。
         */
        public override DirectIOData DirectIO(int command, int data, object obj)
        {
            // Checks claim and enable, then throws Illegal whatever the command is. The claim and
            // enable failures are thrown without SetResultCode, so the stored result code is not
            // updated for them.
            var methodName = "CPOSPrinter::DirectIO";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   command is {0}, data is {1}, obj is {2}", command, data, obj));
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] Open */
        public override void Open()
        {
            // Open is valid only from Closed: it loads the interface settings, builds a new
            // printer helper and moves to Idle. Opening from Idle is Illegal, and opening from
            // Busy or Error is Failure.
            var methodName = "CCashDrawer::Open";
            LogManager.ENTERIN(methodName);

            if (this.m_State == ControlState.Closed)
            {
                // The interface flags and port are filled here and filled again on each enable.
                GetXmlData(ref inf);
                this.m_pRj = new RJDevice(this, inf, this.m_comm, null, LogManager);
                this.m_State = ControlState.Idle;
                return;
            }
            else if (this.m_State == ControlState.Idle)
            {
                throw new PosControlException(methodName + ":Already Device Open",
                    this.SetResultCode(ErrorCode.Illegal, methodName));
            }

            throw new PosControlException(methodName + ":Device Open Failed",
                this.SetResultCode(ErrorCode.Failure, methodName));
        }

        private void GetXmlData(ref INI_INF pIni)
        {
            // Sets the interface flags from PrinterIF: each of SERIAL, USB and LAN sets its own
            // flag, any other value sets none, and parallel is always off. The reset timeout is
            // fixed at 5000; DoDeviceEnabled parses it and compares it with Environment.TickCount
            // differences in milliseconds.
            pIni.fSerial = ConfigHolder.Instance(DevicePath).PrinterIF == "SERIAL" ? true : false;
            pIni.fParallel = false;
            pIni.fUSB = ConfigHolder.Instance(DevicePath).PrinterIF == "USB" ? true : false;
            pIni.fLAN = ConfigHolder.Instance(DevicePath).PrinterIF == "LAN" ? true : false;

            string ResetTimeout = "5000";
            pIni.ResetTimeout = ResetTimeout;
            pIni.PrinterSerialNo = ConfigHolder.Instance(DevicePath).PrinterSerialNo;

            // For USB, the other USB printer's port is appended after a comma: configured Port A
            // and other port B give A,B, and with no other entry the result is A followed by a
            // comma.
            if (pIni.fUSB == true)
            {
                string _OtherPrinterSerialNo = GetOtherUSBPort();
                pIni.Port = ConfigHolder.Instance(DevicePath).Port + "," + _OtherPrinterSerialNo;
            }
            else
            {
                pIni.Port = ConfigHolder.Instance(DevicePath).Port;
            }
        }

        /* [Method] OpenDrawer */
        public override void OpenDrawer()
        {
            // Needs claim and enable. Passes the drawer number, on and off timings and open
            // timeout from configuration unchanged, plus CapStatus, to the drawer helper. Success
            // is recorded only after that call returns, so a throw leaves the previous result code
            // in place.
            var methodName = "CCashDrawer::OpenDrawer";
            LogManager.ENTERIN(methodName);

            if (m_Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    this.SetResultCode(ErrorCode.NotClaimed, methodName));
            }
            if (DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    this.SetResultCode(ErrorCode.Disabled, methodName));
            }

            m_pCd.OpenDrawer(ConfigHolder.Instance(DevicePath).DrawerNo, ConfigHolder.Instance(DevicePath).OnTimer, ConfigHolder.Instance(DevicePath).OffTimer, ConfigHolder.Instance(DevicePath).DrawerOpenTimeout, m_CapStatus);
            this.SetResultCode(ErrorCode.Success, methodName);
        }

        /* [Method] Release */
        public override void Release()
        {
            // Release is refused when the device is closed, busy or in error. Otherwise it
            // disables an enabled device, and only after that does it check the claim.
            var methodName = "CCashDrawer::Release";
            LogManager.ENTERIN(methodName);

            if (State == ControlState.Closed)
            {
                throw new PosControlException(methodName + ":Close Check",
                    this.SetResultCode(ErrorCode.Closed, methodName));
            }

            if (State == ControlState.Busy)
            {
                throw new PosControlException(methodName + ":Busy Check",
                    this.SetResultCode(ErrorCode.Busy, methodName));
            }

            if (State == ControlState.Error)
            {
                throw new PosControlException(methodName + "：Error Check",
                    this.SetResultCode(ErrorCode.Busy, methodName));
            }

            if (this.m_DeviceEnabled == true)
            {
                // DoDeviceEnabled is called directly rather than through the setter, so the
                // setter's StopResponseReceiver step does not run here.
                this.DoDeviceEnabled(false);
            }

            if (this.m_Claimed == false)
            {
                throw new PosControlException(methodName + ":Failure to acquire exclusive rights",
                    this.SetResultCode(ErrorCode.Illegal, methodName));
            }

            // Gives up exclusive access through the collection before the claimed flag is cleared.
            this.m_rjCol.Release(this);

            this.m_Claimed = false;
            this.SetResultCode(ErrorCode.Success, methodName);
        }

        /***************************************************************
        * 関数名	：SetResultCode
        * 機能名	：OPOSメソッドの復帰値を保存する
        * 入　力　	：復帰値　エラー番号　
        * 　      ：ルーチン名
        * 出　力	：エラー番号
        * 処理概要　：OPOSメソッドが正常終了している場合は ResultCodeプロパティ
        * がOPOS_Succsessにセットされる。異常の場合は ResultCodeプロパティに
        * エラー種別別（プロパティ仕様書に記載）の OPOS_E_ ****を保存する。
        **************************************************************/
        private ErrorCode SetResultCode(ErrorCode ReturnCode, string RoutineName)
        {
            // Failure codes log the message and routine name as errors. Success logs them as the
            // result and as the routine's exit line, so this call also serves as the EXIT log for
            // methods that succeed. The code is returned so it can be passed straight into a
            // PosControlException.
            var msg = string.Format("  ResultCode is {0}", ReturnCode);
            if (ReturnCode != ErrorCode.Success)
            {
                LogManager.logger.Error(msg);
                LogManager.logger.Error(RoutineName);
            }
            else
            {
                LogManager.RESULT(msg);
                LogManager.EXIT(RoutineName);
            }
            this.m_ResultCode = ReturnCode;
            return ReturnCode;
        }

        // CashDrawer  メソッド

        /***************************************************************
        * 関数名	：DoFreezeEvents
        * 機能名	：装置にイベントを発生させるか否かを知らせる
        * 入　力　	：bool         - true  ：装置はイベント通知を行わない
        * 　        ：               false ：装置はイベント通知を行う
        * 出　力	： void
        * 処理概要　：CashDrawerDev002
        **************************************************************/
        private void DoFreezeEvents(bool truth)
        {
            // There is no claim or state check here, and Success is always recorded.
            var methodName = "CPOSPrinter::DoFreezeEvents";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   FreezeEvents is {0}", truth));
            // This lock is also taken by the event thread while it picks the next event, so
            // setting FreezeEvents waits until that choice is made.
            lock (this.m_FreezeEventsCS)
            {
                this.m_FreezeEvents = truth;
            }
            SetResultCode(ErrorCode.Success, methodName);
        }

        /***************************************************************
        * 関数名	：DoCheckHealthInternal
        * 機能名	：装置の健常性をチェックする(Internal)
        * 入　力　	：
        * 出　力	：HealthText
        * 処理概要　：CashDrawerDev002
        **************************************************************/
        private string DoCheckHealthInternal()
        {
            // Returns fixed success text without touching the device.
            var methodName = "CPOSPrinter::DoCheckHealthInternal";
            LogManager.ENTERIN(methodName);
            var HealthText = "Internal Hcheck: Successful";
            SetResultCode(ErrorCode.Success, methodName);
            return HealthText;
        }

        /***************************************************************
        * 関数名	：DoCheckHealthExternal
        * 機能名	：装置の健常性をチェックする(External)
        * 入　力　	：
        * 出　力	：HealthText
        * 処理概要　：CashDrawerDev002 DrawerOpenを実行する
        **************************************************************/
        private string DoCheckHealthExternal()
        {
            // Opens the drawer and then reads the stored result code. OpenDrawer records Success
            // when it returns and throws on failure, and that exception passes through this method
            // unchanged.
            var methodName = "CPOSPrinter::DoCheckHealthExternal";
            LogManager.ENTERIN(methodName);
            string HealthText = null;
            OpenDrawer();
            if (m_ResultCode == ErrorCode.Success)
            {
                HealthText = "External HCheck : Successful";
                SetResultCode(ErrorCode.Success, methodName);
            }
            else
            {
                HealthText = "External HCheck : Failure";
                throw new PosControlException(methodName + ":Health check failed.",
                            SetResultCode(ErrorCode.NoHardware, methodName));
            }
            return HealthText;
        }

        /***************************************************************
        * 関数名	：DoCheckHealthInteractive
        * 機能名	：装置の健常性をチェックする(Interactive)
        * 入　力　	：
        * 出　力	：HealthText
        * 処理概要　：CashDrawerDev002
        **************************************************************/
        private string DoCheckHealthInteractive()
        {
            // Reports the level as not supported but still records Success.
            var methodName = "CPOSPrinter::DoCheckHealthInteractive";
            LogManager.ENTERIN(methodName);
            var HealthText = "Interactive HCheck: Not Supported";
            SetResultCode(ErrorCode.Success, methodName);
            return HealthText;
        }

        /***************************************************************
        * 関数名	：DoPowerNotify(protpert)
        * 機能名	：デバイスの状態に変化が起きた時にその変化を通知したいか否か( PowerState)
        * 入　力　	：PowerNotification
        * 出　力	：なし（未サポートのため例外）
        * 処理概要　：CashDrawerDev002
        **************************************************************/
        private void DoPowerNotify(PowerNotification value)
        {
            // Always throws Illegal, so PowerNotify cannot be changed.
            var methodName = "CPOSPrinter::DoPowerNotify";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   PowerNotification is {0}", value));
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] ResetStatistic */
        public override void ResetStatistic(string statistic)
        {
            // This and each statistics method below check claim and enable, then throw Illegal, so
            // the statistics functions are not available.
            var methodName = "CPOSPrinter::ResetStatistics";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   Statistic is {0}", statistic));
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] ResetStatistics */
        public override void ResetStatistics()
        {
            var methodName = "CPOSPrinter::ResetStatistics";
            LogManager.ENTERIN(methodName);
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] ResetStatistics */
        public override void ResetStatistics(StatisticCategories statistics)
        {
            var methodName = "CPOSPrinter::ResetStatistics";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   Statistic is {0}", statistics));
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
               this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] ResetStatistics */
        public override void ResetStatistics(string[] statistics)
        {
            var methodName = "CPOSPrinter::ResetStatistics";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   Statistic is {0}", statistics));
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] RetrieveStatistic */
        public override string RetrieveStatistic(string statistic)
        {
            var methodName = "CPOSPrinter::RetrieveStatistic";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   Statistic is {0}", statistic));
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] RetrieveStatistics */
        public override string RetrieveStatistics()
        {
            var methodName = "CPOSPrinter::RetrieveStatistics";
            LogManager.ENTERIN(methodName);
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] RetrieveStatistics */
        public override string RetrieveStatistics(StatisticCategories statistics)
        {
            var methodName = "CPOSPrinter::UpdateFirmware";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   RetrieveStatistics is {0}", statistics));
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] RetrieveStatistics */
        public override string RetrieveStatistics(string[] statistics)
        {
            var methodName = "CPOSPrinter::RetrieveStatistics";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   Statistics is {0}", statistics));
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] UpdateStatistic */
        public override void UpdateStatistic(string name, object value)
        {
            var methodName = "CPOSPrinter::UpdateStatistic";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   Name is {0}, Value is {1}", name, value));
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] UpdateStatistics */
        public override void UpdateStatistics(Statistic[] statistics)
        {
            var methodName = "CPOSPrinter::UpdateStatistics";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   Statistics is {0}", statistics));
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] UpdateStatistics */
        public override void UpdateStatistics(StatisticCategories statistics, object value)
        {
            var methodName = "CPOSPrinter::UpdateStatistics";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   Statistics is {0}, object is {1}", statistics, value));
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] WaitForDrawerClose */
        public override void WaitForDrawerClose(int beepTimeout, int beepFrequency, int beepDuration, int beepDelay)
        {
            var methodName = "CPOSPrinter::WaitForDrawerClose";
            LogManager.ENTERIN(methodName);
            // The beep arguments are only logged; after the claim and enable checks this method
            // always throws Illegal.
            LogManager.ENTERIN(string.Format("  Param:   Time is {0}, Frequency is {1}, Duration is {2}, Delay is {3}", beepTimeout, beepFrequency, beepDuration, beepDelay));
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }

        /* [Method] UpdateFirmware */
        public override void UpdateFirmware(string FirmWareFileName)
        {
            var methodName = "CPOSPrinter::UpdateFirmware";
            LogManager.ENTERIN(methodName);
            // The file name is only logged; after the claim and enable checks this method always
            // throws Illegal.
            LogManager.ENTERIN(string.Format("  Param:   File name is {0}", FirmWareFileName));
            if (Claimed == false)
            {
                throw new PosControlException(methodName + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (this.DeviceEnabled == false)
            {
                throw new PosControlException(methodName + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }
            throw new PosControlException(methodName + ":Unsupported method",
                this.SetResultCode(ErrorCode.Illegal, methodName));
        }


        /* **********
         * 機能概要	：デバイスの有効／無効を切り替える
         * 			:Close状態でデバイスEnableを変更しようとした場合は例外
         * 			:(Enable-True -> TRUE)ならば何もしない。
         * 			:Busy状態で変更しようとした場合は例外
         *********** */
        private void DoDeviceEnabled(bool fVal)
        {
            // Core of both directions of DeviceEnabled. Enabling refreshes the settings, resets
            // status and probes the line signal. When no printer service object is connected on
            // this path, enabling also finds the printer, connects, resets it with up to four
            // attempts and waits for a status reply. It then starts the event and power-check
            // threads. Disabling disconnects, clears the queued events and tells both threads to
            // stop.
            var methodName = "CCashDrawer::DoDeviceEnabled";
            LogManager.ENTERIN(methodName);
            LogManager.ENTERIN(string.Format("  Param:   Number is {0}", fVal));
            if (this.State == ControlState.Closed)
            {
                throw new PosControlException(methodName + ":Close Check",
                    this.SetResultCode(ErrorCode.Closed, methodName));
            }
            // Requesting the current value records Success and returns, even when the state is
            // Busy.
            if (m_DeviceEnabled == fVal)
            {
                SetResultCode(ErrorCode.Success, methodName);
                return;
            }
            if (State == ControlState.Busy)
            {
                throw new PosControlException(methodName + ":Busy Check",
                    this.SetResultCode(ErrorCode.Busy, methodName));
            }
            if (fVal == true)
            {
                // The settings are reloaded here, so a Port written to the holder further down
                // reaches inf.Port only on the next enable.
                GetXmlData(ref inf);
                this.m_rjCol.StatusInitialize();
                this.m_rjCol.m_PowerState = PowerState.Online;
                this.m_PowerState = PowerState.Unknown;
                this.m_comm.StatusInitialize();

                // USB and LAN probe CTS and serial probes DSR, matching the signal that
                // DoPowerCheck watches. The wait is 1000 ms for USB and 100 ms otherwise, and the
                // code continues whether or not the wait was signalled.
                if (inf.fLAN == true || inf.fUSB == true)
                                {
                                    AsyncOutputMonitor.Instance(DevicePath).MakeCTSCheckRequest(DevicePath);
                                    if (inf.fUSB == true)
                                    {
                                        ResponseServer.Instance(DevicePath).WaitOne(1000);  // 1秒待機
                                    }
                                    else
                                    {
                                        ResponseServer.Instance(DevicePath).WaitOne(100);  // 0.1秒待機
                                    }
                                }
                                else
                                {
                                    AsyncOutputMonitor.Instance(DevicePath).MakeDSRCheckRequest(DevicePath);
                                    ResponseServer.Instance(DevicePath).WaitOne(100);  // 0.1秒待機
                                }
                // All of the printer setup below is skipped when the monitor already reports a
                // printer service object connected on this path.
                if (AsyncOutputMonitor.Instance(DevicePath).IsConnectPrinterSO(DevicePath) == false)
                {
                    var prnExch = new PrnExch(inf, m_comm, this, LogManager);
                    // When ExchPrnCheck returns 0 with a non-empty port, the serial number, and
                    // for USB the port, go into the holder and are written back to the
                    // configuration. Write failures are ignored, and this SO is registered again.
                    if (prnExch.ExchPrnCheck(m_rjCol.m_DeviceName, DevicePath) == 0 && prnExch.Port != null && prnExch.Port != "")
                    {
                        if (inf.fUSB == true)
                        {
                            ConfigHolder.Instance(DevicePath).Port = prnExch.Port;
                        }
                        ConfigHolder.Instance(DevicePath).PrinterSerialNo = prnExch.PrinterSerialNo;
                        // XMLコンフィグへ書き込み
                        try
                        {
                            if (inf.fUSB == true)
                            {
                                SetConfigurationProperty("Port", prnExch.Port);
                            }
                        }
                        catch
                        {
                            ;// No Operation
                        }
                        try
                        {
                            SetConfigurationProperty("PrinterSerialNo", prnExch.PrinterSerialNo);
                        }
                        catch
                        {
                            ;// No Operation
                        }
                        AsyncOutputMonitor.Instance(DevicePath).RegisterSO(DevicePath);
                    }
                    // Example: three failed resets followed by a fourth failure disconnect and
                    // throw Failure, with 10 ms pauses in between. USB also calls
                    // RestorePrinter(false) after each failure, and error recovery mode leaves
                    // right after Connect without a reset.
                    int retryCount = 0;
                    while (true)
                    {
                        m_comm.Connect(inf.Port, inf.Protocol, inf.fParallel, inf.fSerial, inf.fUSB, inf.ID, inf.ResetTimeout);
                        if (inf.fErrorRecoveryMode == true) break;

                        if (inf.fParallel == true || inf.fUSB == true)
                        {
                            m_comm.RecvDataInisitlaize();
                        }
                        var iWork = this.m_pRj.RestorePrinter(true);    // 2013.1.21 error Version 1.0.5.2 //2012.12.07
                        if (iWork == 0)
                        {
                            break;
                        }
                        else
                        {
                            if (inf.fUSB == true)
                            {
                                this.m_pRj.RestorePrinter(false);    // 2013.3.27  Version 1.0.5.4 //2012.12.07
                            }
                            if (retryCount >= 3)
                            {
                                m_comm.Disconnect(false);
                                throw new PosControlException(methodName + "Send Reset Command Failed",
                                this.SetResultCode(ErrorCode.Failure, methodName));
                            }
                            retryCount++;
                            Thread.Sleep(10);   // 2017.12.8
                        }
                    }

                    // Collects status telegrams until more than six bytes have arrived or
                    // ResetTimeout milliseconds have passed. Example: telegrams of 4 and 3 bytes
                    // give 7 bytes and end the wait, while 4 and 2 bytes keep it waiting.
                    if (inf.fErrorRecoveryMode == false)
                    {
                        var resetTimeout = int.Parse(inf.ResetTimeout);
                        var starttime = Environment.TickCount;
                        var recvData = new byte[] { };
                        while (true)
                        {
                            // The TickCount difference is computed in int arithmetic, so it stays
                            // correct when the counter wraps.
                            if ((Environment.TickCount - starttime) > resetTimeout)
                            {
                                m_comm.Disconnect(false);
                                throw new PosControlException(methodName + "Power ON notification and status response could not be received after reset.",
                                this.SetResultCode(ErrorCode.Failure, methodName));
                            }
                            // Polls with no pause between requests until data arrives or the
                            // timeout passes.
                            var res = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.Status);
                            if (res != null)
                            {
                                if (res.Api == ResponseObject.Response.ResponseApi.Status)
                                {
                                    if (res.ApiResponse == true)
                                    {
                                        recvData = recvData.Concat(res.ReceiveTelegram.TelegramArray).ToArray();
                                    }
                                    if (recvData.Length > 6)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // Example: a 7-byte reply that matches this check leaves 4 bytes for the
                        // status parser.
                        if (recvData[0] == 0x3b && recvData[2] == 0)
                        {
                            recvData = recvData.Skip(3).ToArray();
                        }
                        m_rjCol.CheckStatusUpdate(recvData, this, true);
                        // An error status reported after the reset makes the enable fail.
                        if (m_rjCol.QueryErrorStatus() == true)
                        {
                            throw new PosControlException(methodName + "Priter Error",
                            this.SetResultCode(ErrorCode.Failure, methodName));
                        }
                    }
                }

                // The stop flags are cleared before the threads start, so neither thread exits on
                // its first pass.
                this.m_KillEventThread = false;

                try
                {
                    this.m_EventThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.DoEventThread));
                }
                catch (Exception)
                {
                    this.m_KillEventThread = true;
                    m_comm.Disconnect();
                }
                // The event thread starts before the power-check thread. Both are foreground
                // threads, so they keep the process alive until disable stops them.
                this.m_EventThread.Start();

                this.m_KillPowerCheckThread = false;
                try
                {
                    m_PowerCheckThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.DoPowerCheck));
                }
                catch (Exception)
                {
                    this.m_KillPowerCheckThread = true;
                    m_comm.Disconnect();
                }
                m_PowerCheckThread.Start();
                // Returns without setting m_DeviceEnabled; the DeviceEnabled setter records the
                // value.
                return;
            }
            else
            {
                // Disabling is refused in the Busy and Error states; Error is reported with the
                // Failure code.
                if (this.State == ControlState.Busy)
                {
                    throw new PosControlException(methodName + ":Busy Check",
                    this.SetResultCode(ErrorCode.Busy, methodName));
                }
                if (this.State == ControlState.Error)
                {
                    throw new PosControlException(methodName + ":Error Check",
                    this.SetResultCode(ErrorCode.Failure, methodName));
                }
                // The order is disconnect, discard the queued events, then signal both threads.
                // The threads are not joined, so each may finish one more pass after this returns.
                this.m_comm.Disconnect(true);

                FlushOutputErrorEvent();

                lock (m_KillEventThreadCS)
                {
                    m_KillEventThread = true;
                }
                lock (m_KillPowerCheckThreadCS)
                {
                    m_KillPowerCheckThread = true; // 2012.11.22 camp問題修正
                }

                // Only the references are dropped; each thread ends by itself when it next reads
                // its stop flag.
                this.m_EventThread = null;
                this.m_PowerCheckThread = null; // 2012.11.22 camp問題修正
            }
            this.m_DeviceEnabled = fVal;
        }

        /// <summary>
        /// Clears every queued event, of any type, and always returns true.
        /// </summary>
        private bool FlushOutputErrorEvent()
        {
            var methodName = "CCashDrawer::FlushOutputErrorEvent";
            LogManager.ENTERIN(methodName);
            var result = true;

            lock (m_EventQueueCS)
            {
                m_EventQueue.Clear();
            }

            LogManager.RESULT(string.Format("  FlushOutputErrorEvent is {0}", result));
            LogManager.EXIT(methodName);
            return result;
        }

        /// <summary>
        /// Locked wrapper around _PowerState; the PowerState getter, the constructor and
        /// DoDeviceEnabled all go through it.
        /// </summary>
        public PowerState m_PowerState   // 2012.11.22 camp問題修正
        {
            get
            {
                lock (m_PowerStateCS)
                {
                    return _PowerState;
                }
            }
            set
            {
                lock (m_PowerStateCS)
                {
                    _PowerState = value;
                }
            }
        }

        private int PrintHelper_DirectIO(PrinterStation InnerStation, SENDTOKEN pToken, bool fAsync)
        {
            return 0;
        }

        private bool BufferingEntryHelper(PrinterStation station, SENDTOKEN pToken)
        {
            var retFlag = false;
            if (station == PrinterStation.Receipt)
            {
                if (m_pRj.m_fRecTransaction == true)
                {
                    m_pRj.EntryTransaction(station, pToken);
                    retFlag = true;
                }
                else
                {
                    retFlag = false;
                }
            }
            return retFlag;
        }
    }
}
