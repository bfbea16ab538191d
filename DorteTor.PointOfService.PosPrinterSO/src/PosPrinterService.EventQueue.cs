/*
 * Runs the printer service's health check, loads per-device settings into ConfigHolder, and runs
 * the queue that carries DirectIO, Error, OutputComplete and StatusUpdate events to the
 * application. Producers add events with DoQueueEvent under the m_EventQueueCS mutex.
 * DoEventThread loops until m_KillEventThread is set. When no freeze flag is on, it picks the
 * first deliverable event, sets m_SOFreezeEvents and hands the event to DoFireEventToCO, which
 * removes it, releases the mutex and invokes EventCallback. OnEventNotify raises the matching .NET
 * event, records error state, returns the retry decision through pRetry and pNotify, and clears
 * m_SOFreezeEvents so the next event can go. ClearEvent empties the queue after releasing waiters
 * on output errors.
 */
using System;
using System.Collections.Generic;
using Microsoft.PointOfService;
using System.Threading;
using DorteTor;

namespace DorteTor.PointOfService.PosPrinterSO
{
/// <summary>
/// OPOSPOSPrinterの実装クラス。
/// </summary>
    public partial class PosPrinterService : PosPrinter
    {
        #region OPOSPOSPrinter固有メソッド

        /// <summary>
        /// Checks in order that the device is open, claimed, enabled, not busy and not in error,
        /// and throws a PosControlException with the matching code at the first check that fails.
        /// Then it runs the requested level's check. The method returns m_CheckHealthText, not the
        /// boolean from the check. That boolean is acted on only for Internal, where false raises
        /// NoHardware. Any level other than Internal, External or Interactive raises Illegal.
        /// </summary>
        public override string CheckHealth(HealthCheckLevel level)
        {
            string MethodName = "CPOSPrinter::CheckHealth";
            LogManager.ENTERIN(MethodName);
            LogManager.ENTERIN(string.Format("  Param:   Level is {0}",level));

            bool ret = false;

            // Check closed
            if (State == ControlState.Closed)
            {                                      
                // Only the Closed, NoHardware and Illegal paths go through SetResultCode. The
                // claim, enable, busy and error checks pass the ErrorCode straight to the
                // exception.
                throw new PosControlException(MethodName + ":Close Check", SetResultCode(ErrorCode.Closed, MethodName));
            }

            // Check claimed
            if (Claimed == false)
            {
                throw new PosControlException(MethodName + ":Claim Check Error", ErrorCode.NotClaimed);
            }

            // Check enabled
            if (((PosCommon)this).DeviceEnabled == false)
            {
                throw new PosControlException(MethodName + ":DeviceEnabled Check Error", ErrorCode.Disabled);
            }

            // Check busy
            if (State == ControlState.Busy)
            {
                throw new PosControlException(MethodName + ":Busy Check", ErrorCode.Busy);
            }

            // Check error
            if (State == ControlState.Error)
            {
                throw new PosControlException(MethodName + ":Error Check", ErrorCode.Failure);
            }

            // The level is compared as an int, so an undefined value cast to HealthCheckLevel
            // reaches the default branch and raises Illegal there.
            switch ((int)level)
            {

                // PH_INTERNAL
                case (int)HealthCheckLevel.Internal:
                    ret = DoCheckHealthInternal();
                    if (ret == false)
                        throw new PosControlException(MethodName + "Detect Device Offline", SetResultCode(ErrorCode.NoHardware, MethodName));
                    break;

                // PH_EXTERNAL
                case (int)HealthCheckLevel.External:
                    ret = DoCheckHealthExternal();
                    break;

                // PH_INTERACTIVE
                case (int)HealthCheckLevel.Interactive:

                    ret = DoCheckHealthInteractive();

                    break;

                default:
                    throw new PosControlException(MethodName + "Unsupported parameter detected.", SetResultCode(ErrorCode.Illegal, MethodName));
            }

            return this.m_CheckHealthText;

        }

        #endregion

        #region 内部実装関数

        // Initialize service object
        private void InitializeConfigHolder()
        {
            // DevicePath is copied unconditionally. Every later line follows one rule: when the
            // configuration property is null, the value already held in ConfigHolder for this
            // DevicePath is kept; otherwise the property string replaces it. Each property is read
            // twice, once for the test and once for the value.
            ConfigHolder.Instance(DevicePath).DevicePath = DevicePath;
            // With no LogFileName in the configuration, the holder's current LogFileName is
            // assigned back to itself. With LogFileName set to any string, including an empty one,
            // that string is stored.
            ConfigHolder.Instance(DevicePath).LogFileName = GetConfigurationProperty("LogFileName") == null ? ConfigHolder.Instance(DevicePath).LogFileName : GetConfigurationProperty("LogFileName");    
            ConfigHolder.Instance(DevicePath).LogFolder = GetConfigurationProperty("LogFolder") == null ? ConfigHolder.Instance(DevicePath).LogFolder : GetConfigurationProperty("LogFolder");
            ConfigHolder.Instance(DevicePath).LogLevel = GetConfigurationProperty("LogLevel") == null ? ConfigHolder.Instance(DevicePath).LogLevel : GetConfigurationProperty("LogLevel");
            ConfigHolder.Instance(DevicePath).Port = GetConfigurationProperty("Port") == null ? ConfigHolder.Instance(DevicePath).Port : GetConfigurationProperty("Port");
            ConfigHolder.Instance(DevicePath).PrinterName = GetConfigurationProperty("PrinterName") == null ? ConfigHolder.Instance(DevicePath).PrinterName : GetConfigurationProperty("PrinterName");
            ConfigHolder.Instance(DevicePath).PrinterIF = GetConfigurationProperty("PrinterIF") == null ? ConfigHolder.Instance(DevicePath).PrinterIF : GetConfigurationProperty("PrinterIF");
            ConfigHolder.Instance(DevicePath).IpAddress = GetConfigurationProperty("IPAddress") == null ? ConfigHolder.Instance(DevicePath).IpAddress : GetConfigurationProperty("IPAddress");
            ConfigHolder.Instance(DevicePath).Protocol = GetConfigurationProperty("Protocol") == null ? ConfigHolder.Instance(DevicePath).Protocol : GetConfigurationProperty("Protocol");
            ConfigHolder.Instance(DevicePath).LogFile = GetConfigurationProperty("LogFile") == null ? ConfigHolder.Instance(DevicePath).LogFile : GetConfigurationProperty("LogFile");
            ConfigHolder.Instance(DevicePath).VID = GetConfigurationProperty("VID") == null ? ConfigHolder.Instance(DevicePath).VID : GetConfigurationProperty("VID");
            ConfigHolder.Instance(DevicePath).PID = GetConfigurationProperty("PID") == null ? ConfigHolder.Instance(DevicePath).PID : GetConfigurationProperty("PID");
            ConfigHolder.Instance(DevicePath).Service = GetConfigurationProperty("Service") == null ? ConfigHolder.Instance(DevicePath).Service : GetConfigurationProperty("Service");
            ConfigHolder.Instance(DevicePath).Version = GetConfigurationProperty("Version") == null ? ConfigHolder.Instance(DevicePath).Version : GetConfigurationProperty("Version");
            ConfigHolder.Instance(DevicePath).Description = GetConfigurationProperty("Description") == null ? ConfigHolder.Instance(DevicePath).Description : GetConfigurationProperty("Description");
            ConfigHolder.Instance(DevicePath).SendTimeout = GetConfigurationProperty("SendTimeout") == null ? ConfigHolder.Instance(DevicePath).SendTimeout : GetConfigurationProperty("SendTimeout");
            ConfigHolder.Instance(DevicePath).InvertDrawerStatus = GetConfigurationProperty("InvertDrawerStatus") == null ? ConfigHolder.Instance(DevicePath).InvertDrawerStatus : GetConfigurationProperty("InvertDrawerStatus");
            ConfigHolder.Instance(DevicePath).Smoothing = GetConfigurationProperty("Smoothing") == null ? ConfigHolder.Instance(DevicePath).Smoothing : GetConfigurationProperty("Smoothing");
            ConfigHolder.Instance(DevicePath).RecLineChars = GetConfigurationProperty("RecLineChars") == null ? ConfigHolder.Instance(DevicePath).RecLineChars : GetConfigurationProperty("RecLineChars");
            ConfigHolder.Instance(DevicePath).RecLineCharsList = GetConfigurationProperty("RecLineCharsList") == null ? ConfigHolder.Instance(DevicePath).RecLineCharsList : GetConfigurationProperty("RecLineCharsList");
            ConfigHolder.Instance(DevicePath).RecLineHeight = GetConfigurationProperty("RecLineHeight") == null ? ConfigHolder.Instance(DevicePath).RecLineHeight : GetConfigurationProperty("RecLineHeight");
            ConfigHolder.Instance(DevicePath).RecLineSpacing = GetConfigurationProperty("RecLineSpacing") == null ? ConfigHolder.Instance(DevicePath).RecLineSpacing : GetConfigurationProperty("RecLineSpacing");
            ConfigHolder.Instance(DevicePath).RecLineWidth = GetConfigurationProperty("RecLineWidth") == null ? ConfigHolder.Instance(DevicePath).RecLineWidth : GetConfigurationProperty("RecLineWidth");
            ConfigHolder.Instance(DevicePath).CapRec2Color = GetConfigurationProperty("CapRec2Color") == null ? ConfigHolder.Instance(DevicePath).CapRec2Color : GetConfigurationProperty("CapRec2Color");
            ConfigHolder.Instance(DevicePath).BlackMarkEnabled = GetConfigurationProperty("BlackMarkEnabled") == null ? ConfigHolder.Instance(DevicePath).BlackMarkEnabled : GetConfigurationProperty("BlackMarkEnabled");
            ConfigHolder.Instance(DevicePath).CodePage = GetConfigurationProperty("CodePage") == null ? ConfigHolder.Instance(DevicePath).CodePage : GetConfigurationProperty("CodePage");
            ConfigHolder.Instance(DevicePath).DefaultCodePage = GetConfigurationProperty("DefaultCodePage") == null ? ConfigHolder.Instance(DevicePath).DefaultCodePage : GetConfigurationProperty("DefaultCodePage");
            ConfigHolder.Instance(DevicePath).DataCompress = GetConfigurationProperty("DataCompress") == null ? ConfigHolder.Instance(DevicePath).DataCompress : GetConfigurationProperty("DataCompress");
            ConfigHolder.Instance(DevicePath).ComResponse = GetConfigurationProperty("ComResponse") == null ? ConfigHolder.Instance(DevicePath).ComResponse : GetConfigurationProperty("ComResponse");
            ConfigHolder.Instance(DevicePath).ErrorRecoveryMode = GetConfigurationProperty("ErrorRecoveryMode") == null ? ConfigHolder.Instance(DevicePath).ErrorRecoveryMode : GetConfigurationProperty("ErrorRecoveryMode");
            ConfigHolder.Instance(DevicePath).PowerOnNotify = GetConfigurationProperty("PowerOnNotify") == null ? ConfigHolder.Instance(DevicePath).PowerOnNotify : GetConfigurationProperty("PowerOnNotify");
            ConfigHolder.Instance(DevicePath).PrintLevel = GetConfigurationProperty("PrintLevel") == null ? ConfigHolder.Instance(DevicePath).PrintLevel : GetConfigurationProperty("PrintLevel");
            ConfigHolder.Instance(DevicePath).FuncPrintSpeedMAX = GetConfigurationProperty("FuncPrintSpeedMAX") == null ? ConfigHolder.Instance(DevicePath).FuncPrintSpeedMAX : GetConfigurationProperty("FuncPrintSpeedMAX");
            ConfigHolder.Instance(DevicePath).PrintSpeed = GetConfigurationProperty("PrintSpeed") == null ? ConfigHolder.Instance(DevicePath).PrintSpeed : GetConfigurationProperty("PrintSpeed");
            ConfigHolder.Instance(DevicePath).PNESense = GetConfigurationProperty("PNESense") == null ? ConfigHolder.Instance(DevicePath).PNESense : GetConfigurationProperty("PNESense");
            ConfigHolder.Instance(DevicePath).SerialNo = GetConfigurationProperty("SerialNo") == null ? ConfigHolder.Instance(DevicePath).SerialNo : GetConfigurationProperty("SerialNo");
            ConfigHolder.Instance(DevicePath).ID = GetConfigurationProperty("ID") == null ? ConfigHolder.Instance(DevicePath).ID : GetConfigurationProperty("ID");
            ConfigHolder.Instance(DevicePath).BatchPrint = GetConfigurationProperty("BatchPrint") == null ? ConfigHolder.Instance(DevicePath).BatchPrint : GetConfigurationProperty("BatchPrint");
            ConfigHolder.Instance(DevicePath).PrinterSerialNo = GetConfigurationProperty("PrinterSerialNo") == null ? ConfigHolder.Instance(DevicePath).PrinterSerialNo : GetConfigurationProperty("PrinterSerialNo");
            ConfigHolder.Instance(DevicePath).DefaultFont = GetConfigurationProperty("DefaultFont") == null ? ConfigHolder.Instance(DevicePath).DefaultFont : GetConfigurationProperty("DefaultFont");
            ConfigHolder.Instance(DevicePath).FuncExtensionFont = GetConfigurationProperty("FuncExtensionFont") == null ? ConfigHolder.Instance(DevicePath).FuncExtensionFont : GetConfigurationProperty("FuncExtensionFont");
            ConfigHolder.Instance(DevicePath).ExtensionFont = GetConfigurationProperty("ExtensionFont") == null ? ConfigHolder.Instance(DevicePath).ExtensionFont : GetConfigurationProperty("ExtensionFont");
            ConfigHolder.Instance(DevicePath).AnkCharsSpacing = GetConfigurationProperty("AnkCharsSpacing") == null ? ConfigHolder.Instance(DevicePath).AnkCharsSpacing : GetConfigurationProperty("AnkCharsSpacing");
            ConfigHolder.Instance(DevicePath).FuncFontC = GetConfigurationProperty("FuncFontC") == null ? ConfigHolder.Instance(DevicePath).FuncFontC : GetConfigurationProperty("FuncFontC");
            ConfigHolder.Instance(DevicePath).CutAtCoverClose = GetConfigurationProperty("CutAtCoverClose") == null ? ConfigHolder.Instance(DevicePath).CutAtCoverClose : GetConfigurationProperty("CutAtCoverClose");
            ConfigHolder.Instance(DevicePath).ErrorAlert = GetConfigurationProperty("ErrorAlert") == null ? ConfigHolder.Instance(DevicePath).ErrorAlert : GetConfigurationProperty("ErrorAlert");
            ConfigHolder.Instance(DevicePath).BuzzerInterval = GetConfigurationProperty("BuzzerInterval") == null ? ConfigHolder.Instance(DevicePath).BuzzerInterval : GetConfigurationProperty("BuzzerInterval");
            ConfigHolder.Instance(DevicePath).BuzzerRepetition = GetConfigurationProperty("BuzzerRepetition") == null ? ConfigHolder.Instance(DevicePath).BuzzerRepetition : GetConfigurationProperty("BuzzerRepetition");
            ConfigHolder.Instance(DevicePath).FuncExLan = GetConfigurationProperty("FuncExLan") == null ? ConfigHolder.Instance(DevicePath).FuncExLan : GetConfigurationProperty("FuncExLan");
            ConfigHolder.Instance(DevicePath).DefaultBmpFormBitmap = GetConfigurationProperty("DefaultBmpFormBitmap") == null ? ConfigHolder.Instance(DevicePath).DefaultBmpFormBitmap : GetConfigurationProperty("DefaultBmpFormBitmap");
            ConfigHolder.Instance(DevicePath).DefaultBmpFormMultiFont = GetConfigurationProperty("DefaultBmpFormMultiFont") == null ? ConfigHolder.Instance(DevicePath).DefaultBmpFormMultiFont : GetConfigurationProperty("DefaultBmpFormMultiFont");
            ConfigHolder.Instance(DevicePath).RasterMode = GetConfigurationProperty("RasterMode") == null ? ConfigHolder.Instance(DevicePath).RasterMode : GetConfigurationProperty("RasterMode");
            ConfigHolder.Instance(DevicePath).MultiFontEnabled = GetConfigurationProperty("MultiFontEnabled") == null ? ConfigHolder.Instance(DevicePath).MultiFontEnabled : GetConfigurationProperty("MultiFontEnabled");
            ConfigHolder.Instance(DevicePath).FuncMultifont = GetConfigurationProperty("FuncMultifont") == null ? ConfigHolder.Instance(DevicePath).FuncMultifont : GetConfigurationProperty("FuncMultifont");
            ConfigHolder.Instance(DevicePath).FuncGrayScale = GetConfigurationProperty("FuncGrayScale") == null ? ConfigHolder.Instance(DevicePath).FuncGrayScale : GetConfigurationProperty("FuncGrayScale");
            ConfigHolder.Instance(DevicePath).FuncEnFontList = GetConfigurationProperty("FuncEnFontList") == null ? ConfigHolder.Instance(DevicePath).FuncEnFontList : GetConfigurationProperty("FuncEnFontList");
            ConfigHolder.Instance(DevicePath).FuncDPI = GetConfigurationProperty("FuncDPI") == null ? ConfigHolder.Instance(DevicePath).FuncDPI : GetConfigurationProperty("FuncDPI");
            // Func2DBarcode uses a different test: an empty string is treated like a missing
            // property and keeps the existing value. The other keys would store the empty string.
            ConfigHolder.Instance(DevicePath).Func2DBarcode = string.IsNullOrEmpty(GetConfigurationProperty("Func2DBarcode")) ? ConfigHolder.Instance(DevicePath).Func2DBarcode : GetConfigurationProperty("Func2DBarcode");
            ConfigHolder.Instance(DevicePath).ResetTimeout = GetConfigurationProperty("ResetTimeout") == null ? ConfigHolder.Instance(DevicePath).ResetTimeout : GetConfigurationProperty("ResetTimeout");
            ConfigHolder.Instance(DevicePath).FuncLanguageSpec = GetConfigurationProperty("FuncLanguageSpec") == null ? ConfigHolder.Instance(DevicePath).FuncLanguageSpec : GetConfigurationProperty("FuncLanguageSpec");
            ConfigHolder.Instance(DevicePath).LanguageSpec = GetConfigurationProperty("LanguageSpec") == null ? ConfigHolder.Instance(DevicePath).LanguageSpec : GetConfigurationProperty("LanguageSpec");
            ConfigHolder.Instance(DevicePath).DependCutCommand = GetConfigurationProperty("DependCutCommand") == null ? ConfigHolder.Instance(DevicePath).DependCutCommand : GetConfigurationProperty("DependCutCommand");
            ConfigHolder.Instance(DevicePath).CuterMode = GetConfigurationProperty("CuterMode") == null ? ConfigHolder.Instance(DevicePath).CuterMode : GetConfigurationProperty("CuterMode");
            ConfigHolder.Instance(DevicePath).PaperOutSensor = GetConfigurationProperty("PaperOutSensor") == null ? ConfigHolder.Instance(DevicePath).PaperOutSensor : GetConfigurationProperty("PaperOutSensor");
            ConfigHolder.Instance(DevicePath).PaperOutBuzzer = GetConfigurationProperty("PaperOutBuzzer") == null ? ConfigHolder.Instance(DevicePath).PaperOutBuzzer : GetConfigurationProperty("PaperOutBuzzer");
            ConfigHolder.Instance(DevicePath).FontTypeface = GetConfigurationProperty("FontTypeface") == null ? ConfigHolder.Instance(DevicePath).FontTypeface : GetConfigurationProperty("FontTypeface");
            ConfigHolder.Instance(DevicePath).BuzzerAfterCut = GetConfigurationProperty("BuzzerAfterCut") == null ? ConfigHolder.Instance(DevicePath).BuzzerAfterCut : GetConfigurationProperty("BuzzerAfterCut");
            ConfigHolder.Instance(DevicePath).PrinterControllerPath = GetConfigurationProperty("PrinterControllerPath") == null ? ConfigHolder.Instance(DevicePath).PrinterControllerPath : GetConfigurationProperty("PrinterControllerPath");
        }
        #region イベント処理用

        /// <summary>
        /// Appends under the m_EventQueueCS mutex. DoEventThread and ClearEvent hold the same mutex
        /// while they scan or clear the list, so a producer on another thread cannot change the
        /// list during a scan. The event is only queued here, and delivery happens later on the
        /// event thread.
        /// </summary>
        internal void DoQueueEvent(OPOSEvent NewEvent)
        {
            m_EventQueueCS.WaitOne();
            m_EventQueue.Add(NewEvent);
            m_EventQueueCS.ReleaseMutex();
        }

        /// <summary>
        /// Must be called with m_EventQueueCS held. On an empty queue it resets h_Event and returns
        /// false. Otherwise it sets h_Event and returns true, with QueueIndex set to the 1-based
        /// position of the first StatusUpdate, DirectIO, Error or OutputComplete event. For a queue
        /// of [other, Error, DirectIO], QueueIndex becomes 2. If no entry has one of those types,
        /// it returns false with h_Event still set and QueueIndex unchanged.
        /// </summary>
        private bool EventDataPresent(ref int QueueIndex)
        {
            if (m_EventQueue.Count == 0)
            {
                // h_Event tracks whether the queue was non-empty at the last check. Resetting it
                // here makes the event thread's 1 ms wait run its full time while nothing is
                // queued. The Set in the other branch makes that wait return at once.
                h_Event.Reset();
                return false;
            }
            else
            {
                h_Event.Set();
                int count = 0;
                foreach (OPOSEvent ev in m_EventQueue)
                {
                    count++;
                    switch (ev.EventType)
                    {
                        case OPOSEventType.StatusUpdate:
                        case OPOSEventType.DirectIO:
                        case OPOSEventType.Error:
                        case OPOSEventType.OutputComplete:
                            // count is incremented before this test, so the index is 1-based, and
                            // DoFireEventToCO subtracts 1 before reading the list.
                            QueueIndex = count;
                            return true;
                    }
                }
                return false;
            }
        }

        // To Application
        private void DoFireEventToCO(int QueueIndex)
        {
            // The caller must hold m_EventQueueCS, and QueueIndex must come from EventDataPresent
            // during that same hold so the position is still valid. The event is taken out and the
            // mutex released before EventCallback runs, so producers on other threads can queue
            // events while the callback executes. This release pairs with the WaitOne that
            // DoEventThread does on its firing path.
            string MethodName = "CPOSPrinter::DoFireEventToCO";
            LogManager.ENTERIN(MethodName);

            OPOSEvent ev;
            // For QueueIndex 2 this reads element 1, the second entry in the list.
            ev = (OPOSEvent)m_EventQueue[QueueIndex - 1];
            m_EventQueue.Remove(ev);
            m_EventQueueCS.ReleaseMutex();

            EventCallback.Invoke(ev.EventType, ev);
            LogManager.EXIT(MethodName);
        }

        /// <summary>
        /// Builds DirectIOEventArgs from the event's number, data and string and calls the
        /// DirectIOEvent handlers on the calling thread. It does not use the SynchronizingObject
        /// path that OnEventNotify uses.
        /// </summary>
        private void DoFireDirectIOEventToCO(OPOSEvent ev)
        {
            Microsoft.PointOfService.DirectIOEventArgs args = new DirectIOEventArgs(((DirectIOEvent)ev).EventNumber, ((DirectIOEvent)ev).Data, ((DirectIOEvent)ev).String);
            this.DirectIOEvent(this, args);
        }

        /// <summary>
        /// Raises the .NET event that matches ev's type. For each type, a null handler is logged
        /// and skipped. Otherwise the handler is called directly when SynchronizingObject is null,
        /// or through SynchronizingObject.Invoke, which runs it on that object's thread and returns
        /// after it finishes. After the switch, including for a type not listed, m_SOFreezeEvents
        /// is cleared. DoEventThread set that flag before firing, and it keeps the thread from
        /// picking the next event.
        /// </summary>
        private void OnEventNotify(OPOSEvent ev)
        {
            string MethodName;
            switch (ev.EventType)
            {
                // =====================================
                // DirectIOイベントコールバック
                case OPOSEventType.DirectIO:
                    MethodName = "CPOSPrinter::DoFireDirectIOEventToCO";
                    LogManager.ENTERIN(MethodName);
                    LogManager.logger.Info(string.Format("  EventNumber = {0}",((DirectIOEvent)ev).EventNumber));
                    LogManager.logger.Info(string.Format("  Data = {0}", ((DirectIOEvent)ev).Data));
                    LogManager.logger.Info(string.Format("  String = {0}", ((DirectIOEvent)ev).String));
                    if (DirectIOEvent == null)
                    {
                        LogManager.logger.Info("EventHandlerが未登録のためDirectIOEventを通知しません。");
                    }
                    else
                    {
                        Microsoft.PointOfService.DirectIOEventArgs args = new DirectIOEventArgs(((DirectIOEvent)ev).EventNumber, ((DirectIOEvent)ev).Data, ((DirectIOEvent)ev).String);
                        if (SynchronizingObject == null)
                        {
                            this.DirectIOEvent(this, args);
                        }
                        else
                        {
                            SynchronizingObject.Invoke(DirectIOEvent, new object[] { this, args });
                        }
                        LogManager.EXIT(MethodName);
                    }
                    break;
                // エラーイベントコールバック
                case OPOSEventType.Error:
                    MethodName = "CPOSPrinter::DoFireErrorEventToCO";
                    LogManager.ENTERIN(MethodName);
                    // The state becomes Error, and the error's station, string and level are
                    // copied to this object and to m_rjCol before any handler runs. A handler that
                    // reads those values during the event therefore sees this error.
                    m_State = ControlState.Error;
                    m_ErrorStation = ((ErrorEvent)ev).ErrorStation;
                    m_ErrorString = ((ErrorEvent)ev).strErrorString;
                    m_ErrorLevel = (PrinterErrorLevel)m_rjCol.GetErrorLevel();
                    m_rjCol.m_ErrorStation = (int)((ErrorEvent)ev).ErrorStation;
                    m_rjCol.m_ErrorString = ((ErrorEvent)ev).strErrorString;
                    m_rjCol.m_ErrorLevel = m_rjCol.GetErrorLevel();
                    Microsoft.PointOfService.DeviceErrorEventArgs err = new DeviceErrorEventArgs(((ErrorEvent)ev).ResultCode, ((ErrorEvent)ev).ResultCodeExtended, ((ErrorEvent)ev).ErrorLocus, ((ErrorEvent)ev).ErrorResponse);
                    // With no ErrorEvent handler, the error is only logged and the state goes back
                    // to Busy. The retry code is set to 2, the same code a Clear response
                    // produces, so the waiter on pNotify proceeds as if the application had
                    // cleared the error.
                    if (ErrorEvent == null)
                    {
                        LogManager.logger.Error(string.Format("  ErrorCode          = {0}",err.ErrorCode));
                        LogManager.logger.Error(string.Format("  ErrorCodeExtended  = {0}", err.ErrorCodeExtended));
                        LogManager.logger.Error(string.Format("  ErrorLocus         = {0}", err.ErrorLocus));
                        LogManager.logger.Error(string.Format("  ErrorResponse      = {0}", err.ErrorResponse));
                        LogManager.logger.Info("EventHandlerが未登録のためErrorEventを通知しません。");
                        m_State = ControlState.Busy;
                        lock (((ErrorEvent)ev).pRetryCS)
                        {
                            ((ErrorEvent)ev).pRetry = 2;
                            ((ErrorEvent)ev).pNotify.Set();
                        }
                    }
                    else
                    {
                        if (SynchronizingObject == null)
                        {
                            this.ErrorEvent(this, err);
                        }
                        else
                        {
                            SynchronizingObject.Invoke(ErrorEvent, new object[] { this, err });
                        }
                        // The args are read after the handler returns because the application can
                        // change ErrorResponse on the args object. The final values are copied
                        // back to ev so the code holding that event sees the response that was
                        // chosen.
                        LogManager.logger.Error(string.Format("  ErrorCode          = {0}", err.ErrorCode));
                        LogManager.logger.Error(string.Format("  ErrorCodeExtended  = {0}", err.ErrorCodeExtended));
                        LogManager.logger.Error(string.Format("  ErrorLocus         = {0}", err.ErrorLocus));
                        LogManager.logger.Error(string.Format("  ErrorResponse      = {0}", err.ErrorResponse));
                        ((ErrorEvent)ev).ResultCode = err.ErrorCode;
                        ((ErrorEvent)ev).ResultCodeExtended = err.ErrorCodeExtended;
                        ((ErrorEvent)ev).ErrorLocus = err.ErrorLocus;
                        ((ErrorEvent)ev).ErrorResponse = err.ErrorResponse;
                        // Clear maps to retry code 2 and leaves the state at Error. Any other
                        // response maps to code 1 and sets the state back to Busy. In both cases
                        // the code is written inside pRetryCS and pNotify is set in the same hold.
                        if (err.ErrorResponse == ErrorResponse.Clear)
                        {
                            lock (((ErrorEvent)ev).pRetryCS)
                            {
                                ((ErrorEvent)ev).pRetry = 2;
                                ((ErrorEvent)ev).pNotify.Set();
                            }
                        }
                        else
                        {
                            lock (((ErrorEvent)ev).pRetryCS)
                            {
                                ((ErrorEvent)ev).pRetry = 1;
                                ((ErrorEvent)ev).pNotify.Set();
                            }
                            m_State = ControlState.Busy;
                        }
                        LogManager.EXIT(MethodName);
                    }
                    break;

                // 出力終了イベントコールバック
                case OPOSEventType.OutputComplete:
                    MethodName = "CPOSPrinter::DoFireOutputCompleteEventToCO";
                    LogManager.ENTERIN(MethodName);
                    LogManager.logger.Info(string.Format("  OutputID = {0}", ((OutputCompleteEvent)ev).OutputID));
                    // Only OutputID is carried. When no handler is registered, the completion is
                    // logged and dropped.
                    if (OutputCompleteEvent == null)
                    {
                        LogManager.logger.Info("EventHandlerが未登録のためOutputCompleteEventを通知しません。");
                    }
                    else
                    {
                        Microsoft.PointOfService.OutputCompleteEventArgs args = new OutputCompleteEventArgs(((OutputCompleteEvent)ev).OutputID);
                        if (SynchronizingObject == null)
                        {
                            OutputCompleteEvent(this, args);
                        }
                        else
                        {
                            SynchronizingObject.Invoke(OutputCompleteEvent, new object[] { this, args });
                        }
                        LogManager.EXIT(MethodName);
                    }
                    break;

                // ステータス変化イベントコールバック
                case OPOSEventType.StatusUpdate:
                    MethodName = "CPOSPrinter::DoFireStatusUpdateEventToCO";
                    LogManager.ENTERIN(MethodName);
                    LogManager.logger.Info(string.Format("  Data = {0}", ((StatusUpdateEvent)ev).Data));
                    // When no handler is registered, the status value is logged above and not
                    // delivered anywhere else.
                    if (StatusUpdateEvent == null)
                    {
                        LogManager.logger.Info("EventHandlerが未登録のためStatusUpdateEventを通知しません。");
                    }
                    else
                    {
                        Microsoft.PointOfService.StatusUpdateEventArgs args = new StatusUpdateEventArgs(((StatusUpdateEvent)ev).Data);
                        if (SynchronizingObject == null)
                        {
                            StatusUpdateEvent(this, args);
                        }
                        else
                        {
                            SynchronizingObject.Invoke(StatusUpdateEvent, new object[] { this, args });
                        }
                        LogManager.EXIT(MethodName);
                    }
                    break;
            }
            // The flag is cleared under m_SOFreezeEventsCS, the lock DoEventThread holds while it
            // tests and sets the flag, so the event thread sees the change on its next pass.
            lock (m_SOFreezeEventsCS)
            {
                m_SOFreezeEvents = false;
            }
        }

        // リトライ通知
        internal void OnQueryRetry(OPOSEvent ev)
        {
            // Only re-queues ev. EventDataPresent picks it up later only if its type is one of the
            // four it looks for.
            DoQueueEvent(ev);
        }

        // Dequeue Event
        private void DoDequeueEvent()
        {
            // Only writes entry and exit log lines; the queue is not touched.
            string MethodName = "CPOSPrinter::DoDequeueEvent";
            LogManager.ENTERIN(MethodName);
            LogManager.EXIT(MethodName);
        }

        /// <summary>
        /// Runs until m_KillEventThread is true. m_KillEventThreadCS is held only while that flag
        /// is tested. It is entered before each check, released at the top of the body and
        /// re-entered at the end of each pass, so other code holding that lock never waits through
        /// a pass or an event delivery. lockTaken tracks ownership, so the finally releases the
        /// lock only when an exception leaves the loop while it is held.
        /// </summary>
        private void DoEventThread()
        {
            string MethodName = "CPOSPrinter::DoEventThread";
            LogManager.ENTERIN(MethodName);
            object x = m_KillEventThreadCS;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(x, ref lockTaken);
                while (!m_KillEventThread)
                {
                    if (lockTaken)
                        Monitor.Exit(x);
                    int QueueIndex = 0;
                    bool fire = false;
                    // In this loop the locks are taken in the order m_FreezeEventsCS,
                    // m_COFreezeEventsCS, m_SOFreezeEventsCS, then the m_EventQueueCS mutex. Code
                    // elsewhere that takes any of these together must keep the same order, or it
                    // can deadlock with this thread.
                    lock (m_FreezeEventsCS)
                    {
                        lock (m_COFreezeEventsCS)
                        {
                            lock (m_SOFreezeEventsCS)
                            {
                                // The mutex leaves this block in one of two ways. It is released
                                // right away when nothing is delivered. Otherwise it stays held
                                // and passes to DoFireEventToCO, which releases it after removing
                                // the event.
                                m_EventQueueCS.WaitOne();
                                // Because of short-circuit evaluation, EventDataPresent runs only
                                // when none of the three freeze flags is set. While events are
                                // frozen, the queue and h_Event are left untouched.
                                if (!m_FreezeEvents && !m_COFreezeEvents && !m_SOFreezeEvents && EventDataPresent(ref QueueIndex))
                                {
                                    // Setting m_SOFreezeEvents blocks further deliveries until
                                    // OnEventNotify clears it, so deliverable events go out one at
                                    // a time in queue order.
                                    m_SOFreezeEvents = true;
                                    fire = true;
                                }
                                else
                                {
                                    m_EventQueueCS.ReleaseMutex();
                                    // This wait happens with the three freeze locks still held. If
                                    // the last EventDataPresent call left h_Event set, the wait
                                    // returns at once. If that call found the queue empty, the
                                    // loop sleeps up to 1 ms before trying again.
                                    h_Event.WaitOne(1);
                                }
                            }
                        }
                        // The event is fired outside m_COFreezeEventsCS, which DoFreezeEvents
                        // takes, so a handler run through SynchronizingObject may set FreezeEvents.
                        if (fire)
                            DoFireEventToCO(QueueIndex);
                        // The kill lock is re-taken before the while condition, so the next read
                        // of m_KillEventThread happens under it.
                        lockTaken = false;
                        Monitor.Enter(x, ref lockTaken);
                    }
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(x);
            }
            // On shutdown, any events still queued are discarded without delivery.
            m_EventQueueCS.WaitOne();
            m_EventQueue.Clear();
            m_EventQueueCS.ReleaseMutex();
            LogManager.EXIT(MethodName);
        }

        /// <summary>
        /// Empties the queue under the mutex. Before that, each queued Error event whose locus is
        /// Output gets retry code 2 and its pNotify set, the same outcome as a Clear response in
        /// OnEventNotify. A waiter on that event is therefore released rather than left waiting for
        /// an event that is removed here. Error events with other loci are dropped without a
        /// signal.
        /// </summary>
        private void ClearEvent()
        {
            m_EventQueueCS.WaitOne();
            List<OPOSEvent> li = m_EventQueue.FindAll(ev => ev.EventType == OPOSEventType.Error);
            // Entries are matched by EventType and then cast to ErrorEvent by the foreach, so
            // every queued Error-typed event is expected to be an ErrorEvent instance.
            foreach (ErrorEvent ev in li)
            {
                if (ev.ErrorLocus == ErrorLocus.Output)
                {
                    lock (ev.pRetryCS)
                    {
                        ev.pRetry = 2;
                        ev.pNotify.Set();
                    }
                }
            }
            m_EventQueue.Clear();
            m_EventQueueCS.ReleaseMutex();
        }

        #endregion
        #endregion
    }
}
