/*
 * Tracks a receipt printer's status and error state from status frames and tells the owning
 * PosPrinterService about changes. StatusReceiveAction screens each frame and passes it to
 * CheckStatusUpdate, which updates the latched flags under m_StatusCS, sends numeric change codes
 * through the service's m_pRj.StatusReceiveAction, refreshes the service's error string and may
 * call RestorePrinter once every error has cleared. QueryErrorStatus, GetErrorLevel,
 * GetErrorString and GetErrorStation each read the same latches, but each ranks them in its own
 * order. Claim and Release gate access through a named semaphore, and QueryRetry raises a retry
 * event and then polls until the handler answers. PowerStatusRecieveAction keeps the power state
 * and reports only online and offline transitions.
 */
using System;
using System.Threading;
using Microsoft.PointOfService;

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// Holds one device's latched status flags, and every outgoing notification goes through
    /// m_ConnectList, which the constructor or Connect sets.
    /// </summary>
    public class RJCollection
    {
        /// <summary>
        /// The constructor creates this with a count of 1 and a name. Any Semaphore opened with the
        /// same name, in this process or another, shares the single slot, so only one holder can
        /// claim at a time.
        /// </summary>
        internal Semaphore m_ClaimSemaphore;
        private PosPrinterService m_ConnectList;

        /// <summary>
        /// Set by a successful Claim and cleared by Release. The finalizer reads it to decide
        /// whether the slot still needs releasing.
        /// </summary>
        private bool m_Claimed;
        private bool m_CoverOpen;
        private bool m_RecNearEmpty;
        private bool m_RecEmpty;
        private bool m_RecHeadTempError;
        private bool m_FatalError;
        private bool m_BlackMarkError;
        private bool m_CutterJamError;
        /// <summary>
        /// Set and cleared only by the FP2000L paper-out test in CheckStatusUpdate. While it is
        /// set, the automatic RestorePrinter call is held back.
        /// </summary>
        private bool m_PaperOutWait;
        /// <summary>
        /// Set whenever a cover, paper-empty, head or cutter error clears, or (on models outside
        /// the FP32L and cutter-jam lists) a black-mark error clears. CheckStatusUpdate resets it
        /// only after it calls RestorePrinter, so one recovery triggers at most one restore.
        /// </summary>
        private bool m_ErrRecover;
        private INI_INF pIni;
        private object m_LogCS;

        private object m_ConnectListCS = new object();
        /// <summary>
        /// Guards the status latches in CheckStatusUpdate, QueryErrorStatus and
        /// QueryStatusUpdateEvent, so a query never sees a frame half applied.
        /// </summary>
        private object m_StatusCS = new object();
        private object m_ErrorStatusCS = new object();
        private object m_FWDownLoadErrCS = new object();
        private object m_FWVersionCheckCS = new object();
        private object m_PowerStateCS = new object();

        public long m_OSVersion;
        public long m_OSMajorVersion;

        public PowerState _PowerState;
        public string m_FWVersionMsg;
        public string m_FWSerialCntMsg;


        private NLogManager LogManager;

        /// <summary>
        /// Turns an internal error number into a POS ErrorCode plus extended code, using the same
        /// table as the public overload below. Any value not listed gives Failure with extended
        /// code 0.
        /// </summary>
        private static void MakeErrorResultCode(int InnerErrorStatus, ref ErrorCode pResultCode, ref int pResultCodeExtended)
        {
            switch ((RJGConst.G_ERROR)InnerErrorStatus)
            {
                case RJGConst.G_ERROR.NOERROR:
                    pResultCode = ErrorCode.Success;
                    pResultCodeExtended = 0;
                    break;
                case RJGConst.G_ERROR.RECPAPEREND:
                    pResultCode = ErrorCode.Extended;
                    pResultCodeExtended = 203;
                    break;
                case RJGConst.G_ERROR.COVEROPEN:
                    pResultCode = ErrorCode.Extended;
                    pResultCodeExtended = 201;
                    break;
                case RJGConst.G_ERROR.TIMEOUT:
                    pResultCode = ErrorCode.Timeout;
                    pResultCodeExtended = 0;
                    break;
                case RJGConst.G_ERROR.OVERHEAT:
                    pResultCode = ErrorCode.Extended;
                    pResultCodeExtended = 10006;
                    break;
                case RJGConst.G_ERROR.FATAL:
                    pResultCode = ErrorCode.Extended;
                    pResultCodeExtended = 10003;
                    break;
                case RJGConst.G_ERROR.OFFLINE:
                    pResultCode = ErrorCode.NoHardware;
                    pResultCodeExtended = 0;
                    break;
                case RJGConst.G_ERROR.BLACKMARK:
                    pResultCode = ErrorCode.Extended;
                    pResultCodeExtended = 10001;
                    break;
                case RJGConst.G_ERROR.CUTTERJAM:
                    pResultCode = ErrorCode.Extended;
                    pResultCodeExtended = 10008;
                    break;
                default:
                    pResultCode = ErrorCode.Failure;
                    pResultCodeExtended = 0;
                    break;
            }
        }

        /// <summary>
        /// Throwing form of the same table. NOERROR returns normally, and every other value raises
        /// a PosControlException that carries the matching ErrorCode and, for the Extended cases,
        /// the same extended code as the two overloads that fill ref parameters.
        /// </summary>
        private static void MakeErrorResultCode(RJGConst.G_ERROR InnerErrorStatus)
        {
            switch (InnerErrorStatus)
            {
                case RJGConst.G_ERROR.NOERROR:
                    break;
                case RJGConst.G_ERROR.RECPAPEREND:

                    throw (new PosControlException("Paper End", ErrorCode.Extended, 203));
                case RJGConst.G_ERROR.COVEROPEN:

                    throw (new PosControlException("Cover Open", ErrorCode.Extended, 201));
                case RJGConst.G_ERROR.TIMEOUT:
                    throw (new PosControlException("Send Timeout", ErrorCode.Timeout));
                case RJGConst.G_ERROR.OVERHEAT:

                    throw (new PosControlException("Head Hot Error", ErrorCode.Extended, 10006));
                case RJGConst.G_ERROR.FATAL:

                    throw (new PosControlException("Fatal Error", ErrorCode.Extended, 10003));
                case RJGConst.G_ERROR.OFFLINE:

                    throw (new PosControlException("Offline", ErrorCode.NoHardware));
                case RJGConst.G_ERROR.BLACKMARK:

                    throw (new PosControlException("Black Mark Error", ErrorCode.Extended, 10001));
                case RJGConst.G_ERROR.CUTTERJAM:

                    throw (new PosControlException("Cutter jam", ErrorCode.Extended, 10008));
                default:
                    throw (new PosControlException("Other Error", ErrorCode.Failure));
            }
        }

        private bool m_FWDownLoadErr
        {
            get;
            set;
        }
        private bool m_FWVersionCheck
        {
            get;
            set;
        }

        public string m_DeviceName
        {
            get;
            set;
        }
        public string m_PrinterName
        {
            get;
            set;
        }

        /// <summary>
        /// Every read and write goes through m_PowerStateCS, so the constructor,
        /// PowerStatusRecieveAction and the queries see a whole value.
        /// </summary>
        public Microsoft.PointOfService.PowerState m_PowerState
        {
            set
            {
                lock (m_PowerStateCS)
                {
                    _PowerState = value;
                }
            }

            get
            {
                lock (m_PowerStateCS)
                {
                    return _PowerState;
                }
            }
        }

        public long m_ErrorStation
        {
            get;
            internal set;
        }

        public String m_ErrorString
        {
            get;
            internal set;
        }
        public long m_ErrorLevel
        {
            get;
            internal set;
        }
        /// <summary>
        /// Stores the settings, the owning service and the logger, opens the claim semaphore, and
        /// starts every latch cleared with power Unknown. While power is Unknown,
        /// PowerStatusRecieveAction reports nothing until the state is set elsewhere.
        /// </summary>
        public RJCollection(INI_INF pIniInf, PosPrinterService posPrinter, string DevicePath, NLogManager logger)
        {
            LogManager = logger;

            pIni = pIniInf;
            m_ConnectList = posPrinter;

            // Uses the semaphore name configured for DevicePath. When that configured name is
            // empty, it falls back to the service's m_SemaphoreDeviceName. Instances built with
            // the same name contend for one slot.
            if (ConfigHolder.Instance(DevicePath).Semaphore == "") m_ClaimSemaphore = new Semaphore(1, 1, posPrinter.m_SemaphoreDeviceName); else m_ClaimSemaphore = new Semaphore(1, 1, ConfigHolder.Instance(DevicePath).Semaphore);
            m_CoverOpen = false;
            m_RecNearEmpty = false;
            m_RecEmpty = false;
            m_RecHeadTempError = false;
            m_PowerState = PowerState.Unknown;
            m_FatalError = false;
            m_BlackMarkError = false;
            m_CutterJamError = false;
            m_PaperOutWait = false;
            m_ErrRecover = false;
            m_FWDownLoadErr = false;
            m_FWVersionMsg = "";
            m_FWVersionCheck = false;
            m_FWSerialCntMsg = "";

        }

        /// <summary>
        /// The finalizer releases the claim semaphore only while this instance holds the claim.
        /// </summary>
        ~RJCollection()
        {
            try
            {
                // The service object's finalizer may have disposed the semaphore first. .NET then
                // throws ObjectDisposedException here; Mono aborts the process instead.
                if (m_Claimed)
                {
                    if (m_ClaimSemaphore.SafeWaitHandle.IsClosed) throw new ObjectDisposedException("m_ClaimSemaphore");
                    m_ClaimSemaphore.Release();
                }
            }
            catch (Exception e)
            {
                LogManager.logger.Error("Relase 例外　ハンドリングなし:" + e.Message);
            }
        }

        /// <summary>
        /// Repoints the service that every later notification, QueryRetry and DirectIOAction call
        /// uses. The printerName argument is not read here.
        /// </summary>
        public void Connect(PosPrinterService ptr, string printerName)
        {
            m_ConnectList = ptr;
        }

        /// <summary>
        /// Waits up to Timeout milliseconds for the shared slot, and -1 waits without limit. It
        /// returns false on timeout and leaves m_Claimed unchanged, so Release or the finalizer
        /// must follow only a true result.
        /// </summary>
        public bool Claim(Int32 Timeout, PosPrinterService ptr)
        {
            int TimeoutToInt = Timeout == -1 ? -1 : (int)Timeout;

            if (!m_ClaimSemaphore.WaitOne(TimeoutToInt))
            {
                return false;
            }

            m_Claimed = true;
            return true;
        }

        /// <summary>
        /// Gives back the semaphore slot. Release on a semaphore already at its maximum count
        /// throws SemaphoreFullException, which is logged here rather than passed on, and m_Claimed
        /// is cleared either way.
        /// </summary>
        public void Release(PosPrinterService ptr)
        {
            try
            {
                m_ClaimSemaphore.Release();
            }
            catch (Exception e)
            {
                LogManager.logger.Error("Relase例外 ハンドリングなし" + e.Message);
            }
            m_Claimed = false;
        }

        /// <summary>
        /// Compares one status frame with the latched flags. Each local f* flag records only that
        /// its latch changed on this frame, so the notifications below fire on edges, not on steady
        /// states. pData must hold at least four bytes.
        /// </summary>
        public void CheckStatusUpdate(byte[] pData, PosPrinterService notify, bool fDrawerOpen)
        {

            lock (m_StatusCS)
            {
                // Local change flags start false on every frame. A latch that stays the same
                // raises no event.
                bool fOpen = false;
                bool fRecNearEmpty = false;
                bool fRecEmpty = false;
                bool fHeadError = false;
                bool fFatalError = false;
                bool fBlackMarkErrorCS = false;
                bool fCutterJamError = false;
                bool fPaperOutError = false;

                PosPrinterService cl = notify;
                // Parses bytes 0 to 2 only when the upper nibble of byte 3 is 0x00, 0x40 or 0x20.
                // For example, 0x25 masks to 0x20 and is parsed, but 0x80 is not. A frame that is
                // not parsed still goes through the error-string and restore steps below, with no
                // change flags set.
                if (((pData[3] & 240) == 0) || ((pData[3] & 240) == 64) || ((pData[3] & 240) == 32))
                {
                    // The FP32L name strings get their own cover and black-mark rules. The
                    // black-mark bit (byte 1, 0x04) is followed whatever pIni.fBlacMark says.
                    if (m_PrinterName.Contains("FP32LSER") || m_PrinterName.Contains("FP32LPAR") || m_PrinterName.Contains("FP32LLAN") || m_PrinterName.Contains("FP32LUSB"))
                    {
                        // Byte 0 bit 0x20 marks the cover open. While it is open, a black-mark
                        // latch can only be cleared, never set.
                        if ((pData[0] & 32) == 32)
                        {
                            if ((pData[1] & 4) != 4)
                            {
                                if (m_BlackMarkError == true)
                                {
                                    m_BlackMarkError = false;
                                    fBlackMarkErrorCS = true;
                                }
                            }

                            if (m_CoverOpen != true)
                            {
                                m_CoverOpen = true;
                                fOpen = true;
                            }

                        }
                        else
                        {
                            // With the cover closed, the black-mark latch follows byte 1 bit 0x04
                            // in both directions. This branch never sets m_ErrRecover.
                            if ((pData[1] & 4) == 4)
                            {
                                if (m_BlackMarkError != true)
                                {
                                    m_BlackMarkError = true;
                                    fBlackMarkErrorCS = true;
                                }

                            }
                            else
                            {
                                if (m_BlackMarkError)
                                {
                                    m_BlackMarkError = false;
                                    fBlackMarkErrorCS = true;
                                }
                            }

                            if (m_CoverOpen)
                            {
                                m_CoverOpen = false;
                                fOpen = true;
                            }
                        }
                    }
                    else
                    {
                        // Other models latch only the cover bit here. Closing the cover also sets
                        // m_ErrRecover so that a restore can follow.
                        if ((pData[0] & 32) == 32)
                        {
                            if (m_CoverOpen != true)
                            {
                                m_CoverOpen = true;
                                fOpen = true;
                            }
                        }
                        else
                        {
                            if (m_CoverOpen)
                            {
                                m_CoverOpen = false;
                                fOpen = true;
                                m_ErrRecover = true;
                            }
                        }

                    }


                    // Byte 0 bit 0x04 set is read as drawer closed. pIni.fInvertDrawerStatus flips
                    // the result for setups that report the opposite sense.
                    if ((pData[0] & 4) == 4)
                    {
                        fDrawerOpen = false;
                    }
                    else
                    {
                        fDrawerOpen = true;
                    }

                    if (pIni.fInvertDrawerStatus)
                    {
                        if (!fDrawerOpen)
                        {
                            fDrawerOpen = true;
                        }
                        else
                        {
                            fDrawerOpen = false;
                        }
                    }

                    // Near-empty needs both bits 0x03 of byte 2. For example, 0x01 alone or 0x02
                    // alone reads as not near-empty.
                    if ((pData[2] & 3) == 3)
                    {
                        if (m_RecNearEmpty != true)
                        {
                            m_RecNearEmpty = true;
                            fRecNearEmpty = true;
                        }
                    }
                    else
                    {
                        if (m_RecNearEmpty)
                        {
                            m_RecNearEmpty = false;
                            fRecNearEmpty = true;
                        }

                    }
                    // Empty likewise needs both bits 0x0C of byte 2, so 0x04 or 0x08 alone reads
                    // as not empty.
                    if ((pData[2] & 12) == 12)
                    {
                        if (m_RecEmpty != true)
                        {
                            m_RecEmpty = true;
                            fRecEmpty = true;
                        }
                    }
                    else
                    {
                        if (m_RecEmpty)
                        {
                            m_RecEmpty = false;
                            fRecEmpty = true;
                            m_ErrRecover = true;
                        }
                    }

                    // The fatal flag follows byte 1 bit 0x20 on every frame; fFatalError starts
                    // false, so it is set whenever the bit is present, even if the error was
                    // already latched, and clearing a latched error counts as a change.
                    if ((pData[1] & 32) == 32)
                    {
                        if (!fFatalError)
                        {
                            fFatalError = true;
                            m_FatalError = true;
                        }
                    }
                    else
                    {
                        fFatalError = m_FatalError;
                        m_FatalError = false;
                    }

                    // The head-temperature bit (byte 1, 0x40) is acted on only while the cover bit
                    // is clear. With the cover open, m_RecHeadTempError keeps its last value.
                    if ((pData[1] & 64) == 64)
                    {
                        if ((pData[0] & 32) != 32)
                        {
                            if (!m_RecHeadTempError)
                            {
                                fHeadError = true;
                                m_RecHeadTempError = true;
                            }
                        }
                    }
                    else if ((pData[1] & 64) != 64)
                    {
                        if ((pData[0] & 32) != 32)
                        {
                            if (m_RecHeadTempError)
                            {
                                fHeadError = true;
                                m_RecHeadTempError = false;
                                m_ErrRecover = true;
                            }
                        }
                    }

                    // The FP32L models already handled black mark above and have no cutter-jam or
                    // paper-out checks.
                    if (m_PrinterName.Contains("FP32LSER") || m_PrinterName.Contains("FP32LPAR") || m_PrinterName.Contains("FP32LLAN") || m_PrinterName.Contains("FP32LUSB"))
                    {
                    }
                    else
                    {
                        // Contains("FP2000") also matches "FP2000L", so FP2000L names take this
                        // branch as well.
                        if ((m_PrinterName.Contains("FP1000SER")) || (m_PrinterName.Contains("FP1000LAN")) ||
                             (m_PrinterName.Contains("FP1100LAN")) || (m_PrinterName.Contains("FP1000USB"))
                             || (m_PrinterName.Contains("FP2000")) || (m_PrinterName.Contains("FP2100")) ||
                             (m_PrinterName.Contains("FP2200"))
                             || m_PrinterName.Contains("FP2000L"))
                        {
                            // Cutter jam comes from byte 1 bit 0x08 or, on FP2000L only, from byte
                            // 3 masked with 0x0C equal to 0x04. For example, byte 3 of 0x04
                            // latches a jam, while 0x0C does not.
                            if ((pData[1] & 8) == 8 || (m_PrinterName.Contains("FP2000L") && (pData[3] & 12) == 4))
                            {
                                if (!m_CutterJamError)
                                {
                                    m_CutterJamError = true;
                                    fCutterJamError = true;
                                }
                            }
                            else
                            {
                                if (m_CutterJamError)
                                {
                                    m_CutterJamError = false;
                                    fCutterJamError = true;
                                    m_ErrRecover = true;
                                }
                            }

                            // Paper-out wait is set on FP2000L when byte 3 masked with 0x0A equals
                            // 0x02 and the flag was clear. On any frame where that whole test
                            // fails while the flag is set, the flag is cleared, and both
                            // directions count as a change.
                            if (m_PrinterName.Contains("FP2000L") && ((pData[3] & 10) == 2) && (!m_PaperOutWait))
                            {
                                m_PaperOutWait = true;
                                fPaperOutError = true;
                            }
                            else if (m_PaperOutWait)
                            {
                                m_PaperOutWait = false;
                                fPaperOutError = true;
                            }

                        }
                        else
                        {
                            // For the remaining models, black mark is tracked only when
                            // pIni.fBlacMark is on, and clearing it sets m_ErrRecover.
                            if (pIni.fBlacMark)
                            {
                                if ((pData[1] & 4) == 4)
                                {

                                    if (m_BlackMarkError != true)
                                    {
                                        m_BlackMarkError = true;
                                        fBlackMarkErrorCS = true;
                                    }
                                }
                                else
                                {
                                    if (m_BlackMarkError)
                                    {
                                        m_BlackMarkError = false;
                                        fBlackMarkErrorCS = true;
                                        m_ErrRecover = true;
                                    }
                                }
                            }
                        }
                    }


                    // Byte 3 bit 0x20 latches the firmware download error under its own lock.
                    // Nothing here clears it: only SetFWDownLoadErr, Set_FWDownLoadErr or
                    // StatusInitialize can.
                    if ((pData[3] & 32) == 32)
                    {
                        Set_FWDownLoadErr(true);
                    }
                }

                // Sends change codes to the service's m_pRj. Cover sends 1 when the latch is now
                // set and 2 when it is cleared, near-empty sends 3, empty sends 4, and 5 means
                // neither.
                if (notify != null)
                {
                    if (fOpen == true)
                    {
                        if (!m_CoverOpen)
                        {
                            cl.m_pRj.StatusReceiveAction(2);
                        }
                        else
                        {
                            cl.m_pRj.StatusReceiveAction(1);
                        }
                    }

                    // The near-empty and empty changes are each checked against both latches. A
                    // frame going from empty to near-empty still sends 3 through the empty-change
                    // check, and a frame that changes both latches can send the same code twice.
                    if (fRecNearEmpty == true)
                    {
                        if (m_RecNearEmpty && !m_RecEmpty) cl.m_pRj.StatusReceiveAction(3);
                    }

                    if (fRecEmpty == true)
                    {
                        if (m_RecEmpty) cl.m_pRj.StatusReceiveAction(4);
                    }

                    if (fRecNearEmpty == true)
                    {
                        if (!m_RecNearEmpty && !m_RecEmpty) cl.m_pRj.StatusReceiveAction(5);
                    }


                    if (fRecEmpty == true)
                    {
                        if (m_RecNearEmpty && !m_RecEmpty) cl.m_pRj.StatusReceiveAction(3);
                    }

                    if (fRecEmpty == true)
                    {
                        if (!m_RecNearEmpty && !m_RecEmpty) cl.m_pRj.StatusReceiveAction(5);
                    }


                    // A cutter-jam change sends 6 when the jam is now latched and 7 when it has
                    // cleared.
                    if (fCutterJamError == true)
                    {
                        if (!m_CutterJamError)
                        {
                            cl.m_pRj.StatusReceiveAction(7);
                        }
                        else
                        {
                            cl.m_pRj.StatusReceiveAction(6);
                        }
                    }


                }

                // Refreshes the service's error string in priority order: fatal, then any
                // head-temperature change, then cover, empty, black mark and cutter jam. The
                // refresh happens only while the service's error level is not None.
                if (m_FatalError)
                {
                    if (cl.m_ErrorLevel != PrinterErrorLevel.None)
                    {
                        GetErrorString(ref cl.m_ErrorString);
                    }
                }
                else
                {
                    if (fHeadError)
                    {
                        if (cl.m_ErrorLevel != PrinterErrorLevel.None)
                        {
                            GetErrorString(ref cl.m_ErrorString);
                        }
                    }
                    else
                    {
                        if (m_CoverOpen)
                        {
                            if (cl.m_ErrorLevel != PrinterErrorLevel.None)
                            {
                                GetErrorString(ref cl.m_ErrorString);
                            }
                        }
                        else if (m_RecEmpty)
                        {
                            if (cl.m_ErrorLevel != PrinterErrorLevel.None)
                            {
                                GetErrorString(ref cl.m_ErrorString);
                            }
                        }
                        else if (m_BlackMarkError)
                        {
                            if (cl.m_ErrorLevel != PrinterErrorLevel.None)
                            {
                                GetErrorString(ref cl.m_ErrorString);
                            }
                        }
                        else if (m_CutterJamError)
                        {
                            if (cl.m_ErrorLevel != PrinterErrorLevel.None)
                            {
                                GetErrorString(ref cl.m_ErrorString);
                            }
                        }
                        else
                        {
                            // With no latched error in the chain above, the service's error level
                            // and string are reset.
                            cl.m_ErrorLevel = PrinterErrorLevel.None;
                            cl.m_ErrorString = "";
                        }
                    }
                }

                long ResultCode = 0;

                // Calls RestorePrinter only when every error latch is clear, something changed on
                // this frame, a recovery is pending in m_ErrRecover, and no paper-out wait is
                // active. Clearing m_ErrRecover afterwards keeps further frames from restoring
                // again.
                if (!m_CoverOpen && !m_RecEmpty && !m_RecHeadTempError && !m_BlackMarkError && !m_CutterJamError && !m_FatalError)
                {
                    if ((fOpen == true) || (fRecEmpty == true) || (fHeadError == true) || (fBlackMarkErrorCS == true) || (fCutterJamError == true) || (fPaperOutError == true) || (fFatalError == true))
                    {
                        if (m_ErrRecover && !m_PaperOutWait)
                        {
                            ResultCode = cl.m_pRj.RestorePrinter(false);
                            m_ErrRecover = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a frame only when byte 0 masked with 0x93 equals 0x10, meaning bit 0x10 is set
        /// and bits 0x80, 0x02 and 0x01 are clear. For example, 0x30 is accepted and 0x11 is
        /// rejected. Returns whether the frame was processed.
        /// </summary>
        public bool StatusReceiveAction(byte[] pData, ref bool fOpen)
        {
            bool fRet = false;

            bool fDrawerOpen = false;

            PosPrinterService notify = m_ConnectList;

            if ((pData[0] & 147) == 16)
            {
                CheckStatusUpdate(pData, notify, fDrawerOpen);
                fRet = true;
            }

            fOpen = fDrawerOpen;

            return fRet;
        }

        /// <summary>
        /// Reports only real transitions, Online to OffOffline with code 200 and OffOffline to
        /// Online with code 201. Repeated calls with the same input send nothing, and so does any
        /// call while the state is Unknown.
        /// </summary>
        public void PowerStatusRecieveAction(bool fOnLine)
        {
            PosPrinterService notify = m_ConnectList;

            if (!fOnLine)
            {
                if (m_PowerState == PowerState.Online)
                {
                    LogManager.logger.Error(String.Format(" オフラインを検知しました。"));
                    m_PowerState = PowerState.OffOffline;
                    notify.m_pRj.StatusReceiveAction(200);
                }
            }
            else if (fOnLine)
            {
                if (m_PowerState == PowerState.OffOffline)
                {
                    LogManager.logger.Error(String.Format(" オンラインを検知しました。"));
                    m_PowerState = PowerState.Online;
                    notify.m_pRj.StatusReceiveAction(201);
                }
            }
        }

        /// <summary>
        /// Returns one status number for the current latches. Each later check overwrites the
        /// earlier ones, so the ranking from lowest to highest is black mark 6, empty 1, cover 3,
        /// head 104, cutter jam 7, offline 5, fatal 4. For example, cover open together with paper
        /// empty gives 3, and 0 means no error.
        /// </summary>
        public long QueryErrorStatus()
        {
            long ResultCode = 0;

            lock (m_StatusCS)
            {
                // On FP32L names, black mark counts without the pIni.fBlacMark setting. Other
                // models need that setting as well.
                if (m_PrinterName.Contains("FP32LSER") || m_PrinterName.Contains("FP32LPAR") || m_PrinterName.Contains("FP32LLAN") || m_PrinterName.Contains("FP32LUSB"))
                {
                    if (m_BlackMarkError)
                    {
                        ResultCode = 6;
                    }

                }
                else
                {
                    if (m_BlackMarkError && pIni.fBlacMark)
                    {
                        ResultCode = 6;
                    }
                }

                if (m_RecEmpty)
                {
                    ResultCode = 1;
                }
                if (m_CoverOpen)
                {
                    ResultCode = 3;
                }
                if (m_RecHeadTempError)
                {
                    ResultCode = 104;
                }
                if (m_CutterJamError)
                {
                    ResultCode = 7;
                }
                if (m_PowerState == PowerState.OffOffline)
                {
                    ResultCode = 5;
                }

                if (m_FatalError)
                {
                    ResultCode = 4;
                }
            }

            return ResultCode;
        }

        /// <summary>
        /// Public form of the same mapping. NOERROR gives Success with 0, and unknown values give
        /// Failure with 0.
        /// </summary>
        public void MakeErrorResultCode(int InnerErrorStatus, ref ErrorCode pResultCode, ref long pResultCodeExtended)
        {
            switch ((RJGConst.G_ERROR)InnerErrorStatus)
            {
                case RJGConst.G_ERROR.NOERROR:
                    pResultCode = ErrorCode.Success;
                    pResultCodeExtended = 0;
                    break;
                case RJGConst.G_ERROR.RECPAPEREND:
                    pResultCode = ErrorCode.Extended;
                    pResultCodeExtended = 203;
                    break;
                case RJGConst.G_ERROR.COVEROPEN:
                    pResultCode = ErrorCode.Extended;
                    pResultCodeExtended = 201;
                    break;
                case RJGConst.G_ERROR.TIMEOUT:
                    pResultCode = ErrorCode.Timeout;
                    pResultCodeExtended = 0;
                    break;
                case RJGConst.G_ERROR.OVERHEAT:
                    pResultCode = ErrorCode.Extended;
                    pResultCodeExtended = 10006;
                    break;
                case RJGConst.G_ERROR.FATAL:
                    pResultCode = ErrorCode.Extended;
                    pResultCodeExtended = 10003;
                    break;
                case RJGConst.G_ERROR.OFFLINE:
                    pResultCode = ErrorCode.NoHardware;
                    pResultCodeExtended = 0;
                    break;
                case RJGConst.G_ERROR.BLACKMARK:
                    pResultCode = ErrorCode.Extended;
                    pResultCodeExtended = 10001;
                    break;
                case RJGConst.G_ERROR.CUTTERJAM:
                    pResultCode = ErrorCode.Extended;
                    pResultCodeExtended = 10008;
                    break;
                default:
                    pResultCode = ErrorCode.Failure;
                    pResultCodeExtended = 0;
                    break;
            }
        }

        /// <summary>
        /// Raises a retry query for the given error and blocks until the handler answers. It
        /// returns true only if the handler has written 1 into pError.pRetry by the time the wait
        /// ends. InnerStation is not read here.
        /// </summary>
        internal bool QueryRetry(int InnerStation, int InnerErrorStatus)
        {
            int fRetry = 0;
            // A new event and lock object are created for each call. They reach the handler only
            // through pError, which it uses to signal and to guard pRetry.
            EventWaitHandle pNotify = new EventWaitHandle(false, EventResetMode.ManualReset);

            object pRetryCS = new object();
            PosPrinterService notify = m_ConnectList;
            // m_fClear is reset before the event is raised, so a clear left over from an earlier
            // query cannot end this wait.
            notify.m_fClear = false;
            ErrorEvent pError = new ErrorEvent();
            pError.EventType = 3;
            MakeErrorResultCode(InnerErrorStatus, ref pError.ResultCode, ref pError.ResultCodeExtended);
            pError.ErrorLocus = ErrorLocus.Output;
            pError.ErrorResponse = ErrorResponse.Retry;
            pError.pRetry = fRetry;
            pError.pNotify = pNotify;
            pError.ErrorStation = GetErrorStation();
            GetErrorString(ref pError.strErrorString);
            pError.pRetryCS = pRetryCS;
            // The handler runs before the locks below are taken, so it must not wait for this
            // method to release them.
            notify.OnQueryRetry(pError);
            bool fLockFlg = false;
            Monitor.Enter(pRetryCS, ref fLockFlg);

            bool fUnlockFlg = false;
            Monitor.Enter(notify.m_fClearCS, ref fUnlockFlg);

            // Each pass releases m_fClearCS and pRetryCS, waits 10 ms for pNotify, and takes both
            // locks again in the order pRetryCS then m_fClearCS. Anything else that takes both
            // locks should use the same order. The loop ends when pNotify is signalled or m_fClear
            // becomes true.
            while (!notify.m_fClear)
            {
                //Timeout 10 msec 
                Monitor.Exit(notify.m_fClearCS);
                fUnlockFlg = true;
                Monitor.Exit(pRetryCS);
                fLockFlg = true;

                if (pNotify.WaitOne(10))
                {
                    break;
                }

                fLockFlg = false;
                Monitor.Enter(pRetryCS, ref fLockFlg);
                fUnlockFlg = false;
                Monitor.Enter(notify.m_fClearCS, ref fUnlockFlg);

                // On parallel or USB links, each pass briefly takes and drops the shared port
                // lock, so this wait also stalls while another user holds the port.
                if (notify.m_comm.m_fParallel || notify.m_comm.m_IsUSB)
                {
                    notify.m_comm.m_SharedPort.Lock();
                    notify.m_comm.m_SharedPort.Unlock();
                }
            }

            if (pError.pRetry == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any recoverable latch, including power OffOffline, gives Recoverable, and a fatal latch
        /// overrides them all to Fatal. For example, cover open plus fatal returns Fatal. The enum
        /// value is returned widened to long.
        /// </summary>
        internal long GetErrorLevel()
        {
            bool fRecoverable = false;
            bool fFatal = false;

            if (m_CoverOpen) { fRecoverable = true; }
            if (m_RecEmpty) { fRecoverable = true; }
            if (m_BlackMarkError) { fRecoverable = true; }
            if (m_RecHeadTempError) { fRecoverable = true; }
            if (m_CutterJamError) { fRecoverable = true; }
            if (m_PowerState == PowerState.OffOffline) { fRecoverable = true; }
            if (m_FatalError) { fRecoverable = false; fFatal = true; }

            long ErrorLevel = (int)PrinterErrorLevel.None;

            if (fRecoverable) { ErrorLevel = (int)PrinterErrorLevel.Recoverable; }

            if (fFatal) { ErrorLevel = (int)PrinterErrorLevel.Fatal; }

            return ErrorLevel;
        }

        /// <summary>
        /// Picks the first matching text in this order: black mark (only with pIni.fBlacMark),
        /// empty, cover, head, cutter jam, offline, fatal. This is not the ranking QueryErrorStatus
        /// uses, so with fatal and cover open together it returns "Cover Open". With no error, the
        /// text is empty.
        /// </summary>
        private void GetErrorString(ref string pstrErrorString)
        {
            if (m_BlackMarkError && pIni.fBlacMark)
            {
                pstrErrorString = "Paper Layout Error";
            }
            else if (m_RecEmpty)
            {
                pstrErrorString = "Paper End";
            }
            else if (m_CoverOpen)
            {
                pstrErrorString = "Cover Open";
            }
            else if (m_RecHeadTempError)
            {
                pstrErrorString = "Head Hot";
            }
            else if (m_CutterJamError)
            {
                pstrErrorString = "Cutter Jam Error";
            }
            else if (m_PowerState == PowerState.OffOffline)
            {
                pstrErrorString = "Power Off or Offline";
            }
            else if (m_FatalError)
            {
                pstrErrorString = "Fatal Error";
            }
            else
            {
                pstrErrorString = "";
            }
        }

        /// <summary>
        /// Any latched error except a power-off state is reported against the receipt station.
        /// Offline on its own gives None.
        /// </summary>
        private PrinterStation GetErrorStation()
        {
            PrinterStation ErrorStation;

            if (m_CoverOpen || m_RecEmpty || m_CutterJamError || m_RecHeadTempError || m_FatalError || m_BlackMarkError)
            {
                ErrorStation = PrinterStation.Receipt;
            }
            else
            {
                ErrorStation = PrinterStation.None;
            }

            return ErrorStation;
        }

        /// <summary>
        /// The firmware flags have their own locks, so they can be read and written without taking
        /// m_StatusCS.
        /// </summary>
        internal void Set_FWVersionCheck(bool value)
        {
            lock (m_FWVersionCheckCS)
            {
                m_FWVersionCheck = value;
            }
        }
        internal bool Get_FWVersionCheck()
        {
            bool ret_flag;
            lock (m_FWVersionCheckCS)
            {
                ret_flag = m_FWVersionCheck;
            }

            return ret_flag;
        }

        /// <summary>
        /// Private setter called from CheckStatusUpdate. SetFWDownLoadErr is the public equivalent
        /// under the same lock.
        /// </summary>
        private void Set_FWDownLoadErr(bool value)
        {
            lock (m_FWDownLoadErrCS)
            {
                m_FWDownLoadErr = value;
            }
        }
        internal bool Get_FWDownLoadErr()
        {
            bool ret_flag;
            lock (m_FWDownLoadErrCS)
            {
                ret_flag = m_FWDownLoadErr;
            }

            return ret_flag;
        }

        /// <summary>
        /// Replays the current state to the service whether or not anything changed. It always
        /// sends 1 or 2 for the cover, sends 3 only for names without "FP2000L", and then sends 4
        /// for empty or 5 when paper is neither empty nor near-empty.
        /// </summary>
        public void QueryStatusUpdateEvent(PosPrinterService notify)
        {
            lock (m_StatusCS)
            {

                PosPrinterService cl = notify;

                if (m_CoverOpen)
                {
                    cl.m_pRj.StatusReceiveAction(1);
                }
                else
                {
                    cl.m_pRj.StatusReceiveAction(2);
                }

                if ((m_RecNearEmpty && !m_RecEmpty) && (!m_PrinterName.Contains("FP2000L")))
                {
                    cl.m_pRj.StatusReceiveAction(3);
                }

                if (m_RecEmpty)
                {
                    cl.m_pRj.StatusReceiveAction(4);
                }

                if (!m_RecNearEmpty && !m_RecEmpty)
                {
                    cl.m_pRj.StatusReceiveAction(5);
                }

                // Sends a power code only when the latched state differs from the service's
                // PowerState. Unknown sends nothing.
                if (m_PowerState != ((PosCommon)cl).PowerState)
                {
                    if (m_PowerState == PowerState.Online)
                    {
                        cl.m_pRj.StatusReceiveAction(201);
                    }

                    if (m_PowerState == PowerState.OffOffline)
                    {
                        cl.m_pRj.StatusReceiveAction(200);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards the byte to the m_pRj of whichever service Connect last set.
        /// </summary>
        public void DirectIOAction(ref byte buf)
        {
            m_ConnectList.m_pRj.DirectIOAction(ref buf);
        }

        public void SetFWDownLoadErr(bool flag)
        {
            lock (m_FWDownLoadErrCS)
            {
                m_FWDownLoadErr = flag;
            }
        }

        /// <summary>
        /// Clears every status and firmware latch, ending any pending recovery or paper-out wait.
        /// The power state and claim state are left as they are.
        /// </summary>
        public void StatusInitialize()
        {
            m_CoverOpen = false;
            m_RecNearEmpty = false;
            m_RecEmpty = false;
            m_RecHeadTempError = false;
            m_FatalError = false;
            m_BlackMarkError = false;
            m_CutterJamError = false;
            m_PaperOutWait = false;
            m_ErrRecover = false;
            m_FWDownLoadErr = false;
            m_FWVersionMsg = "";
            m_FWVersionCheck = false;
            m_FWSerialCntMsg = "";
        }

    }
}
