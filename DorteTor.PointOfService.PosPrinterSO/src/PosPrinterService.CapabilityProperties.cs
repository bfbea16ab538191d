/*
 * Implements the POS for .NET printer service's read-side properties, the setters that validate or
 * reject new values, the unsupported DrawRuledLine call and a power-mode event handler. Every
 * getter writes one log line with the property name and its backing field's value, then returns
 * that field, with only ServiceObjectVersion and OutputId converting it first; no getter queries
 * the device. The MapMode, PageModeStation, RotateSpecial and journal line setters pass the new
 * value to a Do* helper and store it only if that helper returns without throwing. The journal and
 * slip helpers shown here log their input and then always throw a Failure PosControlException,
 * while DoPageModeStation accepts only the receipt station. OnSuspend forwards suspend and resume
 * notifications to m_comm.
 */
using System;
using System.Drawing;

using Microsoft.PointOfService;

using SharedObject;

namespace DorteTor.PointOfService.PosPrinterSO
{
    public partial class PosPrinterService : PosPrinter
    {
        /// <summary>
        /// 罫線の印刷
        /// </summary>
        /// <param name="station">印刷箇所</param>
        /// <param name="positionList">罫線位置リスト</param>
        /// <param name="lineDirection">罫線の方向</param>
        /// <param name="lineWidth">罫線の幅</param>
        /// <param name="style">罫線のスタイル</param>
        /// <param name="lineColor">罫線の色</param>
        public override void DrawRuledLine(PrinterStation station, string positionList, LineDirection lineDirection, int lineWidth, LineStyle style, int lineColor)
        {
            // MSGHEAD prefixes both the entry log and all three exception messages this method can
            // raise, so each failure can be matched to the log lines written just before it.
            const string MSGHEAD = "CPOSPrinter::DrawRuledLine";

            // The entry and the parameter values are logged before any check, so even a call that
            // is rejected for claim or enable state leaves a record of the arguments it was given.
            LogManager.ENTERIN(MSGHEAD);
            LogManager.ENTERIN(string.Format("  Param:   Station is {0}, PositionList is {1}, LineDirection is {2}, LineWidth is {3}, LineStyle is {4}, LineColor is {5}", station, positionList, lineDirection, lineWidth, style, lineColor));

            // The claim check comes before the enable check, so a caller that has neither claimed
            // nor enabled the device gets NotClaimed rather than Disabled. Reading Claimed goes
            // through the logging getter in this file, so each call also writes a Prop Get line.
            if (!Claimed)
                throw new PosControlException(MSGHEAD + ":Claim Check Error", ErrorCode.NotClaimed);
            // This check is reached only by a claimed caller. When both checks pass, the method
            // still fails: it throws the unconditional unsupported-method exception below, whose
            // error code is whatever SetResultCode returns for Failure with this MSGHEAD. The
            // order therefore gives NotClaimed, then Disabled, then Failure.
            if (!DeviceEnabled)
                throw new PosControlException(MSGHEAD + ":DeviceEnabled Check Error", ErrorCode.Disabled);

            //ドローイングコンポーネントはサポートしないため、常にエラーとする
            throw new PosControlException(MSGHEAD + ":Unsupported method", SetResultCode(ErrorCode.Failure, MSGHEAD));
        }


        /// <summary>
        /// 電源状態変化通知イベント
        /// </summary>
        private void OnSuspend(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
            //電源状態変化を検知した旨のログを出力
            LogManager.logger.Info("電源状態変化を検知");
            //ログ出力が完了するのを待つ
            System.Threading.Thread.Sleep(1000);

            // The handler takes the sender and PowerModeChangedEventArgs that the system
            // power-mode event supplies. Only two modes change anything: Suspend passes true to
            // m_comm.SetPowerOnSuspend and Resume passes false. Any other mode, such as
            // StatusChange, leaves m_comm untouched after the log line and the pause. The
            // one-second Sleep runs on whichever thread raises the event and blocks that thread
            // for the full 1000 ms before the mode is examined.
            if (e.Mode == Microsoft.Win32.PowerModes.Suspend)
                m_comm.SetPowerOnSuspend(true);
            else if (e.Mode == Microsoft.Win32.PowerModes.Resume)
                m_comm.SetPowerOnSuspend(false);
        }

        /// <summary>
        /// Handles a journal letter-quality value by logging it and rejecting it. No value is ever
        /// accepted, so any caller that routes a setting through here sees the property as
        /// unsupported.
        /// </summary>
        private void DoJrnLetterQuality(bool Number)
        {
            // The method name that opens both log lines and the exception message, so a rejected
            // set can be found in the log by this text.
            const string MSGHEAD = "CPOSPrinter::DoJrnLetterQuality";
            // Format for the second log line; the single placeholder receives the rejected value.
            const string PARAMSTR = "  Param:   bool is {0}";

            LogManager.ENTERIN(MSGHEAD);
            // For a bool the explicit ToString gives True or False, the same text string.Format
            // would produce if the value were passed directly as the other helpers do.
            LogManager.ENTERIN(string.Format(PARAMSTR, Number.ToString()));
            // The throw is unconditional and comes before anything is stored, so the caller's
            // state is unchanged. The error code carried by the exception is the value
            // SetResultCode returns for Failure with this MSGHEAD.
            throw new PosControlException(MSGHEAD + ":Unsupported property", SetResultCode(ErrorCode.Failure, MSGHEAD));
        }

        /// <summary>
        /// Handles a journal cartridge color by logging it and always throwing Failure, so the
        /// journal's current cartridge cannot be chosen through this path, whatever CapJrnColor
        /// reports.
        /// </summary>
        private void DoJrnCurrentCartridge(PrinterColors Number)
        {
            const string MSGHEAD = "CPOSPrinter::DoJrnCurrentCartridge";
            const string PARAMSTR = "  Param:   PrinterColors is {0}";

            LogManager.ENTERIN(MSGHEAD);
            // string.Format writes the PrinterColors value through the enum's ToString, so a
            // defined member appears by its name in the log.
            LogManager.ENTERIN(string.Format(PARAMSTR, Number));
            throw new PosControlException(MSGHEAD + ":Unsupported property", SetResultCode(ErrorCode.Failure, MSGHEAD));
        }

        /// <summary>
        /// Handles a journal characters-per-line value. The JrnLineChars setter calls it before
        /// storing, and because it always throws, every width the caller passes is rejected.
        /// </summary>
        private void DoJrnLineChars(int Number)
        {
            const string MSGHEAD = "CPOSPrinter::DoJrnLineChars";
            const string PARAMSTR = "  Param:   int is {0}";

            LogManager.ENTERIN(MSGHEAD);
            // The value is logged before the rejection, so the log keeps the width that was
            // refused.
            LogManager.ENTERIN(string.Format(PARAMSTR, Number));
            throw new PosControlException(MSGHEAD + ":Unsupported property", SetResultCode(ErrorCode.Failure, MSGHEAD));
        }

        /// <summary>
        /// Handles a journal line height for the JrnLineHeight setter. It logs the value and throws
        /// Failure for every input, zero and negative numbers included, since no range is checked
        /// before the throw.
        /// </summary>
        private void DoJrnLineHeight(int Number)
        {
            const string MSGHEAD = "CPOSPrinter::DoJrnLineHeight";
            const string PARAMSTR = "  Param:   int is {0}";

            LogManager.ENTERIN(MSGHEAD);
            LogManager.ENTERIN(string.Format(PARAMSTR, Number));
            throw new PosControlException(MSGHEAD + ":Unsupported property", SetResultCode(ErrorCode.Failure, MSGHEAD));
        }

        /// <summary>
        /// Handles a journal line spacing for the JrnLineSpacing setter with the same
        /// log-then-throw pattern, so no spacing value is ever accepted.
        /// </summary>
        private void DoJrnLineSpacing(int Number)
        {
            const string MSGHEAD = "CPOSPrinter::DoJrnLineSpacing";
            const string PARAMSTR = "  Param:   int is {0}";

            LogManager.ENTERIN(MSGHEAD);
            LogManager.ENTERIN(string.Format(PARAMSTR, Number));
            throw new PosControlException(MSGHEAD + ":Unsupported property", SetResultCode(ErrorCode.Failure, MSGHEAD));
        }

        /// <summary>
        /// Handles a slip letter-quality flag. It logs the flag and always throws Failure,
        /// mirroring the journal helper, so true and false are both rejected.
        /// </summary>
        private void DoSlpLetterQuality(bool Number)
        {
            const string MSGHEAD = "CPOSPrinter::DoSlpLetterQuality";
            const string PARAMSTR = "  Param:   bool is {0}";

            LogManager.ENTERIN(MSGHEAD);
            LogManager.ENTERIN(string.Format(PARAMSTR, Number));
            throw new PosControlException(MSGHEAD + ":Unsupported property", SetResultCode(ErrorCode.Failure, MSGHEAD));
        }

        /// <summary>
        /// Handles a slip cartridge color by logging it and always throwing Failure, so the slip's
        /// current cartridge cannot be changed through this helper.
        /// </summary>
        private void DoSlpCurrentCartridge(PrinterColors Number)
        {
            const string MSGHEAD = "CPOSPrinter::DoSlpCurrentCartridge";
            const string PARAMSTR = "  Param:   PrinterColors is {0}";

            LogManager.ENTERIN(MSGHEAD);
            LogManager.ENTERIN(string.Format(PARAMSTR, Number));
            throw new PosControlException(MSGHEAD + ":Unsupported property", SetResultCode(ErrorCode.Failure, MSGHEAD));
        }

        /// <summary>
        /// Handles a slip characters-per-line value; every value is logged and then rejected with
        /// Failure.
        /// </summary>
        private void DoSlpLineChars(int Number)
        {
            const string MSGHEAD = "CPOSPrinter::DoSlpLineChars";
            const string PARAMSTR = "  Param:   int is {0}";

            LogManager.ENTERIN(MSGHEAD);
            LogManager.ENTERIN(string.Format(PARAMSTR, Number));
            throw new PosControlException(MSGHEAD + ":Unsupported property", SetResultCode(ErrorCode.Failure, MSGHEAD));
        }

        /// <summary>
        /// Handles a slip line height; every value is logged and then rejected with Failure, with
        /// no range check.
        /// </summary>
        private void DoSlpLineHeight(int Number)
        {
            const string MSGHEAD = "CPOSPrinter::DoSlpLineHeight";
            const string PARAMSTR = "  Param:   int is {0}";

            LogManager.ENTERIN(MSGHEAD);
            LogManager.ENTERIN(string.Format(PARAMSTR, Number));
            throw new PosControlException(MSGHEAD + ":Unsupported property", SetResultCode(ErrorCode.Failure, MSGHEAD));
        }

        /// <summary>
        /// Handles a slip line spacing; every value is logged and then rejected with Failure. Only
        /// the MSGHEAD text tells these slip log lines apart from the journal ones.
        /// </summary>
        private void DoSlpLineSpacing(int Number)
        {
            const string MSGHEAD = "CPOSPrinter::DoSlpLineSpacing";
            const string PARAMSTR = "  Param:   int is {0}";

            LogManager.ENTERIN(MSGHEAD);
            LogManager.ENTERIN(string.Format(PARAMSTR, Number));
            throw new PosControlException(MSGHEAD + ":Unsupported property", SetResultCode(ErrorCode.Failure, MSGHEAD));
        }

        /// <summary>
        /// Validates a page-mode station for the PageModeStation setter. Only the receipt station
        /// passes; a passing value is recorded as Success and the setter then stores it.
        /// </summary>
        private void DoPageModeStation(PrinterStation Number)
        {
            const string MSGHEAD = "CPOSPrinter::DoPageModeStation";
            const string PARAMSTR = "  Param:   PrinterStation is {0}";

            LogManager.ENTERIN(MSGHEAD);
            LogManager.ENTERIN(string.Format(PARAMSTR, Number));
            // The switch compares the whole enum value against Receipt, so a combined station such
            // as Receipt together with Slip matches no case and falls to default. It is rejected
            // even though it contains Receipt.
            switch (Number)
            {
                case PrinterStation.Receipt:
                    break;
                default:
                    // The exception is raised before SetResultCode is called with Success, so a
                    // rejected station is never recorded as a success, and the setter's assignment
                    // is skipped.
                    throw new PosControlException(MSGHEAD + ":PrinterStation is set to something other than Receipt", SetResultCode(ErrorCode.Failure, MSGHEAD));
            }
            // Reached only for PrinterStation.Receipt. The Success result is set here, before
            // control returns to the setter, which stores the value next.
            SetResultCode(ErrorCode.Success, MSGHEAD);
        }

        #region Public Property

        /// <summary>
        /// CapCompareFirmwareVersion プロパティ
        /// ファームウェアバージョンの比較が使用できるかを判定するプロパティ
        /// </summary>
        public override bool CapCompareFirmwareVersion
        {
            // Each read writes one Info entry with the property name, the word is and the field's
            // value, then returns the field unchanged. Because no getter here asks the printer,
            // the result is only whatever the field holds at that moment, and frequent polling
            // adds one log line per read.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapCompareFirmwareVersion ", "is ", m_CapCompareFirmwareVersion);
                return m_CapCompareFirmwareVersion;
            }
        }

        /// <summary>
        /// A firmware-update capability without a summary comment; like the other capability
        /// getters it logs and then returns its stored flag, m_CapUpdateFirmware.
        /// </summary>
        public override bool CapUpdateFirmware
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapUpdateFirmware ", "is ", m_CapUpdateFirmware);
                return m_CapUpdateFirmware;
            }
        }

        /// <summary>
        /// CapPowerReporting プロパティ
        /// 電源の状態報告が使用できるかを判定するプロパティ
        /// </summary>
        public override PowerReporting CapPowerReporting
        {
            // Returns the stored power-reporting level. OnSuspend does not change this field, so
            // power events leave the reported capability as it was.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapPowerReporting ", "is ", m_CapPowerReporting);
                return m_CapPowerReporting;
            }
        }

        /// <summary>
        /// CapStatisticsReporting プロパティ
        /// 統計情報の報告が使用できるかを判定するプロパティ
        /// </summary>
        public override bool CapStatisticsReporting
        {
            // Returns the stored statistics-reporting flag as is, after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapStatisticsReporting ", "is ", m_CapStatisticsReporting);
                return m_CapStatisticsReporting;
            }
        }

        /// <summary>
        /// CapUpdateStatistics プロパティ
        /// 統計情報の更新が使用できるかを判定するプロパティ
        /// </summary>
        public override bool CapUpdateStatistics
        {
            // Returns the stored statistics-update flag as is, after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapUpdateStatistics ", "is ", m_CapUpdateStatistics);
                return m_CapUpdateStatistics;
            }
        }

        /// <summary>
        /// CheckHealthText プロパティ
        /// ヘルスチェックのテキスト結果を格納する文字列プロパティ
        /// </summary>
        public override string CheckHealthText
        {
            // The whole health-check text is written into the log line on every read, so a long
            // result makes each log entry equally long.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CheckHealthText ", "is ", m_CheckHealthText);
                return m_CheckHealthText;
            }
        }

        /// <summary>
        /// Claimed プロパティ
        /// 現在オブジェクトインスタンスが専有されているかどうかをを表すプロパティ
        /// </summary>
        public override bool Claimed
        {
            // Returns m_Claimed. DrawRuledLine reads this property for its first check, so each of
            // those calls adds a Prop Get line for Claimed to the log.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "Claimed ", "is ", m_Claimed);
                return m_Claimed;
            }
        }

        /// <summary>
        /// DeviceDescription プロパティ
        /// MapMapからの詳細説明として使われる文字列プロパティ
        /// </summary>
        public override string DeviceDescription
        {
            // Returns the stored device description after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "DeviceDescription ", "is ", m_DeviceDescription);
                return m_DeviceDescription;
            }
        }

        /// <summary>
        /// DeviceName プロパティ
        /// サーバー固有のデバイス名を格納する文字列プロパティ
        /// </summary>
        public override string DeviceName
        {
            // Returns the stored device name after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "DeviceName ", "is ", m_DeviceName);
                return m_DeviceName;
            }
        }

        /// <summary>
        /// PowerState プロパティ
        /// デバイスの電源状態を格納するプロパティ
        /// </summary>
        public override PowerState PowerState
        {
            // Returns m_PowerState. OnSuspend passes power changes to m_comm and does not assign
            // this field, so a suspend or resume is not reflected here unless the field is set
            // elsewhere.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "PowerState ", "is ", m_PowerState);
                return m_PowerState;
            }
        }

        /// <summary>
        /// ServiceObjectDescription プロパティ
        /// サービスオブジェクトのローカルで使われる説明を格納するプロパティ
        /// </summary>
        public override string ServiceObjectDescription
        {
            // Returns the stored service object description after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "ServiceObjectDescription ", "is ", m_ServiceObjectDescription);
                return m_ServiceObjectDescription;
            }
        }

        /// <summary>
        /// ServiceObjectVersion プロパティ
        /// サービスオブジェクトのバージョン番号を格納するプロパティ
        /// </summary>
        public override Version ServiceObjectVersion
        {
            // The log shows the raw stored value, which is written before the conversion, so the
            // value appears in the log even when the conversion below fails.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "ServiceObjectVersion ", "is ", m_ServiceObjectVersion);
                // The stored value goes to the single-argument Version constructor, which parses a
                // string. Each read therefore builds a new Version: text such as 1.14 gives Major
                // 1 and Minor 14, while text without at least a major and a minor part makes the
                // getter throw.
                return new Version(m_ServiceObjectVersion);
            }
        }

        /// <summary>
        /// State プロパティ
        /// サービスオブジェクトの現在の状態を格納するプロパティ
        /// </summary>
        public override ControlState State
        {
            // Returns the stored control state after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "State ", "is ", m_State);
                return m_State;
            }
        }
        /// <summary>
        /// OutputID プロパティ
        /// デバイス出力IDを返却する
        /// </summary>
        /// <value>
        /// int型の OutputID
        /// </value>
        public override int OutputId
        {
            // The log line shows m_OutputID before the cast, so the logged value is the stored one
            // and not the converted int.
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "OutputId ", "is ", m_OutputID);
                // The cast converts the stored value to the int the base property declares.
                return (int)m_OutputID;
            }
        }

        /// <summary>
        /// CapCharacterSet プロパティ
        /// できる限りの正当性を確認して、(この場合は常にサポートされません)プリンタの符号化の種類を指定します。日本語文字はUNICODEか、JISです。
        /// </summary>
        public override CharacterSetCapability CapCharacterSet
        {
            // Returns the stored character-set capability after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapCharacterSet ", "is ", m_CapCharacterSet);
                return m_CapCharacterSet;
            }
        }

        /// <summary>
        /// CapConcurrentJrnRec プロパティ
        /// 領収書の印刷中に記録紙が印刷可能かを判断するプロパティ
        /// </summary>
        public override bool CapConcurrentJrnRec
        {
            // Returns the stored flag for concurrent journal and receipt printing after logging
            // it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapConcurrentJrnRec ", "is ", m_CapConcurrentJrnRec);
                return m_CapConcurrentJrnRec;
            }
        }

        /// <summary>
        /// CapConcurrentJrnSlp プロパティ
        /// 領収書の印刷中に伝票が印刷可能かを判断するプロパティ
        /// </summary>
        public override bool CapConcurrentJrnSlp
        {
            // Returns the stored flag for concurrent journal and slip printing after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapConcurrentJrnSlp ", "is ", m_CapConcurrentJrnSlp);
                return m_CapConcurrentJrnSlp;
            }
        }

        /// <summary>
        /// CapConcurrentRecSlp プロパティ
        /// レシートの印刷中に伝票が印刷可能かを判断するプロパティ
        /// </summary>
        public override bool CapConcurrentRecSlp
        {
            // Returns the stored flag for concurrent receipt and slip printing after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapConcurrentRecSlp ", "is ", m_CapConcurrentRecSlp);
                return m_CapConcurrentRecSlp;
            }
        }

        /// <summary>
        /// CapCoverSensor プロパティ
        /// 印刷カバーが開いているかどうかを判断するセンサーがあるかどうかを判断するプロパティ
        /// </summary>
        public override bool CapCoverSensor
        {
            // Returns whether a cover sensor is reported. CoverOpen below returns its own field
            // and does not consult this flag.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapCoverSensor ", "is ", m_CapCoverSensor);
                return m_CapCoverSensor;
            }
        }

        /// <summary>
        /// CapMapCharacterSet プロパティ
        /// テキスト文字が印刷の際にMapMapをサポートしているかどうかを使う事が可能かを判定するプロパティ
        /// </summary>
        public override bool CapMapCharacterSet
        {
            // Returns the stored flag. The MapCharacterSet setter stores any value without reading
            // this flag, so the two are not tied together in this file.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapMapCharacterSet ", "is ", m_CapMapCharacterSet);
                return m_CapMapCharacterSet;
            }
        }

        /// <summary>
        /// CapTransaction プロパティ
        /// トランザクション機能を持っているかどうかを判断するプロパティ
        /// </summary>
        public override bool CapTransaction
        {
            // Returns the stored transaction capability after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapTransaction ", "is ", m_CapTransaction);
                return m_CapTransaction;
            }
        }

        /// <summary>
        /// CapJrnPresent プロパティ
        /// 領収書用の装置があるかどうかを判排除するプロパティ
        /// </summary>
        public override bool CapJrnPresent
        {
            // Returns the stored journal-presence flag. Whatever it reports, the journal line
            // setters in this file reject every value through their helpers.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapJrnPresent ", "is ", m_CapJrnPresent);
                return m_CapJrnPresent;
            }
        }

        /// <summary>
        /// CapJrn2Color プロパティ
        /// 領収書の印刷で複数の色を使用可能かを判断するプロパティ
        /// </summary>
        public override bool CapJrn2Color
        {
            // Returns the stored journal two-color flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapJrn2Color ", "is ", m_CapJrn2Color);
                return m_CapJrn2Color;
            }
        }

        /// <summary>
        /// CapJrnBold プロパティ
        /// 領収書の印刷でボールドを使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapJrnBold
        {
            // Returns the stored journal bold flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapJrnBold ", "is ", m_CapJrnBold);
                return m_CapJrnBold;
            }
        }

        /// <summary>
        /// CapJrnDHigh プロパティ
        /// 領収書の印刷で倍高を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapJrnDHigh
        {
            // Returns the stored journal double-high flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapJrnDHigh ", "is ", m_CapJrnDHigh);
                return m_CapJrnDHigh;
            }
        }

        /// <summary>
        /// CapJrnDWide プロパティ
        /// 領収書の印刷で倍幅を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapJrnDWide
        {
            // Returns the stored journal double-wide flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapJrnDWide ", "is ", m_CapJrnDWide);
                return m_CapJrnDWide;
            }
        }

        /// <summary>
        /// CapJrnDWideDHigh プロパティ
        /// 領収書の印刷で倍角を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapJrnDWideDHigh
        {
            // Returns the stored journal double-wide and double-high flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapJrnDWideDHigh ", "is ", m_CapJrnDWideDHigh);
                return m_CapJrnDWideDHigh;
            }
        }

        /// <summary>
        /// CapJrnEmptySensor プロパティ
        /// 記録用紙終了センサーがあるかどうかを判断するプロパティ
        /// </summary>
        public override bool CapJrnEmptySensor
        {
            // Returns the stored journal empty-sensor flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapJrnEmptySensor ", "is ", m_CapJrnEmptySensor);
                return m_CapJrnEmptySensor;
            }
        }

        /// <summary>
        /// CapJrnItalic プロパティ
        /// 領収書の印刷でイタリック体を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapJrnItalic
        {
            // Returns the stored journal italic flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapJrnItalic ", "is ", m_CapJrnItalic);
                return m_CapJrnItalic;
            }
        }

        /// <summary>
        /// CapJrnNearEndSensor プロパティ
        /// 記録用紙終了の近接センサーがあるかどうかを判断するプロパティ
        /// </summary>
        public override bool CapJrnNearEndSensor
        {
            // Returns the stored journal near-end sensor flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapJrnNearEndSensor ", "is ", m_CapJrnNearEndSensor);
                return m_CapJrnNearEndSensor;
            }
        }

        /// <summary>
        /// CapJrnUnderline プロパティ
        /// 領収書の印刷でアンダーラインを使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapJrnUnderline
        {
            // Returns the stored journal underline flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapJrnUnderline ", "is ", m_CapJrnUnderline);
                return m_CapJrnUnderline;
            }
        }

        /// <summary>
        /// CapJrnCartridgeSensor プロパティ
        /// 領収書の印刷用のカートリッジを使用できるかを判断するプロパティ
        /// </summary>
        public override PrinterCartridgeSensors CapJrnCartridgeSensor
        {
            // Returns the stored journal cartridge-sensor value, a PrinterCartridgeSensors enum
            // and not a bool, after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapJrnCartridgeSensor ", "is ", m_CapJrnCartridgeSensor);
                return m_CapJrnCartridgeSensor;
            }
        }

        /// <summary>
        /// CapJrnColor プロパティ
        /// 領収書の印刷でカートリッジの色を選択できるかを判断するプロパティ
        /// </summary>
        public override PrinterColors CapJrnColor
        {
            // Returns the stored journal color capability; DoJrnCurrentCartridge rejects every
            // cartridge choice regardless of what this reports.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapJrnColor ", "is ", m_CapJrnColor);
                return m_CapJrnColor;
            }
        }

        /// <summary>
        /// CapRecPresent プロパティ
        /// レシート用の装置があるかどうかを判排除するプロパティ
        /// </summary>
        public override bool CapRecPresent
        {
            // Returns the stored receipt-presence flag. The receipt station is also the only value
            // DoPageModeStation accepts.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecPresent ", "is ", m_CapRecPresent);
                return m_CapRecPresent;
            }
        }

        /// <summary>
        /// CapRec2Color プロパティ
        /// レシートの印刷で複数の色を使用可能かを判断するプロパティ
        /// </summary>
        public override bool CapRec2Color
        {
            // Returns the stored receipt two-color flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRec2Color ", "is ", m_CapRec2Color);
                return m_CapRec2Color;
            }
        }

        /// <summary>
        /// CapRecBarCode プロパティ
        /// レシートの印刷でバーコードを使用できするかを判断するプロパティ
        /// </summary>
        public override bool CapRecBarCode
        {
            // Returns the stored receipt barcode flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecBarCode ", "is ", m_CapRecBarCode);
                return m_CapRecBarCode;
            }
        }

        /// <summary>
        /// CapRecBitmap プロパティ
        /// レシートの印刷でビットマップを使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapRecBitmap
        {
            // Returns the stored receipt bitmap flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecBitmap ", "is ", m_CapRecBitmap);
                return m_CapRecBitmap;
            }
        }

        /// <summary>
        /// CapRecBold プロパティ
        /// レシートの印刷でボールドを使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapRecBold
        {
            // Returns the stored receipt bold flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecBold ", "is ", m_CapRecBold);
                return m_CapRecBold;
            }
        }

        /// <summary>
        /// CapRecDHigh プロパティ
        /// レシートの印刷で倍高を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapRecDHigh
        {
            // Returns the stored receipt double-high flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecDHigh ", "is ", m_CapRecDHigh);
                return m_CapRecDHigh;
            }
        }

        /// <summary>
        /// CapRecDWide プロパティ
        /// レシートの印刷で倍幅を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapRecDWide
        {
            // Returns the stored receipt double-wide flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecDWide ", "is ", m_CapRecDWide);
                return m_CapRecDWide;
            }
        }

        /// <summary>
        /// CapRecDWideDHigh プロパティ
        /// レシートの印刷で倍角を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapRecDWideDHigh
        {
            // Returns the stored receipt double-wide and double-high flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecDWideDHigh ", "is ", m_CapRecDWideDHigh);
                return m_CapRecDWideDHigh;
            }
        }

        /// <summary>
        /// CapRecEmptySensor プロパティ
        /// 記録用紙終了センサーがあるかどうかを判断するプロパティ
        /// </summary>
        public override bool CapRecEmptySensor
        {
            // Returns the stored receipt empty-sensor flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecEmptySensor ", "is ", m_CapRecEmptySensor);
                return m_CapRecEmptySensor;
            }
        }

        /// <summary>
        /// CapRecItalic プロパティ
        /// レシートの印刷でイタリック体を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapRecItalic
        {
            // Returns the stored receipt italic flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecItalic ", "is ", m_CapRecItalic);
                return m_CapRecItalic;
            }
        }

        /// <summary>
        /// CapRecLeft90 プロパティ
        /// レシートの印刷で90度左回転を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapRecLeft90
        {
            // Returns the stored receipt left-90 rotation flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecLeft90 ", "is ", m_CapRecLeft90);
                return m_CapRecLeft90;
            }
        }

        /// <summary>
        /// CapRecNearEndSensor プロパティ
        /// 記録用紙終了の近接センサーがあるかどうかを判断するプロパティ
        /// </summary>
        public override bool CapRecNearEndSensor
        {
            // Returns the stored receipt near-end sensor flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecNearEndSensor ", "is ", m_CapRecNearEndSensor);
                return m_CapRecNearEndSensor;
            }
        }

        /// <summary>
        /// CapRecPageMode プロパティ
        /// ページモードをレシートの印刷に使う事が出来るかを判断するプロパティ
        /// </summary>
        public override bool CapRecPageMode
        {
            // Returns the stored receipt page-mode flag. The PageModeStation setter's receipt-only
            // check does not read this flag, so a receipt station is accepted whatever this
            // returns.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecPageMode ", "is ", m_CapRecPageMode);
                return m_CapRecPageMode;
            }
        }

        /// <summary>
        /// CapRecPaperCut プロパティ
        /// レシートの印刷部分が自動でカットされるかを判断するプロパティ
        /// </summary>
        public override bool CapRecPaperCut
        {
            // Returns the stored receipt paper-cut flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecPaperCut ", "is ", m_CapRecPaperCut);
                return m_CapRecPaperCut;
            }
        }

        /// <summary>
        /// CapRecRight90 プロパティ
        /// レシートの印刷で90度右回転を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapRecRight90
        {
            // Returns the stored receipt right-90 rotation flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecRight90 ", "is ", m_CapRecRight90);
                return m_CapRecRight90;
            }
        }

        /// <summary>
        /// CapRecRotate180 プロパティ
        /// レシートの印刷で180度回転を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapRecRotate180
        {
            // Returns the stored receipt 180-degree rotation flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecRotate180 ", "is ", m_CapRecRotate180);
                return m_CapRecRotate180;
            }
        }

        /// <summary>
        /// CapRecStamp プロパティ
        /// レシートの印刷で物理的なマークによる印刷を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapRecStamp
        {
            // Returns the stored receipt stamp flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecStamp ", "is ", m_CapRecStamp);
                return m_CapRecStamp;
            }
        }

        /// <summary>
        /// CapRecUnderline プロパティ
        /// レシートの印刷でアンダーラインを使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapRecUnderline
        {
            // Returns the stored receipt underline flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecUnderline ", "is ", m_CapRecUnderline);
                return m_CapRecUnderline;
            }
        }

        /// <summary>
        /// CapRecCartridgeSensor プロパティ
        /// レシートの印刷用のカートリッジを使用できるかを判断するプロパティ
        /// </summary>
        public override PrinterCartridgeSensors CapRecCartridgeSensor
        {
            // Returns the stored receipt cartridge-sensor value, an enum rather than a bool, after
            // logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecCartridgeSensor ", "is ", m_CapRecCartridgeSensor);
                return m_CapRecCartridgeSensor;
            }
        }

        /// <summary>
        /// CapRecColor プロパティ
        /// レシートの印刷で、カートリッジの色を選択できるかを判断するプロパティ
        /// </summary>
        public override PrinterColors CapRecColor
        {
            // Returns the stored receipt color capability after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecColor ", "is ", m_CapRecColor);
                return m_CapRecColor;
            }
        }

        /// <summary>
        /// CapRecMarkFeed プロパティ
        /// 物理的なマークまで給紙されるかを判断するプロパティ
        /// </summary>
        public override PrinterMarkFeeds CapRecMarkFeed
        {
            // Returns the stored mark-feed capability, a PrinterMarkFeeds enum, after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapRecMarkFeed ", "is ", m_CapRecMarkFeed);
                return m_CapRecMarkFeed;
            }
        }

        /// <summary>
        /// CapSlpPresent プロパティ
        /// 伝票用の装置があるかどうかを判断するプロパティ
        /// </summary>
        public override bool CapSlpPresent
        {
            // Returns the stored slip-presence flag. The slip helpers in this file reject every
            // value they are given, whatever this reports.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpPresent ", "is ", m_CapSlpPresent);
                return m_CapSlpPresent;
            }
        }

        /// <summary>
        /// CapSlpFullSlip プロパティ
        /// フルサイズ伝票を印刷できるかを判断するプロパティ
        /// </summary>
        public override bool CapSlpFullSlip
        {
            // Returns the stored full-slip flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpFullSlip ", "is ", m_CapSlpFullSlip);
                return m_CapSlpFullSlip;
            }
        }

        /// <summary>
        /// CapSlp2Color プロパティ
        /// 伝票の印刷で複数の色を使用可能かを判断するプロパティ
        /// </summary>
        public override bool CapSlp2Color
        {
            // Returns the stored slip two-color flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlp2Color ", "is ", m_CapSlp2Color);
                return m_CapSlp2Color;
            }
        }

        /// <summary>
        /// CapSlpBarCode プロパティ
        /// 伝票の印刷でバーコードを使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapSlpBarCode
        {
            // Returns the stored slip barcode flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpBarCode ", "is ", m_CapSlpBarCode);
                return m_CapSlpBarCode;
            }
        }

        /// <summary>
        /// CapSlpBitmap プロパティ
        /// 伝票の印刷でビットマップを使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapSlpBitmap
        {
            // Returns the stored slip bitmap flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpBitmap ", "is ", m_CapSlpBitmap);
                return m_CapSlpBitmap;
            }
        }

        /// <summary>
        /// CapSlpBold プロパティ
        /// 伝票の印刷でボールドを使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapSlpBold
        {
            // Returns the stored slip bold flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpBold ", "is ", m_CapSlpBold);
                return m_CapSlpBold;
            }
        }

        /// <summary>
        /// CapSlpDHigh プロパティ
        /// 伝票の印刷で倍高を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapSlpDHigh
        {
            // Returns the stored slip double-high flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpDHigh ", "is ", m_CapSlpDHigh);
                return m_CapSlpDHigh;
            }
        }

        /// <summary>
        /// CapSlpDWide プロパティ
        /// 伝票の印刷で倍幅を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapSlpDWide
        {
            // Returns the stored slip double-wide flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpDWide ", "is ", m_CapSlpDWide);
                return m_CapSlpDWide;
            }
        }

        /// <summary>
        /// CapSlpDWideDHigh プロパティ
        /// 伝票の印刷で倍角を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapSlpDWideDHigh
        {
            // Returns the stored slip double-wide and double-high flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpDWideDHigh ", "is ", m_CapSlpDWideDHigh);
                return m_CapSlpDWideDHigh;
            }
        }

        /// <summary>
        /// CapSlpEmptySensor プロパティ
        /// 記録用紙終了センサーがあるかどうかを判断するプロパティ
        /// </summary>
        public override bool CapSlpEmptySensor
        {
            // Returns the stored slip empty-sensor flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpEmptySensor ", "is ", m_CapSlpEmptySensor);
                return m_CapSlpEmptySensor;
            }
        }

        /// <summary>
        /// CapSlpItalic プロパティ
        /// 伝票の印刷でイタリック体を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapSlpItalic
        {
            // Returns the stored slip italic flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpItalic ", "is ", m_CapSlpItalic);
                return m_CapSlpItalic;
            }
        }

        /// <summary>
        /// CapSlpLeft90 プロパティ
        /// 伝票の印刷で90°左回転を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapSlpLeft90
        {
            // Returns the stored slip left-90 rotation flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpLeft90 ", "is ", m_CapSlpLeft90);
                return m_CapSlpLeft90;
            }
        }

        /// <summary>
        /// CapSlpNearEndSensor プロパティ
        /// 記録用紙終了の近接センサーがあるかどうかを判断するプロパティ
        /// </summary>
        public override bool CapSlpNearEndSensor
        {
            // Returns the stored slip near-end sensor flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpNearEndSensor ", "is ", m_CapSlpNearEndSensor);
                return m_CapSlpNearEndSensor;
            }
        }

        /// <summary>
        /// CapSlpRight90 プロパティ
        /// 伝票の印刷で90°右回転を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapSlpRight90
        {
            // Returns the stored slip right-90 rotation flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpRight90 ", "is ", m_CapSlpRight90);
                return m_CapSlpRight90;
            }
        }

        /// <summary>
        /// CapSlpRotate180 プロパティ
        /// 伝票の印刷で180°回転を使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapSlpRotate180
        {
            // Returns the stored slip 180-degree rotation flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpRotate180 ", "is ", m_CapSlpRotate180);
                return m_CapSlpRotate180;
            }
        }

        /// <summary>
        /// CapSlpUnderline プロパティ
        /// 伝票の印刷でアンダーラインを使用できるかを判断するプロパティ
        /// </summary>
        public override bool CapSlpUnderline
        {
            // Returns the stored slip underline flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpUnderline ", "is ", m_CapSlpUnderline);
                return m_CapSlpUnderline;
            }
        }

        /// <summary>
        /// CapSlpBothSidesPrint プロパティ
        /// 伝票の両面印刷がサポートされているかを判断するプロパティ
        /// </summary>
        public override bool CapSlpBothSidesPrint
        {
            // Returns the stored slip both-sides printing flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpBothSidesPrint ", "is ", m_CapSlpBothSidesPrint);
                return m_CapSlpBothSidesPrint;
            }
        }

        /// <summary>
        /// CapSlpCartridgeSensor プロパティ
        /// 伝票の印刷用のカートリッジを使用できるかを判断するプロパティ
        /// </summary>
        public override PrinterCartridgeSensors CapSlpCartridgeSensor
        {
            // Returns the stored slip cartridge-sensor value after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpCartridgeSensor ", "is ", m_CapSlpCartridgeSensor);
                return m_CapSlpCartridgeSensor;
            }
        }

        /// <summary>
        /// CapSlpColor プロパティ
        /// 伝票の印刷で、カートリッジの色を選択できるかを判断するプロパティ
        /// </summary>
        public override PrinterColors CapSlpColor
        {
            // Returns the stored slip color capability; DoSlpCurrentCartridge rejects every
            // cartridge choice regardless.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CapSlpColor ", "is ", m_CapSlpColor);
                return m_CapSlpColor;
            }
        }

        /// <summary>
        ///  AsyncMode プロパティ
        /// false: 同期
        /// true : 非同期
        /// </summary>
        public override bool AsyncMode
        {
            // Returns the stored mode after logging it, so the value a caller set is read back
            // exactly.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "AsyncMode ", "is ", m_AsyncMode);
                return m_AsyncMode;
            }
            // Unlike the validated setters, this stores any bool at once with no helper, no claim
            // or enable check and no log line, so a change shows only on the next read.
            set
            {
                m_AsyncMode = value;
            }
        }

        /// <summary>
        /// CharacterSetList プロパティ
        /// CharacterSetで選択できるリストを表す整数のアレイ。サポートされない場合は、その空のセットがリストはありません。
        /// </summary>
        public override int[] CharacterSetList
        {
            get
            {

                // The int array is joined with commas, so a list of 1 and 2 logs as 1,2 and an
                // empty array logs nothing after is. string.Join throws on a null array, so the
                // field must hold an array for this read to succeed.
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CharacterSetList ", "is ", string.Join(",", this.m_CharacterSetList));
                // The stored array itself is returned, not a copy, so a caller that writes into
                // its elements changes what later reads return.
                return m_CharacterSetList;
            }
        }

        /// <summary>
        /// CoverOpen プロパティ
        /// プリンタの紙カバーが開いているかどうかを返すプロパティ
        /// </summary>
        public override bool CoverOpen
        {
            // Returns the stored cover state. The getter does not check CapCoverSensor or ask the
            // device, so the value is whatever the field holds.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CoverOpen ", "is ", m_CoverOpen);
                return m_CoverOpen;
            }
        }

        /// <summary>
        /// ErrorLevel プロパティ
        /// プリンタエラーレベル
        /// </summary>
        public override PrinterErrorLevel ErrorLevel
        {
            // Returns the stored error level after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "ErrorLevel ", "is ", m_ErrorLevel);
                return m_ErrorLevel;
            }
        }

        /// <summary>
        /// エラーステーション ErrorStation プロパティ
        /// ビットマップ表記法で印刷のエラーが発生した現在の箇所
        /// </summary>
        public override PrinterStation ErrorStation
        {
            // Returns the stored error station after logging it; as a PrinterStation it may hold a
            // combination of stations.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "ErrorStation ", "is ", m_ErrorStation);
                return m_ErrorStation;
            }
        }

        /// <summary>
        /// ErrorString プロパティ
        /// ベンダー固有のエラーを含む文字列
        /// </summary>
        public override string ErrorString
        {
            // Returns the stored error text after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "ErrorString ", "is ", m_ErrorString);
                return m_ErrorString;
            }
        }


        /// <summary>
        /// FontTypefaceList プロパティ
        /// FontTypeface文字列セットの内のサポートされ、選択可能な文字列リスト
        /// </summary>
        public override string[] FontTypefaceList
        {
            get
            {

                // The typeface names are joined with commas for the log. A null array makes
                // string.Join throw, and a name that contains a comma cannot be told apart in the
                // logged text.
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "FontTypefaceList ", "is ", string.Join(",", this.m_FontTypefaceList));
                // As with CharacterSetList, the stored array itself is returned, so changes to its
                // elements by a caller are visible on later reads.
                return m_FontTypefaceList;
            }
        }

        /// <summary>
        /// MapCharacterSet プロパティ
        /// テキストフィルター＝MapModeプロパティ
        /// falseであれば、どのマップモードも無効でCharacterSetの値を使ってください
        /// </summary>
        public override bool MapCharacterSet
        {
            // Returns the stored mapping flag after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "MapCharacterSet ", "is ", m_MapCharacterSet);
                return m_MapCharacterSet;
            }
            // Any bool is stored at once with no validation and no log line; CapMapCharacterSet is
            // not consulted.
            set
            {
                m_MapCharacterSet = value;
            }
        }

        /// <summary>
        /// MapMode プロパティ
        /// 印刷される記号＝周辺機器での最後の文字＋UseChatCodeプロパティ値
        /// </summary>
        public override MapMode MapMode
        {
            // Returns the stored map mode after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "MapMode ", "is ", m_MapMode);
                return m_MapMode;
            }
            set
            {
                try
                {
                    // The new mode goes through DoMapMode first; any exception it raises leaves
                    // the method before the assignment below, so m_MapMode keeps its previous
                    // value.
                    DoMapMode(value);

                }
                catch
                {
                    // A bare throw passes the same exception on with its original stack trace, so
                    // the caller sees exactly what DoMapMode raised.
                    throw;
                }
                // Reached only when DoMapMode returns normally, so the stored mode is always one
                // that passed DoMapMode.
                m_MapMode = value;
            }
        }

        /// <summary>
        /// PageModeStationプロパティ
        /// プロパティ引渡し口の製物のページ ボクシング - 受信か省略
        /// </summary>
        public override PrinterStation PageModeStation
        {
            // Returns the stored station after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "PageModeStation ", "is ", m_PageModeStation);
                return m_PageModeStation;
            }
            set
            {
                try
                {
                    // DoPageModeStation accepts only PrinterStation.Receipt; for any other value,
                    // including Receipt combined with another station, it throws and the
                    // assignment below is skipped.
                    DoPageModeStation(value);

                }
                catch
                {
                    // The bare rethrow keeps DoPageModeStation's PosControlException and its error
                    // code unchanged for the caller.
                    throw;
                }
                // Only a receipt station reaches this line, so m_PageModeStation can change only
                // to Receipt through this setter.
                m_PageModeStation = value;
            }
        }

        /// <summary>
        /// PageModeDescriptor プロパティ
        /// ページモード印刷領域を作成するデータ単位。
        /// </summary>
        public override PageModeDescriptors PageModeDescriptor
        {
            // Returns the stored descriptor after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "PageModeDescriptor ", "is ", m_PageModeDescriptor);
                return m_PageModeDescriptor;
            }
        }

        /// <summary>
        /// PageModeArea プロパティ
        /// ページモードの印刷領域
        /// </summary>
        public override Point PageModeArea
        {
            get
            {

                // Point is a struct, so the caller gets a copy; its ToString gives text like
                // {X=10,Y=20} in the log.
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "PageModeArea ", "is ", m_PageModeArea.ToString());
                return m_PageModeArea;
            }
        }

        /// <summary>
        /// RotateSpecial プロパティ
        /// インテリジェントな周辺機器を設定する。印刷されたデータ回転の種類
        /// </summary>
        public override Rotation RotateSpecial
        {
            // Returns the stored rotation after logging it.
            get
            {

                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RotateSpecial ", "is ", m_RotateSpecial);
                return m_RotateSpecial;
            }
            set
            {
                // DoRotateSpecial validates the value; it is stored once it passes.
                DoRotateSpecial(value);
                m_RotateSpecial = value;
            }
        }

        /// <summary>
        /// Auto-implemented property holding a Rotation of its own; the RotateSpecial property
        /// above reads and writes m_RotateSpecial, not this value.
        /// </summary>
        public Rotation m_RotateSpecialforRotate { get; set; }

        /// <summary>
        /// JrnLineChars プロパティ
        /// JrnLineFontの領収書印刷列数
        /// </summary>
        public override int JrnLineChars
        {
            get
            {

                // Returns the stored column count after logging it.
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "JrnLineChars ", "is ", m_JrnLineChars);
                return m_JrnLineChars;
            }
            // Every value is rejected: DoJrnLineChars logs it and always throws a Failure
            // PosControlException, so the caller sees the property as unsupported and
            // m_JrnLineChars keeps its earlier value.
            set
            {
                try
                {
                    DoJrnLineChars(value);
                }
                catch
                {
                    // The bare rethrow passes DoJrnLineChars' exception unchanged, error code
                    // included.
                    throw;
                }
                // The assignment follows only a normal return from the helper.
                m_JrnLineChars = value;
            }
        }


        /// <summary>
        /// JrnLineCharsList プロパティ
        /// 領収書印刷で、JrnLineFontに選択できるリストを表す整数の配列
        /// </summary>
        public override int[] JrnLineCharsList
        {
            get
            {

                // Joined with commas for the log as in CharacterSetList; a null array makes
                // string.Join throw, and the getter returns the stored array itself.
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "JrnLineCharsList ", "is ", string.Join(",", this.m_JrnLineCharsList));
                return m_JrnLineCharsList;
            }
        }


        /// <summary>
        /// JrnLineHeight プロパティ
        /// 領収書印刷でjrnlinefont箇所の(位置では）数
        /// </summary>
        public override int JrnLineHeight
        {
            get
            {

                // Returns the stored line height after logging it.
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "JrnLineHeight ", "is ", m_JrnLineHeight);
                return m_JrnLineHeight;
            }
            // DoJrnLineHeight throws Failure for every value, so this setter rejects all heights
            // and m_JrnLineHeight is left as it was.
            set
            {
                try
                {
                    DoJrnLineHeight(value);
                }
                catch
                {
                    throw;
                }
                m_JrnLineHeight = value;
            }
        }

        /// <summary>
        /// JrnLineSpacing プロパティ
        /// 領収書印刷でjrnlinefont箇所の(位置では）数
        /// </summary>
        public override int JrnLineSpacing
        {
            get
            {

                // Returns the stored line spacing after logging it.
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "JrnLineSpacing ", "is ", m_JrnLineSpacing);
                return m_JrnLineSpacing;
            }
            // DoJrnLineSpacing throws Failure for every value, so this setter rejects all spacings
            // and m_JrnLineSpacing is left as it was.
            set
            {
                try
                {
                    DoJrnLineSpacing(value);
                }
                catch
                {
                    throw;
                }
                m_JrnLineSpacing = value;
            }
        }

        #endregion
    }
}
