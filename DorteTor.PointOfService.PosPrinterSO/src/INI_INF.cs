/*
 * Holds one device's setup values as a flat set of auto-properties: port and protocol, interface
 * flags, receipt line widths, drawer pulses, paper, buzzer, logo and font options, and feature
 * switches. Most values are kept as strings, switches as bool, and widths, pulses and code pages
 * as long. No property has validation or a default beyond its type's own, so every string starts
 * as null. The only logic is IsAsiaLang, which classifies the default code page.
 */
using System.Drawing;

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// 機能情報格納クラス
    /// </summary>
    public class INI_INF
    {
        public string Port { get; set; }
        public string SendTimeouts { get; set; }
        public string Protocol { get; set; }
		public string ID { get; set; }
		public string ResetTimeout { get; set; }
        /// <summary>
        /// The four interface flags are independent properties; nothing in this class keeps more
        /// than one of them from being true at once.
        /// </summary>
        public bool fParallel { get; set; }
        public bool fSerial { get; set; }
        public bool fUSB { get; set; }
        public bool fLAN { get; set; }
        public string LineChars { get; set; }
        public long lRecLineChars { get; set; }
        public string RecLineCharsList { get; set; }
        public bool fInvertDrawerStatus { get; set; }
        public long DrawerOnPulse { get; set; }
        public long DrawerOffPulse { get; set; }
        public bool DrawerEvent { get; set; }
        public string Smoothing { get; set; }
        public bool fBlacMark { get; set; }
        public bool fDataCompress { get; set; }
        public bool fErrorRecoveryMode { get; set; }
        public long lApartment { get; set; }
        public bool ComResponse { get; set; }
        public bool PNESense { get; set; }
        public string RegBaseKey { get; set; }
        public string PowerOnNotify { get; set; }
        public string ProcessID { get; set; }
        public string CuterMode { get; set; }
        public string ErrorRecoveryMode { get; set; }
        public string BlackMark { get; set; }
        public string BMFeedCut { get; set; }
        public string BatchPrint { get; set; }
        public string PrintLevel { get; set; }
		public string PrintSpeed { get; set; }
		public string PowerSave { get; set; }
        public string Color { get; set; }
		public string BlackLevel { get; set; }
		public string SerialNo { get; set; }
		public string PrinterSerialNo { get; set; }
		public string RegUserBaseKey { get; set; }
        public string ExtensionFont { get; set; }
        public string AnkCharsSpacing { get; set; }
        public string Func2DBarcode { get; set; }
        public long BmpFormBitmap { get; set; }
        public long BmpFormMultiFont { get; set; }
        public bool fRasterMode { get; set; }
        public long fMultiFontEnabled { get; set; }
        public string BMCheckAtPowerOn { get; set; }
        public string RollPaperUnit { get; set; }
        public string RollPaperUnitPE { get; set; }
        public long PaperWidth { get; set; }
        public long LeftMargin { get; set; }
        public long PaperType { get; set; }
        public string ErrorAlert { get; set; }
        public string BuzzerInterval { get; set; }
        public string BuzzerRepetition { get; set; }
        public string CutAtCoverClose { get; set; }
        public string PNELength { get; set; }
        public string DependCutCommand { get; set; }
        public string FuncLanguageSpec { get; set; }
        public string LanguageSpec { get; set; }
        public string AutoLogoPrint { get; set; }
        public string TofatAutoLogo { get; set; }
        public string FontTypeface { get; set; }
        public string AutoAlignment { get; set; }
        public bool fFuncRSS { get; set; }
        public bool fFuncDisableQR { get; set; }
        public bool fFuncMultifont { get; set; }
        public bool fFuncGrayScale { get; set; }
        public bool fFuncEnFontList { get; set; }
        public bool fFuncExLan { get; set; }
        /// <summary>
        /// Read by IsAsiaLang, which only compares it against fixed values; no member of this class
        /// ever assigns it.
        /// </summary>
        public long lDefaultCodePage { get; set; }
        public string BuzzerAfterCut { get; set; }
        public bool fFuncBluetooth { get; set; }
        public string FuncDPI { get; set; }
        public string PaperOutSensor { get; set; }
        public string PaperOutBuzzer { get; set; }

        /// <summary>
        /// True for code pages 949, 936, 950 and 874, the values the inline notes mark as Korea,
        /// China, Taiwan and Thailand. Code page 103 counts only when AutoAlignment is non-empty,
        /// so 103 with AutoAlignment "" gives false. Because the || chain stops at the first match,
        /// AutoAlignment is read only when the code page is none of the first four; with 103 it
        /// must not be null, or the Length access throws NullReferenceException.
        /// </summary>
        public bool IsAsiaLang()
        {
            return lDefaultCodePage == 949//韓国
                || lDefaultCodePage == 936//中国
                || lDefaultCodePage == 950//台湾
                || lDefaultCodePage == 874//タイ
                || (lDefaultCodePage == 103 && AutoAlignment.Length > 0);//日本
        }
    }
}
