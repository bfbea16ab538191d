using System;
using System.Collections.Generic;
using System.Net; 

using SharedObject;

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// One ConfigHolder exists per device path and is shared by every caller that asks for that
    /// path, so a setting written through one reference is seen by all others for the same device.
    /// </summary>
    public class ConfigHolder
    {
        /// <summary>
        /// コンフィグ情報取得
        /// </summary>
        /// <returns>コンフィグホルダー</returns>
        public static ConfigHolder Instance(string DevicePath)
        {
            // インスタンスを返します。
            if (!catConfigHolder.ContainsKey(DevicePath))
            {
                // Dictionary is not synchronized, so two threads asking for a new path at the same
                // moment can both reach Add, and the second Add throws on the duplicate key.
                catConfigHolder.Add(DevicePath, new ConfigHolder());
            }
            // A path seen for the first time gets an object holding only the constructor defaults;
            // nothing here loads device values into it.
            return catConfigHolder[DevicePath];
        }

        #region デフォルト設定値
        /// <summary>
        /// Every string setting starts as either an empty string or a fixed default, never null, so
        /// callers can compare or split the values without a null check.
        /// </summary>
        private ConfigHolder()
        {
            // 独自項目
            this.Semaphore = "";

            // 装置識別
            this.DevicePath = "";

            // 装置通信情報
            this.Port = "";
            this.PrinterName = "";
            this.PrinterIF = "";
            this.IpAddress = "";
            this.Protocol = "";

            // ログ情報
            this.LogFile = "";
            this.VID = "";
            this.PID = "";
            this.LogFileName = "";
            this.LogFolder = "";
            this.LogLevel = "";

            // 制御情報
            this.OnTimer = "";
            this.OffTimer = "";
            this.DrawerOpenTimeout = "";
            this.DrawerNo = "";

            // 装置情報
            this.Service = "";
            this.Version = "";
            this.Description = "";

            // POS 1.14
            this.SendTimeout = "12000";
            this.InvertDrawerStatus = "0";
            this.Smoothing = "1";
            this.RecLineChars = "48";
            // The comma-separated list is kept as one string; 48 is its first entry and also the
            // RecLineChars default, so the two should be changed together.
            this.RecLineCharsList = "48,57,72";
            this.RecLineHeight = "24";
            this.RecLineSpacing = "30";
            // 576 here equals 48 characters times 12, which suggests a 12-dot character width,
            // while PaperWidth defaults to 640 independently.
            this.RecLineWidth = "576";
            this.CapRec2Color = "T";
            this.BlackMarkEnabled = "F";

            // Comma-separated list with no spaces; DefaultCodePage should name one of these
            // entries, and 998 does.
            this.CodePage = "101,102,103,437,850,851,852,857,858,860,863,864,865,866,869,932,998,1252,1258,28592,28597";
            this.DefaultCodePage = "998";

            this.DataCompress = "F";
            this.ComResponse = "S";
            this.ErrorRecoveryMode = "1";
            this.PowerOnNotify = "1";
            this.PrintLevel = "100";
            this.PrintSpeed = "9";
            this.PNESense = "E";
            this.ID = "";
            // PosPrinter.1.14
            this.BatchPrint = "D";
            this.PrinterSerialNo = "";
            this.DefaultFont = "";
            this.FuncExtensionFont = "0";
            this.ExtensionFont = "0";
            this.AnkCharsSpacing = "0";
            this.FuncFontC = "0";
            this.CutAtCoverClose = "D";
            this.ErrorAlert = "N";
            this.BuzzerInterval = "2";
            this.BuzzerRepetition = "3";
            this.DefaultBmpFormBitmap = "2";
            this.DefaultBmpFormMultiFont = "2";
            this.RasterMode = "F";
            this.FuncDPI = "";
            this.ResetTimeout = "5000";
            this.FontTypeface = "";
            this.AutoAlignment = "";

            this.DrawerOnTimer = "20";
            this.DrawerOffTimer = "80";
            this.ProcessID = "S";
            this.CuterMode = "F";
            this.BMFeedCut = "E";
            this.PowerSave = "S";
            this.BlackLevel = "100";
            this.BMCheckAtPowerOn = "E";
            this.PaperWidth = "640";
            this.LeftMargin = "";
            this.PaperType = "48";
            this.RollPaperUnit = "0";
            this.RollPaperUnitPE = "0";
            this.PNELength = "S";
            this.DependCutCommand = "F";
            this.LanguageSpec = "0";
            this.AutoLogoPrint = "D";
            this.TofatAutoLogo = "11.5";
            this.BuzzerAfterCut = "";
            this.FuncLanguageSpec = "D";
            this.Func2DBarcode = "0";
            this.FuncExLan = "0";
            this.FuncGrayScale = "0";
            this.FuncEnFontList = "0";
            this.FuncMultifont = "0";
            this.MultiFontEnabled = "D";
            // These three are bool while the neighbouring Func flags are strings such as "0", so
            // they are set and read differently.
            this.FuncRSS = false;
            this.FuncDisableQR = false;
            this.FuncBluetooth = false;

            // 制御プログラムパス
            this.PrinterControllerPath = "";
            this.PaperOutSensor = "E";
            this.PaperOutBuzzer = "0";
        }
        #endregion

        #region プロパティ
        public String Semaphore { get; set; }

        // 装置を識別するためのパス
        public String DevicePath { get; set; }

        // 装置通信用ポート
        public String Port { get; set; }

        // プリンター名
        public String PrinterName { get; set; }

        // LAN,Serial,USB
        public String PrinterIF { get; set; }

        // IP address
        public String IpAddress { get; set; }

        // プロトコル
        public String Protocol { get; set; }

        // ロギングファイルのON/OFF
        public String LogFile { get; set; }

        // USBデバイスのVID
        public String VID { get; set; }

        // USBデバイスのPID
        public String PID { get; set; }

        // ロギングファイル名
        public String LogFileName { get; set; }

        // ロギングフォルダー
        public String LogFolder { get; set; }

        // ロギングレベル
        public String LogLevel { get; set; }

        // ドロワオンタイマー時間(単位:ms)
        public String OnTimer { get; set; }

        // ドロワオフタイマー時間(単位:ms)
        public String OffTimer { get; set; }

        // ドロワクローズド・ポーリング コマンド発行間隔(ミリ秒)
        public String DrawerOpenTimeout { get; set; }

        // NLS発行時引数 1
        public String DrawerNo { get; set; }

        // サービス名
        public String Service { get; set; }

        // バージョン
        public String Version { get; set; }

        // 説明
        public String Description { get; set; }

        // Drawer SO settings: drawer sensor available ("T"), device and service object texts
        public String CapStatus { get; set; }
        public String DeviceName { get; set; }
        public String ServiceObjectDescription { get; set; }
        public String DeviceDescription { get; set; }

        // [Property Set, Power Get]  メソッド発行タイムアウト
        public String SendTimeout { get; set; }

        // [PROPERTY BIT][Hard code(0)/Get(1)]  ドロワセンサ受信ビット インバート指定
        public String InvertDrawerStatus { get; set; }

        // [Hard code(1)]  スムージング指定
        public String Smoothing { get; set; }

        // [Power Get] Char pitch in FontB select.
        public String RecLineChars { get; set; }

        // [Power Get] Font spec.
        public String RecLineCharsList { get; set; }

        // [Power Get] Print head size .
        public String RecLineHeight { get; set; }

        // [Power Get] Vertical dot pitch.
        public String RecLineSpacing { get; set; }

        // [Power Get] Print head size .
        public String RecLineWidth { get; set; }

        // [Power Get] 2色印字可否
        public String CapRec2Color { get; set; }

        // [Power Get] ブラックマーク有効/無効
        public String BlackMarkEnabled { get; set; }

        // [Power Get] このプリンタがサポートしているコードページ (CSV)
        public String CodePage { get; set; }

        // [Power Get] COPによって現在設定されているコードページ。
        public String DefaultCodePage { get; set; }

        // [Property Set, Power Get] データ圧縮指定
        public String DataCompress { get; set; }

        // [Power Get] レスポンス指定 (H: ハードウェア)
        public String ComResponse { get; set; }

        // [Property Set, Power Get] エラー時にプリンタ内のバッファを消去するかどうかの設定。
        public String ErrorRecoveryMode { get; set; }

        // [Power Get] 電源通知指定
        public String PowerOnNotify { get; set; }

        // プリント濃度
        public String PrintLevel { get; set; }

        // [Property Set, Power Get] プリンタの性能条件を設定します。
        public String FuncPrintSpeedMAX { get; set; }   // Ver.1.15

        // [Property Set, Power Get] プリンタの性能条件を設定します。
        public String PrintSpeed { get; set; }

        // [Property Set, Power Get] ペーパーエンド検知仕様。
        public String PNESense { get; set; }

        /// <summary>
        /// No default is assigned to SerialNo in the constructor, so unlike the other strings it
        /// starts as null.
        /// </summary>
        public String SerialNo { get; set; }

        // [Power Get]プリンタソフトからのTSIDの要求の操作を指定
        public String ID { get; set; }

        // バッチ印刷
        public String BatchPrint { get; set; }

        public String PrinterSerialNo { get; set; }

        public String DefaultFont { get; set; }

        public String FuncExtensionFont { get; set; }

        public String ExtensionFont { get; set; }

        public String AnkCharsSpacing { get; set; }

        public String FuncFontC { get; set; }

        public String CutAtCoverClose { get; set; }

        // [Power Get]
        public String ErrorAlert { get; set; }

        // ブザー鳴動間隔
        public String BuzzerInterval { get; set; }

        // [Power Get]
        public String BuzzerRepetition { get; set; }

        // [Property Set, Power Get] プリンタの性能条件を設定します。ビットマップ形式の解釈方法
        public String DefaultBmpFormBitmap { get; set; }

        // [Property Set, Power Get] プリンタの性能条件を設定します。マルチフォント形式の解釈方法も可能
        public String DefaultBmpFormMultiFont { get; set; }

        // [Property Set, Power Get] ラスターモード（cgl_PT_Raster or cgl_PT_CBI）が無効になっているかどうかを判定します。
        public String RasterMode { get; set; }

        // マルチフォント有効/無効
        public String MultiFontEnabled { get; set; }

        // [Power Get] リセットコマンドを送信して再送するまでのタイムアウトを設定します。
        public String ResetTimeout { get; set; }

        // FontTypeface を設定します。
        public String FontTypeface { get; set; }

        // [Property Set, Power Get] This is an extension property: DrawerOnTimer control the pulse width for driving Drawer. 
        public String DrawerOnTimer { get; set; }

        // [Property Set, Power Get] This is an extension property: DrawerOffTimer define the interval between 2 pulse of EPSON drawer kick out protocol.
        public String DrawerOffTimer { get; set; }

        public String ProcessID { get; set; }// add for COE1-500

        // カッターモード
        public String CuterMode { get; set; }

        // ブラックマーク部でカット
        public String BMFeedCut { get; set; }

        // パワーセーブ
        public String PowerSave { get; set; }

        // ブラックマーク濃度
        public String BlackLevel { get; set; }

        public String BMCheckAtPowerOn { get; set; }

        // 用紙有効幅(mm)
        public String PaperWidth { get; set; }

        // 左マージン設定
        public String LeftMargin { get; set; }

        // [Property Set, Power Get] 用紙種別
        public String PaperType { get; set; }

        // [Property Set, Power Get] プリンタ上の紙の単位長さを mm 単位で指定します。
        public String RollPaperUnit { get; set; }

        // [Property Set, Power Get] プリンタ上の紙の単位長さを mm 単位で指定します。
        public String RollPaperUnitPE { get; set; }

        // [Property Set, Power Get] 紙の長さが検出モードを指定します。
        public String PNELength { get; set; }

        // [Property Set, Power Get]カットによらない操作をカット指令で行うか指定します
        public String DependCutCommand { get; set; }

        // [Property Set, Power Get] 言語指定して、アプリケーションは日本語文字と文字コードセットを使用します。・
        public String LanguageSpec { get; set; }

        // TOFAT オートロゴプリント
        public String AutoLogoPrint { get; set; }

        // Auto Logo 印刷 TOFAT/国際願い
        public String TofatAutoLogo { get; set; }

        // カット時ブザー
        public String BuzzerAfterCut { get; set; }

        // 文字列印刷を正しいエリアの印刷位置に変更
        public String AutoAlignment { get; set; }

        // 画像解像度自動判定機能
        public String FuncDPI { get; set; }

        // 2次元バーコード印刷有無 0:無効 1:有効
        public String Func2DBarcode { get; set; }

        // 言語指定
        public String FuncLanguageSpec { get; set; }

        // Bluetooth対応フラグ
        public bool FuncBluetooth { get; set; }

        // GS1DataBar印刷可/不可指定フラグ
        public bool FuncRSS { get; set; }

        // QRコード印刷可/不可指定フラグ
        public bool FuncDisableQR { get; set; }

        // マルチフォント対応フラグ
        public String FuncMultifont { get; set; }

        // グレースケール有無
        public String FuncGrayScale { get; set; }

        // 英語フォント指定
        public String FuncEnFontList { get; set; }

        // 拡張言語フォント指定
        public String FuncExLan { get; set; }

        // exe パス
        public string PrinterControllerPath { get; set; }

        // 用紙切れセンサー
        public String PaperOutSensor { get; set; }

        public String PaperOutBuzzer { get; set; }
        #endregion

        #region メソッド
        /// <summary>
        /// 装置IFをConnectionInterface型で返却します。
        /// </summary>
        /// <returns>IF</returns>
        public SharedObject.ConnectionInterface GetPrinterIF()
        {
            // Matching is exact and case-sensitive, so "usb" or "Serial" falls through to the
            // default branch.
            switch(this.PrinterIF)
            {
                case "USB":
                    return ConnectionInterface.USB;
                case "LAN":
                    return ConnectionInterface.LAN;
                case "SERIAL":
                    return ConnectionInterface.SERIAL;
                // Empty, null or unknown values are treated as USB rather than rejected, so a
                // mistyped interface silently selects USB.
                default:
                    return ConnectionInterface.USB;
            }
        }

        /// <summary>
        /// IPアドレスをIPAddress型で返却
        /// </summary>
        /// <returns>IP Address</returns>
        public IPAddress GetIPAddress()
        {
            // IPAddress.Parse throws on the default empty string or any malformed text, so callers
            // must set IpAddress first or handle the exception.
            return IPAddress.Parse(this.IpAddress);
        }
        #endregion

        /// <summary>
        /// Static, so entries live for the whole process and are never removed.
        /// </summary>
        private static Dictionary<string, ConfigHolder> catConfigHolder = new Dictionary<string, ConfigHolder>();
    }
}
