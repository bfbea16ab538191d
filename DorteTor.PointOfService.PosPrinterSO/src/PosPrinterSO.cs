/*
 * Validates and stores barcode settings that arrive through DirectIO, and declares the encode
 * blocks, constants and DataMatrix sizing routines used for two-dimensional symbols. Each
 * DirectIO_Set method checks its int argument against a fixed set or range, passes an accepted
 * value unchanged to m_pRj, and reports Success through SetResultCode. Each DirectIO_Get method
 * reads the value back from m_pRj into its ref argument and reports Success. The size setters take
 * a packed int, with one dimension in the upper 16 bits and the other in the lower 16. In ECB_DM,
 * Initialize checks that an EncodeControlBlock_DM carries data, Encode fills its Result with a
 * fitting size or an error code, and Terminate does nothing.
 */
using System;
using NLog;
using Microsoft.PointOfService;

namespace DorteTor.PointOfService.PosPrinterSO
{
    internal enum G_BC
    {
        NON,
        NIBBLE,
        DECIMAL
    };

    public partial class PosPrinterService : PosPrinter
    {
        /// <summary>
        /// Accepts only 0 through 3. Any other value returns ErrorCode.Illegal directly, without
        /// going through SetResultCode, and the stored level is left as it was. The entry log runs
        /// before the check, so rejected calls are logged as well.
        /// </summary>
        internal int DirectIO_SetMicroQRERRORLV(int data, object obj)
        {
            string funcName = "CPOSPrinter::DirectIO_SetMicroQRERRORLV";
            LogManager.ENTERIN(funcName);

            switch (data)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    break;

                default:
                    return (int)ErrorCode.Illegal;
            }

            m_pRj.SetMicoQRErrorLV(data);

            return (int)SetResultCode(ErrorCode.Success, funcName);
        }

        /// <summary>
        /// Overwrites data with whatever m_pRj currently reports, with no range check, and always
        /// returns the Success result.
        /// </summary>
        internal int DirectIO_GetMicroQRERRORLV(ref int data, object obj)
        {
            string funcName = "CPOSPrinter::DirectIO_GetMicroQRERRORLV";
            LogManager.ENTERIN(funcName);

            data = m_pRj.GetMicoQRErrorLV();

            return (int)SetResultCode(ErrorCode.Success, funcName);
        }

        internal int DirectIO_SetPDFERRORLV(int data, object obj)
        {
            string funcName = "CPOSPrinter::DirectIO_SetPDFERRORLV";
            LogManager.ENTERIN(funcName);

            // Two separate bands are legal: 1–40 and 48–56. Zero, negatives, 41–47 and anything
            // above 56 are rejected. For example, 45 returns Illegal and 50 is stored.
            if ((data >= 1 && data <= 40) || (data >= 48 && data <= 56))
            {
                m_pRj.SetPDFErrorLV(data);
            }
            else
            {
                return (int)ErrorCode.Illegal;
            }

            return (int)SetResultCode(ErrorCode.Success, funcName);
        }

        /// <summary>
        /// Reads the level back from m_pRj into data and always reports Success.
        /// </summary>
        internal int DirectIO_GetPDFERRORLV(ref int data, object obj)
        {
            string funcName = "CPOSPrinter::DirectIO_GetPDFERRORLV";
            LogManager.ENTERIN(funcName);

            data = m_pRj.GetPDFErrorLV();

            return (int)SetResultCode(ErrorCode.Success, funcName);
        }

        internal int DirectIO_SetPDFVHSIZE(int data, object obj)
        {
            string funcName = "CPOSPrinter::DirectIO_SetPDFVHSIZE";
            LogManager.ENTERIN(funcName);

            int H = 0;
            int V = 0;
            // This is an arithmetic shift: the upper 16 bits become H, so a negative data gives a
            // negative H, which fails the check below. H of 0 passes; otherwise H must be 3 to 90,
            // the same bounds as SYMBOLSIZEY_PDF417_MIN/MAX.
            H = data >> 16;

            if (H != 0 && (H < 3 || H > 90))
            {
                return (int)ErrorCode.Illegal;
            }
            // Masking leaves a value from 0 to 65535, so only the upper bound of 30 can fail. For
            // example, data 0x0005000A gives H 5 and V 10 and is accepted, while 0x0002000A fails
            // because H 2 is below 3.
            V = data & 0xffff;
            if (V < 0 || V > 30)
            {
                return (int)ErrorCode.Illegal;
            }

            // The packed data is passed on whole, not the separated H and V.
            m_pRj.SetPDFHVSize(data);

            return (int)SetResultCode(ErrorCode.Success, funcName);
        }

        /// <summary>
        /// Returns the packed size as m_pRj reports it, with no splitting into parts, and always
        /// reports Success.
        /// </summary>
        internal int DirectIO_GetPDFVHSIZE(ref int data, object obj)
        {
            string funcName = "CPOSPrinter::DirectIO_GetPDFVHSIZE";
            LogManager.ENTERIN(funcName);

            data = m_pRj.GetPDFHVSize();

            return (int)SetResultCode(ErrorCode.Success, funcName);
        }

        internal int DirectIO_SetPDFSIZE(int data, object obj)
        {
            string funcName = "CPOSPrinter::DirectIO_SetPDFSIZE";
            LogManager.ENTERIN(funcName);

            // Only sizes 1 through 8 reach m_pRj. Unlike the other setters, the store happens
            // inside the switch, but the outcome is the same.
            switch (data)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    m_pRj.SetPDFSize(data);
                    break;
                default:
                    return (int)ErrorCode.Illegal;
            }

            return (int)SetResultCode(ErrorCode.Success, funcName);
        }

        /// <summary>
        /// Copies the size from m_pRj into data and always reports Success.
        /// </summary>
        internal int DirectIO_GetPDFSIZE(ref int data, object obj)
        {
            string funcName = "CPOSPrinter::DirectIO_GetPDFSIZE";
            LogManager.ENTERIN(funcName);

            data = m_pRj.GetPDFSize();

            return (int)SetResultCode(ErrorCode.Success, funcName);
        }

        internal int DirectIO_SetPDFMODE(int data, object obj)
        {
            string funcName = "CPOSPrinter::DirectIO_SetPDFMODE";
            LogManager.ENTERIN(funcName);

            // Only 0 and 1 are legal; any other value returns Illegal without touching the stored
            // mode.
            switch (data)
            {
                case 0:
                case 1:
                    break;
                default:
                    return (int)ErrorCode.Illegal;
            }

            m_pRj.SetPDFMode(data);

            return (int)SetResultCode(ErrorCode.Success, funcName);
        }

        /// <summary>
        /// Copies the mode from m_pRj into data and always reports Success.
        /// </summary>
        internal int DirectIO_GetPDFMODE(ref int data, object obj)
        {
            string funcName = "CPOSPrinter::DirectIO_GetPDFMODE";
            LogManager.ENTERIN(funcName);

            data = m_pRj.GetPDFMode();

            return (int)SetResultCode(ErrorCode.Success, funcName);
        }

        internal int DirectIO_SetDMVHSIZE(int data, object obj)
        {
            string funcName = "CPOSPrinter::DirectIO_SetDMVHSIZE";
            LogManager.ENTERIN(funcName);

            int H = 0;
            int V = 0;

            // H is the upper 16 bits and V the lower 16; for example, 0x00080012 gives H 8 and V
            // 18.
            H = data >> 16;
            V = data & 0xffff;
            // H selects which V values are allowed. A value of 8, 12 or 16 permits the listed
            // rectangular partners (8×18, 8×32, 12×26, 12×36, 16×36, 16×48), while every other
            // listed H requires V equal to H. H 0 with V 0 passes. Any H not listed, including a
            // negative H from a negative data, is Illegal.
            switch (H)
            {
                case 8:
                    // Height 8 has no square form here, so 8 with V 8 is rejected.
                    if (V != 18 && V != 32) return (int)ErrorCode.Illegal;
                    break;
                case 12:
                    if (V != 12 && V != 26 && V != 36) return (int)ErrorCode.Illegal;
                    break;
                case 16:
                    if (V != 16 && V != 36 && V != 48) return (int)ErrorCode.Illegal;
                    break;

                // These heights allow only square sizes. The largest, 144, matches
                // DATAMATRIXSYMBOL_ROW_MAX. For example, 0x000A000A (10×10) passes and 0x000A000C
                // fails.
                case 0:
                case 10:
                case 14:
                case 18:
                case 20:
                case 22:
                case 24:
                case 26:
                case 32:
                case 36:
                case 40:
                case 44:
                case 48:
                case 52:
                case 64:
                case 72:
                case 80:
                case 88:
                case 96:
                case 104:
                case 120:
                case 132:
                case 144:

                    if (H != V) return (int)ErrorCode.Illegal;
                    break;
                default:
                    return (int)ErrorCode.Illegal;
            }

            m_pRj.SetDMVHSize(data);

            return (int)SetResultCode(ErrorCode.Success, funcName);
        }

        /// <summary>
        /// Returns the packed DataMatrix size from m_pRj unchanged and always reports Success.
        /// </summary>
        internal int DirectIO_GetDMVHSIZE(ref int data, object obj)
        {
            string funcName = "CPOSPrinter::DirectIO_GetDMVHSIZE";
            LogManager.ENTERIN(funcName);

            data = m_pRj.GetDMVHSize();

            return (int)SetResultCode(ErrorCode.Success, funcName);
        }

        /// <summary>
        /// Callback signature that takes an integer event code and an event payload object.
        /// </summary>
        public delegate void PublishEventCallback(int evType, object ev);
    }

    /// <summary>
    /// Groups the parameter and result layouts for DataMatrix, PDF417, RSS and a generic form, the
    /// constants that bound them, and per-instance raster buffers. It also holds static DataMatrix
    /// routines that work on a caller's EncodeControlBlock_DM.
    /// </summary>
    class ECB_DM
    {
        private struct EncodeControlBlock
        {
            internal Int16 sSymbolType;
            internal Int16 sSymbolSizeX;
            internal Int16 sSymbolSizeY;
            internal Int16 sAppend;
            internal Int64 lAppendBlocks;
            internal UInt16 usFileID;
            internal Byte[] pucDataBuffer;
            internal Int64 lDataLength;
            internal EncodeResult Result;
            internal Object pWorkspace;
        };

        /// <summary>
        /// The DataMatrix routines below read sSymbolType, sSymbolSizeX, sSymbolSizeY,
        /// pucDataBuffer and lDataLength, and write Result. A sSymbolSizeX of SYMBOLSIZE_AUTO (0)
        /// lets Encode choose the size; otherwise X is columns and Y is rows, and both must match a
        /// table entry exactly.
        /// </summary>
        internal struct EncodeControlBlock_DM
        {
            internal Int16 sSymbolType;
            internal Int16 sSymbolSizeX;
            internal Int16 sSymbolSizeY;
            internal Int16 sAppend;
            internal Int64 lAppendBlocks;
            internal UInt16 usFileID;
            internal Byte[] pucDataBuffer;
            internal Int64 lDataLength;
            internal EncodeResult_DM Result;
            internal Object pWorkspace;
        };

        /// <summary>
        /// The ranges in the trailing field comments match the PDF417 constants declared below, for
        /// example sECCPercent 0–400 with ECCPERCENT_PDF417_MIN/MAX and dAspectRatio with
        /// ASPECTRATIO_PDF417_MIN/MAX.
        /// </summary>
        private struct EncodeControlBlock_PDF417
        {
            internal Int32 bMicroPDF417;             // MicroPDF417 true/false  MicropDF417 0 or 1
            internal Int16 sSymbolType;              // Standard/Truncated 
            internal Int16 sEncodeMode;              // AUTO/BINARY
            internal Int16 sECCLevel;                // -1=ECCPercent, 0-8=ECCLevel
            internal Int16 sECCPercent;              // 0-400 [%]
            internal Int16 sSymbolSizeX;
            internal Int16 sSymbolSizeY;
            internal Double dAspectRatio;            // 0.01-10 Y/X
            internal Int16 sIndustrialStandard;      // NONE/#1/#2
            internal Int16 sAppend;
            internal Int64 lAppendBlocks;
            internal Char[] pcAddressee;
            internal Int32 bChecksum;
            internal Char[] pcFileID;
            internal Char[] pcFileName;
            internal Int32 bFileSize;
            internal Int32 bSegmentCount;
            internal Char[] pcSender;
            internal Int64 lTimeStamp;
            internal Int16 sComposite;
            internal Byte[] pucDataBuffer;
            internal Int64 lDataLength;
            private Object pWorkSpace;
            private EncodeResult_PDF417 Result;
        };

        internal struct EncodeControlBlock_RSS
        {
            internal Int64 lSymbology;
            internal Int16 sSymbolType;
            internal Int16 sSymbolSizeX;
            internal Int16 sCheckCharOperation;
            internal Int16 sComposite;
            internal Byte[] pucDataBuffer;
            internal Int64 lDataLength;
            internal EncodeResult_RSS Result;
        };

        private struct EncodeResult
        {
            Int16 sSymbolRealSizeX;
            Int16 sSymbolRealSizeY;
            Int64 lBlockCount;
            Int64 lBlockCurrent;
            Int64 lErrorCode;				// ResultCode
        };

        private struct EncodeResult_PDF417
        {
            internal Int16 sSymbolRealSizeX;
            internal Int16 sSymbolRealSizeY;
            internal Int64 lBlockCount;
            internal Int64 lBlockCurrent;
            internal Int64 lErrorCode;				// ResultCode
        };

        /// <summary>
        /// On success DataMatrixEncode writes the chosen columns into sSymbolRealSizeX and rows
        /// into sSymbolRealSizeY. When nothing fits it writes ERR_INVALID_TOOMUCHDATA into
        /// lErrorCode. The block fields are not written by the code shown.
        /// </summary>
        internal struct EncodeResult_DM
        {
            internal Int16 sSymbolRealSizeX;
            internal Int16 sSymbolRealSizeY;
            internal Int64 lBlockCount;
            internal Int64 lBlockCurrent;
            internal Int64 lErrorCode;				    // ResultCode
        }

        internal struct EncodeResult_RSS
        {
            internal Int64 lCheckCharValue;
            internal Int16 sSymbolRealSizeX;
            internal Int16 sSymbolRealSizeY;
            internal Int64 lErrorCode;				    // ResultCode
        }

        internal struct RSS_RASTA
        {
            internal Byte cSymbol;
            internal UInt16 sRowCnt;
        }

        internal struct SymbolData
        {
            internal Byte[] pcData_ptr;
            internal UInt16 sRealSizeX;
            internal UInt16 sRealByteX;
            internal UInt16 sRealSizeY;
            internal UInt16 sExpX;
            internal UInt16 sExpY;
            internal UInt16 sHPOS;
            internal UInt16 sHead_para;
            internal UInt16 sComseq_no;
            internal Byte sRotate;
            internal UInt16 sSizeX;
            internal UInt16 sXbyte;
            internal UInt16 sYbyte;
            internal UInt16 sX_start;
            internal UInt16 sX_end;
            internal UInt16 sY_start;
            internal UInt16 sY_end;
            internal Byte mode;
            internal Byte rss_barcode;
            internal RSS_RASTA ras;
            internal Byte cCheckC;
        };

        /// <summary>
        /// Int32 flag values 1 and 0.
        /// </summary>
        internal const Int32 SYMBOL_TRUE                    = 1;
        internal const Int32 SYMBOL_FALSE                   = 0;
                                                        
        internal const Int32 SYMBOLOGY_RSS14                = 0x00;
        internal const Int32 SYMBOLOGY_RSSLIMITED           = 0x01;
        internal const Int32 SYMBOLOGY_RSSEXPANDED          = 0x02;

        internal const Int32 SYMBOLTYPE_RSS14_STANDARD      = 0x00;
        internal const Int32 SYMBOLTYPE_RSS14_TRUNCATED     = 0x01;
        internal const Int32 SYMBOLTYPE_RSS14_STACKED       = 0x02;
        internal const Int32 SYMBOLTYPE_RSS14_STACKED_OMNI  = 0x03;

        internal const Int32 SYMBOLTYPE_RSSEXPANDED_STANDARD= 0x00;
        internal const Int32 SYMBOLTYPE_RSSEXPANDED_STACKED = 0x01;

        internal const Int32 CHECKCHAROPERATION_CHECK       = 0x00;
        internal const Int32 CHECKCHAROPERATION_ADD         = 0x01;

        internal const Int32 SYMBOLSIZEX_RSSEXPANDED_STACK_MIN = 2;
        internal const Int32 SYMBOLSIZEX_RSSEXPANDED_STACK_MAX = 20;

                                                        
        internal const char FUNCCHAR_FNC1                   = '1';

        internal const Int32 COMPOSITE_NONE                 = 0x00;
        internal const Int32 COMPOSITE_EANUCC_CC_A          = 0x01;
        internal const Int32 COMPOSITE_EANUCC_CC_B          = 0x02;
        internal const Int32 COMPOSITE_EANUCC_CC_C          = 0x03;

        /// <summary>
        /// Error codes are grouped by thousands: 21xxx reject an invalid value, 22xxx report too
        /// much data or too many blocks or symbols, and 25xxx report encode or memory failures.
        /// </summary>
        internal const Int32 ERR_INVALID_CHECKDIGIT         = 21001;

        internal const Int32 ERR_INVALID_VALUE_RSS14_CDADD  = 21610;
        internal const Int32 ERR_INVALID_VALUE_RSS14_CDCHECK= 21611;
        internal const Int32 ERR_INVALID_VALUE_RSSLIMITED_CDADD   = 21620;
        internal const Int32 ERR_INVALID_VALUE_RSSLIMITED_CDCHECK = 21621;
        internal const Int32 ERR_INVALID_VALUE_RSSEXPANDED_DATE   = 21630;
        internal const Int32 ERR_INVALID_VALUE_RSSEXPANDED  = 21631;

        internal const Int32 ERR_INVALID_TOOMUCHDATA        = 22101;

        internal const Int32 ERR_FAILURE_NOTENOUGHMEMORY    = 25001;


        internal const Int32 ELEMENT_SPACE					= 0x0;
        internal const Int32 ELEMENT_BAR					= 0x1;

        internal const Int32 RSS_SEPARETER					= 0x0;
        internal const Int32 RSS_SYMBOL						= 0x1;

        internal const Int32 RSS_NOT_BAR					= 0x00;
        internal const Int32 RSS_STANDARD					= 0x01;
        internal const Int32 RSS_STACKED					= 0x02;

        /// <summary>
        /// A struct, so it is held by value inside each ECB_DM rather than shared.
        /// </summary>
        internal ECB_DM.SymbolData Symbol;


        internal Byte       Symbology;
        internal Byte       SymbolType;


        internal const Int32 PDF417SYMBOL_COL_MAX           = 30;
        internal const Int32 PDF417SYMBOL_ROW_MAX           = 90;
        /// <summary>
        /// This buffer is 30 × 90 = 2700 bytes, sized from the column and row maxima above and
        /// allocated for every ECB_DM instance.
        /// </summary>
        internal Byte[] PDF417Symbol_data = new Byte[PDF417SYMBOL_COL_MAX * PDF417SYMBOL_ROW_MAX];

        internal const Int32 DATAMATRIXSYMBOL_COL_MAX = 18;
        internal const Int32 DATAMATRIXSYMBOL_ROW_MAX = 144;
        internal const Int32 SYMBOLTYPE_DATAMATRIX_SQUARE = 0;
        internal const Int32 SYMBOLTYPE_DATAMATRIX_RECTANGULAR = 1;
        internal const Int32 SYMBOLSIZE_AUTO = 0;
        internal const Int32 APPEND_NONE = 0;
        internal const Int32 APPEND_STRUCTURE = 1;
        internal const Int32 APPEND_STRUCTURE_BLOCKS = 2;
        internal const Int32 DATAMATRIX_BLOCK_MAX = 16;
        /// <summary>
        /// This buffer is 18 × 144 = 2592 bytes; 144 rows matches the largest height
        /// DirectIO_SetDMVHSIZE accepts.
        /// </summary>
        internal Byte[] DataMatrixSymbol_data = new byte[DATAMATRIXSYMBOL_COL_MAX * DATAMATRIXSYMBOL_ROW_MAX];

        internal const Int32 MAXICODESYMBOL_COL_MAX = 4;
        internal const Int32 MAXICODESYMBOL_ROW_MAX = 33;
        /// <summary>
        /// This buffer is 4 × 33 = 132 bytes.
        /// </summary>
        internal Byte[] MaxiCodeSymbol_data = new byte[MAXICODESYMBOL_COL_MAX * MAXICODESYMBOL_ROW_MAX];

        internal const Int32 RSSSYMBOL_COL_MAX = 62;
        internal const Int32 RSSSYMBOL_ROW_MAX = 5;
        /// <summary>
        /// This buffer is 62 × 5 = 310 bytes.
        /// </summary>
        internal Byte[] RSSSymbol_data = new byte[RSSSYMBOL_COL_MAX * RSSSYMBOL_ROW_MAX];


        internal const Int32 ERR_INVALID_NOMORE_SYMBOL = 22200;
        internal const Int32 ERR_INVALID_TOOMANY_STRUCTDATAMATRIX = 22250;
        internal const Int32 ERR_INVALID_TOOMUCHBLOCKS = 22270;
        internal const Int32 ERR_FAILURE_ENCODE = 25000;

        internal const Int32 ELEMENT_WHITE = 0x0;
        internal const Int32 ELEMENT_BLACK = 0x1;

        internal const Int32 SYMBOLTYPE_PDF417_STANDARD = 0x00;
        internal const Int32 SYMBOLTYPE_PDF417_TRUNCATE = 0x01;
        internal const Int32 SYMBOLTYPE_MICROPDF417_STANDARD = 0x00;
        internal const Int32 SYMBOLTYPE_MICROPDF417_128EMUL = 0x01	;

        internal const Int32 ENCODEMODE_AUTO = 0x00;
        internal const Int32 ENCODEMODE_BINARY = 0x01;
        internal const Int32 ECCLEVEL_PDF417_PERCENT = -1;
        internal const Int32 ECCLEVEL_PDF417_MIN = 0x00;
        internal const Int32 ECCLEVEL_PDF417_MAX = 0x08;
        internal const Int32 ECCPERCENT_PDF417_MIN = 0;
        internal const Int32 ECCPERCENT_PDF417_MAX = 400;
        internal const Int32 SYMBOLSIZEX_PDF417_MIN = 1;
        internal const Int32 SYMBOLSIZEX_PDF417_MAX = 30;
        internal const Int32 SYMBOLSIZEY_PDF417_MIN = 3;
        internal const Int32 SYMBOLSIZEY_PDF417_MAX = 90;
        internal const Int32 SYMBOLSIZEX_MICROPDF417_MIN = 1;
        internal const Int32 SYMBOLSIZEX_MICROPDF417_MAX = 4;
        internal const double ASPECTRATIO_PDF417_MIN = 0.01;
        internal const double ASPECTRATIO_PDF417_MAX = 10;
        internal const Int32 INDUSTRIALSTANDARD_NONE = 0x00;
        internal const Int32 INDUSTRIALSTANDARD_FNC1_1ST = 0x01;
        internal const Int32 INDUSTRIALSTANDARD_FNC1_2ND = 0x02;
        internal const Int32 PDF417_BLOCK_MAX = 99999;
        internal const Int32 MPDF417_ADDRESSEE_MAX = 200;
        internal const Int32 MPDF417_FILEID_MAX = 50;
        internal const Int32 MPDF417_FILENAME_MAX = 200;
        internal const Int32 MPDF417_SENDER_MAX = 200;
        internal const Int32 MPDF417_TIMESTAMP_NONE = 0;
        internal const Int32 ERR_INVALID_VALUE_MICROPDF417_128EMUL = 21240;
        internal const Int32 ERR_INVALID_TOOMANY_MACROPDF417 = 22220;
        internal const Int32 ERR_INVALID_TOOMUCH_MACROPDF417_CB = 22221;

        // DataMatrix (ECC200) sizing for GetBarCodeData: the smallest symbol of RJDevice.DMMatrix (rows,
        // columns, digits it holds, ...) of the wanted shape, or the size asked for, that holds the data in
        // ASCII encodation (a digit pair or an ASCII byte takes one codeword, a byte above 127 two; a
        // codeword holds two digits).
        internal static bool DataMatrixInitialize(ref EncodeControlBlock_DM block)
        {
            // Returns true only when pucDataBuffer is non-null and lDataLength is above zero; the
            // block itself is not modified.
            return block.pucDataBuffer != null && block.lDataLength > 0;
        }

        /// <summary>
        /// Counts codewords over the first lDataLength bytes, then walks RJDevice.DMMatrix in table
        /// order and takes the first entry that passes every check. On success it returns
        /// block.Result boxed as object, which is a copy; the caller's block.Result is also updated
        /// through ref. It returns null when no entry fits.
        /// </summary>
        internal static object DataMatrixEncode(ref EncodeControlBlock_DM block)
        {
            int codewords = 0;
            // The loop header adds one codeword per step. Tracing the bytes '1','2','A',200: the
            // digit pair counts once because i skips ahead, 'A' adds one, and 200 adds one extra
            // on top of the loop's, giving 4 codewords.
            for (long i = 0; i < block.lDataLength; i++, codewords++)
            {
                Byte b = block.pucDataBuffer[i];
                // A lone digit, or a digit at the end of the data, counts as one codeword, like
                // any byte up to 127.
                if (Char.IsDigit((char)b) && i + 1 < block.lDataLength && Char.IsDigit((char)block.pucDataBuffer[i + 1]))
                    i++;
                else if (b > 127)
                    codewords++;
            }
            foreach (long[] size in RJDevice.DMMatrix)
            {
                // The entry's squareness (rows equal to columns) must agree with whether
                // sSymbolType is SYMBOLTYPE_DATAMATRIX_SQUARE. Any other type value selects only
                // non-square entries.
                if ((size[0] == size[1]) != (block.sSymbolType == SYMBOLTYPE_DATAMATRIX_SQUARE)) continue;
                // With a fixed size, sSymbolSizeX must equal the entry's columns and sSymbolSizeY
                // its rows. When X is auto, sSymbolSizeY is ignored.
                if (block.sSymbolSizeX != SYMBOLSIZE_AUTO && (block.sSymbolSizeX != size[1] || block.sSymbolSizeY != size[0])) continue;
                // size[2] is compared with twice the codeword count, so the 4 codewords traced
                // above need an entry whose size[2] is at least 8.
                if (codewords * 2 > size[2]) continue;
                block.Result.sSymbolRealSizeX = (Int16)size[1];
                block.Result.sSymbolRealSizeY = (Int16)size[0];
                return block.Result;
            }
            // Reached when no entry passes all three checks, including when a fixed size is
            // missing from the table or too small for the data. The real size fields keep their
            // previous values.
            block.Result.lErrorCode = ERR_INVALID_TOOMUCHDATA;
            return null;
        }

        /// <summary>
        /// Does no work and leaves the block unchanged.
        /// </summary>
        internal static void DataMatrixTerminate(ref EncodeControlBlock_DM block)
        {
        }
    }


}
