/*
 * Implements the PosPrinter station, status and page-mode properties and a set of DirectIO helpers
 * for one printer service, with per-device objects looked up by DevicePath. Each getter writes a
 * log line and returns a backing field. Most setters first pass the value to a Do* method and
 * store it only if that call returns; a few store first and let the Do* method adjust the field by
 * reference. Setting DeviceEnabled to true starts the controller process, the response receiver
 * and SO registration, and retries once on unexpected failures. The DirectIO helpers turn a string
 * payload into bytes, queue it as a receipt-station token and send it with a synchronous or
 * asynchronous flag.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Net.NetworkInformation;
using Microsoft.PointOfService;
using System.Security.Principal;
using System.Threading;
using System.Xml;

namespace DorteTor.PointOfService.PosPrinterSO
{
    public partial class PosPrinterService : PosPrinter
    {

        #region Public Properties 17の印刷機能プロパティ

        /// <summary>
        /// ジャーナルラインの文字数
        /// </summary>
        public override Int32 JrnLineWidth
        {
            // Every getter uses this format, and the three arguments are joined with no separator
            // of their own. A width of 42, for example, logs as "Prop Get  JrnLineWidth is 42".
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "JrnLineWidth ", "is ", m_JrnLineWidth);
                return m_JrnLineWidth;
            }
        }

        /// <summary>
        /// ジャーナルラインの文字品質
        /// </summary>
        public override Boolean JrnLetterQuality
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "JrnLetterQuality ", "is ", m_JrnLetterQuality);
                return m_JrnLetterQuality;
            }
            // DoJrnLetterQuality runs first. If it throws, the exception propagates unchanged and
            // m_JrnLetterQuality keeps its old value.
            set
            {
                try
                {
                    DoJrnLetterQuality(value);
                }
                catch
                {
                    throw;
                }

                // This line is reached, and the field updated, only when DoJrnLetterQuality did
                // not throw.
                m_JrnLetterQuality = value;
            }
        }

        /// <summary>
        /// ジャーナル紙がエンドに達したかを示す
        /// </summary>
        public override Boolean JrnEmpty
        {
            // Paper status comes from the cached field with no device query, so it is only as
            // current as the last update of m_JrnEmpty.
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "JrnEmpty ", "is ", m_JrnEmpty);
                return m_JrnEmpty;
            }
        }

        /// <summary>
        /// ジャーナル紙がエンドに近づいたかを示す
        /// </summary>
        public override Boolean JrnNearEnd
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "JrnNearEnd ", "is ", m_JrnNearEnd);
                return m_JrnNearEnd;
            }
        }

        /// <summary>
        /// 現在選択中のジャーナルカートリッジの状態
        /// </summary>
        public override PrinterCartridgeStates JrnCartridgeState
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "JrnCartridgeState ", "is ", m_JrnCartridgeState);
                return m_JrnCartridgeState;
            }
        }

        /// <summary>
        /// 現在選択中のジャーナルカートリッジの状態
        /// </summary>
        public override PrinterColors JrnCurrentCartridge
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "JrnCurrentCartridge ", "is ", m_JrnCurrentCartridge);
                return m_JrnCurrentCartridge;
            }
            // Uses the same order as the other validated setters: the device-side call first, then
            // the store only if that call returns.
            set
            {
                try
                {
                    DoJrnCurrentCartridge(value);
                }
                catch
                {
                    throw;
                }

                m_JrnCurrentCartridge = value;
            }
        }

        /// <summary>
        /// レシートラインの文字数を示す 固定文字幅フォントで印刷する際の文字数を取得する
        /// </summary>
        public override Int32[] RecLineCharsList
        {
            // Returns the stored array itself, not a copy, so a caller that writes into it changes
            // what later reads return. String.Join is used only to build the log line.
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecLineCharsList ", "is ", String.Join(",", m_RecLineCharsList));
                return m_RecLineCharsList;
            }
        }


        /// <summary>
        /// レシート印字領域の幅の数値表現 現パ同
        /// </summary>
        public override Int32 RecLineWidth
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecLineWidth ", "is ", m_RecLineWidth);
                return m_RecLineWidth;
            }
        }

        /// <summary>
        /// レシート紙がエンドに達したかを示す
        /// </summary>
        public override Boolean RecEmpty
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecEmpty ", "is ", m_RecEmpty);
                return m_RecEmpty;
            }
        }

        /// <summary>
        /// レシート紙がエンドに近づいたかを示す
        /// </summary>
        public override Boolean RecNearEnd
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecNearEnd ", "is ", m_RecNearEnd);
                return m_RecNearEnd;
            }
        }

        /// <summary>
        /// 縦左回転を印刷できる行数(紙切れまでの距離)
        /// </summary>
        public override Int32 RecSidewaysMaxLines
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecSidewaysMaxLines ", "is ", m_RecSidewaysMaxLines);
                return m_RecSidewaysMaxLines;
            }
        }

        /// <summary>
        /// 横左回転時に印字できる文字数(1行分の文字数)
        /// </summary>
        public override Int32 RecSidewaysMaxChars
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecSidewaysMaxChars ", "is ", m_RecSidewaysMaxChars);
                return m_RecSidewaysMaxChars;
            }
        }

        /// <summary>
        /// CutPaper実行時に切断を印字ヘッド位置からオートカッター位置までの紙送り量
        /// </summary>
        public override Int32 RecLinesToPaperCut
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecLinesToPaperCut ", "is ", m_RecLinesToPaperCut);
                return m_RecLinesToPaperCut;
            }
        }

        /// <summary>
        /// レシートライン上でのバーコードの図形の回転を示す
        /// </summary>
        public override Rotation[] RecBarCodeRotationList
        {
            get
            {
                string strDebug = string.Empty;

                // Builds the comma-separated log text by hand. Two entries give the two enum names
                // joined by one comma, and an empty array logs an empty string.
                for (int i = 0; i < m_RecBarCodeRotationList.Length; i++)
                {
                    if (i != 0) { strDebug += ","; }
                    strDebug += m_RecBarCodeRotationList[i].ToString();

                }
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecBarCodeRotationList ", "is ", strDebug);

                return m_RecBarCodeRotationList;
            }
        }

        /// <summary>
        /// レシートライン上での画像図形の回転値を示す
        /// リターン値:PrinterRotation配列
        /// </summary>
        public override Rotation[] RecBitmapRotationList
        {
            get
            {
                string strDebug = string.Empty;

                // Uses the same hand-built logging as the barcode rotation list, here for bitmap
                // rotations. The stored array is returned by reference.
                for (int i = 0; i < m_RecBitmapRotationList.Length; i++)
                {
                    if (i != 0) { strDebug += ","; }
                    strDebug += m_RecBitmapRotationList[i].ToString();

                }
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecBitmapRotationList ", "is ", strDebug);

                return m_RecBitmapRotationList;
            }

        }

        /// <summary>
        /// 現在選択中のレシートカートリッジの状態
        /// リターン値:PrinterCartridgeState列挙型
        /// </summary>
        public override PrinterCartridgeStates RecCartridgeState
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecCartridgeState ", "is ", m_RecCartridgeState);
                return m_RecCartridgeState;
            }
        }

        /// <summary>
        /// レシートラインの文字の品質
        /// </summary>
        public override Boolean RecLetterQuality
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecLetterQuality ", "is ", m_RecLetterQuality);
                return m_RecLetterQuality;
            }
            // Unlike the journal and slip letter-quality setters, this one stores the value
            // directly without any device call, so no device-side exception can block it.
            set
            {
                m_RecLetterQuality = value;
            }
        }

        /// <summary>
        /// スリップのライン文字数
        /// </summary>
        public override Int32 SlpLineChars
        {
            get { LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpLineChars ", "is ", m_SlpLineChars); return m_SlpLineChars; }
            // DoSlpLineChars runs before the store. If it throws, m_SlpLineChars is left unchanged
            // and the exception reaches the caller.
            set
            {
                try
                {
                    this.DoSlpLineChars(value);
                }
                catch
                {
                    throw;
                }

                this.m_SlpLineChars = (int)value;
            }
        }

        /// <summary>
        /// SlpLineChars プロパティで設定可能な値を示す配列
        /// </summary>
        public override Int32[] SlpLineCharsList
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpLineCharsList ", "is ", String.Join(",", m_SlpLineCharsList));
                return m_SlpLineCharsList;
            }
        }

        /// <summary>
        /// スリップのラインの高さ,設定値はこのプロパティで設定するラインの高さを指定
        /// </summary>
        public override Int32 SlpLineHeight
        {
            get { LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpLineHeight ", "is ", m_SlpLineHeight); return m_SlpLineHeight; }
            // The slip line height is committed to m_SlpLineHeight only after DoSlpLineHeight
            // returns without an exception.
            set
            {
                try
                {
                    DoSlpLineHeight(value);
                }
                catch
                {
                    throw;
                }

                m_SlpLineHeight = value;
            }
        }

        /// <summary>
        /// スリップラインの高さ,設定値はこのプロパティで設定するラインの高さを指定
        /// </summary>
        public override Int32 SlpLineSpacing
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpLineSpacing ", "is ", m_SlpLineSpacing);
                return m_SlpLineSpacing;
            }

            // The same validate-then-store order applies to the slip line spacing.
            set
            {
                try
                {
                    DoSlpLineSpacing(value);
                }
                catch
                {
                    throw;
                }

                m_SlpLineSpacing = value;
            }
        }

        /// <summary>
        /// スリップのラインの幅
        /// </summary>
        public override Int32 SlpLineWidth
        {
            get { LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpLineWidth ", "is ", m_SlpLineWidth); return m_SlpLineWidth; }
        }

        /// <summary>
        /// スリップのライン文字の品質
        /// </summary>
        public override Boolean SlpLetterQuality
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpLetterQuality ", "is ", m_SlpLetterQuality);
                return m_SlpLetterQuality;
            }
            // Slip letter quality changes only after DoSlpLetterQuality accepts it.
            set
            {
                try
                {
                    DoSlpLetterQuality(value);
                }
                catch
                {
                    throw;
                }

                m_SlpLetterQuality = value;
            }
        }

        /// <summary>
        /// このプロパティは印刷する紙がもうない状態を返す
        /// </summary>
        public override Boolean SlpEmpty
        {
            get { LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpEmpty ", "is ", m_SlpEmpty); return m_SlpEmpty; }
        }

        /// <summary>
        ///このプロパティは印刷する紙がもうないか間もなく終端状態かを返す。
        /// </summary>
        public override Boolean SlpNearEnd
        {
            get { LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpNearEnd ", "is ", m_SlpNearEnd); return m_SlpNearEnd; }
        }

        /// <summary>
        ///このプロパティは横向きに印刷するための垂直方向に最大可能な行数を返す。
        /// </summary>
        public override Int32 SlpSidewaysMaxLines
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpSidewaysMaxLines ", "is ", m_SlpSidewaysMaxLines);
                return m_SlpSidewaysMaxLines;
            }
        }

        /// <summary>
        ///このプロパティは横向きに印刷するときにライン上にプリントできる文字数を返す
        /// </summary>
        public override Int32 SlpSidewaysMaxChars
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpSidewaysMaxChars ", "is ", m_SlpSidewaysMaxChars);
                return m_SlpSidewaysMaxChars;
            }
        }

        /// <summary>
        ///このプロパティは垂直方向に最大可能な行数(アライメントマーク,保持位置の間の距離

        /// </summary>
        public override Int32 SlpMaxLines
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpMaxLines ", "is ", m_SlpMaxLines);
                return (int)m_SlpMaxLines;
            }
        }

        /// <summary>
        ///このプロパティは終端状態が近づいた場合に印字される行の数.

        /// </summary>
        public override Int32 SlpLinesNearEndToEnd
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpLinesNearEndToEnd ", "is ", m_SlpLinesNearEndToEnd);
                return (Int32)m_SlpLinesNearEndToEnd;
            }
        }

        /// <summary>
        /// スリップライン上でのバーコードの図形の回転を示す
        /// リターン値 : PrinterRotation配列
        /// </summary>
        public override Rotation[] SlpBarCodeRotationList
        {
            get
            {
                string strDebug = string.Empty;

                // Uses the same hand-built comma-separated log text as the receipt rotation lists,
                // for slip barcode rotations.
                for (int i = 0; i < m_SlpBarCodeRotationList.Length; i++)
                {
                    if (i != 0) { strDebug += ","; }
                    strDebug += m_SlpBarCodeRotationList[i].ToString();

                }
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpBarCodeRotationList ", "is ", strDebug);

                return m_SlpBarCodeRotationList;
            }
        }

        /// <summary>
        /// スリップ上での画像図形の回転値を示す
        /// リターン値 : PrinterRotation配列
        /// </summary>
        public override Rotation[] SlpBitmapRotationList
        {
            get
            {
                string strDebug = string.Empty;

                // Slip bitmap rotations are logged the same way and returned by reference.
                for (int i = 0; i < m_SlpBitmapRotationList.Length; i++)
                {
                    if (i != 0) { strDebug += ","; }
                    strDebug += m_SlpBitmapRotationList[i].ToString();

                }
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpBitmapRotationList ", "is ", strDebug);

                return m_SlpBitmapRotationList;
            }

        }

        /// <summary>
        /// スリップ印刷用の用紙の面を現在選択中で紙送り可能な面を示す
        /// </summary>
        public override PrinterSide SlpPrintSide
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpPrintSide ", "is ", m_SlpPrintSide);
                return m_SlpPrintSide;
            }
        }

        /// <summary>
        /// スリッププリンタのインク切れ状態
        /// pelvitia IXNODEX POS Printerでは、このプロパティは使用できません。
        /// </summary>
        public override PrinterCartridgeStates SlpCartridgeState
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpCartridgeState ", "is ", m_SlpCartridgeState);
                return m_SlpCartridgeState;
            }
        }

        /// <summary>
        /// 現在選択中のスリッププリンタのカートリッジの状態
        /// pelvitia IXNODEX POS Printerでは、このプロパティは使用できません。
        /// </summary>
        public override PrinterColors SlpCurrentCartridge
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "SlpCurrentCartridge ", "is ", m_SlpCurrentCartridge);
                return m_SlpCurrentCartridge;
            }
            // DoSlpCurrentCartridge must return normally before m_SlpCurrentCartridge takes the
            // new color.
            set
            {
                try
                {
                    DoSlpCurrentCartridge(value);
                }
                catch
                {
                    throw;
                }

                m_SlpCurrentCartridge = value;
            }
        }
        #endregion

        #region Public Properties 5の印刷情報プロパティ

        /// <summary>
        /// デバイスのアイドル状態で自動ステータス監視を行うか設定する。通常はfalseです。
        /// </summary>
        public override Boolean FlagWhenIdle
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "FlagWhenIdle ", "is ", m_FlagWhenIdle);
                return m_FlagWhenIdle;
            }
            // DoFlagWhenIdle must succeed before m_FlagWhenIdle changes. A thrown exception leaves
            // the previous setting in place.
            set
            {
                try
                {
                    DoFlagWhenIdle(value);
                }
                catch
                {
                    throw;
                }

                m_FlagWhenIdle = value;
            }
        }
        /// <summary>
        /// 1行の印刷可能文字数。
        /// </summary>
        public override Int32 RecLineChars
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecLineChars ", "is ", m_RecLineChars);
                return m_RecLineChars;
            }
            // This setter writes no field itself, so what the getter later reports depends on what
            // DoRecLineChars stores. Exceptions pass through unchanged.
            set
            {
                try
                {
                    DoRecLineChars(value);
                }
                catch
                {
                    throw;
                }

            }
        }

        /// <summary>
        /// レシートラインの垂直方向に印刷できる点の数
        /// </summary>
        public override Int32 RecLineHeight
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecLineHeight ", "is ", m_RecLineHeight);
                return m_RecLineHeight;
            }
            // As with RecLineChars, nothing is stored here, and m_RecLineHeight reflects whatever
            // DoRecLineHeight does with the value.
            set
            {
                try
                {
                    DoRecLineHeight(value);
                }
                catch
                {
                    throw;
                }

            }
        }

        /// <summary>
        /// 改行の紙送り量
        /// </summary>
        public override Int32 RecLineSpacing
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecLineSpacing ", "is ", m_RecLineSpacing);

                return m_RecLineSpacing;
            }
            set
            {
                // The field is written before the device call and passed by reference, so
                // DoReLineSpacing can replace the requested spacing with an adjusted one. If that
                // call throws, the field already holds the requested value.
                m_RecLineSpacing = value;

                try
                {
                    DoReLineSpacing(ref m_RecLineSpacing);
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// ポジションパーツの文字セット
        /// </summary>
        public override Int32 CharacterSet
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CharacterSet ", "is ", m_CharacterSet);
                return (int)m_CharacterSet;
            }
            set
            {
                // The stored value is whatever DoCharacterSet returns, which may differ from the
                // requested one. An exception from DoCharacterSet leaves m_CharacterSet unchanged.
                m_CharacterSet = DoCharacterSet(value);
            }
        }

        /// <summary>
        /// ページモードでプリントエリアを指定
        /// </summary>
        public override System.Drawing.Rectangle PageModePrintArea
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "PageModePrintArea ", "is ", m_PageModePrintArea.ToString());
                return m_PageModePrintArea;
            }
            set
            {
                // Stored first and then passed by reference, so DoPageModePrintArea can rewrite
                // the rectangle in place. The getter then returns the rewritten area, and the
                // requested one stays stored if the call throws.
                m_PageModePrintArea = value;

                try
                {
                    DoPageModePrintArea(ref m_PageModePrintArea);
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// ページモードでプリントエリア内の横方向のオフセットを指定
        /// </summary>
        public override Int32 PageModeHorizontalPosition
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "PageModeHorizontalPosition ", "is ", m_PageModeHorizontalPosition);
                return m_PageModeHorizontalPosition;
            }
            set
            {
                // Uses the same store-then-adjust order as PageModePrintArea. The horizontal
                // offset read back may differ from the one written.
                m_PageModeHorizontalPosition = value;

                try
                {
                    DoPageModeHorizontalPosition(ref m_PageModeHorizontalPosition);
                }
                catch
                {
                    throw;
                }
            }

        }

        /// <summary>
        /// ページモードでプリントエリア内の縦方向のオフセットを指定
        /// </summary>
        public override Int32 PageModeVerticalPosition
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "PageModeVerticalPosition ", "is ", m_PageModeVerticalPosition);
                return m_PageModeVerticalPosition;
            }
            set
            {
                // The vertical offset is likewise stored before DoPageModeVerticalPosition, which
                // may change it through the reference.
                m_PageModeVerticalPosition = value;

                try
                {
                    DoPageModeVerticalPosition(ref m_PageModeVerticalPosition);
                }
                catch
                {
                    throw;
                }

            }
        }

        /// <summary>
        ///ページモードでプリント向きを指定する
        /// </summary>
        public override PageModePrintDirection PageModePrintDirection
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "PageModePrintDirection ", "is ", m_PageModePrintDirection);
                return m_PageModePrintDirection;
            }
            set
            {
                // The print direction is stored only after DoPageModePrintDirection returns, the
                // reverse of the order used by the page-mode area and positions.
                try
                {
                    DoPageModePrintDirection(value);
                }
                catch
                {
                    throw;
                }

                m_PageModePrintDirection = value;
            }
        }

        # region Private Method 1の印刷情報プロパティ
        /// <summary>
        /// Looks up the Port value of the partner USB device in the POS configuration XML, caches
        /// it in OtherPrinterSerialNo and returns it. An empty string means none was found.
        /// </summary>
        private String GetOtherUSBPort()
        {
            // Any DevicePath other than exactly "USB" counts as "USB2". "COM1", for example, makes
            // the search look for the device whose HardwarePath is "USB".
            String strMyDevicePath = DevicePath == "USB" ? "USB" : "USB2";
            

            XmlDocument xmlDoc = new XmlDocument();
            // With XmlResolver set to null, Load does not resolve external DTDs or entities
            // referenced by the file.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(@"C:\ProgramData\Microsoft\Point Of Service\Configuration\Configuration.xml"); // 現状、DPOSのデフォルト設定ファイルパスしか扱えない

            // The XPath is relative to the document node, so only ServiceObject elements directly
            // under the PointOfServiceConfig root are visited.
            XmlNodeList xmlSoS = xmlDoc.SelectNodes("PointOfServiceConfig/ServiceObject");
            foreach (XmlNode xmlSoNode in xmlSoS)
            {
                // Only the service object entry with this Name and Type PosPrinter is searched. A
                // ServiceObject lacking either attribute makes the indexer return null, and the
                // .Value access throws.
                if (xmlSoNode.Attributes["Name"].Value == "FPPosPrinter"
                    && xmlSoNode.Attributes["Type"].Value == "PosPrinter")
                {
                    XmlNodeList xmlDevices = xmlSoNode.SelectNodes("Device");
                    foreach (XmlNode xmlDeviceNode in xmlDevices)
                    {
                        string deviceHardwarePath = xmlDeviceNode.Attributes["HardwarePath"].Value;
                        // The two branches pick the partner entry: the USB2 device when this
                        // instance is USB, and the USB device when it is USB2. A device entry
                        // matching its own path is skipped.
                        if (deviceHardwarePath == "USB2" && strMyDevicePath == "USB")
                        {
                            // ChildNodes includes every node kind, so each child is expected to
                            // carry a Name attribute. A comment or text node there has no
                            // Attributes, and the lookup throws.
                            XmlNodeList xmlProperties = xmlDeviceNode.ChildNodes;
                            foreach (XmlNode xmlProperty in xmlProperties)
                            {
                                if (xmlProperty.Attributes["Name"].Value == "Port")
                                {
                                    // The first child named Port wins, and its Value is both
                                    // cached in OtherPrinterSerialNo and returned.
                                    OtherPrinterSerialNo = xmlProperty.Attributes["Value"].Value;
                                    return OtherPrinterSerialNo;
                                }
                            }
                        }
                        else if (deviceHardwarePath == "USB" && strMyDevicePath == "USB2")
                        {
                            XmlNodeList xmlProperties = xmlDeviceNode.ChildNodes;
                            foreach (XmlNode xmlProperty in xmlProperties)
                            {
                                if (xmlProperty.Attributes["Name"].Value == "Port")
                                {
                                    OtherPrinterSerialNo = xmlProperty.Attributes["Value"].Value;
                                    return OtherPrinterSerialNo;
                                }
                            }
                        }

                    }
                }
            }
            // If there is no partner entry or no Port property, the result is an empty string and
            // OtherPrinterSerialNo keeps its previous value.
            return "";
        }
        #endregion

        #endregion

        /// <summary>
        /// デバイスの状態仕様を通信の開始終了に合わせて処理を記述しました。
        /// </summary>
        public override Boolean DeviceEnabled
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "DeviceEnabled ", "is ", m_DeviceEnabled);
                return m_DeviceEnabled;
            }
            set
            {
                // Counts only failures that are not PosControlException. With a maximum of 2, the
                // first such failure gives 1, which is below 2, so it waits five seconds and
                // retries. The second gives 2 and ends in a Failure exception, so there are at
                // most two attempts.
                Int32 nRetryCount = 0;
                Int32 nMaxRetryCount = 2;
                // A claim is required for both enabling and disabling. Without one, NotClaimed is
                // raised before any device work and the flag stays as it was.
                if (! m_Claimed)
                {
                    throw new PosControlException(
                                "Claim not implemented",
                                SetResultCode(ErrorCode.NotClaimed, "DeviceEnabled.Setter"));
                }

                // Setting true runs the whole start-up sequence each time, because the current
                // m_DeviceEnabled value is not checked first.
                if (value)
                {
                    while (true)
                    {
                        try
                        {
                            // The controller executable path comes from the per-DevicePath
                            // configuration instance, and DevicePath is passed to the process as
                            // its command-line argument.
                            string strControllerPath = ConfigHolder.Instance(DevicePath).PrinterControllerPath;
                            string strPort = ConfigHolder.Instance(DevicePath).Port;

                            // デバイスのカウントが0のときにしか実行できないコントローラ作成メソッド
                            Process p = Process.Start(strControllerPath, DevicePath);
                            // A fixed three-second pause comes before the receiver starts, so each
                            // attempt takes at least three seconds. A retry after failure adds
                            // five more.
                            System.Threading.Thread.Sleep(3000);

                            // 受信スレッド起動
                            AsyncOutputMonitor.Instance(DevicePath).StartResponseReceiver(DevicePath);

                            // When inf.fUSB is set, the port held in inf is written into this SO's
                            // registered device interface before RegisterSO runs, so registration
                            // sees that port.
                            if (inf.fUSB)
                            {
                                ControllerRegister.Instance.GetMySoInformation(DevicePath).DeviceIF.Port = inf.Port;
                            }

                            // SO登録
                            AsyncOutputMonitor.Instance(DevicePath).RegisterSO(DevicePath);

                            //残りの実際にコマンドを送るためのメソッド
                            DoDeviceEnabled(value);
                        }
                        catch (PosControlException ex)
                        {
                            // A PosControlException is not retried. The registration and receiver
                            // from this attempt are undone, the same exception is rethrown, and
                            // m_DeviceEnabled is left unchanged.
                            AsyncOutputMonitor.Instance(DevicePath).UnregisterSO(DevicePath);
                            AsyncOutputMonitor.Instance(DevicePath).StopResponseReceiver(DevicePath);
                            LogManager.logger.Error("SO登録失敗");
                            LogManager.logger.Error(ex.Message);
                            throw;

                        }
                        catch (Exception ex)
                        {
                            // Any other exception also undoes registration and stops the receiver
                            // before the retry decision, so the next attempt starts a fresh
                            // controller process and receiver.
                            AsyncOutputMonitor.Instance(DevicePath).UnregisterSO(DevicePath);
                            AsyncOutputMonitor.Instance(DevicePath).StopResponseReceiver(DevicePath);
                            nRetryCount++;
                            if (nRetryCount < nMaxRetryCount)
                            {
                                System.Threading.Thread.Sleep(5000);
                                continue;
                            }
                            LogManager.logger.Error("SO登録失敗");
                            LogManager.logger.Error(ex.Message);
                            // After the last attempt, the original exception is replaced by a
                            // PosControlException with ErrorCode.Failure. Only its message reaches
                            // the log.
                            throw new PosControlException("SO Failed to Register to Conttroller",
                                    ErrorCode.Failure);
                        }
                        // Reached only when the whole sequence completed without an exception. It
                        // leaves the loop so that m_DeviceEnabled is set to true below.
                        break;

                    }
                }
                else
                {
                    try
                    {
                        // Disabling sends the device-side commands first and stops the receiver
                        // afterwards, so the receiver is still running while
                        // DoDeviceEnabled(false) works.
                        DoDeviceEnabled(value);
                        AsyncOutputMonitor.Instance(DevicePath).StopResponseReceiver(DevicePath);

                    }
                    catch (PosControlException ex)
                    {
                        // A PosControlException from disabling is logged and rethrown, and
                        // m_DeviceEnabled keeps its previous value.
                        LogManager.logger.Error(ex.Message);
                        throw;
                    }
                    catch (Exception ex)
                    {
                        LogManager.logger.Error(ex.StackTrace);
                        LogManager.logger.Error("SO登録解除失敗");
                        // Other exceptions are logged and not rethrown. This return skips the
                        // assignment below, so the property keeps reporting its previous state and
                        // the caller sees no error.
                        return;
                    }
                }

                // Reached after a successful enable sequence or a disable that raised no
                // exception.
                m_DeviceEnabled = value;
            }
        }

        #region Public Properties 27の公開(一部の処理・引数はprivate) orメソッドの状態イベントプロパティ

        /// <summary>
        /// イベントを発生させないように設定するプロパティ
        /// </summary>
        public override Boolean FreezeEvents
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "FreezeEvents ", "is ", m_FreezeEvents);
                return m_FreezeEvents;
            }
            set
            {
                try
                {
                    // Like RecLineChars, this setter writes no field, so what FreezeEvents reports
                    // afterwards depends on DoFreezeEvents.
                    DoFreezeEvents(value);
                }
                catch
                {
                    throw;
                }

            }

        }

        /// <summary>
        /// PosPrinterオブジェクトでは使用不可
        /// 電源状態通知フラグ
        /// </summary>
        public override PowerNotification PowerNotify
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "PowerNotify ", "is ", m_PowerNotify);
                return m_PowerNotify;
            }
            set
            {
                // Reads DeviceEnabled through its getter, so each set also writes a log line. The
                // new value is accepted only while the device is disabled.
                if (!this.DeviceEnabled)
                {
                    // Only Disabled and Enabled are accepted. Any other value, including an
                    // integer cast to the enum, raises a Failure exception without changing
                    // m_PowerNotify.
                    if ((value == PowerNotification.Disabled) ||
                        (value == PowerNotification.Enabled))
                    {
                        m_PowerNotify = value;
                    }
                    else
                    {
                        throw new PosControlException(
                                        "PowerNotify:Irregular settings",
                                        ErrorCode.Failure);

                    }
                }
                else
                {
                    throw new PosControlException(
                                    "PowerNotify:Already DeviceOpen",
                                    ErrorCode.Failure);
                }

                return;
            }
        }

        /// <summary>
        /// カートリッジ変更エラーイベントを通知するかどうかを指定
        /// </summary>
        public override PrinterCartridgeNotify CartridgeNotify
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "CartridgeNotify ", "is ", m_CartridgeNotify);
                return m_CartridgeNotify;
            }
            set
            {
                try
                {
                    // DoCartridgeNotify must accept the setting before m_CartridgeNotify is
                    // updated.
                    DoCartridgeNotify(value);
                }
                catch
                {
                    throw;
                }

                m_CartridgeNotify = value;
            }
        }

        /// <summary>
        /// Receipt cartridge selection follows the validated order: DoRecCurrentCartridge runs
        /// first, and m_RecCurrentCartridge is updated only when it returns.
        /// </summary>
        public override Microsoft.PointOfService.PrinterColors RecCurrentCartridge
        {
            get
            {
                LogManager.logger.Info("Prop Get  {0}{1}{2}", "RecCurrentCartridge ", "is ", m_RecCurrentCartridge);
                return m_RecCurrentCartridge;
            }
            set
            {
                try
                {
                    DoRecCurrentCartridge(value);
                }
                catch
                {
                    throw;
                }

                m_RecCurrentCartridge = value;
            }
        }
        #endregion
        # region PowerStateアクセッサ

        /// <summary>
        /// パワー状態取得の排他制御
        /// </summary>
        public PowerState m_PowerState
        {
            set
            {
                // Writes to _PowerState are serialized on m_PowerStateCS, so a value set on one
                // thread is seen in full by a reader taking the same lock.
                lock (m_PowerStateCS)
                {
                    this._PowerState = value;
                }
            }
            get
            {
                // Reads take the same lock as writes, so a read cannot overlap a write to
                // _PowerState.
                lock (m_PowerStateCS)
                {
                    return this._PowerState;
                }
            }
        }

        #endregion

        #region Public Method 内部の値の取得系2
        /// <summary>
        /// サンプルアプリケーション（XMLファイル表示）から呼出しが行われる
        /// 外部から現在の設定情報が照会できるようにする
        /// </summary>
        internal bool GetCapRec2Color()
        {
            // Returns the stored capability flag without querying the device.
            return m_CapRec2Color;
        }

        /// <summary>
        /// BITMAP印字とダウンロードなどで使用
        /// </summary>
        internal int ConvertMapModeUnitToDot(int lValue)
        {
            // Dots pass through unchanged, and the other three modes go through
            // CBitImage.ConvertUnit with a per-mode second argument. A MapMode value not listed
            // here returns 0. For example, with Dots, 200 returns 200.
            int lNewValue = 0;

            switch (m_MapMode)
            {
                case MapMode.Dots:
                    lNewValue = lValue;
                    break;
                case MapMode.Metric:
                    lNewValue = CBitImage.ConvertUnit(lValue, 6);
                    break;
                case MapMode.Twips:
                    lNewValue = CBitImage.ConvertUnit(lValue, 2);
                    break;
                case MapMode.English:
                    lNewValue = CBitImage.ConvertUnit(lValue, 4);
                    break;
            }

            return lNewValue;
        }

        #endregion

        #region Direct IO Method DirectIOイベントを使ったメソッド9

        /// <summary>DirectIO_BinDataSync
        /// コマンド投入先を指定しない場合、同期送信でASB紙モータを停止させずにESCコマンドを送信する
        /// Synchronizeの略。同期型 ASBの略。ジャーナルモータを停止させずにデータを送信することを指し、伝送中に他アプリからのジャーナルへのアクセスをブロックする
        /// 内容はcomm.c
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_BinDataSync(int data, object obj)
        {
            string strFuncName = "CPOSPrinter::DirectIO_BinDataSync";
            LogManager.ENTERIN(strFuncName);

            int nCheck = 0;
            bool bCheck;
            long lCmdLen = 0;
            byte[] pCmdData = null;
            SENDTOKEN sendToken;
            // A null obj throws NullReferenceException here, outside the try, so it does not
            // become the Illegal PosControlException raised below.
            string strCount = obj.ToString();

            // オブジェクトのバイナリ文字列を解析して、バイナリデータの配列へ変換
            try
            {
                // Any exception from parsing is replaced by a PosControlException carrying
                // ErrorCode.Illegal through SetResultCode, and the original exception is dropped.
                bCheck = ConvertBinaryStringToBinaryData(strCount, ref pCmdData, ref lCmdLen);
            }
            catch
            {
                // 変換に失敗した場合はエラーを返す
                throw new PosControlException(
                                              "DirectIO_BinDataSync:Binary data conversion failure",
                                              SetResultCode(ErrorCode.Illegal, strFuncName));
            }
            // Of the binary and hex senders here, only this one checks the conversion flag. When
            // it is false, no token is queued and 0 is returned.
            if (bCheck)
            {
                // Builds a receipt-station send token with m_pRj's ESC callback, attaches the
                // converted bytes and length to it, and then sends it with false as
                // PrintHelper_DirectIO's last argument.
                sendToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, m_pRj.ESCCallBack);
                m_pRj.AddDirectIOToken(ref pCmdData, lCmdLen, sendToken);

                nCheck = PrintHelper_DirectIO(PrinterStation.Receipt, sendToken, false);
            }
            return nCheck;
        }

        /// <summary>DirectIO_BinDataImmidiate
        /// immediateの略。コマンドがコマンド投入先を指定しない場合、緊急でASB紙モータを停止させずにESCコマンドを送信する
        /// ASBに追加
        /// 内容はcomm.c
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_BinDataImmidiate(int data, object obj)
        {
            // Same parse, token and send path as DirectIO_BinDataSync, including false as the last
            // send argument. The difference is that the conversion flag is not consulted before
            // queuing.
            string strFuncName = "CPOSPrinter::DirectIO_BinDataImmidiate";
            LogManager.ENTERIN(strFuncName);

            int nCheck = 0;
            bool bCheck;
            long lCmdLen = 0;
            byte[] pCmdData = null;
            SENDTOKEN sendToken;
            string strCount = obj.ToString();

            // オブジェクトのバイナリ文字列を解析して、バイナリデータの配列へ変換
            try
            {
                bCheck = ConvertBinaryStringToBinaryData(strCount, ref pCmdData, ref lCmdLen);
            }
            catch
            {

                // 変換に失敗した場合はエラーを返す
                throw new PosControlException(
                                              "DirectIO_BinDataImmidiate:Binary data conversion failure",
                                              SetResultCode(ErrorCode.Illegal, strFuncName));
            }

            sendToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, m_pRj.ESCCallBack);
            m_pRj.AddDirectIOToken(ref pCmdData, lCmdLen, sendToken);

            nCheck = PrintHelper_DirectIO(PrinterStation.Receipt, sendToken, false);

            return nCheck;
        }

        /// <summary>DirectIO_BinDataRealtime
        /// コマンドがコマンド投入先を指定しない場合、可能であればASB紙モータを停止させずにESCコマンドを送信する
        /// 現パ同
        /// 内容はcomm.c
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_BinDataRealtime(int data, object obj)
        {
            // Follows the same sequence as DirectIO_BinDataImmidiate: binary-string parse, receipt
            // token, send with false. The result of PrintHelper_DirectIO is returned as the
            // DirectIO result.
            string strFuncName = "CPOSPrinter::DirectIO_BinDataRealtime";
            LogManager.ENTERIN(strFuncName);

            int nCheck = 0;
            bool bCheck;
            long lCmdLen = 0;
            byte[] pCmdData = null;
            SENDTOKEN sendToken;
            string strCount = obj.ToString();

            // オブジェクトのバイナリ文字列を解析して、バイナリデータの配列へ変換
            try
            {
                bCheck = ConvertBinaryStringToBinaryData(strCount, ref pCmdData, ref lCmdLen);
            }
            catch
            {

                // 変換に失敗した場合はエラーを返す
                throw new PosControlException(
                                              "BinDataRealtime:Binary data conversion failure",
                                              SetResultCode(ErrorCode.Illegal, strFuncName));
            }
            sendToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, m_pRj.ESCCallBack);
            m_pRj.AddDirectIOToken(ref pCmdData, lCmdLen, sendToken);

            nCheck = PrintHelper_DirectIO(PrinterStation.Receipt, sendToken, false);

            return nCheck;
        }

        /// <summary>DirectIO_HexDataSync
        /// Hex文字列を指定して、文字列をバイナリデータの配列へ変換する場合
        /// 内容はcomm.c
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_HexDataSync(int data, object obj)
        {
            // Parses the payload with ConvertHexStringToBinaryData instead of the binary-string
            // parser. The token building and the send with false match the other synchronous
            // variants.
            string strFuncName = "CPOSPrinter::DirectIO_HexDataSync";
            LogManager.ENTERIN(strFuncName);

            int nCheck = 0;
            bool bCheck;
            long lCmdLen = 0;
            byte[] pCmdData = null;
            SENDTOKEN sendToken;
            string strCount = obj.ToString();

            // オブジェクトのアスキー文字列を解析して、バイナリデータの配列へ変換
            try
            {
                bCheck = ConvertHexStringToBinaryData(strCount, ref pCmdData, ref lCmdLen);
            }
            catch
            {
                // 変換に失敗した場合はエラーを返す
                throw new PosControlException(
                                              "DirectIO_HexDataSync:Binary data conversion failure",
                                              SetResultCode(ErrorCode.Illegal, strFuncName));
            }
            sendToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, m_pRj.ESCCallBack);
            m_pRj.AddDirectIOToken(ref pCmdData, lCmdLen, sendToken);

            nCheck = PrintHelper_DirectIO(PrinterStation.Receipt, sendToken, false);

            return nCheck;
        }

        /// <summary>DirectIO_BinDataASync
        /// 非同期ESCを実行するための設定
        /// Asynchronizeの略。非同期型 ASBの略。ジャーナルモータを停止させずにデータを送信することを指し、伝送中に他アプリからのジャーナルへのアクセスをブロックする
        /// 内容はcomm.c
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_BinDataASync(int data, object obj)
        {

            // Differs from the synchronous binary variants only in passing true as the last
            // argument to PrintHelper_DirectIO.
            string strFuncName = "CPOSPrinter::DirectIO_BinDataASync";
            LogManager.ENTERIN(strFuncName);

            int nCheck = 0;
            bool bCheck;
            long lCmdLen = 0;
            byte[] pCmdData = null;
            SENDTOKEN sendToken;
            string strCount = obj.ToString();

            // オブジェクトのバイナリ文字列を解析して、バイナリデータの配列へ変換
            try
            {
                bCheck = ConvertBinaryStringToBinaryData(strCount, ref pCmdData, ref lCmdLen);
            }
            catch
            {

                // 変換に失敗した場合はエラーを返す
                throw new PosControlException(
                                              "DirectIO_BinDataASync:Binary data conversion failure",
                                              SetResultCode(ErrorCode.Illegal, strFuncName));
            }
            sendToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, m_pRj.ESCCallBack);
            m_pRj.AddDirectIOToken(ref pCmdData, lCmdLen, sendToken);

            nCheck = PrintHelper_DirectIO(PrinterStation.Receipt, sendToken, true);

            return nCheck;
        }


        /// <summary>DirectIO_HexDataASync
        /// Hex文字列を指定して、文字列をバイナリデータの配列へ変換する場合
        /// 内容はcomm.c
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_HexDataASync(int data, object obj)
        {

            // Combines the hex-string parser with the true send argument used by
            // DirectIO_BinDataASync.
            string strFuncName = "CPOSPrinter::DirectIO_HexDataASync";
            LogManager.ENTERIN(strFuncName);

            int nCheck = 0;
            bool bCheck;
            long lCmdLen = 0;
            byte[] pCmdData = null;
            SENDTOKEN sendToken;
            string strCount = obj.ToString();

            // オブジェクトのアスキー文字列を解析して、バイナリデータの配列へ変換
            try
            {
                // Hex文字列を変換
                bCheck = ConvertHexStringToBinaryData(strCount, ref pCmdData, ref lCmdLen);
            }
            catch
            {

                // 変換に失敗した場合はエラーを返す
                throw new PosControlException(
                                              "DirectIO_HexDataASync:Binary data conversion failure",
                                              SetResultCode(ErrorCode.Illegal, strFuncName));
            }
            sendToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, m_pRj.ESCCallBack);
            m_pRj.AddDirectIOToken(ref pCmdData, lCmdLen, sendToken);

            nCheck = PrintHelper_DirectIO(PrinterStation.Receipt, sendToken, true);

            return nCheck;
        }

        /// <summary>DirectIO_SetFontTypefaceList
        /// RecLineCharsListでフォントの書式指定ができるように、RJにジャーナルフォントを指定する
        /// 内容はrj_main.c
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_SetFontTypefaceList(int data, object obj)
        {
            string strFuncName = "CPOSPrinter::DirectIO_SetFontTypefaceList";
            LogManager.ENTERIN(strFuncName);

            long lCheck;

            //フォント情報の文字列
            string strFontTypefaceList = obj.ToString();
            // The text is split on commas before it is sent. "A,B,C", for example, becomes three
            // entries, and an empty string becomes one empty entry.
            string[] strEnumarator = strFontTypefaceList.Split(',');

            // m_pRj receives the whole comma-separated string. A non-zero result is returned as
            // the DirectIO result, and the cached list is not replaced.
            lCheck = m_pRj.SetFontTypefaceList(strFontTypefaceList);

            if (lCheck != 0)
                return (int)lCheck;

            // The cached array is replaced under m_FontTypefaceListCS, so readers holding the same
            // lock see either the old list or the new one.
            lock (m_FontTypefaceListCS)
            {
                m_FontTypefaceList = strEnumarator;
            }

            return 0;
        }

        /// <summary>DirectIO_SetMfBmpFormMultiFont
        /// // 画像処理でマルチフォント機能を使ったBMPフォトの印刷
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_SetMfBmpFormMultiFont(int data, object obj)
        {
            string strFuncName = "CPOSPrinter::DirectIO_SetMfBmpFormMultiFont";
            LogManager.ENTERIN(strFuncName);

            // Returns 0 when m_comm accepts the data value and 106 otherwise. Neither path goes
            // through SetResultCode.
            return m_comm.SetMfBmpFormMultiFont(data) ? 0 : 106;
        }

        /// <summary>DirectIO_GetMfBmpFormMultiFont
        /// 画像処理でマルチフォント機能を使ったBMPフォトの印刷（マルチフォントで印刷されたら1を返却)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_GetMfBmpFormMultiFont(ref int data, object obj)
        {
            string strFuncName = "CPOSPrinter::DirectIO_GetMfBmpFormMultiFont";
            LogManager.ENTERIN(strFuncName);

            // The current setting is handed back through the ref parameter, and success is
            // reported through SetResultCode(0).
            data = m_comm.GetMfBmpFormMultiFont();

            return (int)SetResultCode(0, strFuncName);
        }

        /// <summary>DirectIO_SetMfBmpFormBitmap
        /// // BITMAPの印刷の輝度設定
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_SetMfBmpFormBitmap(int data, object obj)
        {
            string strFuncName = "CPOSPrinter::DirectIO_SetMfBmpFormBitmap";
            LogManager.ENTERIN(strFuncName);

            // Only the sixteen listed values are accepted. Any other value returns 106 and leaves
            // m_GrayScaleNum unchanged. An accepted value is only stored here, not sent to the
            // printer.
            switch (data)
            {
                case 2:
                case 4:
                case 8:
                case 16:
                case 102:
                case 104:
                case 108:
                case 116:
                case 202:
                case 204:
                case 208:
                case 216:
                case 302:
                case 304:
                case 308:
                case 316:
                    break;
                default:
                    return 106;
            }
            m_GrayScaleNum = data;
            return (int)SetResultCode(0, strFuncName);
        }

        /// <summary>DirectIO_GetMfBmpFormBitmap
        /// // グレー輝度設定
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_GetMfBmpFormBitmap(ref int data, object obj)
        {
            string strFuncName = "CPOSPrinter::DirectIO_GetMfBmpFormBitmap";
            LogManager.ENTERIN(strFuncName);

            // Returns whatever the last accepted set stored, or the field's initial value if none
            // has been accepted.
            data = m_GrayScaleNum;
            return (int)SetResultCode(0, strFuncName);
        }

        /// <summary>DirectIO_SetQRERRORLV
        /// QRコードの誤り訂正レベルを指定してQRコード１を印刷する(誤り訂正レベルをセット)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_SetQRERRORLV(int data, object obj)
        {
            string strFuncName = "CPOSPrinter::DirectIO_SetQRERRORLV";
            LogManager.ENTERIN(strFuncName);
            // Levels 0 to 3 are accepted, so 2 is passed on to m_pRj.SetQRErrorLV. A value such as
            // 4 or -1 returns 106 without touching m_pRj.
            switch (data)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    break;
                default:
                    return 106;
            }
            m_pRj.SetQRErrorLV(data);
            return (int)SetResultCode(0, strFuncName);
        }

        /// <summary>DirectIO_GetQRERRORLV
        /// QRコードの誤り訂正レベルを指定してQRコード１を印刷する(誤り訂正レベルを返却)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        internal int DirectIO_GetQRERRORLV(ref int data, object obj)
        {
            string strFuncName = "CPOSPrinter::DirectIO_GetQRERRORLV";
            LogManager.ENTERIN(strFuncName);

            // The level is read back from m_pRj rather than from a field kept here, so it reflects
            // what m_pRj holds.
            data = m_pRj.GetQRErrorLV();

            return (int)SetResultCode(0, strFuncName);
        }
        #endregion
    }


}
