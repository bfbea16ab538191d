/*
 * Handles four receipt-station operations of the PosPrinter service: turning rotated printing on
 * or off, registering a bitmap loaded from a file, storing a top or bottom logo, and starting or
 * ending transaction printing. Each method first checks that the device is open, claimed and
 * enabled, then validates its arguments, before reading or changing the flags held on m_pRj. Those
 * flags are shared between the methods. RotatePrint sets rotation flags that TransactionPrint
 * refuses to run under, and TransactionPrint calls RotatePrint with Normal to release a rotation
 * before it ends a transaction. Failures throw PosControlException; success is recorded through
 * SetResultCode.
 */
using System;
using System.IO;
using Microsoft.PointOfService;
using System.Runtime.InteropServices;
using NLog;
using DorteTor.PointOfService.PosPrinterSO;

namespace DorteTor.PointOfService.PosPrinterSO
{
	/// <summary>
	/// JPOS共通スペックの PosPrinterクラス.
	/// PosPrintを使用する場合は、JPOS PosPrinterの部分を再実装する
	/// 必要がある。
	/// </summary>
	public partial class PosPrinterService : Microsoft.PointOfService.PosPrinter
	{
		//===========================================================================
		//	印刷回転値
		/// <summary>
		/// 指定された回転値で、指定されたプリンターステーションクラスにテキストを印刷。
		/// PrintRotationは以下C#定義参照
		/// <list type="table">
		/// <listheader>
		/// <term>C#定義値</term>
		/// <description>                         内容</description>
		/// </listheader>
		/// <item>
		/// <term>PrintRotation.Left90</term>
		/// <description>印刷支持台巻き上げ方向が左回り90°印刷</description>
		/// </item>
		/// <item>
		/// <term>PrintRotation.Right90</term>	
		/// <description>印刷支持台巻き上げ方向が右回り90°印刷</description>
		/// </item>
		/// <item>
		/// <term>PrintRotation.Normal</term>	
		/// <description>1パス回転印刷(通常印刷)</description>
		/// </item>
		/// </list>
		/// </summary>
		/// <param name="station">回転印刷を行う印刷ステーション。</param>
		/// <param name="rotation">印刷用に適用する回転のタイプ（回転文字および／または絵文字）。</param>
		//===========================================================================
		public override void RotatePrint(PrinterStation station, PrintRotation rotation)
		{
			// Method tag used in the log entries and as the prefix of most exception messages and
			// recorded result codes in this method.
			string str="CPOSPrinter::RotatePrint";
			int		iPrintPort;				// 送信対象(対象OSにより0/2/3とする）
			int		iRet;					// 戻り値
			SENDTOKEN pSendToken = null;	// 送信バッファ
			long	  OutputID = 0;			// 印刷結果取得用

			LogManager.ENTERIN((str));
			LogManager.ENTERIN((String.Format("  Param:   Station is {0}, rotation is {1}",station,rotation)));

			iPrintPort = 0;
			iRet = 0;
			//　Closeのチェック
			if(State == ControlState.Closed){
				// The checks run in the order closed, claimed, enabled. A device that is both
				// closed and unclaimed therefore reports Closed.
				throw new Microsoft.PointOfService.PosControlException(str + ":Close Check",SetResultCode(ErrorCode.Closed, str));
			}
			//　占有のチェック
			if(Claimed == false){
				throw new Microsoft.PointOfService.PosControlException(str + ":Claim Check Error",SetResultCode(ErrorCode.NotClaimed,str));
			}
			//　有効のチェック
			if(((Microsoft.PointOfService.PosCommon)this).DeviceEnabled == false){
				throw new Microsoft.PointOfService.PosControlException(str + ":DeviceEnabled Check Error",SetResultCode(ErrorCode.Disabled,str));
			}
			// パラメータチェック
			switch(station){
				// Only the receipt station is accepted. Any other station throws Illegal before
				// the receipt capability is tested.
				case PrinterStation.Receipt:					//レシートステーション 
					break;
				default:
					throw new Microsoft.PointOfService.PosControlException(str +":An invalid station was set",SetResultCode(ErrorCode.Illegal,str));
			}
			// Port value 2 is what the turn-print calls below receive. A device without a receipt
			// station is rejected as Illegal even though the station argument was valid.
			if(CapRecPresent){
				iPrintPort = 2;			// 送信対象を印刷用に（レシート）
			}else{
				throw new Microsoft.PointOfService.PosControlException(str +":Parameter validity check error",SetResultCode(ErrorCode.Illegal,str));
			}
			// ライブラリ内ページモードフラグチェック
			if(m_pRj.m_fRecPageModePrint){
				// The rotation cannot be changed in any direction, including back to Normal, while
				// page-mode printing is active on the receipt.
				throw new Microsoft.PointOfService.PosControlException(str + ": PageMode is Error",SetResultCode(ErrorCode.Illegal, str));
			}
			// This first switch only validates the request and presets flags. Starting or ending
			// rotated output happens in the second switch, after the busy and error checks. Every
			// rotating case refuses to start while a 90° or 180° rotation is already active, so a
			// rotation has to be ended with Normal before another one begins.
			switch(rotation){
				case PrintRotation.Right90:					// 90右回転印刷固定
				case PrintRotation.Left90:					// 90左回転印刷固定
					// ライブラリ内回転フラグチェック
					if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
						throw new Microsoft.PointOfService.PosControlException(str + ": Error while rotating print is already in progress",SetResultCode(ErrorCode.Illegal, str));
					}
					// Plain 90° rotation only clears the 180° flag. m_RotateSpecialforRotate is
					// left as it is, unlike in the barcode variants.
					m_pRj.m_fRec180TurnPrint = false;
					break;
				case PrintRotation.Rotate180:				// 180回転印刷固定
					// ライブラリ内回転フラグチェック
					if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
						throw new Microsoft.PointOfService.PosControlException(str + ": Error while rotating print is already in progress",SetResultCode(ErrorCode.Illegal, str));
					}
					// Once this flag is set, later rotating RotatePrint requests and
					// TransactionPrint are refused until a Normal request clears it.
					m_pRj.m_fRec180TurnPrint = true;
					break;
					//------------------------------------------
					// 通常印刷(以下の指定値で解除）してくる場合は，
					// 標準の印刷回転モードで設定する．
					//------------------------------------------
				case PrintRotation.Normal:					// 通常印刷
					// Normal resets the barcode rotation mode, the bitmap turn flags and the 180°
					// flag. The 90° flag m_fRecTurnPrint is left as it is, because the second
					// switch reads it to decide whether a 90° turn print must be ended.
					m_RotateSpecialforRotate = Rotation.Normal;			// 標準の印刷回転モードで初期化
					m_pRj.m_fBitmap180TurnPrint = false;
					m_pRj.m_fBitmapTurnPrint = false;
					m_pRj.m_fRec180TurnPrint = false;
					break;									// 通常印刷を行う
				//----------------------------------------
				case PrintRotation.Barcode|PrintRotation.Right90:			// 90右回転バーコード印刷
				//----------------------------------------
					if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
						throw new Microsoft.PointOfService.PosControlException(str + ": Error while rotating print is already in progress",SetResultCode(ErrorCode.Illegal, str));
					}
					// Barcode variants store the direction in m_RotateSpecialforRotate in addition
					// to setting the receipt 180° flag.
					m_RotateSpecialforRotate = Rotation.Right90;
					m_pRj.m_fRec180TurnPrint = false;
					break;							// 右回転印刷を行う
				//----------------------------------------
				case PrintRotation.Barcode|PrintRotation.Left90:			// 90左回転バーコード印刷
				//----------------------------------------
					if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
						throw new Microsoft.PointOfService.PosControlException(str + ": Error while rotating print is already in progress",SetResultCode(ErrorCode.Illegal, str));
					}
					m_RotateSpecialforRotate = Rotation.Left90;
					m_pRj.m_fRec180TurnPrint = false;
					break;							// 左回転印刷を行う
				//----------------------------------------
				case PrintRotation.Barcode|PrintRotation.Rotate180:							// 180回転バーコード印刷
				//----------------------------------------
					if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
						throw new Microsoft.PointOfService.PosControlException(str + ": Error while rotating print is already in progress",SetResultCode(ErrorCode.Illegal, str));
					}
					m_RotateSpecialforRotate = Rotation.Rotate180;
					m_pRj.m_fRec180TurnPrint = true;
					break;							// 180回転印刷を行う
				//----------------------------------------
				case PrintRotation.Bitmap|PrintRotation.Right90:			// 90右回転ビットマップ印刷
				//----------------------------------------
					if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
						throw new Microsoft.PointOfService.PosControlException(str + ": Error while rotating print is already in progress",SetResultCode(ErrorCode.Illegal, str));
					}
					// Bitmap variants set the bitmap turn flags instead. m_fBitmapTurnLeft selects
					// the direction: false here for right, true in the left case below.
					m_pRj.m_fBitmapTurnPrint    = true;
					m_pRj.m_fBitmapTurnLeft     = false;
					m_pRj.m_fBitmap180TurnPrint = false;
					m_pRj.m_fRec180TurnPrint    = false;
					break;							// 右回転印刷を行う
				//----------------------------------------
				case PrintRotation.Bitmap|PrintRotation.Left90:			// 90左回転ビットマップ印刷
				//----------------------------------------
					if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
						throw new Microsoft.PointOfService.PosControlException(str + ": Error while rotating print is already in progress",SetResultCode(ErrorCode.Illegal, str));
					}
					m_pRj.m_fBitmapTurnPrint    = true;
					m_pRj.m_fBitmapTurnLeft     = true;
					m_pRj.m_fBitmap180TurnPrint = false;
					m_pRj.m_fRec180TurnPrint    = false;
					break;							// 左回転印刷を行う
				//----------------------------------------
				case PrintRotation.Bitmap|PrintRotation.Rotate180:		// 180回転ビットマップ印刷
				//----------------------------------------
					if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
						throw new Microsoft.PointOfService.PosControlException(str + ": Error while rotating print is already in progress",SetResultCode(ErrorCode.Illegal, str));
					}
					// 180° bitmap rotation clears the 90° bitmap flag and sets both the bitmap
					// 180° flag and the receipt 180° flag.
					m_pRj.m_fBitmapTurnPrint    = false;
					m_pRj.m_fBitmap180TurnPrint = true;
					m_pRj.m_fRec180TurnPrint    = true;
					break;							// 180回転印刷を行う
				//------------------------------
				case PrintRotation.Barcode|PrintRotation.Bitmap|PrintRotation.Right90:	// 90右回転バーコード・ビットマップ印刷
					// Combined barcode and bitmap requests set the union of what the matching
					// barcode case and bitmap case set.
					if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
						throw new Microsoft.PointOfService.PosControlException(str + ": Error while rotating print is already in progress",SetResultCode(ErrorCode.Illegal, str));
					}
					m_RotateSpecialforRotate    = Rotation.Right90;
					m_pRj.m_fBitmapTurnPrint    = true;
					m_pRj.m_fBitmapTurnLeft     = false;
					m_pRj.m_fBitmap180TurnPrint = false;
					m_pRj.m_fRec180TurnPrint    = false;
					break;							// 右回転印刷を行う
				//------------------------------
				case PrintRotation.Barcode|PrintRotation.Bitmap|PrintRotation.Left90:	// 90左回転バーコード・ビットマップ印刷
					if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
						throw new Microsoft.PointOfService.PosControlException(str + ": Error while rotating print is already in progress",SetResultCode(ErrorCode.Illegal, str));
					}
					m_RotateSpecialforRotate    = Rotation.Left90;
					m_pRj.m_fBitmapTurnPrint    = true;
					m_pRj.m_fBitmapTurnLeft     = true;
					m_pRj.m_fBitmap180TurnPrint = false;
					m_pRj.m_fRec180TurnPrint    = false;
					break;							// 左回転印刷を行う
				//------------------------------
				case PrintRotation.Barcode|PrintRotation.Bitmap|PrintRotation.Rotate180:	// 180回転バーコード・ビットマップ印刷
					if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
						throw new Microsoft.PointOfService.PosControlException(str + ": Error while rotating print is already in progress",SetResultCode(ErrorCode.Illegal, str));
					}
					m_RotateSpecialforRotate    = Rotation.Rotate180;
					m_pRj.m_fBitmapTurnPrint    = false;
					m_pRj.m_fBitmap180TurnPrint = true;
					m_pRj.m_fRec180TurnPrint    = true;
					break;							// 180回転印刷を行う
				//----------------------------------------
				default:								// 不正な値
					// Any other combination is rejected as Illegal, for example Barcode or Bitmap
					// without a direction.
					throw new Microsoft.PointOfService.PosControlException(str + ": Parameter Error",SetResultCode(ErrorCode.Illegal, str));
			}
			// 状態チェック
			if(((!m_AsyncMode) && (m_State == ControlState.Busy)) && (!m_pRj.m_fRecTransaction)){
				// Busy blocks only synchronous callers that have no receipt transaction open. In
				// async mode, or inside a transaction, a Busy state does not stop the request.
				throw new Microsoft.PointOfService.PosControlException("Busy Check Error",SetResultCode(ErrorCode.Busy,str));
			}
			// 状態のチェック
	   		if(m_State == ControlState.Error){
				// An Error state is reported as Failure in every mode.
				throw new Microsoft.PointOfService.PosControlException("State is Error",SetResultCode(ErrorCode.Failure,str));
			} 
			// Second pass over the same rotation values, carrying out the request that the first
			// switch accepted and prepared.
			switch(rotation){
				case PrintRotation.Right90:				// 90右回転印刷固定
				case PrintRotation.Barcode|PrintRotation.Right90:		// 90右回転バーコード印刷
				case PrintRotation.Bitmap|PrintRotation.Right90:	// 90右回転ビットマップ印刷
				case PrintRotation.Barcode|PrintRotation.Bitmap|PrintRotation.Right90:	// 90右回転バーコード・ビットマップ印刷
					if(m_pRj.m_fRecPageModePrint){
						throw new Microsoft.PointOfService.PosControlException(str + ": Error while rotating print is already in progress",SetResultCode(ErrorCode.Illegal, str));
					}
					// 印刷回転座標設定と送信バッファ取得
					iRet = m_pRj.Start90TurnPrint(iPrintPort,false);
					// If Start90TurnPrint returns 1, the pending turn print is ended without
					// sending (third argument true, count 0) and started once more. Success is
					// recorded whatever that second call returns.
					if(iRet == 1){
						long pOutputID=0;
						// 回転印刷が始まっていない状態で回転住所の座標取得不可はありえないので、略
						m_pRj.End90TurnPrint(iPrintPort,false,true,0,ref pOutputID);
						iRet = m_pRj.Start90TurnPrint(iPrintPort,false);
					}
					SetResultCode(ErrorCode.Success, str);
					break;							// 右90°回転印刷を行う
				case PrintRotation.Left90:				// 90左回転印刷固定
				case PrintRotation.Barcode|PrintRotation.Left90:	// 90左回転バーコード印刷
				case PrintRotation.Bitmap|PrintRotation.Left90:	// 90左回転ビットマップ印刷
				case PrintRotation.Barcode|PrintRotation.Bitmap|PrintRotation.Left90:	// 90左回転バーコード・ビットマップ印刷
					if(m_pRj.m_fRecPageModePrint){
						throw new Microsoft.PointOfService.PosControlException(str + "Error during page mode printing",SetResultCode(ErrorCode.Illegal, str));
					}
					// 印刷回転座標設定と送信バッファ取得
					iRet = m_pRj.Start90TurnPrint(iPrintPort,true);
					// Same sequence as the right turn, except that true is passed to
					// Start90TurnPrint for the left direction.
					if(iRet == 1){
						long pOutputID=0;
						// 回転印刷が始まっていない状態で回転住所の座標取得不可はありえないので、略
						m_pRj.End90TurnPrint(iPrintPort,false,true,0,ref pOutputID);
						iRet = m_pRj.Start90TurnPrint(iPrintPort,true);
					}
					SetResultCode(ErrorCode.Success, str);
					break;							// 左90°回転印刷を行う
				case PrintRotation.Rotate180:		// 180回転印刷固定
				case PrintRotation.Barcode|PrintRotation.Rotate180:	// 180回転バーコード印刷
				case PrintRotation.Bitmap|PrintRotation.Rotate180:// 180回転ビットマップ印刷
				case PrintRotation.Barcode|PrintRotation.Bitmap|PrintRotation.Rotate180: // 180回転バーコード・ビットマップ印刷
					// 180° rotation takes effect at once. A send token gets the rotate command
					// (true) and is sent through PrintHelper. The return code is mapped by
					// MakeErrorResultCode into m_ResultCode and m_ResultCodeExtended, and anything
					// other than Success throws.
					pSendToken = m_comm.MakeSendToken(station, m_pRj, m_pRj.ESCCallBack);
					m_pRj.AddRotateToken(true, pSendToken);
					// 印刷下処理
					iRet = PrintHelper(station, pSendToken,true,true,false);
					// 共通戻り値処理
					m_rjCol.MakeErrorResultCode(iRet,ref m_ResultCode, ref m_ResultCodeExtended);
					if(m_ResultCode != ErrorCode.Success){
						// jpos拡張エラーコード,JPOSエラーコード作成
						throw new Microsoft.PointOfService.PosControlException(str + "Print processing failure",SetResultCode(m_ResultCode,str));
					}
					SetResultCode(m_ResultCode, str);
					break;							// 180°回転印刷を行う
				// Ending a rotation takes one of two paths. If a 90° turn print is active on port
				// 2, its queued output is flushed with End90TurnPrint. Otherwise a token holding
				// the header table and the rotate-off command is sent through PrintHelper.
				case PrintRotation.Normal:
					if(iPrintPort == 2 && m_pRj.m_fRecTurnPrint){
						// In async mode true is passed as the third argument. On a result of 0 the
						// returned output ID is stored in m_OutputID and the state becomes Busy.
						if(m_AsyncMode){
							//非同期処理
							iRet = m_pRj.End90TurnPrint(iPrintPort,true,true,1,ref OutputID);
							// -1 means nothing was queued to send. It counts as success, and the
							// switch is left without calling MakeErrorResultCode.
							if(iRet == -1){
								//送信データ無し
								SetResultCode(ErrorCode.Success, str);
								break;
							}
							if(iRet == 0){
								//送信成功
								//==============================
								// 非同期で使うStateパターン追加/
								m_OutputID = OutputID;	// 発行ID
								m_State = ControlState.Busy;	// 状態をビジーに
								//==============================
							}
						}else{
							//同期処理
							iRet = m_pRj.End90TurnPrint(iPrintPort,true,false,1,ref OutputID);
							// The synchronous call passes false and does not change the state. A
							// result of -1 again counts as success.
							if(iRet == -1){
								//送信データ無し
								SetResultCode(ErrorCode.Success, str);
								break;
							}
						}
						//戻り値処理
						m_rjCol.MakeErrorResultCode(iRet, ref m_ResultCode,ref m_ResultCodeExtended);
					}else{
						// This path is taken when no 90° turn print is active, which includes
						// ending a 180° rotation.
						pSendToken = m_comm.MakeSendToken(station, m_pRj, m_pRj.ESCCallBack);
						// ヘッダテーブル分送信
						m_pRj.AddHeaderToken(pSendToken);
						// ⑮回転解除用コマンドを送信
						m_pRj.AddRotateToken(false, pSendToken);
						// 下請け
						iRet = PrintHelper(station, pSendToken,true,true,false);
						// 共通戻り値処理
						m_rjCol.MakeErrorResultCode(iRet,ref m_ResultCode, ref m_ResultCodeExtended);
					}
					// Both Normal paths meet here. A non-success code throws with the extended
					// code produced by MakeErrorResultCode, without calling SetResultCode.
					if(m_ResultCode != ErrorCode.Success){
						// jpos拡張エラーコード,JPOSエラーコード作成
						throw new Microsoft.PointOfService.PosControlException(str + ":Printer Error",m_ResultCode,(int)m_ResultCodeExtended);
					}
					SetResultCode(m_ResultCode, str);
					break;
				default:
					// Every value that the first switch lets through has a case above, so this
					// branch is reached only if the two case lists differ.
					throw new Microsoft.PointOfService.PosControlException(str + "Rotation Error",SetResultCode(ErrorCode.Illegal,str));
			}
		}
		//===========================================================================
		//	印刷ビットマップ登録  レシートステーションにビットマップを登録する。
		/// <summary>
		///  作成し、ビットマップテーブルに登録する。
		/// </summary>
		/// <param name="bitmapNumber">BitMapの数値１～２０</param>
		/// <param name="station">印刷媒体</param>
		/// <param name="fileName">ヘッダ</param>
		/// <param name="width"></param>
		/// <param name="alignment"></param>
		//===========================================================================
		public override void SetBitmap(int bitmapNumber,PrinterStation station, string fileName,int width, int alignment){
			string str					= "CPOSPrinter::SetBitmap";
			// Receives port value 2 during station validation. Every path that continues past that
			// validation has i equal to 2.
			int i						= 0;			// 送信対象(対象OSにより0/2/3とする）
			int iRet					=0;
			DLLBITIMAGE	DLLBitimage		= null;
			int uiMap;
			// Filled as an out value by DIB_LoadFile and passed on, cast to int, to
			// ConvertDLLBitimage.
			long pulLogNo				= 0;			// 画像データサイズ

			LogManager.ENTERIN((str));
			LogManager.ENTERIN((String.Format("  Param:   BitmapNumber is {0}, Station is {1}, FileName is {2}, Width is {3}, Alignment is {4}",bitmapNumber,station,fileName,width,alignment)));

			//　Closeのチェック
			if(State == ControlState.Closed){
				throw new Microsoft.PointOfService.PosControlException(str + ":Close Check",SetResultCode(ErrorCode.Closed, str));
			}
			//　占有のチェック
			if(Claimed == false){
				throw new Microsoft.PointOfService.PosControlException(str + ":Claim Check Error",SetResultCode(ErrorCode.NotClaimed,str));
			}
			//　有効のチェック
			if(((Microsoft.PointOfService.PosCommon)this).DeviceEnabled == false){
				throw new Microsoft.PointOfService.PosControlException(str + ":DeviceEnabled Check Error",SetResultCode(ErrorCode.Disabled,str));
			}
			// Valid numbers run from 1 to 20. Number 21 is also allowed, but only when
			// m_SemaphoreDeviceName contains one of the four listed strings. For example, 21 on
			// any other device, or 0 on any device, throws Illegal.
			if((bitmapNumber < 1 || bitmapNumber >20)){
						if(m_SemaphoreDeviceName.Contains("FP510IISER")||
								m_SemaphoreDeviceName.Contains("FP510IIPAR")||
								m_SemaphoreDeviceName.Contains("FP510IIUSB") ||
								m_SemaphoreDeviceName.Contains("FP510IILAN")){
							if(bitmapNumber != 21){
								throw new Microsoft.PointOfService.PosControlException(str +":ILLEGAL if not an L1 logo",SetResultCode(ErrorCode.Illegal,str));
							}
						} else {
							throw new Microsoft.PointOfService.PosControlException(str +":Bad bitmap number",SetResultCode(ErrorCode.Illegal,str));
						}
			}

			// パラメータチェック
			switch(station){
				// Only the receipt station is accepted. The initial uiMap value of the receipt
				// line width is replaced by the width handling below whenever a file name is
				// given.
				case PrinterStation.Receipt:	//レシートステーション 
					if(CapRecPresent){
						i = 2;  // 送信対象を印刷用に（レシート）
						uiMap = m_RecLineWidth;
					}else{
						throw new Microsoft.PointOfService.PosControlException(str +"SetBitmap:Parameter validity check error",SetResultCode(ErrorCode.Illegal,str));
					}
					break;
				default:
					throw new Microsoft.PointOfService.PosControlException(str +"SetBitmap:An invalid station was set",SetResultCode(ErrorCode.Illegal,str));
			}
			// -1, -2 and -3 select left, centre and right alignment, following the source
			// comments. Other negative values are Illegal. Non-negative values are positions that
			// are converted to dots after the file is loaded.
			switch(alignment){
				case -1:	// 左寄せ
				case -2:	// 中央
				case -3:	// 右寄せ
					break;
				default:
					if(alignment < 0){
						throw new Microsoft.PointOfService.PosControlException(str +"Alignment Error",SetResultCode(ErrorCode.Illegal,str));
					}
					break;
			}
			// Unlike RotatePrint, a Busy state blocks registration in every mode and inside a
			// transaction.
			if(m_State == ControlState.Busy){
				throw new Microsoft.PointOfService.PosControlException(str +"Busy Check Error",SetResultCode(ErrorCode.Busy,str));
			}
			if(m_State == ControlState.Error){
				throw new Microsoft.PointOfService.PosControlException(str +"State is Error",SetResultCode(ErrorCode.Failure,str));
			}
			// 画像プリンタ
			if(fileName.Length == 0){
				// 格納データの破棄
				iRet	= (int)m_pRj.EntryBitmap(null, i, bitmapNumber);
				// An empty file name removes the stored bitmap by passing null to EntryBitmap. An
				// Extended result throws with extended code 206; any other result is recorded as
				// success.
				if(iRet == (int)ErrorCode.Extended){
					m_ResultCodeExtended = 206;
					throw new Microsoft.PointOfService.PosControlException(	str +"Error checking bitmap for destruction",ErrorCode.Extended,(int)m_ResultCodeExtended);
				}
				SetResultCode(ErrorCode.Success, str);
				return;
			}	
			// A width of -11 keeps the image at its own size, giving uiMap 0. Any other width
			// below 1 is Illegal. A positive width is converted from map-mode units to dots.
			if(width == -11){
				// そのままのサイズ
				uiMap = 0;
			}else{
				// 0以下
				if(width < 1){
					throw new Microsoft.PointOfService.PosControlException(str +"Width Error",SetResultCode(ErrorCode.Illegal,str));
				}
				uiMap = ConvertMapModeUnitToDot(width);
				// 明暗未対応機種、または明暗化モードでラスター印字の場合は紙幅を超えないこと
				if(!inf.fFuncGrayScale || (m_GrayScaleNum == 2 || // 明暗化500
					 m_GrayScaleNum == 102 || // 明暗化300
					m_GrayScaleNum == 202 ||	// 拡大300
					m_GrayScaleNum == 302) &&	// 標準300
					inf.fRasterMode){			// ラスター印字モードサポート
					// Because && binds tighter than ||, the limit applies whenever gray scale is
					// unsupported, or when m_GrayScaleNum is 2, 102, 202 or 302 and raster mode is
					// supported. Example: if the width converts to 600 dots and m_RecLineWidth is
					// 576, the call throws Too wide.
					if(uiMap > m_RecLineWidth){
						throw new Microsoft.PointOfService.PosControlException(str +"Too wide",SetResultCode(ErrorCode.Illegal,str));
					}
				}
			}	
			// ビットマップ情報を取得
			iRet = 0;		//画像プリンタ
			// Both pointers start as zero so that the finally block below can free them even when
			// an allocation fails.
			IntPtr	ptr2 =  System.IntPtr.Zero;
			IntPtr	OrgData =  System.IntPtr.Zero;		//内部情報保持用
			int		DataSize=0;
			System.IO.FileInfo fi = new System.IO.FileInfo(fileName);
			// A missing file is reported as NoExist before any unmanaged memory is allocated.
			if (fi.Exists == false) throw new Microsoft.PointOfService.PosControlException(str +"File does not exist",SetResultCode(ErrorCode.NoExist,str));
			DataSize = (int)fi.Length;
			try{
				ptr2 = Marshal.AllocHGlobal(DataSize);
				OrgData = Marshal.AllocHGlobal(DataSize);
				// DIB_LoadFile loads the image into ptr2 and OrgData, scaled to uiMap dots, or at
				// its own size when uiMap is 0. A result of 0 means success.
				iRet = CBitImage.DIB_LoadFile(ptr2, fileName, uiMap, true,m_CapRec2Color,OrgData,false,out pulLogNo);		//画像データをここで取ってくる。
				//-------------------------
				//エラー処理
				//-------------------------
				if(iRet != 0){
					// Non-zero results are mapped as follows: 1 to NoExist, 2 to Extended with
					// extended code 207, and anything else to Illegal.
					switch(iRet){
						case 1:
							throw new Microsoft.PointOfService.PosControlException(str +"File does not exist",SetResultCode(ErrorCode.NoExist,str));
						case 2:
							 m_ResultCodeExtended = 207;
							throw new Microsoft.PointOfService.PosControlException(str +":differ in format",ErrorCode.Extended,(int)m_ResultCodeExtended);
						default:
							throw new Microsoft.PointOfService.PosControlException(str +"Other",SetResultCode(ErrorCode.Illegal,str));
					}
				}
				
				// The special values -1, -2 and -3 pass through unchanged. Any other value,
				// already known to be non-negative, is converted to dots.
				int iAlignment;
				//存在チェック
				switch(alignment){
					case -1:
						iAlignment = -1;
						break;
					case -2:
						iAlignment = -2;
						break;
					case -3:
						iAlignment = -3;
						break;
					default:
						iAlignment = ConvertMapModeUnitToDot(alignment);
						break;
				}

				// 横向きの回転中かどうか(ジャーナルの場合は吐き出し口の方向に関らず横方向)
				bool bRecRotate = false;
				// For the receipt port the current rotate flag is passed on. Together with the
				// bitmap turn flag and the page mode flag, this means the converted image depends
				// on the rotation and page state at the time SetBitmap is called.
				if(i == 2){
					bRecRotate = m_pRj.m_fRecRotate;
				}
				//==================================
				// 変換共通下請け
				//==================================
				IntPtr	pDLLBitImageData ;
				int		iErrorCode = 0;
				// Marshal.ReadIntPtr reads the pointer that DIB_LoadFile wrote at the start of
				// each buffer, and those pointers are passed on rather than the buffers
				// themselves.
				pDLLBitImageData = CBitImage.ConvertDLLBitimage(Marshal.ReadIntPtr(ptr2), Marshal.ReadIntPtr(OrgData),
																iAlignment,          m_RecLineWidth,
																(int)pulLogNo,                 bRecRotate,
																m_pRj.m_fBitmapTurnPrint,       m_pRj.m_fRecPageModePrint,  
																m_RecLetterQuality,             false,
																m_CapRec2Color,out iErrorCode);
				DLLBitimage = (DLLBITIMAGE)Marshal.PtrToStructure(pDLLBitImageData, typeof(DLLBITIMAGE));
				// If conversion yields no structure, both loaded images are deleted before
				// throwing. iErrorCode 1 is reported as Extended with code 206; any other code as
				// Illegal.
				if(DLLBitimage == null){
					CBitImage.DIB_Delete(Marshal.ReadIntPtr(ptr2));
					CBitImage.DIB_Delete(Marshal.ReadIntPtr(OrgData));
					if(iErrorCode == 1){
						// ビットマップサイズが大きすぎる
						m_ResultCodeExtended = 206;
						throw new Microsoft.PointOfService.PosControlException(	str +":Bitmap size is too large",ErrorCode.Extended,(int)m_ResultCodeExtended);
					}
					throw new Microsoft.PointOfService.PosControlException(str + "Other Error",SetResultCode(ErrorCode.Illegal,str));
				}
				// 画像イメージ情報を削除
				CBitImage.DIB_Delete(Marshal.ReadIntPtr(ptr2));
				CBitImage.DIB_Delete(Marshal.ReadIntPtr(OrgData));
				//-------------------------
				// 画像プリンタ登録コール
				//-------------------------
				iRet =  (int)m_pRj.EntryBitmap(DLLBitimage,i,bitmapNumber);
				// ここまで来たら画像プリンタ情報を削除
				CBitImage.DeleteDLLBitimage(pDLLBitImageData);
				// 戻り値変換
				if(iRet == (int)ErrorCode.Extended){
					// The converted image is deleted before EntryBitmap's result is checked. An
					// Extended result throws with code 206, Success is recorded, and any other
					// code throws with that code.
					m_ResultCodeExtended = 206;
					throw new Microsoft.PointOfService.PosControlException(	str +":Keep in memory failed",ErrorCode.Extended,(int)m_ResultCodeExtended);
				}
				if(iRet == (int)ErrorCode.Success){
					SetResultCode((ErrorCode)iRet, str);
				}else{
					throw new Microsoft.PointOfService.PosControlException(str +"Keep in memory failed",SetResultCode((ErrorCode)iRet,str));
				}
			}finally{
				// Runs on every exit after the file-existence check, including every throw from
				// loading, conversion and registration, so both unmanaged buffers are released.
				Marshal.FreeHGlobal(OrgData);
				Marshal.FreeHGlobal(ptr2);
			}
		}
		//===========================================================================
		//	印刷データに印刷ロゴを印刷
		/// <summary>
		/// ロゴデータを登録する。
		/// </summary>
		/// <param name="location"></param>
		/// <param name="data"></param>
		//===========================================================================
		public override void SetLogo(PrinterLogoLocation location,string data){
			string str					= "CPOSPrinter::SetLogo";
			int i = 0;							// 送信対象(対象OSにより0/2/3とする）
			LogManager.ENTERIN((str));
			LogManager.ENTERIN((String.Format("  Param:   Location is {0}, Data is {1}",location,data)));

			// SetLogo checks that the device is open, claimed and enabled, but has no receipt
			// capability, page mode or rotation check.
			if(State == ControlState.Closed){
				throw new Microsoft.PointOfService.PosControlException(str + ":Close Check",SetResultCode(ErrorCode.Closed, str));
			}
			//　占有のチェック
			if(Claimed == false){
				throw new Microsoft.PointOfService.PosControlException(str + ":Claim Check Error",SetResultCode(ErrorCode.NotClaimed,str));
			}
			//　有効のチェック
			if(((Microsoft.PointOfService.PosCommon)this).DeviceEnabled == false){
				throw new Microsoft.PointOfService.PosControlException(str + ":DeviceEnabled Check Error",SetResultCode(ErrorCode.Disabled,str));
			}
			// Only Top and Bottom are accepted; any other location is Illegal.
			switch(location){
				case PrinterLogoLocation.Top:
				case PrinterLogoLocation.Bottom:
					break;
				default:
					throw new Microsoft.PointOfService.PosControlException(str +":parameter error",SetResultCode(ErrorCode.Illegal,str));
			}
			// Busy is tested through the State property here, rather than through m_State as in
			// the other methods.
			if(State == ControlState.Busy){
				throw new Microsoft.PointOfService.PosControlException(str +":Busy Check",SetResultCode(ErrorCode.Busy,str));
			}
			// Top maps to 1 and Bottom to 2. This value identifies the logo slot for
			// m_pRj.SetLogo.
			i = location == PrinterLogoLocation.Top ? 1 : 2;
			byte[] yData;
			// The text is converted to bytes according to m_BinaryConversion before it is turned
			// into a send token.
			yData = ConvertStringToBinaryData(data, m_BinaryConversion);	// 文字列をByte配列に変換

			// The flag is 1 for an Asian-language setup and for any character set other than 932.
			// Only a non-Asian setup with character set 932 produces 0.
			byte	c_cJapanese=0;
			if(inf.IsAsiaLang()){
				c_cJapanese = 1;
			}else{
				if(CharacterSet == 932){
					c_cJapanese = 0;
				}else{
					c_cJapanese = 1;
				}
			}
			// ロゴデータ登録
			SENDTOKEN pSendToken = m_pRj.ConvertStringToSendToken(PrinterStation.Receipt,yData,m_pRj.ESCCallBack,m_pRj, (byte)c_cJapanese, false);
			// m_iLogoSetFlag holds the slot only while m_pRj.SetLogo runs and is reset to 0 after
			// it returns.
			m_pRj.m_iLogoSetFlag = i;
			m_pRj.SetLogo(i, pSendToken);
			m_pRj.m_iLogoSetFlag = 0;
			// 印刷戻りステータスの取得
			SetResultCode(ErrorCode.Success, str);
		}
		//===========================================================================
		//	印刷停止
		//===========================================================================
		/// <summary>
		/// プリンタ印刷を終了、またはキャンセルします。
		/// </summary>
		/// <param name="station">印刷ステーション。これはシンボル定数 PrinterStation.Receipt </param>
		/// <param name="control">印刷制御コードのタイプ。これはシンボル定数 PrinterTransactionControl.Normal または PrinterTransactionControl.Transaction </param>
		//===========================================================================
		public override void TransactionPrint(PrinterStation station, PrinterTransactionControl control)
		{
			// JPOS規格DevCat2 v1.13
			string str="CPOSPrinter::TransactionPrint";
			// Port value; it is set to 2 for the receipt, the only station accepted.
			int		i=0;					// 送信対象(対象OSにより0/2/3とする）
			int		iRet = 0;
			SENDTOKEN pSendToken = null;
										// 送信バッファ
			long	  OutputID = 0;			// 印刷結果取得用

			LogManager.ENTERIN((str));
			LogManager.ENTERIN((String.Format("  Param:   Station is {0}, Control is {1}",station,control)));

			//　Closeのチェック
			if(State == ControlState.Closed){
				throw new Microsoft.PointOfService.PosControlException(str + ":Close Check",SetResultCode(ErrorCode.Closed, str));
			}
			//　占有のチェック
			if(Claimed == false){
				throw new Microsoft.PointOfService.PosControlException(str + ":Claim Check Error",SetResultCode(ErrorCode.NotClaimed,str));
			}
			//　有効のチェック
			if(((Microsoft.PointOfService.PosCommon)this).DeviceEnabled == false){
				throw new Microsoft.PointOfService.PosControlException(str + ":DeviceEnabled Check Error",SetResultCode(ErrorCode.Disabled,str));
			}
			// パラメータチェック
			switch(station){
				case PrinterStation.Receipt:	//レシートステーション 
					if(CapRecPresent){
						i = 2;  // 送信対象を印刷用に（レシート）
					}else{
						throw new Microsoft.PointOfService.PosControlException(str +":Parameter validity check error",SetResultCode(ErrorCode.Illegal,str));
					}
					break;
				default:
					throw new Microsoft.PointOfService.PosControlException(str +":An invalid station was set",SetResultCode(ErrorCode.Illegal,str));
			}
			// Only Normal (end a transaction) and Transaction (start one) are accepted.
			switch(control){
				case PrinterTransactionControl.Normal:
				case PrinterTransactionControl.Transaction:
					break;
				default:
					throw new Microsoft.PointOfService.PosControlException(str +":Invalid control set",SetResultCode(ErrorCode.Illegal,str));
			}
			// Transactions can be neither started nor ended while page mode is active or while any
			// receipt rotation flag is set.
			if(m_pRj.m_fRecPageModePrint){
				throw new Microsoft.PointOfService.PosControlException(str +":PageMode is Error",SetResultCode(ErrorCode.Illegal,str));
			}
			if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
				throw new Microsoft.PointOfService.PosControlException(str +":RotatePrint is Error",SetResultCode(ErrorCode.Illegal,str));
			}
			// Same busy rule as RotatePrint: only synchronous callers with no receipt transaction
			// open are blocked.
			if(((!m_AsyncMode) && (m_State == ControlState.Busy)) && (!m_pRj.m_fRecTransaction)){
				throw new Microsoft.PointOfService.PosControlException("Busy Check Error",SetResultCode(ErrorCode.Busy,str));
			}
			if(m_State == ControlState.Error){
				throw new Microsoft.PointOfService.PosControlException("State is Error",SetResultCode(ErrorCode.Failure,str));
			}
			// If StartTransaction returns 1, the existing transaction is ended without sending
			// (third argument true, count 0) and started once more. The second result is not
			// examined.
			if(control == PrinterTransactionControl.Transaction){
				iRet = m_pRj.StartTransaction(i);
				if(iRet == 1){
						long pOutputID=0;
						// トランザクション印刷が始まっていない状態でトランザクション座標取得不可はありえないので、略
						m_pRj.EndTransaction(i,false,true,0,ref pOutputID);
						iRet = m_pRj.StartTransaction(i);
				}
				// 90回転(右）トランザクション印刷
				if(m_pRj.m_fRecTurnPrint){
					//==================================
					// 90度回転印刷を強制終了
					//==================================
					long	zDummy = 0;
					// An active 90° turn print is ended without sending. Its queue, its flag, the
					// rotation mode and the bitmap turn flag are then cleared, so the transaction
					// starts unrotated.
					m_pRj.End90TurnPrint(i,false,true,0,ref zDummy);
					m_pRj.m_pRecTurnQueue = null;
					m_pRj.m_fRecTurnPrint = false;
					m_RotateSpecialforRotate = Rotation.Normal;
					m_pRj.m_fBitmapTurnPrint = false;
				}
				// 180回転トランザクション印刷
				if(m_pRj.m_fRec180TurnPrint){
					//有効フラグからヘッダーテーブル以降の情報を取得
					pSendToken = m_comm.MakeSendToken(station, m_pRj, m_pRj.ESCCallBack);
					// ヘッダテーブル分送信
					m_pRj.AddHeaderToken(pSendToken);
					// ⑮回転解除用コマンドを送信
					m_pRj.AddRotateToken(false, pSendToken);
					
					// 下請け
					PrintHelper(station, pSendToken, true, true, false);
					// 印刷回転度と、印刷回転フラグと、印刷度を初期状態に戻す。
					m_RotateSpecialforRotate = Rotation.Normal;
					// After the header and rotate-off command have been sent for an active 180°
					// rotation, the rotation mode and both 180° flags return to their normal
					// state. The PrintHelper result is not used.
					m_pRj.m_fBitmap180TurnPrint = false;
					m_pRj.m_fRec180TurnPrint = false;
				}
				SetResultCode(ErrorCode.Success, str);

			}else{
				//---------------------------------
				// 通常トランザクション印刷
				//---------------------------------
				// 回転解除
				if(m_pRj.m_fRecTurnPrint || m_pRj.m_fRec180TurnPrint){
					// Ending a transaction first releases any active rotation through RotatePrint
					// with Normal. That call performs its own checks and can throw before the
					// transaction is ended.
					RotatePrint(station, PrintRotation.Normal);
				}
				// Mirrors the 90° branch of RotatePrint. Async mode passes true and, on a result
				// of 0, stores the output ID and sets the state to Busy. Synchronous mode passes
				// false. A result of -1, meaning nothing to send, returns success at once.
				if(m_AsyncMode){
					iRet = m_pRj.EndTransaction(i,true,true,1,ref OutputID);
					if(iRet == -1){
							//送信データ無し
							SetResultCode(ErrorCode.Success, str);
							return;
					}
					if(iRet == 0){
							//送信成功
							//==============================
							// 非同期で使うStateパターン追加/
							m_OutputID = OutputID;	// 発行ID
							m_State = ControlState.Busy;	// 状態をビジーに
							//==============================
					}
				}else{
					iRet = m_pRj.EndTransaction(i,true,false,1,ref OutputID);
					if(iRet == -1){
							//送信データ無し
							SetResultCode(ErrorCode.Success, str);
							return;
					}
				}
				//戻り値処理
				m_rjCol.MakeErrorResultCode(iRet, ref m_ResultCode,ref m_ResultCodeExtended);
				// Other results go through MakeErrorResultCode, and a non-success result is
				// recorded before the throw. A successful end records no result code here.
				if(m_ResultCode != ErrorCode.Success){
					// jpos拡張エラーコード,JPOSエラーコード作成
					SetResultCode(m_ResultCode,str);
					throw new Microsoft.PointOfService.PosControlException(str +":Printer Error",m_ResultCode,(int)m_ResultCodeExtended);
				}				
			}
		}
	}
}
