// Stand-in for POS for .NET (Microsoft.PointOfService): the enumerations the code names, with their UPOS values.
using System;

namespace Microsoft.PointOfService
{
    public enum ErrorCode
    {
        /// <summary>
        /// Unlike POS for .NET, whose ErrorCode also has Claimed (102) and Exists (110), this stub
        /// has no member for those codes.
        /// </summary>
        Success = 0, Closed = 101, NotClaimed = 103, NoService = 104, Disabled = 105, Illegal = 106,
        NoHardware = 107, Offline = 108, NoExist = 109, Failure = 111, Timeout = 112, Busy = 113, Extended = 114,
    }

    public enum ControlState { Closed = 1, Idle = 2, Busy = 3, Error = 4 }
    public enum PowerReporting { None = 0, Standard = 1 }
    public enum PowerNotification { Disabled = 0, Enabled = 1 }
    /// <summary>
    /// POS for .NET also defines Off (2002) and Offline (2003), but this stub has neither.
    /// </summary>
    public enum PowerState { Unknown = 2000, Online = 2001, OffOffline = 2004 }
    public enum HealthCheckLevel { Internal = 1, External = 2, Interactive = 3 }
    [Flags] public enum StatisticCategories { All = 0 }
    public enum ErrorLocus { Output = 1 }
    public enum ErrorResponse { Retry = 11, Clear = 12 }

    public enum PrinterStation { None = 0, Receipt = 2 }
    [Flags] public enum PrintRotation { Normal = 1, Right90 = 0x101, Left90 = 0x102, Rotate180 = 0x103, Barcode = 0x1000, Bitmap = 0x2000 }
    public enum Rotation { Normal = 1, Right90 = 0x101, Left90 = 0x102, Rotate180 = 0x103 }
    public enum MapMode { Dots = 1, Twips = 2, English = 3, Metric = 4 }
    [Flags] public enum PageModeDescriptors { Bitmap = 1, Barcode = 2, BarcodeRotate = 4, Opaque = 8 }
    public enum PageModePrintDirection { LeftToRight = 1, BottomToTop = 2, RightToLeft = 3, TopToBottom = 4 }
    public enum PageModePrintControl { PageMode = 1, Normal = 3, Cancel = 4 }
    public enum PrinterTransactionControl { Transaction = 11, Normal = 12 }
    public enum PrinterLogoLocation { Top = 1, Bottom = 2 }
    public enum PrinterErrorLevel { None = 1, Recoverable = 2, Fatal = 3 }
    [Flags] public enum PrinterMarkFeeds { None = 0, ToCutter = 2 }
    public enum PrinterSide { Unknown = 0 }
    public enum PrinterCartridgeNotify { Disabled = 0 }
    [Flags] public enum PrinterCartridgeSensors { None = 0 }
    public enum PrinterCartridgeStates { Ok = 0, Unknown = 0x10000000 }
    [Flags] public enum PrinterColors { None = 0 }
    public enum CharacterSetCapability { Kanji = 11 }
    public enum LineDirection { Horizontal = 1 }
    public enum LineStyle { SingleSolid = 1 }
    public enum BarCodeSymbology { Itf = 106 }
    public enum BarCodeTextPosition { Below = -13 }
    public enum CompareFirmwareResult { Older = 1, Same = 2, Newer = 3, Different = 4, Unknown = 5 }
}
