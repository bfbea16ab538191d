/*
 * Implements the direct-I/O entry point and the paper-handling and page-mode methods of a POS
 * printer service object, all working on the receipt station through the shared m_pRj, m_comm and
 * m_rjCol objects. Each public method runs its state checks in a fixed order (closed, claimed,
 * enabled, busy, error) and throws PosControlException on the first one that fails. Methods that
 * reach the printer turn the integer result into m_ResultCode and m_ResultCodeExtended through
 * m_rjCol.MakeErrorResultCode, then throw if that code is not Success. The receipt flags
 * m_fRecTransaction and m_fRecPageModePrint decide whether a Busy device may still take a call,
 * and whether page-mode data is queued inside a transaction or printed directly. Insertion,
 * removal, print-side and mark-feed requests only run the claim and enable checks, then reject the
 * call as Illegal.
 */
using System;
using DorteTor;
using Microsoft.PointOfService;

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// FPPosPrinter Service Object
    /// </summary>
    public partial class PosPrinterService : PosPrinter
    {
        #region //POSメソッド定義

        /// <summary>
        /// 直接IO(メソッド)
        /// </summary>
        /// <param name="command">独自パラメーター</param>
        /// <param name="data">整数データ</param>
        /// <param name="obj">オブジェクトデータ</param>
        /// <returns>DirectIOData(data,objct)</returns>
        public override DirectIOData DirectIO(int command, int data, object obj)
        {
            // DirectIO checks the device state, picks one handler by command number, and maps the
            // handler's integer result into the stored result codes. On success it returns the
            // command's data value and obj, so a getter that writes data by ref hands the value
            // back to the caller.
            string prefix = "CPOSPrinter::DirectIO";
            LogManager.ENTERIN(prefix);
            LogManager.ENTERIN(string.Format("  Param:   Command is {0}, Data is {1} , object is {2}", command, data, obj));

            int result = 0;

            // These two checks pass the error code straight to the exception without going through
            // SetResultCode, unlike the later checks. There is also no Closed check in this
            // method.
            if (!Claimed)
            {
                throw new PosControlException(prefix + ":Check Error", ErrorCode.NotClaimed);
            }

            if (!DeviceEnabled)
            {
                throw new PosControlException(prefix + ":DeviceEnabled Check Error", ErrorCode.Disabled);
            }

            // A device whose power state is off or offline is rejected before any command handler
            // runs.
            if (m_rjCol.m_PowerState == PowerState.OffOffline)
            {
                throw new PosControlException(prefix + ":Offline", SetResultCode(ErrorCode.NoHardware, prefix));
            }

            if(m_State == ControlState.Error)
            {
                throw new PosControlException(prefix + ":State is Error", SetResultCode(ErrorCode.Failure, prefix));
            }

            // Commands 6 and 7 skip the Busy check. For other commands, a synchronous Busy device
            // is still accepted when a receipt transaction or page-mode print is open. For
            // example, command 0 sent while Busy inside a transaction is dispatched, but outside
            // both modes it throws Busy.
            if (command != 6 && command != 7)
            {
                if (!m_AsyncMode && State == ControlState.Busy)
                {
                    if (!m_pRj.m_fRecTransaction && !m_pRj.m_fRecPageModePrint)
                    {
                        throw new PosControlException(prefix + ":Busy Check", SetResultCode(ErrorCode.Busy, prefix));
                    }
                }
            }

            // Command numbers are not contiguous. Any number without a case, such as 3, 4 or 8,
            // reaches the default branch and throws Illegal.
            switch (command)
            {
                case 0:
                    {
                        result = DirectIO_BinDataSync(data, obj);
                    }
                    break;
                case 1:
                    {
                        result = DirectIO_BinDataImmidiate(data, obj);
                    }
                    break;
                case 2:
                    {
                        result = DirectIO_BinDataRealtime(data, obj);
                    }
                    break;
                case 5:
                    {
                        result = DirectIO_HexDataSync(data, obj);
                    }
                    break;
                case 6:
                    {
                        result = DirectIO_BinDataASync(data, obj);
                    }
                    break;
                case 7:
                    {
                        result = DirectIO_HexDataASync(data, obj);
                    }
                    break;
                case 100:
                    {
                        // Commands 100, 52 and 53 need the multifont capability flag. Without it
                        // they throw Illegal before any handler runs.
                        if (inf.fFuncMultifont)
                        {
                            result = DirectIO_SetFontTypefaceList(data, obj);
                        }
                        else
                        {
                            throw new PosControlException(prefix + ":Parameter validity check error", ErrorCode.Illegal);
                        }
                    }
                    break;
                case 52:
                    {
                        if (inf.fFuncMultifont)
                        {
                            result = DirectIO_SetMfBmpFormMultiFont(data, obj);
                        }
                        else
                        {
                            throw new PosControlException(prefix + ":Parameter validity check error", ErrorCode.Illegal);
                        }
                    }
                    break;
                case 53:
                    {
                        if (inf.fFuncMultifont)
                        {
                            // The getter takes data by ref, so the value it writes is the one
                            // returned in the DirectIOData at the end of the method.
                            result = DirectIO_GetMfBmpFormMultiFont(ref data, obj);
                        }
                        else
                        {
                            throw new PosControlException(prefix + ":Parameter validity check error", ErrorCode.Illegal);
                        }
                    }
                    break;
                case 50:
                    {
                        // Commands 50 and 51 need the grayscale capability flag.
                        if (inf.fFuncGrayScale)
                        {
                            result = DirectIO_SetMfBmpFormBitmap(data, obj);
                        }
                        else
                        {
                            throw new PosControlException(prefix + ":Parameter validity check error", ErrorCode.Illegal);
                        }
                    }
                    break;
                case 51:
                    {
                        if (inf.fFuncGrayScale)
                        {
                            result = DirectIO_GetMfBmpFormBitmap(ref data, obj);
                        }
                        else
                        {
                            throw new PosControlException(prefix + ":Parameter validity check error", ErrorCode.Illegal);
                        }
                    }
                    break;
                case 20:
                    {
                        // This flag blocks the QR commands when it is true, the opposite of the
                        // multifont and grayscale checks. Commands 20 to 23 are therefore rejected
                        // only when fFuncDisableQR is set.
                        if (inf.fFuncDisableQR)
                        {
                            throw new PosControlException(prefix + ":Parameter validity check error", ErrorCode.Illegal);
                        }
                        result = DirectIO_SetQRERRORLV(data, obj);
                    }
                    break;
                case 21:
                    {
                        if (inf.fFuncDisableQR)
                        {
                            throw new PosControlException(prefix + ":Parameter validity check error", ErrorCode.Illegal);
                        }
                        result = DirectIO_GetQRERRORLV(ref data, obj);
                    }
                    break;
                case 22:
                    {
                        if (inf.fFuncDisableQR)
                        {
                            throw new PosControlException(prefix + ":Parameter validity check error", ErrorCode.Illegal);
                        }
                        result = DirectIO_SetMicroQRERRORLV(data, obj);
                    }
                    break;
                case 23:
                    {
                        if (inf.fFuncDisableQR)
                        {
                            throw new PosControlException(prefix + ":Parameter validity check error", ErrorCode.Illegal);
                        }
                        result = DirectIO_GetMicroQRERRORLV(ref data, obj);
                    }
                    break;
                // Commands 24 to 31 have no capability gate and go straight to their setters and
                // getters.
                case 24:
                    {
                        result = DirectIO_SetPDFERRORLV(data, obj);
                    }
                    break;
                case 25:
                    {
                        result = DirectIO_GetPDFERRORLV(ref data, obj);
                    }
                    break;
                case 26:
                    {
                        result = DirectIO_SetPDFVHSIZE(data, obj);
                    }
                    break;
                case 27:
                    {
                        result = DirectIO_GetPDFVHSIZE(ref data, obj);
                    }
                    break;
                case 28:
                    {
                        result = DirectIO_SetPDFSIZE(data, obj);
                    }
                    break;
                case 29:
                    {
                        result = DirectIO_GetPDFSIZE(ref data, obj);
                    }
                    break;
                case 30:
                    {
                        result = DirectIO_SetPDFMODE(data, obj);
                    }
                    break;
                case 31:
                    {
                        result = DirectIO_GetPDFMODE(ref data, obj);
                    }
                    break;
                case 32:
                    {
                        // string.Contains is an ordinal, case-sensitive substring test. Any device
                        // name that includes FP1000 or FP1100 anywhere is refused commands 32 and
                        // 33.
                        if (m_SemaphoreDeviceName.Contains("FP1000")
                            || m_SemaphoreDeviceName.Contains("FP1100"))
                        {
                            throw new PosControlException(prefix + ":Unsupported Terminals", ErrorCode.Illegal);
                        }
                        result = DirectIO_SetDMVHSIZE(data, obj);
                    }
                    break;
                case 33:
                    {
                        if (m_SemaphoreDeviceName.Contains("FP1000")
                            || m_SemaphoreDeviceName.Contains("FP1100"))
                        {
                            throw new PosControlException(prefix + ":Unsupported Terminals", ErrorCode.Illegal);
                        }
                        result = DirectIO_GetDMVHSIZE(ref data, obj);
                    }
                    break;
                default:
                    {
                        throw new PosControlException(prefix + ":Parameter validity check error", ErrorCode.Illegal);
                    }
            }

            // The handler's integer result is turned into m_ResultCode and m_ResultCodeExtended. A
            // non-Success code is then thrown with the extended code cast to int.
            m_rjCol.MakeErrorResultCode(result, ref m_ResultCode, ref m_ResultCodeExtended);

            if (m_ResultCode != ErrorCode.Success)
            {
                throw new PosControlException(prefix + ":Printer Error", m_ResultCode, (int)m_ResultCodeExtended);
            }

            // obj is returned as the same reference the caller passed in. data holds either the
            // caller's value or the value a ref getter wrote.
            return new DirectIOData(data, obj);
        }

        /// <summary>
        /// 印刷のキャンセル(メソッド)
        /// </summary>
        public override void ClearOutput()
        {
            // Checks run in this order: Closed, Claimed, Enabled, Error. There is no Busy check,
            // so the method runs even while output is pending or a transaction is open.
            string prefix = "CPOSPrinter::ClearOutput";
            LogManager.ENTERIN(prefix);

            if (State == ControlState.Closed)
            {
                throw new PosControlException(prefix + ":Close Check", SetResultCode(ErrorCode.Closed, prefix));
            }

            if (!Claimed)
            {
                throw new PosControlException(prefix + ":Claim Check Error", SetResultCode(ErrorCode.NotClaimed, prefix));
            }

            if (!DeviceEnabled)
            {
                throw new PosControlException(prefix + ":DeviceEnabled Check Error", SetResultCode(ErrorCode.Disabled, prefix));
            }

            // An Error state is reported here with ErrorCode.Busy, whereas the other methods in
            // this file use Failure for the same state.
            if (State == ControlState.Error)
            {
                throw new PosControlException(prefix + ":State Check", SetResultCode(ErrorCode.Busy, prefix));
            }

            // Buffered printer data is dropped first. Then the transaction, the 90-degree rotation
            // and the page mode are each ended with the same argument set, and the returned output
            // id is discarded.
            m_comm.ClearPrinterData();

            long outid = 0;
            m_pRj.EndTransaction(2, false, true, 0, ref outid);
            m_pRj.End90TurnPrint(2, false, true, 0, ref outid);
            // The rotation flag is cleared by hand between ending rotation and ending page mode.
            // Page mode is ended last.
            m_pRj.m_fRecRotate = false;
            m_pRj.EndPageModePrint(2, false, true, 0, ref outid);

            // Pending events are cleared before the result code is set to Success. No result from
            // the end calls is checked.
            ClearEvent();

            SetResultCode(ErrorCode.Success, prefix);
        }

        /// <summary>
        /// 挿入の発生(メソッド)
        /// </summary>
        /// <param name="timeout">待ち時間</param>
        public override void BeginInsertion(int timeout)
        {
            // Only the claim and enable checks run, and the timeout is just logged. A claimed,
            // enabled caller always receives Illegal, because the method has no other path.
            string prefix = "CPOSPrinter::BeginInsertion";
            LogManager.ENTERIN(prefix);
            LogManager.ENTERIN($"  Param:   data is {timeout}");

            if (!Claimed)
            {
                throw new PosControlException(prefix + ":Claim Check Error", ErrorCode.NotClaimed);
            }

            if (!DeviceEnabled)
            {
                throw new PosControlException(prefix + ":DeviceEnabled Check Error", ErrorCode.Disabled);
            }
            throw new PosControlException(prefix + ":Unsupported method", SetResultCode(ErrorCode.Illegal, prefix));
        }

        /// <summary>
        /// 除去の発生(メソッド)
        /// </summary>
        /// <param name="timeout">待ち時間</param>
        public override void BeginRemoval(int timeout)
        {
            // Same behaviour as BeginInsertion: NotClaimed or Disabled comes first, otherwise the
            // method always throws Illegal, and the timeout is only logged.
            string prefix = "CPOSPrinter::BeginRemoval";
            LogManager.ENTERIN(prefix);
            LogManager.ENTERIN($"  Param:   data is {timeout}");

            if (!Claimed)
            {
                throw new PosControlException(prefix + ":Claim Check Error", ErrorCode.NotClaimed);
            }

            if (!DeviceEnabled)
            {
                throw new PosControlException(prefix + ":DeviceEnabled Check Error", ErrorCode.Disabled);
            }
            throw new PosControlException(prefix + ":Unsupported method", SetResultCode(ErrorCode.Illegal, prefix));
        }

        /// <summary>
        /// 印刷面の変更(メソッド)
        /// </summary>
        /// <param name="side">印刷面</param>
        public override void ChangePrintSide(PrinterSide side)
        {
            // The side argument is logged and otherwise ignored. After the claim and enable
            // checks, every call throws Illegal.
            string prefix = "CPOSPrinter::ChangePrintSide";
            LogManager.ENTERIN(prefix);
            LogManager.ENTERIN($"  Param:   PrinterSide is {side}");

            if (!Claimed)
            {
                throw new PosControlException(prefix + ":Claim Check Error", ErrorCode.NotClaimed);
            }

            if (!DeviceEnabled)
            {
                throw new PosControlException(prefix + ":DeviceEnabled Check Error", ErrorCode.Disabled);
            }
            throw new PosControlException(prefix + ":Unsupported method", SetResultCode(ErrorCode.Illegal, prefix));
        }

        /// <summary>
        /// ぺーパーのカット(メソッド)
        /// </summary>
        /// <param name="percentage">切り取りパーセンテージ</param>
        public override void CutPaper(int percentage)
        {
            // CutPaper sends a cut command as a UnifiedPOS escape sequence through the normal
            // print path for the receipt station. Its result travels back the same way as a
            // print's result.
            string prefix = "CPOSPrinter::CutPaper";
            System.Byte[] binData;

            LogManager.ENTERIN(prefix);
            LogManager.ENTERIN($"  Param:   Percentage is {percentage}");

            int result = 0;
            // pToken starts as null and is assigned only once all the checks have passed.
            SENDTOKEN pToken = null;

            if (State == ControlState.Closed)
            {
                throw new PosControlException(prefix + ":Close Check", SetResultCode(ErrorCode.Closed, prefix));
            }

            if (!Claimed)
            {
                throw new PosControlException(prefix + ":Claim Check Error", SetResultCode(ErrorCode.NotClaimed, prefix));
            }

            if (!DeviceEnabled)
            {
                throw new PosControlException(prefix + ":DeviceEnabled Check Error", SetResultCode(ErrorCode.Disabled, prefix));
            }

            // The cutter capability flag is checked before the percentage, so a printer without a
            // cutter reports Illegal even when the percentage is valid.
            if (!m_CapRecPaperCut)
            {
                throw new PosControlException(prefix + ":check for the presence of cutters", SetResultCode(ErrorCode.Illegal, prefix));
            }

            // The accepted range is 1 to 100 inclusive. For example, 0 or 101 throws Illegal,
            // while 100 passes.
            if (percentage < 1 || percentage > 100)
            {
                throw new PosControlException(prefix + ":Parameter Check", SetResultCode(ErrorCode.Illegal, prefix));
            }

            // A synchronous Busy device may still cut when a receipt transaction is open. Unlike
            // DirectIO, an open page-mode print does not exempt the call.
            if (!m_AsyncMode && State == ControlState.Busy)
            {
                if (!m_pRj.m_fRecTransaction)
                {
                    throw new PosControlException(prefix + ":Busy Check", SetResultCode(ErrorCode.Busy, prefix));
                }
            }

            // The Error check comes after the Busy check here, whereas DirectIO checks Error
            // before Busy.
            if (State == ControlState.Error)
            {
                throw new PosControlException(prefix + ":Error Check", SetResultCode(ErrorCode.Failure, prefix));
            }

            //カットパーセンテージ設定
            String data = String.Format("\u001B|{0}P", percentage);
            // For a percentage of 50, the string built above is ESC followed by "|50P". It is
            // converted to bytes using the m_BinaryConversion setting.
            binData = ConvertStringToBinaryData(data, m_BinaryConversion);

            // The bytes become a receipt send token, with m_pRj's escape callback handling the
            // sequence. PrintHelper then sends the token with the flag set false, true, false.
            pToken = m_pRj.ConvertStringToSendToken(PrinterStation.Receipt, binData, new pfuncESCCallBack(m_pRj.ESCCallBack), m_pRj, 0, false);
            result = PrintHelper(PrinterStation.Receipt, pToken, false, true, false);

            // On success, m_ResultCode keeps whatever MakeErrorResultCode wrote, because this
            // method makes no separate SetResultCode(Success) call.
            m_rjCol.MakeErrorResultCode(result, ref m_ResultCode, ref m_ResultCodeExtended);

            if (m_ResultCode != ErrorCode.Success)
            {
                throw new PosControlException(prefix + ":Printer Error", m_ResultCode, (int)m_ResultCodeExtended);
            }
        }

        /// <summary>
        /// 挿入の終了(メソッド)
        /// </summary>
        public override void EndInsertion()
        {
            // Only the claim and enable checks run. Any call that passes them throws Illegal.
            string prefix = "CPOSPrinter::EndInsertion";
            LogManager.ENTERIN(prefix);

            if (!Claimed)
            {
                throw new PosControlException(prefix + ":Claim Check Error", ErrorCode.NotClaimed);
            }

            if (!DeviceEnabled)
            {
                throw new PosControlException(prefix + ":DeviceEnabled Check Error", ErrorCode.Disabled);
            }
            throw new PosControlException(prefix + ":Unsupported method", SetResultCode(ErrorCode.Illegal, prefix));
        }

        /// <summary>
        /// 除去の終了(メソッド)
        /// </summary>
        public override void EndRemoval()
        {
            // Mirrors EndInsertion: NotClaimed or Disabled first, otherwise always Illegal.
            string prefix = "CPOSPrinter::EndRemoval";
            LogManager.ENTERIN(prefix);

            if (!Claimed)
            {
                throw new PosControlException(prefix + ":Claim Check Error", ErrorCode.NotClaimed);
            }

            if (!DeviceEnabled)
            {
                throw new PosControlException(prefix + ":DeviceEnabled Check Error", ErrorCode.Disabled);
            }
            throw new PosControlException(prefix + ":Unsupported method", SetResultCode(ErrorCode.Illegal, prefix));
        }

        /// <summary>
        /// マークフィード(メソッド)
        /// </summary>
        /// <param name="type">目印の送り</param>
        public override void MarkFeed(PrinterMarkFeeds type)
        {
            // The feed type is logged only. After the claim and enable checks, every call throws
            // Illegal.
            string prefix = "CPOSPrinter::MarkFeed";
            LogManager.ENTERIN(prefix);
            LogManager.ENTERIN($"  Param:   PrinterMarkFeeds is {type}");

            if (!Claimed)
            {
                throw new PosControlException(prefix + ":Claim Check Error", ErrorCode.NotClaimed);
            }

            if (!DeviceEnabled)
            {
                throw new PosControlException(prefix + ":DeviceEnabled Check Error", ErrorCode.Disabled);
            }
            throw new PosControlException(prefix + ":Unsupported method", SetResultCode(ErrorCode.Illegal, prefix));
        }

        /// <summary>
        /// ページモードでの印刷(メソッド)
        /// </summary>
        /// <param name="Control">ページの始まり・終わり</param>
        public override void PageModePrint(PageModePrintControl Control)
        {
            // PageModePrint handles three requests on the receipt station. PageMode starts page
            // mode by sending a header token, Normal ends it and prints, and Cancel ends it
            // without printing.
            string prefix = "CPOSPrinter::PageModePrint";
            LogManager.ENTERIN(prefix);
            LogManager.ENTERIN($"  Param:   Control is {Control}");

            SENDTOKEN pToken;
            int result;
            long outid = 0;
            long retOutputId = 0;
            // The enum is widened to long so both switches compare it against long-cast members.
            // Any integer cast to PageModePrintControl reaches the first switch.
            long prc = (long)Control;

            if (State == ControlState.Closed)
            {
                throw new PosControlException(prefix + ":Close Check", SetResultCode(ErrorCode.Closed, prefix));
            }

            if (!Claimed)
            {
                throw new PosControlException(prefix + ":Claim Check Error", SetResultCode(ErrorCode.NotClaimed, prefix));
            }

            if (!DeviceEnabled)
            {
                throw new PosControlException(prefix + ":DeviceEnabled Check Error", SetResultCode(ErrorCode.Disabled, prefix));
            }

            // This switch only validates the value. The three known members fall through to break,
            // and any other value throws Illegal before state is checked.
            switch (prc)
            {
                case (long)PageModePrintControl.PageMode:
                case (long)PageModePrintControl.Normal:
                case (long)PageModePrintControl.Cancel:
                    {
                        break;
                    }

                default:
                    {
                        throw new PosControlException(prefix + ":Control does not exist or has an incorrect value", SetResultCode(ErrorCode.Illegal, prefix));
                    }
            }

            // The Busy check applies only to Normal and Cancel in synchronous mode. Starting page
            // mode with PageMode is accepted even while Busy.
            if (!AsyncMode && (prc == (long)PageModePrintControl.Normal || prc == (long)PageModePrintControl.Cancel))
            {
                if (m_State == ControlState.Busy)
                {
                    throw new PosControlException(prefix + ":Busy Check Error", SetResultCode(ErrorCode.Busy, prefix));
                }
            }

            // The Error state is checked for all three requests, after the Busy check.
            if (m_State == ControlState.Error)
            {
                throw new PosControlException(prefix + ":State is Error", SetResultCode(ErrorCode.Failure, prefix));
            }

            switch (prc)
            {
                case (long)PageModePrintControl.PageMode:
                    {
                        // Page mode cannot start while either rotation flag is set. Both cases
                        // throw Illegal with the same message.
                        if (m_pRj.m_fRecTurnPrint)
                        {
                            throw new PosControlException(prefix + ":Rotational printing detected", SetResultCode(ErrorCode.Illegal, prefix));
                        }

                        if (m_pRj.m_fRec180TurnPrint)
                        {
                            throw new PosControlException(prefix + ":Rotational printing detected", SetResultCode(ErrorCode.Illegal, prefix));
                        }

                        // Inside a transaction, the page-mode flag is set and a header token is
                        // sent at once. StartPageModePrint is not called on this path, and
                        // SetResultCode is not called either, unlike the branch below.
                        if (m_pRj.m_fRecTransaction)
                        {
                            m_pRj.m_fRecPageModePrint = true;

                            pToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, new pfuncESCCallBack(m_pRj.ESCCallBack));
                            m_pRj.AddPagePrintHeaderToken(2, pToken);

                            result = PrintHelper(PrinterStation.Receipt, pToken, true, true, true);
                            m_rjCol.MakeErrorResultCode(result, ref m_ResultCode, ref m_ResultCodeExtended);
                        }
                        else
                        {
                            // Outside a transaction, a start result of 1 makes the method end the
                            // current page mode with the same arguments ClearOutput uses, then
                            // start once more. Both start results are then replaced by the header
                            // send's result.
                            result = m_pRj.StartPageModePrint(2);

                            if (result == 1)
                            {
                                m_pRj.EndPageModePrint(2, false, true, 0, ref outid);
                                result = m_pRj.StartPageModePrint(2);
                            }

                            pToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, new pfuncESCCallBack(m_pRj.ESCCallBack));
                            m_pRj.AddPagePrintHeaderToken(2, pToken);

                            result = PrintHelper(PrinterStation.Receipt, pToken, true, true, true);

                            m_rjCol.MakeErrorResultCode(result, ref m_ResultCode, ref m_ResultCodeExtended);
                            SetResultCode(m_ResultCode, prefix);
                        }
                    }
                    break;
                case (long)PageModePrintControl.Normal:
                    {
                        // Normal needs page mode to be active. Otherwise the result code is set to
                        // Illegal.
                        if (m_pRj.m_fRecPageModePrint)
                        {
                            // Inside a transaction, a trailer token is sent. The page-mode queue
                            // reference and flag are then cleared, whatever the send result was.
                            if (m_pRj.m_fRecTransaction)
                            {
                                pToken = m_comm.MakeSendToken(PrinterStation.Receipt, m_pRj, new pfuncESCCallBack(m_pRj.ESCCallBack));
                                m_pRj.AddPagePrintTrailerToken(2, pToken);
                                result = PrintHelper(PrinterStation.Receipt, pToken, true, true, true);

                                m_rjCol.MakeErrorResultCode(result, ref m_ResultCode, ref m_ResultCodeExtended);
                                m_pRj.m_pRecPageModeQueue = null;
                                m_pRj.m_fRecPageModePrint = false;

                                SetResultCode(m_ResultCode, prefix);
                            }
                            else
                            {
                                // Outside a transaction, page mode is ended with printing. Async
                                // and sync calls differ only in the third argument, and only the
                                // async path keeps the returned output id.
                                if (m_AsyncMode)
                                {
                                    // In async mode a zero result records the output ID and marks
                                    // the control Busy until the output completes. The result is
                                    // then mapped into m_ResultCode.
                                    result = m_pRj.EndPageModePrint(2, true, true, 1, ref retOutputId);

                                    if (result == 0)
                                    {
                                        this.m_OutputID = retOutputId;
                                        m_State = ControlState.Busy;
                                    }
                                    m_rjCol.MakeErrorResultCode(result, ref m_ResultCode, ref m_ResultCodeExtended);
                                }
                                else
                                {
                                    // The synchronous call passes false for the third argument,
                                    // and retOutputId is not stored anywhere.
                                    result = m_pRj.EndPageModePrint(2, true, false, 1, ref retOutputId);
                                    m_rjCol.MakeErrorResultCode(result, ref m_ResultCode, ref m_ResultCodeExtended);
                                }

                                SetResultCode(m_ResultCode, prefix);
                            }
                        }
                        else
                        {
                            SetResultCode(ErrorCode.Illegal, prefix);
                        }
                    }
                    break;
                case (long)PageModePrintControl.Cancel:
                    {
                        // Cancel is valid only while page mode is active. The end call's result is
                        // ignored and the code is set to Success.
                        if (m_pRj.m_fRecPageModePrint)
                        {
                            m_pRj.EndPageModePrint(2, false, true, 0, ref outid);
                            SetResultCode(ErrorCode.Success, prefix);
                        }
                        else
                        {
                            SetResultCode(ErrorCode.Illegal, prefix);
                        }
                    }
                    break;
                default:
                    {
                        SetResultCode(ErrorCode.Illegal, prefix);
                    }
                    break;
            }

            // After the chosen branch, a non-Success m_ResultCode is thrown with
            // m_ResultCodeExtended as the extended code.
            if (m_ResultCode != ErrorCode.Success)
            {
                throw new PosControlException(prefix + ":Printer Error", m_ResultCode, (int)m_ResultCodeExtended);
            }
        }

        #endregion
    }
}
