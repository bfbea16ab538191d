/*
 * Turns raw print data for a printer station into a token list, fills in each token's
 * escape-sequence bytes and tracks print attributes while doing so. ConvertStringToSendToken
 * creates the list. It adds setup tokens first, then the converted body, and attaches ESCCallBack
 * so the communication layer can later ask for a build (ESCCreate) or a commit (ESCCommit). Each
 * pass walks the list from its last element to its first, and ESC_ATTR carries attributes such as
 * rotation and bold from one token to the next. ValidateData and SetLogo run the same build pass
 * outside a print job, to check data or to keep logo bytes.
 */
using System;
using System.Linq;
using Microsoft.PointOfService;
using System.Linq.Expressions;

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// RJプリンター制御クラス
    /// </summary>
    public partial class RJDevice
    {
        private SENDTOKEN m_pRecTranQueue;               // set transaction data

        /// <summary>
        /// æ•°å€¤åˆ¤å®š
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal static bool isdigit(byte data)
        {
            // Builds the ten values 0x30 to 0x39, the ASCII codes of '0' to '9', and tests whether
            // the byte is one of them; for example 0x35 gives true and 0x41 gives false.
            int[] num = Enumerable.Range(0x30, 10).ToArray();
            bool retbool = num.Any(n => n == data);

            return retbool;
        }
        /// <summary>
        /// QR Code Version Table
        /// </summary>
        private readonly int[] QRcode_Version_Table = {
                        21, 25, 29, 33, 
                        37, 41, 45, 49,
                        53, 57, 61, 65,
                        69, 73, 77, 81,
                        85, 89, 93, 97,
                        101, 105, 109, 113,
                        117, 121, 125, 129,
                        133, 137, 141, 145,
                        149, 153, 157, 161,
                        165, 169, 173, 177
                };
        /// <summary>
        /// Holds four side lengths rising by 2 from 11, matching the Micro QR symbol sizes. The
        /// 40-entry table before it runs from 21 to 177 in steps of 4, one entry per QR version,
        /// where version n has 17 + 4n modules.
        /// </summary>
        private readonly uint[] UQRcode_Version_Table = {
                        11, 13, 15, 17
                };

        /// <summary>
        /// DataMatrix SizeTable #8x18 W,H,Data,Check,1ZigCounts
        /// </summary>
        internal static long[][] DMMatrix =  {
                            new long[]{  8,  18,   10,    6,    5 },
                            new long[]{  8,  32,   20,   13,   10 },
                            new long[]{ 10,  10,    6,    3,    1 },
                            new long[]{ 12,  12,   10,    6,    5 },
                            new long[]{ 12,  26,   32,   22,   16 },
                            new long[]{ 12,  36,   44,   31,   22 },
                            new long[]{ 14,  14,   16,   10,    8 },
                            new long[]{ 16,  16,   24,   16,   12 },
                            new long[]{ 16,  36,   64,   46,   32 },
                            new long[]{ 16,  48,   98,   46,   32 },
                            new long[]{ 18,  18,   36,   25,   18 },
                            new long[]{ 20,  20,   44,   31,   22 },
                            new long[]{ 22,  22,   60,   43,   30 },
                            new long[]{ 24,  24,   72,   52,   30 },
                            new long[]{ 26,  26,   88,   64,   44 },
                            new long[]{ 32,  32,  124,   91,   62 },
                            new long[]{ 36,  36,  172,  126,   62 },
                            new long[]{ 40,  40,  228,  169,  112 },
                            new long[]{ 44,  44,  288,  213,  112 },
                            new long[]{ 48,  48,  348,  258,  112 },
                            new long[]{ 52,  52,  408,  304,  202 },
                            new long[]{ 64,  64,  560,  418,  278 },
                            new long[]{ 72,  72,  736,  539,  278 },
                            new long[]{ 80,  80,  912,  682,  454 },
                            new long[]{ 88,  88, 1152,  862,  454 },
                            new long[]{ 96,  96, 1392, 1036,  454 },
                            new long[]{104, 104, 1632, 1222,  814 },
                            new long[]{120, 120, 2100, 1573, 1048 },
                            new long[]{132, 132, 2608, 1954, 1032 },
                            new long[]{144, 144, 3116, 2335, 1556 }
                            };
        // A:10 / 10     A:16 / 36
        // A:14 / 14     A:16 / 48
        // A:18 / 18
        // A:22 / 22

        private PosPrinterService m_pPosPrinter;   // POSPrinterService
        private CommDevice m_comm;          //  Communication class
        private CommDeviceLAN m_commLAN;
        /// <summary>
        /// Its fFuncMultifont flag decides whether italic, strike-out, multi-font and color tokens
        /// get built or committed at all.
        /// </summary>
        private DorteTor.PointOfService.PosPrinterSO.INI_INF pIni;
        private string[] m_FontListFields;

        /// <summary>
        /// RJ-Device class initialization
        /// </summary>
        /// <param name="pps"></param>
        /// <param name="Ini"></param>
        /// <param name="pCommDevice"></param>
        public RJDevice(PosPrinterService pps, DorteTor.PointOfService.PosPrinterSO.INI_INF Ini, CommDevice pCommDevice, CommDeviceLAN pCommDeviceLAN)
        {
            // Keeps the service, the configuration and both communication objects, then resets
            // receipt state: font size number 1, no rotation, no transaction, turn or page-mode
            // queue, no logo data, and the starting QR, PDF417 and DataMatrix settings.
            m_pPosPrinter = pps;
            m_comm = pCommDevice;
            m_commLAN = pCommDeviceLAN;
            pIni = Ini;
            this.m_RecFontSizeNo = 1;
            this.m_fRecRotate = false;
            this.m_pRecTranQueue = null;      //  save Transaction data
            this.m_fRecTransaction = false;   // mode transaction :false
            this.m_iLogoSetFlag = 0;
            this.m_pTopLogoData = null;
            this.m_TopLogoDataLength = 0;
            this.m_pBottomLogoData = null;
            this.m_BottomLogoDataLength = 0;
            this.m_pRecTurnQueue = null;      //  save turn data
            this.m_fRecTurnPrint = false;
            this.m_fRec180TurnPrint = false;
            this.m_fRecTurnLeft = false;      // Default CCW (ä¸‹å‘ããŒããªæ–¹å›ž)
            this.m_pRecPageModeQueue = null;  //  pagemodedata
            this.m_fRecPageModePrint = false;
            this.m_fBitmapTurnLeft = false;    // Default CCW (ä¸‹å‘ããŒããªæ–¹å›ž)
            this.m_fBitmap180TurnPrint = false;
            this.m_fBitmapTurnPrint = false;
            this.m_QRErrorLV = 0;
            this.m_MicorQRErrorLV = 0;
            this.m_PDFErrorLV = 1;
            this.m_PDFSize = 3;
            this.m_PDFMode = 0;
            this.m_DMVHSize = 0;
            this.m_FontNo = 1;
        }
        /// <summary>
        ///	_VALIDATEDATA
        /// </summary>
        /// <param name="station"></param>
        /// <param name="pData"></param>
        /// <returns></returns>
        internal int ValidateData(PrinterStation station, byte[] pData)
        {
            // Builds the data exactly as a normal job would (no transparency bits, not immediate)
            // so that every token gets its final form before it is checked.
            SENDTOKEN pSendData;
            TOKEN pToken;
            ESC_ATTR attr = new ESC_ATTR();
            int retVal, rc = 0;
            // Convert String To Token
            pSendData = this.ConvertStringToSendToken(station, pData, ESCCallBack, this, 0,
                                        false);
            // Create ESC-Token
            this.ESCCreate(pSendData);
            pSendData.TokenListAllDataSize = 0;
            // Checks tokens from the end of the list to the front and keeps the highest code, so
            // the worst problem found decides the result.
            for (int i = pSendData.TokenList.Count - 1; i >= 0; i--) {
                pToken = pSendData.TokenList[i];
                retVal = TokenValidateCheck(station, pToken);
                if (retVal > rc)
                    rc = retVal;
            }
            m_comm.DestroySendToken(ref pSendData);
            // Checks the raw input bytes as well, after the token list is destroyed; the larger of
            // the two codes is returned.
            retVal = ReturnCodeValidateCheck(pData);
            if (retVal > rc) rc = retVal;
            return rc;
        }
        /// <summary>
        /// RestorePrinter(Printer spooling resume)
        /// </summary>
        /// <param name="station"></param>
        /// <param name="fEnabled"></param>
        /// <returns></returns>
        public long RestorePrinter(bool fEnabled)
        {
            // Passes straight to the communication device and returns its result unchanged.
            return m_comm.RestorePrinter(fEnabled);
        }
        /// <summary>
        /// SetTypeFace(Set ideographic font)             
        /// </summary>
        /// <param name="station"></param>
        /// <param name="fEnabled">font name</param>
        /// <returns></returns>
        /// 
        public long SetFontTypefaceList(string data)
        {
            string[] Fileds = data.Split(',');
            // Hands the whole comma-separated string to the communication device, not the split
            // parts, and returns its result.
            return m_comm.SetFontTypeFaceList(data);;
        }

        #region ESCComma
        /// <summary>
        /// The callback stored in each SENDTOKEN and called from the communication layer; it works
        /// on the RJDevice held in Data.pObject, not on this instance, and always returns 0.
        /// </summary>
        public int ESCCallBack(int Action, SENDTOKEN Data)
        {
            // pObject must hold an RJDevice, as ConvertStringToSendToken sets it; any other object
            // makes this cast throw InvalidCastException.
            RJDevice device = (RJDevice)Data.pObject;

            // Action 1 asks for the escape bytes to be built; every other value is treated as a
            // commit of the sent data.
            if (Action == 1)
            {
                device.ESCCreate(Data);
            }
            else
            {
                device.ESCCommit(Data);
            }

            return 0;
        }
        /// <summary>
        /// ESCCommit
        /// </summary>
        /// <param name="pData"></param>
        private void ESCCommit(SENDTOKEN pData)
        {
            TOKEN pToken;
            ESC_ATTR attr = new ESC_ATTR();
            PosPrinterService pps = m_pPosPrinter;
            // Commits the attribute changes of data that has been sent, without rebuilding any
            // bytes, and recomputes the total data size.
            attr.Station = (int)pData.Station;

            if (pData.Station == PrinterStation.Receipt)
            {
                // Only the receipt station starts from the device's saved rotation; other stations
                // start with the ESC_ATTR default.
                attr.fRotate = m_fRecRotate;
            }
            pData.TokenListAllDataSize = 0;
            // Walks from the end of the list to the front, the same order ESCCreate uses, so
            // rotate tokens take effect in the order they were built.
            for (int i = pData.TokenList.Count - 1; i >= 0; i--)
            {
                pToken = pData.TokenList[i];
                CommitPrinterMode(pToken, ref attr);
                pData.TokenListAllDataSize += pToken.lDataLen;
            }
            // Saving the final rotation means the next job on the receipt station starts rotated
            // if this data left rotation on.
            if (pData.Station == PrinterStation.Receipt)
            {
                m_fRecRotate = attr.fRotate;
            }
        }
        /// <summary>
        /// BuildESC(Common Escape sequence)
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// 
        private void BuildESC(TOKEN pToken, ref ESC_ATTR attr)
        {
            // Dispatches one token to its builder, which can fill pData and lDataLen and update
            // attr. Token types with an empty case, and any type not listed, keep the data they
            // already have.
            switch (pToken.Token)
            {
                case PT.ESCHeader:
                    ESCHeader(pToken, ref attr);
                    break;
                case PT.ESCTurnPrintHeader:
                    ESCTurnPrintHeader(pToken, ref attr);
                    break;
                case PT.ESCTrailer:
                    break;
                case PT.ESCTopLogo:
                    ESCTopLogo(pToken, ref attr);
                    break;
                case PT.ESCBottomLogo:
                    ESCBottomLogo(pToken, ref attr);
                    break;
                case PT.ESCBold:
                    ESCBold(pToken, ref attr, true);
                    break;
                case PT.ESCNOBold:
                    ESCBold(pToken, ref attr, false);
                    break;
                // Setting lDataLen to 0 leaves the token in the list but stops it adding any bytes
                // to the output or to the total size.
                case PT.ESCCharacterSet:
                    pToken.lDataLen = 0;
                    break;

                case PT.ESCItalic:
                    // When multi-font support is off, italic tokens are emptied. Strike-out and
                    // color tokens are instead left as they are.
                    if (pIni.fFuncMultifont)
                        ESCItalic(pToken, ref attr, true);
                    else
                        pToken.lDataLen = 0;
                    break;
                case PT.ESCNOItalic:
                    if (pIni.fFuncMultifont)
                        ESCItalic(pToken, ref attr, false);
                    else
                        pToken.lDataLen = 0;
                    break;
                case PT.ESCStrikeOut:
                    if (pIni.fFuncMultifont)
                        ESCStrikeOut(pToken, ref attr, true);
                    break;
                case PT.ESCNOStrikeOut:
                    if (pIni.fFuncMultifont)
                        ESCStrikeOut(pToken, ref attr, false);
                    break;
                case PT.ESCRed:
                    ESCRed(pToken, ref attr);
                    break;
                case PT.ESCReverse:
                    ESCReverse(pToken, ref attr, true);
                    break;
                case PT.ESCNOReverse:
                    ESCReverse(pToken, ref attr, false);
                    break;
                case PT.ESCLeftJust:
                    ESCLeft(pToken, ref attr);
                    break;
                case PT.ESCRightJust:
                    ESCRight(pToken, ref attr);
                    break;
                case PT.ESCBoldFont:
                    ESCWHNormal(pToken, ref attr);
                    break;
                case PT.ESCWDouble:
                    ESCWDouble(pToken, ref attr);
                    break;
                case PT.ESCHDouble:
                    ESCHDouble(pToken, ref attr);
                    break;
                case PT.ESCWHDouble:
                    ESCWHDouble(pToken, ref attr);
                    break;
                case PT.ESCCenter:
                    ESCCenter(pToken, ref attr);
                    break;
                case PT.ESCNormal:
                    ESCNormal(pToken, ref attr);
                    break;
                case PT.ESCCutPaper:
                    ESCCutPaper(pToken, ref attr);
                    break;
                case PT.ESCFeedCut:
                    ESCFeedCut(pToken, ref attr);
                    break;
                // Multi-font tokens are emptied when multi-font support is off and built
                // otherwise.
                case PT.ESCMultiFont:
                    if (!pIni.fFuncMultifont)
                        pToken.lDataLen = 0;
                    else
                        ESCMultiFont(pToken, ref attr);
                    break;
                case PT.ESCTypeFont:
                    pToken.lDataLen = 0;
                    break;
                case PT.ESCDefined:
                    pToken.lDataLen = 0;
                    break;
                case PT.ESCEscBitmap:
                    ESCBitmap(pToken, ref attr);
                    break;
                case PT.ESCLineFeed:
                    ESCLineFeed(pToken, ref attr);
                    break;
                case PT.ESCUnitFeed:
                    ESCUnitFeed(pToken, ref attr);
                    break;
                case PT.ESCUnderLine:
                    ESCUnderLine(pToken, ref attr);
                    break;
                case PT.ESCReceipt:
                    pToken.lDataLen = 0;
                    break;
                case PT.ESCWRate:
                    ESCWrate(pToken, ref attr);
                    break;
                case PT.ESCHRate:
                    ESCHrate(pToken, ref attr);
                    break;
                case PT.ESCPrintableCollect:
                    break;
                case PT.ESCStandard:
                    break;
                case PT.ESCRotate:
                    ESCRotate(pToken, ref attr);
                    break;
                case PT.ESCTransaction:
                    break;
                case PT.ESCLeftTurnPrint:
                    ESCLeftTurnPrint(pToken, ref attr);
                    break;
                case PT.ESCRightTurnPrint:
                    ESCRightTurnPrint(pToken, ref attr);
                    break;
                case PT.ESCTurnTrailer:
                    ESCTurnTrailer(pToken, ref attr);
                    break;
                case PT.ESCCR:
                    ESCCR(pToken, ref attr);
                    break;
                case PT.ESCPageModePrint:
                    ESCPageModePrint(pToken, ref attr);
                    break;
                case PT.ESCPageTrailer:
                    ESCPageTrailer(pToken, ref attr);
                    break;
                case PT.ESCQRCode:
                    break;
                case PT.ESCGDIBitmap:
                    break;
                case PT.ESCPDF417:
                    break;
                case PT.ESCColor:
                    if (pIni.fFuncMultifont)
                        ESCColor(pToken, ref attr);
                    break;
                // Black color, color off, reset and reset off tokens always become empty, whatever
                // the multi-font setting.
                case PT.ESCColorBlack:
                case PT.ESCNOColor:
                    pToken.lDataLen = 0;
                    break;
                case PT.ESCReset:
                case PT.ESCNOReset:
                    pToken.lDataLen = 0;
                    break;
                case PT.ESCLineSpacing:
                    ESCLineSpacing(pToken, ref attr);
                    break;
                case PT.ESCTurnLineSpacing:
                    ESCTurnLineSpacing(pToken, ref attr);
                    break;
                case PT.ESCLineFontSizeNo:
                    ESCFontSizeNo(pToken, ref attr);
                    break;
                case PT.ESCRecLetterQuality:
                    ESCRecLetterQuality(pToken, ref attr);
                    break;
                case PT.ESCChangeCharacterSet:
                    ESCCharacterSet(pToken, ref attr);
                    break;
                case PT.ESCBitmapPrintMode:
                    break;
                case PT.ESCBarCode:
                    break;
                case PT.ESCPageModeOrigin:
                    ESCPageModePrintArea(pToken, ref attr);
                    break;
                case PT.ESCPageRotate180:
                    ESCPageRotate(pToken, ref attr);
                    break;
                case PT.ESCPageModeVertical:
                    ESCPageVertical(pToken, ref attr);
                    break;
                case PT.ESCPageModeHorizontal:
                    ESCPageHorizontal(pToken, ref attr);
                    break;
                case PT.ESCShift:
                    break;
                case PT.ESCGS1DataBarExStackedOmnidirectional:
                    break;
            }
        }
        /// <summary>
        /// Print mode setting
        /// </summary>
        /// <param name="station"></param>
        /// <param name="fEnabled"></param>
        /// <returns></returns>
        private int CommitPrinterMode(TOKEN pToken, ref ESC_ATTR attr)
        {
            // Only bold, italic (when multi-font is on), reverse and rotate change attr here.
            // Every other token type is left alone, and the method always returns 0.
            switch (pToken.Token)
            {
                case PT.ESCTrailer:
                    break;
                case PT.ESCTopLogo:
                    break;
                case PT.ESCBottomLogo:
                    break;
                case PT.ESCBold:
                    attr.fBold = true;
                    break;
                case PT.ESCNOBold:
                    attr.fBold = false;
                    break;
                case PT.ESCCharacterSet:
                    break;
                case PT.ESCItalic:
                    if (pIni.fFuncMultifont)
                        attr.fItalic = true;
                    break;
                case PT.ESCNOItalic:
                    if (pIni.fFuncMultifont)
                        attr.fItalic = false;
                    break;
                case PT.ESCRed:
                    break;
                case PT.ESCReverse:
                    attr.fReverse = true;
                    break;
                case PT.ESCNOReverse:
                    attr.fReverse = false;
                    break;
                case PT.ESCRightJust:
                    break;
                case PT.ESCBoldFont:
                    break;
                case PT.ESCWDouble:
                    break;
                case PT.ESCHDouble:
                    break;
                case PT.ESCWHDouble:
                    break;
                case PT.ESCCenter:
                    break;
                case PT.ESCNormal:
                    break;
                case PT.ESCCutPaper:
                    break;
                case PT.ESCFeedCut:
                    break;
                case PT.ESCMultiFont:
                    break;
                case PT.ESCTypeFont:
                    break;
                case PT.ESCDefined:
                    break;
                case PT.ESCEscBitmap:
                    break;
                case PT.ESCLineFeed:
                    break;
                case PT.ESCUnitFeed:
                    break;
                case PT.ESCUnderLine:
                    break;
                case PT.ESCReceipt:
                    break;
                case PT.ESCWRate:
                    break;
                case PT.ESCHRate:
                    break;
                case PT.ESCPrintableCollect:
                    break;
                case PT.ESCStandard:
                    break;
                case PT.ESCRotate:
                    // Any nonzero parameter turns rotation on and 0 turns it off; for example
                    // TokenParm 1 gives true.
                    attr.fRotate = pToken.TokenParm != 0;
                    break;
                case PT.ESCLeftTurnPrint:
                    break;
                case PT.ESCRightTurnPrint:
                    break;
                case PT.ESCTurnTrailer:
                    break;
                case PT.ESCCR:
                    break;
                case PT.ESCPDF417:
                    break;
                case PT.ESCColor:
                    break;
                case PT.ESCColorBlack:
                case PT.ESCNOColor:
                    break;
                case PT.ESCReset:
                case PT.ESCNOReset:
                    break;
                case PT.ESCGS1DataBarExStackedOmnidirectional:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Create ESC sequence
        /// </summary>
        /// <param name="pData"></param>
        /// <returns></returns>
        internal void ESCCreate(SENDTOKEN pData)
        {
            ESC_ATTR attr = new ESC_ATTR();
            PosPrinterService pps = m_pPosPrinter;
            // Non-receipt stations start from an ESC_ATTR that only has Station set.
            attr.Station = (int)pData.Station;

            // The receipt attributes are seeded from the service's current properties and this
            // device's saved font size and rotation, so the builders see the state the printer is
            // already in.
            if (pData.Station == PrinterStation.Receipt)
            {
                attr.CharacterSet = pps.CharacterSet;
                attr.FontSizeNo = m_RecFontSizeNo;
                attr.bLineSpacing = (byte)pps.RecLineSpacing;
                attr.fRotate = m_fRecRotate;
                attr.isTurnRightOrLeft = false;
                attr.isTranAndRotate90 = false;
                attr.RecLetterQuality = pps.RecLetterQuality;
                attr.fRec2Color = pps.CapRec2Color;
                attr.fPageTurn = false;
            }

            pData.TokenListAllDataSize = 0;
            // Reversing lets the foreach visit tokens from the last to the first, the same order
            // the index-based loops elsewhere use.
            pData.TokenList.Reverse();
            foreach (TOKEN token in pData.TokenList)
            {
                BuildESC(token,ref attr);
                // Adds the length after BuildESC runs, so tokens that BuildESC empties or fills
                // are counted by their final size.
                pData.TokenListAllDataSize += token.lDataLen;
            }
            // Restores the original list order, because later code indexes the list from its end.
            pData.TokenList.Reverse();
        }

        /// <summary>
        /// Build sendtoken
        /// </summary>
        /// <param name="station"></param>
        /// <param name="fEnabled"></param>
        /// <returns></returns>
        public SENDTOKEN ConvertStringToSendToken(PrinterStation Station, byte[] pData, 
                    pfuncESCCallBack pfuncESCCallBack, RJDevice pObject, byte bTransparent, bool fImmidiate) 
        {
            // The send token is created with the callback and object, and both are set again on
            // the finished token before it is returned.
            SENDTOKEN pToken = m_comm.MakeSendToken(Station, pObject, pfuncESCCallBack);

            // Turn printing, or page mode printing top-to-bottom or bottom-to-top, gets the
            // turn-print header and turn line spacing unless fImmidiate is set; everything else
            // gets the normal header and line spacing.
            if( (m_fRecTurnPrint && !fImmidiate) || 
                (m_fRecPageModePrint && (m_pPosPrinter.PageModePrintDirection == PageModePrintDirection.TopToBottom) && !fImmidiate) ||
                (m_fRecPageModePrint && (m_pPosPrinter.PageModePrintDirection == PageModePrintDirection.BottomToTop) && !fImmidiate) )
            {
                AddHeaderTurnPrintToken(pToken);
                AddTurnLineSpacingToken(pToken, m_pPosPrinter.RecLineSpacing);
            }
            else
            {
                // Entry ESC-header
                AddHeaderToken(pToken);
                AddLineSpacingToken(pToken, m_pPosPrinter.RecLineSpacing);
            }
            // CharacterSet
            AddCharacterSetToken(pToken, m_pPosPrinter.CharacterSet);
            // The setup tokens for character set, font size number and letter quality come before
            // the body, so the body is built with those settings already in effect.
            AddLineFontSizeNoToken(pToken, m_RecFontSizeNo);
            AddRecLetterQualityToken(pToken, m_pPosPrinter.RecLetterQuality);
            // CRCode replace for LF
            //convert
            byte[] bData = pData;
            // bTransparent is a bit mask: value 2 skips the CR code conversion and value 1 skips
            // the KANJI status conversion. For example, 0 runs both, 1 runs only the CR
            // conversion, and 3 passes the bytes to ConvertToken unchanged.
            if ((bTransparent & 2) == 0)
            {
                byte[] out2Data = null;
                ConvertCRCode(bData, ref out2Data);
                bData = out2Data;
            }
            // KANJI-Status reset
            if ((bTransparent & 1) == 0)
            {
                byte[] outData = null;
                ConvertKANJI(bData, ref outData);
                bData = outData;
            }
            // Convert ESC-command
            ConvertToken(bData, ref pToken);
            // The token list now holds the setup tokens followed by the parsed body, ready for
            // ESCCreate through the callback.
            pToken.funcESCCallBack = pfuncESCCallBack;
            pToken.pObject = pObject;
            return pToken;
        }

        /// <summary>
        /// Line char change 
        /// </summary>
        /// <param name="station"></param>
        /// <param name="lRecline"></param>
        /// <param name="strRecLineCharsList"></param>
        /// <param name="NewValue"></param>
        /// <param name="InitRecLineChars"></param>
        /// <param name="lRecLineHeight"></param>
        /// <param name="lRecLineChars"></param>
        /// <param name="lRecLineSpacing"></param>
        internal void ChangeLineChars(PrinterStation Station,
                ref int lRecLineWidth, int[] strRecLineCharsList, long NewValue,
                string InitRecLineChars, ref int lRecLineHeight, ref int lRecLineChars,
                ref int lRecLineSpacing)
        {
            // Only the receipt station is handled; for any other station no ref argument is
            // changed.
            PosPrinterService pps = m_pPosPrinter;
            int[] pCharsList;
            long Width;

            if (Station != PrinterStation.Receipt)
                return;

            pCharsList = strRecLineCharsList;
            Width = lRecLineWidth;

            long sel = 0;
            long catch_len;
            int font_size;

            // Picks the first listed width that is at least NewValue. If no entry qualifies,
            // FindIndex returns -1 and the index on the next line throws.
            sel = Array.FindIndex(pCharsList, i => i >= NewValue);

            // catch_len becomes the chosen characters per line, and sel becomes its 1-based
            // position in the list; for example list {42,51,64} with NewValue 50 gives catch_len
            // 51 and sel 2.
            catch_len = pCharsList[sel++];

            //SNBC-BSC ã¨ Fiscalæ©Ÿç¨®ãƒã‚§ãƒƒã‚¯
            if (m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LSER")
                || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LPAR")
                || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LLAN")
                || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LUSB"))
            {
                // For these device names the choice depends only on the position: positions 1 and
                // 2 use height 24, position 3 uses 16, and anything else falls back to position 1
                // at 24 while keeping catch_len.
                switch (sel)
                {
                    case 1:
                    case 2:
                        font_size = 24;
                        break;
                    case 3:
                        font_size = 16;
                        break;

                    default:
                        sel = 1;
                        font_size = 24;
                        break;
                }
            }

            else
            {
                // Otherwise InitRecLineChars selects a set of three widths. The first two get
                // height 24, the third gets 16, and an unlisted width falls back to sel 1 and 24
                // while catch_len is still stored as the line chars.
                if (InitRecLineChars.Equals("53"))
                {
                    switch (catch_len)
                    {
                        case 53:
                            sel = 1;
                            font_size = 24;
                            break;
                        case 64:
                            sel = 2;
                            font_size = 24;
                            break;
                        case 80:
                            sel = 3;
                            font_size = 16;
                            break;
                        default:
                            sel = 1;
                            font_size = 24;
                            break;
                    }
                }
                else if (InitRecLineChars.Equals("48"))
                {
                    // Only the "48" set also forces the line width to 576, in every case including
                    // the fallback.
                    switch (catch_len)
                    {
                        case 48:
                            sel = 1;
                            font_size = 24;
                            lRecLineWidth = 576;
                            break;
                        case 57:
                            sel = 2;
                            font_size = 24;
                            lRecLineWidth = 576;
                            break;
                        case 72:
                            sel = 3;
                            font_size = 16;
                            lRecLineWidth = 576;
                            break;
                        default:
                            sel = 1;
                            font_size = 24;
                            lRecLineWidth = 576;
                            break;
                    }
                }
                else if (InitRecLineChars.Equals("42"))
                {
                    switch (catch_len)
                    {
                        case 42:
                            sel = 1;
                            font_size = 24;
                            break;
                        case 51:
                            sel = 2;
                            font_size = 24;
                            break;
                        case 64:
                            sel = 3;
                            font_size = 16;
                            break;
                        default:
                            sel = 1;
                            font_size = 24;
                            break;
                    }
                }
                else if (InitRecLineChars.Equals("36"))
                {
                    switch (catch_len)
                    {
                        case 36:
                            sel = 1;
                            font_size = 24;
                            break;
                        case 43:
                            sel = 2;
                            font_size = 24;
                            break;
                        case 54:
                            sel = 3;
                            font_size = 16;
                            break;
                        default:
                            sel = 1;
                            font_size = 24;
                            break;
                    }
                }
                else if (InitRecLineChars.Equals("35"))
                {
                    switch (catch_len)
                    {
                        case 35:
                            sel = 1;
                            font_size = 24;
                            break;
                        case 42:
                            sel = 2;
                            font_size = 24;
                            break;
                        case 52:
                            sel = 3;
                            font_size = 16;
                            break;
                        default:
                            sel = 1;
                            font_size = 24;
                            break;
                    }
                }
                else if (InitRecLineChars.Equals("30"))
                {
                    switch (catch_len)
                    {
                        case 30:
                            sel = 1;
                            font_size = 24;
                            break;
                        case 36:
                            sel = 2;
                            font_size = 24;
                            break;
                        case 45:
                            sel = 3;
                            font_size = 16;
                            break;
                        default:
                            sel = 1;
                            font_size = 24;
                            break;
                    }
                }
                else
                {
                    switch (catch_len)
                    {
                        case 32:
                            sel = 1;
                            font_size = 24;
                            break;
                        case 38:
                            sel = 2;
                            font_size = 24;
                            break;
                        case 48:
                            sel = 3;
                            font_size = 16;
                            break;
                        default:
                            sel = 1;
                            font_size = 24;
                            break;
                    }
                }

            }

            // Stores the result. For example, with "42" and catch_len 51, m_RecFontSizeNo becomes
            // 2, the line height 24 and the line chars 51.
            if (Station == PrinterStation.Receipt)
            {
                m_RecFontSizeNo = (int)sel;
                lRecLineHeight = (int)font_size;
                lRecLineChars = (int)catch_len;
                // Line spacing is raised to at least the font height and never lowered; a spacing
                // of 20 with height 24 becomes 24.
                if (lRecLineSpacing < font_size) {
                    lRecLineSpacing = (int)font_size;
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the token list and keeps its bytes as a top logo (localLocation 1) or a bottom
        /// logo (any other value) for later printing.
        /// </summary>
        internal void SetLogo(int localLocation, SENDTOKEN pSendToken) {
            TOKEN pToken;
            long dataLen;
            byte[] pData;
            int j = 0;

            // ESCCreate fills each token's data and sets TokenListAllDataSize to the sum of all
            // lengths, which sizes the buffer below.
            ESCCreate(pSendToken);
            dataLen = pSendToken.TokenListAllDataSize;

            // Drops the token at the end of the list, the one built first, and removes its bytes
            // from the total. The list must not be empty, or this index throws.
            pToken = pSendToken.TokenList[pSendToken.TokenList.Count - 1];
            pSendToken.TokenList.RemoveAt(pSendToken.TokenList.Count - 1);
            dataLen -= pToken.lDataLen;

            // If no bytes remain, nothing is stored, the earlier logo stays, and the send token is
            // not destroyed here.
            if (dataLen > 0)
            {
                pData = new byte[dataLen];
                // Takes tokens from the end of the list one by one, copying their bytes in build
                // order and removing each one, until the list is empty; the copied bytes fill
                // exactly dataLen.
                for (; ; )
                {
                    int i = pSendToken.TokenList.Count - 1;
                    if (i == -1) break;

                    pToken = pSendToken.TokenList[i];
                    if (pToken.lDataLen > 0)
                    {
                        Array.Copy(pToken.pData, 0, pData, j, pToken.lDataLen);
                        j += (int)pToken.lDataLen;
                    }
                    pSendToken.TokenList.RemoveAt(i);
                }
                // Destroys the send token once its list is empty; only the byte buffer is kept.
                m_comm.DestroySendToken(ref pSendToken);
                if( localLocation == 1 ){
                    m_pTopLogoData = pData;
                    m_TopLogoDataLength = dataLen;
                }
                else{
                    m_pBottomLogoData = pData;
                    m_BottomLogoDataLength = dataLen;
                }
            }
            return;
        }
        /// <summary>
        /// code of top data
        /// </summary>
        /// <param name="pData"></param>
        /// <param name="lCurrIdx"></param>
        /// <returns></returns>
        private long GETCH(byte[] pData, long lCurrIdx)
        {
            // Returns the byte at lCurrIdx, or 0 when the index is at or past the end, so reading
            // past the end looks like a NUL byte; a negative index still throws.
            int intData;
            if (lCurrIdx >= pData.Length)
                intData = 0x00;
            else
                intData = pData[lCurrIdx];

            return intData;
        }

        //External parameter acquisition
        private int GetParam(ref byte[] Data, int start, int lDataSize)
        {
      	    // Skips to the first ASCII digit at or after start; if there is none before lDataSize,
      	    // -1 is returned.
      	    int x;
        	for(x = start;x < lDataSize;x++){
                if (isdigit(Data[x])) break;
            }
            if(x == lDataSize) return -1;

      	    int strLen = 0;
        	// Reads the run of digits as a decimal number and stops at the first non-digit. For
        	// example "x12;" gives 12, and "0" gives 0, which is different from the -1 for no
        	// digits.
        	for(;x < lDataSize;x++){
                if( !isdigit(Data[x]) ) break;
                strLen = strLen*10 + (Data[x]-48);
            }
      	    return strLen;
        }

        // Macro analysis
        private void MACRO_MAKETOKEN(int tokenname, ref byte[] Data, long start_index, long setting_len, ref SENDTOKEN pSendData)
        {
        	// Copies setting_len bytes from start_index into a new array, so the range must fit
        	// within Data.
        	byte[] temp = new byte[setting_len];
        	Array.Copy(Data, start_index, temp, 0, setting_len);
            
        	TOKEN pToken1 = new TOKEN();
        	pToken1.Token = tokenname;
                           
           // Parameterised token types take their number from the first run of digits in the
           // copied bytes, or -1 if there is none; all other types get -1.
           switch(tokenname){
      	    case PT.ESCCharacterSet:
            case PT.ESCCutPaper:
      	    case PT.ESCFeedCut:
      	    case PT.ESCMultiFont:
      	    case PT.ESCTypeFont:
      	    case PT.ESCDefined:
      	    case PT.ESCEscBitmap:
      	    case PT.ESCLineFeed:
      	    case PT.ESCUnitFeed:
      	    case PT.ESCUnderLine:
      	    case PT.ESCReceipt:
      	    case PT.ESCWRate:
      	    case PT.ESCHRate:
      	    case PT.ESCPDF417:
      	    case PT.ESCColor:
      	    case PT.ESCBarCode:
            	pToken1.TokenParm = GetParam(ref temp, 0, temp.Length);
            	break;
            default:
            	pToken1.TokenParm          = -1;
                break;
            }
            // Only a trailer token keeps the copied bytes as its data; other tokens carry just the
            // type and parameter.
            if (tokenname == PT.ESCTrailer)
            {
                pToken1.pData     = temp;
                pToken1.lDataLen  = temp.Length;
            }
            // Inserting at the front keeps the list in reverse parse order, so the end-to-front
            // walks of ESCCreate, ESCCommit and SetLogo visit tokens in parse order.
            pSendData.TokenList.Insert(0,pToken1);
            pSendData.TokenListAllDataSize += pToken1.lDataLen;
         }
                
    }
}
