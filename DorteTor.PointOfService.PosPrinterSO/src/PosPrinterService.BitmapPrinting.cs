/*
 * Prints bitmaps on the receipt station of this printer service object, and handles a printer
 * check-and-reset exchange that can record a newly seen printer serial number. PrintBitmap loads
 * an image file, and PrintMemoryBitmap first saves an in-memory Bitmap as a temporary BMP file and
 * then follows the same path. That path validates device state and arguments, converts the width
 * to dots and checks that it fits, and loads the image through CBitImage into two unmanaged
 * buffers. It then decides alignment and flipping from the 180-degree flags in m_pRj, converts the
 * result to a DLLBITIMAGE, builds a send token and sends it through PrintHelper.
 * ExchangePrinterCheckAndDo connects, sends a request and parses a serial number from the replies,
 * with retries and a LAN recovery path. When that serial differs from pIni it runs the status,
 * reset and setting steps, then stores the serial through ChangeRegistryPrinterSerialNo.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Linq;
using System.IO;
using Microsoft.PointOfService;
using DorteTor.PointOfService;

namespace DorteTor.PointOfService.PosPrinterSO
{
    public partial class PosPrinterService : PosPrinter
    {
        #region メソッド
        #region 印字メソッド
        /// <summary>
        /// ビットマップ印字
        /// </summary>
        /// <param name="station">			印字を行うステーション </param>
        /// <param name="fileName">		印字を行うﾋﾞｯﾄﾏｯﾌﾟのﾌｧｲﾙ名 </param>
        /// <param name="width">			ﾋﾞｯﾄﾏｯﾌﾟの印字幅 </param>
        /// <param name="alignment">		印字位置（を指定する位置） ※ﾋﾞｯﾄﾏｯﾌﾟの左端の印字位置</param>
        public override void PrintBitmap(PrinterStation station, string fileName, int width, int alignment)
        {
            // The same method name string goes into every log entry and into SetResultCode on each
            // failure. The checks below run in a fixed order, and the first one that fails throws,
            // so later checks are never evaluated.
            const string cMethodName = "CPOSPrinter::PrintBitmap";

            // The second ENTERIN entry records all four arguments, so a failed call can be matched
            // in the log to the inputs that caused it.
            LogManager.ENTERIN(cMethodName);
            LogManager.ENTERIN(String.Format("  Param:   Station is {0}, FileName is {1}, width is {2}, Alignment is {3}", station, fileName, width, alignment));

            // nRec is later cast to PrinterStation for MakeSendToken and PrintHelper. Only the
            // Receipt case below can set it, and that case also sets it to 2.
            int nRec = 2;

            int nResult;
            // This is a managed copy of the converted image. It is assigned inside the try block
            // and read after the finally block for building the token and for the Heights and
            // Widths used in page-mode positioning.
            DLLBITIMAGE pDLogoBitmapDLLBITIMAGE;
            // This is set by the conversion call. When conversion fails, a value of 1 selects
            // extended code 206, and any other value selects Illegal.
            int nGreyScale;
            long lSize;
            SENDTOKEN st;
            // nTop starts as an alignment sentinel or a dot offset. nReturnWidth is the requested
            // width in dots, where 0 means no scaling. nPrintAreaWidth is the receipt line width,
            // used for both the fit check and the conversion.
            int nTop, nReturnWidth, nPrintAreaWidth;
            bool fFlip = false;

			if(State == ControlState.Closed)
			{
				throw new PosControlException(cMethodName + ":Close Check", SetResultCode(ErrorCode.Closed, cMethodName));
			}

            // クレームのチェック
			if(Claimed == false)
			{
				throw new PosControlException("PrintBitmap:Claim Check Error", SetResultCode(ErrorCode.NotClaimed, cMethodName));
			}

			if(((PosCommon)this).DeviceEnabled == false)
			{
                LogManager.EXIT(cMethodName);
				throw new PosControlException("PrintBitmap:DeviceEnabled Check Error", SetResultCode(ErrorCode.Disabled, cMethodName));
			}

			// Station, alignment, width パラメータチェック
			switch(station)
			{
                // Receipt is the only station accepted. Any other station falls to the default
                // case and throws Illegal, and so does Receipt when CapRecPresent is false.
                case PrinterStation.Receipt:
                    if (CapRecPresent == false)
                    {
                        LogManager.EXIT(cMethodName);
                        throw new PosControlException("PrintBitmap:Parameter validity check error", SetResultCode(ErrorCode.Illegal, cMethodName));
                    }
                    nRec = 2;
                    nPrintAreaWidth = m_RecLineWidth;
					break;

				default:
					LogManager.EXIT(cMethodName);
					throw new PosControlException("PrintBitmap:An invalid station was set", SetResultCode(ErrorCode.Illegal, cMethodName));
			}

			// The three named BitmapAlignment values pass this check. Any other value must be zero
			// or positive and is treated as a position in map-mode units. For example, 100 passes
			// and -5 throws.
			if((alignment != (int)BitmapAlignment.BITMAPALIGN_LEFT) &&
				(alignment != (int)BitmapAlignment.BITMAPALIGN_RIGHT) &&
				(alignment != (int)BitmapAlignment.BITMAPALIGN_CENTER))
			{
				if(alignment < 0)
				{
                    LogManager.EXIT(cMethodName);
					throw new PosControlException("Alignment Error", SetResultCode(ErrorCode.Illegal, cMethodName));
				}
			}

            // In synchronous mode a Busy state is rejected only when neither receipt page-mode
            // printing nor a receipt transaction is active. If either flag is set, the call
            // continues while Busy. In asynchronous mode Busy is never rejected here.
            if (!m_AsyncMode && m_State == ControlState.Busy)
            {
                if (m_pRj.m_fRecPageModePrint == false && m_pRj.m_fRecTransaction == false)
                {
                    LogManager.EXIT(String.Concat(cMethodName, ":> Busy Error"));
                    throw new PosControlException("Busy Check Error", SetResultCode(ErrorCode.Busy, cMethodName));
                }
            }
            
            // 処理続行不可能のチェック
			if(m_State == ControlState.Error)
			{
				LogManager.EXIT(cMethodName);
				throw new PosControlException("State is Error", SetResultCode(ErrorCode.Failure, cMethodName));
			}

			// A width of -11 becomes 0, which is passed to DIB_LoadFile as "no size given" and
			// skips the fit check entirely. Any other width below 1 throws Illegal.
			if(width == -11)
			{
				nReturnWidth = 0;		// ｻｲｽﾞ指定なし
			} else	{
				if(width < 1)
				{
					LogManager.EXIT(cMethodName);
					throw new PosControlException("Width Error", SetResultCode(ErrorCode.Illegal, cMethodName));
				}	
				
				// This uses the same map-mode-to-dot conversion that is applied below to numeric
				// alignment and to the page-mode horizontal position.
				nReturnWidth = ConvertMapModeUnitToDot(width);

                // OPOSからのdotサイズ情報ﾁｪｯｸ
                // (MapMode==prDic)なnReturnWidthの値によって、
                // それぞれ印字不可の可能性がある、ﾏﾈｰｼﾞｬの値便利のため
                // ここでﾁｪｯｸする。

                if (!inf.fFuncGrayScale || 
                    ((m_GrayScaleNum == 2 || m_GrayScaleNum == 102 || m_GrayScaleNum == 202 || m_GrayScaleNum == 302) && 
                    inf.fRasterMode))                                      // 高速印字時
                {
                    // When rotated turn printing is on, the limit is fixed and does not depend on
                    // the line width: 1662 dots for monochrome or 831 for two-colour. Without
                    // letter quality the width counts double. For example, on monochrome a width
                    // of 900 dots passes with letter quality, but becomes 1800 without it and
                    // throws.
                    if (m_pRj.m_fBitmapTurnPrint)	// 左90度回転の場合
                    {
                        int nTurnMaxWidth = (m_CapRec2Color == false) ? 1662 : 831;
                        if ((m_RecLetterQuality == true && nReturnWidth > nTurnMaxWidth) ||
                            (m_RecLetterQuality == false && (nReturnWidth * 2) > nTurnMaxWidth))
                        {
                            LogManager.EXIT(cMethodName);
                            throw new PosControlException("Too wide", SetResultCode(ErrorCode.Illegal, cMethodName));
                        }
                    }
                    else
                    {
                            // Here the limit is the receipt line width, with the same doubling
                            // rule. With a line width of 576 and a width of 300 dots, letter
                            // quality passes (300 ≤ 576), but without letter quality 600 > 576
                            // throws.
                            if ((m_RecLetterQuality == true && nReturnWidth > nPrintAreaWidth) ||
                                (m_RecLetterQuality == false && (nReturnWidth * 2) > nPrintAreaWidth))
                            {
                                LogManager.EXIT(cMethodName);
                                    throw new PosControlException("Too wide", SetResultCode(ErrorCode.Illegal, cMethodName));
                        }
                    }
                    // このﾁｪｯｸ後はnReturnWidthの値を使って画像を縮小）拡大しないこと！
                }
			}

			// Both pointers start as IntPtr.Zero, so the finally block can run even when the file
			// check throws before any allocation. Marshal.FreeHGlobal does nothing for
			// IntPtr.Zero.
			IntPtr pBitmap = new IntPtr();
			IntPtr pBitmap2  =new IntPtr();    // 1列に8ドットになるﾃﾞｰﾀをとっておく

		    try
		    {
			    // Both unmanaged buffers are sized to the file length. A missing file is reported
			    // as NoExist before the length is read.
			    System.IO.FileInfo info = new System.IO.FileInfo(fileName);
			    if(!info.Exists)
			    {
				    LogManager.EXIT(cMethodName);
				    throw new PosControlException("File does not exist", SetResultCode(ErrorCode.NoExist, cMethodName));
			    }

			    // The long file length is narrowed to int and then used as the size of both
			    // unmanaged allocations.
			    int nSize = (int)info.Length;
			    pBitmap = Marshal.AllocHGlobal(nSize);
			    pBitmap2 = Marshal.AllocHGlobal(nSize);

                // After this call, the first pointer-sized value in each buffer is read back as a
                // handle through PtrToStructure, so DIB_LoadFile stores pointers there.
                // nReturnWidth controls scaling, and lSize receives a size that is passed on to
                // the conversion. A return value of 0 means success.
                nResult = CBitImage.DIB_LoadFile(pBitmap, fileName, nReturnWidth, true, m_CapRec2Color, pBitmap2, false, out lSize);
			    if(nResult != 0)
			    {
				    // Load failures map as follows: 1 becomes NoExist, 2 becomes extended code 207
				    // for a format mismatch, and any other nonzero value becomes Illegal.
				    switch(nResult)
				    {
					    case 1:
						    LogManager.EXIT(cMethodName);
						    throw new PosControlException("File does not exist", SetResultCode(ErrorCode.NoExist, cMethodName));
					    case 2:
						    m_ResultCodeExtended = 207;
						    LogManager.EXIT(cMethodName);
						    throw new PosControlException(cMethodName + ":differ in format", ErrorCode.Extended, (int)m_ResultCodeExtended);
					    default:
						    LogManager.EXIT(cMethodName);
						    throw new PosControlException("Other", SetResultCode(ErrorCode.Illegal, cMethodName));
				    }
    			
			    }

                // 指定位置を決める
                nTop = 0;
                // The named alignments are carried into nTop unchanged as sentinels. A numeric
                // alignment is converted to dots and halved when letter quality is off, which
                // matches the doubled width rule above. For example, an alignment that converts to
                // 200 dots becomes 100.
                switch (alignment)
                {
                    case (int)BitmapAlignment.BITMAPALIGN_LEFT:
                        nTop = (int)BitmapAlignment.BITMAPALIGN_LEFT;
                        break;

                    case (int)BitmapAlignment.BITMAPALIGN_CENTER:
                        nTop = (int)BitmapAlignment.BITMAPALIGN_CENTER;
                        break;

                    case (int)BitmapAlignment.BITMAPALIGN_RIGHT:
                        nTop = (int)BitmapAlignment.BITMAPALIGN_RIGHT;
                        break;

                    default:
                        nTop = ConvertMapModeUnitToDot(alignment);
                        if (!m_RecLetterQuality)      // 高画質時
                        {
                            nTop /= 2;
                        }
                        break;
                }

                    // Flipping depends on the receipt and bitmap 180-degree flags. With neither
                    // flag set there is no flip. With both set, only a model without two-colour
                    // capability flips. With only the receipt flag set, only a two-colour model
                    // flips. With only the bitmap flag set, fFlip stays false.
                    if (!m_pRj.m_fRec180TurnPrint && !m_pRj.m_fBitmap180TurnPrint)
                    {
                        fFlip = false;
                    }
                    else if (m_pRj.m_fRec180TurnPrint && m_pRj.m_fBitmap180TurnPrint)
                    {
                        if (m_CapRec2Color)  // RT42-Pの場合
                        {
                            fFlip = false;
                        }
                        else                // 反転印字モデルの場合
                        {
                            fFlip = true;

                            // When flipping, LEFT and RIGHT swap sentinels. CENTER and numeric dot
                            // offsets are left unchanged.
                            switch (nTop)
                            {
                                case (int)BitmapAlignment.BITMAPALIGN_LEFT:
                                    nTop = (int)BitmapAlignment.BITMAPALIGN_RIGHT;
                                    break;

                                case (int)BitmapAlignment.BITMAPALIGN_RIGHT:
                                    nTop = (int)BitmapAlignment.BITMAPALIGN_LEFT;
                                    break;
                            }
                        }
                    }
                    else if (m_pRj.m_fRec180TurnPrint && !m_pRj.m_fBitmap180TurnPrint)
                    {
                        if (m_CapRec2Color)      // RT42-Pの場合
                        {
                            fFlip = true;

                            switch (nTop)
                            {
                                case (int)BitmapAlignment.BITMAPALIGN_LEFT:
                                    nTop = (int)BitmapAlignment.BITMAPALIGN_RIGHT;
                                    break;

                                case (int)BitmapAlignment.BITMAPALIGN_RIGHT:
                                    nTop = (int)BitmapAlignment.BITMAPALIGN_LEFT;
                                    break;
                            }
                        }
                        else
                        {
                            fFlip = false;
                        }
                    }

			    // 1倍拡大かどうか。そうであれば専用の高速処理を行う
			    if((nTop == (int)BitmapAlignment.BITMAPALIGN_LEFT)||
				    (nTop == (int)BitmapAlignment.BITMAPALIGN_RIGHT) || (nTop == (int)BitmapAlignment.BITMAPALIGN_CENTER))
			    {
                    // A sentinel nTop goes to ConvertDLLBitimage_PrintBitMap together with the
                    // turn and page-mode flags. A numeric offset goes to ConvertDLLBitimage, which
                    // also receives letter quality. In both cases the returned pointer is copied
                    // into the managed DLLBITIMAGE.
                    IntPtr pdllbitimage = CBitImage.ConvertDLLBitimage_PrintBitMap(
                            (IntPtr)Marshal.PtrToStructure(pBitmap, typeof(IntPtr)),
                            (IntPtr)Marshal.PtrToStructure(pBitmap2, typeof(IntPtr)),
                            nTop,
                            nPrintAreaWidth,
                            (int)lSize,
                            fFlip,
                            (m_pRj.m_fBitmapTurnPrint), (m_pRj.m_fRecPageModePrint), true, m_CapRec2Color, out nGreyScale);
                    pDLogoBitmapDLLBITIMAGE = (DLLBITIMAGE)Marshal.PtrToStructure(pdllbitimage, typeof(DLLBITIMAGE));
			    } else {
                    IntPtr pdllbitimage = CBitImage.ConvertDLLBitimage(
                        (IntPtr)Marshal.PtrToStructure(pBitmap, typeof(IntPtr)),
                            (IntPtr)Marshal.PtrToStructure(pBitmap2, typeof(IntPtr)),
                            nTop,
                            nPrintAreaWidth,
                            (int)lSize,
                            fFlip,
                            m_pRj.m_fBitmapTurnPrint,
                            m_pRj.m_fRecPageModePrint,
                            m_RecLetterQuality,
                            false,
                            m_CapRec2Color, out nGreyScale);
                    pDLogoBitmapDLLBITIMAGE = (DLLBITIMAGE)Marshal.PtrToStructure(pdllbitimage, typeof(DLLBITIMAGE));
			    }

			    // On failure, both native images are deleted before the exception is thrown.
			    // nGreyScale chooses between the "too large" extended code and Illegal.
			    if(pDLogoBitmapDLLBITIMAGE == null)
			    {        
				    CBitImage.DIB_Delete((IntPtr)Marshal.PtrToStructure(pBitmap, typeof(IntPtr)));
				    CBitImage.DIB_Delete((IntPtr)Marshal.PtrToStructure(pBitmap2, typeof(IntPtr)));

				    if(nGreyScale == 1)
				    {
					    m_ResultCodeExtended = 206;
					    LogManager.EXIT(cMethodName);
					    throw new PosControlException(cMethodName + ":Bitmap too large", ErrorCode.Extended, (int)m_ResultCodeExtended);
				    }else{
					    LogManager.EXIT(cMethodName);
					    throw new PosControlException("Other Error", SetResultCode(ErrorCode.Illegal, cMethodName));
				    }
			    }

			    // On success, the native images are released only after the DLLBITIMAGE was
			    // copied, so from here on the code uses only the managed copy.
			    CBitImage.DIB_Delete((IntPtr)Marshal.PtrToStructure(pBitmap, typeof(IntPtr)));
			    CBitImage.DIB_Delete((IntPtr)Marshal.PtrToStructure(pBitmap2, typeof(IntPtr)));
		    }
		    finally
		    {
			    // The unmanaged buffers are freed on every exit from the try block, including each
			    // throw inside it.
			    Marshal.FreeHGlobal(pBitmap2);
			    Marshal.FreeHGlobal(pBitmap);
		    }
			
			// 送信
            // 送信用情報の作成 prt_bmp()参考
            st = m_comm.MakeSendToken((PrinterStation)nRec, m_pRj, m_pRj.ESCCallBack);

            // When receipt 180-degree printing is on, the rotate token is added to the send token
            // before the bitmap data.
            if (m_pRj.m_fRec180TurnPrint)
            {
                m_pRj.AddRotateToken(true, st);
            }

            // Monochrome printers get AddRawBitmapToken and two-colour printers get
            // AddRawBitmapToken2. Both take the image structure by reference.
            if (m_CapRec2Color == false)
            {
                m_pRj.AddRawBitmapToken(ref pDLogoBitmapDLLBITIMAGE, st, true);
            }
            else
            {
                m_pRj.AddRawBitmapToken2(ref pDLogoBitmapDLLBITIMAGE, st, true);
            }
            
            // ##印字開始位置の決定処理
            getPrintAreaPoints(out int nLeft, out int nTop1, out int nRight, out int nBottom);

            // 印刷方向を変えた時は左右と上下を入れ替える必要がある
            if (m_PageModePrintDirection == PageModePrintDirection.BottomToTop ||
                m_PageModePrintDirection == PageModePrintDirection.TopToBottom)
            {
                // For vertical print directions, the area edges from getPrintAreaPoints swap: left
                // with top, and right with bottom. For example, left 0, top 0, right 400, bottom
                // 800 becomes left 0, top 0, right 800, bottom 400, so the horizontal calculation
                // below uses the other axis.
                int swap;
                swap = nLeft;
                nLeft = nTop1;
                nTop1 = swap;
                swap = nRight;
                nRight = nBottom;
                nBottom = swap;
            }

            // Centering subtracts half the bitmap width from the middle of the area. For example,
            // left 0, right 576 and a bitmap 200 dots wide give 288 - 100 = 188. Right alignment
            // would give 576 - 200 = 376.
            int nMidWidth = (nLeft + nRight) / 2;
            int nBmpHeight = pDLogoBitmapDLLBITIMAGE.Heights;
            int nBmpWidth = pDLogoBitmapDLLBITIMAGE.Widths;
            int nHalfWidth = nBmpWidth / 2;

            // This switch reads the original alignment argument, not nTop, so the LEFT/RIGHT swap
            // from flipping does not affect the page-mode position. LEFT passes back the current
            // position. A numeric alignment is converted without the halving applied to nTop.
            switch ((BitmapAlignment)alignment)
            {
                case BitmapAlignment.BITMAPALIGN_LEFT:      // -1
                    AdjustPageModeHorizontalPosition(m_PageModeHorizontalPosition);
                    break;
                case BitmapAlignment.BITMAPALIGN_CENTER:    // -2
                    AdjustPageModeHorizontalPosition(nMidWidth - nHalfWidth);
                    break;
                case BitmapAlignment.BITMAPALIGN_RIGHT:     // -3
                    AdjustPageModeHorizontalPosition(nRight - (nBmpWidth));
                    break;
                default:
                    AdjustPageModeHorizontalPosition(ConvertMapModeUnitToDot(alignment));
                    break;
            }

            // The vertical position moves forward by the bitmap height. For example, a position of
            // 100 with a bitmap 240 dots high becomes 340.
            AdjustPageModeVerticalPosition(nBmpHeight + m_PageModeVerticalPosition);

            // ##データ送信処理

            // データを印字デバイスに送る
            // 送信処理
            if (m_pRj.m_fBitmapTurnPrint || m_pRj.m_fBitmapTurnLeft)
            {
                // The second flag is true when either bitmap turn printing or left turn is set.
                // The remaining arguments are the same in both branches.
                nResult = PrintHelper((PrinterStation)nRec, st, true, true, true);
            }
            else
            {
                nResult = PrintHelper((PrinterStation)nRec, st, false, true, true);
            }

            // MakeErrorResultCode turns the send result into m_ResultCode and
            // m_ResultCodeExtended. Any code other than Success throws with both values.
            m_rjCol.MakeErrorResultCode(nResult, ref m_ResultCode, ref m_ResultCodeExtended);

            if ((int)m_ResultCode != (int)ErrorCode.Success)
            {
                LogManager.EXIT(cMethodName);
                throw new PosControlException(cMethodName + ":Printer Error", m_ResultCode, (int)m_ResultCodeExtended);
            }

            LogManager.EXIT(cMethodName);
		}

        /// <summary>
        ///  指定されたメモリビットマップを印字する 
        /// </summary>
        /// <param name="station">ビットマップを印字する印字デバイスを指定</param>
        /// <param name="data">System.Drawing.BitmapオブジェクトPOSｶｽﾀﾑオブジェクトに依存しない</param>
        /// <param name="width">印字幅</param>
        /// <param name="alignment">印字位置</param>
        public override void PrintMemoryBitmap(PrinterStation station, System.Drawing.Bitmap data, int width, int alignment)
        {
            // This method validates and converts as PrintBitmap does, with these differences: Busy
            // in synchronous mode always throws, and there is no rotated-width limit. The image
            // goes through a temporary BMP file, the turn and page-mode flags reach the conversion
            // as false, and no page-mode position is updated. No EXIT log entry is written on
            // success.
            const string cMethodName = "CPOSPrinter::PrintMemoryBitmap";

            LogManager.ENTERIN(cMethodName);
            LogManager.ENTERIN(string.Format("  Param:   Station is {0}, width is {1}, Alignment is {2}", station, width, alignment));

            int nRec = 2;

            int nResult;
            DLLBITIMAGE pDLogoBitmapDLLBITIMAGE;
            int nGreyScale;
            long lSize;
            SENDTOKEN st;
            int nTop, nReturnWidth, nPrintAreaWidth;
            bool fFlip = false;

            if (State == ControlState.Closed)
            {
                throw new PosControlException(cMethodName + ":Close Check", SetResultCode(ErrorCode.Closed, cMethodName));
            }

            // クレームのチェック
            if (Claimed == false)
            {
                throw new PosControlException("PrintMemoryBitmap:Claim Check Error", SetResultCode(ErrorCode.NotClaimed, cMethodName));
            }

            if (((PosCommon)this).DeviceEnabled == false)
            {
                LogManager.EXIT(cMethodName);
                throw new PosControlException("PrintMemoryBitmap:DeviceEnabled Check Error", SetResultCode(ErrorCode.Disabled, cMethodName));
            }

            // Station, alignment, width パラメータチェック
            switch (station)
            {
                case PrinterStation.Receipt:
                    if (CapRecPresent == false)
                    {
                        LogManager.EXIT(cMethodName);
                        throw new PosControlException("PrintMemoryBitmap:Parameter validity check error", SetResultCode(ErrorCode.Illegal, cMethodName));
                    }
                    // As in PrintBitmap, Receipt is the only station that sets nRec and the print
                    // area width.
                    nRec = 2;
                    nPrintAreaWidth = m_RecLineWidth;
                    break;

                default:
                    LogManager.EXIT(cMethodName);
                    throw new PosControlException("PrintMemoryBitmap:An invalid station was set", SetResultCode(ErrorCode.Illegal, cMethodName));
            }

            if ((alignment != (int)BitmapAlignment.BITMAPALIGN_LEFT) &&
                (alignment != (int)BitmapAlignment.BITMAPALIGN_RIGHT) &&
                (alignment != (int)BitmapAlignment.BITMAPALIGN_CENTER))
            {
                if (alignment < 0)
                {
                    LogManager.EXIT(cMethodName);
                    throw new PosControlException("Alignment Error", SetResultCode(ErrorCode.Illegal, cMethodName));
                }
            }

            // Unlike PrintBitmap, the page-mode and transaction flags are not consulted here. Busy
            // in synchronous mode is always rejected.
            if(!m_AsyncMode && m_State == ControlState.Busy)
            {
                LogManager.EXIT(String.Concat(cMethodName, ":> Busy Error"));
                throw new PosControlException("Busy Check Error", SetResultCode(ErrorCode.Busy, cMethodName));
            }

            // 処理続行不可能のチェック
            if (m_State == ControlState.Error)
            {
                LogManager.EXIT(cMethodName);
                throw new PosControlException("State is Error", SetResultCode(ErrorCode.Failure, cMethodName));
            }

            // The -11 width sentinel behaves as in PrintBitmap: 0 goes to the loader and the fit
            // check is skipped.
            if (width == -11)
            {
                nReturnWidth = 0;		// ｻｲｽﾞ指定なし
            }
            else
            {
                if (width < 1)
                {
                    LogManager.EXIT(cMethodName);
                    throw new PosControlException("Width Error", SetResultCode(ErrorCode.Illegal, cMethodName));
                }

                nReturnWidth = ConvertMapModeUnitToDot(width);

                // OPOSからのdotサイズ情報ﾁｪｯｸ
                // (MapMode==prDic)なnReturnWidthの値によって、
                // それぞれ印字不可の可能性がある、ﾏﾈｰｼﾞｬの値便利のため
                // ここでﾁｪｯｸする。

                if (!inf.fFuncGrayScale ||
                    ((m_GrayScaleNum == 2 || m_GrayScaleNum == 102 || m_GrayScaleNum == 202 || m_GrayScaleNum == 302) &&
                    inf.fRasterMode))                                      // 高速印字時
                {
                    // Only the line-width rule applies here. There is no separate limit branch for
                    // turn printing, so the letter-quality doubling is checked against
                    // m_RecLineWidth alone.
                    if ((m_RecLetterQuality == true && nReturnWidth > nPrintAreaWidth) ||
                            (m_RecLetterQuality == false && (nReturnWidth * 2) > nPrintAreaWidth))
                    {
                        LogManager.EXIT(cMethodName);
                        throw new PosControlException("Too wide", SetResultCode(ErrorCode.Illegal, cMethodName));
                    }
                    // このﾁｪｯｸ後はnReturnWidthの値を使って画像を縮小）拡大しないこと！
                }
            }

            IntPtr pBitmap = new IntPtr();
            IntPtr pBitmap2 = new IntPtr(); 

            // This is a relative path, so the file is written in the process's current working
            // directory.
            string strTemp = @"temp.bmp";

            try
            {
                // jpeg形式の場合、nResult != 0 
                // になったのでbmp形式で取り込む
                data.Save(strTemp, System.Drawing.Imaging.ImageFormat.Bmp);
                // The file's length after the BMP save sizes both unmanaged buffers, as the file
                // length does in PrintBitmap.
                System.IO.FileInfo info = new System.IO.FileInfo(strTemp);

                int nSize = (int)info.Length;
                pBitmap = Marshal.AllocHGlobal(nSize);
                pBitmap2 = Marshal.AllocHGlobal(nSize);

                // The loader reads the temporary file, so the Bitmap must have been saved as BMP
                // just before. The format in which the Bitmap was created does not matter at this
                // point.
                nResult = CBitImage.DIB_LoadFile(pBitmap, strTemp, nReturnWidth, true, m_CapRec2Color, pBitmap2, false, out lSize);

                // The temporary file is deleted right after loading and before nResult is checked,
                // so a failed load does not leave it behind.
                System.IO.File.Delete(strTemp);

                if (nResult != 0)
                {
                    switch (nResult)
                    {
                        case 1:
                            LogManager.EXIT(cMethodName);
                            throw new PosControlException("File does not exist", SetResultCode(ErrorCode.NoExist, cMethodName));
                        case 2:
                            m_ResultCodeExtended = 207;
                            LogManager.EXIT(cMethodName);
                            throw new PosControlException(cMethodName + ":differ in format", ErrorCode.Extended, (int)m_ResultCodeExtended);
                        default:
                            LogManager.EXIT(cMethodName);
                            throw new PosControlException("Other", SetResultCode(ErrorCode.Illegal, cMethodName));
                    }

                }

                // 指定位置を決める
                nTop = 0;
                // Named alignments become sentinels and numeric ones become dot offsets, as in
                // PrintBitmap.
                switch (alignment)
                {
                    case (int)BitmapAlignment.BITMAPALIGN_LEFT:
                        nTop = (int)BitmapAlignment.BITMAPALIGN_LEFT;
                        break;

                    case (int)BitmapAlignment.BITMAPALIGN_CENTER:
                        nTop = (int)BitmapAlignment.BITMAPALIGN_CENTER;
                        break;

                    case (int)BitmapAlignment.BITMAPALIGN_RIGHT:
                        nTop = (int)BitmapAlignment.BITMAPALIGN_RIGHT;
                        break;

                    default:
                        // Halved for low quality, as in PrintBitmap.
                        nTop = ConvertMapModeUnitToDot(alignment);
                        if (!m_RecLetterQuality)      // 高画質時
                        {
                            nTop /= 2;
                        }
                        break;
                }

                    // The flip and LEFT/RIGHT swap rules are the same as in PrintBitmap, including
                    // the difference between two-colour and single-colour printers.
                    if (!m_pRj.m_fRec180TurnPrint && !m_pRj.m_fBitmap180TurnPrint)
                    {
                        fFlip = false;
                    }
                    else if (m_pRj.m_fRec180TurnPrint && m_pRj.m_fBitmap180TurnPrint)
                    {
                        if (m_CapRec2Color)  // RT42-Pの場合
                        {
                            fFlip = false;
                        }
                        else                // 反転印字モデルの場合
                        {
                            fFlip = true;

                            switch (nTop)
                            {
                                case (int)BitmapAlignment.BITMAPALIGN_LEFT:
                                    nTop = (int)BitmapAlignment.BITMAPALIGN_RIGHT;
                                    break;

                                case (int)BitmapAlignment.BITMAPALIGN_RIGHT:
                                    nTop = (int)BitmapAlignment.BITMAPALIGN_LEFT;
                                    break;
                            }
                        }
                    }
                    else if (m_pRj.m_fRec180TurnPrint && !m_pRj.m_fBitmap180TurnPrint)
                    {
                        if (m_CapRec2Color)      // RT42-Pの場合
                        {
                            fFlip = true;

                            switch (nTop)
                            {
                                case (int)BitmapAlignment.BITMAPALIGN_LEFT:
                                    nTop = (int)BitmapAlignment.BITMAPALIGN_RIGHT;
                                    break;

                                case (int)BitmapAlignment.BITMAPALIGN_RIGHT:
                                    nTop = (int)BitmapAlignment.BITMAPALIGN_LEFT;
                                    break;
                            }
                        }
                        else
                        {
                            fFlip = false;
                        }
                    }

                // 1倍拡大かどうか。そうであれば専用の高速処理を行う
                if ((nTop == (int)BitmapAlignment.BITMAPALIGN_LEFT) ||
                    (nTop == (int)BitmapAlignment.BITMAPALIGN_RIGHT) || (nTop == (int)BitmapAlignment.BITMAPALIGN_CENTER))
                {
                    // Turn printing and page-mode printing are passed as false here, so
                    // m_fBitmapTurnPrint and m_fRecPageModePrint do not reach the conversion.
                    IntPtr pdllbitimage = CBitImage.ConvertDLLBitimage_PrintBitMap(
                            (IntPtr)Marshal.PtrToStructure(pBitmap, typeof(IntPtr)),
                            (IntPtr)Marshal.PtrToStructure(pBitmap2, typeof(IntPtr)),
                            nTop,
                            nPrintAreaWidth,
                            (int)lSize,
                            fFlip,
                            false, false, true, m_CapRec2Color, out nGreyScale);
                    pDLogoBitmapDLLBITIMAGE = (DLLBITIMAGE)Marshal.PtrToStructure(pdllbitimage, typeof(DLLBITIMAGE));
                }
                else
                {
                    IntPtr pdllbitimage = CBitImage.ConvertDLLBitimage(
                            (IntPtr)Marshal.PtrToStructure(pBitmap, typeof(IntPtr)),
                            (IntPtr)Marshal.PtrToStructure(pBitmap2, typeof(IntPtr)),
                            nTop,
                            nPrintAreaWidth,
                            (int)lSize,
                            fFlip,
                            false,
                            false,
                            m_RecLetterQuality,
                            false,
                            m_CapRec2Color, out nGreyScale);
                    pDLogoBitmapDLLBITIMAGE = (DLLBITIMAGE)Marshal.PtrToStructure(pdllbitimage, typeof(DLLBITIMAGE));
                }

                // The failure handling matches PrintBitmap: the native images are deleted, then
                // either extended code 206 or Illegal is thrown depending on nGreyScale.
                if (pDLogoBitmapDLLBITIMAGE == null)
                {
                    CBitImage.DIB_Delete((IntPtr)Marshal.PtrToStructure(pBitmap, typeof(IntPtr)));
                    CBitImage.DIB_Delete((IntPtr)Marshal.PtrToStructure(pBitmap2, typeof(IntPtr)));

                    if (nGreyScale == 1)
                    {
                        m_ResultCodeExtended = 206;
                        LogManager.EXIT(cMethodName);
                        throw new PosControlException(cMethodName + ":Bitmap too large", ErrorCode.Extended, (int)m_ResultCodeExtended);
                    }
                    else
                    {
                        LogManager.EXIT(cMethodName);
                        throw new PosControlException("Other Error", SetResultCode(ErrorCode.Illegal, cMethodName));
                    }
                }

                CBitImage.DIB_Delete((IntPtr)Marshal.PtrToStructure(pBitmap, typeof(IntPtr)));
                CBitImage.DIB_Delete((IntPtr)Marshal.PtrToStructure(pBitmap2, typeof(IntPtr)));
            }
            finally
            {
                Marshal.FreeHGlobal(pBitmap2);
                Marshal.FreeHGlobal(pBitmap);
            }

            // 送信
            // 送信用情報の作成 prt_bmp()参考
            st = m_comm.MakeSendToken((PrinterStation)nRec, m_pRj, m_pRj.ESCCallBack);

            // The token is built in the same order as in PrintBitmap: rotation first, then the
            // monochrome or two-colour bitmap data.
            if (m_pRj.m_fRec180TurnPrint)
            {
                m_pRj.AddRotateToken(true, st);
            }

            if (m_CapRec2Color == false)
            {
                m_pRj.AddRawBitmapToken(ref pDLogoBitmapDLLBITIMAGE, st, true);
            }
            else
            {
                m_pRj.AddRawBitmapToken2(ref pDLogoBitmapDLLBITIMAGE, st, true);
            }

            // データを印字デバイスに送る
            // 送信処理
            if (m_pRj.m_fBitmapTurnPrint || m_pRj.m_fBitmapTurnLeft)
            {
                // The send flag still reads m_fBitmapTurnPrint and m_fBitmapTurnLeft, even though
                // those flags were not passed to the conversion above.
                nResult = PrintHelper((PrinterStation)nRec, st, true, true, true);
            }
            else
            {
                nResult = PrintHelper((PrinterStation)nRec, st, false, true, true);
            }

            // The device result is mapped as in PrintBitmap. Any code other than Success throws
            // with the extended code.
            m_rjCol.MakeErrorResultCode(nResult, ref m_ResultCode, ref m_ResultCodeExtended);

            if ((int)m_ResultCode != (int)ErrorCode.Success)
            {
                LogManager.EXIT(cMethodName);
                throw new PosControlException(cMethodName + ":Printer Error", m_ResultCode, (int)m_ResultCodeExtended);
            }
        }
        #endregion

        // ﾌﾟﾘﾝﾄｻｰﾊﾞｰとの交換部（自動作成[通信の呼び出し部のみ自動生成する ( RsPrnCom )]) PrnBase.cppのPrintBaseよりコピペ 
        private long ExchangePrinterCheckAndDo(INI_INF pIni)
        {
            // Returns 0 on success, 107 when a LAN port-open request fails, 113 when LAN recovery
            // times out, and 111 for the other failures. The outer loop reconnects, while the
            // inner loop resends and reads replies on the same connection. PrinterSerial collects
            // the serial text parsed from the replies.
            string PrinterSerial = "";
            // Both timeouts are parsed with int.Parse, so a value that is not numeric throws
            // FormatException before any connection is made.
            int SendTimeout = int.Parse(pIni.SendTimeouts);
            int m_nResetTimeout = int.Parse(pIni.ResetTimeout);
            // m_nTry counts both failed sends and complete replies that lack the serial marker. It
            // is reset to 0 after each successful send.
            long m_nTry = 0;
            int m_time1, m_time2;
            long m_nTryMax = 4;

            if (pIni.fLAN)
            {
                // On LAN, one more reply without the marker is tolerated: the limit is 5 instead
                // of 4.
                m_nTryMax = 5;
            }

            // Each pass connects and rebuilds the request. A pass ends only by returning or by a
            // send failure that breaks back to here.
            while (true)
            {
                // 接続〜リセットコマンドの送信は、シリアル番号の一致であれ自動再接続であれ、
                // 先の処理でプリンタが印字可能状態でなかったが
                // 存在していることが確認された場合を考慮して、実行する。
                // 接続
                m_comm.Connect(inf.Port, inf.Protocol, inf.fParallel, inf.fSerial, inf.fUSB, inf.ID, inf.ResetTimeout);

                //----------------------------------------------------
                // アプリに安定して読んでもらうために、
                // さらにリセットの結果もアプリに返さないようにするため、ここで Asyncしてない
                int i = 0;
                // A fixed 10-byte request is sent unchanged on every attempt and every resend.
                byte[] data2 = new byte[10];
                data2[i++] = 0x1D;
                data2[i++] = 0x65;
                data2[i++] = 0x52; // R
                data2[i++] = 0x45; // E
                data2[i++] = 0x41; // A
                data2[i++] = 0x44; // D
                data2[i++] = 0x56; // V
                data2[i++] = 0x41; // A
                data2[i++] = 0x52; // R
                data2[i++] = 0x49; // I

                // The inner loop is re-entered through continue when LAN recovery sets fResend,
                // and the request is then resent without reconnecting.
                while (true)
                {
                    // The first three send failures each wait 10 ms and break to the outer loop,
                    // which reconnects. On the fourth, LAN tries a port-open request and returns
                    // 107 if that fails. Otherwise the connection is dropped and 111 is returned.
                    if (AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, data2, RequestObject.Request.Priority.Normal, SendTimeout) == false)
                    {
                        if (m_nTry < 3)
                        {
                            m_nTry++;
                            Thread.Sleep(10);
                            break;
                        }

                        // LANを使っている場合には、ポートを強制オープンにして次回スタート時にポートオープン成功にする
                        if (pIni.fLAN)
                        {
                            if (AsyncOutputMonitor.Instance(DevicePath).MakePortOpenRequest(DevicePath) == false)
                            {
                                return 107;
                            }
                        }
                        m_comm.Disconnect(false);
                        return 111;
                    }

                    // A successful send clears the counter, so the reply-retry limit below is
                    // counted from zero.
                    m_nTry = 0;

                    // プリンターが電源投入直後で、リセットコマンドにRESET!をつけて送る場合に、
                    // リセットコマンドに対してシリアルﾅﾝﾊﾞｰの要求が返ってくる。
                    // この時、自動接続が働いて次の処理でシリアル番号の一致確認を行って、
                    // 一致したので印字可能状態になる可能性がのある。
                    // リセットコマンドを送信して印字可能状態であってはならので、
                    // リセットコマンドの送信前に印字可能ｽﾃｰﾀｽでないことを確認する。
                    // 接続が継続しているのでリセットに対する応答であるprn_resbufdはあっても
                    // nprn==TRUEのはず、ﾌﾟﾘﾝﾄｻｰﾊﾞｰには電源断状態のまま送っているので(印字可らならﾌﾟﾘﾝﾄｻｰﾊﾞｰ)

                    bool fLoop = true;
                    // fResend is set only after LAN recovery completes. It makes the inner loop
                    // send the request again instead of going on to the serial comparison.
                    bool fResend = false;
                    // readBuffer accumulates received telegrams across reads, and nLength holds
                    // their total length for the marker scan.
                    byte[] readBuffer = new byte[0];
                    int nLength = 0;
                    // LAN使用時、電源断であることをチェックし、印字不可errstrを出力する
                    // そして、明示的にリセット３ｺﾏﾝﾄﾞを送信し、通信を印字可能にする
                    ResponseObject.Response resTmp;

                    Thread.Sleep(10);
                    // m_time1 marks the start of the wait. It is reset after every complete reply,
                    // so the 1000 ms timeout measures silence since the last reply.
                    m_time1 = System.Environment.TickCount;
                    while (fLoop)
                    {
                        // The response is polled with a wait of 0, so null just means nothing has
                        // arrived yet.
                        resTmp = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.ReceiveTelegram, 0);
                        if (resTmp != null)
                        {
                            if (resTmp.ApiResponse == false)
                            {
                                // A failed API response resends the same request and keeps
                                // reading, until no complete reply has come for the reset timeout.
                                AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, data2, RequestObject.Request.Priority.Normal, SendTimeout);
                                if ((System.Environment.TickCount - m_time1) > m_nResetTimeout)
                                {
                                    m_comm.Disconnect(true);
                                    return 111;
                                }
                                Thread.Sleep(10);
                                continue;
                            }

                            // Concat followed by ToArray creates a new array containing all bytes
                            // received so far.
                            readBuffer = readBuffer.Concat(resTmp.ReceiveTelegram.TelegramArray).ToArray();
                            nLength += resTmp.ReceiveTelegram.TelegramArray.Length;

                            // Accumulated data counts as a complete reply only when its last byte
                            // is 0x00. Otherwise the loop waits 1 ms and reads more.
                            if (readBuffer[nLength - 1] != 0x00)
                            {
                                Thread.Sleep(1);
                                continue;
                            }

                            // The scan looks for a two-byte marker. The bytes after it, up to
                            // 0x0D, become PrinterSerial. For example, marker, '1', '2', '3', 0x0D
                            // yields "123" and ends the wait. A marker without 0x0D keeps the loop
                            // reading, and the next scan starts again from the first byte.
                            bool bFind55 = false;
                            for (int j = 1; j < nLength; j++)
                            {
                                if (bFind55 == false)
                                {
                                    if (readBuffer[j - 1] == 0x37 && readBuffer[j] == 0x61)
                                    {
                                        bFind55 = true;
                                        PrinterSerial = "";
                                    }
                                }
                                else
                                {
                                    if (readBuffer[j] != 0x0D) // 終了ｺｰﾄﾞ
                                    {
                                        PrinterSerial += ((char)readBuffer[j]).ToString();
                                    }
                                    else
                                    {
                                        fLoop = false;
                                        break;
                                    }
                                }
                            }

                            // A complete reply without the marker counts as a retry. With the
                            // non-LAN limit of 4, the fifth such reply disconnects and returns
                            // 111.
                            m_time1 = System.Environment.TickCount;
                            if (bFind55 == false)
                            {
                                m_nTry++;
                                if (m_nTry > m_nTryMax)
                                {
                                    m_comm.Disconnect(true);
                                    return 111;
                                }
                            }
                        }
                        else
                        {
                            // 受信タイムアウト
                            m_time2 = System.Environment.TickCount - m_time1;
                            // After more than 1000 ms without a response, LAN runs the recovery
                            // below. Other connections return 111 at once, without disconnecting.
                            if (m_time2 > 1000) // 1秒間タイムアウトした場合
                            {
                                if (pIni.fLAN) // LANの場合
                                {
                                    // リトライ処理
                                    m_comm.StartSendBlankThread();
                                    
                                    // During recovery the blank-sending thread runs until
                                    // RecvReadVariData returns 0, then it is stopped and the code
                                    // waits 1 second. Exceeding the reset timeout stops the
                                    // thread, disconnects and returns 113.
                                    int nTime = System.Environment.TickCount;
                                    while (true)
                                    {
                                        byte[] RecvData;
                                        int result = m_comm.RecvReadVariData(out RecvData);
                                        if (result == 0)
                                        {
                                            m_comm.StopSendBlankThread();
                                            Thread.Sleep(1000);
                                            break;
                                        }
                                        if ((System.Environment.TickCount - nTime) > m_nResetTimeout)
                                        {
                                            m_comm.StopSendBlankThread();
                                            m_comm.Disconnect(true);
                                            return 113;
                                        }
                                        Thread.Sleep(10);
                                    }

                                    // The drain reads every 100 ms until the received lengths,
                                    // starting from 1, reach m_nSendBlankCnt. For example, with a
                                    // count of 10, reads of 4 and 5 bytes give 1 + 4 + 5 = 10.
                                    // More than 30 reads returning 112, about 3 seconds, end the
                                    // drain early.
                                    int send_nDrain = 1;
                                    int m_time2_sp_cnt = 0;
                                    do
                                    {
                                        Thread.Sleep(100);

                                        byte[] RecvData;
                                        int result = m_comm.RecvReadVariData(out RecvData);
                                        
                                        // 112 is the result counted as "no communication". Any
                                        // other result adds the length of RecvData.
                                        if (result == 112)   // 無通信
                                        {
                                            m_time2_sp_cnt++;
                                            if (m_time2_sp_cnt > 30)
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            send_nDrain += RecvData.Length;
                                        }
                                    }
                                    while (send_nDrain < m_comm.m_nSendBlankCnt);

                                    // The break leaves the reply loop, and fResend then sends the
                                    // request again on the same connection.
                                    fResend = true;
                                    break;
                                }
                                else
                                {
                                    return 111;
                                }
                            }
                        }
                        Thread.Sleep(10);
                    }

                    // After recovery the code goes back to the send step, skipping the RESET3 and
                    // serial handling for this round.
                    if (fResend)
                    {
                        continue;
                    }

                    // LAN使用時で、電源がＯＮの場合は、リセットコマンド３を明示的に送信する
                    if( pIni.fLAN )
                    {
                        // This fixed byte sequence is sent only on LAN. A send failure marks the
                        // power as off in m_comm and m_rjCol. Either way, processing continues to
                        // the serial comparison instead of returning.
                        byte[] bRESET3 = new byte[] {0x00, 0x00, 0x00, 0x1B, 0x3D, 0x02, 0x52, 0x45, 0x53, 0x45, 0x54, 0x33, 0x1B, 0x3D, 0x03 };
                        if( AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, bRESET3, RequestObject.Request.Priority.Normal, SendTimeout) == false )
                        {
                            LogManager.logger.Error("  DeviceEnabled=TRUEで、SxWritePortが失敗したため、内部状態を電源断状態に変更します。");
                            m_comm.m_PowerOn = false;
                            m_rjCol.PowerStatusRecieveAction(false);
                        }
                        else
                        {
                            LogManager.logger.Info("  DeviceEnabled=TRUEで、RESET3 データ送信処理成功(SxWritePort)");
                            ResponseObject.Response resData;
                            int nTime = Environment.TickCount;
                            while (true)
                            {
                                // The wait for a reply that TurnOnCheck accepts lasts at most 5000
                                // ms. On timeout the power is marked off and the code moves on.
                                if ( Environment.TickCount - nTime > 5000 )
                                {
                                    LogManager.logger.Error("リセットコマンド３送信後、規程時間まってもリセットコマンド３応答を取得できませんでした。");
                                    m_rjCol.PowerStatusRecieveAction(false);
                                    m_comm.m_PowerOn = false;
                                    m_rjCol.PowerStatusRecieveAction(false);
                                    break;
                                }

                                // This is polled with a wait of 0 and no sleep in between, until
                                // TurnOnCheck accepts a response or the 5000 ms limit is reached.
                                resData = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.ReceiveTelegram, 0);
                                if (resData != null)
                                {
                                    byte[] resbuf = resData.ReceiveTelegram.TelegramArray;
                                    if (TurnOnCheck(resbuf))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // The setup sequence runs only when the parsed serial differs from the stored
                    // one. A matching serial goes straight to the final disconnect and returns 0.
                    if (pIni.PrinterSerialNo != PrinterSerial)
                    {
                        // CheckPrinterStatus gets up to four attempts, 10 ms apart. The counter
                        // reaches 3 on the fourth failure, which disconnects and returns 111.
                        int nCnt = 0;
                        while (true)
                        {
                            if (CheckPrinterStatus(pIni))
                            {
                                break;
                            }
                            else
                            {
                                if (nCnt >= 3)
                                {
                                    LogManager.logger.Error("CheckPrinterStatus失敗");
                                    m_comm.Disconnect(true);
                                    return 111;
                                }
                                nCnt++;
                                Thread.Sleep(10);
                            }
                        }
                        // A reset request is made and ResetCmdWait is called. Non-LAN connections
                        // then also require a reset reply response, or they return 111.
                        AsyncOutputMonitor.Instance(DevicePath).MakeResetRequest(DevicePath, true);
                        ResetCmdWait();

                        //---------------------------------------------------------------
                        if (inf.fLAN == false)
                        {
                            if (AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.ResetRepry, 0) == null)
                            {
                                LogManager.logger.Error("リセット結果取得できず失敗");
                                m_comm.Disconnect(true);
                                return 111;
                            }
                        }

                        //-----------------------------------------------------------------
                        bool fSerialRetry = false;
                        // If PrinterSetting fails on a non-USB connection, the code returns 111
                        // immediately. USB gets exactly one more attempt after another
                        // ResetCmdWait, and a second USB failure returns 111.
                        while (true)
                        {
                            if (PrinterSetting(pIni))
                            {
                                break;
                            }
                            else if (inf.fUSB == false)
                            {
                                LogManager.logger.Error("PrinterSetting失敗");
                                m_comm.Disconnect(false);
                                return 111;
                            }
                            else
                            {
                                // シリアル番号が不一致の場合
                                if (fSerialRetry)
                                {
                                    LogManager.logger.Error("PrinterSetting失敗");
                                    m_comm.Disconnect(false);
                                    return 111;
                                }
                                fSerialRetry = true;
                                ResetCmdWait();
                            }
                        }
                        //-----------------------------------------------------------------
                        pIni.PrinterSerialNo = PrinterSerial;
                        // The port is rebuilt from the new serial: serial "A1" gives "USB"
                        // followed by "A1". ChangeRegistryPrinterSerialNo stores this port only
                        // when pIni.fUSB is set.
                        pIni.Port = "USB" + PrinterSerial;
                        // A failure to store the configuration is only logged. The method still
                        // finishes with 0.
                        if (ChangeRegistryPrinterSerialNo(pIni) == false)
                        {
                            LogManager.logger.Error("ChangeRegistryPrinterSerialNo失敗:処理は継続します。");
                        }
                    }

                    // Every successful path ends here with Disconnect(false) and 0, whether or not
                    // the serial changed.
                    m_comm.Disconnect(false);
                    return 0;
                }
            }
        }

        /// <summary>
        ///  レジストリ変更処理
        /// </summary>
        /// <param name="pIni"></param>
        /// <returns></returns>
        private bool ChangeRegistryPrinterSerialNo(INI_INF pIni)
        {
            //SOのレジストリのシリアル番号変更
            bool Ret = true;

            // The serial goes first to ConfigHolder and then to the configuration property. Any
            // exception sets the result to false, but the port update and registration below still
            // run.
            try
            {
                //ConfigHolderを更新
                ConfigHolder.Instance(DevicePath).PrinterSerialNo = pIni.PrinterSerialNo;
                //プロパティも更新
                base.SetConfigurationProperty("PrinterSerialNo", pIni.PrinterSerialNo);
            }
            catch
            {
                Ret = false;
            }

            // The port is stored only for USB connections, with the same catch-all handling as the
            // serial update.
            if (pIni.fUSB)
            {
                try
                {
                    ConfigHolder.Instance(DevicePath).Port = pIni.Port;
                    base.SetConfigurationProperty("Port", pIni.Port);
                }
                catch
                {
                    Ret = false;
                }
            }
            
            // RegisterSO runs on every path, including after a failed update. Exceptions from this
            // call are not caught here.
            AsyncOutputMonitor.Instance(DevicePath).RegisterSO(DevicePath);

            return Ret;
        }

        /// <summary>
        /// Both branches call PrinterSetting_SERIAL and differ only in the flag, which is true when
        /// pIni.fSerial is set. The result of that call is returned unchanged.
        /// </summary>
        private bool PrinterSetting(INI_INF pIni)
        {
            bool Ret = false;

            if (pIni.fSerial)
            {
                Ret = PrinterSetting_SERIAL(pIni, true);
            }
            else
            {
                Ret = PrinterSetting_SERIAL(pIni, false);
            }
            return Ret;
        }
        #endregion
    }
}
