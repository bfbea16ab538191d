/*
 * Implements part of a receipt printer service: setters for page-mode geometry, mapping mode and
 * receipt line metrics, firmware version comparison and update, event-queue flushing, result-code
 * bookkeeping and statistics methods that are refused. Most setters follow one path: check the
 * argument, convert map-mode units to dots with ConvertMapModeUnitToDot, and, while page-mode
 * printing is active, build a receipt SENDTOKEN with m_comm.MakeSendToken, add a command through
 * m_pRj and run it with PrintHelper. Failures are raised as PosControlException with a code
 * recorded through SetResultCode, which also writes the log lines. The page-mode fields
 * m_PageModePrintArea, m_PageModePrintDirection and the two position fields are shared, and each
 * page-mode command sends all of them together. Firmware comparison depends on ordering: a flag is
 * set, a request is sent, the reply is awaited, and only then is the version parsed.
 */
using System;
using System.Collections.Generic;
using Microsoft.PointOfService;
using System.Resources;
using System.Drawing;
using System.Threading;

namespace DorteTor.PointOfService.PosPrinterSO
{
	/// Summary description for PosPrinterService.
    public partial class PosPrinterService : PosPrinter
    {
        #region Private DoProperty
        #region ページ印刷モード
        // ページモードプリント印刷領域座標の向き
        //［適合性］　Universal
        // ［値］
        // PTR_RD_BOTTOM_TO_TOP　　　　: (1)下から上
        // PTR_RD_LEFT_TO_RIGHT　　　　: (2)左から右
        // PTR_RD_RIGHT_TO_LEFT　　　　: (3)右から左
        // PTR_RD_TOP_TO_BOTTOM　　　　: (4)上から下
        //
        // 印字開始位置（ＰａｇｅＭｏｄｅＰｒｉｎｔＡｒｅａ）を基準点とした場合、デバイスの縦方向(VP)をその
        // 基準点に重ねて印字方向の設定を行います。
        // 印字の開始位置が WIDE_SPACE_ROTATION設定時の PTR_R_BEGIN_PRINT_AREA（印刷領域の開始座標）と同じ位置
        //＋－＋－＋－
        //｜↓｜｜→｜　 印字方向
        //｜VP｜｜VP｜
        //＋－＋－＋－　※VP;デバイスの縦方向
        //｜←｜｜↓｜
        //｜VP｜｜VP｜
        //＋－＋－＋－
        private void DoRotateSpecial(Rotation param)
        {
            // Only checks the argument: the four plain rotations pass and any other value,
            // including an integer cast to Rotation, throws Illegal. Nothing is stored and nothing
            // is sent, so the caller has to keep the value.
            string funcName = "CPOSPrinter::DoRotateSoecial";
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(string.Format("  Param:   Paramerter is {0}", param));
            switch (param)
            {
                case Rotation.Normal:
                case Rotation.Right90:
                case Rotation.Left90:
                case Rotation.Rotate180:
                    break;
                default:
                    SetResultCode(ErrorCode.Illegal, funcName);
                    throw new PosControlException("DoRotateSoecial:Parameter error", SetResultCode(ErrorCode.Illegal, funcName));
            }

            // SetResultCode with Success also writes the EXIT log line; the Do methods end their
            // normal path this way.
            SetResultCode(ErrorCode.Success, funcName);
            return;
        }
        // ページモードプリント印刷領域座標
        private void DoPageModePrintArea(ref Rectangle setVal)
        {
            // Checks a new page-mode print area and, if page mode is active, sends it to the
            // printer together with the current direction and positions.
            string funcName = "CPOSPrinter::DoPageModePrintArea";
            string logWord = string.Format("  Param:   X is {0}, Y is {1}, Width is {2}, Height is {3}", setVal.X, setVal.Y, setVal.Width, setVal.Height);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);

            int rtn = 0;    //戻り値

            // レシートステーションの場合のみ　プリンタＳＯローカルでパラメータチェック
            if (m_PageModeStation == PrinterStation.Receipt)
            {
                // On the receipt station the four values are converted to dots in place. Because
                // setVal is passed by ref, the caller gets the dot values back, and
                // getPrintAreaPoints later reads the stored area as dots.
                setVal.X = ConvertMapModeUnitToDot(setVal.X);         // 印刷領域を印刷可能の X開始座標(BaseXのX座標)'
                setVal.Y = ConvertMapModeUnitToDot(setVal.Y);         // 印刷領域を印刷可能の Y開始座標(BaseYのY座標)'
                setVal.Width = ConvertMapModeUnitToDot(setVal.Width);       // 印刷領域を印刷可能の Width(横方向印刷可能バイト数)'
                setVal.Height = ConvertMapModeUnitToDot(setVal.Height);     // 印刷領域を印刷可能の Height(縦方向印刷可能バイト数)'

                // 印刷領域Widthは最小１の値を確保する
                if (setVal.Width == 0 || setVal.Height == 0)
                {
                    throw new PosControlException("DoPageModePrintArea:Horizontal direction is 0", SetResultCode(ErrorCode.Illegal, funcName));
                }

                // 印刷開始位置はPageModeAreaを上限とする。
                if (setVal.X > m_PageModeArea.X || setVal.Y > m_PageModeArea.Y)
                {
                    // m_PageModeArea.X and .Y are used here as the width and height limits. A
                    // start point may equal a limit but may not exceed it.
                    throw new PosControlException("DoPageModePrintArea:Start point coordinate is out of PageModeArea", SetResultCode(ErrorCode.Illegal, funcName));
                }

                // 印刷終点はPageModeAreaを上限とする。
                if (setVal.X + setVal.Width > m_PageModeArea.X || setVal.Y + setVal.Height > m_PageModeArea.Y)
                {
                    throw new PosControlException("DoPageModePrintArea:End point coordinate is out of PageModeArea", SetResultCode(ErrorCode.Illegal, funcName));
                }
            }

            // ページモードプリント印刷領域（切り取り範囲）CunstomClassのページモード印刷開始位置に設定（座標系はドット固定）
            if (m_pRj.m_fRecPageModePrint)
            {



                // For stations other than receipt the checks and conversion above are skipped, but
                // the values are still sent here while page mode is active. The stored direction
                // and both positions go in the same command.
                SENDTOKEN pSendToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, m_pRj.ESCCallBack);

                m_pRj.AddPageModePrintAreaToken(pSendToken,
                                                setVal.X,                           // 介入印刷領域を印刷可能の X開始座標(BaseXのX座標)'
                                                setVal.Y,                           // 介入印刷領域を印刷可能の Y開始座標(BaseYのY座標)'
                                                setVal.Width,                       // 介入印刷領域を印刷可能の Width(横方向印刷可能ドット数)'
                                                setVal.Height,                      // 介入印刷領域を印刷可能の Height(縦方向印刷可能ドット数)'
                                                m_PageModePrintDirection,           // ページモードプリント印刷領域座標の向き'
                                                m_PageModeVerticalPosition,         // ページモードプリント印刷垂直位置
                                                m_PageModeHorizontalPosition         // ページモードプリント印刷水平位置
                                                );

                // 印刷実行
                rtn = PrintHelper(
                    PrinterStation.Receipt,
                    pSendToken,
                    true,   // 排他制御 する
                    true,   // ValidateData: バリデート 実施
                    true    // リトライ処理 実施
                    );
                // MakeErrorResultCode derives the result codes from rtn first. If rtn is nonzero,
                // the SetResultCode call in the throw then sets m_ResultCode to Illegal.
                m_rjCol.MakeErrorResultCode(rtn, ref m_ResultCode, ref m_ResultCodeExtended);

                if (rtn != 0)
                {
                    throw new PosControlException("DoPageModePrintArea:Error", SetResultCode(ErrorCode.Illegal, funcName));
                }
            }

            SetResultCode(ErrorCode.Success, funcName);
            return;
        }

        // ページ印刷モードの水平印刷の開始位置設定（ベースポイントからのドット数指定）
        private void DoPageModeHorizontalPosition(ref int Number)
        {
            // Sets the page-mode horizontal offset in dots and sends it immediately when page mode
            // is active.
            string funcName = "CPOSPrinter::DoPageModeHorizontalPosition";
            string logWord = string.Format("  Param:   Number is {0}", Number);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);

            int rtn = 0;    //戻り値
            int tempNumber = 0;

            // The value is converted before the range check, so the limit applies to dots, not to
            // the caller's unit.
            tempNumber = ConvertMapModeUnitToDot(Number);

            logWord = string.Format("  Param:   Dot is {0}", tempNumber);
            LogManager.ENTERIN(logWord);


            // 65535 is the largest value that fits in 16 unsigned bits. Example: if the conversion
            // gives 70000 dots, the call throws and Number is left as the caller passed it.
            if (tempNumber > 65535)
            {
                throw new PosControlException("PageModeHorizontalPosition:Specified value is too large", SetResultCode(ErrorCode.Illegal, funcName));
            }


            // Number is written back only after the check passes, so on success the caller
            // receives the dot value.
            Number = tempNumber;


            if (m_pRj.m_fRecPageModePrint)
            {

                // The command is built only while page-mode printing is active. The stored
                // direction is passed with the offset to AddPageHorizontal.
                SENDTOKEN pSendToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, m_pRj.ESCCallBack);

                // ページ印刷モードの水平印刷領域の開始位置設定（ベースポイントからのドット数指定）
                m_pRj.AddPageHorizontal(pSendToken,
                                        tempNumber,                         // 介入 ページ印刷モードの水平印刷領域の開始位置設定（ベースポイントから座標指定 ）高水準では基本的には 0 （左から右　上から下 時のみ）
                                        m_PageModePrintDirection          // ページモードプリントの印刷領域座標の向き
                                        );

                // 印刷実行
                rtn = PrintHelper(
                    PrinterStation.Receipt,
                    pSendToken,
                    true,   // 排他制御 する
                    true,   // ValidateData: バリデート 実施
                    true    // リトライ処理 実施
                    );
                m_rjCol.MakeErrorResultCode(rtn, ref m_ResultCode, ref m_ResultCodeExtended);

                // A nonzero rtn from PrintHelper becomes an Illegal exception after
                // MakeErrorResultCode has run.
                if (rtn != 0)
                {
                    throw new PosControlException("PageModeHorizontalPosition:Error", SetResultCode(ErrorCode.Illegal, funcName));
                }
            }

            SetResultCode(ErrorCode.Success, funcName);
            return;
        }

        // ページ印刷モードの垂直印刷の開始位置設定（ベースポイントからのドット数指定）
        private void DoPageModeVerticalPosition(ref int Number)
        {
            // Mirrors DoPageModeHorizontalPosition for the vertical offset: same conversion, the
            // same 65535-dot limit, the same write-back and the same conditional send.
            string funcName = "CPOSPrinter::DoPageModeVerticalPosition";
            string logWord = string.Format("  Param:   Number is {0}", Number);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);

            int rtn = 0;    //戻り値
            int tempNumber = 0;

            tempNumber = ConvertMapModeUnitToDot(Number);

            logWord = string.Format("  Param:   Dot is {0}", tempNumber);
            LogManager.ENTERIN(logWord);

            // Example: a request that converts to 65535 dots passes and one that converts to 65536
            // throws, before Number is touched.
            if (tempNumber > 65535)
            {
                throw new PosControlException("PageModeVerticalPosition:Specified value is too large", SetResultCode(ErrorCode.Illegal, funcName));
            }

            Number = tempNumber;

            if (m_pRj.m_fRecPageModePrint)
            {
                // Only while page-mode printing is active; otherwise only the converted value is
                // returned through Number.
                SENDTOKEN pSendToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, m_pRj.ESCCallBack);

                // リモートコマンドビルダーに垂直印刷の開始位置設定設定（ベースポイントからのドット数指定）を登録
                m_pRj.AddPageVertical(pSendToken,
                                        tempNumber,                         // 介入 ページ印刷モード垂直印刷領域の開始位置設定（ベースポイントから座標指定 ）高水準では基本的には 0 （左から右　上から下 時のみ）
                                        m_PageModePrintDirection          // ページモードプリントの印刷領域座標の向き
                                        );




                // 印刷実行
                rtn = PrintHelper(
                    PrinterStation.Receipt,
                    pSendToken,
                    true,   // 排他制御 する
                    true,   // ValidateData: バリデート 実施
                    true    // リトライ処理 実施
                    );
                m_rjCol.MakeErrorResultCode(rtn, ref m_ResultCode, ref m_ResultCodeExtended);

                // The exception is raised after MakeErrorResultCode has derived codes from rtn.
                if (rtn != 0)
                {
                    throw new PosControlException("PageModeVerticalPosition:Error", SetResultCode(ErrorCode.Illegal, funcName));
                }
            }

            SetResultCode(ErrorCode.Success, funcName);
            return;
        }

        // ページ印刷モードの印刷方向設定
        private void DoPageModePrintDirection(PageModePrintDirection Number)
        {
            // Checks a page-mode print direction and, when page mode is active, sends a rotate
            // command built from it and the stored geometry.
            string funcName = "CPOSPrinter::DoPageModePrintDirection";
            string logWord = string.Format("  Param:   Number is {0}", Number);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);

            int rtn = 0;    //戻り値

            // Only the four direction members pass. Any other value throws before anything is
            // sent.
            switch (Number)
            {
                case PageModePrintDirection.BottomToTop:    // PTR_RD_BOTTOM_TO_TOP( 1 ) 下から上
                case PageModePrintDirection.LeftToRight:    // PTR_RD_LEFT_TO_RIGHT( 2 ) 左から右
                case PageModePrintDirection.RightToLeft:    // PTR_RD_RIGHT_TO_LEFT( 3 ) 右から左
                case PageModePrintDirection.TopToBottom:    // PTR_RD_TOP_TO_BOTTOM( 4 ) 上から下
                    break;
                default:
                    throw new PosControlException("PageModePrintDirection:Control does not exist or has an incorrect value", SetResultCode(ErrorCode.Illegal, funcName));
            }


            // The rotate command carries the stored print area and both positions, so those fields
            // must already hold dot values. This method does not write Number into
            // m_PageModePrintDirection.
            if (m_pRj.m_fRecPageModePrint)
            {
                SENDTOKEN pSendToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, m_pRj.ESCCallBack);

                // リモートコマンドビルダーにページモードプリントの印刷領域座標の向き
                m_pRj.AddPageRotate(pSendToken,
                                    Number,                             // 介入 PTR_RD_BOTTOM_TO_TOP( 1 ) 下から上 , PTR_RD_LEFT_TO_RIGHT( 2 ) 左から右, PTR_RD_RIGHT_TO_LEFT( 3 ) 右から左, PTR_RD_TOP_TO_BOTTOM( 4 ) 上から下
                                    m_PageModePrintArea,                // 介入ページモードプリント印刷領域
                                    m_PageModeVerticalPosition,         // 介入ページモードプリント印刷垂直位置
                                    m_PageModeHorizontalPosition        // 介入ページモードプリント印刷水平位置
                                    );

                // 印刷実行
                rtn = PrintHelper(
                    PrinterStation.Receipt,
                    pSendToken,
                    true,   // 排他制御 する
                    true,   // ValidateData: バリデート 実施
                    true    // リトライ処理 実施
                    );
                // As in the other page-mode setters, the result codes come from rtn before a
                // nonzero rtn is turned into an exception.
                m_rjCol.MakeErrorResultCode(rtn, ref m_ResultCode, ref m_ResultCodeExtended);

                if (rtn != 0)
                {
                    throw new PosControlException("PageModePrintDirection:Error", SetResultCode(ErrorCode.Illegal, funcName));
                }
            }

            SetResultCode(ErrorCode.Success, funcName);
            return;
        }

        #endregion


        #region 非対象
        #region JOURNAL

        #endregion
        #region SLIP

        #endregion
        #region RECEIPT
        #region 非対象

        #region DOUBLE

        #endregion
        #region CONTINUOUS_BLACK_MARK
        /// <summary>
        /// Always refuses. The argument is logged, then Illegal is thrown, so setting this property
        /// never changes state.
        /// </summary>
        private void DoCartridgeNotify(PrinterCartridgeNotify data)
        {
            string funcName = "CPOSPrinter::DoCartridgeNotify";
            string logWord = string.Format("  Param:   Data is {0}", data);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);
            throw new PosControlException(funcName + ":Unsupported property", SetResultCode(ErrorCode.Illegal, funcName));
        }
        #endregion
        #region DOT

        #endregion
        #endregion
        #endregion
        #endregion
        #endregion
        #region Common Function

        #region Timer
        #endregion

        #region Event
        // イベントキューの読み飛ばし処理
        private bool FlushOutputErrorEvent()
        {
            // Releases every output error event that is waiting for a retry decision, then empties
            // the whole event queue. Returns true in every case.
            string funcName = "CPOSPrinter::FlushOutputErrorEvent";
            LogManager.ENTERIN(funcName);

            bool rtn = true;
            // The mutex guards m_EventQueue. It is held across the scan and the clear, so no event
            // can be added between the two.
            m_EventQueueCS.WaitOne();   // syncronized by the mutex

            // リトライ中 の エラーイベントキュー取り出し
            List<OPOSEvent> errorEventList = m_EventQueue.FindAll(ev => ev.EventType == 3);
            foreach (ErrorEvent errorEvent in errorEventList)
            {
                // Only output-locus errors are released. Each one gets pRetry set to 2 and its
                // pNotify signalled inside its own pRetryCS lock, so the thread waiting on that
                // event wakes with the new value already in place.
                if (errorEvent.ErrorLocus == ErrorLocus.Output)
                {
                    lock (errorEvent.pRetryCS)
                    {
                        errorEvent.pRetry = 2;
                        errorEvent.pNotify.Set();
                    }
                }
            }

            // イベントキューを初期化
            m_EventQueue.Clear();
            // Every queued event has been dropped by this point, not just the error events. The
            // mutex is released only after that.
            m_EventQueueCS.ReleaseMutex();  // end of syncronized
            LogManager.RESULT(string.Format("  FlushOutputErrorEvent is {0}", rtn));
            LogManager.EXIT(funcName);
            return rtn;
        }
        #endregion
        #endregion

        //
        // DoXXXXX関数
        //
        #region DoProperty
        #region 座標

        // 座標 1:ドット 2:1/1440インチ 3:1/1000インチ 4:1/100ミリ
        private void DoMapMode(MapMode Number)
        {
            // Checks the mapping mode and stores it in m_MapMode. No command is sent.
            string funcName = "CPOSPrinter::DoMapMode";
            string logWord = string.Format("  Param:   Number is {0}", Number);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);

            switch (Number)
            {
                case MapMode.Dots:    // 1:ドット
                case MapMode.Twips:   // 2:1/1440インチ
                case MapMode.English: // 3:1/1000インチ
                case MapMode.Metric:  // 4:1/100ミリ
                    break;
                default:
                    throw new PosControlException(funcName + ":Illegal value", SetResultCode(ErrorCode.Illegal, funcName));
            }
            // The value is stored only after validation, so a rejected value leaves the previous
            // mode in force. Values already converted and stored by the page-mode setters are not
            // converted again here.
            m_MapMode = Number;

            SetResultCode(ErrorCode.Success, funcName);
            return;
        }
        #endregion

        #region デバイス
        private void DoFlagWhenIdle(bool truth)
        {
            // Handles a FlagWhenIdle request.
            string funcName = "CPOSPrinter::DoFlagWhenIdle";
            string logWord = string.Format("  Param:   Number is {0}", truth);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);

            int rtn = 0;    //戻り値

            // DEVICE_BUSYからアイドル状態に戻った際のファームアップルーチンセットタイミングをあわせるためのフラグ
            if ((Claimed) &&
                (DeviceEnabled))
            {
                // FlagWhenIdle
                if (truth)
                {
                    // Applies only when the device is claimed and enabled and truth is true. In
                    // that case the status event is queued at once and m_FlagWhenIdle is reset to
                    // false. In every other case the method only reports success.
                    StatusUpdateEvent pEvent = new StatusUpdateEvent();
                    pEvent.EventType = 5;
                    pEvent.Data = 1001;     // アイドル状態
                    DoQueueEvent(pEvent);

                    m_FlagWhenIdle = false;
                }
            }

            SetResultCode(ErrorCode.Success, funcName);
            return;
        }
        #endregion

        #region DoProperty_Flont
        #region 非対象
        // カートリッジ色
        private void DoRecCurrentCartridge(PrinterColors data)
        {
            // Always refuses: the requested color is logged and Illegal is thrown.
            string funcName = "CPOSPrinter::DoRecCurrentCartridge";
            string logWord = string.Format("  Param:   PrinterColors is {0}", data);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);
            throw new PosControlException(funcName + ":Unsupported property", SetResultCode(ErrorCode.Illegal, funcName));
        }
        // 文字修飾フラグ
        private void DoRecLetterQuality(bool truth)
        {
            string funcName = "CPOSPrinter::DoRecLetterQuality";
            string logWord = string.Format("  Param:   RecLetterQuality is {0}", truth);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);

            // Stored as given. No check is made and no command is sent to the printer.
            m_RecLetterQuality = truth;

            SetResultCode(ErrorCode.Success, funcName);
            return;

        }

        #endregion
        #region 行フォント
        // ファイルとデバイス上のファームウェアバージョン比較
        //
        // ファイル名から "rm" と "_update" を除いた6桁をファイルのバージョンとする
        //

        //引数：FirmwareFileName            ダウンロードファイル名


        // 戻り値　1:ファイルのバージョンのほうが新しい
        // 　　　　2:バージョンが同じ
        // 　　　　3:ファイルのバージョンの方が古い
        // 　　　　5:上記以外

        internal int DoFwVersionCheck(string FirmwareFileName)
        {
            // Compares the six-digit version taken from the file name with the six digits after
            // the first "(" that follows "Firmware Version" in m_rjCol.m_FWVersionMsg. Returns 1,
            // 2, 3 or 5. Any parse failure is raised as Illegal, or as a FormatException from
            // int.Parse.
            string funcName = "CPOSPrinter::DoFwVersionCheck";
            string logWord = string.Format("  Param:   FileName is {0}", FirmwareFileName);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);

            // ファームウェア更新用バンドルファイルのバージョンを取得
            int index = 0;
            string fileName = null;
            string fileVer = null;
            string deviceVer = null;
            string COMPARE_STRING = "Firmware Version";
            string pTempFW = null;

            // GetFileNameWithoutExtension removes the directory and the extension, so only the
            // base name is searched for the version.
            fileName = System.IO.Path.GetFileNameWithoutExtension(FirmwareFileName);
            if (fileName == null) fileName = FirmwareFileName;
            // Every occurrence of both substrings is removed. Example: fw\rm123456_update.bin
            // becomes rm123456_update and then 123456. Any other leftover text fails the length
            // test or makes int.Parse throw.
            fileVer = fileName.Replace("rm", "");
            fileVer = fileVer.Replace("_update", "");

            if (fileVer.Length != 6)
            {
                throw new PosControlException(funcName + ":Failed to get file version", SetResultCode(ErrorCode.Illegal, funcName));
            }

            // ファーム書き込みを行うプリンタと通信を行い、デバイスのファームウェアバージョンを取得する
            m_comm.RecvData();

            // レシートプリンタ用の処理を行う
            // 応答文字列に含まれているバージョンを取得する
            index = m_rjCol.m_FWVersionMsg.IndexOf(COMPARE_STRING);
            // The reply text must contain the label. Without it no device version can be taken.
            if (index == -1)
            {
                throw new PosControlException(funcName + ":Failed to get device version", SetResultCode(ErrorCode.Illegal, funcName));
            }
            // The tail from one character before the label is kept. The first "(" in that tail
            // marks the start of the six-character version. Example: a reply ending in Firmware
            // Version (123401) yields 123401.
            pTempFW = m_rjCol.m_FWVersionMsg.Substring(index - 1, m_rjCol.m_FWVersionMsg.Length - (index - 1));
            index = pTempFW.IndexOf("(");
            if (index == -1)
            {
                throw new PosControlException(funcName + ":Failed to get device version", SetResultCode(ErrorCode.Illegal, funcName));
            }
            index++;

            deviceVer = pTempFW.Substring(index, 6);

            if (deviceVer.Length != 6)
            {
                throw new PosControlException(funcName + ":Failed to get file version", SetResultCode(ErrorCode.Illegal, funcName));
            }

            string logWordParam = string.Format("  Param:   FileVer is {0}, DeviceVer is {1}", fileVer, deviceVer);
            LogManager.ENTERIN(logWordParam);

            {
                // Newer or older is decided by the first four digits only. Example: file 123500
                // against device 123401 compares 1235 with 1234 and returns 1.
                if (int.Parse(fileVer) / 100 > int.Parse(deviceVer) / 100)
                {
                    return 1;   // プリンタの西暦  vs FW書き込みファイルの西暦 
                }
                else if (int.Parse(fileVer) == int.Parse(deviceVer))
                {
                    return 2;   // プリンタのアルファベット vs FW書き込みファイルのアルファベット
                }
                else if (int.Parse(fileVer) / 100 < int.Parse(deviceVer) / 100)
                {
                    return 3;   // プリンタのアルファベット vs FW書き込みファイルのアルファベット
                }
            }
            // 5 is returned when the leading four digits match but the last two do not.
            return 5;   // 弊社独自の処理でプリンタのファームバージョンがFW書き込みファイルの文字列と比較する
        }

        /// <summary>
        /// Asks the printer for its firmware version, whose reply the receive path puts in
        /// m_rjCol.m_FWVersionMsg, and compares it with the version in the file name (DoFwVersionCheck).
        /// </summary>
        public override CompareFirmwareResult CompareFirmwareVersion(string firmwareFileName)
        {
            // Both state checks must pass before anything is sent. Not claimed gives NotClaimed;
            // claimed but disabled gives Disabled.
            string funcName = "CPOSPrinter::CompareFirmwareVersion";
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(string.Format("  Param:   FileName is {0}", firmwareFileName));

            if (!Claimed)
            {
                throw new PosControlException(funcName + ":Claim Check Error", SetResultCode(ErrorCode.NotClaimed, funcName));
            }
            if (!DeviceEnabled)
            {
                throw new PosControlException(funcName + ":DeviceEnabled Check Error", SetResultCode(ErrorCode.Disabled, funcName));
            }
            // The flag is set before the request is sent, because the loop below keeps waiting
            // until the flag reads false again.
            m_rjCol.Set_FWVersionCheck(true);
            DirectIO_HexDataSync(0, "1D6552454144464958");      // GS e READFIX
            // Polls in 100 ms steps while the flag stays set, for at most inf.SendTimeouts parsed
            // as an integer. Example: 3000 allows up to 30 sleeps. On a timeout the comparison
            // still runs on whatever m_FWVersionMsg holds. A non-numeric setting makes int.Parse
            // throw.
            for (int wait = 0; m_rjCol.Get_FWVersionCheck() && wait < int.Parse(inf.SendTimeouts); wait += 100)
            {
                Thread.Sleep(100);
            }
            // Codes 1, 2 and 3 map to Newer, Same and Older. Code 5, or any other value, gives
            // Unknown. Exceptions from DoFwVersionCheck reach the caller unchanged.
            switch (DoFwVersionCheck(firmwareFileName))
            {
                case 1:
                    return CompareFirmwareResult.Newer;
                case 2:
                    return CompareFirmwareResult.Same;
                case 3:
                    return CompareFirmwareResult.Older;
                default:
                    return CompareFirmwareResult.Unknown;
            }
        }

        /// <summary>
        /// Queues the firmware file name as token 502: the output thread sends the file
        /// (CommDevice.DoUpdateFirmware) and reports progress and result as StatusUpdate events.
        /// </summary>
        public override void UpdateFirmware(string firmwareFileName)
        {
            // Same claim and enable checks as CompareFirmwareVersion before anything is queued.
            string funcName = "CPOSPrinter::UpdateFirmware";
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(string.Format("  Param:   FileName is {0}", firmwareFileName));

            if (!Claimed)
            {
                throw new PosControlException(funcName + ":Claim Check Error", SetResultCode(ErrorCode.NotClaimed, funcName));
            }
            if (!DeviceEnabled)
            {
                throw new PosControlException(funcName + ":DeviceEnabled Check Error", SetResultCode(ErrorCode.Disabled, funcName));
            }
            // A receipt-station token is built and filled by AddUpdFirmWToken, then handed to
            // OutputDevice. The output id it returns is not used.
            SENDTOKEN st = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, m_pRj.ESCCallBack);
            m_pRj.AddUpdFirmWToken(firmwareFileName, ref st);
            long outputId = 0;
            m_pRj.OutputDevice(st, true, 1, ref outputId);
            // Success here means only that the request was handed over, not that the update has
            // finished.
            SetResultCode(ErrorCode.Success, funcName);
        }

        #endregion
        #endregion

        // 行辺り文字数を設定する
        // 　データによってフォント切り替えが１つのデバイスで行われていることがある
        //   このときに　印刷の途中の段階でPtrRecLineCharsがセットされても
        //   印刷思考後に戻すことはしていない。
        private void DoRecLineChars(long Number)
        {
            // Sets the receipt characters per line after checking the value against a limit that
            // depends on the device and the font setting.
            string funcName = "CPOSPrinter::DoRecLineChars";
            string logWord = string.Format("  Param:   Number is {0}", Number);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);

            long nPtrRecLineChars = 0;

            // A receipt station must be present. Otherwise Illegal is raised before any limit is
            // worked out.
            if (!m_CapRecPresent)
            {
                throw new PosControlException("Unauthorized device connection", SetResultCode(ErrorCode.Illegal, funcName));
            }
            // FP32Lシリーズ
            if ((m_SemaphoreDeviceName.Contains("FP32LSER")) || (m_SemaphoreDeviceName.Contains("FP32LPAR")) ||
                (m_SemaphoreDeviceName.Contains("FP32LLAN")) || (m_SemaphoreDeviceName.Contains("FP32LUSB")))
            {
                // 文字数リストの最後の値を上限とする
                int[] pARRAY = m_RecLineCharsList;
                // For device names containing any of the four FP32L markers, the last entry of
                // m_RecLineCharsList is the upper limit.
                nPtrRecLineChars = pARRAY[pARRAY.Length - 1];
            }
            else
            {
                //判定フラグ
                Boolean AsiaLang = inf.IsAsiaLang();

                // For other devices the limit comes from inf.LineChars and inf.IsAsiaLang().
                // Example: "42" gives 51 when IsAsiaLang is true and 64 otherwise. A setting not
                // in the list falls back to 38 or 48.
                if (inf.LineChars.Equals("53"))
                {
                    nPtrRecLineChars = (AsiaLang) ? 64 : 80;
                }
                else if (inf.LineChars.Equals("48"))
                {
                    nPtrRecLineChars = (AsiaLang) ? 57 : 72;
                }
                else if (inf.LineChars.Equals("42"))
                {
                    nPtrRecLineChars = (AsiaLang) ? 51 : 64;
                }
                else if (inf.LineChars.Equals("36"))
                {
                    nPtrRecLineChars = (AsiaLang) ? 43 : 54;
                }
                else if (inf.LineChars.Equals("35"))
                {
                    nPtrRecLineChars = (AsiaLang) ? 42 : 52;
                }
                else if (inf.LineChars.Equals("30"))
                {
                    nPtrRecLineChars = (AsiaLang) ? 36 : 45;
                }
                else
                {
                    nPtrRecLineChars = (AsiaLang) ? 38 : 48;
                }
            }
            // Number may run from 0 up to the limit, inclusive. Example: with a limit of 51, 51
            // passes and 52 throws Illegal.
            if ((Number < 0) || (Number > nPtrRecLineChars))
            {
                throw new PosControlException("Illegal setting", SetResultCode(ErrorCode.Illegal, funcName));
            }

            // Number and the font setting go in. m_RecLineWidth, m_RecLineHeight, m_RecLineChars
            // and m_RecLineSpacing come back through ref, so after this call those fields hold
            // what ChangeLineChars computed.
            m_pRj.ChangeLineChars(PrinterStation.Receipt,   // in プリンター選択
                ref m_RecLineWidth,  // out 行あたりの横幅
                                 m_RecLineCharsList,       // in  文字数と文字サイズ変換リストのポインタ
                                 Number,                    // in  文字数 (switch式)
                                 inf.LineChars,             // in  文字フォント
                                 ref m_RecLineHeight,          // out 改行幅
                                 ref m_RecLineChars,           // out 横幅
                                 ref m_RecLineSpacing);        // out プリンターの規格が変わった場合は、 m_RecLineSpacing の値は変わる
            // m_RecLineSpacing はプロパティに渡されることになる。
            // The value of m_RecLineSpacing changes if the standard of the printer changes. 
            // m_RecLineSpacing is passed to the property.
            SetResultCode(ErrorCode.Success, funcName);
            return;
        }
        // 行高 
        private void DoRecLineHeight(int Number)
        {
            // The line height cannot be set. After the presence check this method always throws
            // Illegal. The current height is the m_RecLineHeight value that DoRecLineChars gets
            // from ChangeLineChars.
            string funcName = "CPOSPrinter::DoRecLineHeight";
            string logWord = string.Format("  Param:   Number is {0}", Number);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);

            if (!m_CapRecPresent)
            {
                throw new PosControlException("Unauthorized device connection", SetResultCode(ErrorCode.Illegal, funcName));
            }

            throw new PosControlException("Read Only", SetResultCode(ErrorCode.Illegal, funcName));
        }
        
        // レシートプリンタ 行の間隔
        // 行間は設定は、ＰＯＳプリンタの動作に依存しているため、
        // その値を変更し使用する。
        private void DoReLineSpacing(ref int Number)
        {
            // Checks a requested receipt line spacing and adjusts it, returning the result through
            // Number. No command is sent here.
            string funcName = "CPOSPrinter::DoRecLineSpacing";
            string logWord = string.Format("  Param:   Number is {0}", Number);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);

            if (!m_CapRecPresent)
            {
                throw new PosControlException("unauthorized device connection", SetResultCode(ErrorCode.Illegal, funcName));
            }

            int tempNumber = 0;
            // The request is converted to dots first, so the 16 to 127 range below is in dots
            // whatever mapping mode is active.
            tempNumber = ConvertMapModeUnitToDot(Number);

            // Values outside 16 to 127 dots, inclusive, throw and leave Number unchanged.
            if (tempNumber < 16 || tempNumber > 127)
            {
                throw new PosControlException("Illegal setting value", SetResultCode(ErrorCode.Illegal, funcName));
            }

            // Spacing is raised to at least the current line height. Example: with m_RecLineHeight
            // 24, a request of 20 dots returns 24 and one of 30 returns 30.
            Number = (tempNumber < m_RecLineHeight) ? m_RecLineHeight : tempNumber;

            // GetOtherData is called only after the spacing has passed the checks and been
            // settled.
            GetOtherData();

            SetResultCode(ErrorCode.Success, funcName);
            return;

        }
        
        #region 非対象
        //ここではチェックのみ行う
        private int DoCharacterSet(int Number)
        {
            // Only checks the value: one of the twenty listed values is returned unchanged and
            // anything else throws Illegal. Unlike the other Do methods it bypasses SetResultCode,
            // so m_ResultCode is not updated and no result line is logged.
            string funcName = "CPOSPrinter::DoCharacterSet";
            string logWord = string.Format("  Param:   Number is {0}", Number);
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(logWord);

            switch (Number)
            {
                case 437:
                case 850:
                case 852:
                case 857:
                case 858:
                case 860:
                case 863:
                case 864:
                case 865:
                case 866:
                case 869:
                case 874:
                case 932:
                case 936:
                case 949:
                case 950:
                case 998:
                case 1252:
                case 28592:
                case 28597:
                    return Number;
                default:
                    throw new PosControlException("DoChatacterSet:Irregular settings", ErrorCode.Illegal);
            }
        }
        #endregion
        #endregion



        #region ResultCode
        // ResultCode更新
        private ErrorCode SetResultCode(ErrorCode ReturnCode, string RoutineName)
        {
            // Non-success codes are written to the error log with the routine name. Success writes
            // the RESULT and EXIT lines.
            string logString = string.Format("  ResultCode is {0}", ReturnCode);
            
            if (ReturnCode != ErrorCode.Success)
            {
                LogManager.logger.Error((logString));
                LogManager.logger.Error((RoutineName));
            }
            else
            {
                LogManager.RESULT((logString));
                LogManager.EXIT((RoutineName));
            }

            // Returning the code lets callers pass SetResultCode(...) straight into a
            // PosControlException, so where it is used that way the stored m_ResultCode and the
            // thrown code are the same.
            m_ResultCode = ReturnCode;
            return ReturnCode;
        }
        #endregion

        #region 非対応 関数
        // ResetStatistics 		本デバイスOPOSでのサポート項目(基本プロパティ)
        // UpdateStatistic		本デバイスOPOSでのサポート項目(基本プロパティ)
        // UpdateStatistics		本デバイスOPOSでのサポート項目(基本プロパティ)
        // RetrieveStatistic	本デバイスOPOSでのサポート項目(基本プロパティ)
        // RetrieveStatistics	本デバイスOPOSでのサポート項目(基本プロパティ)
        // ResetStatistics		本デバイスOPOSでのサポート項目(複合プロパティ)
        // UpdateStatistics		本デバイスOPOSでのサポート項目(複合プロパティ)
        // RetrieveStatistics	本デバイスOPOSでのサポート項目(複合プロパティ)
        public override void ResetStatistic(string statistic)
        {
            // None of the statistics methods below is supported. Each checks Claimed, then
            // DeviceEnabled, and if both hold throws Illegal. The two state errors are thrown
            // without SetResultCode, so m_ResultCode keeps its earlier value in those cases.
            string funcName = "CPOSPrinter::ResetStatistics";
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(string.Format("  Param:   Statistic is {0}", statistic));

            if (!Claimed)
            {
                PosControlException e = new PosControlException(funcName + ":Claim Check Error", ErrorCode.NotClaimed);
                throw e;
            }
            if (!DeviceEnabled)
            {
                PosControlException e = new PosControlException(funcName + ":DeviceEnabled Check Error", ErrorCode.Disabled);
                throw e;
            }
            throw new PosControlException(funcName + ":Unsupported method", SetResultCode(ErrorCode.Illegal, funcName));
        }

        /// <summary>
        /// The parameterless overload follows the same checks and refusal, so statistics are never
        /// reset.
        /// </summary>
        public override void ResetStatistics()
        {
            string funcName = "CPOSPrinter::ResetStatistics";
            LogManager.ENTERIN(funcName);

            if (!Claimed)
            {
                PosControlException e = new PosControlException(funcName + ":Claim Check Error", ErrorCode.NotClaimed);
                throw e;
            }
            if (!DeviceEnabled)
            {
                PosControlException e = new PosControlException(funcName + ":DeviceEnabled Check Error", ErrorCode.Disabled);
                throw e;
            }
            throw new PosControlException(funcName + ":Unsupported method", SetResultCode(ErrorCode.Illegal, funcName));
        }

        public override void ResetStatistics(StatisticCategories statistics)
        {
            string funcName = "CPOSPrinter::ResetStatistics";
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(string.Format("  Param:   Statistic is {0}", statistics));

            if (!Claimed)
            {
                PosControlException e = new PosControlException(funcName + ":Claim Check Error", ErrorCode.NotClaimed);
                throw e;
            }
            if (!DeviceEnabled)
            {
                PosControlException e = new PosControlException(funcName + ":DeviceEnabled Check Error", ErrorCode.Disabled);
                throw e;
            }
            throw new PosControlException(funcName + ":Unsupported method", SetResultCode(ErrorCode.Illegal, funcName));
        }

        public override void ResetStatistics(string[] statistics)
        {
            string funcName = "CPOSPrinter::ResetStatistics";
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(string.Format("  Param:   Statistic is {0}", statistics));

            if (!Claimed)
            {
                PosControlException e = new PosControlException(funcName + ":Claim Check Error", ErrorCode.NotClaimed);
                throw e;
            }
            if (!DeviceEnabled)
            {
                PosControlException e = new PosControlException(funcName + ":DeviceEnabled Check Error", ErrorCode.Disabled);
                throw e;
            }
            throw new PosControlException(funcName + ":Unsupported method", SetResultCode(ErrorCode.Illegal, funcName));
        }

        /// <summary>
        /// Retrieval is refused the same way, so no statistics string is ever returned.
        /// </summary>
        public override string RetrieveStatistic(string statistic)
        {
            string funcName = "CPOSPrinter::RetrieveStatistic";
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(string.Format("  Param:   Statistic is {0}", statistic));

            if (!Claimed)
            {
                PosControlException e = new PosControlException(funcName + ":Claim Check Error", ErrorCode.NotClaimed);
                throw e;
            }
            if (!DeviceEnabled)
            {
                PosControlException e = new PosControlException(funcName + ":DeviceEnabled Check Error", ErrorCode.Disabled);
                throw e;
            }
            throw new PosControlException(funcName + ":Unsupported method", SetResultCode(ErrorCode.Illegal, funcName));
        }

        public override string RetrieveStatistics()
        {

            string funcName = "CPOSPrinter::RetrieveStatistics";
            LogManager.ENTERIN(funcName);

            if (!Claimed)
            {
                PosControlException e = new PosControlException(funcName + ":Claim Check Error", ErrorCode.NotClaimed);
                throw e;
            }
            if (!DeviceEnabled)
            {
                PosControlException e = new PosControlException(funcName + ":DeviceEnabled Check Error", ErrorCode.Disabled);
                throw e;
            }
            throw new PosControlException(funcName + ":Unsupported method", SetResultCode(ErrorCode.Illegal, funcName));
        }

        public override string RetrieveStatistics(StatisticCategories statistics)
        {
            string funcName = "CPOSPrinter::UpdateFirmware";
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(string.Format("  Param:   RetrieveStatistics is {0}", statistics));

            if (!Claimed)
            {
                PosControlException e = new PosControlException(funcName + ":Claim Check Error", ErrorCode.NotClaimed);
                throw e;
            }
            if (!DeviceEnabled)
            {
                PosControlException e = new PosControlException(funcName + ":DeviceEnabled Check Error", ErrorCode.Disabled);
                throw e;
            }
            throw new PosControlException(funcName + ":Unsupported method", SetResultCode(ErrorCode.Illegal, funcName));
        }
        public override string RetrieveStatistics(string[] statistics)
        {
            string funcName = "CPOSPrinter::RetrieveStatistics";
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(string.Format("  Param:   Statistics is {0}", statistics));

            if (!Claimed)
            {
                PosControlException e = new PosControlException(funcName + ":Claim Check Error", ErrorCode.NotClaimed);
                throw e;
            }
            if (!DeviceEnabled)
            {
                PosControlException e = new PosControlException(funcName + ":DeviceEnabled Check Error", ErrorCode.Disabled);
                throw e;
            }
            throw new PosControlException(funcName + ":Unsupported method", SetResultCode(ErrorCode.Illegal, funcName));
        }
        /// <summary>
        /// The update overloads likewise never store anything. The name and value are only logged.
        /// </summary>
        public override void UpdateStatistic(string name, object value)
        {
            string funcName = "CPOSPrinter::UpdateStatistic";
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(string.Format("  Param:   Name is {0}, Value is {1}", name, value));

            if (!Claimed)
            {
                PosControlException e = new PosControlException(funcName + ":Claim Check Error", ErrorCode.NotClaimed);
                throw e;
            }
            if (!DeviceEnabled)
            {
                PosControlException e = new PosControlException(funcName + ":DeviceEnabled Check Error", ErrorCode.Disabled);
                throw e;
            }
            throw new PosControlException(funcName + ":Unsupported method", SetResultCode(ErrorCode.Illegal, funcName));

        }

        public override void UpdateStatistics(Statistic[] statistics)
        {
            string funcName = "CPOSPrinter::UpdateStatistics";
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(string.Format("  Param:   Statistics is {0}", statistics));

            if (!Claimed)
            {
                PosControlException e = new PosControlException(funcName + ":Claim Check Error", ErrorCode.NotClaimed);
                throw e;
            }
            if (!DeviceEnabled)
            {
                PosControlException e = new PosControlException(funcName + ":DeviceEnabled Check Error", ErrorCode.Disabled);
                throw e;
            }
            throw new PosControlException(funcName + ":Unsupported method", SetResultCode(ErrorCode.Illegal, funcName));
        }

        // 統計  
        // プリンタのほう統計情報を記録しないため
        // 切り替えはレシートのみ
        public override void UpdateStatistics(StatisticCategories statistics, object value)
        {
            string funcName = "CPOSPrinter::UpdateStatistics";
            LogManager.ENTERIN(funcName);
            LogManager.ENTERIN(string.Format("  Param:   Statistics is {0}, object is {1}", statistics, value));

            if (!Claimed)
            {
                PosControlException e = new PosControlException(funcName + ":Claim Check Error", ErrorCode.NotClaimed);
                throw e;
            }
            if (!DeviceEnabled)
            {
                PosControlException e = new PosControlException(funcName + ":DeviceEnabled Check Error", ErrorCode.Disabled);
                throw e;
            }
            throw new PosControlException(funcName + ":Unsupported method", SetResultCode(ErrorCode.Illegal, funcName));
        }
        #endregion

        #region OPOSPrinter
        // 全てのファーム側印刷データをクリア
        public override void ClearPrintArea()
        {
            // Checks run in a fixed order: closed, claimed, enabled, then error state. A closed
            // device therefore reports Closed even though it is also unclaimed.
            string funcName = "CPOSPrinter::ClearPrintArea";
            LogManager.ENTERIN(funcName);

            int rtn = 0;    //戻り値

            if (State == ControlState.Closed)
            {
                throw new PosControlException(funcName + ":Close Check", SetResultCode(ErrorCode.Closed, funcName));
            }

            if (!Claimed)
            {
                throw new PosControlException(funcName + ":Claim Check Error", SetResultCode(ErrorCode.NotClaimed, funcName));
            }

            if (!DeviceEnabled) //エラー状態でDisable状態、印刷途中の状態
            {
                throw new PosControlException(funcName + ":DeviceEnabled Check Error", SetResultCode(ErrorCode.Disabled, funcName));
            }

            if (State == ControlState.Error)
            {
                throw new PosControlException(funcName + ":State Check", SetResultCode(ErrorCode.Failure, funcName));
            }


            
            // ファーム側にクリアをかける
            if (m_pRj.m_fRecPageModePrint)
            {

                // The clear command is sent only while page-mode printing is active. When it is
                // not, nothing is sent. Neither that path nor a successful send calls
                // SetResultCode, so m_ResultCode keeps its earlier value.
                SENDTOKEN pSendToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, m_pRj.ESCCallBack);

                // クリアプリントエリア
                m_pRj.AddPageClear(pSendToken);




                // 印刷実行
                rtn = PrintHelper(
                    PrinterStation.Receipt,
                    pSendToken,
                    true,   // 排他制御 する
                    true,   // ValidateData: バリデート 実施
                    true    // リトライ処理 実施
                    );
                m_rjCol.MakeErrorResultCode(rtn, ref m_ResultCode, ref m_ResultCodeExtended);

                if (rtn != 0)
                {
                    throw new PosControlException("PageModePrintArea:Error", SetResultCode(ErrorCode.Illegal, funcName));
                }

            }
        }

        // Edges of the page-mode print area in dots (DoPageModePrintArea stores it in dots).
        private void getPrintAreaPoints(out int left, out int top, out int right, out int bottom)
        {
            // Example: an area at X 10, Y 20 with Width 100 and Height 50 gives left 10, top 20,
            // right 110 and bottom 70. Right and bottom are origin plus size.
            left = m_PageModePrintArea.X;
            top = m_PageModePrintArea.Y;
            right = m_PageModePrintArea.X + m_PageModePrintArea.Width;
            bottom = m_PageModePrintArea.Y + m_PageModePrintArea.Height;
        }

        // Page-mode positions in dots after an item has been placed.
        private void AdjustPageModeHorizontalPosition(int dots)
        {
            // Only stores the value; no command is sent. The printer receives it the next time the
            // print-area or rotate command above passes m_PageModeHorizontalPosition.
            m_PageModeHorizontalPosition = dots;
        }

        private void AdjustPageModeVerticalPosition(int dots)
        {
            // Same as the horizontal case. The stored value travels with the next print-area or
            // rotate command.
            m_PageModeVerticalPosition = dots;
        }
        #endregion
    }
}
