/*
 * Holds only compile-time constants, grouped by comment, giving numeric codes for printer
 * stations, character sets, measurement units, colors, cartridge states, barcode symbologies,
 * bitmap and rotation options, paper feed, status update events and extended error results. The
 * class has no members other than internal const fields, so other code in the assembly reads them
 * by name and the compiler inlines each value where it is used. Several names share one value as
 * aliases, and many groups use powers of two, so values can be combined with bitwise OR and tested
 * one flag at a time.
 */
namespace DorteTor.PointOfService.PosPrinterSO
{
    class OposPtrHeader
    {
        // MapMode
        // S_ValueのPropertyで使う
        internal const long PTR_S_JOURNAL = 1; // ジャーナル
        internal const int PTR_S_RECEIPT = 2; // レシート
        internal const long PTR_S_SLIP = 4; // スリップ
        internal const long PTR_S_JOURNAL_RECEIPT = 3; // ジャーナルとレシート
        internal const long PTR_S_JOURNAL_SLIP = 5; // ジャーナルとスリップ
        internal const long PTR_S_RECEIPT_SLIP = 6; // レシートとスリップ
        /// <summary>
        /// The two-station values add 32768 to a pair value: 32771 = 32768 + 3, 32773 = 32768 + 5
        /// and 32774 = 32768 + 6, so masking with 7 gives back the station bits, for example 32773
        /// &amp; 7 = 5.
        /// </summary>
        internal const long PTR_TWO_RECEIPT_JOURNAL = 32771; // ジャーナルとレシート
        internal const long PTR_TWO_SLIP_JOURNAL = 32773; // ジャーナルとスリップ
        internal const long PTR_TWO_SLIP_RECEIPT = 32774; // レシートとスリップ

        // Contract ControlかCharacterSetで使う
        internal const long PTR_CCS_ALPHA = 1;
        internal const long PTR_CCS_ASCII = 998;
        internal const long PTR_CCS_KANA = 10;
        internal const long PTR_CCS_KANJI = 11;
        internal const long PTR_CCS_UNICODE = 997;
        internal const long PTR_CS_UNICODE = 997;
        internal const long PTR_CS_ASCII = 998;
        internal const long PTR_CS_WINDOWS = 999;
        internal const long PTR_CS_ANSI = 999;
        /// <summary>
        /// The EL values count upward from none at 1 to fatal at 3.
        /// </summary>
        internal const long PTR_EL_NONE = 1;
        internal const long PTR_EL_RECOVERABLE = 2;
        internal const long PTR_EL_FATAL = 3;

        // MAP_MODEで使う
        internal const long PTR_MM_DOTS = 1;
        internal const long PTR_MM_TWIPS = 2;
        internal const long PTR_MM_ENGLISH = 3;
        internal const long PTR_MM_METRIC = 4;

        // PTR_COLOR
        internal const long PTR_COLOR_PRIMARY = 1;
        internal const long PTR_COLOR_CUSTOM1 = 2;
        internal const long PTR_COLOR_CUSTOM2 = 4;
        internal const long PTR_COLOR_CUSTOM3 = 8;
        internal const long PTR_COLOR_CUSTOM4 = 16;
        internal const long PTR_COLOR_CUSTOM5 = 32;
        internal const long PTR_COLOR_CUSTOM6 = 64;
        internal const long PTR_COLOR_CYAN = 256;
        internal const long PTR_COLOR_MAGENTA = 512;
        internal const long PTR_COLOR_YELLOW = 1024;
        internal const long PTR_COLOR_FULL = 2147483648;

        // PTR_S_CARTRIDGE_ENABLE
        internal const long PTR_CART_UNKNOWN = 268435456;
        internal const long PTR_CART_OK = 0;
        internal const long PTR_CART_REMOVED = 1;
        internal const long PTR_CART_EMPTY = 2;
        internal const long PTR_CART_NEAREND = 4;
        internal const long PTR_CART_CLEANING = 8;

        // PTR_S_CARTRIDGE_NOTIFY
        internal const long PTR_CN_DISABLED = 0;
        internal const long PTR_CN_ENABLED = 1;

        // Const
        // MAP_MODEで使う
        internal const long PTR_PM_BITMAP = 1; // プリンタがＢＭＰをサポート
        internal const long PTR_PM_BARCODE = 2; // プリンタがバーコードをサポート
        internal const long PTR_PM_BM_ROTATE = 4; // BMPがROTATIONをサポート
        internal const long PTR_PM_BC_ROTATE = 8; // BARCODEがROTATIONをサポート
        internal const long PTR_PM_OPAQUE = 16; // 印刷方向のあるPrinterでOpaqueをサポート

        // PTR_DIRECTION
        internal const long PTR_PD_LEFT_TO_RIGHT = 1;
        internal const long PTR_PD_BOTTOM_TO_TOP = 2;
        internal const long PTR_PD_RIGHT_TO_LEFT = 3;
        internal const long PTR_PD_TOP_TO_BOTTOM = 4;

        // CutMode
        internal const long PTR_CP_FULLCUT = 100;

        // MapMode
        internal const long PTR_PM_PAGE_MODE = 1;
        internal const long PTR_PM_Print_SAVE = 2;
        internal const long PTR_PM_NORMAL = 3;
        internal const long PTR_PM_CANCEL = 4;

        // Const
        internal const int PTR_BC_LEFT = -1;
        internal const int PTR_BC_CENTER = -2;
        internal const int PTR_BC_RIGHT = -3;
        internal const int PTR_BC_TEXT_NONE = -11;
        internal const int PTR_BC_TEXT_ABOVE = -12;
        internal const int PTR_BC_TEXT_BELOW = -13;
        internal const long PTR_BCS_UPCA = 101; // ＵＰＣ－アルファベット
        internal const long PTR_BCS_UPCE = 102; // ＵＰＣ－チャラ
        /// <summary>
        /// EAN and JAN names are aliases for the same values, 103 and 104. RSS-14 and GS1 DataBar
        /// share 131, and RSS-Expanded and GS1 DataBar Expanded share 132, so either name gives an
        /// identical code.
        /// </summary>
        internal const long PTR_BCS_JAN8 = 103; // ＪＡＮ８
        internal const long PTR_BCS_EAN8 = 103; // ＥＡＮ８
        internal const long PTR_BCS_JAN13 = 104; // ＪＡＮ１３
        internal const long PTR_BCS_EAN13 = 104; // ＥＡＮ１３
        internal const long PTR_BCS_TF = 105; // 未使用
        internal const long PTR_BCS_ITF = 106; // ＩＴＦ
        internal const long PTR_BCS_Codabar = 107; // ＮＷ－７
        internal const long PTR_BCS_Code39 = 108; // ＣＯＤＥ３９
        internal const long PTR_BCS_Code93 = 109; // ＣＯＤＥ９３
        internal const long PTR_BCS_Code128 = 110; // ＣＯＤＥ１２８
        internal const long PTR_BCS_UPCA_S = 111; // ＵＰＣ－アルファベット（補助）
        internal const long PTR_BCS_UPCE_S = 112; // ＵＰＣ－チャラ（補助）
        internal const long PTR_BCS_UPCD1 = 113; // ＵＰＣdigit添加
        internal const long PTR_BCS_UPCD2 = 114;
        internal const long PTR_BCS_UPCD3 = 115;
        internal const long PTR_BCS_UPCD4 = 116;
        internal const long PTR_BCS_UPCD5 = 117;
        internal const long PTR_BCS_EAN8_S = 118; // ＥＡＮ８（補助）
        internal const long PTR_BCS_EAN13_S = 119; // ＥＡＮ１３（補助）
        internal const long PTR_BCS_EAN128 = 120; // ＵＣＣ／ＥＡＮ１２８
        internal const long PTR_BCS_OCRA = 121; // 未使用
        internal const long PTR_BCS_OCRB = 122; // 未使用
        internal const long PTR_BCS_Code128_Parsed = 123; // サブセットＢ，Ｃ切替済みバーコード
        internal const long PTR_BCS_RSS14 = 131; // RSS-14
        internal const long PTR_BCS_RSS_EXPANDED = 132; // RSS-Expanded
        internal const long PTR_BCS_GS1DATABAR = 131; // GS1 Databar
        internal const long PTR_BCS_GS1DATABAR_E = 132; // GS1 Databar Expanded
        internal const long PTR_BCS_GS1DATABAR_S = 133; // GS1 Databar Stack
        internal const long PTR_BCS_GS1DATABAR_E_S = 134; // GS1 Databar Expanded Stack
        /// <summary>
        /// Two-dimensional symbologies start at 201, apart from the linear ones at 101 to 134.
        /// </summary>
        internal const long PTR_BCS_PDF417 = 201; // ＰＤＦ４１７
        internal const long PTR_BCS_MAXICODE = 202; // ＭＡＸＩコード
        internal const long PTR_BCS_DATAMATRIX = 203; // データマトリクス
        internal const long PTR_BCS_QRCODE = 204; // ＱＲコード
        internal const long PTR_BCS_UQRCODE = 205; // μＱＲコード
        internal const long PTR_BCS_AZTEC = 206; // アステコード
        internal const long PTR_BCS_UPDF417 = 207; // μPDF417
        internal const long PTR_BCS_OTHER = 501; // ０からランダムに指定した値

        // Const
        internal const long PTR_BM_ASIS = -11; // 文字の下端が印刷位置
        internal const long PTR_BM_LEFT = -1; // 紙の左端が印刷位置
        internal const long PTR_BM_CENTER = -2; // 紙の中央が印刷位置
        internal const long PTR_BM_RIGHT = -3; // 紙の右端が印刷位置

        // Type
        internal const long PTR_BMT_BMP = 1; // ＢＭＰ
        internal const long PTR_BMT_JPEG = 2; // ＪＰＥＧ
        internal const long PTR_BMT_GIF = 3; // ＧＩＦ

        // Rotation
        internal const long PTR_RP_NORMAL = 1; // 0度回転
        internal const long PTR_RP_RIGHT90 = 257; // 右90度回転
        internal const long PTR_RP_LEFT90 = 258; // 左90度回転
        internal const long PTR_RP_ROTATE180 = 259; // 180度回転
        internal const long PTR_RP_BARCODE = 4096; // バーコードも回転（スキャナ制御で使用）
        internal const long PTR_RP_BITMAP = 8192; // ビットマップも回転（スキャナ制御で使用）
        // Position
        internal const long PTR_L_TOP = 1;// 印字開始位置上方向に適用
        internal const long PTR_L_BOTTOM = 2;// 印字開始位置下方向に適用
        // TransactionPrint
        internal const long PTR_TP_TRANSACTION = 11;
        internal const long PTR_TP_NORMAL = 12;

        // MapMode
        internal const long PTR_MF_TO_TAKEUP = 1; // Take-up位置へ紙送り
        internal const long PTR_MF_TO_CUTTER = 2; // Cutter位置へ紙送り
        internal const long PTR_MF_TO_CURRENT_TOF = 4; // Head現在位置と同位置が応答完了
        internal const long PTR_MF_TO_NEXT_TOF = 8; // Head現在位置から60mm上が応答完了

        // PsSize
        internal const long PTR_PS_UNKNOWN = 0;
        internal const long PTR_PS_SIDE1 = 1;
        internal const long PTR_PS_SIDE2 = 2;
        internal const long PTR_PS_OPPOSITE = 3;

        // RuleLineCap
        internal const long PTR_RL_HORIZONTAL = 1; // 横罫線
        internal const long PTR_RL_VERTICAL = 2; // 縦罫線

        // LineStyle
        internal const long PTR_LS_SINGLE_SOLID_LINE = 1; // 実線
        internal const long PTR_LS_DOUBLE_SOLID_LINE = 2; // 二重線
        internal const long PTR_LS_BROKEN_LINE = 3; // 破線
        internal const long PTR_LS_CHAIN_LINE = 4; // 一点鎖線

        // EventSourceID
        internal const long PTR_SUE_COVER_OPEN = 11; // 全Cover open
        internal const long PTR_SUE_COVER_OK = 12; // 全Cover 閉
        internal const long PTR_SUE_JRN_COVER_OPEN = 60; // ﾕｰｻﾞｰCoverのみ open
        internal const long PTR_SUE_JRN_COVER_OK = 61; // ﾕｰｻﾞｰCoverのみ 閉
        internal const long PTR_SUE_REC_COVER_OPEN = 62; // Take-upCoverのみ open
        internal const long PTR_SUE_REC_COVER_OK = 63; // Take-upCoverのみ 閉
        internal const long PTR_SUE_SLP_COVER_OPEN = 64; // SlipCoverのみ open
        internal const long PTR_SUE_SLP_COVER_OK = 65; // SlipCoverのみ 閉
        internal const long PTR_SUE_JRN_EMPTY = 21; // ﾕｰｻﾞｰ用紙なし
        internal const long PTR_SUE_JRN_NEAREMPTY = 22; // ﾕｰｻﾞｰ用紙残少
        internal const long PTR_SUE_JRN_PAPEROK = 23; // ﾕｰｻﾞｰ用紙あり
        internal const long PTR_SUE_REC_EMPTY = 24; // Take-up用紙なし
        internal const long PTR_SUE_REC_NEAREMPTY = 25; // Take-up用紙残少
        internal const long PTR_SUE_REC_PAPEROK = 26; // Take-up用紙あり
        internal const long PTR_SUE_SLP_EMPTY = 27; // Slip用紙なし
        internal const long PTR_SUE_SLP_NEAREMPTY = 28; // Slip用紙残少
        internal const long PTR_SUE_SLP_PAPEROK = 29; // Slip用紙あり
        internal const long PTR_SUE_JRN_CARTRIDGE_EMPTY = 41; // ﾕｰｻﾞｰｲﾝｸ切れ
        internal const long PTR_SUE_JRN_CARTRIDGE_NEAREMPTY = 42; // ﾕｰｻﾞｰｲﾝｸの終り
        internal const long PTR_SUE_JRN_HEAD_CLEANING = 43; // ﾕｰｻﾞｰﾍｯﾄﾞｸﾘｰﾆﾝｸﾞ中
        internal const long PTR_SUE_JRN_CARTRIDGE_OK = 44; // ﾕｰｻﾞｰｲﾝｸ正常
        internal const long PTR_SUE_REC_CARTRIDGE_EMPTY = 45; // Take-upｲﾝｸ切れ
        internal const long PTR_SUE_REC_CARTRIDGE_NEAREMPTY = 46; // Take-upｲﾝｸの終り
        internal const long PTR_SUE_REC_HEAD_CLEANING = 47; // Take-upﾍｯﾄﾞｸﾘｰﾆﾝｸﾞ中
        internal const long PTR_SUE_REC_CARTRIDGE_OK = 48; // Take-upｲﾝｸ正常
        internal const long PTR_SUE_SLP_CARTRIDGE_EMPTY = 49; // Slipｲﾝｸ切れ
        internal const long PTR_SUE_SLP_CARTRIDGE_NEAREMPTY = 50; // Slipｲﾝｸの終り
        internal const long PTR_SUE_SLP_HEAD_CLEANING = 51; // Slipﾍｯﾄﾞｸﾘｰﾆﾝｸﾞ中
        internal const long PTR_SUE_SLP_CARTRIDGE_OK = 52; // Slipｲﾝｸ正常

        internal const long PTR_SUE_IDLE = 1001;

        // Const
        internal const long OPOS_EPTR_COVER_OPEN = 201;
        internal const long OPOS_EPTR_JRN_EMPTY = 202;
        internal const long OPOS_EPTR_REC_EMPTY = 203;
        internal const long OPOS_EPTR_SLP_EMPTY = 204;
        internal const long OPOS_EPTR_SLP_FORM = 205;
        internal const long OPOS_EPTR_TOOBIG = 206;
        internal const long OPOS_EPTR_BADFORMAT = 207;
        internal const long OPOS_EPTR_JRN_CARTRIDGE_REMOVED = 208;
        internal const long OPOS_EPTR_JRN_CARTRIDGE_EMPTY = 209;
        internal const long OPOS_EPTR_JRN_HEAD_CLEANING = 210;
        internal const long OPOS_EPTR_REC_CARTRIDGE_REMOVED = 211;
        internal const long OPOS_EPTR_REC_CARTRIDGE_EMPTY = 212;
        internal const long OPOS_EPTR_REC_HEAD_CLEANING = 213;
        internal const long OPOS_EPTR_SLP_CARTRIDGE_REMOVED = 214;
        internal const long OPOS_EPTR_SLP_CARTRIDGE_EMPTY = 215;
        internal const long OPOS_EPTR_SLP_HEAD_CLEANING = 216;
        internal const long OPOS_ESTATS_ERROR = 280;
        internal const long OPOS_ESTATS_DEPENDENCY = 282;
        internal const long OPOS_EFIRMWARE_BAD_FILE = 281;

        /// <summary>
        /// Power codes run 2001 to 2004. Firmware update codes use 2100 for progress, 2200 for
        /// complete and 2201 to 2205 for other outcomes, with 2205 declared before 2201.
        /// </summary>
        internal const long OPOS_SUE_POWER_ONLINE = 2001;
        internal const long OPOS_SUE_POWER_OFF = 2002;
        internal const long OPOS_SUE_POWER_OFFLINE = 2003;
        internal const long OPOS_SUE_POWER_OFF_OFFLINE = 2004;
        internal const long OPOS_SUE_UF_PROGRESS = 2100;
        internal const long OPOS_SUE_UF_COMPLETE = 2200;
        internal const long OPOS_SUE_UF_COMPLETE_DEV_NOT_RESTORED = 2205;
        internal const long OPOS_SUE_UF_FAILED_DEV_OK = 2201;
        internal const long OPOS_SUE_UF_FAILED_DEV_UNRECOVERABLE = 2202;
        internal const long OPOS_SUE_UF_FAILED_DEV_NEEDS_FIRMWARE = 2203;
        internal const long OPOS_SUE_UF_FAILED_DEV_UNKNOWN = 2204;

        internal const long OPOS_FOREVER = -1; // No timeout for methods and events
    }
}
