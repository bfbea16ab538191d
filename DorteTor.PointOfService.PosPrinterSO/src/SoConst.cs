using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: InternalsVisibleTo("Tests")]

namespace DorteTor.PointOfService.PosPrinterSO
{
    // Constants and small types the device layer names but nothing declared. Values are those of
    // their producers and consumers: the token codes are the M_TK codes (ConvertToken in
    // RJDevice.TokenParser.cs produces them), the alignments those of RJGConst.G_BITMAPALIGN_*, the page-mode
    // directions and station those of OposPtrHeader, the event types those of EventType.

    /// <summary>
    /// Token codes as BuildESC, CommitPrinterMode and MACRO_MAKETOKEN switch on them.
    /// ESCTrailer is plain print data (M_TK.DATA), the only token that keeps its bytes.
    /// </summary>
    static class PT
    {
        public const int ESCHeader = M_TK.HEADER;
        public const int ESCTrailer = M_TK.DATA;
        public const int ESCTopLogo = M_TK.TOPLOGO;
        public const int ESCBottomLogo = M_TK.BOTTOMLOGO;
        public const int ESCBold = M_TK.BOLD;
        public const int ESCNOBold = M_TK.BOLD_VOID;
        public const int ESCCharacterSet = M_TK.STAMP;
        public const int ESCItalic = M_TK.ITALIC;
        public const int ESCNOItalic = M_TK.ITALIC_VOID;
        public const int ESCRed = M_TK.RED;
        public const int ESCReverse = M_TK.REVERSE;
        public const int ESCNOReverse = M_TK.REVERSE_VOID;
        public const int ESCRightJust = M_TK.RIGHT;
        public const int ESCBoldFont = M_TK.WHNORMAL;
        public const int ESCWDouble = M_TK.WDOUBLE;
        public const int ESCHDouble = M_TK.HDOUBLE;
        public const int ESCWHDouble = M_TK.WHDOUBLE;
        public const int ESCCenter = M_TK.CENTER;
        public const int ESCNormal = M_TK.NORMAL;
        public const int ESCCutPaper = M_TK.CUT;
        public const int ESCFeedCut = M_TK.FEEDCUT;
        public const int ESCMultiFont = M_TK.CHANGEFONT;
        public const int ESCTypeFont = M_TK.FEEDCUTSTAMP;
        public const int ESCDefined = M_TK.HATCHING;
        public const int ESCEscBitmap = M_TK.BITMAP;
        public const int ESCLineFeed = M_TK.ANYFEED;
        public const int ESCUnitFeed = M_TK.UNITFEED;
        public const int ESCUnderLine = M_TK.UNDERLINE;
        public const int ESCReceipt = M_TK.REVERSEFEED;
        public const int ESCWRate = M_TK.WRATE;
        public const int ESCHRate = M_TK.HRATE;
        public const int ESCTurnPrintHeader = M_TK.TURNPRINTHEADER;
        public const int ESCStrikeOut = M_TK.STRIKEOUT;
        public const int ESCNOStrikeOut = M_TK.STRIKEOUT_VOID;
        public const int ESCRotate = M_TK.ROTATE;
        public const int ESCLeftTurnPrint = M_TK.LEFTTURNPRINTHEADER;
        public const int ESCRightTurnPrint = M_TK.RIGHTTURNPRINTHEADER;
        public const int ESCTurnTrailer = M_TK.TURNPRINTTRAILER;
        public const int ESCCR = M_TK.CR;
        public const int ESCLeftJust = M_TK.LEFT;
        public const int ESCPageModePrint = M_TK.PAGEMODEPRINTHEADER;
        public const int ESCPageTrailer = M_TK.PAGEMODEPRINTTRAILER;
        public const int ESCPDF417 = M_TK.CUSTOMCOLOR;
        public const int ESCColor = M_TK.COLOR;
        public const int ESCBarCode = M_TK.DIRECTCOM;
        public const int ESCLineSpacing = M_TK.LINESPACING;
        public const int ESCTurnLineSpacing = M_TK.TURN_LINESPACING;
        public const int ESCLineFontSizeNo = M_TK.FONTSIZENO;
        public const int ESCRecLetterQuality = M_TK.RECLETTERQUALITY;
        public const int ESCChangeCharacterSet = M_TK.CHARACTERSET;
        public const int ESCPageModeOrigin = M_TK.PAGEPRINTAREA;
        public const int ESCPageRotate180 = M_TK.PAGE_ROTATE;
        public const int ESCPageModeVertical = M_TK.PAGE_VERTICAL;
        public const int ESCPageModeHorizontal = M_TK.PAGE_HORIZONTAL;
        // No producer makes these; each only needs a value of its own.
        public const int ESCPrintableCollect = 9901;
        public const int ESCStandard = 9902;
        public const int ESCTransaction = 9903;
        public const int ESCQRCode = 9904;
        public const int ESCGDIBitmap = 9905;
        public const int ESCColorBlack = 9906;
        public const int ESCNOColor = 9907;
        public const int ESCReset = 9908;
        public const int ESCNOReset = 9909;
        public const int ESCBitmapPrintMode = 9910;
        public const int ESCShift = 9911;
        public const int ESCGS1DataBarExStackedOmnidirectional = 9912;
    }

    /// <summary>
    /// Token codes of the Add*Token builders (RJDevices.cs), in the same code space as PT.
    /// Left 90 (fRotateLeft) takes SET_RT_BUFFER and must reach ESCLeftTurnPrint.
    /// </summary>
    enum TNAME
    {
        HEADER = M_TK.HEADER,
        SET_RIGHT = M_TK.RIGHT,
        SET_CENTER = M_TK.CENTER,
        SET_CLRIMAGEBUF = M_TK.TURNPRINTHEADER,
        SET_PRINT = M_TK.RAWBITMAP,
        END_EMPLINESET = M_TK.TURNPRINT,
        PRINT_BARCODE = M_TK.BARCODE,
        CLOCKWISE_90DEGREES_PRINT = M_TK.ROTATE,
        SET_RT_BUFFER = M_TK.LEFTTURNPRINTHEADER,
        SET_LT_BUFFER = M_TK.RIGHTTURNPRINTHEADER,
        SET_BUFFER_PRINT = M_TK.TURNPRINTTRAILER,
        CANCEL_CENTER = M_TK.LEFT,
        SET_PAGEMODE = M_TK.PAGEMODEPRINTHEADER,
        PAGE_PRINT_TRAILER = M_TK.PAGEMODEPRINTTRAILER,
        SET_DOWNLOADBMP = M_TK.STAMPDOWNLOAD,
        SET_LINE_SPACING = M_TK.LINESPACING,
        SET_TURN_LINESPACING = M_TK.TURN_LINESPACING,
        SET_LINEFONTSIZENO = M_TK.FONTSIZENO,
        SET_LETTERQUALITY = M_TK.RECLETTERQUALITY,
        SET_CODEPAGE = M_TK.CHARACTERSET,
        INIT = M_TK.INITIALIZE,
        SET_DELDOWNLOADBMP = M_TK.STAMPDELETE,
        SET_DIRECT_IO = M_TK.DIRECTIO,
        DOWNLOAD_FIRMWARE = M_TK.UPDFIRMW,
        SET_CANCEL = M_TK.PAGE_CLEAR,
    }

    /// <summary>Return value of the ESC builders.</summary>
    enum Result
    {
        SUCCESS = 0,
    }

    static class Constants
    {
        public const int PTR_S_RECEIPT = OposPtrHeader.PTR_S_RECEIPT;
    }

    enum PAGEMODEPRINTDIRECTION
    {
        PMPD_LEFT_TO_RIGHT = 1,
        PMPD_BOTTOM_TO_TOP = 2,
        PMPD_RIGHT_TO_LEFT = 3,
        PMPD_TOP_TO_BOTTOM = 4,
    }

    /// <summary>Number of the stored image with the fixed key "L1".</summary>
    enum STAMPNO
    {
        GET = RJGConst.G_BITMAPNO_L1,
    }

    /// <summary>TokenParm of the turn-print start token (GetRotateWidth overwrites it).</summary>
    enum POSTP
    {
        STATION_PAGE = OposPtrHeader.PTR_S_RECEIPT,
    }

    /// <summary>Bitmap position codes as DLLBITIMAGE.lOffset carries them.</summary>
    enum POSAC1
    {
        BLP_LEFT = RJGConst.G_BITMAPALIGN_LEFT,
        BLP_CENTER = RJGConst.G_BITMAPALIGN_CENTER,
    }

    /// <summary>Event kinds of OPOSEvent.EventType (the values of EventType).</summary>
    static class OPOSEventType
    {
        public const int DirectIO = (int)EventType.OPOSDIRECTIOEVENT;
        public const int Error = (int)EventType.OPOSERROREVENT;
        public const int OutputComplete = (int)EventType.OPOSOUTPUTCOMPLETEEVENT;
        public const int StatusUpdate = (int)EventType.OPOSSTATUSUPDATEEVENT;
    }

    enum BitmapAlignment
    {
        BITMAPALIGN_LEFT = RJGConst.G_BITMAPALIGN_LEFT,
        BITMAPALIGN_CENTER = RJGConst.G_BITMAPALIGN_CENTER,
        BITMAPALIGN_RIGHT = RJGConst.G_BITMAPALIGN_RIGHT,
    }

    /// <summary>
    /// A converted bitmap as the BitImage library returns it: size in dots, 1-bit rows in
    /// unmanaged memory (a second plane for two-colour printers) and the alignment or dot offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class DLLBITIMAGE
    {
        public int Widths;
        public int Heights;
        public int lDataLen;
        public int lOffset;
        public IntPtr pData;
        public IntPtr pData2Color;
    }
}
