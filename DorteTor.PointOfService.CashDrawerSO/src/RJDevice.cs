/*
 * Turns parsed print tokens into printer byte sequences for the receipt station, and keeps the
 * receipt queues used to send them. Each ESC handler method takes one TOKEN, reads its numeric
 * parameter, updates the shared ESC_ATTR state and replaces the token's payload with the bytes to
 * send. The Add methods append page-mode and alignment tokens to a SENDTOKEN. ConvertCRCode and
 * ConvertKANJI rewrite text but pass bit-image blocks through untouched. Transaction, page-mode
 * and turn-print data each have a receipt queue: Entry methods copy tokens into it, End methods
 * send it through m_comm via OutputDevice, and Flush methods destroy it, so a queue object must be
 * in place before the next Entry call.
 */
namespace DorteTor.PointOfService.CashDrawerSO
{
    using Microsoft.PointOfService;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using indef = System.Int32;


    /// <summary>
    /// The Entry, End and Flush methods share state through the queue fields below. Each End or
    /// Flush call sets its queue to null, so a new queue object has to be assigned before the next
    /// Entry call reads its TokenList.
    /// </summary>
    public class RJDevice
    {
        private NLogManager LogManager;
        private CashDrawerService m_pCashDrawer;
        /// <summary>
        /// Link whose Output sends prepared SENDTOKENs and whose DestroySendToken releases them;
        /// RestorePrinter is also forwarded to it.
        /// </summary>
        private CommDevice m_comm = null;
        private CommDeviceLAN m_commLAN = null;
        /// <summary>
        /// Settings object; its fLAN flag decides whether the int overload of Entry90TurnPrint
        /// destroys the caller's SENDTOKEN.
        /// </summary>
        private INI_INF pIni;
        private string[] m_FontListFields;
        public int m_RecFontSizeNo { get; set; }		// receipt font size
        /// <summary> Written to print rotationally. </summary>
        public bool m_fRecRotate { get; set; } = false;					// receipt rotate print flag		TRUE=sideways print mode

        /// <summary>
        /// While true, EndPageModePrint leaves page-mode data queued instead of sending it;
        /// EndTransaction sets it back to false.
        /// </summary>
        public bool m_fRecTransaction { get; set; } = false;				// receipt transaction mode flag
        /// <summary>
        /// Receipt transaction queue. The PrinterStation overload of EntryTransaction prepends to
        /// it and the int overload replaces its list. EndTransaction sends it and
        /// FlushTransactionQueue destroys it; both leave it null.
        /// </summary>
        private SENDTOKEN m_pRecTranQueue = null;						// transaction data

        /// <summary>
        /// Receipt page-mode queue, filled by the EntryPageModePrint overloads and set to null by
        /// EndPageModePrint or FlushPagePrintQueue.
        /// </summary>
        public SENDTOKEN m_pRecPageModeQueue { get; set; } = null;						// pagemode data
        /// <summary>
        /// EndPageModePrint checks this first: when it is false on station 2, that call returns 0
        /// and changes nothing.
        /// </summary>
        public bool m_fRecPageModePrint { get; set; } = false;					// receipt pagemode mode flag

        /// <summary>
        /// Receipt turn-print queue, filled by the Entry90TurnPrint overloads from a copy of the
        /// caller's list and set to null by FlushTurnPrintQueue.
        /// </summary>
        public SENDTOKEN m_pRecTurnQueue { get; set; } = null;							// turn print data
        public bool m_fRecTurnLeft { get; set; } = false;						// turn print left flag
        public bool m_fRecTurnPrint { get; set; } = false;						// turn print flag
        public bool m_fRec180TurnPrint { get; set; } = false;						// 180 turn print flag
        public bool m_fBitmapTurnLeft { get; set; } = false;						// turn print left flag
        public bool m_fBitmap180TurnPrint { get; set; } = false;						// 180 turn print flag
        public bool m_fBitmapTurnPrint { get; set; } = false;						// turn print flag

        public long escAlignment { get; set; }				// Alignment saving value

        // The following are used for each receipt mark
        public int m_QRErrorLV { get; set; } = 0;				// QR code correction level
        public int m_MicorQRErrorLV { get; set; } = 0;				// Micro QR code correction level
        public int m_PDFErrorLV { get; set; } = 0;				// PDF417 correction level
        public long m_PDFHVSize { get; set; } = 0;				// PDF417 ratio of vertical to horizontal
        public long m_PDFSize { get; set; } = 0;				// PDF417 code size
        public long m_PDFMode { get; set; } = 0;				// PDF417 compaction mode
        public long m_DMVHSize { get; set; } = 0;				// DataMatrix Vertical / Horizontal ratio

        public byte m_FontNo { get; set; } = 0;					// Font no


        // logo
        public int m_iLogoSetFlag { get; }			// Mode of setting method of logo
        /// <summary>
        /// ESCTopLogo hands this array out by reference, not as a copy, and only while
        /// m_TopLogoDataLength is above zero and m_iLogoSetFlag is 0.
        /// </summary>
        public byte[] m_pTopLogoData { get; }	// Data to the top logo
        public long m_TopLogoDataLength { get; }	// Data length of top logo
        public byte[] m_pBottomLogoData { get; }// The bottom data of the logo
        public long m_BottomLogoDataLength { get; }// Data length of the bottom of the logo

        /// <summary>
        /// True only for the ASCII digit bytes 48 to 57 ('0' to '9'). Each call builds a
        /// ten-element array and scans it.
        /// </summary>
        internal static bool isdigit(byte data)
        {
            return Enumerable.Range(48, 10).ToArray().Any(n => n == data);
        }


        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="pcashDrawer"></param>
        /// <param name="Ini"></param>
        /// <param name="pCommDevice"></param>
        /// <param name="pCommDeviceLAN"></param>
        /// <param name="logger"></param>
        public RJDevice(CashDrawerService pcashDrawer, INI_INF Ini, CommDevice pCommDevice, CommDeviceLAN pCommDeviceLAN, NLogManager logger)
        {
            // Stores the references as given. No queue is created here, so m_pRecTranQueue,
            // m_pRecPageModeQueue and m_pRecTurnQueue stay null until they are assigned.
            m_pCashDrawer = pcashDrawer;
            m_comm = pCommDevice;
            m_commLAN = pCommDeviceLAN;
            this.pIni = Ini;
            this.LogManager = logger;
        }
        /// <summary>
        /// Restore the printer
        /// </summary>
        /// <param name="fEnabled"></param>
        /// <returns></returns>
		public long RestorePrinter(bool fEnabled)
        {
            // Passes fEnabled straight to the device link and returns its result unchanged; no
            // state in this class changes.
            return this.m_comm.RestorePrinter(fEnabled);
        }
        private readonly indef[] QRcode_Version_Table = new[] { 21, 25, 29, 33, 37, 41, 45, 49, 53, 57, 61, 65, 69, 73, 77, 81, 85, 89, 93, 97, 101, 105, 109, 113, 117, 121, 125, 129, 133, 137, 141, 145, 149, 153, 157, 161, 165, 169, 173, 177 };


        private readonly uint[] UQRcode_Version_Table = new uint[] { 11, 13, 15, 17 };

        private long[][] DMMatrix = new[]
        {
            new[]{8L ,18,10,6,5},
            new[]{8L ,32,20,13,10},
            new[]{10L,10,6,3,1},
            new[]{12L,12,10,6,5},
            new[]{12L,26,32,22,16},
            new[]{12L,36,44,31,22},
            new[]{14L,14,16,10,8},
            new[]{16L,16,24,16,12},
            new[]{16L,36,64,46,32},
            new[]{16L,48,98,46,32},
            new[]{18L,18,36,25,18},
            new[]{20L,20,44,31,22},
            new[]{22L,22,60,43,30},
            new[]{24L,24,72,52,30},
            new[]{26L,26,88,64,44},
            new[]{32L,32,124,91,62},
            new[]{36L,36,172,126,62},
            new[]{40L,40,228,169,112},
            new[]{44L,44,288,213,112},
            new[]{48L,48,348,258,112},
            new[]{52L,52,408,304,202},
            new[]{64L,64,560,418,278},
            new[]{72L,72,736,539,278},
            new[]{80L,80,912,682,454},
            new[]{88L,88,1152,862,454},
            new[]{96L,96,1392,1036,454},
            new[]{104L,104,1632,1222,814},
            new[]{120L,120,2100,1573,1048},
            new[]{132L,132,2608,1954,1032},
            new[]{144L,144,3116,2335,1556},
        };

        /// <summary>
        /// Reads one byte and treats end-of-data as 0. An index at or past pData.Length yields 0
        /// rather than throwing, but a negative index is not caught.
        /// </summary>
        private long GETCH(byte[] pData, long lCurrIdx)
        {
            int val;
            if (lCurrIdx >= pData.Length)
            {
                val = 0;
            }
            else
            {
                val = pData[lCurrIdx];
            }
            return val;
        }

        /// <summary>
        /// Returns the first run of ASCII decimal digits found between start and lDataSize, as a
        /// number. Non-digits before the run are skipped, and the run ends at the first non-digit;
        /// later bytes are ignored. Example: 'ab12c3' gives 12. ESCHrate, ESCWrate and ESCUnderLine
        /// handle the -1 returned for 'no digits' as a default case.
        /// </summary>
        private int GetParam(ref byte[] Data, int start, int lDataSize)
        {
            int lIdx = start;
            int lSize = lDataSize;

            for (; lIdx < lSize; lIdx++)
            {
                if ((Data[lIdx] >= '0') && (Data[lIdx] <= '9'))
                {
                    break;
                }
            }
            // The scan reached the end without finding a digit, so -1 marks that no parameter is
            // present; empty data ends up here as well.
            if (lIdx == lSize)
            {
                return -1;
            }
            int lParam = 0;
            for (; lIdx < lSize; lIdx++)
            {
                if ((Data[lIdx] < '0') || (Data[lIdx] > '9'))
                {
                    break;
                }
                // Accumulates left to right in base ten: the digits '3', '0', '5' give 3, then 30,
                // then 305.
                lParam = lParam * 10 + (Data[lIdx] - '0');
            }
            return lParam;
        }


        /// <summary>
        /// Builds one TOKEN from setting_len bytes of Data starting at start_index and puts it at
        /// the front of pSendData.TokenList, so successive calls leave the list in reverse call
        /// order. GetParam reads the copy, not Data, and token 101 keeps that copy. Array.Copy
        /// throws if the range runs past the end of Data.
        /// </summary>
        private void MACRO_MAKETOKEN(int tokenname, ref byte[] Data, long start_index, long setting_len, ref SENDTOKEN pSendData)
        {
            byte[] dat = new byte[setting_len];

            Array.Copy(Data, start_index, dat, 0, setting_len);

            TOKEN pToken = new TOKEN();
            pToken.Token = tokenname;
            // Only these token numbers carry a numeric parameter, parsed from the digits in the
            // copied bytes; all others get -1.
            switch (tokenname)
            {
                case 105:
                case 116:
                case 117:
                case 118:
                case 119:
                case 120:
                case 121:
                case 122:
                case 123:
                case 124:
                case 125:
                case 126:
                case 127:
                case 301:
                case 302:
                case 305:
                    // Example: copied bytes 'x3y' give TokenParm 3, and bytes with no digit give
                    // -1.
                    pToken.TokenParm = GetParam(ref dat, 0, dat.Length);
                    break;
                default:
                    pToken.TokenParm = -1;
                    break;
            }

            // Only token 101 keeps the copied bytes as its payload; other tokens leave pData as
            // the new TOKEN had it.
            if (tokenname == 101)
            {
                pToken.pData = dat;
                pToken.lDataLen = dat.Length;
            }
            pSendData.TokenList.Insert(0, pToken);

            // The running total grows by this token's lDataLen, which for token 101 is the copied
            // length.
            pSendData.TokenListAllDataSize += pToken.lDataLen;
        }


        /// <summary>
        /// Prepends the given tokens, in their own order, ahead of whatever the receipt transaction
        /// queue already holds; other stations are ignored. The TOKEN objects are shared with
        /// pToken, not copied, and m_pRecTranQueue must not be null when this runs.
        /// </summary>
        public void EntryTransaction(Microsoft.PointOfService.PrinterStation station, SENDTOKEN pToken)
        {
            if (station == PrinterStation.Receipt)
            {
                m_pRecTranQueue.TokenList.InsertRange(0, pToken.TokenList);
            }
        }

        /// <summary>
        /// Replaces the receipt turn queue's list with a new list holding the same TOKEN objects.
        /// Later changes to pToken.TokenList no longer affect the queue, but changes made to the
        /// tokens themselves still do.
        /// </summary>
        public void Entry90TurnPrint(Microsoft.PointOfService.PrinterStation station, SENDTOKEN pToken)
        {
            if (station == PrinterStation.Receipt)
            {
                m_pRecTurnQueue.TokenList = new List<TOKEN>(pToken.TokenList);
            }
        }

        /// <summary>
        /// Same replacement as Entry90TurnPrint, but for the page-mode queue.
        /// </summary>
        public void EntryPageModePrint(Microsoft.PointOfService.PrinterStation station, SENDTOKEN pToken)
        {
            if (station == PrinterStation.Receipt)
            {
                m_pRecPageModeQueue.TokenList = new List<TOKEN>(pToken.TokenList);
            }
        }


        /// <summary>
        /// Sends pData to the printer target through m_comm.Output, passing fMode and prior
        /// through. A return of 0 from Output counts as failure: the method returns -1 and leaves
        /// plOutputID as it was. Any other return value becomes plOutputID, and the method returns
        /// the status Output wrote into plStatus, which starts at -1.
        /// </summary>
        public long OutputDevice(SENDTOKEN pData, bool fMode, int prior, ref long plOutputID)
        {
            long ddwRet = 0;
            long plStatus = -1;

            if (fMode == false)
            {
                ddwRet = m_comm.Output(CommDevice.M_COMMTARGET_PRINTER, pData, false, prior, 2, ref plStatus, null);
            }
            else
            {
                ddwRet = m_comm.Output(CommDevice.M_COMMTARGET_PRINTER, pData, true, prior, 2, ref plStatus, null);
            }

            if (ddwRet == 0)
            {
                return -1;
            }
            else
            {
                plOutputID = ddwRet;
            }
      

            return plStatus;
        }



        /// <summary>
        /// Resets bold, underline, reverse, italic, strike-out, double sizes and sub/superscript,
        /// and sets both rates to 1. Line spacing, font size, character set, letter quality and
        /// rotation are left as they are.
        /// </summary>
        private void ClearAttribute(ESC_ATTR attr)
        {
            attr.fBold = false;
            attr.UnderLine = 0;
            attr.fReverse = false;
            attr.fItalic = false;
            attr.fStrikeOut = false;
            attr.fWDouble = false;
            attr.fHDouble = false;
            attr.fSubScript = false;
            attr.fSuperScript = false;
            attr.Wrate = 1;
            attr.Hrate = 1;
        }


        /// <summary>
        /// Stores the parameter as the line spacing, truncated to a byte: 30 stays 30, 300 becomes
        /// 44, and a missing parameter (-1) becomes 255. No printer bytes are produced.
        /// </summary>
        private int ESCLineSpacing(TOKEN pToken, ref ESC_ATTR attr)
        {
            attr.bLineSpacing = (byte)pToken.TokenParm;
            return 0;
        }


        /// <summary>
        /// Same conversion as ESCLineSpacing; the turn-print path records its spacing in the same
        /// bLineSpacing field.
        /// </summary>
        private int ESCTurnLineSpacing(TOKEN pToken, ref ESC_ATTR attr)
        {
            attr.bLineSpacing = (byte)pToken.TokenParm;
            return 0;
        }


        /// <summary>
        /// Records the font size number as given, -1 included; no printer bytes are produced.
        /// </summary>
        private int ESCFontSizeNo(TOKEN pToken, ref ESC_ATTR attr)
        {
            attr.FontSizeNo = pToken.TokenParm;
            return 0;
        }



        /// <summary>
        /// Any nonzero parameter, including the -1 of a missing one, turns letter quality on; only
        /// 0 turns it off. ESCBitmap reads this flag to pick its last two bytes.
        /// </summary>
        private int ESCRecLetterQuality(TOKEN pToken, ref ESC_ATTR attr)
        {
            attr.RecLetterQuality = pToken.TokenParm == 0 ? false : true;
            return 0;
        }



        /// <summary>
        /// Stores the character set number unchanged; no bytes are produced.
        /// </summary>
        private int ESCCharacterSet(TOKEN pToken, ref ESC_ATTR attr)
        {
            attr.CharacterSet = pToken.TokenParm;
            return 0;
        }


        /// <summary>
        /// Replaces the token's payload with three bytes, 0x1B 0x61 and then 0. ESCCenter and
        /// ESCRight differ only in that last byte (1 and 2). attr is not read or changed.
        /// </summary>
        private int ESCLeft(TOKEN pToken, ref ESC_ATTR attr)
        {
            pToken.pData = new byte[3];
            pToken.pData[0] = 0x1b;
            pToken.pData[1] = 0x61;
            pToken.pData[2] = 0;
            pToken.lDataLen = 3;
            return 0;
        }

        private int ESCRight(TOKEN pToken, ref ESC_ATTR attr)
        {
            pToken.pData = new byte[3];
            pToken.pData[0] = 0x1b;
            pToken.pData[1] = 0x61;
            pToken.pData[2] = 2;
            pToken.lDataLen = 3;
            return 0;
        }

        private int ESCCenter(TOKEN pToken, ref ESC_ATTR attr)
        {
            pToken.pData = new byte[3];
            pToken.pData[0] = 0x1b;
            pToken.pData[1] = 0x61;
            pToken.pData[2] = 1;
            pToken.lDataLen = 3;
            return 0;
        }

        /// <summary>
        /// Parameters 1 to 21 produce an 11-byte payload. Anything else, -1 included, clears the
        /// payload so the token sends nothing.
        /// </summary>
        private int ESCBitmap(TOKEN pToken, ref ESC_ATTR attr)
        {
            if ((pToken.TokenParm >= 1) && (pToken.TokenParm <= 20) || (pToken.TokenParm == 21))
            {
                pToken.pData = new byte[11];
                pToken.lDataLen = 11;
                pToken.pData[0] = 29;
                pToken.pData[1] = (byte)('(');
                pToken.pData[2] = (byte)('L');
                pToken.pData[3] = 6;
                pToken.pData[4] = 0;
                pToken.pData[5] = (byte)('0');
                pToken.pData[6] = (byte)('E');
                // Parameter 21 is written as the two characters 'L','1'; 1 to 20 are sent as a
                // space followed by the raw number. Example: parameter 5 gives ' ' and 5 in bytes
                // 7 and 8.
                if (pToken.TokenParm == 21)
                {
                    pToken.pData[7] = (byte)'L';
                    pToken.pData[8] = (byte)'1';
                }
                else
                {
                    pToken.pData[7] = (byte)' ';
                    pToken.pData[8] = (byte)pToken.TokenParm;
                }
                // The last two bytes are 1,1 with letter quality on and 2,2 with it off, so
                // ESCRecLetterQuality has to run first for its setting to apply.
                if (attr.RecLetterQuality)
                {
                    pToken.pData[9] = 1;
                    pToken.pData[10] = 1;
                }
                else
                {
                    pToken.pData[9] = 2;
                    pToken.pData[10] = 2;
                }
            }
            else
            {
                pToken.pData = null;
                pToken.lDataLen = 0;
            }
            return 0;
        }

        /// <summary>
        /// Records the bold state in attr and emits 27 'E' followed by 1 or 0.
        /// </summary>
        private int ESCBold(TOKEN pToken, ref ESC_ATTR attr, bool Enable)
        {
            attr.fBold = Enable;
            pToken.pData = new byte[3];
            pToken.pData[0] = 27;
            pToken.pData[1] = (byte)'E';
            if (Enable == true)
            {
                pToken.pData[2] = (byte)1;
            }
            else
            {
                pToken.pData[2] = (byte)0;
            }
            pToken.lDataLen = 3;
            return 0;
        }

        /// <summary>
        /// Same shape as ESCBold but with 29 'B'; attr.fReverse keeps the state.
        /// </summary>
        private int ESCReverse(TOKEN pToken, ref ESC_ATTR attr, bool Enable)
        {
            attr.fReverse = Enable;
            pToken.pData = new byte[3];
            pToken.pData[0] = 29;
            pToken.pData[1] = (byte)'B';
            if (Enable == true)
            {
                pToken.pData[2] = (byte)1;
            }
            else
            {
                pToken.pData[2] = (byte)0;
            }
            pToken.lDataLen = 3;
            return 0;
        }


        /// <summary>
        /// The byte after 29 '!' packs width minus 1 into the high nibble and height minus 1 into
        /// the low nibble, so normal size is 0. These four methods set fWDouble and fHDouble but
        /// leave Wrate and Hrate alone, so a later ESCHrate or ESCWrate combines with the rates set
        /// before them.
        /// </summary>
        private int ESCWHNormal(TOKEN pToken, ref ESC_ATTR attr)
        {
            attr.fWDouble = false;
            attr.fHDouble = false;
            pToken.pData = new byte[3];
            pToken.pData[0] = 29;
            pToken.pData[1] = (byte)'!';
            pToken.pData[2] = (byte)0;
            pToken.lDataLen = 3;
            return 0;
        }

        private int ESCWDouble(TOKEN pToken, ref ESC_ATTR attr)
        {
            attr.fWDouble = true;
            attr.fHDouble = false;
            pToken.pData = new byte[3];
            pToken.pData[0] = 29;
            pToken.pData[1] = (byte)'!';
            // Width 2, height 1: 0 | (1 << 4) = 0x10.
            pToken.pData[2] = (byte)((1 - 1) | ((2 - 1) << 4));
            pToken.lDataLen = 3;
            return 0;
        }

        private int ESCHDouble(TOKEN pToken, ref ESC_ATTR attr)
        {
            attr.fWDouble = false;
            attr.fHDouble = true;
            pToken.pData = new byte[3];
            pToken.pData[0] = 29;
            pToken.pData[1] = (byte)'!';
            // Width 1, height 2: 1 | 0 = 0x01.
            pToken.pData[2] = (byte)((2 - 1) | ((1 - 1) << 4));
            pToken.lDataLen = 3;
            return 0;
        }

        private int ESCWHDouble(TOKEN pToken, ref ESC_ATTR attr)
        {
            attr.fWDouble = true;
            attr.fHDouble = true;
            pToken.pData = new byte[3];
            pToken.pData[0] = 29;
            pToken.pData[1] = (byte)'!';
            // Both doubled: (1 << 4) | 1 = 0x11.
            pToken.pData[2] = (byte)(((2 - 1) << 4) | (2 - 1));
            pToken.lDataLen = 3;
            return 0;
        }

        /// <summary>
        /// Sets the height rate and emits 29 '!' with the packed size byte, keeping the current
        /// width rate. A parameter of -1 is taken as 1, and the token's parameter is rewritten to
        /// 1. Values 1 to 8 are used as given. Any other value drops the payload and leaves attr
        /// unchanged.
        /// </summary>
        private int ESCHrate(TOKEN pToken, ref ESC_ATTR attr)
        {
            int w = 0;

            switch (pToken.TokenParm)
            {
                case -1:
                    attr.Hrate = 1;
                    pToken.TokenParm = 1;
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    attr.Hrate = pToken.TokenParm;
                    break;
                default:
                    pToken.pData = null;
                    pToken.lDataLen = 0;

                    return 0;
            }


            pToken.pData = new byte[3];
            pToken.pData[0] = 29;
            pToken.pData[1] = (byte)'!';

            // Example: Wrate 2 and height 3 give (1 << 4) | 2 = 0x12.
            w = (byte)(((attr.Wrate - 1) << 4) | ((byte)pToken.TokenParm - 1));
            pToken.pData[2] = (byte)w;
            pToken.lDataLen = 3;

            return 0;
        }

        /// <summary>
        /// Mirror of ESCHrate for the width rate, combined with the current Hrate; the same three
        /// cases for the parameter apply.
        /// </summary>
        private int ESCWrate(TOKEN pToken, ref ESC_ATTR attr)
        {
            int w = 0;

            switch (pToken.TokenParm)
            {
                case -1:
                    attr.Wrate = 1;
                    pToken.TokenParm = 1;
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    attr.Wrate = pToken.TokenParm;
                    break;
                default:
                    pToken.pData = null;
                    pToken.lDataLen = 0;

                    return 0;
            }


            pToken.pData = new byte[3];
            pToken.pData[0] = 29;
            pToken.pData[1] = (byte)'!';

            // Example: width 4 with Hrate 1 gives (3 << 4) | 0 = 0x30.
            w = (byte)(((pToken.TokenParm - 1) << 4) | (attr.Hrate - 1));
            pToken.pData[2] = (byte)w;
            pToken.lDataLen = 3;

            return 0; // success
        }

        /// <summary>
        /// Parameters 1 and -1 set underline level 1 and parameter 2 sets level 2. Any other value,
        /// 0 included, sends nothing and leaves attr.UnderLine unchanged. The level is sent twice
        /// in one six-byte payload, after 27 '-' and after 28 '-'.
        /// </summary>
        private int ESCUnderLine(TOKEN pToken, ref ESC_ATTR attr)
        {
            switch (pToken.TokenParm)
            {
                case 1:
                    attr.UnderLine = 1;
                    pToken.pData = new byte[6];
                    pToken.pData[0] = 27;
                    pToken.pData[1] = (byte)'-';
                    pToken.pData[2] = (byte)attr.UnderLine;
                    pToken.pData[3] = 28;
                    pToken.pData[4] = (byte)'-';
                    pToken.pData[5] = (byte)attr.UnderLine;
                    pToken.lDataLen = 6;
                    break;
                case 2:
                    attr.UnderLine = 2;
                    pToken.pData = new byte[6];
                    pToken.pData[0] = 27;
                    pToken.pData[1] = (byte)'-';
                    pToken.pData[2] = (byte)attr.UnderLine;
                    pToken.pData[3] = 28;
                    pToken.pData[4] = (byte)'-';
                    pToken.pData[5] = (byte)attr.UnderLine;
                    pToken.lDataLen = 6;
                    break;
                case -1:
                    attr.UnderLine = 1;
                    pToken.pData = new byte[6];
                    pToken.pData[0] = 27;
                    pToken.pData[1] = (byte)'-';
                    pToken.pData[2] = (byte)attr.UnderLine;
                    pToken.pData[3] = 28;
                    pToken.pData[4] = (byte)'-';
                    pToken.pData[5] = (byte)attr.UnderLine;
                    pToken.lDataLen = 6;
                    break;
                default:
                    {
                        pToken.pData = null;
                        pToken.lDataLen = 0;
                        return 0;
                    }
            }
            return 0;
        }

        /// <summary>
        /// Uses the stored top logo bytes only when their length is above zero and m_iLogoSetFlag
        /// is 0; otherwise the token keeps whatever payload it already had.
        /// </summary>
        private int ESCTopLogo(TOKEN pToken, ref ESC_ATTR attr)
        {
            if ((m_TopLogoDataLength > 0) && (m_iLogoSetFlag == 0))
            {
                pToken.pData = m_pTopLogoData;
                pToken.lDataLen = m_TopLogoDataLength;
            }
            return 0;
        }

        /// <summary>
        /// Same rule as ESCTopLogo, applied to the bottom logo.
        /// </summary>
        private int ESCBottomLogo(TOKEN pToken, ref ESC_ATTR attr)
        {
            if ((m_BottomLogoDataLength > 0) && (m_iLogoSetFlag == 0))
            {
                pToken.pData = m_pBottomLogoData;
                pToken.lDataLen = m_BottomLogoDataLength;
            }
            return 0;
        }

        /// <summary>
        /// Sets attr.fRotate and emits 27 '{' followed by 1 for any nonzero parameter, the -1 of a
        /// missing one included, and 0 only for 0.
        /// </summary>
        private int ESCRotate(TOKEN pToken, ref ESC_ATTR attr)
        {
            attr.fRotate = pToken.TokenParm == 0 ? false : true;
            pToken.pData = new byte[3];
            pToken.pData[0] = 27;
            pToken.pData[1] = (byte)'{';
            if (pToken.TokenParm == 0)
            {
                pToken.pData[2] = 0;
            }
            else
            {
                pToken.pData[2] = 1;
            }
            pToken.lDataLen = 3;
            return 0;
        }

        /// <summary>
        /// Ends the turn state in attr. A parameter of 0 also clears the payload; any other value
        /// keeps the token's existing bytes.
        /// </summary>
        private int ESCTurnTrailer(TOKEN pToken, ref ESC_ATTR attr)
        {
            attr.isTurnRightOrLeft = false;

            if (pToken.TokenParm == 0)
            {
                pToken.pData = null;
                pToken.lDataLen = 0;
            }

            return 0;
        }

        /// <summary>
        /// Maps the parameter to attr.fPageTurn: 2 and 4 set it, while 1, 3 and every other value
        /// clear it. No bytes are produced.
        /// </summary>
        private int ESCPageModePrint(TOKEN pToken, ref ESC_ATTR attr)
        {
            switch (pToken.TokenParm)
            {
                case 1:
                case 3:
                    attr.fPageTurn = false;
                    break;
                case 2:
                case 4:
                    attr.fPageTurn = true;
                    break;
                default:
                    attr.fPageTurn = false;
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Appends token 408 with a fixed seven-byte payload to the end of the list, copied out of
        /// a 64-byte scratch array, and adds those 7 bytes to the total.
        /// </summary>
        private void AddNVRAMCheckToken(SENDTOKEN pSendData)
        {
            TOKEN pToken = new TOKEN();

            pToken.Token = 408;

            byte[] dat = new byte[64];
            int val = 0;
            dat[val++] = (byte)29;
            dat[val++] = (byte)'(';
            dat[val++] = (byte)'L';
            dat[val++] = (byte)2;
            dat[val++] = (byte)0;
            dat[val++] = (byte)'0';
            dat[val++] = (byte)3;
            pToken.pData = new byte[val];
            Array.Copy(dat, 0, pToken.pData, 0, val);
            pToken.lDataLen = val;
            pSendData.TokenListAllDataSize += pToken.lDataLen;
            pSendData.TokenList.Add(pToken);
        }

        /// <summary>
        /// Appends token 601 with one 21-byte payload: an area after 27 'W', a direction after 27
        /// 'T', then two distances after 29 '$' and 27 '$'. Each number is written as two bytes,
        /// value % 256 and then value / 256, so values above 65535 lose their high part.
        /// </summary>
        private void AddPageModePrintAreaToken(SENDTOKEN pSendData, long StartX, long StartY, long EndX, long EndY, long PageRotate, long Vertical, long Horizontal)
        {
            TOKEN pToken = new TOKEN();

            pToken.Token = 601;
            pToken.TokenParm = (int)PageRotate;

            long tmpX0;
            long tmpY0;
            long tmpX1;
            long tmpY1;

            tmpX0 = StartX;
            // Y values are doubled and X values are not: StartY 20 is sent as 40, giving bytes 40,
            // 0.
            tmpY0 = (StartY) * 2;
            tmpX1 = EndX;
            tmpY1 = (EndY) * 2;

            byte[] data = new byte[30];
            int val = 0;
            data[val] = 27;
            val++;
            data[val] = (byte)'W';
            val++;
            // Example: tmpX0 300 gives bytes 44 then 1.
            data[val] = (byte)(tmpX0 % 256);
            val++;
            data[val] = (byte)(tmpX0 / 256);
            val++;
            data[val] = (byte)(tmpY0 % 256);
            val++;
            data[val] = (byte)(tmpY0 / 256);
            val++;
            data[val] = (byte)(tmpX1 % 256);
            val++;
            data[val] = (byte)(tmpX1 / 256);
            val++;
            data[val] = (byte)(tmpY1 % 256);
            val++;
            data[val] = (byte)(tmpY1 / 256);
            val++;
            data[val] = 27;
            val++;
            data[val] = (byte)'T';
            val++;
            // PageRotate 1 to 4 becomes direction byte 0 to 3; any other value, 0 included, falls
            // back to 0.
            switch (PageRotate - 1)
            {
                case 0:
                    data[val] = 0;
                    val++;
                    break;
                case 1:
                    data[val] = 1;
                    val++;
                    break;
                case 2:
                    data[val] = 2;
                    val++;
                    break;
                case 3:
                    data[val] = 3;
                    val++;
                    break;
                default:
                    {
                        data[val] = 0;
                        val++;
                        break;
                    }
            }
            data[val] = 29;
            val++;
            data[val] = (byte)'$';
            val++;
            // Vertical is doubled for PageRotate 1, 3 and out-of-range values, and sent as is for
            // 2 and 4. Example: Vertical 100 with PageRotate 1 gives 200, bytes 200, 0; with
            // PageRotate 2 it gives 100, 0.
            switch (PageRotate - 1)
            {
                case 0:
                case 2:
                    data[val] = (byte)(2 * Vertical % 256);
                    val++;
                    data[val] = (byte)(2 * Vertical / 256);
                    val++;
                    break;
                case 1:
                case 3:
                    data[val] = (byte)(Vertical % 256);
                    val++;
                    data[val] = (byte)(Vertical / 256);
                    val++;
                    break;
                default:
                    {
                        data[val] = (byte)(2 * Vertical % 256);
                        val++;
                        data[val] = (byte)(2 * Vertical / 256);
                        val++;
                        break;
                    }
            }
            data[val] = 27;
            val++;
            data[val] = (byte)'$';
            val++;
            // Horizontal follows the opposite rule: sent as is for 1, 3 and other values, and
            // doubled for 2 and 4. Example: Horizontal 150 with PageRotate 2 gives 300, bytes 44,
            // 1.
            switch (PageRotate - 1)
            {
                case 0:
                case 2:
                    data[val] = (byte)(Horizontal % 256);
                    val++;
                    data[val] = (byte)(Horizontal / 256);
                    val++;
                    break;
                case 1:
                case 3:
                    data[val] = (byte)(2 * Horizontal % 256);
                    val++;
                    data[val] = (byte)(2 * Horizontal / 256);
                    val++;
                    break;
                default:
                    data[val] = (byte)(Horizontal % 256);
                    val++;
                    data[val] = (byte)(Horizontal / 256);
                    val++;
                    break;
            }

            // The payload is trimmed to the 21 bytes written into the 30-byte scratch array.
            pToken.pData = new byte[val];
            Array.Copy(data, 0, pToken.pData, 0, val);
            pToken.lDataLen = val;
            pSendData.TokenListAllDataSize += pToken.lDataLen;
            pSendData.TokenList.Add(pToken);
        }

        /// <summary>
        /// Same byte layout as AddPageModePrintAreaToken, but the area comes from a text
        /// "x0,y0,x1,y1". Only the digits count, anything else is skipped, and fields after the
        /// fourth are ignored. For example, "10,20,300,400" gives area 10,40,300,800.
        /// </summary>
        private void AddPageRotate(SENDTOKEN pSendData, long value, string CSPrintArea, long Vertical, long Horizontal)
        {
            TOKEN pToken;

            pToken = new TOKEN();

            // Token 605 records the rotation value as its parameter; the bytes depend on value in
            // the same way they depend on PageRotate in AddPageModePrintAreaToken.
            pToken.Token = 605;
            pToken.TokenParm = (int)value;

            long[] CSPrintAreaSplit = new long[4];
            string work = CSPrintArea;
            long i;
            uint j;
            // j is the index of the field being filled. Each comma moves on to the next field, and
            // the fourth comma ends the scan.
            for (i = 0, j = 0; i < work.Length; i++)
            {
                if (work[(int)i] == ',')
                {
                    j++;
                    if (j > 3)
                    {
                        break;
                    }
                    continue;
                }

                int workInt = 0;
                // Each single character that parses as a number is added as one more decimal digit
                // of the current field. Spaces, signs and letters are skipped, so '1 2' reads as
                // 12.
                if (int.TryParse(work[(int)i].ToString(), out workInt))
                {
                    CSPrintAreaSplit[j] = CSPrintAreaSplit[j] * 10 + (work[(int)i] - '0');
                }
            }
            // Fields never reached stay 0, so an empty string gives an all-zero area.
            long tmpFX = CSPrintAreaSplit[0];
            long tmpFY = CSPrintAreaSplit[1] * 2;
            long tmpTX = CSPrintAreaSplit[2];
            long tmpTY = CSPrintAreaSplit[3] * 2;


            long tmpX0;
            long tmpY0;
            long tmpX1;
            long tmpY1;

            tmpX0 = tmpFX;
            tmpY0 = tmpFY;
            tmpX1 = tmpTX;
            tmpY1 = tmpTY;


            byte[] data = new byte[30];
            int val = 0;


            data[val] = 27;
            val++;
            data[val] = (byte)'W';
            val++;
            data[val] = (byte)(tmpX0 % 256);
            val++;
            data[val] = (byte)(tmpX0 / 256);
            val++;
            data[val] = (byte)(tmpY0 % 256);
            val++;
            data[val] = (byte)(tmpY0 / 256);
            val++;
            data[val] = (byte)(tmpX1 % 256);
            val++;
            data[val] = (byte)(tmpX1 / 256);
            val++;
            data[val] = (byte)(tmpY1 % 256);
            val++;
            data[val] = (byte)(tmpY1 / 256);
            val++;
            data[val] = 27;
            val++;
            data[val] = (byte)'T';
            val++;

            // A value of 1 to 4 gives direction byte 0 to 3, and any other value gives 0.
            switch (value - 1)
            {
                case 0:
                    data[val] = 0;
                    val++;
                    break;
                case 1:
                    data[val] = 1;
                    val++;
                    break;
                case 2:
                    data[val] = 2;
                    val++;
                    break;
                case 3:
                    data[val] = 3;
                    val++;
                    break;
                default:
                    {
                        data[val] = 0;
                        val++;
                        break;
                    }
            }
            data[val] = 29;
            val++;
            data[val] = (byte)'$';
            val++;
            switch (value - 1)
            {
                case 0:
                case 2:
                    data[val] = (byte)(2 * Vertical % 256);
                    val++;
                    data[val] = (byte)(2 * Vertical / 256);
                    val++;
                    break;
                case 1:
                case 3:
                    data[val] = (byte)(Vertical % 256);
                    val++;
                    data[val] = (byte)(Vertical / 256);
                    val++;
                    break;
                default:
                    data[val] = (byte)(2 * Vertical % 256);
                    val++;
                    data[val] = (byte)(2 * Vertical / 256);
                    val++;
                    break;
            }
            data[val] = 27;
            val++;
            data[val] = (byte)'$';
            val++;
            switch (value - 1)
            {
                case 0:
                case 2:
                    data[val] = (byte)(Horizontal % 256);
                    val++;
                    data[val] = (byte)(Horizontal / 256);
                    val++;
                    break;
                case 1:
                case 3:
                    data[val] = (byte)(2 * Horizontal % 256);
                    val++;
                    data[val] = (byte)(2 * Horizontal / 256);
                    val++;
                    break;
                default:
                    data[val] = (byte)(Horizontal % 256);
                    val++;
                    data[val] = (byte)(Horizontal / 256);
                    val++;
                    break;
            }

            pToken.pData = new byte[val];
            Array.Copy(data, 0, pToken.pData, 0, val);
            pToken.lDataLen = val;

            pSendData.TokenListAllDataSize += pToken.lDataLen;
            pSendData.TokenList.Add(pToken);
        }



        /// <summary>
        /// Appends token 606 with 29 '$' and a two-byte distance. value is doubled for PageRotate
        /// 1, 3 and out-of-range values, and sent as is for 2 and 4, the same rule as the Vertical
        /// field of the area token. Example: value 200 with PageRotate 1 gives 400, bytes 144, 1.
        /// </summary>
        internal void AddPageVertical(SENDTOKEN pSendData, long value, long PageRotate)
        {
            TOKEN pToken;

            pToken = new TOKEN();

            pToken.Token = 606;
            pToken.TokenParm = 0;

            byte[] data = new byte[4];
            int val = 0;
            data[val] = 29;
            val++;
            data[val] = (byte)'$';
            val++;
            switch (PageRotate - 1)
            {
                case 0:
                case 2:
                    data[val] = (byte)(2 * value % 256);
                    val++;
                    data[val] = (byte)(2 * value / 256);
                    val++;
                    break;
                case 1:
                case 3:
                    data[val] = (byte)(value % 256);
                    val++;
                    data[val] = (byte)(value / 256);
                    val++;
                    break;
                default:
                    data[val] = (byte)(2 * value % 256);
                    val++;
                    data[val] = (byte)(2 * value / 256);
                    val++;
                    break;
            }

            pToken.pData = new byte[val];
            Array.Copy(data, 0, pToken.pData, 0, val);
            pToken.lDataLen = val;

            pSendData.TokenListAllDataSize += pToken.lDataLen;
            pSendData.TokenList.Add(pToken);

        }

        /// <summary>
        /// Appends token 607 with 27 '$' and a two-byte distance that is doubled only for
        /// PageRotate 2 and 4. Example: value 150 with PageRotate 4 gives 300, bytes 44, 1; with
        /// PageRotate 1 it gives 150, 0.
        /// </summary>
        public void AddPageHorizontal(SENDTOKEN pSendData, long value, long PageRotate)
        {
            TOKEN pToken = new TOKEN();

            byte[] data = null;

            pToken.Token = 607;
            pToken.TokenParm = 0;


            data = new byte[4];
            int val = 0;
            data[val] = 27;
            val++;
            data[val] = (byte)'$';
            val++;
            switch (PageRotate - 1)
            {
                case 0:
                case 2:
                    data[val] = (byte)(value % 256);
                    val++;
                    data[val] = (byte)(value / 256);
                    val++;
                    break;
                case 1:
                case 3:
                    data[val] = (byte)(2 * value % 256);
                    val++;
                    data[val] = (byte)(2 * value / 256);
                    val++;
                    break;
                default:
                    data[val] = (byte)(value % 256);
                    val++;
                    data[val] = (byte)(value / 256);
                    val++;
                    break;
            }

            pToken.pData = new byte[val];
            Array.Copy(data, 0, pToken.pData, 0, val);
            pToken.lDataLen = val;

            pSendData.TokenListAllDataSize += pToken.lDataLen;
            pSendData.TokenList.Add(pToken);

        }


        /// <summary>
        /// Appends token 608 with the single byte 0x18; the scratch array has room for two bytes
        /// but only one is used.
        /// </summary>
        private void AddPageClear(SENDTOKEN pSendData)
        {
            TOKEN pToken = new TOKEN();

            pToken.Token = 608;
            pToken.TokenParm = 0;
            byte[] data = new byte[2];
            int val = 0;
            data[val] = 0x18;
            val++;
            pToken.pData = new byte[val];
            Array.Copy(data, 0, pToken.pData, 0, val);
            pToken.lDataLen = val;

            pSendData.TokenListAllDataSize += pToken.lDataLen;
            pSendData.TokenList.Add(pToken);
        }


        /// <summary>
        /// Same mapping of the parameter to fPageTurn as ESCPageModePrint; no bytes are produced.
        /// </summary>
        private int ESCPageModePrintArea(TOKEN pToken, ref ESC_ATTR attr)
        {
            switch (pToken.TokenParm)
            {
                case 1:
                case 3:
                    attr.fPageTurn = false;
                    break;
                case 2:
                case 4:
                    attr.fPageTurn = true;
                    break;
                default:
                    attr.fPageTurn = false;
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Same mapping of the parameter to fPageTurn as ESCPageModePrint; no bytes are produced.
        /// </summary>
        private int ESCPageRotate(TOKEN pToken, ref ESC_ATTR attr)
        {
            switch (pToken.TokenParm)
            {
                case 1:
                case 3:
                    attr.fPageTurn = false;
                    break;
                case 2:
                case 4:
                    attr.fPageTurn = true;
                    break;
                default:
                    attr.fPageTurn = false;
                    break;
            }
            return 0;
        }

        private int ESCPageVertical(TOKEN pToken, ref ESC_ATTR attr)
        {
            

            return 0;
        }

        /// <summary>
        /// Returns the width in dots of a bar code of type 0 to 8, given dotNarrow dots per narrow
        /// element and dotWide dots per wide one. length is the character count, and Wlen is a
        /// character count used only by the type 6 and 7 formulas. Types 0 to 3 have fixed widths
        /// that ignore length. Any other type gives 0.
        /// </summary>
        private long GetBarCodeWidthDot(
                int BarCodeType
            , int length
            , int dotNarrow
            , int dotWide
            , int Wlen
            , int fRot
            )
        {
            int dotWidth = 0;

            switch (BarCodeType)
            {
                case 0:
                    // Example: dotNarrow 2 gives 190 dots whatever the data length.
                    dotWidth = 95 * dotNarrow;
                    break;
                case 1:
                    dotWidth = 51 * dotNarrow;
                    break;
                case 2:
                    dotWidth = 95 * dotNarrow;
                    break;
                case 3:
                    dotWidth = 67 * dotNarrow;
                    break;
                case 4:
                    // Each character costs 6 narrow, 3 wide and 1 narrow element. That cost is
                    // added once more before the characters, and once without the last narrow
                    // after them. Example: narrow 2, wide 5 and length 3 give 29 + 29 * 3 + 27 =
                    // 143.
                    dotWidth = 6 * dotNarrow + 3 * dotWide + dotNarrow +
                        ((6 * dotNarrow + 3 * dotWide + dotNarrow) * length) +
                        6 * dotNarrow + 3 * dotWide;
                    break;
                case 5:
                    // Example: narrow 2, wide 5 and length 4 give 8 + 16 * 4 + 9 = 81.
                    dotWidth = 4 * dotNarrow +
                        ((3 * dotNarrow + 2 * dotWide) * length) +
                        2 * dotNarrow + dotWide;
                    break;
                case 6:
                    // Wlen characters use the 4-narrow/3-wide cost and the rest use the
                    // 5-narrow/2-wide cost, plus one narrow per character and one more. Example:
                    // narrow 2, wide 5, length 4 and Wlen 1 give 20 * 3 + 23 + 10 = 93.
                    dotWidth = (5 * dotNarrow + 2 * dotWide) * (length - Wlen) +
                        (4 * dotNarrow + 3 * dotWide) * Wlen +
                        dotNarrow * (length + 1);
                    break;
                case 7:
                    // Wlen characters count 9 narrow each and the rest count 18, plus 37 narrow in
                    // total for the fixed parts. Example: narrow 2, length 5 and Wlen 2 give 18 +
                    // 36 + 108 + 36 + 20 = 218.
                    dotWidth = 9 * dotNarrow + 9 * dotNarrow * Wlen + 9 * dotNarrow * 2 * (length - Wlen)
                        + 18 * dotNarrow + 10 * dotNarrow;
                    break;
                case 8:
                    // Example: narrow 2 and length 10 give 22 + 220 + 26 = 268.
                    dotWidth = 11 * dotNarrow + (11 * dotNarrow * length) +
                        13 * dotNarrow;
                    break;
            }

            return dotWidth;
        }


        /// <summary>
        /// Picks the narrow element size n from 1 to 6 that gives the widest bar code not over
        /// WidthMax dots. It returns that size in pn1 and its width in TrueWidth. Only RotateType 1
        /// to 4 are accepted; any other value returns false and leaves both outputs as they were.
        /// </summary>
        private bool GetBarCodeWidth(int BarCodeType, int RotateType, long length, long Wlen, int WidthMax, ref long TrueWidth, ref byte pn1, int Text)
        {
            long n;
            long dwWidth;
            long tmpdotWidth;

            long SaveLowest = 0;
            long SaveLowestWidth = 0;
            long HighestL = 0;
            long HighestH = 0;
            int fRot;

            long BestNo;
            long TmpdotWidth;

            switch (RotateType)
            {
                case 1:
                case 4:
                    fRot = 0;
                    break;
                case 2:
                case 3:
                    fRot = 1;
                    break;
                default:
                    return false;
            }

            BestNo = 0;
            TmpdotWidth = 0;
            for (n = 1; n <= 6; n++)
            {
                switch (BarCodeType)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 7:
                    case 8:
                        // These types need no wide size, so 0 is passed for it.
                        dwWidth = GetBarCodeWidthDot(BarCodeType, (int)length, (int)n, 0, (int)Wlen, fRot);
                        // The n = 2 result is kept as the fallback used after the loop.
                        if (n == 2)
                        {
                            SaveLowest = n;
                            SaveLowestWidth = dwWidth;
                        }
                        // Strictly greater keeps the first n that reaches a given width. Example:
                        // type 0 with WidthMax 250 gives 95 for n = 1, 190 for n = 2 and 285 for n
                        // = 3, which is too wide, so n = 2 wins.
                        if (dwWidth <= WidthMax && dwWidth > TmpdotWidth)
                        {
                            BestNo = n;
                            TmpdotWidth = dwWidth;
                        }
                        continue;
                    case 4:
                    case 5:
                    case 6:
                        break;
                    // Unknown types skip all work, so BestNo and the fallback both stay 0 and the
                    // method returns true with pn1 and TrueWidth set to 0.
                    default:
                        continue;
                }

                // Types 4 to 6 use one fixed wide size per n (3, 5, 9, 11, 14, 18); the inner loop
                // runs once because its low and high bounds are equal.
                switch (n)
                {
                    case 1:
                        HighestL = 3;
                        HighestH = 3;
                        break;
                    case 2:
                        HighestL = 5;
                        HighestH = 5;
                        break;
                    case 3:
                        HighestL = 9;
                        HighestH = 9;
                        break;
                    case 4:
                        HighestL = 11;
                        HighestH = 11;
                        break;
                    case 5:
                        HighestL = 14;
                        HighestH = 14;
                        break;
                    case 6:
                        HighestL = 18;
                        HighestH = 18;
                        break;
                }

                for (tmpdotWidth = HighestL; tmpdotWidth <= HighestH; tmpdotWidth++)
                {
                    dwWidth = GetBarCodeWidthDot(BarCodeType, (int)length, (int)n, (int)tmpdotWidth, (int)Wlen, fRot);
                    if (n == 2)
                    {
                        SaveLowest = n;
                        SaveLowestWidth = dwWidth;
                    }
                    if (dwWidth <= WidthMax && dwWidth > TmpdotWidth)
                    {
                        BestNo = n;
                        TmpdotWidth = dwWidth;
                    }
                }
            }

            // Nothing fit, so n = 2 is used even though it is wider than WidthMax. Example: type 0
            // with WidthMax 80 gives pn1 2 and TrueWidth 190.
            if (BestNo == 0)
            {
                BestNo = SaveLowest;
                TmpdotWidth = SaveLowestWidth;
            }
            else
            {
                if (BarCodeType == 0 ||
                    BarCodeType == 1 ||
                    BarCodeType == 2 ||
                    BarCodeType == 3 ||
                    BarCodeType == 7)
                {
                    // For types 0 to 3 and 7, n = 1 is kept only when Text is 1; otherwise it is
                    // raised to 2. Example: type 0 with WidthMax 150 fits only n = 1 (95 dots), so
                    // unless Text is 1 the result becomes n = 2 and 190.
                    if (Text != 1)
                    {
                        if (BestNo == 1)
                        {
                            BestNo = SaveLowest;
                            TmpdotWidth = SaveLowestWidth;
                        }
                    }
                }
            }

            TrueWidth = TmpdotWidth;
            pn1 = (byte)BestNo;
            return true;
        }

        /// <summary>
        /// Appends token 109 with no payload. AddCenterToken and AddLeftToken do the same with 114
        /// and 158. All three append at the end of the list, unlike MACRO_MAKETOKEN.
        /// </summary>
        private void AddRightToken(SENDTOKEN pSendData)
        {
            TOKEN pToken = new TOKEN();
            pToken.Token = 109;
            pSendData.TokenListAllDataSize += pToken.lDataLen;
            pSendData.TokenList.Add(pToken);
        }
        //*******************************
        //	centering setting
        //*******************************
        private void AddCenterToken(SENDTOKEN pSendData)
        {
            TOKEN pToken = new TOKEN();
            pToken.Token = 114;
            pSendData.TokenListAllDataSize += pToken.lDataLen;
            pSendData.TokenList.Add(pToken);
        }
        private void AddLeftToken(SENDTOKEN pSendData)
        {
            TOKEN pToken = new TOKEN();
            pToken.Token = 158;
            pSendData.TokenListAllDataSize += pToken.lDataLen;
            pSendData.TokenList.Add(pToken);
        }


        /// <summary>
        /// Copies pSrc into pDest and, outside bit-image blocks, drops the 0x0D of each 0x0D 0x0A
        /// pair while keeping the 0x0A and any lone 0x0D. Blocks that start with ESC '|' digits 'E'
        /// are copied untouched, so their binary payload is not altered. The result is never longer
        /// than pSrc, so lasttxt can have the same size.
        /// </summary>
        private void ConvertCRCode(byte[] pSrc, ref byte[] pDest)
        {
            long SrcLength = pSrc.Length;
            byte[] lasttxt = null;
            long i = 0;
            int j = 0;
            bool fESC = false;
            long Length = 0;
            long ESCidx = 0;
            long k = 0;

            lasttxt = new byte[pSrc.Length];

            i = 0;
            j = 0;
            for (; i < SrcLength; i++)
            {
                fESC = false;
                // Graphic Command Search
                if (pSrc[i] == 0x1B)
                {
                    if (i + 1 < SrcLength)
                    {
                        if (pSrc[i + 1] == '|')
                        {
                            // How much is after |?
                            ESCidx = 1;
                            // ESCidx counts the '|' and then each digit, while Length collects the
                            // digits as a number: the count of payload bytes copied below.
                            Length = 0;
                            while (true)
                            {
                                if (i + 1 + ESCidx >= SrcLength)
                                {
                                    break;
                                }
                                if ((pSrc[i + 1 + ESCidx] < '0') || (pSrc[i + 1 + ESCidx] > '9'))
                                {
                                    break;
                                }
                                Length = Length * 10 + (pSrc[i + 1 + ESCidx] - '0');
                                ESCidx++;
                            }
                            // If not less than 2 digits, process as bit image
                            if ((i + 1 + ESCidx < SrcLength) && (ESCidx >= 2) && (pSrc[i + 1 + ESCidx] == 'E'))
                            {
                                // Reaching here needs at least one digit (ESCidx is the '|' plus
                                // the digits) followed by an 'E'; this step counts the 'E'.
                                // Without a match, the ESC is copied as plain data below.
                                ESCidx++;
                                fESC = true;
                                // The copy covers ESC, '|', the digits, 'E' and Length payload
                                // bytes. Example: ESC '|' '3' 'E' followed by 3 bytes gives Length
                                // 3 and ESCidx 3, so 3 + 1 + 1 + 2 = 7 bytes. A payload cut short
                                // stops at the end of pSrc.
                                for (k = 0; k < Length + 1 + 1 + (ESCidx - 1); k++)
                                {
                                    if (i >= SrcLength)
                                    {
                                        break;
                                    }
                                    lasttxt[j] = pSrc[i];
                                    j++;
                                    i++;
                                }
                            }
                        }
                    }
                    if (fESC == true)
                    {
                        // i already points past the block, so stepping back once offsets the
                        // loop's i++.
                        i--;
                        continue;
                    }
                }
                // A CR is skipped only when the next byte is LF, so a CR in the last position is
                // kept.
                if (pSrc[i] == 0x0d && i + 1 < SrcLength && pSrc[i + 1] == 0x0a)
                {
                    // Nothing
                }
                else
                {
                    lasttxt[j++] = pSrc[i];
                }
            }
            // The result is trimmed to the bytes written, so any 0x00 in the data, including
            // inside bit-image payload, is kept.
            pDest = lasttxt.Take(j).ToArray();

        }

        /// <summary>
        /// Wraps Shift_JIS double-byte runs in 0x1C 0x26 ... 0x1C 0x2E so that the printer treats
        /// them as kanji. A run opens before the first lead byte and closes before the next single
        /// byte, or at the end. The output buffer is sized from the input so that the converted
        /// text, including the added framing bytes, always fits.
        /// </summary>
        private void ConvertKANJI(byte[] pSrc, ref byte[] pDest)
        {
            long SrcLength = pSrc.Length;

            int i = 0;
            int j = 0;
            byte[] lasttxt = new byte[pSrc.Length * 5 + 4];

            bool bMBCS = false;

            ushort wMBCS;
            ushort wUJISScode;

            long Length = 0;
            long ESCidx = 0;
            long k = 0;

            bMBCS = false;
            i = 0;
            j = 0;
            while (i < SrcLength)
            {
                var fESC = false;
                // Graphic Command Search
                if (pSrc[i] == 0x1B)
                {
                    // The strict test keeps pSrc[i + 1] inside the data, as in ConvertCRCode.
                    if (i + 1 < SrcLength)
                    {
                        if (pSrc[i + 1] == '|')
                        {
                            // How much is after |?
                            ESCidx = 1;
                            Length = 0;
                            while (true)
                            {
                                if (i + 1 + ESCidx >= SrcLength)
                                {
                                    break;
                                }
                                if ((pSrc[i + 1 + ESCidx] < '0') || (pSrc[i + 1 + ESCidx] > '9'))
                                {
                                    break;
                                }
                                Length = Length * 10 + (pSrc[i + 1 + ESCidx] - '0');
                                ESCidx++;
                            }
                            // If not less than 2 digits, process as bit image
                            if ((i + 1 + ESCidx < SrcLength) && (ESCidx >= 2) && (pSrc[i + 1 + ESCidx] == 'E'))
                            {
                                ESCidx++;
                                fESC = true;
                                for (k = 0; k < Length + 1 + 1 + (ESCidx - 1); k++)
                                {
                                    if (i >= SrcLength) break;
                                    lasttxt[j] = pSrc[i];
                                    j++;
                                    i++;
                                }
                            }
                        }
                    }
                    // Bit-image blocks are copied unchanged, as in ConvertCRCode. Here i is
                    // advanced by hand, so continue needs no step back, and CR LF pairs are not
                    // removed in this method.
                    if (fESC)
                    {
                        continue;
                    }
                }

                // lead byte?
                if (_ismbblead(pSrc[i]))
                {
                    // A run is opened only once, so consecutive double-byte characters share one
                    // 0x1C 0x26 prefix.
                    if (bMBCS == false)
                    {
                        lasttxt[j] = 0x1c;
                        j++;
                        lasttxt[j] = 0x26;
                        j++;
                        bMBCS = true;
                    }
                    if (i + 1 < SrcLength)
                    {
                        wMBCS = (ushort)(((pSrc[i] << 8) & 0xff00) | (pSrc[i + 1] & 0x00ff));

                        // Codes in these ranges are not converted to JIS. Their two Shift_JIS
                        // bytes are sent as they are between 0x1C 0x43 1 and 0x1C 0x43 0 (0x43 is
                        // 'C'), eight bytes in all.
                        if (((wMBCS >= 0xed40) && (wMBCS <= 0xedfc)) || ((wMBCS >= 0xee40) && (wMBCS <= 0xeefc)) || ((wMBCS >= 0xfa40) && (wMBCS <= 0xfafc)) || ((wMBCS >= 0xfb40) && (wMBCS <= 0xfbfc)) || ((wMBCS >= 0xfc40) && (wMBCS <= 0xfc4b)))
                        {
                            lasttxt[j] = 0x1c;
                            lasttxt[j + 1] = 0x43;
                            lasttxt[j + 2] = 1;
                            lasttxt[j + 3] = (byte)(wMBCS >> 8);
                            lasttxt[j + 4] = (byte)(wMBCS & 0xff);
                            i += 2;
                            j += 5;
                            lasttxt[j] = 0x1c;
                            lasttxt[j + 1] = (byte)'C';
                            lasttxt[j + 2] = 0;
                            j += 3;
                        }
                        else
                        {
                            // Other pairs go through Sjis2Jis. For a lead byte from 0xF0 to 0xFC
                            // outside the ranges above, that call returns the pair unchanged.
                            wUJISScode = _mbcjmstojis(wMBCS);
                            lasttxt[j] = (byte)(wUJISScode >> 8);
                            lasttxt[j + 1] = (byte)(wUJISScode & 0xff);

                            i += 2;
                            j += 2;
                        }
                    }
                    else
                    {
                        // A lead byte in the last position has no partner and is copied raw; the
                        // run stays open and is closed after the loop.
                        lasttxt[j] = pSrc[i];
                        j++;
                        i++;
                    }
                }
                else
                {
                    // A single-byte character first closes an open run with 0x1C 0x2E, then is
                    // copied.
                    if (bMBCS)
                    {
                        lasttxt[j] = 0x1C;
                        j++;
                        lasttxt[j] = 0x2E;
                        j++;
                        bMBCS = false;
                    }
                    lasttxt[j] = pSrc[i];
                    j++;
                    i++;
                }
            }
            if (bMBCS == true)
            {
                lasttxt[j] = 0x1C;
                j++;
                lasttxt[j] = 0x2E;
                j++;
            }

            // Only the j bytes written are returned, not the whole oversized buffer.
            byte[] tmp = new byte[j];
            int index = 0;
            for (; index < j; index++)
            {
                tmp[index] = lasttxt[index];
            }
            pDest = tmp;
            return;
        }


        /// <summary>
        /// Splits the 16-bit code into its high and low bytes, converts the pair with Sjis2Jis and
        /// joins the result again with the first byte high. Example: 0x889F becomes 0x3021.
        /// </summary>
        private static ushort _mbcjmstojis(ushort wSJIS)
        {
            ushort wJIS;
            var sjis = new byte[] { (byte)(wSJIS >> 8), (byte)(wSJIS & 0xff) };
            var jis = Sjis2Jis(sjis);
            wJIS = (ushort)((jis[0] << 8) | jis[1]);
            return wJIS;
        }


        /// <summary>
        /// Shift_JIS  JIS X 0208
        /// </summary>
        /// <param name="targetbyte"></param>
        /// <returns></returns>
        public static byte[] Sjis2Jis(byte[] targetbyte)
        {
            // Converts each two-byte pair on its own, so the input must have even length; an odd
            // length throws before anything is converted. Pairs whose first byte is outside 0x81
            // to 0x9F and 0xE0 to 0xEF, or whose second byte is 0x00 or 0xFF, are copied
            // unchanged.
            if(targetbyte.Length % 2 != 0) {
                throw new Exception("Not divisible by two.");
            }
            List<byte[]> temp = new List<byte[]>();
            List<byte> result = new List<byte>();

            for(int i = 0; i < targetbyte.Length; i += 2) {
                temp.Add(new byte[] { targetbyte[i], targetbyte[i + 1] });
            }

            foreach(var t in temp) {
                if((t[0] >= 0x81 && t[0] <= 0x9F) || (t[0] >= 0xE0 && t[0] <= 0xEF)) {
                    if(t[1] != 0x00 && t[1] != 0xFF) {

                        int s1 = t[0];
                        int s2;
                        int s2a = 0x81;
                        int s2b = 0xC1;
                        int s2c = t[1];
                        int j2a = 0x21;

                        int j2b;

                        int j1i = 0x9F;
                        int j1f = 0xFF;
                        int j1a = 0x01;
                        int j1ex = 0x1e;


                        int j1a_diff1 = 0x9E;
                        int j1a_diff2 = 0x1F;
                        int j1a_diff3 = 0x60;
                        int j1a_diff4 = 0x20;
                        int j1a_diff5 = 0x7E;

                        // First JIS byte: lead bytes from 0xE0 use 0xC1 as their base and the
                        // others use 0x81, so each lead byte maps to two values starting at 0x21.
                        // Example: lead 0x88 gives (0x88 - 0x81) * 2 + 0x21 = 0x2F.
                        if (s1 >= s2b)
                        {
                            s2 = s1 - s2b;
                            s2 = s2 * 2;
                            s2 = s2 + j2a;
                        }
                        else
                        {
                            s2 = s1 - s2a;
                            s2 = s2 * 2;
                            s2 = s2 + j2a;
                        }
                        // A second byte of 0x9F or more selects the second of the two values, so
                        // 0x2F becomes 0x30 for 0x889F.
                        if (s2c >= j1i && s2c <= j1f)
                        {
                            s2++;
                        }
                        // Second bytes from 0x01 to 0x1E force the first JIS byte to 0xFF.
                        if (s2c >= j1a && s2c <= j1ex)
                        {
                            s2 = j1f;
                        }

                        // Second JIS byte: up to 0x7F subtract 0x1F, from 0x80 to 0x9E subtract
                        // 0x20, and from 0x9F upward subtract 0x7E. Examples: 0x40 gives 0x21,
                        // 0x80 gives 0x60 and 0x9F gives 0x21.
                        if (s2c <= j1a_diff1)
                        {
                            if (s2c - j1a_diff2 > j1a_diff3)
                            {
                                j2b = s2c - j1a_diff4;
                            }
                            else
                            {
                                j2b = s2c - j1a_diff2;
                            }
                        }
                        else
                        {
                            j2b = s2c - j1a_diff5;
                        }

                        // The casts keep only the low eight bits of each result.
                        byte jis1 = (byte)s2;
                        byte jis2 = (byte)j2b;

                        result.Add(jis1);
                        result.Add(jis2);
                        continue;
                    }
                }
                result.AddRange(t);
            }
            return result.ToArray();
        }


        /// <summary>
        /// #define _ismbblead(a)((((unsigned char)a)≥0x81 && ((unsigned char)a)≤0x9f) ||\
        ///                       (((unsigned char)a)≥0xe0 && ((unsigned char)a)≤0xfc))
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
		private bool _ismbblead(byte str)
        {
            // This lead range runs to 0xFC, wider than the 0xE0 to 0xEF range that Sjis2Jis
            // converts.
            if ((0x81 <= str && str <= 0x9F) || (0xE0 <= str && str <= 0xFC))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles only station 2: the receipt turn queue is handed to DestroySendToken, and the
        /// field is then set to null whatever that call leaves in the local copy. Any other station
        /// value does nothing.
        /// </summary>
        private void FlushTurnPrintQueue(int Station)
        {
            if (Station == 2)
            {
                SENDTOKEN _pRecTurnQueue = m_pRecTurnQueue;
                m_comm.DestroySendToken(ref _pRecTurnQueue);
                m_pRecTurnQueue = _pRecTurnQueue;
                m_pRecTurnQueue = null;
            }
            return;
        }
        /// <summary>
        /// Same as FlushTurnPrintQueue, but for the receipt page-mode queue.
        /// </summary>
        private void FlushPagePrintQueue(int Station)
        {
            if (Station == 2)
            {
                SENDTOKEN _pRecPageModeQueue = m_pRecPageModeQueue;
                m_comm.DestroySendToken(ref _pRecPageModeQueue);
                m_pRecPageModeQueue = _pRecPageModeQueue;
                m_pRecPageModeQueue = null;
            }
            return;
        }

        /// <summary>
        /// Moves the caller's tokens into the receipt turn queue. The queue gets a new list with
        /// the same tokens, then the caller's list is emptied and its size set to zero. The
        /// caller's SENDTOKEN is destroyed only when pIni.fLAN is false. Station is not read, and
        /// m_pRecTurnQueue must already be set.
        /// </summary>
        private int Entry90TurnPrint(int Station, SENDTOKEN pData)
        {
            m_pRecTurnQueue.TokenList = new List<TOKEN>(pData.TokenList);
            pData.TokenList.Clear();
            pData.TokenListAllDataSize = 0;

            if (pIni.fLAN == false)
            {
            m_comm.DestroySendToken(ref pData);
            }
            // Setting the parameter to null affects only this method's copy of the reference; the
            // caller still holds its object.
            pData = null;
            return 0;
        }
        /// <summary>
        /// Same move as the int overload of Entry90TurnPrint, but into the page-mode queue, and the
        /// caller's SENDTOKEN is always destroyed.
        /// </summary>
        private int EntryPageModePrint(int Station, SENDTOKEN pData)
        {
            m_pRecPageModeQueue.TokenList = new List<TOKEN>(pData.TokenList);
            pData.TokenList.Clear();
            pData.TokenListAllDataSize = 0;
            m_comm.DestroySendToken(ref pData);
            pData = null;

            return 0;
        }
        /// <summary>
        /// Finishes page mode for the receipt and returns 0 at once if page mode is not active on
        /// station 2. With fPrint false, the station 2 queue is destroyed and the mode ends.
        /// Otherwise the queue is sent, unless a transaction is open; in that case nothing happens,
        /// the queue and flag stay set, and 0 is returned.
        /// </summary>
        private int EndPageModePrint(int Station, bool fPrint, bool fProcMode, int prior, ref long plOutputID)
        {
            int rv = 0;

            if ((Station == 2) && (m_fRecPageModePrint == false))
            {
                return 0;
            }
            if (fPrint == false)
            {
                if (Station == 2)
                {
                    FlushPagePrintQueue(2);
                    m_fRecPageModePrint = false;
                }
                return 0;
            }

            if (m_fRecTransaction == false)
            {
                // Returns OutputDevice's result, -1 on failure or the status Output reported; the
                // queue reference is then dropped without calling DestroySendToken.
                rv = (int)OutputDevice(m_pRecPageModeQueue, fProcMode, prior, ref plOutputID);
                m_pRecPageModeQueue = null;
                m_fRecPageModePrint = false;
            }

            return rv;
        }
        /// <summary>
        /// Returns how many lines of the given spacing are needed to reach 96, rounded up. Spacing
        /// 24 gives 4, spacing 30 gives 96 / 30 = 3.2 and so 4, and spacing 32 gives 3. A spacing
        /// of 0 gives 0 instead of dividing by zero.
        /// </summary>
        private long GetRecLinesToPaperCut(long lRecLineSpacing)
        {
            long lRecLinesToPaperCut;

            if (lRecLineSpacing != 0)
            {
                if (96 % lRecLineSpacing == 0)
                {
                    lRecLinesToPaperCut = (long)((double)96 / lRecLineSpacing);
                }
                else
                {
                    // Adding 1.0 before truncation rounds every non-exact quotient up.
                    lRecLinesToPaperCut = (long)((double)96 / lRecLineSpacing + 1.0);
                }
            }
            else
            {
                lRecLinesToPaperCut = 0;
            }
            return lRecLinesToPaperCut;

        }
        /// <param name="Station"></param>
        internal void FlushTransactionQueue(int Station)
        {
            // Handles only station 2: the transaction queue field itself is passed by ref to
            // DestroySendToken and then set to null.
            if (Station == 2)
            {
                m_comm.DestroySendToken(ref m_pRecTranQueue);
                m_pRecTranQueue = null;
            }
        }
        /// <summary>
        /// Unlike the PrinterStation overload, which prepends, this replaces the transaction
        /// queue's list with a copy of the caller's tokens. It then empties the caller's list and
        /// always destroys it. Station is not read.
        /// </summary>
        internal int EntryTransaction(int Station, SENDTOKEN pData)
        {
            m_pRecTranQueue.TokenList = new List<TOKEN>(pData.TokenList);
            pData.TokenList.Clear();
            pData.TokenListAllDataSize = 0;
            m_comm.DestroySendToken(ref pData);
            pData = null;

            return 0;
        }

        /// <summary>
        /// Ends the receipt transaction and returns -1 when station 2 has no transaction open. With
        /// fPrint false, the queue is discarded and 0 is returned. Otherwise a non-empty queue is
        /// sent through OutputDevice and its result returned, while an empty one is destroyed and 0
        /// returned. For station 2, the queue and transaction flag are cleared afterwards.
        /// </summary>
        internal int EndTransaction(int Station, bool fPrint, bool fProcMode, int prior, ref long plOutputID)
        {
            int lReturn;
            SENDTOKEN pRecData = null;

            if ((Station == 2) && (m_fRecTransaction == false))
            {
                return -1;
            }

            if (fPrint == false)
            {
                // When ending halfway, flush the data in the queue
                if (Station == 2)
                {
                    FlushTransactionQueue(2);
                    m_fRecTransaction = false;
                }
                return 0;
            }

            // Only station 2 supplies data; pRecData stays null for any other station value.
            if (Station == 2)
            {
                pRecData = m_pRecTranQueue;
            }

            if (pRecData.TokenList.Count == 0)
            {
                // Do nothing if nothing is acquired during the transaction.
                FlushTransactionQueue(2);
                lReturn = 0;
            }
            else
            {
                lReturn = (int)OutputDevice(pRecData, fProcMode, prior, ref plOutputID);
            }

            // After sending, the queue reference is dropped here rather than passed to
            // DestroySendToken.
            if (Station == 2)
            {
                m_pRecTranQueue = null;
                m_fRecTransaction = false;
            }

            return lReturn;
        }
    }
}
