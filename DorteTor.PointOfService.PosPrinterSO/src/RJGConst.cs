/*
 * Collects the compile-time values a printer service object works from: DirectIO command and
 * transmission codes, extended error codes, status and error numbers, timing and buffer sizes,
 * paper-geometry and barcode limits, registry entry names with their string defaults, and names
 * for native libraries and shared kernel objects. Nothing here runs. Every member is a const or an
 * enum value, so the compiler copies each value into every place that uses it, and a change takes
 * effect only after those places are rebuilt. Several groups line up with one another: an entry
 * name with its G_REGDEF_ default, a character-count list with its maximum, and a line width with
 * the list for the same paper. Some numbers repeat across groups with different meanings, so
 * always read a value together with the group it came from.
 */
namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// Static, so it has no instances and holds only constants and one nested enum. Every member is
    /// internal or nested in an internal type, so none of them are visible outside this assembly.
    /// </summary>
    static class RJGConst
    {
        //------ OPOSFIT APIのパラメータ ----

        //印字データの送信方法
        internal const int OPOS_FIT_DIO_BIN_SYNC = 0; //SDKと同期して印字データを送信 
        internal const int OPOS_FIT_DIO_BIN_IMMIDIATE = 1; //SDKと非同期で印字データを送信
        internal const int OPOS_FIT_DIO_BIN_REALTIME = 2; //実時間ステータスのみ送信
        internal const int OPOS_FIT_DIO_HEX_SYNC = 5; //SDKと同期して印字データを送信(HEX表記) 
        internal const int OPOS_FIT_DIO_BIN_ASYNC = 6; //SDKと非同期で印字データを送信[電源ＯＮ･ＯＦＦ]
        internal const int OPOS_FIT_DIO_HEX_ASYNC = 7; //SDKと非同期で印字データを送信[電源ＯＮ･ＯＦＦ]HEX表記

        //FirmDownload(構造体)E
        internal const int OPOS_FIT_DIO_HARD_RESET = 100;               //H
        internal const int OPOS_FIT_DIO_NOT_ASB = 101;                  //H

        //DataDirectIO_Method
        internal const int OPOS_FIT_DIO_SET_FONTLIST = 100;             //H
        internal const int OPOS_FIT_DIO_SET_GRAYSCALE = 500;            //H
        /// <summary>
        /// Each SET code is even and its matching GET is the next odd number (50/51, 52/53, and
        /// 20/21 through 32/33), so GET = SET + 1 throughout. SET_GRAYSCALE (500) and SET_FONTLIST
        /// have no GET partner in this group.
        /// </summary>
        internal const int OPOS_FIT_DIO_SET_BMFFORM_BM = 50;            //H
        internal const int OPOS_FIT_DIO_GET_BMFFORM_BM = 51;            //H
        internal const int OPOS_FIT_DIO_SET_BMFFORM_MF = 52;            //H
        internal const int OPOS_FIT_DIO_GET_BMFFORM_MF = 53;            //H
        internal const int OPOS_FIT_DIO_SET_QRERRORLV = 20;             //QRCODE誤り訂正レベル
        internal const int OPOS_FIT_DIO_GET_QRERRORLV = 21;             //QRCODE誤り訂正レベル Get
        internal const int OPOS_FIT_DIO_SET_MICROQRERRORLV = 22;        //R
        internal const int OPOS_FIT_DIO_GET_MICROQRERRORLV = 23;        //R
        internal const int OPOS_FIT_DIO_SET_PDFERROLV = 24;             //R
        internal const int OPOS_FIT_DIO_GET_PDFERROLV = 25;             //R
        internal const int OPOS_FIT_DIO_SET_PDFVHSIZE = 26;             //R
        internal const int OPOS_FIT_DIO_GET_PDFVHSIZE = 27;             //R
        internal const int OPOS_FIT_DIO_SET_PDFSIZE = 28;               //R
        internal const int OPOS_FIT_DIO_GET_PDFSIZE = 29;               //R
        internal const int OPOS_FIT_DIO_SET_PDFMODE = 30;               //R
        internal const int OPOS_FIT_DIO_GET_PDFMODE = 31;               //R
        internal const int OPOS_FIT_DIO_SET_DMVHSIZE = 32;              //R
        internal const int OPOS_FIT_DIO_GET_DMVHSIZE = 33;              //R

        //------ OPOSFIT APIのエラー内容 ----
        internal const int FITERREXT = 10000;
		internal const int OPOS_FIT_EPTR_BLACKMARK = (FITERREXT + 1);
		internal const int OPOS_FIT_EPTR_FATAL = (FITERREXT + 3);
        internal const int OPOS_FIT_EPTR_OVERHEAT = (FITERREXT + 6);
        internal const int OPOS_FIT_EPTR_CUTTERJAM = (FITERREXT + 8);

		// Ｆ型専用
        internal const byte G_CR = 0x0d;
        internal const byte G_LF = 0x0a;
        internal const byte G_SPC = (byte)' ';
        
        /// <summary>
        /// No units are stated for the interval constants. Most are 1, the power-watch interval is
        /// 100, and its LAN variant is 1000, ten times that.
        /// </summary>
        internal const int G_SLEEPTIME_EVENTTHREAD = 1;
		
        internal const int G_INVAL_PROC = 1;
        internal const int G_INVAL_DATAWATCHPROC = 1;
        internal const int G_INVAL_DATASENDPROC_PAR = 1;
        internal const int G_INVAL_DATASENDPROC_SER = 1;
        internal const int G_INVAL_DATASENDPROC_LAN = 1;
        internal const int G_INVAL_DATARECEIVEPROC = 1;
        internal const int G_INVAL_POWERPROC = 100;
        internal const int G_INVAL_POWERPROC_LAN = 1000;
        internal const int G_INVAL_STATE = 1;
        /// <summary>
        /// 65535 is 2^16 − 1, the largest unsigned 16-bit value. It is declared long, unlike the
        /// int constants around it.
        /// </summary>
        internal const long G_OUTPUTID_MAX = 65535;

        /// <summary>
        /// Send and receive buffers are both 4096 bytes. The per-port send chunk is 1024 for
        /// parallel, serial and LAN, so four chunks fill a buffer, and 2048 for USB, so two chunks
        /// fill it.
        /// </summary>
        internal const int G_COMMSENDBUFSIZE = 4096;
        internal const int G_COMMRECVBUFSIZE = 4096;
        internal const int G_COMMSENDSIZE_PAR = 1024;
        internal const int G_COMMSENDSIZE_USB = 2048;
        internal const int G_COMMSENDSIZE_SER = 1024;
        internal const int G_COMMSENDSIZE_LAN = 1024;
        /// <summary>
        /// The firmware send timeout for USB (3000) is double the normal USB send timeout (1500).
        /// The receive timeout is 1000.
        /// </summary>
        internal const int G_COMMSENDTIMEOUT_USB = 1500;
		internal const int G_COMMSENDTIMEOUT_FIRM_USB = 3000;
        internal const int G_COMMRECVTIMEOUT_USB = 1000;
            
        /// <summary>
        /// The font-list maximum is 254, one below the index maximum of 255, which is the largest
        /// value a byte holds.
        /// </summary>
        internal const int G_FONTLIST_MAX = 254;
        internal const int G_FONTLISTINDEX_MAX = 255;

        internal const int G_PAR_MODE_IEEE_CENTRONICS = 0;
        internal const int G_PAR_MODE_IEEE_COMPATIBILITY = 1;
        internal const int G_PAR_MODE_IEEE_NIBBLE = 2;

        /// <summary>
        /// Millimetres per inch, exactly 25.4 by definition.
        /// </summary>
        internal const double G_INCH = 25.4;
        /// <summary>
        /// 32767 is 2^15 − 1, the largest signed 16-bit value. G_MAXDOWNLOADSIZE below is one more,
        /// 32768.
        /// </summary>
        internal const int G_COMPRESS_MAZ_SIZE = 32767; //リモートテンプレートの圧縮で使用している配列の最大

        /// <summary>
        /// Parallel ports get a shorter reset wait (2000) than the general one (5000). The two
        /// reopen waits use the same pair of numbers, 2000 and 5000.
        /// </summary>
        internal const int G_RESET_WAITTIME = 5000;
        internal const int G_RESET_WAITTIME_PARALLEL = 2000;
        internal const int G_PORTREOPEN_WAITTIME = 2000;
        internal const int G_PORTREOPEN_WAITTIME2 = 5000;

        internal const int G_TIMOUT_TO_CLOSE = 5000;

        /// <summary>
        /// Width and height are equal, so a dot is square. Multiplying a line width below by 0.125
        /// gives the printable width in the same unit: 576 × 0.125 = 72, 640 × 0.125 = 80, and 384
        /// × 0.125 = 48.
        /// </summary>
        internal const double G_DOTWIDTH = 0.125;
        internal const double G_DOTHEIGHT = 0.125;
        internal const int G_LINEWIDTH_83_53 = 640;
        internal const int G_LINEWIDTH_80_48 = 576;
        internal const int G_LINEWIDTH_80_42 = 512;
        internal const int G_LINEWIDTH_60_36 = 436;
        internal const int G_LINEWIDTH_58_35 = 420;
        internal const int G_LINEWIDTH_58_32 = 384;
        internal const int G_LINEWIDTH_50_30 = 360;
        /// <summary>
        /// Each list is comma-separated, and its matching CHARSMAX equals the list's last entry.
        /// For example, "48,57,72" pairs with 72. Against G_LINEWIDTH_80_48 (576), the first entry
        /// gives 576 / 48 = 12 dots per character and the last gives 576 / 72 = 8.
        /// </summary>
        internal const string G_CHARSLIST_83_53 = "53,64,80";
        internal const int G_CHARSMAX_83_53 = 80;
        internal const string G_CHARSLIST_80_48 = "48,57,72"; 
        internal const int G_CHARSMAX_80_48 = 72;
        internal const string G_CHARSLIST_80_42 = "42,51,64";
        internal const int G_CHARSMAX_80_42 = 64;
        internal const string G_CHARSLIST_60_36 = "36,43,54";
        internal const int G_CHARSMAX_60_36 = 54;
        internal const string G_CHARSLIST_58_35 = "35,42,52";
        internal const int G_CHARSMAX_58_35 = 52;
        internal const string G_CHARSLIST_58_32 = "32,38,48";
        internal const int G_CHARSMAX_58_32 = 48;
        internal const string G_CHARSLIST_50_30 = "30,36,45";
        internal const int G_CHARSMAX_50_30 = 45;
        /// <summary>
        /// The 180DPI lists have no CHARSMAX constant, and each one repeats another list's text:
        /// 80_180DPI equals 80_42, and 58_180DPI equals 50_30. The ASIA forms below follow the same
        /// pattern.
        /// </summary>
        internal const string G_CHARSLIST_80_180DPI = "42,51,64";
        internal const string G_CHARSLIST_58_180DPI = "30,36,45";
        /// <summary>
        /// The ASIA lists drop the third entry, so their maximum becomes the former middle entry.
        /// For example, 80_48 goes from a maximum of 72 to 57 for ASIA.
        /// </summary>
        internal const string G_CHARSLIST_83_53_ASIA = "53,64";
        internal const int G_CHARSMAX_83_53_ASIA = 64;
        internal const string G_CHARSLIST_80_48_ASIA = "48,57"; 
        internal const int G_CHARSMAX_80_48_ASIA = 57;
        internal const string G_CHARSLIST_80_42_ASIA = "42,51";
        internal const int G_CHARSMAX_80_42_ASIA = 51;
        internal const string G_CHARSLIST_60_36_ASIA = "36,43";
        internal const int G_CHARSMAX_60_36_ASIA = 43;
        internal const string G_CHARSLIST_58_35_ASIA = "35,42";
        internal const int G_CHARSMAX_58_35_ASIA = 42;
        internal const string G_CHARSLIST_58_32_ASIA = "32,38";
        internal const int G_CHARSMAX_58_32_ASIA = 38;
        internal const string G_CHARSLIST_50_30_ASIA = "30,36";
        internal const int G_CHARSMAX_50_30_ASIA = 36;
        internal const string G_CHARSLIST_80_180DPI_ASIA = "42,51";
        internal const string G_CHARSLIST_58_180DPI_ASIA = "30,36";
        /// <summary>
        /// Line spacing runs from 16 to 127, where 127 is the largest signed byte value. The
        /// default RecLineSpacing of "30" falls inside this range.
        /// </summary>
        internal const int G_MINLINESPACING = 16;
        internal const int G_MAXLINESPACING = 127;
        
        internal const int G_PAGEMODEMAX = 255;
        internal const int G_MAXDOWNLOADSIZE = 32768; //リモート電子ジャーナル取得で使用している最大値

		/// <summary>
		/// 1662 also appears as G_BITIMAGE_MAX_VLINE, G_DM__MAXWIDTH and G_RSS_MAXWIDTH_90_MONO.
		/// Its half, 831, is the two-colour or height limit in several places below.
		/// </summary>
		internal const int G_ROTATE_MAX_WIDTH = 1662;
		/// <summary>
		/// A double. At G_DOTHEIGHT 0.125, 96 dots give 96 × 0.125 = 12 in the dot-size unit.
		/// </summary>
		internal const double G_DOTSTOPAPERCUT = 96.0;	// Fi510K用

        internal const int G_RECVTIMEOUT = 500;
        internal const int G_OPENTIMEOUT = 1000;
        
        internal const int G_SIDEWAYSMAXCHARS = 0;  //Fi24L未定

        /// <summary>
        /// Status codes come in related sets: 1/2 for the cover, 3/4/5 for receipt paper, and 6/7
        /// for the cutter. Power and fatal states use a separate range starting at 200.
        /// </summary>
        internal const int G_STATUS_COVEROPEN = 1;
        internal const int G_STATUS_COVERCLOSE = 2;
        internal const int G_STATUS_RECNEAREND = 3;
        internal const int G_STATUS_RECEND = 4;
        internal const int G_STATUS_RECPAPEROK = 5;
        internal const int G_STATUS_CUTTERJAM = 6;
        internal const int G_STATUS_CUTTEROK = 7;
        internal const int G_STATUS_POWER_OFF_OFFLINE = 200;
        internal const int G_STATUS_POWER_ON_ONLINE = 201;
        internal const int G_STATUS_FATALERROR = 202;

        /// <summary>
        /// Has the same value, 104, as G_ERROR.OVERHEAT in the enum at the end of the class.
        /// </summary>
        internal const int G_ERROR_OVERHEAT = 104;

        /// <summary>
        /// Equals G_BITMAPNO_MAX, the highest bitmap number in the 1 to 20 range.
        /// </summary>
        internal const int G_SETBITMAPNUM = 20;

        /// <summary>
        /// Limits are given as min/max pairs per symbology: PDF417 height 12 to 831 and width 172
        /// to 831, DataMatrix height 8 to 831 and width 10 to 1662. The GS1 expanded and
        /// expanded-stacked forms share a minimum width of 204.
        /// </summary>
        internal const int  G_BARCODE_MAXHEIGHT = 255;
        internal const int  G_PDF417__MINHEIGHT = 12;
        internal const int  G_PDF417__MAXHEIGHT = 831;
        internal const int  G_RSS_MINHEIGHT = 1;
        internal const int  G_RSS_MAXHEIGHT = 600;
        internal const int  G_RSS_MAXWIDTH_90_MONO = 1662;
        internal const int  G_RSS_MAXWIDTH_90_2CLR = 831;
        internal const int  G_GS1DATABAR_MINWIDTH = 192;
        internal const int  G_GS1DATABAR_E_MINWIDTH = 204;
        internal const int  G_GS1DATABAR_S_MINWIDTH = 100;
        internal const int  G_GS1DATABAR_E_S_MINWIDTH = 204;
        internal const int  G_PDF417__MINWIDTH = 172;
        internal const int  G_PDF417__MAXWIDTH = 831;
        internal const int  G_DM__MINHEIGHT = 8;
        internal const int  G_DM__MAXHEIGHT = 831;
        internal const int  G_DM__MINWIDTH = 10;
        internal const int  G_DM__MAXWIDTH = 1662;
        /// <summary>
        /// Declared float, so arithmetic with these minimum module counts (21 and 11) is done in
        /// floating point rather than integer division.
        /// </summary>
        internal const float G_QRCODE_MIN_DOT = 21.0f;
        internal const float G_UQRCODE_MIN_DOT = 11.0f;


        /// <summary>
        /// The two-colour limit (831) is half the monochrome one (1662). VLINE_SET (2304) is larger
        /// than both.
        /// </summary>
        internal const int G_BITIMAGE_MAX_VLINE = 1662;
        internal const int G_BITIMAGE_MAX_VLINE_2C = 831;
        internal const int G_BITIMAGE_MAX_VLINE_SET = 2304;
        /// <summary>
        /// Bitmap alignment uses -1 left, -2 centre, -3 right. G_TURNPrint uses -1 right and -3
        /// left, and G_BARCODE uses -1 right and -2 left. The same negative number therefore means
        /// a different side in each group, and values must not be moved from one group to another.
        /// </summary>
        internal const int G_BITMAPALIGN_LEFT = -1;
        internal const int G_BITMAPALIGN_CENTER = -2;
        internal const int G_BITMAPALIGN_RIGHT = -3;
        /// <summary>
        /// Bitmap numbers run from 1 to 20. G_BITMAPNO_L1 (21) is the first number past that range.
        /// </summary>
        internal const int G_BITMAPNO_MIN = 1;
        internal const int G_BITMAPNO_MAX = 20;
        internal const int G_BITMAP_SIZEWAITTIME = 500;
        internal const int G_BITMAP_ADDSIZE = 24;

        /// <summary>
        /// Each swap number comes with two single-byte key characters, KC1 then KC2. The SWAP2 pair
        /// is two spaces.
        /// </summary>
        internal const int G_BITMAP_SWAP1 = 1;
        internal const byte G_BITMAP_SWAP1_KC1 = (byte)'L';
        internal const byte G_BITMAP_SWAP1_KC2 = (byte)'1';
        
        internal const int G_BITMAP_SWAP2 = 4198;
        internal const byte G_BITMAP_SWAP2_KC1 = (byte)' ';
        internal const byte G_BITMAP_SWAP2_KC2 = (byte)' ';

        internal const int G_BITMAPNO_L1 = 21;

        internal const int G_PRIORITY_IMMEDIATE = 0;
        internal const int G_PRIORITY_NORMAL = 1;
                
        internal const int G_TOPLOGO = 1;
        internal const int G_BOTTOMLOGO = 2;

        internal const int G_TURNPrint_RIGHT = (-1);
        internal const int G_TURNPrint_CENTER = (-2);
        internal const int G_TURNPrint_LEFT = (-3);
                
        /// <summary>
        /// Codes run from 0 to 16 with no gaps, 17 in all, so a range check of 0 to 16 admits
        /// exactly these values.
        /// </summary>
        internal const int G_BARCODE_UPCA = 0;
        internal const int G_BARCODE_UPCE = 1;
        internal const int G_BARCODE_JAN13 = 2;
        internal const int G_BARCODE_JAN8 = 3;
        internal const int G_BARCODE_CODE39 = 4;
        internal const int G_BARCODE_ITF = 5;
        internal const int G_BARCODE_CODABAR = 6;
        internal const int G_BARCODE_CODE93 = 7;
        internal const int G_BARCODE_CODE128 = 8;
        internal const int G_BARCODE_PDF417 = 9;
        internal const int G_BARCODE_QRCODE = 10;
        internal const int G_BARCODE_UQRCODE = 11;
        internal const int G_BARCODE_GS1DATABAR = 12;
        internal const int G_BARCODE_GS1DATABAR_E = 13;
        internal const int G_BARCODE_GS1DATABAR_S = 14;
        internal const int G_BARCODE_GS1DATABAR_E_S = 15;
        internal const int G_BARCODE_DATAMATRIX = 16;
        
        internal const int G_BARCODE_RIGHT = (-1);
        internal const int G_BARCODE_LEFT = (-2);
        internal const int G_BARCODE_CENTER = (-3);
                
        /// <summary>
        /// Rotations are 1 to 4, and HRI positions below are 1 to 3. Neither group defines 0.
        /// </summary>
        internal const int G_BARCODE_NORMAL = 1;
        internal const int G_BARCODE_LEFT90 = 2;
        internal const int G_BARCODE_RIGHT90 = 3;
        internal const int G_BARCODE_ROTATE180 = 4;

        internal const int G_BARCODEHRI_NONE = 1;
        internal const int G_BARCODEHRI_ABOVE = 2;
        internal const int G_BARCODEHRI_BELOW = 3;
        
        /// <summary>
        /// Widths 12, 10 and 8 pair with heights 24, 24 and 16, so the 12 and 10 widths share the
        /// same height.
        /// </summary>
        internal const int G_HRI_WIDTH_12 = 12;
        internal const int G_HRI_WIDTH_10 = 10;
        internal const int G_HRI_WIDTH_8 = 8;
        internal const int G_HRI_HEIGHT_12 = 24;
        internal const int G_HRI_HEIGHT_10 = 24;
        internal const int G_HRI_HEIGHT_8 = 16;
        
        /// <summary>
        /// Bit flags: bit 0 is KANJI and bit 1 is CR. KANJI_CR (0x03) is KANJI | CR, so test each
        /// flag with &amp; rather than comparing for equality.
        /// </summary>
        internal const byte  G_TRANP_NONE  = 0x00;
        internal const byte  G_TRANP_KANJI = 0x01;
        internal const byte  G_TRANP_CR    = 0x02;
        internal const byte  G_TRANP_KANJI_CR = 0x03;
        
        ////DLL
       internal const string G_MFCONV_PATH = "fjmfconv_u.dll";
        //マルチフォント変換DLL名称

        //レジストリ
        internal const int MAX_DEVICENAME = 100; //DeviceNameLength

        //Serial
        internal const string G_REGENTRY_PORT = "Port";
        /// <summary>
        /// The stored default is "12000", and the LAN default further down is "30000". Both are
        /// strings and must be parsed before use.
        /// </summary>
        internal const string G_REGENTRY_SENDTIMEOUTS = "SendTimeout"; //230716
        /// <summary>
        /// The same text as M_REGENT_LOGGINGFILE below, so both constants name one registry entry.
        /// </summary>
        internal const string G_REGENTRY_LOGFILENAME = "LogFileName";

        //USB
        internal const string G_REGENTRY_RECEIPT = "Receipt";
        internal const string G_REGENTRY_INVERTDRAWERSTATUS = "InvertDrawerStatus"; //230716
        internal const string G_REGENTRY_DRAWERONPULSE = "DrawerOnTimer"; //230716
        internal const string G_REGENTRY_DRAWEROFFPULSE = "DrawerOffTimer"; //230716
        internal const string G_REGENTRY_DRAWEREVENT = "DrawerEvent"; //230716
        internal const string G_REGENTRY_SMOOTHING = "Smoothing"; //230716
        internal const string G_REGENTRY_PROTOCOL = "Protocol";//230716
        //追加項目
        internal const string G_REGENTRY_RecLineChars = "RecLineChars";
        internal const string G_REGENTRY_RecLineCharsList = "RecLineCharsList";
        internal const string G_REGENTRY_RecLineHeight = "RecLineHeight";
        internal const string G_REGENTRY_RecLineSpacing = "RecLineSpacing";
        internal const string G_REGENTRY_RecLineWidth = "RecLineWidth";
        internal const string G_REGENTRY_CapRec2Color = "CapRec2Color";
        /// <summary>
        /// Names the same entry, "BlackMarkEnabled", as G_REGENTRY_BLACKMARK. Both defaults are
        /// "F".
        /// </summary>
        internal const string G_REGENTRY_BlacMark = "BlackMarkEnabled";
        //oldrjg
        internal const string G_REGENTRY_Apartment = "Apartment";
        internal const string G_REGENTRY_CodePage = "CodePage";
        internal const string G_REGENTRY_DefaultCodePage = "DefaultCodePage";
        internal const string G_REGENTRY_DataCompress = "DataCompress";
        /// <summary>
        /// The same entry name as G_REGENTRY_ERRORRECOVERYMODE, but the two paired defaults differ:
        /// G_REGDEF_ErrorRecoveryMode is "0" and G_REGDEF_ERRORRECOVERYMODE is "1". The value used
        /// when the entry is absent depends on which constant is read.
        /// </summary>
        internal const string G_REGENTRY_ErrorRecoveryMode = "ErrorRecoveryMode";
        internal const string G_REGENTRY_ComResponse ="ComResponse";
        internal const string G_REGENTRY_PNESense ="PNESense";
        /// <summary>
        /// These hold one-letter values, "S" and "E", not entry names like ComResponse and PNESense
        /// just above, even though the names differ only in case.
        /// </summary>
        internal const string G_REGENTRY_COMRESPONSE ="S";
        internal const string G_REGENTRY_PNESENSE ="E";
        internal const string G_REGENTRY_ID ="ID";
        internal const string G_REGENTRY_RESETTIMEOUT ="ResetTimeout";
        internal const string G_REGENTRY_POWERONNOTIFY ="PowerOnNotify";
        internal const string G_REGENTRY_PROCESSID ="ProcessID";
        internal const string G_REGENTRY_ERRORRECOVERYMODE ="ErrorRecoveryMode";
        internal const string G_REGENTRY_BLACKMARK ="BlackMarkEnabled";
        internal const string G_REGENTRY_BMFEEDCUT ="BMFeedCut";
        internal const string G_REGENTRY_BATCHPrint ="BatchPrint";
        internal const string G_REGENTRY_PrintLEVEL ="PrintLevel";
        internal const string G_REGENTRY_PrintSPEED ="PrintSpeed";
        internal const string G_REGENTRY_POWERSAVE ="PowerSave";
        internal const string G_REGENTRY_BLACKLEVEL ="BlackLevel";
        internal const string G_REGENTRY_SERIALNO ="SerialNo";
        internal const string G_REGENTRY_PrintERSERIALNO ="PrinterSerialNo";
        internal const string G_REGENTRY_CUTERMODE ="CuterMode";
        internal const string G_REGENTRY_IPADDRESS ="IPAddress";
        internal const string G_REGENTRY_EXTENSIONFONT ="ExtensionFont";
        internal const string G_REGENTRY_ANKCHARSSPACING ="AnkCharsSpacing";
        internal const string G_REGENTRY_FUNC2DBARCODE ="Func2DBarcode";
        internal const string G_REGENTRY_DEFAULTBMPFORMBITMAP ="DefaultBmpFormBitmap";
        internal const string G_REGENTRY_DEFAULTBMPFORMMULTIFONT ="DefaultBmpFormMultiFont";
        internal const string G_REGENTRY_RASTERMODE ="RasterMode";
        internal const string G_REGENTRY_MULTIFONTENABLED ="MultiFontEnabled";
        internal const string G_REGENTRY_BMCHECKATPOWERON ="BMCheckAtPowerOn";
        internal const string G_REGENTRY_PAPERWIDTH ="PaperWidth";
        internal const string G_REGENTRY_LEFTMARGIN ="LeftMargin";
        internal const string G_REGENTRY_PAPERTYPE ="PaperType";
        internal const string G_REGENTRY_ROLLPAPERUNIT ="RollPaperUnit";
        internal const string G_REGENTRY_ROLLPAPERUNITPE = "RollPaperUnitPE";
        internal const string G_REGENTRY_ERRORALERT ="ErrorAlert";
        internal const string G_REGENTRY_BUZZERINTERVAL ="BuzzerInterval";
        internal const string G_REGENTRY_BUZZERREPETITION ="BuzzerRepetition";
        internal const string G_REGENTRY_CUTATCOVERCLOSE ="CutAtCoverClose";
        internal const string G_REGENTRY_PNELENGTH ="PNELength";
        internal const string G_REGENTRY_DEPENDCUTCOMMAND ="DependCutCommand";
        internal const string G_REGENTRY_FUNCLANGUAGESPEC ="FuncLanguageSpec";
        internal const string G_REGENTRY_LANGUAGESPEC ="LanguageSpec";
        internal const string G_REGENTRY_AUTOLOGOPrint = "AutoLogoPrint";
        internal const string G_REGENTRY_TOFATAUTOLOGO = "TofatAutoLogo";
        internal const string G_REGENTRY_FONTTYPEFACE = "FontTypeface";
        internal const string G_REGENTRY_AUTOALIGNMENT = "AutoAlignment";
        internal const string G_REGENTRY_FUNCRSS = "FuncRSS";
        internal const string G_REGENTRY_FUNCDISABLEQR = "FuncDisableQR";
        internal const string G_REGENTRY_FUNCMULTIFONT = "FuncMultifont";
        internal const string G_REGENTRY_FUNCGRAYSCALE = "FuncGrayScale";
        internal const string G_REGENTRY_FUNCENFONTLIST = "FuncEnFontList";
        internal const string G_REGENTRY_FUNCEXLAN = "FuncExLan";
        internal const string G_REGENTRY_BUZZERAFTERCUT = "BuzzerAfterCut";
        internal const string G_REGENTRY_FUNCBLUETOOTH = "FuncBluetooth";
        internal const string G_REGENTRY_FUNCDPI = "FuncDPI";
        internal const string G_REGENTRY_PAPEROUTSENSOR = "PaperOutSensor";
        internal const string G_REGENTRY_PAPEROUTBUZZER = "PaperOutBuzzer";

        //レジストリデバイス名
        internal const string G_REG_DEVNAME_SERIAL = "FP510SER";
        internal const string G_REG_DEVNAME_PARALLEL = "FP510PAR";
        internal const string G_REG_DEVNAME_USB = "FP510USB";
        internal const string G_REG_DEVNAME_LAN = "FP510LAN";

        internal const string G_REG_DEVNAME_SERIAL2 = "FP460SER";
        internal const string G_REG_DEVNAME_PARALLEL2 = "FP460PAR";
        internal const string G_REG_DEVNAME_USB2 = "FP460USB";
        internal const string G_REG_DEVNAME_LAN2 = "FP460LAN";

        internal const string G_REG_DEVNAME_SERIAL3 = "FP360SER";
        internal const string G_REG_DEVNAME_PARALLEL3 = "FP360PAR";
        internal const string G_REG_DEVNAME_USB3 = "FP360USB";
        internal const string G_REG_DEVNAME_LAN3 = "FP360LAN";

        internal const string G_REG_DEVNAME_SERIAL4 = "FP32LSER";
        internal const string G_REG_DEVNAME_PARALLEL4 = "FP32LPAR";
        internal const string G_REG_DEVNAME_USB4 = "FP32LUSB";
        internal const string G_REG_DEVNAME_LAN4 = "FP32LLAN";

        internal const string G_REG_DEVNAME_SERIAL5 = "FP1000SER";
        internal const string G_REG_DEVNAME_USB5 = "FP1000USB";
        internal const string G_REG_DEVNAME_CMN5 = "FP1000";

        internal const string G_REG_DEVNAME_SERIAL5_1 = "FP1100SER";
        internal const string G_REG_DEVNAME_USB5_1 = "FP1100USB";
        internal const string G_REG_DEVNAME_CMN5_1 = "FP1100";

        internal const string G_REG_DEVNAME_LAN7 = "FP1000LAN";
        internal const string G_REG_DEVNAME_LAN7_1 = "FP1100LAN";
        
        internal const string G_REG_DEVNAME_LAN8 = "FP510KLAN";

        internal const string G_REG_DEVNAME_FP510IISER = "FP510IISER";
        internal const string G_REG_DEVNAME_FP510IIPAR = "FP510IIPAR";
        internal const string G_REG_DEVNAME_FP510IIUSB = "FP510IIUSB";
        internal const string G_REG_DEVNAME_FP510IILAN = "FP510IILAN";
        internal const string G_REG_DEVNAME_FP510II = "FP510II";

        internal const string G_REG_DEVNAME_FP2000SER = "FP2000SER";
        internal const string G_REG_DEVNAME_FP2000USB = "FP2000USB";
        internal const string G_REG_DEVNAME_FP2000LAN = "FP2000LAN";
        internal const string G_REG_DEVNAME_FP2000 = "FP2000";

        internal const string G_REG_DEVNAME_FP2100SER = "FP2100SER";
        internal const string G_REG_DEVNAME_FP2100USB = "FP2100USB";
        internal const string G_REG_DEVNAME_FP2100LAN = "FP2100LAN";
        internal const string G_REG_DEVNAME_FP2100 = "FP2100";

        internal const string G_REG_DEVNAME_FP2200SER = "FP2200SER";
        internal const string G_REG_DEVNAME_FP2200USB = "FP2200USB";
        internal const string G_REG_DEVNAME_FP2200LAN = "FP2200LAN";
        internal const string G_REG_DEVNAME_FP2200 = "FP2200";

        internal const string G_REG_DEVNAME_FP2000LSER = "FP2000LSER";
        internal const string G_REG_DEVNAME_FP2000LUSB = "FP2000LUSB";
        internal const string G_REG_DEVNAME_FP2000LLAN = "FP2000LLAN";
        internal const string G_REG_DEVNAME_FP2000L = "FP2000L";
        
        //デフォルト文字列
        internal const string G_REGDEF_PORT_SERIAL = "COM1";
        internal const string G_REGDEF_PORT_PARALLEL = "LPT1";
        internal const string G_REGDEF_PORT_USB = "USB";
        internal const string G_REGDEF_SENDTIMEOUTS = "12000"; //230716
        internal const string G_REGDEF_LOGFILENAME = "";

        //LAN:共通
        internal const string G_REGDEF_PORT_LAN = "192.168.1.1";
        internal const string G_REGDEF_SENDTIMEOUTS_LAN = "30000";//230716

        //USB
        internal const string G_REGDEF_PROTOCOL = "115200,N,8,1,x"; //230716かbit in16進数に変換されていた文字列をそのままに
        internal const string G_REGDEF_INVERTDRAWERSTATUS = "0";
        internal const string G_REGDEF_DRAWERONPULSE = "20";
        internal const string G_REGDEF_DRAWEROFFPULSE = "80";
        internal const string G_REGDEF_DRAWEREVENT = "F";
        internal const string G_REGDEF_SMOOTHING = "1";
        //追加項目
        internal const string G_REGDEF_RecLineChars = "48";
        internal const string G_REGDEF_RecLineCharsList = "48,57,72";
        internal const string G_REGDEF_RecLineHeight = "24";
        internal const string G_REGDEF_RecLineToPaperCut = "6";
        internal const string G_REGDEF_RecLineSpacing = "30";
        internal const string G_REGDEF_RecLineWidth = "576";
        internal const string G_REGDEF_CapRec2Color = "T";
        internal const string G_REGDEF_BlacMark = "F";
        //oldrjg
        internal const string G_REGDEF_Apartment = "0";
        /// <summary>
        /// Twenty-one comma-separated code page numbers. The default, "998", is one of them.
        /// </summary>
        internal const string G_REGDEF_CodePage = "101,102,103,437,850,851,852,857,858,860,863,864,865,866,869,932,998,1252,1258,28592,28597";
        internal const string G_REGDEF_DefaultCodePage = "998";
        internal const string G_REGDEF_DataCompress = "F";
        internal const string G_REGDEF_ErrorRecoveryMode = "0";
        internal const string G_REGDEF_ID = "";
        /// <summary>
        /// "5000" matches G_RESET_WAITTIME. The LAN default, "15000", is three times that.
        /// </summary>
        internal const string G_REGDEF_RESETTIMEOUT = "5000";
        internal const string G_REGDEF_RESETTIMEOUT_LAN = "15000";
        internal const string G_REGDEF_BMCHECKATPOWERON = "E";

        //log
        internal const string  LOG_FILENAME_BASEINPUT=".log";
        internal const int LOG_KIND_NOERROR=0;
        internal const int LOG_KIND_ERROR=-1;

        internal const string M_REGENT_LOGGINGLEVEL = "LogLevel";
        internal const string M_REGENT_LOGGINGFOLDER = "LogFolder";
        internal const string M_REGENT_LOGGINGFILE = "LogFileName";
        /// <summary>
        /// The level default is the string "-1", which needs parsing, like the other registry
        /// defaults.
        /// </summary>
        internal const string M_REGDEF_LOGGINGLEVEL = "-1";
        internal const string M_REGDEF_LOGGINGFILE = "";


        //旧プログラムから移行（独自）
        internal const string G_REGDEF_POWERONNOTIFY = "1";
        internal const string G_REGDEF_PROCESSID = "S";
        internal const string G_REGDEF_CUTERMODE = "F";
        internal const string G_REGDEF_ERRORRECOVERYMODE = "1";
        internal const string G_REGDEF_BLACKMARK = "F";
        internal const string G_REGDEF_BMFEEDCUT = "E";
        internal const string G_REGDEF_BATCHPrint = "D";
        internal const string G_REGDEF_PrintLEVEL = "100";
        internal const string G_REGDEF_PrintSPEED = "9";
        internal const string G_REGDEF_POWERSAVE = "S";
        internal const string G_REGDEF_BLACKLEVEL = "100";
        internal const string G_REGDEF_EXTENSIONFONT = "0";
        internal const string G_REGDEF_ANKCHARSSPACING = "0";
        internal const string G_REGDEF_FUNC2DBARCODE = "0";
        internal const string G_REGDEF_FUNCMULTIFONT = "0";

        internal const string G_REGDEF_DEFAULTBMPFORMBITMAP = "2";
        internal const string G_REGDEF_DEFAULTBMPFORMMULTIFONT = "2";

        internal const string G_REGDEF_RASTERMODE = "F";
        internal const string G_REGDEF_MULTIFONTENABLED = "D";

        internal const string G_INIFILENAME = "oposdef.ini";

        /// <summary>
        /// "640" equals G_LINEWIDTH_83_53.
        /// </summary>
        internal const string G_REGDEF_PAPERWIDTH = "640";
        internal const string G_REGDEF_LEFTMARGIN = "";
        internal const string G_REGDEF_PAPERTYPE = "48";
        internal const string G_REGDEF_ROLLPAPERUNIT = "0";
        internal const string G_REGDEF_ROLLPAPERUNITPE = "0";
        /// <summary>
        /// Each _NO variant pairs with the default above it. BUZZERINTERVAL and BUZZERREPETITION
        /// have the same value in both forms, while ERRORALERT ("N" versus "0") and PNELENGTH ("S"
        /// versus "0") differ.
        /// </summary>
        internal const string G_REGDEF_ERRORALERT = "N";
        internal const string G_REGDEF_ERRORALERT_NO = "0";
        internal const string G_REGDEF_BUZZERINTERVAL = "2";
        internal const string G_REGDEF_BUZZERINTERVAL_NO = "2";
        internal const string G_REGDEF_BUZZERREPETITION = "3";
        internal const string G_REGDEF_BUZZERREPETITION_NO = "3";
        internal const string G_REGDEF_CUTATCOVERCLOSE = "D";
        internal const string G_REGDEF_PNELENGTH = "S";
        internal const string G_REGDEF_PNELENGTH_NO = "0";
        internal const string G_REGDEF_DEPENDCUTCOMMAND = "F";
        internal const string G_REGDEF_FUNCLANGUAGESPEC = "D";
        internal const string G_REGDEF_LANGUAGESPEC = "0";
        internal const string G_REGDEF_AUTOLOGOPRINT = "D";
        /// <summary>
        /// Contains a decimal point, so it must be parsed with a culture that uses '.' as the
        /// separator to give 11.5.
        /// </summary>
        internal const string G_REGDEF_TOFATAUTOLOGO = "11.5";
        internal const string G_REGDEF_FUNCRSS = "0";
        internal const string G_REGDEF_FUNCDISABLEQR = "0";
        internal const string G_REGDEF_BUZZERAFTERCUT = "";
        internal const string G_REGDEF_FUNC_BLUETOOTH = "0";

        /// <summary>
        /// Repeat G_REGDEF_PrintLEVEL and G_REGDEF_PrintSPEED with identical values, "100" and "9".
        /// </summary>
        internal const string G_REGDEF_PRINTLEVEL = "100";
        internal const string G_REGDEF_PRINTSPEED = "9";
        internal const string G_REGDEF_PORT_SERIALNO = "";
        internal const string G_REGDEF_FONTTYPEFACE = "";
        internal const string G_REGDEF_AUTOALIGNMENT = "";

        internal const string G_REGDEF_FUNFONTC = "0";
        internal const string G_REGDEF_FUNCEXTENSIONFONT = "0";
        internal const string G_REGDEF_FUNCDPI = "";
        internal const string G_REGDEF_FUNCENFONTLIST = "0";
        internal const string G_REGDEF_FUNCGRAYSCALE = "0";
        internal const string G_REGDEF_FUNCEXLAN = "0";
        internal const string G_REGDEF_PAPEROUTSENSOR = "E";
        internal const string G_REGDEF_PAPEROUTBUZZER = "0";

        //unmanage dll
        internal const string FT_DLLNAME = "ftfpcp.dll";
        internal const string SX_DLLNAME = "SxJcp32.dll";

        //spawtment
        internal const int G_APARTMENT_UNKNOWN = -1;
        internal const int G_APARTMENT_THREAD = 0;  //STA
        internal const int G_SINGLE_THREAD = 1;     //MTA

        //mutex
        internal const string PrintER_MUTEX = "FP32LLAN_201009101431307";// 回転印字実行時のタイマの１つにはこの文字列を入れるように変更

        //FP印字USING mutex
        internal const string FP_PrintER_USING_MUTEX = "FP_PrintER_USING_OPOS_";

        //dアドレス(サイズ)
        internal const int IPADDR_MAX = 32;

        //drawer
        internal const string DRAWERSTATUS_SHARE = "SharedMemoryForDrawerStatus20080918"; // 共有メモリ名
        internal const string DRAWERSTATUS_MUTEX = "MappingDrawerStatus20080918"; // ミューテックス文字列
        internal const string DRAWERSTATUS_LANDLLSTART = "LanDllStart201411141700"; // LAN通信監視DLL起動フラグ
        internal const string DRAWERSTATUS_PrintERSOOPEN = "PrinterSOOpen201411141700"; // PrinterSOのデバイスオープン状態
        internal const string DRAWERSTATUS_DRAWERSO1OPEN = "DrawerSO1Open201411141700"; // DrawerSO1のデバイスオープン状態
        internal const string DRAWERSTATUS_DRAWERSO2OPEN = "DrawerSO2Open201411141700"; // DrawerSO2のデバイスオープン状態

        //wine用(FP560II)
        internal const int G_FARM_BLOCKSIZE =   5120;
        internal const int G_FARM_FILESIZE =   524880;
        /// <summary>
        /// Progress checkpoints rise 0, 4, 8, 98 and 100, leaving 8 to 98 for the data transfer
        /// itself.
        /// </summary>
        internal const int G_FARM_PROG_START  =  0    ;                      // 進捗率(START)
        internal const int G_FARM_PROG_COMMANDSTART  =  4    ;               // 進捗率(ダウンロード指示後)
        internal const int G_FARM_PROG_DATASIZESTART  =  8    ;              // 進捗率(データサイズ)
        internal const int G_FARM_PROG_END   =  98   ;                       // 進捗率(END)
        internal const int G_FARM_PROG_COMPLETE =  100  ;                    // 進捗率(COMPLETE)

        // 更新バージョン比較用
        internal const int OPOS_CFV_FIRMWARE_OLDER = 1;                 // 古いバージョンが接続されている。(連結しない)	更新失敗
        internal const int OPOS_CFV_FIRMWARE_SAME = 2;                  // 同じバージョンが接続されていた。(連結しない)	更新失敗
        internal const int OPOS_CFV_FIRMWARE_NEWER = 3;                 // 新しいバージョンが接続された。(連結しない)	更新成功
        internal const int OPOS_CFV_FIRMWARE_UNKNOWN = 5;               // バージョン取得に失敗した					状態不明

        /// <summary>
        /// Nested inside an internal class, so although it is declared public it is visible only
        /// within this assembly. Its numbers differ from the G_STATUS codes: 3 is COVEROPEN here
        /// but G_STATUS_RECNEAREND there. Only OVERHEAT matches a separate constant,
        /// G_ERROR_OVERHEAT.
        /// </summary>
        public enum G_ERROR
        {
            NOERROR = 0,
            RECPAPEREND = 1,
            COVEROPEN = 3,
            FATAL = 4,
            OFFLINE = 5,
            BLACKMARK = 6,
            CUTTERJAM = 7,
            TIMEOUT = 10,
            OVERHEAT = 104
        }

    }
}
