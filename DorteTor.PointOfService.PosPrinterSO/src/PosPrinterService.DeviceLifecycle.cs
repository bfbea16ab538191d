/*
 * Implements the claim, open, close, enable and disable lifecycle of a receipt-only printer
 * service object, plus data validation, event freezing and health checks. Open reads the device
 * configuration into the shared `inf` settings and `m_*` fields, builds `m_pRj` from them, derives
 * more values and hooks power-mode events; Close reverses this. Claim takes exclusive rights
 * through `m_rjCol`, and Release first disables the device if needed. DoDeviceEnabled(true)
 * re-reads the configuration, connects through `m_comm`, resets the printer with retries, starts
 * the send and event threads and sends an initialization token. DoDeviceEnabled(false) tears these
 * down in the reverse order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

using Microsoft.PointOfService;

namespace DorteTor.PointOfService.PosPrinterSO
{

 
    /// <summary>
    /// FP　POSPrinter Service Object クラス
    /// </summary>
    public partial class PosPrinterService : PosPrinter
    {
        /// <summary>
        /// 規定外のメソッド以外から呼び出すのではない
        /// データバリデート処理
        /// </summary>
        /// <param name="station">送出ページ</param>
        /// <param name="data">データ名</param>
        public override void ValidateData(PrinterStation station, string data)
        {
            // `szProc` is both the log tag and the prefix of every exception message and result
            // code set by this method.
            string szProc = "CPOSPrinter::ValidateData";
            LogManager.ENTERIN(szProc);
            LogManager.ENTERIN(string.Format("  Param:   Station is {0}, data is {0}", station, data));

            //クローズ中ではないか
            if (this.State == ControlState.Closed)
                throw new PosControlException(szProc + ":Close Check", SetResultCode(ErrorCode.Closed, szProc));
            //排他権利をもっているか
            if (this.Claimed == false)
                throw new PosControlException(szProc + ":Claim Check Error", SetResultCode(ErrorCode.NotClaimed, szProc));
            //動作可能状態か
            if (this.DeviceEnabled == false)
                throw new PosControlException(szProc + ":DeviceEnabled Check Error", SetResultCode(ErrorCode.Disabled, szProc));

            //引数　stationがPrinterStation.Receipt以外であった
            switch (station) 
            	{ 
                // Only the receipt station is accepted, and only when the receipt capability flag
                // is set; any other station fails with Illegal.
                case (PrinterStation.Receipt):
                    //引数　データチェック
                    if (!m_CapRecPresent)
                        throw new PosControlException(szProc + ":CapRecPresent parameter error", SetResultCode(ErrorCode.Illegal, szProc));
                        break; 
           		default: 
                     throw new PosControlException(szProc + ":station parameter error", SetResultCode(ErrorCode.Illegal, szProc));
            	} 

            //ここより始まるのはの共通処理
            int iRV;

            // The text is converted to bytes under the current `m_BinaryConversion` setting, so
            // the same string can yield different bytes depending on that property.
            byte[] binData = ConvertStringToBinaryData(data, m_BinaryConversion);

            // The device object judges the escape sequences and returns a small status code, which
            // is then mapped to a POS result.
            iRV = m_pRj.ValidateData(station, binData);
            switch (iRV)
            {
                case 0:     // OK
                    SetResultCode(ErrorCode.Success, szProc);
                    break;

                // Code 1 becomes Illegal, meaning a parameter out of range.
                case 1:     // アウトレンジ
                    throw new PosControlException(szProc + ":Sequence parameter out of range", SetResultCode(ErrorCode.Illegal, szProc));

                // Code 2 and any unknown code both fall through to Failure, so new codes from the
                // device are reported as unsupported sequences.
                case 2:     // 未サポート関数
                default:
                     throw new PosControlException(szProc + ":Unsupported escape sequence", SetResultCode(ErrorCode.Failure, szProc));
            }
        }

        /// <summary>
        /// 排他権利要求メソッド
        /// </summary>
        /// <param name="timeout">指定待ち時間</param>
        public override void Claim(int timeout)
        {
            // Claim succeeds at once when this instance already holds the claim, so repeated calls
            // are harmless and do not reacquire. A timeout of -1 waits without limit. Any other
            // negative value, for example -5, is rejected as Illegal before `m_rjCol.Claim` is
            // tried.
            string szProc = "CPOSPrinter::Claim";
            LogManager.ENTERIN(szProc);
            LogManager.ENTERIN(string.Format("  Param:   Timeout is {0}", timeout));

            //クローズ中ではないか
            if (this.State == ControlState.Closed)
                throw new PosControlException(szProc + ":Close Check", SetResultCode(ErrorCode.Closed, szProc));

            //既にClaimしていないか
            if (this.m_Claimed == true)
            {
                SetResultCode(ErrorCode.Success, szProc);
                return;
            }

            //Timeoutの制限
            if (timeout < 0 && timeout != -1)
                throw new PosControlException(szProc + ":Claim Check Error", SetResultCode(ErrorCode.Illegal, szProc));

            //排他権利の取得要求
            if (m_rjCol.Claim(timeout, this) == false)
                throw new PosControlException(szProc + ":Failure to acquire exclusive rights", SetResultCode(ErrorCode.Timeout, szProc));

            // 排他権利
            m_rjCol.m_PowerState = PowerState.Online;
            // The local claim flag is set only after the shared collector has granted the claim
            // and its power state has been set to Online.
            this.m_Claimed = true;

            SetResultCode(ErrorCode.Success, szProc);
            return;
        }
        /// <summary>
        /// 状態Closeのメソッド
        /// </summary>
        public override void Close()
        {
            // Close is allowed only from a state other than Closed, Busy or Error. A held claim is
            // released first, which also disables an enabled device, before `m_pRj` is dropped.
            string szProc = "CPOSPrinter::Close";
            LogManager.ENTERIN(szProc);

            //クローズ中ではないか
            if (this.State == ControlState.Closed)
                throw new PosControlException(szProc + ":Close Check", SetResultCode(ErrorCode.Closed, szProc));

            //ビジー中ではないか
            if (this.State == ControlState.Busy)
                throw new PosControlException(szProc + ":Busy Check", SetResultCode(ErrorCode.Busy, szProc));

            //エラー中ではないか
            if (this.State == ControlState.Error)
                throw new PosControlException(szProc + ":Error Check", SetResultCode(ErrorCode.Busy, szProc));

            //claimしている場合 release
            if (this.m_Claimed == true)
                this.Release();

            this.m_pRj = null;

            // Removing a newly created delegate works because delegate equality compares target
            // and method, so this undoes the subscription made in Open.
            Microsoft.Win32.SystemEvents.PowerModeChanged -= new Microsoft.Win32.PowerModeChangedEventHandler(OnSuspend); // サスペンド・復帰イベントハンドリング削除

            //状態Close
            this.m_State = ControlState.Closed;

            SetResultCode(ErrorCode.Success, szProc);
            return;
        }
        /// <summary>
        /// 状態Idleのメソッド
        /// </summary>
        public override void Open()
        {
            // Open works only from Closed. The configuration is read before `m_pRj` is built from
            // `inf`, and GetOtherData runs after that because it calls into `m_pRj` and uses the
            // line values GetXmlData stored.
            string szProc = "CPOSPrinter::Open";
            LogManager.ENTERIN(szProc);
            if (this.m_State == ControlState.Closed)
            {
                //XMLの解析
                GetXmlData(ref this.inf);
                
                //デバイスの初期化
                this.m_pRj = new RJDevice(this, this.inf, this.m_comm, null);

                // 初期化設定値を取得する
                this.GetOtherData();
      
                //プロパティー変数の初期化
                m_CapPowerReporting = PowerReporting.Standard;

                // The static system event holds a reference to this instance while it is
                // subscribed, so the subscription lasts from Open to Close; a closed service object
                // can be collected.
                Microsoft.Win32.SystemEvents.PowerModeChanged += new Microsoft.Win32.PowerModeChangedEventHandler(OnSuspend); // サスペンド・復帰イベントハンドリング
                // The state moves to Idle only after every earlier step has finished, so an
                // exception from the configuration read or the device construction leaves the
                // object Closed.
                this.m_State = ControlState.Idle;
            }
            else
            {
                // A second Open while Idle is reported as Illegal, and Open from any other
                // non-closed state as Failure.
                if (m_State == ControlState.Idle)
                    throw new PosControlException(szProc + ":Already DeviceOpen", SetResultCode(ErrorCode.Illegal, szProc));

                throw new PosControlException(szProc + ":Failed DeviceOpen", SetResultCode(ErrorCode.Failure, szProc));
            }
        }

		 /// <summary>
        /// XMLファイルの取得
        /// </summary>
        /// <param name="pIni">FP_INIのポインター</param>
        private void GetXmlData(ref INI_INF pIni)
        {
            // プリンターの通信IF
            pIni.fSerial = (ConfigHolder.Instance(DevicePath).PrinterIF == "SERIAL") ? true : false;
            // Every field of `pIni` and several `m_*` capability fields are filled from the
            // per-device configuration found by `DevicePath`. Numeric values that fail to parse
            // fall back to fixed defaults, so a bad entry never stops Open. The interface flags
            // are exact string matches, so a value that matches none of SERIAL, USB, LAN or
            // PARALLEL leaves all four flags false.
            pIni.fParallel = false;
            pIni.fUSB = (ConfigHolder.Instance(DevicePath).PrinterIF == "USB") ? true : false;
            pIni.fLAN = (ConfigHolder.Instance(DevicePath).PrinterIF == "LAN") ? true : false;				//LANの処理

            //通信ポートの処理
            if (pIni.fUSB == true)
            {
                //USBの時
                string szPort = GetOtherUSBPort();
                // For USB the port string combines the configured port and the value from
                // GetOtherUSBPort, joined by a comma, for example "X,Y".
                pIni.Port = ConfigHolder.Instance(DevicePath).Port + "," + szPort;
            }
            else
                pIni.Port = ConfigHolder.Instance(DevicePath).Port;

            // The parallel flag is cleared at the start and set here, after the port has been
            // chosen, so it plays no part in the USB port branch above.
            pIni.fParallel = (ConfigHolder.Instance(DevicePath).PrinterIF == "PARALLEL") ? true : false;

            //プロトコルの設定
            pIni.Protocol = ConfigHolder.Instance(DevicePath).Protocol;

            //送信タイムアウトの設定
            pIni.SendTimeouts = ConfigHolder.Instance(DevicePath).SendTimeout;


            // ドロワーキックアウト反転の設定
            pIni.fInvertDrawerStatus = (ConfigHolder.Instance(DevicePath).InvertDrawerStatus.Equals("1")) ? true : false;

            //ドロワーパルス幅の設定 
            //XMLに記述されているミリ秒単位をプリンタの単位に変換する
            try
            {
                // A missing or non-numeric on-pulse value gives 20, and the off-pulse below gives
                // 80.
                pIni.DrawerOnPulse = int.Parse(ConfigHolder.Instance(DevicePath).DrawerOnTimer);
            }
            catch (Exception)
            {
                //例外発生時は規定値を設定する
                pIni.DrawerOnPulse = 20;
            }

            //XMLに記述されているミリ秒単位をプリンタの単位に変換する
            try
            {
                pIni.DrawerOffPulse = int.Parse(ConfigHolder.Instance(DevicePath).DrawerOffTimer);
            }
            catch (Exception)
            {
                //例外発生時は規定値を設定する
                pIni.DrawerOffPulse = 80;
            }

            //ドロワーイベントの設定
            //変更無し
            pIni.DrawerEvent = false;

            //スムージングの設定
            //変更無し
            pIni.Smoothing = ConfigHolder.Instance(DevicePath).Smoothing;

            //レシート一行の文字数(常にN2)　
            try
            {
                // An unparsable line width falls back to 48, and the result is also copied into
                // `m_RecLineChars`.
                pIni.lRecLineChars = int.Parse(ConfigHolder.Instance(DevicePath).RecLineChars);
            }
            catch (Exception)
            {
                 //例外発生時は規定値を設定する
                pIni.lRecLineChars = 48;
            }
            // `m_RecLineChars` starts from the configured value, which GetOtherData and the enable
            // path later compare against.
            m_RecLineChars = (int)pIni.lRecLineChars;

            //XMLからRecLineCharsListのコピー
            pIni.RecLineCharsList = ConfigHolder.Instance(DevicePath).RecLineCharsList;
            try
            {
                // A comma list such as "48,57,72" becomes {48, 57, 72}; a single bad entry such as
                // "48,x" makes the whole list fall back to {48, 57, 72}.
                string[] szWords = ConfigHolder.Instance(DevicePath).RecLineCharsList.Split(',');
                m_RecLineCharsList = new List<int>(from x in szWords select Int32.Parse(x)).ToArray();
            }
            catch (Exception)
            {
                //例外発生時は規定値を設定する
                m_RecLineCharsList = new int[3] { 48, 57, 72 };
            }

            //XMLに記述されているドット単位をプリンタの単位に変換する
            try
            {
                // Line height falls back to 24 dots and line spacing to 30 when they cannot be
                // parsed.
                m_RecLineHeight = int.Parse(ConfigHolder.Instance(DevicePath).RecLineHeight);
            }
            catch (Exception)
            {
                //例外発生時は規定値を設定する
                m_RecLineHeight = 24;
            }

            //XMLに記述されているドット単位をプリンタの単位に変換する
            try
            {
                m_RecLineSpacing = int.Parse(ConfigHolder.Instance(DevicePath).RecLineSpacing);
            }
            catch (Exception)
            {
                //例外発生時は規定値を設定する
                m_RecLineSpacing = 30;
            }

            //インク色の取得
            pIni.Color = ConfigHolder.Instance(DevicePath).CapRec2Color;
            // Two-color capability is true only when the color setting is exactly "T".
            m_CapRec2Color = (pIni.Color.Equals("T")) ? true : false;

            //XMLに記述されているドット単位をプリンタの単位に変換する
            try
            {
                // An unparsable line width falls back to 30 here, but the page-mode block below
                // reads the raw configuration string again and does not use this default.
                m_RecLineWidth = int.Parse(ConfigHolder.Instance(DevicePath).RecLineWidth);
            }
            catch (Exception)
            {
                //例外発生時は規定値を設定する
                m_RecLineWidth = 30;
            }

            //XMLに記述されているドット単位をインク色に応じてプリンタの単位に変換する
            {
                // The page-mode area is built by appending a second number to the configured
                // width. The two-color value is half the single-color one. For example, width
                // "576" on a two-color device gives "576,831", so X is 576, Y is 831 and the print
                // area is (0, 0, 576, 831).
                string szLine = ConfigHolder.Instance(DevicePath).RecLineWidth;
                if (m_CapRec2Color)
                {
                    //2色印刷
                    szLine += ",831";
                }
                else
                {
                    //単色印刷
                    szLine += ",1662";
                }
                
                //パラメータを分解し再格納する
                string[] szWords = szLine.Split(',');
                // Unlike the fields above, these conversions have no fallback, so a non-numeric
                // width makes Convert.ToInt32 throw out of GetXmlData.
                m_PageModeArea.X= Convert.ToInt32(szWords[0]);
                m_PageModeArea.Y = Convert.ToInt32(szWords[1]);
                m_PageModePrintArea = new System.Drawing.Rectangle(0, 0, Convert.ToInt32(szWords[0]), Convert.ToInt32(szWords[1]));
            }

            //ブラックマーク有無
            pIni.fBlacMark = (ConfigHolder.Instance(DevicePath).BlackMarkEnabled.Equals("T")) ? true : false;

            // レジスター用キャラクタセットテーブル
            try
            {
                string[] szWords = ConfigHolder.Instance(DevicePath).CodePage.Split(',');
                // When the code-page list cannot be parsed, a fixed list of code pages is used
                // instead; the default code page below falls back to 998.
                m_CharacterSetList = new List<int>(from x in szWords select Int32.Parse(x)).ToArray();
            }
            catch (Exception)
            {
                // XMLに記述されている内容が間違えている場合は、規定値を格納する
                m_CharacterSetList = new List<int>(from x in ("101,102,103,437,850,851,852,857,858,860,863,864,865,866,869,932,998,1252,1258,28592,28597".Split(','))
                                                     select int.Parse(x)).ToArray();
            }

			//デフォルトのレジスタ用キャラクタセットの格納
            try
            {
                m_CharacterSet = int.Parse(ConfigHolder.Instance(DevicePath).DefaultCodePage);
            }
            catch (Exception)
            {
                // XMLに記述されている内容が間違えている場合は、規定値を格納する
                m_CharacterSet = 998;
            }
            //プリンタ本体のキャラクタセットの格納
            pIni.lDefaultCodePage = m_CharacterSet;

            //圧縮通信
            pIni.fDataCompress = (ConfigHolder.Instance(DevicePath).DataCompress.Equals("T")) ? true : false;

            //リカバリーモード
            pIni.fErrorRecoveryMode = (ConfigHolder.Instance(DevicePath).ErrorRecoveryMode.Equals("1")) ? false : true;

            //アパートメント
            pIni.lApartment = 0;    // マルチスレッド

            //レスポンス
            pIni.ComResponse = false;
            // Any response setting beginning with "H" selects the hardware response mode; every
            // other value leaves it false.
            if (ConfigHolder.Instance(DevicePath).ComResponse.StartsWith("H"))
            {
                pIni.ComResponse = true;    // ハードウェア
            }

            //紙切れセンサ有無
            pIni.PNESense = true;
            // The near-end sensor is treated as present unless the setting starts with 'D'. The
            // result also sets the receipt near-end sensor capability.
            if (ConfigHolder.Instance(DevicePath).PNESense[0] == 'D')
            {
                pIni.PNESense = false;
            }
            //紙切れセンサ有無の格納
            m_CapRecNearEndSensor = pIni.PNESense;


            // ユニットＩＤ
            pIni.ID = ConfigHolder.Instance(DevicePath).ID;

            // リセットタイムアウト
            pIni.ResetTimeout = ConfigHolder.Instance(DevicePath).ResetTimeout;

            // 電源ノーティフィケーション
            pIni.PowerOnNotify = ConfigHolder.Instance(DevicePath).PowerOnNotify;

            // プロセスＩＤ
            pIni.ProcessID = ConfigHolder.Instance(DevicePath).ProcessID;

            // 自動カッター
            pIni.CuterMode = ConfigHolder.Instance(DevicePath).CuterMode;

            // リカバリーモード
            pIni.ErrorRecoveryMode = ConfigHolder.Instance(DevicePath).ErrorRecoveryMode;

            // ブラックマーク有無
            pIni.BlackMark = ConfigHolder.Instance(DevicePath).BlackMarkEnabled;

            // ブラックマークフィード&カット
            pIni.BMFeedCut = ConfigHolder.Instance(DevicePath).BMFeedCut;

            // バッチ印刷
            pIni.BatchPrint = ConfigHolder.Instance(DevicePath).BatchPrint;

            //印字プロファイル
            pIni.PrintLevel = ConfigHolder.Instance(DevicePath).PrintLevel;

            //印刷速度
            pIni.PrintSpeed = ConfigHolder.Instance(DevicePath).PrintSpeed;

            //パワーセーブ
            pIni.PowerSave = ConfigHolder.Instance(DevicePath).PowerSave;

            //印字濃度
            pIni.BlackLevel = ConfigHolder.Instance(DevicePath).BlackLevel;

            // プリンタ機番
            pIni.PrinterSerialNo = ConfigHolder.Instance(DevicePath).PrinterSerialNo;

            // 拡張文字セット
            pIni.ExtensionFont = ConfigHolder.Instance(DevicePath).ExtensionFont;

            // AnkCharsSpacing
            pIni.AnkCharsSpacing = ConfigHolder.Instance(DevicePath).AnkCharsSpacing;

            // 2次元ワンカラーバーコード
            pIni.Func2DBarcode = ConfigHolder.Instance(DevicePath).Func2DBarcode;

            // FuncMultifont
            pIni.fFuncMultifont = (ConfigHolder.Instance(DevicePath).FuncMultifont.Equals("1")) ? true : false;

            // Enabling the multifont function also turns on italic capability; disabling it does
            // not turn italic off here.
            if (pIni.fFuncMultifont == true)
                this.m_CapRecItalic = true;

            // デフォルトグレースケール値
            try
            {
                // Only the listed grayscale form values are accepted. For example "8" gives 8,
                // while "32" or an empty value gives 2. The chosen value is copied to
                // `m_GrayScaleNum` on both the normal and the exception path.
                switch (ConfigHolder.Instance(DevicePath).DefaultBmpFormBitmap)
                {
                    case "2":
                    case "4":
                    case "8":
                    case "16":
                    case "102":
                    case "104":
                    case "108":
                    case "116":
                    case "202":
                    case "204":
                    case "208":
                    case "216":
                    case "302":
                    case "304":
                    case "308":
                    case "316":
                        pIni.BmpFormBitmap = int.Parse(ConfigHolder.Instance(DevicePath).DefaultBmpFormBitmap);
                        break;
                    default:
                        pIni.BmpFormBitmap = 2;
                        break;
                }   
                // 機種依存で画像印字を行センド方式にするかを判断するため現在の設定を格納
                this.m_GrayScaleNum = (int)pIni.BmpFormBitmap;
            }
            catch (Exception)
            {
                pIni.BmpFormBitmap = 2;
                // 機種依存で画像印字を行センド方式にするかを判断するため現在の設定を格納
                this.m_GrayScaleNum = (int)pIni.BmpFormBitmap;

            }
            // 小サイズ文字印刷指定モード
            try
            {
                // Small-font mode defaults to 0 when the setting cannot be parsed.
                pIni.BmpFormMultiFont = int.Parse(ConfigHolder.Instance(DevicePath).DefaultBmpFormMultiFont);
            }
            catch (Exception)
            {
                pIni.BmpFormMultiFont = 0;
            }

            // グラフィック処理方式
            pIni.fRasterMode = (ConfigHolder.Instance(DevicePath).RasterMode.Equals("T")) ? true : false;

            // STダイレクト
            pIni.fMultiFontEnabled = (ConfigHolder.Instance(DevicePath).MultiFontEnabled.Equals("T")) ? 1 : 0;

            // 印字開始時の黒マーク検出
            pIni.BMCheckAtPowerOn = ConfigHolder.Instance(DevicePath).BMCheckAtPowerOn;

            // 用紙幅
            try
            {
                // A width outside 208 to 664 is replaced by 640, as is one that cannot be parsed.
                // For example "700" and "abc" both give 640, while "576" is kept.
                long l = int.Parse(ConfigHolder.Instance(DevicePath).PaperWidth);
                if (l < 208 || l > 664)
                    l = 640;
                pIni.PaperWidth = l;
            }
            catch (Exception)
            {
                pIni.PaperWidth = 640;
            }


            // 左マージン
            try
            {
                // Margins outside 10 to 690 become 0, so "5" gives 0 while "50" is kept.
                long l = int.Parse(ConfigHolder.Instance(DevicePath).LeftMargin);
                if (l < 10 || l > 690)
                    l = 0;
                pIni.LeftMargin = l;
            }
            catch (Exception)
            {
                pIni.LeftMargin = 0;
            }

            // 用紙種類
            try
            {
                // Paper type accepts only "48", "49" or "64"; anything else, including "50", gives
                // 48.
                switch (ConfigHolder.Instance(DevicePath).PaperType)
                {
                    case "48":
                    case "49":
                    case "64":
                        pIni.PaperType = int.Parse(ConfigHolder.Instance(DevicePath).PaperType);
                        break;
                    default:
                        pIni.PaperType = 48;
                        break;
                }

            }
            catch (Exception)
            {
                pIni.PaperType = 48;
            }

            // 用紙払い出し単位設定
            pIni.RollPaperUnit = ConfigHolder.Instance(DevicePath).RollPaperUnit;

            // 用紙払い出し単位設定（用紙排出イベント時）
            pIni.RollPaperUnitPE = ConfigHolder.Instance(DevicePath).RollPaperUnitPE;

            // エラーアラート
            pIni.ErrorAlert = ConfigHolder.Instance(DevicePath).ErrorAlert;

            // ブザー発生間隔
            pIni.BuzzerInterval = ConfigHolder.Instance(DevicePath).BuzzerInterval;

            // ブザー発生回数
            pIni.BuzzerRepetition = ConfigHolder.Instance(DevicePath).BuzzerRepetition;

            // カバーOPEN/CLOSE時のカット
            pIni.CutAtCoverClose = ConfigHolder.Instance(DevicePath).CutAtCoverClose;

            // 紙切れ検出までの紙送り量
            pIni.PNELength = ConfigHolder.Instance(DevicePath).PNELength;

            // 搬送用カットコマンドのみをカット命令扱いとする
            pIni.DependCutCommand = ConfigHolder.Instance(DevicePath).DependCutCommand;

            // ISO88598言語仕様
            pIni.LanguageSpec = ConfigHolder.Instance(DevicePath).LanguageSpec;

            // FuncLanguageSpec
            pIni.FuncLanguageSpec = ConfigHolder.Instance(DevicePath).FuncLanguageSpec;

            // 自動ハンギング
            pIni.AutoLogoPrint = ConfigHolder.Instance(DevicePath).AutoLogoPrint;

            // 搬送用自動ハンギング
            pIni.TofatAutoLogo = ConfigHolder.Instance(DevicePath).TofatAutoLogo;

            // フォントタイプフェイス
            pIni.FontTypeface = ConfigHolder.Instance(DevicePath).FontTypeface;

            // 行センド印字の規定値設定
            string szWorkAutoAlignment = ConfigHolder.Instance(DevicePath).AutoAlignment;
            // An empty alignment setting stays empty. A non-empty one is kept only if it contains
            // "D", otherwise it is replaced by "E". For example "XD" is kept and "X" becomes "E".
            if (szWorkAutoAlignment != String.Empty)
            {
                if (szWorkAutoAlignment.Contains("D") == false)
                {
                    szWorkAutoAlignment = "E";
                }
            }
            pIni.AutoAlignment = szWorkAutoAlignment;

            // RSSバーコード
            pIni.fFuncRSS = (ConfigHolder.Instance(DevicePath).FuncRSS.Equals("1")) ? true : false;

            // QRコード無効
            pIni.fFuncDisableQR = (ConfigHolder.Instance(DevicePath).FuncDisableQR.Equals("1")) ? true : false;
            
            #region 機能拠点対応（漢字・半角英数字混在/英字・数字専用/フォント選択）
            // 機能拠点対応（漢字・半角英数字混在/英字・数字専用/フォント選択）

            // ECグレースケール対応
            pIni.fFuncGrayScale = (ConfigHolder.Instance(DevicePath).FuncGrayScale.Equals("1")) ? true : false;

            // The font list depends on both flags: with multifont on, the English-font flag
            // selects a pair of Latin typefaces and otherwise a pair of Japanese typefaces. With
            // multifont off, the list is left as it was and grayscale is forced off whatever its
            // own setting.
            pIni.fFuncEnFontList = (ConfigHolder.Instance(DevicePath).FuncEnFontList.Equals("1")) ? true : false;

            if (pIni.fFuncMultifont) 
            {
                if (pIni.fFuncEnFontList) 
                {
                    m_FontTypefaceList = new string[] { "Arial", "Times New Roman" };
                }
                else 
                {
                    m_FontTypefaceList = new string[] { "ＭＳ ゴシック", "ＭＳ 明朝" };
                }
            }
            else
            {
                pIni.fFuncGrayScale = false;
            }


            #endregion
            #region 2024年秋改正対応
            // 2024年秋改正対応

            // LANストラクチャーの拡張対応
            pIni.fFuncExLan = (ConfigHolder.Instance(DevicePath).FuncExLan.Equals("1")) ? true : false;

            // 1行の字数（通信インターフェイス毎）
            if ( m_SemaphoreDeviceName.Contains("FP32LSER") ||
                 m_SemaphoreDeviceName.Contains("FP32LPAR") ||
                 m_SemaphoreDeviceName.Contains("FP32LLAN") ||
                 m_SemaphoreDeviceName.Contains("FP32LUSB")
                )
            {
                bool fAscii;
                fAscii = pIni.IsAsiaLang();

                string szLineCharsList = string.Join(",", m_RecLineCharsList);

                // For devices whose semaphore name contains one of the four listed substrings, the
                // joined line-width list must match one of these pairs (when IsAsiaLang is true)
                // or triples (when false). For example, with IsAsiaLang true, "48,57" is kept, but
                // "48,57,72" does not match and is reset to {48, 57, 72}.
                if (( ( fAscii ) &&(szLineCharsList.Equals( "53,64"     )) ) ||
                       ( (!fAscii) &&(szLineCharsList.Equals( "53,64,80"  )) ) ||                      
                       ( ( fAscii ) &&(szLineCharsList.Equals( "48,57"     )) ) ||
                       ( (!fAscii) &&(szLineCharsList.Equals( "48,57,72"  )) ) ||
                       ( ( fAscii ) &&(szLineCharsList.Equals( "42,51"     )) ) ||
                       ( (!fAscii) &&(szLineCharsList.Equals( "42,51,64"  )) ) ||
                       ( ( fAscii ) &&(szLineCharsList.Equals( "36,43"     )) ) ||
                       ( (!fAscii) &&(szLineCharsList.Equals( "36,43,54"  )) ) ||  
                       ( ( fAscii ) &&(szLineCharsList.Equals( "35,42"     )) ) ||
                       ( (!fAscii) &&(szLineCharsList.Equals( "35,42,52"  )) ) ||
                       ( ( fAscii ) &&(szLineCharsList.Equals( "32,38"     )) ) ||
                       ( (!fAscii) &&(szLineCharsList.Equals( "32,38,48"  )) ) ||
                       ( ( fAscii ) &&(szLineCharsList.Equals( "30,36"     )) ) ||
                       ( (!fAscii) &&(szLineCharsList.Equals( "30,36,45"  )) ) )
                {
                     // A matching list is left unchanged.
                     ;
                }
                else
                {
                    // RecLineCharsを固定
                    try
                    {
                        string[] szWords = "48,57,72".Split(',');

                        m_RecLineCharsList = new List<int>(from x in szWords select Int32.Parse(x)).ToArray();
                    }
                    catch (Exception)
                    {
                        //例外発生時は規定値を設定する
                        m_RecLineCharsList = new int[3] { 48, 57, 72 };
                    }
                }
 
            }


            // The first entry of the list becomes `LineChars`, so {48, 57, 72} gives "48". An
            // empty array falls back to the raw configuration string.
            if (m_RecLineCharsList.Length != 0)
                pIni.LineChars = m_RecLineCharsList[0].ToString();
            else 
                 pIni.LineChars = ConfigHolder.Instance(DevicePath).RecLineCharsList;
            #endregion


            #region その他見直し
            // その他見直し

            // カット後ブザーO
            pIni.BuzzerAfterCut = ConfigHolder.Instance(DevicePath).BuzzerAfterCut;



            // 機能拠点対応
            pIni.fFuncBluetooth = (ConfigHolder.Instance(DevicePath).FuncBluetooth.Equals("1")) ? true : false;
          

            #endregion

            #region 機能2025年春改正対応
            // 機能2025年春改正対応


            // FuncDPI
            pIni.FuncDPI = ConfigHolder.Instance(DevicePath).FuncDPI;

            // 用紙排出センサ
            pIni.PaperOutSensor = ConfigHolder.Instance(DevicePath).PaperOutSensor;

            // 用紙排出センサE時のブザー鳴動
            pIni.PaperOutBuzzer = ConfigHolder.Instance(DevicePath).PaperOutBuzzer;

            #endregion
            return;
        }

        //XMLファイルから取得した以外の情報を初期化
        private void GetOtherData()
        {
            // **********************************
            // 横倒し可能は字数及び行数
            // **********************************
            m_RecSidewaysMaxChars = m_pRj.GetSidewaysMaxChars(inf.LineChars, m_RecLineChars);
            // This needs `m_pRj` to exist and GetXmlData to have set `inf.LineChars`,
            // `m_RecLineChars`, `m_RecLineHeight` and `m_RecLineSpacing`, so it must follow both
            // in Open.
            m_RecSidewaysMaxLines = m_pRj.GetSidewaysMaxLines(inf.LineChars, m_RecLineChars, m_RecLineHeight, m_RecLineSpacing);

            // **********************************
            // 用紙カット可能行数
            // **********************************
            m_RecLinesToPaperCut = m_pRj.GetRecLinesToPaperCut(m_RecLineSpacing);
        }

        /// <summary>
        /// 排他権利解除メソッド
        /// </summary>
        public override void Release()
        {
            // Release rejects Closed, Busy and Error states. It disables an enabled device before
            // checking the claim, so a call without a claim still disables the device before
            // failing with Illegal.
            string szProc = "CPOSPrinter::Release";
            LogManager.ENTERIN(szProc);

            //クローズ中ではないか
            if (this.State == ControlState.Closed)
                throw new PosControlException(szProc + ":Close Check", SetResultCode(ErrorCode.Closed, szProc));

            //ビジー中ではないか
            if (this.State == ControlState.Busy)
                throw new PosControlException(szProc + ":Busy Check", SetResultCode(ErrorCode.Busy, szProc));

            //エラー中ではないか
            if (this.State == ControlState.Error)
                throw new PosControlException(szProc + ":Error Check", SetResultCode(ErrorCode.Failure, szProc));

            //動作可能になっているか
            if (this.m_DeviceEnabled == true)
                this.DoDeviceEnabled(false);

            //既にClaimしていないか
            if (this.m_Claimed == false)
                throw new PosControlException(szProc + ":Failure to acquire exclusive rights", SetResultCode(ErrorCode.Illegal, szProc));

            // 排他権利
            m_rjCol.Release(this);
            // The local claim flag is cleared only after `m_rjCol` has released the exclusive
            // rights.
            this.m_Claimed = false;
            
            SetResultCode(ErrorCode.Success, szProc);
            return;
        }

        /// <summary>
        /// 動作可能も動作不能もスワップするメソッド
        /// </summary>
        /// <param name="fVal"></param>
        private void DoDeviceEnabled(bool fVal)
        {
            // Switches the device between enabled and disabled. A request for the current state
            // returns Success before the Busy check, so it succeeds even while Busy.
            string szProc = "CPOSPrinter::DoDeviceEnabled";
            LogManager.ENTERIN(szProc);
            LogManager.ENTERIN(string.Format("  Param:   Number is {0}", fVal));

            long lResult = 0;

            //クローズ中ではないか
            if (this.State == ControlState.Closed)
                throw new PosControlException(szProc + ":Close Check", SetResultCode(ErrorCode.Closed, szProc));

            //動作可能動作不能状態が同じだったら早くもどる 
            if (this.m_DeviceEnabled == fVal)
            {
                SetResultCode(ErrorCode.Success, szProc);
                return;
            }

            //ビジー中ではないか
            if (this.State == ControlState.Busy)
                throw new PosControlException(szProc + ":Busy Check", SetResultCode(ErrorCode.Busy, szProc));

            //動作可能状態
            if (fVal)
            {
                //XMLファイルを取り込む
                GetXmlData(ref this.inf);

                //LAN/USBだったら
                if (inf.fLAN == true || inf.fUSB == true)
                {
                    //非同期でCTSのチェック
                    AsyncOutputMonitor.Instance(DevicePath).MakeCTSCheckRequest(DevicePath);

                    // A CTS check request is made for LAN and USB and a DSR check otherwise. The
                    // wait on the response server is 1000 ms for USB and 100 ms in the other
                    // cases.
                    if (inf.fUSB == true)
                    {
                        // シリアル書込み
                        ResponseServer.Instance(DevicePath).WaitOne(1000);
                    }
                    else
                    {
                        // シリアル書込み
                        ResponseServer.Instance(DevicePath).WaitOne(100);
                    }
                    
                }
                else
                {
                    //LAN/USBでなければ非同期でDSRのチェック
                    AsyncOutputMonitor.Instance(DevicePath).MakeDSRCheckRequest(DevicePath);
                    ResponseServer.Instance(DevicePath).WaitOne(100);
                }

                // A nonzero result from the printer replacement check is cast straight to an
                // ErrorCode and thrown before any connection is opened.
                lResult = ExchangePrinterCheckAndDo(inf);
                if (lResult != 0)
                    throw new PosControlException(szProc + ":Printer replacement failed", SetResultCode((ErrorCode)(int)lResult, szProc));

                //ステータス監視クラスの初期化
                m_rjCol.StatusInitialize();
                // The collector is set Online, but the visible `m_PowerState` stays Unknown while
                // power notification is disabled.
                m_rjCol.m_PowerState = PowerState.Online;
                // プロパティ値のPowerStateを初期化
                m_PowerState = (m_PowerNotify == PowerNotification.Disabled) ? PowerState.Unknown : m_rjCol.m_PowerState;

                // COMMONクラスの初期化
                m_comm.StatusInitialize();

                // 回転印刷設定 通常印刷
                m_pRj.m_fRecRotate = false;

                // Recline文字数変更
                if (m_RecLineChars == inf.lRecLineChars)
                    this.DoRecLineChars(inf.lRecLineChars);

                // Reset loop: each pass reconnects, and error-recovery mode exits without checking
                // the reset response. A zero from RestorePrinter(true) exits; USB makes a second
                // call with false. Passes run with `iRetry` 0, 1, 2 and 3, so the fourth failed
                // pass disconnects and throws Failure. There is a 10 ms pause between passes.
                int iRetry = 0;
                while (true)
                {
                    //アクセスの試行
                    m_comm.Connect(inf.Port, inf.Protocol, inf.fParallel, inf.fSerial, inf.fUSB, inf.ID, inf.ResetTimeout);

                    // エラーリカバリモードのときはリセット応答の確認を行わない
                    if (inf.fErrorRecoveryMode == true)
                        break;

                    //通常パラレルの場合受信データをクリアします
                    if (inf.fParallel == true || inf.fUSB == true)
                        m_comm.RecvDataInisitlaize();


                    lResult = m_pRj.RestorePrinter(true);
                    if (lResult == 0)
                        break;
                    
                    //USBだったら再送して送信応答を見る
                    if (inf.fUSB)
                        lResult = m_pRj.RestorePrinter(false);

                    // リトライ上限に達した場合は失敗とする
                    if (iRetry >= 3)
                    {
                    	//切斷
                        m_comm.Disconnect(false);
                        throw new PosControlException(szProc + "Send Reset Command Failed", SetResultCode(ErrorCode.Failure, szProc));
                    }

                    iRetry++;
                    System.Threading.Thread.Sleep(10);
                }

                // スレッド起動
                try
                {
                    //イベントハンドラーを生成する
                    h_Event = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);
                }
                catch (Exception)
                {
                    //切斷
                    m_comm.Disconnect( false );
                    SetResultCode(ErrorCode.Failure, szProc); 
                }

                //イベントスレッドを起動する。
                m_KillEventThread = false;
                // The event thread is only created here; it is started near the end, after the
                // initialization token has been sent and the device is marked enabled.
                try
                {
                    m_EventThread = new System.Threading.Thread(this.DoEventThread);
                }
                catch (Exception)
                {
                    //終了ハンドラーをON
                    m_KillEventThread = true;

                    //イベントスレッドぶち殺し
                    h_Event.Close();
                    h_Event = null;
                    m_comm.Disconnect(false);
                }

                //送信用スレッドを起動
                //同じOutputIDを受けたらライナーとキャッシュを許可しない
                m_comm.m_LastOutputID = m_OutputID;

                // マルチスレッドの開始
                bool bResult = this.m_comm.StartThreadParallel();

                //送信用トークンを生成
                SENDTOKEN pToken = this.m_comm.MakeSendToken(PrinterStation.Receipt,
                                                            this.m_pRj,
                                                            this.m_pRj.ESCCallBack);

                // USB uses its own initialization token variant; both go through
                // PrintHelper_DirectIO on the receipt station.
                if (inf.fUSB == false)
                    m_pRj.AddInitializeToken(pToken);
                else
                    m_pRj.AddInitializeTokenUSB(pToken);

                // 送信
                lResult = this.PrintHelper_DirectIO(PrinterStation.Receipt,
                                                    pToken,
                                                    false);
                // When the initialization send fails, the enable path is unwound in order: the
                // send thread stops, the link drops, stale error events are flushed, the kill flag
                // is raised under its lock and queued events are dequeued. The thread and handle
                // fields are then cleared.
                if (lResult != 0)
                {
                    // エラーの場合はスレッド(借主)を行方不明とさせる

                    // 送信スレッドを終わらせる
                    m_comm.EndThread();

                    // 切斷
                    m_comm.Disconnect(true);

                    // 古いイベントのクリア
                    FlushOutputErrorEvent();

                    // スレッドを起こして通常印刷を監視スレッド
                    lock (m_KillEventThreadCS)
                    {
                        m_KillEventThread = true;
                    }

                    // 解除
                    DoDequeueEvent();
                    
                    m_EventThread = null;
                    h_Event = null;

                    // The device result is mapped to POS codes, and every code except NoHardware
                    // is then reported as Timeout with extended code 0.
                    m_rjCol.MakeErrorResultCode((int)lResult, ref m_ResultCode, ref m_ResultCodeExtended);
                    if ( m_ResultCode != ErrorCode.NoHardware )
                    {
                        m_ResultCode = ErrorCode.Timeout;
                        m_ResultCodeExtended = 0; 
                    }

                    throw new PosControlException(szProc + ":DeviceEnabled=True  print processing failure", SetResultCode(m_ResultCode, szProc));
                }

                // プロパティー変数の初期化
                this.m_FreezeEvents = false;
                // Both freeze flags are cleared along with `m_FreezeEvents`, so events start out
                // unfrozen after each enable.
                this.m_COFreezeEvents = false;
                this.m_SOFreezeEvents = false;

                // 初期化コールバック情報を元に戻す
                this.m_pRj.m_QRErrorLV = 0;             // 誤り訂正レベル
                // These barcode settings are reset to fixed starting values on each enable, so
                // settings from an earlier session do not carry over.
                this.m_pRj.m_MicorQRErrorLV = 0;        // 型番0に対する誤り訂正レベル
                this.m_pRj.m_PDFErrorLV = 1;            // 誤り訂正レベル
                this.m_pRj.m_PDFHVSize = 0;             // 横×縦比
                this.m_pRj.m_PDFSize = 3;               // 最小素表幅
                this.m_pRj.m_PDFMode = 0;               // 基本モード
                this.m_pRj.m_DMVHSize = 0;              // 正方形サイズ

                // 動作可能に設定
                this.m_DeviceEnabled = fVal;

                // ステータス変化イベントの設定(提供型)
                this.m_rjCol.QueryStatusUpdateEvent(this);

                // 通常印刷スレッドを開始させる(提供型)
                this.m_EventThread.Start();

                // その他の設定
                if (m_FlagWhenIdle == true)
                {
                    // A pending idle flag causes a single StatusUpdateEvent, with type 5 and data
                    // 1001, to be queued once the device is running. The flag is then cleared so
                    // that it fires only once.
                    StatusUpdateEvent evt = new StatusUpdateEvent();
                    evt.EventType = 5;
                    evt.Data = 1001;
                    this.DoQueueEvent(evt);
                    this.m_FlagWhenIdle = false;
                }
            }
            else
            {
                //エラー中ではないか
                if (this.State == ControlState.Error)
                    throw new PosControlException(szProc + ":Error Check", SetResultCode(ErrorCode.Failure, szProc));

                // 送信スレッドを終了させる
                m_comm.EndThread();

                // 切断
                m_comm.Disconnect(true);

                // 全スレッドを終了させる(通常印刷)
                lock (m_KillEventThreadCS)
                {
                    // The kill flag is raised under the same lock the failure path uses. The
                    // one-second pause that follows comes before the leftover events are flushed
                    // and dequeued.
                    this.m_KillEventThread = true;
                }
                System.Threading.Thread.Sleep(1000);

                // 残ったデータの削除
                FlushOutputErrorEvent();

                // 解除
                DoDequeueEvent();
                // スレッド変数をクリアする
                this.m_EventThread = null;
                // The enabled flag is cleared last, after threads and connection are torn down, so
                // an exception in between leaves the device marked enabled.
                this.m_DeviceEnabled = fVal;
            }
            SetResultCode(ErrorCode.Success, szProc);
            return;
        }
        /// <summary>
        /// イベントコールバックのメソッド
        /// </summary>
        /// <param name="truth"></param>
        private void DoFreezeEvents(bool truth)
        {
            // Sets the freeze flag under `m_COFreezeEventsCS` and, when freezing, calls
            // DoDequeueEvent. Unfreezing only clears the flag.
            string szProc = "CPOSPrinter::DoFreezeEvents";
            LogManager.ENTERIN(szProc);
            LogManager.ENTERIN(string.Format("  Param:   Parameter is {0}", truth));

            lock (this.m_COFreezeEventsCS)
            {
                this.m_FreezeEvents = truth; 
            }

            //スレッド
            if (this.m_FreezeEvents == true)
                this.DoDequeueEvent();

            SetResultCode(ErrorCode.Success, szProc);

            return; 
        }

        /// <summary>
        /// Reports health from the CTS signal alone: true gives the successful text and false the
        /// offline text. The result code is Success either way, and the signal value is returned.
        /// </summary>
        private bool DoCheckHealthInternal()
        {
            string szProc = "CPOSPrinter::DoCheckHealthInternal";
            LogManager.ENTERIN(szProc);
            
            bool fResult = m_comm.QueryCTSSignal();

            //HealthTextをセットする
            if (fResult == true)
                this.m_CheckHealthText = "Internal HCheck : Successful";
            else
                this.m_CheckHealthText = "Internal HCheck: OFF/OFFLINE";

            LogManager.logger.Info("Prop Set  {0}{1}{2}", "CheckHealthText ", "is ", m_CheckHealthText);
           	
            SetResultCode(ErrorCode.Success, szProc);

            return fResult;
        }

        /// <summary>
        /// External checks are not supported. The method sets only the health text, records Success
        /// and returns false.
        /// </summary>
        private bool DoCheckHealthExternal()
        {
            string szProc = "CPOSPrinter::DoCheckHealthExternal";
            LogManager.ENTERIN(szProc);

            this.m_CheckHealthText = "External HCheck: Not Supported";
            LogManager.logger.Info("Prop Set  {0}{1}{2}", "CheckHealthText ", "is ", m_CheckHealthText);

            SetResultCode(ErrorCode.Success, szProc);

            return false;
        }

        /// <summary>
        /// Interactive checks are likewise unsupported. Callers must use the returned false, not
        /// the result code, to see that no check took place.
        /// </summary>
        private bool DoCheckHealthInteractive()
        {
            string szProc = "CPOSPrinter::DoCheckHealthInteractive";
            LogManager.ENTERIN(szProc);

            this.m_CheckHealthText = "Interactive HCheck: Not Supported";
            LogManager.logger.Info("Prop Set  {0}{1}{2}", "CheckHealthText ", "is ", m_CheckHealthText);

            SetResultCode(ErrorCode.Success, szProc);
            return false;
        }

    }
}
