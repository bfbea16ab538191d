/*
 * Turns an embedded barcode escape sequence into printer tokens, feeds token lists into the
 * receipt queues, sends token lists to the communication layer, and converts device status codes
 * and raw bytes into queued service events. ESCtoBarCodeToken parses five numeric fields and the
 * barcode bytes, checks them against dot ranges that differ by symbology, asks GetBarCodeData for
 * tokens, and appends those tokens plus alignment and rotation tokens to the caller's SENDTOKEN.
 * OutputDevice runs GetRotateWidth on the data before handing it to m_comm, and blocks on an event
 * only when fMode is false. StatusReceiveAction and DirectIOAction both end by queueing an event
 * through m_pPosPrinter.DoQueueEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.PointOfService;
using NLog;

namespace DorteTor.PointOfService.PosPrinterSO
{
    public partial class RJDevice
    {
        /// <summary>
        /// Parses the bytes from start onward as 's' num 'h' num 'w' num 'a' num 't' num 'd' data
        /// 'e', where the closing 'e' must be the byte at start + lDataLen - 1. Returns false when
        /// the bytes break this layout. Returns true both when tokens were appended to pSendData
        /// and when a value is out of range or a feature is switched off, in which case nothing is
        /// added. Example: "s101h2w50a-1t-13d" then data then "e" gives height 101, hri 2, width
        /// 50, height2 -1 and x -13.
        /// </summary>
        private bool ESCtoBarCodeToken(byte[] pData, int start, long lDataLen, SENDTOKEN pSendData)
        {
            long height = 0;
            long hri = 0;
            long height2 = 0;
            long width = 0;
            long x = 0;

            byte[] pBarCodeData;
            long lBarCodeDatalen = 0;

            int iPosition;
            int iMinWidth, iMinHeight, iMaxHeight, iRet;
            long heightSize;
            int wordQR = 0;

            long i, fDataGet;

            int iResult;
            TOKEN pToken;

            iResult = 0;
            // Sized to the whole sequence length, which is always enough because the barcode bytes
            // are only part of that sequence.
            pBarCodeData = new byte[lDataLen];

            // fDataGet is the parser state: 0 expects 's', 1 to 5 each accumulate a number until
            // their terminator letter, 6 copies barcode bytes, and 7 means the closing 'e' was
            // seen.
            fDataGet = 0;

            // A '-' in states 4 and 5 sets this flag so that later digits are subtracted, building
            // a negative value; every state transition clears it.
            bool m_negativeFlag = false;

            // The upper bound is one past the last byte; state 6 moves i to that bound after
            // reading 'e' so the loop ends right after it.
            for (i = start; i <= lDataLen + start; i++)
            {
                switch (fDataGet)
                {
                    case 0:
                        if (pData[i] == 's')
                        {
                            fDataGet++;
                            m_negativeFlag = false;
                        }
                        else
                            return false;
                        break;
                    case 1:
                        if (pData[i] == 'h')
                        {
                            fDataGet++;
                            m_negativeFlag = false;
                        }
                        else
                        {
                            if (isdigit(pData[i]) == false)
                            {
                                return false;
                            }
                            else
                            {
                                // Plain decimal accumulation with no overflow check; the digits
                                // "101" give 1, then 10, then 101.
                                height = height * 10 + (pData[i] - '0');
                            }
                        }
                        break;
                    case 2:
                        if (pData[i] == 'w')
                        {
                            fDataGet++;
                            m_negativeFlag = false;
                        }
                        else
                        {
                            if (isdigit(pData[i]) == false)
                            {
                                return false;
                            }
                            else
                                hri = hri * 10 + (pData[i] - '0');
                        }
                        break;
                    case 3:
                        if (pData[i] == 'a')
                        {
                            fDataGet++;
                            m_negativeFlag = false;
                        }
                        else
                        {
                            if (isdigit(pData[i]) == false)
                            {
                                return false;
                            }
                            else
                                width = width * 10 + (pData[i] - '0');
                        }
                        break;
                    case 4:
                        if (pData[i] == 't')
                        {
                            fDataGet++;
                            m_negativeFlag = false;
                        }
                        else if (pData[i] == '-')
                        {
                            m_negativeFlag = true;
                        }
                        else
                        {
                            if (isdigit(pData[i]) == false)
                            {
                                return false;
                            }
                            else
                            {
                                // With the flag set, "-13" builds -1 and then -13, because each
                                // digit is subtracted from the scaled value.
                                if (m_negativeFlag)
                                    height2 = height2 * 10 - (pData[i] - '0');
                                else
                                    height2 = height2 * 10 + (pData[i] - '0');
                            }
                        }
                        break;
                    case 5:
                        if (pData[i] == 'd')
                        {
                            fDataGet++;
                            m_negativeFlag = false;
                        }
                        else if (pData[i] == '-')
                        {
                            m_negativeFlag = true;
                        }
                        else
                        {
                            if (isdigit(pData[i]) == false)
                            {
                                return false;
                            }
                            else
                            {
                                if (m_negativeFlag)
                                    x = x * 10 - (pData[i] - '0');
                                else
                                    x = x * 10 + (pData[i] - '0');
                            }
                        }
                        break;

                    case 6:
                        // Only the final byte of the sequence can end state 6; an 'e' at any
                        // earlier position is copied as barcode data, so the data itself may
                        // contain 'e'.
                        if (lDataLen + start - 1 == i)
                        {
                            if (pData[i] == 'e')
                            {
                                // Setting i to the bound lets the for-loop increment push it past
                                // lDataLen + start, which ends the loop.
                                i = (int)lDataLen + start;
                                m_negativeFlag = false;
                                fDataGet++;
                            }
                            else
                                return false;
                        }
                        else
                        {
                            pBarCodeData[lBarCodeDatalen] = pData[i];
                            lBarCodeDatalen++;
                        }
                        break;
                    default:
                        return false;
                }
            }
            // Reaching this point in any state below 7 means the bytes ran out before the closing
            // 'e'.
            if (fDataGet != 7)
            {
                return false;
            }

            // iPosition is passed to GetBarCodeData as 2 for every symbology.
            iPosition = 2;
            // Maps the first number to the iResult code passed to GetBarCodeData; the cases 131 to
            // 134 also set wordQR, which is their minimum converted iMinHeight. Unlisted numbers,
            // and symbologies disabled in pIni, return true with no tokens.
            switch (height)
            {
                case 101:
                    iResult = 0;
                    break;
                case 102:
                    iResult = 1;
                    break;
                case 103:
                    iResult = 3;
                    break;
                case 104:
                    iResult = 2;
                    break;
                case 106:
                    iResult = 5;
                    break;
                case 107:
                    iResult = 6;
                    break;
                case 108:
                    iResult = 4;
                    break;
                case 109:
                    iResult = 7;
                    break;
                case 110:
                    iResult = 8;
                    break;
                case 131:
                    if (!pIni.fFuncRSS)
                    {
                        return (true);
                    }
                    iResult = 12;
                    wordQR = 192;
                    break;
                case 132:
                    if (!pIni.fFuncRSS)
                    {
                        return (true);
                    }
                    iResult = 13;
                    wordQR = 204;
                    break;
                case 133:
                    if (!pIni.fFuncRSS)
                    {
                        return (true);
                    }
                    iResult = 14;
                    wordQR = 100;
                    break;
                case 134:
                    if (!pIni.fFuncRSS)
                    {
                        return (true);
                    }
                    iResult = 15;
                    wordQR = 204;
                    break;
                case 201:
                    // Any setting value that does not compare equal to "1" skips this barcode.
                    if (pIni.Func2DBarcode.CompareTo("1") != 0)
                    {
                        return true;
                    }
                    iResult = 9;
                    break;
                case 203:
                    iResult = 16;
                    break;
                case 204:
                    if (pIni.fFuncDisableQR)
                    {
                        return (true);
                    }
                    iResult = 10;
                    break;
                case 205:
                    if (pIni.fFuncDisableQR)
                    {
                        return (true);
                    }
                    iResult = 11;
                    break;
                default:
                    return (true);
            }

            // hri and width are parsed without a sign, so these checks only reject zero.
            if (hri < 1)
                return (true);

            if (width < 1)
                return (true);

            // The values -1, -2 and -3 are remapped to -2, -3 and -1. Any other value is taken as
            // map-mode units, converted to dots, and must lie between 0 and RecLineWidth.
            switch (height2)
            {
                case -1:
                    heightSize = -2;
                    break;
                case -2:
                    heightSize = -3;
                    break;
                case -3:
                    heightSize = -1;
                    break;
                default:
                    heightSize = m_pPosPrinter.ConvertMapModeUnitToDot((int)height2);
                    if ((heightSize < 0) || (heightSize > (m_pPosPrinter.RecLineWidth)))
                    {
                        return (true);
                    }
                    break;
            }

            // Under 90-degree turn printing the 201, 204 and 205 symbologies always use heightSize
            // -2, overriding the value chosen above.
            if ((height == 201) && m_fRecTurnPrint)
            {
                heightSize = -2;
            }
            else if ((height == 204) && m_fRecTurnPrint)
            {
                heightSize = -2;
            }
            else if ((height == 205) && m_fRecTurnPrint)
            {
                heightSize = -2;
            }

            // Only -13, -12 and -11 are accepted, giving iMaxHeight 3, 2 and 1; any other x skips
            // the barcode.
            switch (x)
            {
                case -13:
                    iMaxHeight = 3;
                    break;
                case -12:
                    iMaxHeight = 2;
                    break;
                case -11:
                    iMaxHeight = 1;
                    break;
                default:
                    return (true);
            }

            // Both values are converted from map-mode units to printer dots before the range
            // checks, so every limit below is in dots.
            iMinWidth = m_pPosPrinter.ConvertMapModeUnitToDot((int)hri);
            iMinHeight = m_pPosPrinter.ConvertMapModeUnitToDot((int)width);

            // 204 and 205 both accept iMinWidth from 1 to 16 and differ only in the lowest
            // iMinHeight they accept, 21 versus 11.
            if (height == 204)
            {
                if ((iMinWidth < 1) || (iMinWidth > 16))
                {
                    return (true);
                }

                if ((iMinHeight < 21) || (iMinHeight > (m_pPosPrinter.RecLineWidth)))
                {
                    return (true);
                }
            }
            else if (height == 205)
            {
                if ((iMinWidth < 1) || (iMinWidth > 16))
                {
                    return (true);
                }

                if ((iMinHeight < 11) || (iMinHeight > (m_pPosPrinter.RecLineWidth)))
                {
                    return (true);
                }
            }
            else if (height == 201)
            {
                // Turn printing swaps which value is checked against RecLineWidth and which
                // against 831; the minimums 12 and 172 stay with their own values.
                if (m_fRecTurnPrint)
                {
                    if ((iMinWidth < 12) || (iMinWidth > (m_pPosPrinter.RecLineWidth)))
                    {
                        return (true);
                    }

                    if ((iMinHeight < 172) || (iMinHeight > (831)))
                    {
                        return (true);
                    }
                }
                else
                {
                    if ((iMinWidth < 12) || (iMinWidth > (831)))
                    {
                        return (true);
                    }

                    if ((iMinHeight < 172) || (iMinHeight > (m_pPosPrinter.RecLineWidth)))
                    {
                        return (true);
                    }
                }
            }
            else if (pIni.fFuncRSS
                && (iResult == 12 || iResult == 13 || iResult == 14 || iResult == 15))
            {
                // Reached only for iResult 12 to 15, which the switch sets only when fFuncRSS is
                // true; wordQR holds the minimum iMinHeight, for example 192 for 131. With turn
                // printing, iMinWidth must also fit within RecLineWidth, and the upper iMinHeight
                // limit is 831 when CapRec2Color is true and 1662 otherwise.
                if (m_fRecTurnPrint)
                {
                    if ((iMinWidth < 1) || (iMinWidth > (600)) || (iMinWidth > (m_pPosPrinter.RecLineWidth)))
                    {
                        return (true);
                    }
                    if (m_pPosPrinter.CapRec2Color)
                    {
                        if ((iMinHeight < wordQR) || (iMinHeight > (831)))
                        {
                            return (true);
                        }
                    }
                    else
                    {
                        if ((iMinHeight < wordQR) || (iMinHeight > (1662)))
                        {
                            return (true);
                        }
                    }
                }
                else
                {
                    if ((iMinWidth < 1) || (iMinWidth > (600)))
                    {
                        return (true);
                    }
                    if ((iMinHeight < wordQR) || (iMinHeight > (m_pPosPrinter.RecLineWidth)))
                    {
                        return (true);
                    }
                }
            }
            else if (height == 203)
            {
                if (m_fRecTurnPrint)
                {
                    if ((iMinWidth < 1) || (iMinWidth > 16))
                    {
                        return (true);
                    }
                    if ((iMinHeight < 10) || (iMinHeight > (1662)))
                    {
                        return (true);
                    }
                }
                else
                {
                    if ((iMinWidth < 1) || (iMinWidth > 16))
                    {
                        return (true);
                    }
                    if ((iMinHeight < 10) || (iMinHeight > (m_pPosPrinter.RecLineWidth)))
                    {
                        return (true);
                    }
                }
            }
            else
            {
                // Symbologies without a branch of their own only get an upper bound of 255 on
                // iMinWidth.
                if (iMinWidth > 255)
                {
                    return (true);
                }
            }

            // Upper limit for iMinHeight. In page mode it is 831 with CapRec2Color and 1662
            // without; otherwise it is RecLineWidth, except for 201 under turn printing, which
            // uses 831. The same value is passed on to GetBarCodeData.
            long checkHeightToPaper;

            if (m_fRecPageModePrint)
            {
                if (m_pPosPrinter.CapRec2Color)
                {
                    checkHeightToPaper = 831;
                }
                else
                {
                    checkHeightToPaper = 1662;
                }
            }
            else
            {
                if (m_fRecTurnPrint && (height == 201))
                {
                    checkHeightToPaper = 831;
                }
                else
                {
                    checkHeightToPaper = m_pPosPrinter.RecLineWidth;
                }

            }

            if (iMinHeight > checkHeightToPaper)
            {
                return (true);
            }

            // Rotation code for GetBarCodeData: Normal and any unlisted value give 1, Left90 gives
            // 2, Right90 gives 3 and Rotate180 gives 4.
            iRet = 1;
            switch (m_pPosPrinter.m_RotateSpecialforRotate)
            {
                default:
                case Rotation.Normal:
                    break;
                case Rotation.Right90:
                    iRet = 3;
                    break;
                case Rotation.Left90:
                    iRet = 2;
                    break;
                case Rotation.Rotate180:
                    iRet = 4;
                    break;
            }

            // wordQR is an out argument here, so its earlier RSS minimum is overwritten and not
            // read afterwards. A null result skips the barcode but still returns true.
            SENDTOKEN pSendToken = GetBarCodeData(pBarCodeData, lBarCodeDatalen, iPosition, iResult,
                heightSize, iMinWidth, iMinHeight, iMaxHeight, iRet, (int)checkHeightToPaper, m_pPosPrinter.RecLineWidth, out wordQR, m_pPosPrinter.CapRec2Color, m_pPosPrinter.RecLineSpacing);
            if (pSendToken == null)
            {
                return (true);
            }

            // The list is reversed before copying, so tokens reach pSendData in the opposite order
            // to GetBarCodeData's list. Tokens whose Token is 100 are dropped and do not count
            // toward TokenListAllDataSize.
            pSendToken.TokenList.Reverse();

            foreach (var pTempToken in pSendToken.TokenList)
            {
                pToken = pTempToken;
                if (pToken.Token != 100)
                {
                    pSendData.TokenListAllDataSize += pToken.lDataLen;
                    pSendData.TokenList.Add(pToken);
                }
            }

            // An escAlignment of -1, -2 or -3 adds a left, center or right token after the barcode
            // tokens; any other value adds none.
            switch (escAlignment)
            {
                case -1:
                    AddLeftToken(pSendData);
                    break;
                case -2:
                    AddCenterToken(pSendData);
                    break;
                case -3:
                    AddRightToken(pSendData);
                    break;
            }

            // The rotate token is added last for every barcode that got this far, using
            // m_fRec180TurnPrint as its flag.
            AddRotateToken(m_fRec180TurnPrint, pSendData);

            return (true);
        }

        /// <summary>
        /// Only receipt-station tokens are queued; other stations are ignored. InsertRange at index
        /// 0 puts the new tokens ahead of those already in the transaction queue, so the latest
        /// entry comes first.
        /// </summary>
        public void EntryTransaction(PrinterStation station, SENDTOKEN pToken)
        {
            if (station == PrinterStation.Receipt)
            {
                {
                    m_pRecTranQueue.TokenList.InsertRange(0, pToken.TokenList);
                }

            }
        }
        /// <summary>
        /// Same front insertion as EntryTransaction, but into the 90-degree turn queue.
        /// </summary>
        public void Entry90TurnPrint(PrinterStation station, SENDTOKEN pToken)
        {
            if (station == PrinterStation.Receipt)
            {
                {
                    m_pRecTurnQueue.TokenList.InsertRange(0, pToken.TokenList);
                }

            }
        }

        /// <summary>
        /// Same front insertion as EntryTransaction, but into the page mode queue.
        /// </summary>
        public void EntryPageModePrint(PrinterStation station, SENDTOKEN pToken)
        {
            if (station == PrinterStation.Receipt)
            {
                {
                    m_pRecPageModeQueue.TokenList.InsertRange(0, pToken.TokenList);
                }

            }
        }

        /// <summary>
        /// Sends pData to the printer target through m_comm after GetRotateWidth adjusts it. When
        /// fMode is false it waits for completion and returns the value left in innerError, or -1.
        /// When fMode is true it returns 0 at once. plOutputID receives the value returned by
        /// Output in both modes.
        /// </summary>
        public long OutputDevice(SENDTOKEN pData, bool fMode, int prior, ref long plOutputID)
        {
            long lResult = 0;
            long lRetunr = 0;
            InnerError innerError = new InnerError();

            ManualResetEvent manualResetEvent = new ManualResetEvent(false);

            //ここ注意！！
            GetRotateWidth(ref pData);

            if (!fMode)
            {
                // A new lock object is made for each call; it is passed by ref, so the lock below
                // uses whatever object Output leaves in the variable.
                object lockSenddeviceObj = new object();

                lResult = m_comm.Output(CommDevice.M_COMMTARGET_PRINTER, pData, fMode, prior,
                     2, innerError,
                   manualResetEvent, ref lockSenddeviceObj, null);
                plOutputID = lResult;

                // Blocks until the communication layer sets manualResetEvent; innerError is read
                // only after that, so it holds the final result.
                lock (lockSenddeviceObj)
                {
                    manualResetEvent.WaitOne();
                }


                if (innerError.val == -1)
                {
                    return (-1);
                }
                lRetunr = (long)innerError.val;
            }

            else
            {
                // In this mode neither the event nor innerError is awaited, so the caller gets
                // only the output ID.
                object lockSenddeviceObj = new object();
                lResult = m_comm.Output(CommDevice.M_COMMTARGET_PRINTER, pData, fMode, prior,
                    2, innerError,
                    manualResetEvent, ref lockSenddeviceObj, null);

                plOutputID = lResult;
            }
            return (lRetunr);
        }

        /// <summary>
        /// Runs only while the device is enabled. The first switch updates the cover, paper and
        /// power state, and the second picks the event Data for the status. Statuses 6 and 7 change
        /// no state but still yield an event, and any unlisted status still queues the event
        /// without this method setting its Data.
        /// </summary>
        internal void StatusReceiveAction(int Status)
        {
            StatusUpdateEvent statusObj = new StatusUpdateEvent();
            statusObj.EventType = 5;
            PosPrinterService pObj = m_pPosPrinter;
            if (pObj.m_DeviceEnabled == true)
            {
                switch (Status)
                {
                    case 1:
                        pObj.m_CoverOpen = true;
                        break;

                    case 2:
                        pObj.m_CoverOpen = false;
                        break;

                    // Near-end means the paper is not empty, so both flags are set together here;
                    // status 5 clears both.
                    case 3:
                        pObj.m_RecNearEnd = true;
                        pObj.m_RecEmpty = false;
                        break;

                    case 4:
                        pObj.m_RecEmpty = true;
                        break;

                    case 5:
                        pObj.m_RecNearEnd = false;
                        pObj.m_RecEmpty = false;
                        break;

                    case 201:
                        // When power notification is not enabled, the two power statuses return
                        // early and no event is queued.
                        if (pObj.m_PowerNotify != PowerNotification.Enabled)
                        {
                            return;
                        }

                        pObj.m_PowerState = PowerState.Online;
                        break;

                    case 200:
                        if (pObj.m_PowerNotify != PowerNotification.Enabled)
                        {
                            return;
                        }
                        pObj.m_PowerState = PowerState.OffOffline;
                        break;

                }

                switch (Status)
                {
                    case 1:
                        statusObj.Data = 11;
                        break;
                    case 2:
                        statusObj.Data = 12;
                        break;
                    case 3:
                        statusObj.Data = 25;
                        break;
                    case 4:
                        statusObj.Data = 24;
                        break;
                    case 5:
                        statusObj.Data = 26;
                        break;
                    case 201:
                        statusObj.Data = 2001;
                        break;
                    case 200:
                        statusObj.Data = 2004;
                        break;
                    case 6:
                        statusObj.Data = 62;
                        break;
                    case 7:
                        statusObj.Data = 63;
                        break;
                }

                pObj.DoQueueEvent(statusObj);
                return;
            }
        }

        /// <summary>
        /// Wraps a single byte from the device in a DirectIOEvent with the fixed type 2 and number
        /// 101 and queues it; pData is only read, never changed.
        /// </summary>
        internal void DirectIOAction(ref byte pData)
        {
            DirectIOEvent directIOObj = new DirectIOEvent();

            directIOObj.EventType = 2;
            directIOObj.EventNumber = 101;
            directIOObj.Data = (int)pData;
            directIOObj.String = "";
            m_pPosPrinter.DoQueueEvent(directIOObj);
        }
    }
}
