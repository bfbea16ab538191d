/*
 * Sets up the starting state of a POS for .NET PosPrinter service object: many capability and
 * status fields, lock objects, an event queue, and overrides of the output, error, direct-I/O and
 * status events. The constructor reads per-device settings from ConfigHolder, keyed by DevicePath.
 * It builds a logger from those settings, derives a semaphore name from the configured interface,
 * and fills in a capability profile in which only the receipt station is present. It then creates
 * the RJCollection and CommDevice helpers, handing both the same INI_INF, this instance and the
 * logger, and wires an event callback to OnEventNotify. The finalizer detaches the power-mode
 * handler and disposes the claim semaphore held by RJCollection.
 */
using System;
using System.Collections.Generic;
using Microsoft.PointOfService;
using Microsoft.Win32;
using System.Reflection;

using System.Threading;

using Drawing = System.Drawing;
using System.Drawing.Imaging;
using DorteTor.PointOfService.PosPrinterSO;
using System.Resources;

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// This class implements a printer Service Object for the Pelvitia Ixnodex FP POSプリンタ Printer.
    /// </summary>
    [ServiceObject(DeviceType.PosPrinter, "FPPosPrinter", "Pelvitia Ixnodex FP POS Printer Service Object", 1, 14)]
    public partial class PosPrinterService : PosPrinter
    {

        #region 以下基本的にこの部分のコードは変更しない

        #region プロパティ

        #region 重要な定義 

        private AsyncOutputMonitor asyncOutputMonitor;
        private ResourceManager rm;
        private INI_INF inf;
        /// <summary>
        /// Internal, so other classes in this assembly can read and change the receipt device
        /// object directly.
        /// </summary>
        internal RJDevice m_pRj;
        private RJCollection m_rjCol;
        /// <summary>
        /// The communication helper, built in the constructor after m_rjCol because its constructor
        /// takes the collection as an argument.
        /// </summary>
        internal CommDevice m_comm;
        /// <summary>
        /// Lock object for m_fClear, created in the constructor. Code that reads or writes m_fClear
        /// is meant to hold this lock.
        /// </summary>
        internal object m_fClearCS;
        internal bool m_fClear;
        private NLogManager LogManager;
        private PowerReporting m_CapPowerReporting;
        private string m_CheckHealthText;
        internal bool m_DeviceEnabled;
        private long m_OpenResult;
        private long m_OutputID;
        internal PowerNotification m_PowerNotify;
        private PowerState _PowerState;
        private ErrorCode m_ResultCode;
        private long m_ResultCodeExtended;
        private string m_ServiceObjectDescription;
        private string m_DeviceDescription;
        private string m_ServiceObjectVersion;
        private string m_DeviceName;
        private string m_PrinterName;
        private bool m_CapStatisticsReporting;
        private bool m_CapUpdateStatistics;
        private bool m_CapCompareFirmwareVersion;
        private bool m_CapUpdateFirmware;
        private CharacterSetCapability m_CapCharacterSet;
        private bool m_CapConcurrentJrnRec;
        private bool m_CapConcurrentJrnSlp;
        private bool m_CapConcurrentRecSlp;
        private bool m_CapCoverSensor;
        private bool m_CapTransaction;
        private bool m_CapJrnPresent;
        private bool m_CapJrn2Color;
        private bool m_CapJrnBold;
        private bool m_CapJrnDHigh;
        private bool m_CapJrnDWide;
        private bool m_CapJrnDWideDHigh;
        private bool m_CapJrnEmptySensor;
        private bool m_CapJrnItalic;
        private bool m_CapJrnNearEndSensor;
        private bool m_CapJrnUnderline;
        private PrinterCartridgeSensors m_CapJrnCartridgeSensor;
        private PrinterColors m_CapJrnColor;
        private bool m_CapRecPresent;
        private bool m_CapRecBarCode;
        private bool m_CapRecBitmap;
        private bool m_CapRecBold;
        private bool m_CapRecDHigh;
        private bool m_CapRecDWide;
        private bool m_CapRecDWideDHigh;
        private bool m_CapRecEmptySensor;
        private bool m_CapRecItalic;
        private bool m_CapRecLeft90;
        private bool m_CapRecNearEndSensor;
        private bool m_CapRecPaperCut;
        private bool m_CapRecRight90;
        private bool m_CapRecRotate180;
        private bool m_CapRecStamp;
        private bool m_CapRecUnderline;
        private PrinterCartridgeSensors m_CapRecCartridgeSensor;
        private PrinterColors m_CapRecColor;
        private PrinterMarkFeeds m_CapRecMarkFeed;
        private bool m_CapSlpPresent;
        private bool m_CapSlpFullSlip;
        private bool m_CapSlp2Color;
        private bool m_CapSlpBarCode;
        private bool m_CapSlpBitmap;
        private bool m_CapSlpBold;
        private bool m_CapSlpDHigh;
        private bool m_CapSlpDWide;
        private bool m_CapSlpDWideDHigh;
        private bool m_CapSlpEmptySensor;
        private bool m_CapSlpItalic;
        private bool m_CapSlpLeft90;
        private bool m_CapSlpNearEndSensor;
        private bool m_CapSlpRight90;
        private bool m_CapSlpRotate180;
        private bool m_CapSlpUnderline;
        private bool m_CapSlpBothSidesPrint;
        private PrinterCartridgeSensors m_CapSlpCartridgeSensor;
        private PrinterColors m_CapSlpColor;
        private bool m_AsyncMode;
        private PrinterCartridgeNotify m_CartridgeNotify;
        internal bool m_CapRec2Color;
        internal long m_CharacterSet;
        private int[] m_CharacterSetList;
        internal bool m_CoverOpen;
        internal PrinterErrorLevel m_ErrorLevel;
        private PrinterStation m_ErrorStation;
        internal string m_ErrorString;
        private string[] m_FontTypefaceList;
        private bool m_FlagWhenIdle;
        private Rotation m_RotateSpecial;
        private MapMode m_MapMode;
        private int m_JrnLineChars;
        private int[] m_JrnLineCharsList;
        private int m_JrnLineHeight;
        private int m_JrnLineSpacing;
        private int m_JrnLineWidth;
        private bool m_JrnLetterQuality;
        private bool m_JrnEmpty;
        private bool m_JrnNearEnd;
        private PrinterCartridgeStates m_JrnCartridgeState;
        private PrinterColors m_JrnCurrentCartridge;
        private int m_RecLineChars;
        private int[] m_RecLineCharsList;
        private int m_RecLineHeight;
        /// <summary>
        /// The receipt spacing, width, quality and paper-state fields are internal, unlike most of
        /// the station fields, so helper classes in the assembly can update them directly.
        /// </summary>
        internal int m_RecLineSpacing;
        internal int m_RecLineWidth;
        internal bool m_RecLetterQuality;
        internal bool m_RecEmpty;
        internal bool m_RecNearEnd;
        private int m_RecSidewaysMaxLines;
        private int m_RecSidewaysMaxChars;
        private int m_RecLinesToPaperCut;
        private Rotation[] m_RecBarCodeRotationList;
        private PrinterCartridgeStates m_RecCartridgeState;
        private PrinterColors m_RecCurrentCartridge;
        private int m_SlpLineChars;
        private int[] m_SlpLineCharsList;
        private int m_SlpLineHeight;
        private int m_SlpLineSpacing;
        private int m_SlpLineWidth;
        private bool m_SlpLetterQuality;
        private bool m_SlpEmpty;
        private bool m_SlpNearEnd;
        private int m_SlpSidewaysMaxLines;
        private int m_SlpSidewaysMaxChars;
        private int m_SlpMaxLines;
        private int m_SlpLinesNearEndToEnd;
        private Rotation[] m_SlpBarCodeRotationList;
        private PrinterSide m_SlpPrintSide;
        private PrinterCartridgeStates m_SlpCartridgeState;
        private PrinterColors m_SlpCurrentCartridge;
        private bool m_CapMapCharacterSet;
        private Rotation[] m_RecBitmapRotationList;
        private Rotation[] m_SlpBitmapRotationList;
        private bool m_CapConcurrentPageMode;
        private bool m_CapRecPageMode;
        private bool m_CapSlpPageMode;
        private bool m_MapCharacterSet;
        private bool m_CapRecRuledLine;
        private bool m_CapSlpRuledLine;
        internal Drawing.Point m_PageModeArea;
        internal PageModeDescriptors m_PageModeDescriptor;
        internal Drawing.Rectangle m_PageModePrintArea;
        internal PageModePrintDirection m_PageModePrintDirection;
        private PrinterStation m_PageModeStation;
        internal int m_PageModeHorizontalPosition;
        internal int m_PageModeVerticalPosition;
        /// <summary>
        /// Built in the constructor from the configured printer name, interface and DevicePath. It
        /// stays null when the interface value is not recognised.
        /// </summary>
        internal string m_SemaphoreDeviceName;

        /// <summary>
        /// Assigned in the constructor to a lambda that ignores the event type and casts the
        /// payload to OPOSEvent. A payload of any other type would throw InvalidCastException.
        /// </summary>
        private PosPrinterService.PublishEventCallback EventCallback = null;

        private string OtherPrinterSerialNo = "";

        #endregion

        #endregion

        #region メソッド

        #region 重要な定義 (出力関係)

        /// <summary>
        /// Mutex for the event queue. The flag below tracks whether this thread currently holds it,
        /// so it can be released only when it was actually acquired.
        /// </summary>
        private Mutex m_EventQueueCS = new Mutex();
        private bool lockTaken_EventQueueCS = false;
        private bool m_Claimed = false;
        /// <summary>
        /// The three freeze flags start as true here. The constructor first sets them to false and
        /// then back to true, so after construction all three are true.
        /// </summary>
        private bool m_FreezeEvents = true;
        private bool m_COFreezeEvents = true;
        private bool m_SOFreezeEvents = true;
        private object m_PowerStateCS = new object();
        /// <summary>
        /// Public, so code outside the class can read and change the control state; it starts as
        /// Closed.
        /// </summary>
        public ControlState m_State = ControlState.Closed;
        private G_BC m_BinaryConversion = G_BC.NON;
        /// <summary>
        /// Set to 2 here and again in the constructor, so it is 2 after construction.
        /// </summary>
        internal int m_GrayScaleNum = 2;

        // 初期化 
        public PosPrinterService()
        {

            // Runs before every ConfigHolder.Instance(DevicePath) read in this constructor,
            // including the logger settings on the next lines.
            InitializeConfigHolder(); // config初期化

            // LogManager初期化
            LogManager = new NLogManager(ConfigHolder.Instance(DevicePath).LogFileName,
                                 ConfigHolder.Instance(DevicePath).LogFolder,
                                 ConfigHolder.Instance(DevicePath).LogLevel);

            // Looks up string resources under the base name "Strings" in this assembly. A missing
            // resource shows up only when a string is requested, not here.
            rm = new ResourceManager("Strings", Assembly.GetExecutingAssembly());

            m_ServiceObjectVersion = ConfigHolder.Instance(DevicePath).Version;
            m_ServiceObjectDescription = ConfigHolder.Instance(DevicePath).Description;
            m_DeviceDescription = "FP1 Station Thermal POSPrinter(C)2020 Pelvitia Ixnodex Limited.";
            
            m_PrinterName = ConfigHolder.Instance(DevicePath).PrinterName;
            m_DeviceName = "FP 1 Station Thermal POSPrinter";

            // device条件判定
            switch (ConfigHolder.Instance(DevicePath).PrinterIF)
            {
                case "USB":
                    m_SemaphoreDeviceName = ConfigHolder.Instance(DevicePath).PrinterName + ConfigHolder.Instance(DevicePath).DevicePath + "PRT";
                    break;
                case "SERIAL":
                    m_SemaphoreDeviceName = ConfigHolder.Instance(DevicePath).PrinterName + "SER" + ConfigHolder.Instance(DevicePath).DevicePath + "PRT";
                    break;
                case "LAN":
                    m_SemaphoreDeviceName = ConfigHolder.Instance(DevicePath).PrinterName + "LANPRT_" + ConfigHolder.Instance(DevicePath).DevicePath;
                    break;
                // Any other PrinterIF value is only logged. Construction continues with
                // m_SemaphoreDeviceName left null.
                default:
                    LogManager.logger.Error("xmlのPrinterIFが\"USB\",\"SERIAL\",\"LAN\"以外です。");
                    break;
            }

            #region POSPrinter初期化処理

            m_CheckHealthText = "";
            m_Claimed = false;
            m_DeviceEnabled = false;
            m_FreezeEvents = false;
            m_OpenResult = 0L;
            // Output IDs start at 1 for the first asynchronous output request.
            m_OutputID = 1L;
            // ResultCode reads Closed until Open changes it.
            m_ResultCode = ErrorCode.Closed;
            m_ResultCodeExtended = 0L;
            m_State = ControlState.Closed;

            #endregion POSPrinter初期化処理

            #region 全ての印字標準モードで共通 

            m_COFreezeEvents = false;
            m_CapStatisticsReporting = false;
            m_CapUpdateStatistics = false;
            m_CapCompareFirmwareVersion = true;
            m_CapUpdateFirmware = true;
            m_CapPowerReporting = PowerReporting.None;
            m_PowerNotify = PowerNotification.Disabled;
            // Assigned through the m_PowerState member rather than the _PowerState field.
            m_PowerState = PowerState.Unknown;
            m_CapConcurrentJrnRec = false;
            m_CapConcurrentJrnSlp = false;
            m_CapConcurrentRecSlp = false;
            m_CapCoverSensor = true;
            // Kanji support goes with the default character set of 932, the Shift_JIS code page,
            // which is also in m_CharacterSetList below.
            m_CapCharacterSet = CharacterSetCapability.Kanji;
            m_CapTransaction = true;

            #endregion 全ての印字標準モードで共通

            #region ジャーナル印字関係の機能特性 

            // The journal station is reported absent, so all of its capability flags are false and
            // its sensors and colors are None.
            m_CapJrnPresent = false;
            m_CapJrn2Color = false;
            m_CapJrnBold = false;
            m_CapJrnDHigh = false;
            m_CapJrnDWide = false;
            m_CapJrnDWideDHigh = false;
            m_CapJrnEmptySensor = false;
            m_CapJrnItalic = false;
            m_CapJrnNearEndSensor = false;
            m_CapJrnUnderline = false;
            m_CapJrnCartridgeSensor = PrinterCartridgeSensors.None;
            m_CapJrnColor = PrinterColors.None;

            #endregion ジャーナル印字関係の機能特性 

            #region 受信印字関係の機能特性 

            // The receipt is the only station reported present. It supports bitmaps, barcodes,
            // rotation, paper cut and two colors, but not italic or stamp.
            m_CapRecPresent = true;
            m_CapRec2Color = true;
            m_CapRecBarCode = true;
            m_CapRecBitmap = true;
            m_CapRecBold = true;
            m_CapRecDHigh = true;
            m_CapRecDWide = true;
            m_CapRecDWideDHigh = true;
            m_CapRecEmptySensor = true;
            m_CapRecItalic = false;
            m_CapRecLeft90 = true;
            m_CapRecNearEndSensor = true;
            m_CapRecPaperCut = true;
            m_CapRecRight90 = true;
            m_CapRecRotate180 = true;
            m_CapRecStamp = false;
            m_CapRecUnderline = true;
            m_CapRecCartridgeSensor = PrinterCartridgeSensors.None;
            m_CapRecColor = PrinterColors.None;
            m_CapRecMarkFeed = PrinterMarkFeeds.None;

            #endregion 受信印字関係の機能特性 

            #region 伝票印字関係の機能特性 

            // The slip station is reported absent, matching the empty slip rotation lists and zero
            // slip metrics set further down.
            m_CapSlpPresent = false;
            m_CapSlpFullSlip = false;
            m_CapSlp2Color = false;
            m_CapSlpBarCode = false;
            m_CapSlpBitmap = false;
            m_CapSlpBold = false;
            m_CapSlpDHigh = false;
            m_CapSlpDWide = false;
            m_CapSlpDWideDHigh = false;
            m_CapSlpEmptySensor = false;
            m_CapSlpItalic = false;
            m_CapSlpLeft90 = false;
            m_CapSlpNearEndSensor = false;
            m_CapSlpRight90 = false;
            m_CapSlpRotate180 = false;
            m_CapSlpUnderline = false;
            m_CapSlpBothSidesPrint = false;
            m_CapSlpCartridgeSensor = PrinterCartridgeSensors.None;
            m_CapSlpColor = PrinterColors.None;
            m_AsyncMode = false;
            m_CartridgeNotify = PrinterCartridgeNotify.Disabled;

            #endregion 伝票印字関係の機能特性 

            #region 本体プロパティの初期化 

            // Default code page 932. It must stay a member of m_CharacterSetList so the reported
            // list and the current value agree.
            m_CharacterSet = 932L;

            m_CharacterSetList = new int[] {
                        437, 850, 852, 857, 858, 860, 863, 864,
                        865, 866, 869, 932, 998, 1252, 28592, 28597
            };
            m_FontTypefaceList = new string[] { "" };
            m_CoverOpen = false;
            m_FlagWhenIdle = false;
            m_MapMode = MapMode.Dots;

            //FixPositionMode
            m_RotateSpecial = Rotation.Normal;
            // The fixed-position rotation and the rotation used for rotate printing both start at
            // Normal.
            m_RotateSpecialforRotate = Rotation.Normal;

            #region 出力関係の状態プロパティー置き場

            m_ErrorLevel = PrinterErrorLevel.None;
            m_ErrorStation = PrinterStation.None;
            m_ErrorString = "";
            m_JrnLineChars = 0;
            // A one-element array, so the journal list holds a single 0, consistent with the
            // absent journal.
            m_JrnLineCharsList = new int[1];
            m_JrnLineHeight = 0;
            m_JrnLineSpacing = 0;
            m_JrnLineWidth = 0;
            m_JrnLetterQuality = false;
            m_JrnEmpty = false;
            m_JrnNearEnd = false;
            m_JrnCartridgeState = PrinterCartridgeStates.Ok;
            m_JrnCurrentCartridge = PrinterColors.None;
            // The default of 48 characters per line is the first entry of the list below. With the
            // 576-dot line width, that gives 576 / 48 = 12 dots per character, and 72 characters
            // gives 8 dots.
            m_RecLineChars = 48;
            m_RecLineCharsList = new int[] {
                        48,
                        57,
                        72
             };
            m_RecLineHeight = 24;
            m_RecLineSpacing = 0;
            m_RecLineWidth = 576;
            m_RecLetterQuality = true;
            m_RecEmpty = false;
            m_RecNearEnd = false;
            m_RecSidewaysMaxLines = 0;
            m_RecSidewaysMaxChars = 0;
            m_RecBarCodeRotationList = new Rotation[] {
                        Rotation.Normal,
                        Rotation.Right90,
                        Rotation.Left90,
                        Rotation.Rotate180
            };
            // The receipt cartridge state starts as Unknown, while the journal and slip cartridge
            // states start as Ok.
            m_RecCartridgeState = PrinterCartridgeStates.Unknown;
            m_RecCurrentCartridge = PrinterColors.None;
            m_SlpLineChars = 0;
            m_SlpLineCharsList = new int[1];
            m_SlpLineHeight = 0;
            m_SlpLineSpacing = 0;
            m_SlpLineWidth = 0;
            m_SlpLetterQuality = false;
            m_SlpEmpty = false;
            m_SlpNearEnd = false;
            m_SlpSidewaysMaxLines = 0;
            m_SlpSidewaysMaxChars = 0;
            // An empty array rather than null, so callers can enumerate slip rotations safely and
            // get no entries.
            m_SlpBarCodeRotationList = new Rotation[0];
            m_SlpMaxLines = 0;
            m_SlpLinesNearEndToEnd = 0;
            m_SlpPrintSide = PrinterSide.Unknown;
            m_SlpCartridgeState = PrinterCartridgeStates.Ok;
            m_SlpCurrentCartridge = PrinterColors.None;

            #endregion 出力関係の状態プロパティー置き場

            m_CapMapCharacterSet = true;
            m_RecBitmapRotationList = new Rotation[] {
                        Rotation.Normal,
                        Rotation.Right90,
                        Rotation.Left90,
                        Rotation.Rotate180
            };
            m_SlpBitmapRotationList = new Rotation[0];
            #endregion 本体プロパティの初期化

            #region PageMode関係

            // 新規に設定するパラメータを追加
            m_CapConcurrentPageMode = false;
            // The page-mode station is set to Receipt here and again a few lines below, so the
            // value is Receipt either way.
            m_PageModeStation = PrinterStation.Receipt;
            m_CapRecPageMode = true;
            m_PageModeArea.X = 2000;
            m_PageModeArea.Y = 1662;
            m_PageModePrintArea.X = 0;
            m_PageModePrintArea.Y = 0;
            m_PageModePrintArea.Width = 500;
            m_PageModePrintArea.Height = 500;
            // The flags are combined with bitwise OR, so the descriptor reports bitmap, barcode,
            // barcode rotation and opaque support together.
            m_PageModeDescriptor = PageModeDescriptors.Bitmap
                   | PageModeDescriptors.Barcode
                   | PageModeDescriptors.BarcodeRotate
                   | PageModeDescriptors.Opaque;
            m_PageModePrintDirection = PageModePrintDirection.LeftToRight;
            // ローカルセットパラメータ(FPでは使用していないプロパティ)
            m_PageModeStation = PrinterStation.Receipt;
            m_PageModeHorizontalPosition = 0;
            m_PageModeVerticalPosition = 0;
            //事前設定
            m_CapSlpPageMode = false;
            m_MapCharacterSet = true;
            m_CapRecRuledLine = false;
            m_CapSlpRuledLine = false;

            #endregion

            // A single INI_INF object is created and passed to both RJCollection and CommDevice
            // below.
            inf = new INI_INF();
            inf.Port = "";
            inf.lApartment = -1L;
            // Both the per-device output monitor and the shared controller registry receive this
            // instance's logger before the helpers that may log are created.
            AsyncOutputMonitor.Instance(DevicePath).SetLogger(LogManager);
            ControllerRegister.Instance.SetLogger(LogManager);
            // Created before CommDevice because CommDevice's constructor takes m_rjCol.
            m_rjCol = new RJCollection(inf, this, DevicePath, LogManager);
            m_comm = new CommDevice(this, m_rjCol, inf, DevicePath, LogManager);
            // Marks the communication helper as USB only when PrinterIF is exactly "USB", the same
            // string the semaphore-name switch matches.
            m_comm.m_IsUSB = ConfigHolder.Instance(DevicePath).PrinterIF == "USB";
            // The lambda ignores evType and hands the payload to OnEventNotify.
            EventCallback = new PosPrinterService.PublishEventCallback((int evType, object ev) =>
            {
                OnEventNotify((OPOSEvent)ev);
            });
            m_SOFreezeEvents = false;
            m_GrayScaleNum = 2;
            m_FreezeEvents = true;
            m_COFreezeEvents = true;
            m_SOFreezeEvents = true;
            // The queue and its lock objects are created here rather than at declaration. They
            // must exist before any event thread starts. h_Event is not created in this constructor.
            m_EventQueue = new List<OPOSEvent>();
            // Each of these lock objects is created in the constructor, so it exists before any
            // method can lock on it.
            m_SOFreezeEventsCS = new object();
            m_FreezeEventsCS = new object();
            m_COFreezeEventsCS = new object();
            m_KillEventThreadCS = new object();
            m_FontTypefaceListCS = new object();
            // The event-thread stop flag starts false, so an event thread started later runs until
            // this flag is set.
            m_KillEventThread = false;
            m_fClearCS = new object();
            m_fClear = false;
            // The configured printer name goes to both helpers, so CommDevice and RJCollection use
            // the same value.
            m_comm.SetPrinterName(ConfigHolder.Instance(DevicePath).PrinterName);
            m_rjCol.m_PrinterName = ConfigHolder.Instance(DevicePath).PrinterName;
        }

        #endregion インスタンス・コントラクタ

        #region デストラクタ 

        /// <summary>
        ///  クラス・デストラクタ
        /// </summary>
        ~PosPrinterService()
        {
            // A new delegate built from the same method and instance compares equal, so this
            // removes the handler added in Open; Close has already removed it.
            Microsoft.Win32.SystemEvents.PowerModeChanged -= new Microsoft.Win32.PowerModeChangedEventHandler(OnSuspend); // サスペンド・復帰イベントハンドリング削除

            // A finalizer can run even when the constructor threw before m_rjCol was assigned, so
            // this check avoids a NullReferenceException in that case.
            if (m_rjCol != null)
            {
                // The claim semaphore belongs to RJCollection but is disposed here, when this
                // service object is finalized.
                m_rjCol.m_ClaimSemaphore.Dispose(); // Claim排他制御用Semaphore
            }
        }

        #endregion デストラクタ

        #endregion コンストラクタ

        #region メソッドまたはプロパティに固有なもの

        #region 重要な定義 

        // スレッド処理開始
        private System.Threading.Thread m_EventThread;
        /// <summary>
        /// These lock objects are assigned in the constructor, not at declaration.
        /// </summary>
        private object m_SOFreezeEventsCS;
        private object m_FreezeEventsCS;
        private object m_COFreezeEventsCS;
        private object m_KillEventThreadCS;
        private object m_FontTypefaceListCS;
        private bool m_KillEventThread;
        private List<OPOSEvent> m_EventQueue; // スレッドのイベントprivateリスト
        /// <summary>
        /// Remains null until some code assigns it.
        /// </summary>
        private EventWaitHandle h_Event; // イベント用ハンドル

        #endregion 重要な定義

        #endregion インスタンス・コントラクタ

        #region その他 オーバーライド定義部



        #region イベント

        /// <summary>
        /// Overrides of the abstract PosPrinter events. They are raised by code elsewhere in this
        /// partial class.
        /// </summary>
        public override event OutputCompleteEventHandler OutputCompleteEvent;
        public override event DeviceErrorEventHandler ErrorEvent;
        public override event DirectIOEventHandler DirectIOEvent;
        public override event StatusUpdateEventHandler StatusUpdateEvent;

        #endregion イベント

        #endregion その他 オーバーライド定義部

        #endregion メソッドまたはプロパティに固有なもの
    }
}
