/*
 * Keeps the receipt station's printing state and groups output into three kinds of bracket:
 * transactions, 90-degree turn printing and page mode. Each Start method opens a SENDTOKEN queue
 * for station 2 through m_comm.MakeSendToken and raises a flag; the Entry methods move a caller's
 * token entries to the front of the open queue; each End method either flushes on cancel or
 * finishes the queue and sends it through OutputDevice, then drops the queue and clears the flag.
 * Ending a turn print while a transaction is open hands the turn queue to EntryTransaction instead
 * of printing it. Helpers size sideways printing and paper-cut feed, and download a stamp bitmap
 * after checking NVRAM space.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Threading;

using Microsoft.PointOfService;
using NLog;

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// RJ005Hオブジェクト
    /// </summary>
    public partial class RJDevice
    {
        // レシート制御関連情報
        public int      m_RecFontSizeNo                                            { get; set; }                   //  0 in effect(0:small 1:medim 2:large)
        public bool     m_fRecRotate                                               { get; set; }                   //  0:Disable Rotate / 1:Enable Rotate
        /// <summary>
        /// Set by StartTransaction and cleared by EndTransaction; while true, End90TurnPrint passes
        /// its queue to EntryTransaction instead of sending it, and EndPageModePrint sends nothing.
        /// </summary>
        public bool     m_fRecTransaction                                          { get; set; }                   //  Transaction Flag                                                            (true=DuringTransaction)
        /// <summary>
        /// Non-null while a page-mode bracket is open; StartPageModePrint returns 1 instead of
        /// opening a second one.
        /// </summary>
        public SENDTOKEN m_pRecPageModeQueue                                    { get; set; }                   //  Page Mode Queue                                                             (Null=Cancel)
        public bool     m_fRecPageModePrint                                        { get; set; }                   //  Page Mode PrintFlag                                                         (true=InProcessPage)
        /// <summary>
        /// Non-null while a turn-print bracket is open; Start90TurnPrint returns 1 rather than
        /// replacing it, and End90TurnPrint drops it on both print paths.
        /// </summary>
        public SENDTOKEN m_pRecTurnQueue                                        { get; set; }                   //  Trun Print Queue                                                            (Null=Cancel)
        public bool     m_fRecTurnLeft                                             { get; set; }                   //  True=TurnLeft, False=TurnRight
        public bool     m_fRecTurnPrint                                            { get; set; }                   //  Trun Print Flag                                                             (true=InProcessTurn)
        public bool     m_fRec180TurnPrint                                         { get; set; }                   //  180degr Turn Print Flag
        public bool     m_fBitmapTurnLeft                                          { get; set; }                   //  True=TurnLeft, False=TurnRight
        public bool     m_fBitmap180TurnPrint                                      { get; set; }                   // 180degr Turn Bitmap Flag
        public bool     m_fBitmapTurnPrint                                         { get; set; }                   //  Turn Bitmap Flag                                                            (true=TurnBitmapON)
        public long     escAlignment											   { get; set; }                   // escAlignment
		public int      m_QRErrorLV                                                { get; set; }                   //  QRエラー訂正レベル
        public int      m_MicorQRErrorLV                                           { get; set; }                   //  MicroQRエラー訂正レベル
        public int      m_PDFErrorLV                                               { get; set; }                   //  PDFエラー訂正レベル
        public long     m_PDFHVSize                                                { get; set; }                   //  PDF417現縦倍率X/Y
        public long     m_PDFSize                                                  { get; set; }                   //  PDF417現サイズ
        public long     m_PDFMode                                                  { get; set; }                   //  PDF417現モード
        public long     m_DMVHSize                                                 { get; set; }                   //  DataMatrix現サイズ

        public byte     m_FontNo                                                   { get; set; }                   //  フォントNo

		public int		m_iLogoSetFlag  { get; set; }					//  確認用ロゴ情報取得済み

		//  キャッシュ格納用
		public byte[]	m_pTopLogoData { get; set; }
		public long		m_TopLogoDataLength { get; set; }
		public byte[]	m_pBottomLogoData { get; set; }
		public long		m_BottomLogoDataLength { get; set; }

		/// <summary>
		/// 90度回転印字(ターンレフト/ターンライト)準備
		/// </summary>
		/// <param name="InnerStation"></param>
		/// <param name="fTurnLeft"></param>
		/// <returns></returns>
		internal int Start90TurnPrint(int InnerStation, bool fTurnLeft)
		{
			if (InnerStation == 2)
			{
				if (m_pRecTurnQueue != null)
				{
					return 1;
				}

				m_pRecTurnQueue = m_comm.MakeSendToken((PrinterStation)InnerStation, this, ESCCallBack);

				if (m_pRecTurnQueue == null)
				{
					return 2;
				}

				m_fRecTurnPrint = true;
				m_fRecTurnLeft = fTurnLeft;
			}

			return 0;
		}

		/// <summary>
		/// 回転印字終了(ターンレフト/ターンライト)
		/// </summary>
		/// <param name="Station"></param>
		/// <param name="fPrint"></param>
		/// <param name="fProcMode"></param>
		/// <param name="prior"></param>
		/// <param name="plOutputID"></param>
		/// <returns></returns>
		internal int End90TurnPrint(int Station, bool fPrint, bool fProcMode, int prior, ref long plOutputID)
		{
			int iStatus = 0;
			SENDTOKEN RecTurnQ = null;
			bool fTurnLeft = true;

			if ((Station == 2) && (m_fRecTurnPrint == false))
			{
				return 0;	//正常
			}

			// On cancel nothing is sent; the receipt queue goes to FlushTurnPrintQueue and the
			// flag is cleared, so a repeated End90TurnPrint returns 0 at the first check.
			if (fPrint == false)
			{
				// 印字取消
				if (Station == 2)
				{
					FlushTurnPrintQueue(2);
					m_fRecTurnPrint = false;
				}

				return 0;	//正常
			}

			if (m_fRecTransaction)
			{
				// トランザクション中
				if (Station == 2)		//  Rec
				{
					RecTurnQ = m_pRecTurnQueue;
					fTurnLeft = m_fRecTurnLeft;
				}

				// Header first, then trailer, in both branches; these calls take the queue itself,
				// so they must run before it is handed on or sent.
				AddTurnPrintHeaderToken(Station, fTurnLeft, RecTurnQ);
				AddTurnPrintTrailerToken(Station, fTurnLeft, RecTurnQ);

				EntryTransaction((PrinterStation)Station, RecTurnQ);			//  Entry Transaction

				// Dropping the reference and the flag lets Start90TurnPrint open a new turn queue
				// later.
				m_pRecTurnQueue = null;
				m_fRecTurnPrint = false;
			}
			else
			{
				// トランザクション中ではない
				if (Station == 2)		//  Rec
				{
					RecTurnQ = m_pRecTurnQueue;
					fTurnLeft = m_fRecTurnLeft;
				}

				AddTurnPrintHeaderToken(Station, fTurnLeft, RecTurnQ);
				AddTurnPrintTrailerToken(Station, fTurnLeft, RecTurnQ);

				iStatus = (int)OutputDevice(RecTurnQ, fProcMode, prior, ref plOutputID);		//  Output Device

				m_pRecTurnQueue = null;
				m_fRecTurnPrint = false;
			}

			return iStatus;
		}

		/// <summary>
		/// ページモード開始
		/// </summary>
		/// <param name="InnerStation"></param>
		/// <returns></returns>
		public int StartPageModePrint(int InnerStation)
		{
			if (InnerStation == 2)
			{
				if (m_pRecPageModeQueue != null)
				{
					return 1;
				}

				m_pRecPageModeQueue = m_comm.MakeSendToken((PrinterStation)InnerStation, this, ESCCallBack);

				if (m_pRecPageModeQueue == null)
				{
					return 2;
				}

				m_fRecPageModePrint = true;
			}

			return 0;
		}

		/// <summary>
		/// ページモード印字グループ化処理
		/// </summary>
		/// <param name="Station"></param>
		/// <param name="pData"></param>
		/// <returns></returns>
		int EntryPageModePrint(int Station, SENDTOKEN pData)
		{
			// Same hand-over as EntryTransaction: the caller's entries go in front of the
			// page-mode queue, which is kept newest-first, and the caller's list is then cleared.
			m_pRecPageModeQueue.TokenList.InsertRange(0, pData.TokenList);
			pData.TokenList.Clear();
			// Resetting the list and its size before DestroySendToken leaves pData holding none of
			// the moved entries when it is destroyed.
			pData.TokenListAllDataSize = 0;

			m_comm.DestroySendToken(ref pData);
			// pData is a by-value parameter, so this clears only the local copy; the caller's
			// variable still refers to the same token object.
			pData = null;
			return 0;
		}

		/// <summary>
		/// ページモード印字終了
		/// </summary>
		/// <param name="Station"></param>
		/// <param name="fPrint"></param>
		/// <param name="fProcMode"></param>
		/// <param name="prior"></param>
		/// <param name="plOutputID"></param>
		/// <returns></returns>
		internal int EndPageModePrint(int Station, bool fPrint, bool fProcMode, int prior, ref long plOutputID)
		{
			int iStatus = 0;

			if ((Station == 2) && (m_fRecPageModePrint == false))
			{
				return 0;	//正常
			}      

			if (fPrint == false)
			{
				// 印字取消
				if (Station == 2)
				{
					FlushPagePrintQueue(2);
					m_fRecPageModePrint = false;
				}

				return 0;	//正常
			}

			// In a transaction this branch adds nothing and sends nothing, and m_pRecPageModeQueue
			// and m_fRecPageModePrint keep their values.
			if (m_fRecTransaction)
			{
				// トランザクション中
				// ページモード解除フォーマットは特に出力せず、そのまま閉じます。
			}
			else
			{
				// トランザクション中ではない
				AddPagePrintTrailerToken(Station, m_pRecPageModeQueue);

				iStatus = (int)OutputDevice(m_pRecPageModeQueue, fProcMode, prior, ref plOutputID);		//  Output Device

				m_pRecPageModeQueue = null;
				m_fRecPageModePrint = false;
			}

		    return iStatus;
		}

        /// <summary>
        /// 横向き印字の最大行数取得
        /// </summary>
        /// <param name="InitRecLineChars"></param>
        /// <param name="iRecLineChars"></param>
        /// <param name="iRecLineHeight"></param>
        /// <param name="iRecLineSpacing"></param>
        /// <returns></returns>
        internal int GetSidewaysMaxLines(string InitRecLineChars, int iRecLineChars, int iRecLineHeight, int iRecLineSpacing)
        {
            int iSidewaysMaxLines;
            if (m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LSER") || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LPAR") || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LLAN") || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LUSB"))
            {
                // FP32Lの場合のプロパティ値を返却する
                iSidewaysMaxLines = (int)m_pPosPrinter.m_RecLineWidth;
            }
            else
            {
                // ラスターの場合
                if (InitRecLineChars.Equals("53"))
                {
                    iSidewaysMaxLines = 640;
                }
                else if (InitRecLineChars.Equals("48"))
                {
                    if (iRecLineChars == 42)
                    {
                        iSidewaysMaxLines = 512;
                    }
                    else
                    {
                        iSidewaysMaxLines = 576;
                    }
                }
                else if (InitRecLineChars.Equals("42"))
                {
                    iSidewaysMaxLines = 512;
                }
                else if (InitRecLineChars.Equals("36"))
                {
                    iSidewaysMaxLines = 436;
                }
                else if (InitRecLineChars.Equals("35"))
                {
                    iSidewaysMaxLines = 420;
                }
                else if (InitRecLineChars.Equals("30"))
                {
                    iSidewaysMaxLines = 360;
                }
                else
                {
                    iSidewaysMaxLines = 384;
                }
            }

            // A spacing of 0 or below returns 0, which also keeps the divisions from dividing by
            // zero; font size number 3 first takes 7 off the width. Whole pitches are counted, and
            // a leftover of at least one line height adds one more line: width 640, spacing 50,
            // height 24 gives 12 pitches (600) with 40 left, so 13; width 576, spacing 30 gives 19
            // (570) with 6 left, so 19.
            if (iRecLineSpacing > 0)
            {
                if (m_RecFontSizeNo == 3)
                    iSidewaysMaxLines = (int)iSidewaysMaxLines - 7;

                // 行数計算
                if ((iSidewaysMaxLines - (iSidewaysMaxLines / iRecLineSpacing) * iRecLineSpacing) < iRecLineHeight)
                    return iSidewaysMaxLines / iRecLineSpacing;
                else 
                    return (iSidewaysMaxLines / iRecLineSpacing) + 1;
            }
            else
                return 0;
        }

        /// <summary>
        /// 横向き印字の最大文字数取得
        /// </summary>
        /// <param name="InitRecLineChars"></param>
        /// <param name="iRecLineChars"></param>
        /// <returns></returns>
        internal int GetSidewaysMaxChars(string InitRecLineChars, int iRecLineChars)
        {
            int ret = 0;
            if (m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LSER") || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LPAR") || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LLAN") || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LUSB"))
            {
                // FP32Lの場合のプロパティ値を返却する
                int IniFile_FontNo = m_RecFontSizeNo;
                if (m_pPosPrinter.m_CapRec2Color)
                {
                    switch (IniFile_FontNo)
                    {
                        case 1:
                            ret = 69;
                            break;
                        case 2:
                            ret = 83;
                            break;
                        default:
                            ret = 103;
                            break;
                    }
                }
                else
                {
                    switch (IniFile_FontNo)
                    {
                        case 1:
                            ret = 138;
                            break;
                        case 2:
                            ret = 166;
                            break;
                        default:
                            ret = 207;
                            break;
                    }
                }
            }
            else
            {
                // ラスターの場合
                if (InitRecLineChars.Equals("53"))
                {
                    // Group "53": 53 chars gives the first tier and 64 the second.
                    if (m_pPosPrinter.m_CapRec2Color)
                    {
                        switch (iRecLineChars)
                        {
                            case 53:
                                ret = 69;
                                break;
                            case 64:
                                ret = 83;
                                break;
                            default:
                                ret = 103;
                                break;
                        }
                    }
                    else
                    {
                        switch (iRecLineChars)
                        {
                            case 53:
                                ret = 138;
                                break;
                            case 64:
                                ret = 166;
                                break;
                            default:
                                ret = 207;
                                break;
                        }
                    }
                }
                else if (InitRecLineChars.Equals("48") || InitRecLineChars.Equals("42"))
                {
                    // Groups "48" and "42" share one table: 42 or 48 chars give the first tier and
                    // 51 or 57 the second; for example 57 chars without two-color support gives
                    // 166.
                    if (m_pPosPrinter.m_CapRec2Color)
                    {
                        switch (iRecLineChars)
                        {
                            case 42:
                            case 48:
                                ret = 69;
                                break;
                            case 51:
                            case 57:
                                ret = 83;
                                break;
                            default:
                                ret = 103;
                                break;
                        }
                    }
                    else
                    {
                        switch (iRecLineChars)
                        {
                            case 42:
                            case 48:
                                ret = 138;
                                break;
                            case 51:
                            case 57:
                                ret = 166;
                                break;
                            default:
                                ret = 207;
                                break;
                        }
                    }
                }
                else if (InitRecLineChars.Equals("36"))
                {
                    if (m_pPosPrinter.m_CapRec2Color)
                    {
                        switch (iRecLineChars)
                        {
                            case 36:
                                ret = 69;
                                break;
                            case 43:
                                ret = 83;
                                break;
                            default:
                                ret = 103;
                                break;
                        }
                    }
                    else
                    {
                        switch (iRecLineChars)
                        {
                            case 36:
                                ret = 138;
                                break;
                            case 43:
                                ret = 166;
                                break;
                            default:
                                ret = 207;
                                break;
                        }
                    }
                }
                else if (InitRecLineChars.Equals("30"))
                {
                    // Group "30" has a table only without two-color support (30 chars first tier,
                    // 36 second); with m_CapRec2Color true, ret stays at its initial 0.
                    if (!m_pPosPrinter.m_CapRec2Color)
                    {
                        switch (iRecLineChars)
                        {
                            case 30:
                                ret = 138;
                                break;
                            case 36:
                                ret = 166;
                                break;
                            default:
                                ret = 207;
                                break;
                        }
                    }
                }
                else
                {
                    // Any other InitRecLineChars, "35" included, uses this table: 32 or 35 chars
                    // give the first tier, 38 or 42 the second.
                    if (m_pPosPrinter.m_CapRec2Color)
                    {
                        switch (iRecLineChars)
                        {
                            case 32:
                            case 35:
                                ret = 69;
                                break;
                            case 38:
                            case 42:
                                ret = 83;
                                break;
                            default:
                                ret = 103;
                                break;
                        }
                    }
                    else
                    {
                        switch (iRecLineChars)
                        {
                            case 32:
                            case 35:
                                ret = 138;
                                break;
                            case 38:
                            case 42:
                                ret = 166;
                                break;
                            default:
                                ret = 207;
                                break;
                        }
                    }
                }
            }
            return ret;
        }

		/// <summary>
		/// 用紙カットまでの行数取得
		/// </summary>
		/// <param name="iRecLineSpacing"></param>
		/// <returns></returns>
		internal int GetRecLinesToPaperCut(int iRecLineSpacing)
		{
			int ret;

			if (iRecLineSpacing != 0)
			{
				if ((96 % iRecLineSpacing) == 0)
					ret = (int)(96 / iRecLineSpacing);
				else
					ret = (int)((96 / iRecLineSpacing) + 1);
			}
			else
			{
				ret = 0;
			}

			return ret;

		}

		/// <summary>
		/// RJ305ビットマップをRECSTAMP用メモリにダウンロード
		/// </summary>
		/// <param name="pBitImage"></param>
		/// <param name="Station"></param>
		/// <param name="Number"></param>
		/// <returns></returns>
		internal long EntryBitmap(DLLBITIMAGE pBitImage, int Station, int Number)
		{
            // ステータス監視用
            SENDTOKEN pData;
            long hr, lOutputID = 0;

			// 初めに同レジストリ番号のものを消すILCデータを送る
			string strErrorMessage = string.Format("キーコード = {0} のエリアを削除\n", Number);
			
			pData = m_comm.MakeSendToken((PrinterStation)Station, this, ESCCallBack);

			AddStampDeleteToken(Number, pData);

			// Decides the result only when pBitImage is null; with an image this hr is overwritten
			// by the next send.
			hr = OutputDevice(pData, false, 1, ref lOutputID);

			// NVRAMデータが存在しているならば、NVRAMサイズをチェックしダウンロードの準備を確認をビットマップ数分行う
			if (pBitImage != null)
            {
                //NVRAMサイズを初期化しておく
                m_comm.InitialNVRAMSize();

                pData = m_comm.MakeSendToken((PrinterStation)Station, this, ESCCallBack);

                AddNVRAMCheckToken(pData);

                hr = OutputDevice(pData, false, 1, ref lOutputID);

                if (hr != 0)
                {
                    return 111;
                }

                // The size is read after a fixed 500 ms block of the calling thread, with no
                // retry; if the string is still empty, 111 is returned.
                System.Threading.Thread.Sleep(500);
                string str = m_comm.GetNVRAMSize();

                if (str.Length > 0)
                {
                    strErrorMessage = string.Format("NVRAMサイズ取得 = {0}\n", str);
                }
                else
                {
                    return 111;
                }

                // int.Parse throws FormatException or OverflowException on text that isn't a valid
                // Int32; the value is then widened to long.
                long lFreeNVRAMsize = int.Parse(str);
                long lSendBitmapDatasize = pBitImage.lDataLen;

                strErrorMessage = string.Format("送信するビットマップサイズ = {0}バイト\n", lSendBitmapDatasize);

                // ビットマップ実データ+24バイトの見積りが現在のビットマップ用NVRAM空き領域より大きいか判定
                if (lFreeNVRAMsize < lSendBitmapDatasize + 24)
                {
                    // Example: 1000 bytes free and 980 bytes of data needs 1004, so 114 is
                    // returned and nothing is downloaded.
                    return 114;
                }

                // ビットマップデータ送信
                pData = m_comm.MakeSendToken((PrinterStation)Station, this, ESCCallBack);

                AddStampDownLoadToken(pBitImage, Number, pData);

                hr = OutputDevice(pData, false, 1, ref lOutputID);
            }

			if (hr != 0)
			{
				return 111;
			}
			else
			{
				return 0;//正常
			}
		}

		/// <summary>
		/// トランザクションキューの初期化
		/// </summary>
		/// <param name="Station"></param>
		internal void FlushTransactionQueue(int Station)
		{
			// レシート
			if (Station == 2)
			{
				m_comm.DestroySendToken(ref m_pRecTranQueue);
				m_pRecTranQueue = null;
			}
		}

		/// <summary>
		/// トランザクション開始
		/// </summary>
		/// <param name="InnerStation"></param>
		/// <returns></returns>
		internal int StartTransaction(int InnerStation)
		{
			// レシート
			if (InnerStation == 2)
			{
				if (m_pRecTranQueue != null)
				{
					return 1;
				}

				m_pRecTranQueue = m_comm.MakeSendToken((PrinterStation)InnerStation, this, ESCCallBack);

				if (m_pRecTranQueue == null)
				{
					return 2;
				}

				m_fRecTransaction = true;
			}

			return 0;
		}

		/// <summary>
		/// トランザクションへグループ化処理
		/// </summary>
		/// <param name="Station"></param>
		/// <param name="pData"></param>
		/// <returns></returns>
		internal int EntryTransaction(int Station, SENDTOKEN pData)
		{
			// The entries of the caller's token go in front of the transaction queue, which is
			// kept newest-first, and the caller's list is then cleared.
			m_pRecTranQueue.TokenList.InsertRange(0, pData.TokenList);

			pData.TokenList.Clear();
			pData.TokenListAllDataSize = 0;

			m_comm.DestroySendToken(ref pData);
			// Clears only this method's copy of the reference; the caller's variable is untouched.
			pData = null;

			return 0;
		}

		/// <summary>
		/// トランザクション終了
		/// </summary>
		/// <param name="Station"></param>
		/// <param name="fPrint"></param>
		/// <param name="fProcMode"></param>
		/// <param name="prior"></param>
		/// <param name="plOutputID"></param>
		/// <returns></returns>
		internal int EndTransaction(int Station, bool fPrint, bool fProcMode, int prior, ref long plOutputID)
		{
			int iStatus;
            SENDTOKEN pTranData = null;
            
			// 引数チェック
			if (Station == 2 && !m_fRecTransaction)
			{
				return -1;
			}

			if(fPrint == false)
            {
				//印字を行わないトランザクションの終了要求を判定しキューをリセットする
				if(Station == 2)
                {
					FlushTransactionQueue(2);
					m_fRecTransaction = false;
                }

				return 0;
            }

			// プリント
			if (Station == 2)
			{
				pTranData = m_pRecTranQueue;
			}


			// １つも印字を行わないトランザクション取り消しの場合はキューにトークンは１つも含まれない
			// そのとき、キューを空にしただけで　出力処理を行っても良い
			if(pTranData.TokenList.Count==0)
            {
				// An empty queue is flushed rather than sent, so ending a transaction that printed
				// nothing produces no output.
				FlushTransactionQueue(2);//キューを空にしておく
				iStatus = 0;
            }
			else
            {
				iStatus = (int)OutputDevice(pTranData, fProcMode, prior, ref plOutputID);		//  Output Device
			}

			if (Station == 2)
			{
				m_pRecTranQueue = null;
				m_fRecTransaction = false;
			}

			return iStatus;
		}
	}
}
