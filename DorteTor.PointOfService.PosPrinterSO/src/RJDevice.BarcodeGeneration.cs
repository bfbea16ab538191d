/*
 * Builds the printer command bytes for one barcode or two-dimensional symbol and returns them
 * wrapped in a send token, or returns null with pErrorCode set to 2 when the input cannot be
 * printed. Work runs in fixed order: a length check per symbology code, a per-character check,
 * then sizing against WidthDot, Height and MaxWidth. After that come a positioning and rotation
 * prefix, the symbol command itself, restore commands that undo the rotation and margin, and
 * finally a copy into an exact-size array for the token. Several instance fields feed in: the QR
 * and DataMatrix settings, the 180-degree turn flag and the rotation mode of m_pPosPrinter.
 */
using System;
using System.IO.Ports;
using System.Linq;

using Microsoft.PointOfService;

namespace DorteTor.PointOfService.PosPrinterSO
{
	public partial class RJDevice
	{
		/// <summary>
		/// バーコードと２次元コードデータを作成
		/// </summary>
		/// <param name="pData">バーコードのデータ</param>
		/// <param name="DataLen">バーコードのデータ長</param>
		/// <param name="InnerStation">出力先</param>
		/// <param name="localSymbology">バーコード種別</param>
		/// <param name="localAlign">バーコード位置</param>
		/// <param name="Height">バーコードの高さ</param>
		/// <param name="WidthDot">プリンタ幅</param>
		/// <param name="localTextPosition">HRI文字位置</param>
		/// <param name="rotation">回転</param>
		/// <param name="MaxWidth">レシートの最大印字幅</param>
		/// <param name="RecLineWidth">レシートの行幅</param>
		/// <param name="pErrorCode">エラーコード</param>
		/// <param name="fRec2Color">レシート2色印刷</param>
		/// <param name="LineSpacing">行間</param>
		/// <returns>送信情報</returns>
		public SENDTOKEN GetBarCodeData(
						Byte[] pData,
						Int64 DataLen,
						Int32 InnerStation,
						Int32 localSymbology,
						Int64 localAlign,
						Int32 Height,
						Int32 WidthDot,
						Int32 localTextPosition,
						Int32 rotation,
						Int32 MaxWidth,
						Int32 RecLineWidth,
						out Int32 pErrorCode,
						Boolean fRec2Color,
						Int64 LineSpacing
						)
		{
			// 256 bytes of room for the fixed command bytes, plus one byte per data byte, since
			// each 2D and 1D branch copies pData verbatim. A negative DataLen adds nothing instead
			// of shrinking the buffer.
			byte[] TempBuff = new byte[256 + (DataLen > 0 ? DataLen : 0)];
			Int64 TempBuffCount;
			Int64 i = 0;
			byte[] rbuff = null;
			Int64 rlen;

			Int64 BarCodeWidth = 0;
			Int64 BarCodeHeight = 0;
			Int64 BarWidth;
			SENDTOKEN rSendToken = null;
			Boolean RetErr;
			Int64 charNum;
			Int64 digNum;
			Boolean cGetBarcodeWidth;
			Byte BarCodeByte = 0;
			Int64 LineHeightPosi = 0;
			Int64 textlinaheight = 0;
			Byte textverticalexpand;
			Int64 Temp_LineHeightPosi = 0;
			Int64 FeedLen;
			Boolean get2dsymbol = false;
			Boolean UPCEConvert;
			Boolean RSSSymbol;

			Boolean NCinfonof = false;
			Int64 NCcount = 0;
			Int64 EncodeType = 0;
			Int64 saveprocOBI = 0;
			Boolean NCreplaced = false;

			Int64 OBIwidthdot = 0;
			Int64 loacltempWidth;
			Int64 loacltempHeight;
			Byte ESCyH;
			Byte ESClH;

			Int32 pdfDataWords;
			Int32 pdfNeedWords;
			Int32 pdfRow;
			Int32 pdfColumn;
			Int32 pdfModule;
			Int32 pdfRowHeight;
			Int32 PDFColumns = 0;
			Int32 PDFRows = 0;
			Int32 PDFModuleWidth = 0;
			Int32 PDFRowHeight = 0;
			Boolean ScaleSuccess = false;

			// Its SendQR and GetSymbolVer calls are used only for QR and Micro QR, to learn the
			// symbol version that sets the printed width.
			TwoDimCodeDLLWrappers BarCodeQR = new QRHeader();
			Int32 QRMaxWidth;
			Int64 QRMaxHeight;
			Int32 QRModule;
			Int32 QRModuleSize = 0;
			Int32 QRWidth;
			Int32 QRVersion;
			Int64 QRErrorLevel;

			// Filled and released only in the DataMatrix branch; DMModuleSize keeps 1 unless that
			// branch replaces it with Height.
			ECB_DM.EncodeControlBlock_DM ECB_DMBlock;
			ECB_DM.EncodeResult_DM DMResult;
			Int64 DMSizeX = 0;
			Int64 DMSizeY = 0;
			Int64 DMModuleSize = 1;

			// Describes the GS1 DataBar symbol handed to the sizing loops; sSymbolSizeX and
			// BarCodeByte carry the chosen segment width and scale into the print command.
			ECB_DM.EncodeControlBlock_RSS ECB_RSS = new ECB_DM.EncodeControlBlock_RSS();
			ECBHeader.SymbolData RSSSymbolData;
			Int16[] get2dw = null;
			Int64 RSSSymbology = 0;
			Int16 sSymbolType_RSS = 0;
			Int16 sSymbolSizeX = 0;
			Int16 sWidest = 0;
			Byte WidestScale = 0;
			Int64 MaxRSSWidth = 0;
			Int64 MaxRSSHeight = 0;
			Int64 RSSDataLen;
			Int32 sScaleX;
			Int32 sSizeX;

			// The Micro QR error level is reset on every call, so the Micro QR sizing and the
			// level byte sent to the printer both use 0 here.
			m_MicorQRErrorLV = 0;

			pErrorCode = 0;

			//変数チェック
			//バーコード印字データチェック
			RetErr = false;
			// First pass: only the length is checked against each symbology code. Codes 9, 10, 11
			// and 16 also set get2dsymbol, which later sends them down the 2D branch instead of
			// the GS k path.
			switch (localSymbology)
			{
				case 0:	//UPC-A
				case 1:	//UPC-E
					if (DataLen != 11 && DataLen != 12)
					{
						RetErr = true;
					}
					break;
				case 2:	//JAN13
					if (DataLen != 12 && DataLen != 13)
					{
						RetErr = true;
					}
					break;
				case 3:	//JAN8
					if (DataLen != 7 && DataLen != 8)
					{
						RetErr = true;
					}
					break;
				case 4:	//CODE39
					if (DataLen == 0)
					{
						RetErr = true;
					}
					break;
				case 5:	//ITF
					if (DataLen % 2 != 0)
					{
						RetErr = true;
					}
					if (DataLen == 0)
					{
						RetErr = true;
					}
					break;
				case 6:	//CODABAR
					if (DataLen < 3)
					{
						RetErr = true;
					}
					break;
				case 7:	//CODE93
					if (DataLen == 0)
					{
						RetErr = true;
					}
					break;
				case 8:	//CODE128
					if (DataLen <= 2)
					{
						RetErr = true;
					}
					break;
				case 9:	//PDF417
					if (DataLen < 1 || DataLen > 2710)
					{
						RetErr = true;
					}
					else
					{
						get2dsymbol = true;
					}
					break;
				case 10:	//QRコード
					if (DataLen < 1 || DataLen > 7089)
					{
						RetErr = true;
					}
					else
					{
						get2dsymbol = true;
					}
					break;
				case 11:	//マイクロQRコード
					if (DataLen < 1 || DataLen > 35)
					{
						RetErr = true;
					}
					else
					{
						get2dsymbol = true;
					}
					break;
				case 12:	//GS1 DataBar（固定長）
				case 14:
					// Fixed-length GS1 DataBar input must begin with the application identifier
					// digits "01", and 15 or 16 bytes are allowed in total. The print step later
					// drops those two leading bytes.
					if ((pData[0] != '0') || (pData[1] != '1'))	//印刷開始何文字目かのチェック
					{
						RetErr = true;
					}

					if ((15 > DataLen) || (16 < DataLen))	// GS1 DataBarの場合は15バイト（16バイト）固定
					{
						RetErr = true;
					}
					break;
				case 13:	//GS1 DataBar Expanded（可変長）
				case 15:
					// Expanded input that begins with "01" may be up to 74 bytes; any other input
					// is limited to 70.
					if ((pData[0] == '0') && pData[1] == '1')	//印刷開始何文字目かのチェック
					{
						if (1 > DataLen || 74 < DataLen)	// 可変長の場合は1バイト～74バイト
						{
							RetErr = true;
						}
					}
					else
					{
						if (1 > DataLen || 70 < DataLen)	// 可変長の場合は1バイト～70バイト
						{
							RetErr = true;
						}
					}
					break;
				case 16:	//DataMatrix
					if ((1 > DataLen) || (3116 < DataLen))
					{
						RetErr = true;
					}
					else
					{
						get2dsymbol = true;
					}
					break;
				default:
					RetErr = true;
					break;
			}
			// Any length failure or unknown symbology code ends the call here, before pData is
			// read character by character.
			if (RetErr == true)
			{
				pErrorCode = 2;
				return null;
			}

			//文字のみ判定
			charNum = 0;
			RetErr = false;
			digNum = 0;
			// Second pass: every byte is checked against the character set of the symbology.
			// charNum is the count of printable characters and digNum a per-symbology tally; both
			// go to GetBarCodeWidth for 1D width calculation.
			for (i = 0; i < DataLen; i++)
			{
				switch (localSymbology)
				{
					case 0:
					case 1:
					case 2:
					case 3:
					case 5:
					case 12:
					case 14:
						if ((pData[i] < '0') || (pData[i] > '9'))
						{
							RetErr = true;
						}
						// Numeric-only symbologies: each byte must be an ASCII digit, and every
						// byte counts as a printable character.
						charNum = DataLen;
						break;
					case 4:
						if (!((pData[i] >= '0' && pData[i] <= '9') ||
							(pData[i] >= 'A' && pData[i] <= 'Z') ||
							pData[i] == ' ' ||
							pData[i] == '+' ||
							pData[i] == '$' ||
							pData[i] == '%' ||
							pData[i] == '-' ||
							pData[i] == '.' ||
							pData[i] == '/'))
						{
							RetErr = true;
						}
						charNum = DataLen;
						break;
					case 6:
						// CODABAR: digits, A to D and six symbols are allowed. A to D must appear
						// as the first and last byte (start and stop) and nowhere else. digNum
						// counts those two ends plus each '+', ':', '.' or '/'. For "A12+3B"
						// digNum is 3.
						if ((pData[i] >= '0' && pData[i] <= '9') ||
							(pData[i] >= 'A' && pData[i] <= 'D') ||
							pData[i] == '$' ||
							pData[i] == '+' ||
							pData[i] == ':' ||
							pData[i] == '-' ||
							pData[i] == '.' ||
							pData[i] == '/')
						{
							if (pData[i] == '+' || pData[i] == ':' || pData[i] == '.' || pData[i] == '/')
							{
								digNum++;
							}
							if (i == 0 || i == DataLen - 1)
							{
								//スタート・ストップキャラクタ
								if (pData[i] >= 'A' && pData[i] <= 'D')
								{
									digNum++;
								}
								else
								{
									RetErr = true;
								}
							}
							else
							{
								if (pData[i] >= 'A' && pData[i] <= 'D')
								{
									RetErr = true;
								}
							}
						}
						else
						{
							RetErr = true;
						}
						charNum = DataLen;
						break;
					case 7:
						// CODE93: any byte above 127 is rejected. digNum counts only the bytes
						// that fall in the CODE39-style subset tested next.
						if (pData[i] > 127)
						{
							RetErr = true;
						}

						if ((pData[i] >= '0' && pData[i] <= '9') ||
							(pData[i] >= 'A' && pData[i] <= 'Z') ||
							pData[i] == ' ' ||
							pData[i] == '$' ||
							pData[i] == '%' ||
							pData[i] == '+' ||
							pData[i] == '-' ||
							pData[i] == '.' ||
							pData[i] == '/')
						{
							digNum++;
						}

						charNum = DataLen;
						break;
					case 8:
						// CODE128 input is a small language. The first byte must be '{' and the
						// second A, B or C, which selects the starting code set through EncodeType
						// (1, 2 or 3).
						if (i == 0)
						{
							if (pData[i] != '{')
							{
								RetErr = true;
								break;
							}
						}
						if (i == 1)
						{
							if (pData[i] == 'A')
							{
								EncodeType = 1;
							}
							else if (pData[i] == 'B')
							{
								EncodeType = 2;
							}
							else if (pData[i] == 'C')
							{
								EncodeType = 3;
							}
							else
							{
								RetErr = true;
								break;
							}
							// Each code-set or control letter after a '{' is counted in NCcount,
							// so charNum ends up as DataLen minus those letters. For "{BAB" it is
							// 4 - 1 = 3.
							NCcount++;
						}
						// From the third byte on, a '{' arms NCinfonof, and the next byte must be
						// one of '{', '1' to '4', 'A', 'B', 'C' or 'S'. 'A', 'B' or 'C' switch the
						// code set. 'S' sets NCreplaced so that only the following single byte
						// uses the other set, held in saveprocOBI.
						if (1 < i)
						{
							if (NCinfonof == true)
							{
								if (pData[i] == '{' || pData[i] == '1' || pData[i] == '2' ||
									pData[i] == '3' || pData[i] == '4' || pData[i] == 'A' || pData[i] == 'B' ||
									pData[i] == 'C' || pData[i] == 'S')
								{
									NCcount++;
									NCinfonof = false;
									// The byte after a shift was itself a '{' sequence. Only a
									// move to the other of sets A and B, or another shift, is
									// accepted; a change to set C is rejected.
									if (NCreplaced == true)
									{
										NCreplaced = false;
										switch (saveprocOBI)
										{
											case 1:
												if (pData[i] == 'A')
												{
													RetErr = true;
												}
												else if (pData[i] == 'B')
												{
													EncodeType = 2;
												}
												else if (pData[i] == 'C')
												{
													RetErr = true;
												}
												else if (pData[i] == 'S')
												{
													saveprocOBI = 2;
													NCreplaced = true;
												}
												else if (pData[i] == '{')
												{
													RetErr = true;
												}
												break;
											case 2:
												if (pData[i] == 'B')
												{
													RetErr = true;
												}
												else if (pData[i] == 'A')
												{
													EncodeType = 1;
												}
												else if (pData[i] == 'C')
												{
													RetErr = true;
												}
												else if (pData[i] == 'S')
												{
													saveprocOBI = 1;
													NCreplaced = true;
												}
												break;
										}
									}
									else
									{
										// No shift is pending. In set C only 'A', 'B' or '1' may
										// follow '{'. In sets A and B, a request for the set
										// already active is rejected.
										switch (EncodeType)
										{
											case 1:
												if (pData[i] == 'A')
												{
													RetErr = true;
												}
												else if (pData[i] == 'B')
												{
													EncodeType = 2;
												}
												else if (pData[i] == 'C')
												{
													EncodeType = 3;
												}
												else if (pData[i] == 'S')
												{
													saveprocOBI = 2;
													NCreplaced = true;
												}
												else if (pData[i] == '{')
												{
													RetErr = true;
												}
												break;
											case 2:
												if (pData[i] == 'B')
												{
													RetErr = true;
												}
												else if (pData[i] == 'A')
												{
													EncodeType = 1;
												}
												else if (pData[i] == 'C')
												{
													EncodeType = 3;
												}
												else if (pData[i] == 'S')
												{
													saveprocOBI = 1;
													NCreplaced = true;
												}
												break;
											case 3:
												if (pData[i] == 'A')
												{
													EncodeType = 1;
												}
												else if (pData[i] == 'B')
												{
													EncodeType = 2;
												}
												else if (pData[i] != '1')
												{
													RetErr = true;
												}
												break;
										}
									}
								}
								else
								{
									RetErr = true;
								}
							}
							else if (pData[i] == '{')
							{
								NCinfonof = true;
							}
							else if (NCreplaced == true)
							{
								switch (saveprocOBI)
								{
									case 1:
										if (pData[i] > 95)
										{
											RetErr = true;
										}
										break;
									case 2:
										if (pData[i] < 32 || pData[i] > 127)
										{
											RetErr = true;
										}
										break;
									default:
										RetErr = true;
										break;
								}
								NCreplaced = false;
							}
							else
							{
								// A plain data byte in the current set. Set C allows values up to
								// 99, one byte per digit pair. An EncodeType of 0 can only occur
								// if the set prefix was never accepted, so it is rejected.
								switch (EncodeType)
								{
									case 1:
										if (pData[i] > 95)
										{
											RetErr = true;
										}
										break;
									case 2:
										if (pData[i] < 32 || pData[i] > 127)
										{
											RetErr = true;
										}
										break;
									case 3:
										if (pData[i] > 99)
										{
											RetErr = true;
										}
										break;
									default:
										RetErr = true;
										break;
								}
							}
						}
						// Recomputed on each byte, so after the loop it equals DataLen minus every
						// counted control letter.
						charNum = DataLen - NCcount;
						break;
					// 2D data is not checked per character here; its content goes to the symbol
					// encoder or the printer as raw bytes.
					case 9:
					case 10:
					case 11:
					case 16:
						charNum = DataLen;
						break;
					case 13:
					case 15:
						// GS1 DataBar Expanded accepts digits, letters, a fixed set of punctuation
						// and byte 0x1b. The fixed-length types 12 and 14 were already handled as
						// digit-only.
						if ((('0' <= pData[i]) && (pData[i] <= '9')) ||
							(('A' <= pData[i]) && (pData[i] <= 'Z')) ||
							(('a' <= pData[i]) && (pData[i] <= 'z')) ||
							(pData[i] == '!') ||
							(pData[i] == '"') ||
							(pData[i] == '%') ||
							(pData[i] == '&') ||
							(pData[i] == '\'') ||
							(pData[i] == '(') ||
							(pData[i] == ')') ||
							(pData[i] == '*') ||
							(pData[i] == '+') ||
							(pData[i] == ',') ||
							(pData[i] == '-') ||
							(pData[i] == '.') ||
							(pData[i] == '/') ||
							(pData[i] == ':') ||
							(pData[i] == ';') ||
							(pData[i] == '<') ||
							(pData[i] == '=') ||
							(pData[i] == '>') ||
							(pData[i] == '?') ||
							(pData[i] == '_') ||
							(pData[i] == ' ') ||
							(pData[i] == 0x1b))
						{
							//OK
						}
						else
						{
							RetErr = true;
						}

						charNum = DataLen;
						break;
				}
				// The check runs after every byte, so the first bad byte ends the call.
				if (RetErr == true)
				{
					pErrorCode = 2;
					return null;
				}
			}

			// 2D branch: pick a symbol size that fits WidthDot and Height, then emit the matching
			// GS ( k command groups instead of GS k.
			if (get2dsymbol == true)
			{
				switch (localSymbology)
				{
					case 9:	//PDF417
						// Codeword estimate: 5 codewords for each full group of 6 bytes, 1 per
						// leftover byte, plus 2. pdfNeedWords adds 4 for error correction. For
						// DataLen 100 this gives 1 + 80 + 4 + 1 = 86 data words, so 90 are needed.
						pdfDataWords = 1 + 5 * ((int)DataLen / 6) + (int)DataLen % 6 + 1;
						pdfNeedWords = pdfDataWords + 4;
						// A wide area tries rows in the outer loop, so the first hit has the
						// fewest rows. A tall area tries columns in the outer loop, so the first
						// hit has the fewest columns. Within a hit, module width and row height
						// are tried from 8 down, so the largest fitting values win.
						if (WidthDot >= Height)
						{
							for (pdfRow = 3; pdfRow <= 90 && !ScaleSuccess; pdfRow++)
							{
								for (pdfColumn = 1; pdfColumn <= 30 && !ScaleSuccess; pdfColumn++)
								{
									if (pdfNeedWords <= pdfRow * pdfColumn)
									{
										for (pdfModule = 8; pdfModule >= 2 && !ScaleSuccess; pdfModule--)
										{
											// Symbol width in dots is (17 × (columns + 2) + 35) ×
											// module width. For 5 columns and module 3 that is
											// (119 + 35) × 3 = 462 dots.
											if ((17 * (pdfColumn + 2) + 35) * pdfModule <= WidthDot)
											{
												for (pdfRowHeight = 8; pdfRowHeight >= 2 && !ScaleSuccess; pdfRowHeight--)
												{
													if (pdfRow * pdfRowHeight * pdfModule <= Height)
													{
														PDFColumns = pdfColumn;
														PDFModuleWidth = pdfModule;
														PDFRows = 0;
														PDFRowHeight = pdfRowHeight;
														BarCodeWidth = (17 * (pdfColumn + 2) + 35) * pdfModule;
														BarCodeHeight = pdfRow * pdfRowHeight * pdfModule;
														ScaleSuccess = true;
													}
												}
											}
										}
									}
								}
							}
						}
						else
						{
							// Same search as above with the loop order swapped. All loops stop as
							// soon as ScaleSuccess becomes true.
							for (pdfColumn = 1; pdfColumn <= 30 && !ScaleSuccess; pdfColumn++)
							{
								for (pdfRow = 3; pdfRow <= 90 && !ScaleSuccess; pdfRow++)
								{
									if (pdfNeedWords <= pdfRow * pdfColumn)
									{
										for (pdfModule = 8; pdfModule >= 2 && !ScaleSuccess; pdfModule--)
										{
											if ((17 * (pdfColumn + 2) + 35) * pdfModule <= WidthDot)
											{
												for (pdfRowHeight = 8; pdfRowHeight >= 2 && !ScaleSuccess; pdfRowHeight--)
												{
													if (pdfRow * pdfRowHeight * pdfModule <= Height)
													{
														PDFColumns = pdfColumn;
														PDFModuleWidth = pdfModule;
														PDFRows = 0;
														PDFRowHeight = pdfRowHeight;
														BarCodeWidth = (17 * (pdfColumn + 2) + 35) * pdfModule;
														BarCodeHeight = pdfRow * pdfRowHeight * pdfModule;
														ScaleSuccess = true;
													}
												}
											}
										}
									}
								}
							}
						}
						// Fallback when no size fits the height: use the smallest module and row
						// height (2), and ignore Height entirely.
						if (ScaleSuccess == false)
						{
							//最小サイズで幅に収まる段数を探す
							pdfModule = 2;
							pdfRowHeight = 2;
							// Over 920 codewords the fallback is not tried at all, and the call
							// fails.
							if (pdfNeedWords <= 920)
							{
								for (pdfRow = 3; pdfRow <= 90 && !ScaleSuccess; pdfRow++)
								{
									// Columns are tried from 30 down, so the widest symbol that
									// fits WidthDot is taken at the smallest row count.
									for (pdfColumn = 30; pdfColumn > 0 && !ScaleSuccess; pdfColumn--)
									{
										if (pdfNeedWords <= pdfRow * pdfColumn &&
											(17 * (pdfColumn + 2) + 35) * pdfModule <= WidthDot)
										{
											PDFColumns = pdfColumn;
											PDFModuleWidth = pdfModule;
											PDFRows = 0;
											PDFRowHeight = pdfRowHeight;
											BarCodeWidth = (17 * (pdfColumn + 2) + 35) * pdfModule;
											BarCodeHeight = pdfRow * pdfRowHeight * pdfModule;
											ScaleSuccess = true;
										}
									}
								}
								if (ScaleSuccess == false)
								{
									RetErr = true;
								}
							}
							else
							{
								RetErr = true;
							}
						}
						break;
					case 10:	//QRコード
					case 11:	//マイクロQRコード
						// QR sizing: the encoder first reports the symbol version. The printed
						// width is the module size times the entry for that version in
						// QRcode_Version_Table or UQRcode_Version_Table.
						QRMaxWidth = WidthDot;
						QRMaxHeight = Height;
						QRModuleSize = 0;
						if (localSymbology == 10)
						{
							QRErrorLevel = m_QRErrorLV;
						}
						else
						{
							QRErrorLevel = m_MicorQRErrorLV;
						}
						// A false return from SendQR, or an unusable size, sets RetErr. That makes
						// the call return null after the switch.
						if (BarCodeQR.SendQR(pData, DataLen, localSymbology, QRErrorLevel))
						{
							QRVersion = BarCodeQR.GetSymbolVer();
							// The loop starts and ends at the Height value, so only one module
							// size is tested: Height dots per module. If that width exceeds
							// WidthDot while QRModuleSize is still 0, the symbol is rejected.
							for (QRModule = (Int32)QRMaxHeight; QRModule <= QRMaxHeight; QRModule++)
							{
								if (localSymbology == 10)
								{
									QRWidth = QRModule * QRcode_Version_Table[QRVersion];
								}
								else
								{
									QRWidth = (Int32)(QRModule * (Int64)UQRcode_Version_Table[QRVersion]);
								}
								if (QRWidth > QRMaxWidth)
								{
									if (QRModuleSize == 0)
									{
										RetErr = true;
									}
									break;
								}
								QRModuleSize = QRModule;
								BarCodeWidth = BarCodeHeight = QRWidth;
							}
						}
						else
						{
							RetErr = true;
						}
						break;
					case 16:	//DataMatrix
						ECB_DMBlock = new ECB_DM.EncodeControlBlock_DM();
						// m_DMVHSize packs the symbol size: the low 16 bits are columns and the
						// high 16 bits are rows. Equal halves select a square symbol, anything
						// else a rectangular one.
						DMSizeX = m_DMVHSize & 0xFFFF;
						DMSizeY = m_DMVHSize >> 16;
						if (DMSizeX == DMSizeY)
						{
							ECB_DMBlock.sSymbolType = (Int16)0;	// Square
						}
						else
						{
							ECB_DMBlock.sSymbolType = (Int16)1;	// Rectangular
						}
						ECB_DMBlock.sSymbolSizeX = (Int16)DMSizeX;
						ECB_DMBlock.sSymbolSizeY = (Int16)DMSizeY;
						ECB_DMBlock.sAppend = 0;
						ECB_DMBlock.lAppendBlocks = 0;
						ECB_DMBlock.usFileID = 0;
						ECB_DMBlock.pucDataBuffer = pData;
						ECB_DMBlock.lDataLength = DataLen;
						// Every path after a successful initialize calls DataMatrixTerminate
						// before leaving this case, including the failure exits.
						if (!ECB_DM.DataMatrixInitialize(ref ECB_DMBlock))
						{
							RetErr = true;
							break;
						}
						if (ECB_DM.DataMatrixEncode(ref ECB_DMBlock) == null)
						{
							ECB_DM.DataMatrixTerminate(ref ECB_DMBlock);
							RetErr = true;
							break;
						}
						DMResult = ECB_DMBlock.Result;
						// Height is used as the module size in dots. The encoded real width times
						// Height must fit both WidthDot and MaxWidth; for example, 24 modules at
						// size 4 needs 96 dots.
						if (DMResult.sSymbolRealSizeX * Height > WidthDot)
						{
							ECB_DM.DataMatrixTerminate(ref ECB_DMBlock);
							RetErr = true;
							break;
						}
						if (DMResult.sSymbolRealSizeX * Height > MaxWidth)
						{
							ECB_DM.DataMatrixTerminate(ref ECB_DMBlock);
							RetErr = true;
							break;
						}
						BarCodeWidth = DMResult.sSymbolRealSizeX * Height;
						DMModuleSize = Height;
						ECB_DM.DataMatrixTerminate(ref ECB_DMBlock);
						break;
				}
				if (RetErr == true)
				{
					pErrorCode = 2;
					return null;
				}

				i = 0;
				// Prefix commands for the 2D symbol. i restarts at 0 so the buffer holds only this
				// symbol's commands.
				switch (rotation)
				{
					case 1:
						// With the receipt turned 180 degrees, upside-down printing is switched
						// off (ESC { 0) around the symbol, then switched back on in the restore
						// step.
						if (m_fRec180TurnPrint)
						{
							TempBuff[i++] = (byte)27;
							TempBuff[i++] = (byte)0x7b;
							TempBuff[i++] = (byte)0;
						}
						switch (localAlign)
						{
							// Negative align values are named positions sent with ESC a: -2 sends
							// 0, -3 sends 1 and -1 sends 2. Any other value is an absolute dot
							// offset.
							case -2:
								TempBuff[i++] = 0x1b;
								TempBuff[i++] = (byte)'a';
								TempBuff[i++] = 0x00;
								break;
							case -3:
								TempBuff[i++] = 0x1b;
								TempBuff[i++] = (byte)'a';
								TempBuff[i++] = 0x01;
								break;
							case -1:
								TempBuff[i++] = 0x1b;
								TempBuff[i++] = (byte)'a';
								TempBuff[i++] = 0x02;
								break;
							// The offset must leave room for the symbol within MaxWidth. It is
							// sent with GS L as low byte then high byte, so 300 becomes 44 and 1.
							default:
								//ポジションのチェック
								if ((BarCodeWidth + localAlign) > MaxWidth)
								{
									pErrorCode = 2;
									return null;
								}
								else
								{
									TempBuff[i++] = 0x1d;
									TempBuff[i++] = (byte)'L';
									TempBuff[i++] = (Byte)(localAlign % 256);
									TempBuff[i++] = (Byte)(localAlign / 256);
								}
								break;
						}
						break;
					case 2:
					case 3:
						// Rotated printing uses a print area whose height is twice the symbol
						// width. It is capped at 831 × 2 dots in two-colour mode and 831 × 4
						// otherwise, so a width of 900 (height 1800) fails in two-colour mode
						// only.
						loacltempWidth = RecLineWidth;
						loacltempHeight = BarCodeWidth * 2;
						if (fRec2Color == true)
						{
							if (loacltempHeight > 831 * 2)
							{
								pErrorCode = 2;
								return null;
							}
						}
						else
						{
							if (loacltempHeight > 831 * 4)
							{
								pErrorCode = 2;
								return null;
							}
						}
						// For 2D symbols the vertical start is always 0, split into low and high
						// bytes for GS $.
						OBIwidthdot = 0;
						ESCyH = (Byte)(OBIwidthdot / 256);
						ESClH = (Byte)(OBIwidthdot % 256);

						// Normal mode enters page mode (ESC L), sets the direction with ESC T (3
						// or 1 by rotation) and sets the print area with ESC W. The area starts at
						// origin 0,0 and is RecLineWidth wide by loacltempHeight tall.
						if (m_pPosPrinter.m_RotateSpecialforRotate == Rotation.Normal)
						{
							TempBuff[i++] = 0x1b;
							TempBuff[i++] = (byte)'L';
							TempBuff[i++] = 0x1b;
							TempBuff[i++] = (byte)'T';	//印字方向指定
							if (rotation == 3)
							{
								TempBuff[i++] = (byte)'\x03';
							}
							else
							{
								TempBuff[i++] = (byte)'\x01';
							}

							//印字可能領域を設定
							TempBuff[i++] = (byte)0x1b;		//印字可能領域を指定
							TempBuff[i++] = (byte)'W';		//印字可能領域を指定
							TempBuff[i++] = (byte)0x00;		//X
							TempBuff[i++] = (byte)0x00;		//X
							TempBuff[i++] = (byte)0x00;		//Y
							TempBuff[i++] = (byte)0x00;		//Y
							TempBuff[i++] = (byte)(loacltempWidth % 256);	//xL
							TempBuff[i++] = (byte)(loacltempWidth / 256);	//xH
							TempBuff[i++] = (byte)(loacltempHeight % 256);	//yL
							TempBuff[i++] = (byte)(loacltempHeight / 256);	//yH

							TempBuff[i++] = (byte)0x1D;		//縦方向絶対位置指定コマンド
							TempBuff[i++] = (byte)'$';
							TempBuff[i++] = (byte)ESClH;
							TempBuff[i++] = (byte)ESCyH;
						}
						else
						{
							// In the other rotation mode no page mode is set up, and only ESC $ 0
							// 0 returns to the left edge.
							TempBuff[i++] = (byte)27;		//絶対位置指定コマンド
							TempBuff[i++] = (byte)'$';
							TempBuff[i++] = (byte)0x00;
							TempBuff[i++] = (byte)0x00;
						}
						break;
					case 4:
						// Rotation 4 turns upside-down printing on (ESC { 1) for the symbol and
						// off again afterwards. Alignment follows the same rules as rotation 1.
						TempBuff[i++] = 0x1b;
						TempBuff[i++] = (byte)'{';
						TempBuff[i++] = (byte)'\x01';
						switch (localAlign)
						{
							case -2:
								TempBuff[i++] = 0x1b;
								TempBuff[i++] = (byte)'a';
								TempBuff[i++] = 0x00;
								break;
							case -3:
								TempBuff[i++] = 0x1b;
								TempBuff[i++] = (byte)'a';
								TempBuff[i++] = 0x01;
								break;
							case -1:
								TempBuff[i++] = 0x1b;
								TempBuff[i++] = (byte)'a';
								TempBuff[i++] = 0x02;
								break;
							default:
								//ポジションのチェック
								if ((BarCodeWidth + localAlign) > MaxWidth)
								{
									pErrorCode = 2;
									return null;
								}
								else
								{
									TempBuff[i++] = 0x1d;
									TempBuff[i++] = (byte)'L';
									TempBuff[i++] = (Byte)(localAlign % 256);
									TempBuff[i++] = (Byte)(localAlign / 256);
								}
								break;
						}
						break;
				}

				// Each 2D symbol is sent as GS ( k groups: settings first, then the data store,
				// then the print request. The length pair after GS ( k counts the bytes that
				// follow it.
				switch (localSymbology)
				{
					case 9:	//PDF417
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x30;
						TempBuff[i++] = (byte)0x41;
						// PDF417 settings in order: columns, rows, module width, row height, error
						// correction and option. Rows are sent as 0, so only the column count is
						// fixed by the search above.
						TempBuff[i++] = (byte)PDFColumns;
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x30;
						TempBuff[i++] = (byte)0x42;
						TempBuff[i++] = (byte)PDFRows;
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x30;
						TempBuff[i++] = (byte)0x43;
						TempBuff[i++] = (byte)PDFModuleWidth;
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x30;
						TempBuff[i++] = (byte)0x44;
						TempBuff[i++] = (byte)PDFRowHeight;
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x04;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x30;
						TempBuff[i++] = (byte)0x45;
						TempBuff[i++] = (byte)'0';
						TempBuff[i++] = (byte)'1';
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x30;
						TempBuff[i++] = (byte)0x46;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						// Store-data group: length DataLen + 3 covers the three bytes before the
						// data, sent low byte first. For 100 bytes that is 103 and 0.
						TempBuff[i++] = (byte)((DataLen + 3) % 256);
						TempBuff[i++] = (byte)((DataLen + 3) / 256);
						TempBuff[i++] = (byte)0x30;
						TempBuff[i++] = (byte)0x50;
						TempBuff[i++] = (byte)0x30;
						for (TempBuffCount = 0; TempBuffCount < DataLen; ++TempBuffCount)
						{
							TempBuff[i++] = (byte)pData[TempBuffCount];
						}
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x30;
						TempBuff[i++] = (byte)0x51;
						TempBuff[i++] = (byte)0x30;
						break;
					case 10:	//QRコード
						// QR: model, then module size from the sizing step, then the error level
						// from m_QRErrorLV, then the data and the print request. Micro QR below
						// differs in the model byte and in using m_MicorQRErrorLV.
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x04;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x31;
						TempBuff[i++] = (byte)0x41;
						TempBuff[i++] = (byte)0x32;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x31;
						TempBuff[i++] = (byte)0x43;
						TempBuff[i++] = (byte)QRModuleSize;
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x31;
						TempBuff[i++] = (byte)0x45;
						TempBuff[i++] = (byte)m_QRErrorLV;
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)((DataLen + 3) % 256);
						TempBuff[i++] = (byte)((DataLen + 3) / 256);
						TempBuff[i++] = (byte)0x31;
						TempBuff[i++] = (byte)0x50;
						TempBuff[i++] = (byte)0x30;
						for (TempBuffCount = 0; TempBuffCount < DataLen; ++TempBuffCount)
						{
							TempBuff[i++] = (byte)pData[TempBuffCount];
						}
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x31;
						TempBuff[i++] = (byte)0x51;
						TempBuff[i++] = (byte)0x30;
						break;
					case 11:	//マイクロQRコード
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x04;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x31;
						TempBuff[i++] = (byte)0x41;
						TempBuff[i++] = (byte)0x33;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x31;
						TempBuff[i++] = (byte)0x43;
						TempBuff[i++] = (byte)QRModuleSize;
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x31;
						TempBuff[i++] = (byte)0x45;
						TempBuff[i++] = (byte)m_MicorQRErrorLV;
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)((DataLen + 3) % 256);
						TempBuff[i++] = (byte)((DataLen + 3) / 256);
						TempBuff[i++] = (byte)0x31;
						TempBuff[i++] = (byte)0x50;
						TempBuff[i++] = (byte)0x30;
						for (TempBuffCount = 0; TempBuffCount < DataLen; ++TempBuffCount)
						{
							TempBuff[i++] = (byte)pData[TempBuffCount];
						}
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x31;
						TempBuff[i++] = (byte)0x51;
						TempBuff[i++] = (byte)0x30;
						break;
					case 16:	//DataMatrix
						// DataMatrix: symbol shape and size from m_DMVHSize, then module size
						// (Height when encoding succeeded), then data and print. The size bytes
						// are truncated to 8 bits.
						TempBuff[i++] = (Byte)0x1d;
						TempBuff[i++] = (Byte)0x28;
						TempBuff[i++] = (Byte)0x6b;
						TempBuff[i++] = (Byte)0x05;
						TempBuff[i++] = (Byte)0x00;
						TempBuff[i++] = (Byte)0x39;
						TempBuff[i++] = (Byte)0x41;
						DMSizeX = m_DMVHSize & 0xFFFF;
						DMSizeY = m_DMVHSize >> 16;
						if (DMSizeX != DMSizeY)
						{
							TempBuff[i++] = (Byte)0x31;	// Rectangular
						}
						else
						{
							TempBuff[i++] = (Byte)0x30;	// Square
						}
						TempBuff[i++] = (Byte)DMSizeX;
						TempBuff[i++] = (Byte)DMSizeY;
						TempBuff[i++] = (Byte)0x1d;
						TempBuff[i++] = (Byte)0x28;
						TempBuff[i++] = (Byte)0x6b;
						TempBuff[i++] = (Byte)0x03;
						TempBuff[i++] = (Byte)0x00;
						TempBuff[i++] = (Byte)0x39;
						TempBuff[i++] = (Byte)0x43;
						TempBuff[i++] = (Byte)DMModuleSize;
						TempBuff[i++] = (Byte)0x1d;
						TempBuff[i++] = (Byte)0x28;
						TempBuff[i++] = (Byte)0x6b;
						TempBuff[i++] = (Byte)((DataLen + 3) % 256);
						TempBuff[i++] = (Byte)((DataLen + 3) / 256);
						TempBuff[i++] = (Byte)0x39;
						TempBuff[i++] = (Byte)0x50;
						TempBuff[i++] = (Byte)0x30;
						for (TempBuffCount = 0; TempBuffCount < DataLen; ++TempBuffCount)
						{
							TempBuff[i++] = (Byte)pData[TempBuffCount];
						}
						TempBuff[i++] = (byte)0x1d;
						TempBuff[i++] = (byte)0x28;
						TempBuff[i++] = (byte)0x6b;
						TempBuff[i++] = (byte)0x03;
						TempBuff[i++] = (byte)0x00;
						TempBuff[i++] = (byte)0x39;
						TempBuff[i++] = (byte)0x51;
						TempBuff[i++] = (byte)0x30;
						break;
				}

				//復帰
				switch (rotation)
				{
					// Restore after the 2D symbol: undo the upside-down change of rotation 1 with
					// ESC { 1.
					case 1:
						if (m_fRec180TurnPrint)
						{
							TempBuff[i++] = (byte)27;
							TempBuff[i++] = (byte)0x7b;
							TempBuff[i++] = (byte)1;
						}
						break;
					case 2:
					case 3:
						// Rotated symbols feed at least LineSpacing, or the symbol height if that
						// is larger. Feeds go out as ESC J 255 repeated, then the remainder: 600
						// dots gives two 255 feeds and one of 90.
						if (BarCodeHeight < LineSpacing)
						{
							FeedLen = LineSpacing;
						}
						else
						{
							FeedLen = BarCodeHeight;
						}
						for (TempBuffCount = 0; TempBuffCount < FeedLen / 255; TempBuffCount++)
						{
							TempBuff[i++] = (byte)27;
							TempBuff[i++] = (byte)74;
							TempBuff[i++] = (byte)255;
						}
						TempBuff[i++] = (byte)27;
						TempBuff[i++] = (byte)74;
						TempBuff[i++] = (byte)(FeedLen % 255);
						// In normal mode, FF prints the page-mode buffer and leaves page mode
						// entered in the prefix.
						if (m_pPosPrinter.m_RotateSpecialforRotate == Rotation.Normal)
						{
							TempBuff[i++] = (byte)'\x0c';
						}
						break;
					case 4:
						TempBuff[i++] = 0x1b;
						TempBuff[i++] = (byte)'{';
						TempBuff[i++] = (byte)0x00;
						break;
				}
				//水平位置の復帰
				switch (localAlign)
				{
					// Named alignments need no reset; an absolute offset is cleared with GS L 0 0
					// so later lines start at the margin again.
					case -3:
					case -2:
					case -1:
						break;
					default:
						TempBuff[i++] = 0x1d;
						TempBuff[i++] = (byte)'L';
						TempBuff[i++] = 0x00;
						TempBuff[i++] = 0x00;
						break;
				}
			}
			else
			{
				// 1D path. UPC-E input must start with '0' and match one of the zero patterns that
				// let a UPC-A number be compressed; other numbers are rejected.
				if (localSymbology == 1)	//UPC-E
				{
					if (pData[0] != '0')
					{
						pErrorCode = 2;
						return null;
					}
					UPCEConvert =
						(pData[3] == '0' && pData[4] == '0' && pData[5] == '0' && pData[6] == '0' && pData[7] == '0') ||
						(pData[3] == '1' && pData[4] == '0' && pData[5] == '0' && pData[6] == '0' && pData[7] == '0') ||
						(pData[3] == '2' && pData[4] == '0' && pData[5] == '0' && pData[6] == '0' && pData[7] == '0') ||
						(pData[3] >= '3' && pData[3] <= '9' && pData[4] == '0' && pData[5] == '0' && pData[6] == '0' && pData[7] == '0' && pData[8] == '0') ||
						(pData[4] >= '1' && pData[4] <= '9' && pData[5] == '0' && pData[6] == '0' && pData[7] == '0' && pData[8] == '0' && pData[9] == '0') ||
						(pData[5] >= '1' && pData[5] <= '9' && pData[6] == '0' && pData[7] == '0' && pData[8] == '0' && pData[9] == '0' && pData[10] >= '5' && pData[10] <= '9');
					if (UPCEConvert == false)
					{
						pErrorCode = 2;
						return null;
					}
				}

				// Codes 12 to 15 are GS1 DataBar types. Their width comes from a scale search over
				// sScaleX 8 down to 2, not from GetBarCodeWidth; MaxWidth and the HRI settings
				// then apply as for other 1D codes.
				RSSSymbol = (localSymbology >= 12 && localSymbology <= 15);
				if (RSSSymbol == true)
				{
					// Maps the four codes onto the values in RSSSymbology and sSymbolType_RSS that
					// go into ECB_RSS.
					switch (localSymbology)
					{
						case 12:
							RSSSymbology = 0;
							sSymbolType_RSS = 0;
							break;
						case 14:
							RSSSymbology = 0;
							sSymbolType_RSS = 3;
							break;
						case 13:
							RSSSymbology = 2;
							sSymbolType_RSS = 0;
							break;
						default:
							RSSSymbology = 2;
							sSymbolType_RSS = 1;
							break;
					}
					// Code 15 also varies the segment width sSizeX (20 down to 2, even values) and
					// keeps the widest result that fits WidthDot. If nothing fits, MaxRSSWidth
					// stays 0 and the call fails.
					if (localSymbology == 15)
					{
						for (sScaleX = 8; sScaleX >= 2; sScaleX--)
						{
							for (sSizeX = 20; sSizeX >= 2; sSizeX -= 2)
							{
								RSSSymbolData = new ECBHeader.SymbolData();
								RSSSymbolData.sYbyte = (UInt16)Height;
								RSSSymbolData.sExpX = (UInt16)sScaleX;
								ECB_RSS.lSymbology = RSSSymbology;
								ECB_RSS.sSymbolType = sSymbolType_RSS;
								ECB_RSS.sComposite = 0;
								ECB_RSS.sSymbolSizeX = (Int16)sSizeX;
								ECB_RSS.pucDataBuffer = pData;
								ECB_RSS.lDataLength = DataLen;
								// Check-character handling is switched off when the data exceeds
								// 73 bytes.
								if (DataLen > 73)
								{
									ECB_RSS.sCheckCharOperation = 0;
								}
								else
								{
									ECB_RSS.sCheckCharOperation = 1;
								}
								if (get2dw != null && RSSSymbolData.sRealSizeX <= WidthDot)
								{
									sSymbolSizeX = (Int16)sSizeX;
									BarCodeByte = (Byte)sScaleX;
									BarCodeWidth = RSSSymbolData.sRealSizeX;
									BarCodeHeight = Height;
									if (BarCodeWidth > MaxRSSWidth)
									{
										sWidest = sSymbolSizeX;
										WidestScale = BarCodeByte;
										MaxRSSWidth = BarCodeWidth;
										MaxRSSHeight = BarCodeHeight;
									}
								}
							}
						}
						if (MaxRSSWidth == 0)
						{
							pErrorCode = 2;
							return null;
						}
						sSymbolSizeX = sWidest;
						BarCodeByte = WidestScale;
						BarCodeWidth = MaxRSSWidth;
						BarCodeHeight = MaxRSSHeight;
					}
					else
					{
						// Codes 12 and 14 always hand 15 bytes to the encoder, while 13 hands its
						// full length. The first scale from 8 down that fits WidthDot is taken.
						if (localSymbology == 13)
						{
							RSSDataLen = DataLen;
						}
						else
						{
							RSSDataLen = 15;
						}
						for (sScaleX = 8; sScaleX >= 2; sScaleX--)
						{
							RSSSymbolData = new ECBHeader.SymbolData();
							RSSSymbolData.sYbyte = (UInt16)Height;
							RSSSymbolData.sExpX = (UInt16)sScaleX;
							ECB_RSS.lSymbology = RSSSymbology;
							ECB_RSS.sSymbolType = sSymbolType_RSS;
							ECB_RSS.sComposite = 0;
							ECB_RSS.sSymbolSizeX = 0;
							ECB_RSS.pucDataBuffer = pData;
							ECB_RSS.lDataLength = RSSDataLen;
							if (localSymbology == 13 && DataLen > 73)
							{
								ECB_RSS.sCheckCharOperation = 0;
							}
							else
							{
								ECB_RSS.sCheckCharOperation = 1;
							}
							if (get2dw != null && RSSSymbolData.sRealSizeX <= WidthDot)
							{
								sSymbolSizeX = 0;
								BarCodeByte = (Byte)sScaleX;
								BarCodeWidth = RSSSymbolData.sRealSizeX;
								BarCodeHeight = Height;
								break;
							}
						}
						if (BarCodeWidth == 0)
						{
							pErrorCode = 2;
							return null;
						}
					}
				}
				else
				{
					// Other 1D symbologies get their total width and module width (BarCodeByte)
					// from GetBarCodeWidth, using charNum and digNum from the character check.
					cGetBarcodeWidth = GetBarCodeWidth(localSymbology, rotation, charNum, digNum, WidthDot, ref BarCodeWidth, ref BarCodeByte, localTextPosition);
					if (cGetBarcodeWidth == false)
					{
						pErrorCode = 2;
						return null;
					}
				}

				// Whatever path produced the width, it must fit the receipt's maximum print width.
				if (BarCodeWidth > MaxWidth)
				{
					pErrorCode = 2;
					return null;
				}

				// Text position 1 prints no human-readable text, so the text height textlinaheight
				// stays 0. Otherwise each symbology sets a text height and a font marker.
				if (localTextPosition == 1)
				{
					LineHeightPosi = 12;
				}
				else
				{
					switch (localSymbology)
					{
						case 0:
						case 1:
						case 2:
						case 3:
							// UPC and JAN with text cannot use module width 1, and are rejected.
							if (BarCodeByte == 1)
							{
								pErrorCode = 2;
								return null;
							}
							LineHeightPosi = 12;
							textlinaheight = 24;
							break;
						case 4:
							LineHeightPosi = 12;
							textlinaheight = 24;
							break;
						case 5:
							if (BarCodeByte == 1)
							{
								LineHeightPosi = 8;
								textlinaheight = 16;
							}
							else
							{
								LineHeightPosi = 12;
								textlinaheight = 24;
							}
							break;
						case 6:
						case 7:
						case 8:
						case 12:
						case 13:
							if (BarCodeByte == 1)
							{
								LineHeightPosi = 10;
								textlinaheight = 24;
							}
							else
							{
								LineHeightPosi = 12;
								textlinaheight = 24;
							}
							break;
						case 14:
						case 15:
							LineHeightPosi = 12;
							textlinaheight = 24;
							break;
					}
				}
				//テキスト
				switch (localTextPosition)
				{
					// Temp_LineHeightPosi is the room reserved for the text, 2 dots more than its
					// height, used when positioning rotated symbols. DataBar types 14 and 15
					// reserve none.
					case 1:
						Temp_LineHeightPosi = 0;
						break;
					case 2:
					case 3:
						Temp_LineHeightPosi = textlinaheight + 2;
						break;
				}
				if (localSymbology == 14 || localSymbology == 15)
				{
					Temp_LineHeightPosi = 0;
				}

				// Prefix commands for the 1D barcode. Rotation 1 and 4 work as in the 2D branch,
				// except that rotation 4 here sends an absolute offset without checking it against
				// MaxWidth.
				i = 0;
				switch (rotation)
				{
					case 1:
						if (m_fRec180TurnPrint)
						{
							TempBuff[i++] = (byte)27;
							TempBuff[i++] = (byte)0x7b;
							TempBuff[i++] = (byte)0;
						}
						switch (localAlign)
						{
							case -2:
								TempBuff[i++] = 0x1b;
								TempBuff[i++] = (byte)'a';
								TempBuff[i++] = 0x00;
								break;
							case -3:
								TempBuff[i++] = 0x1b;
								TempBuff[i++] = (byte)'a';
								TempBuff[i++] = 0x01;
								break;
							case -1:
								TempBuff[i++] = 0x1b;
								TempBuff[i++] = (byte)'a';
								TempBuff[i++] = 0x02;
								break;
							default:
								//ポジションのチェック
								if ((BarCodeWidth + localAlign) > MaxWidth)
								{
									pErrorCode = 2;
									return null;
								}
								else
								{
									TempBuff[i++] = 0x1d;
									TempBuff[i++] = (byte)'L';
									TempBuff[i++] = (Byte)(localAlign % 256);
									TempBuff[i++] = (Byte)(localAlign / 256);
								}
								break;
						}
						break;
					case 2:
					case 3:
						loacltempWidth = RecLineWidth;
						loacltempHeight = BarCodeWidth * 2;
						if (fRec2Color == true)
						{
							if (loacltempHeight > 831 * 2)
							{
								pErrorCode = 2;
								return null;
							}
						}
						else
						{
							if (loacltempHeight > 831 * 4)
							{
								pErrorCode = 2;
								return null;
							}
						}

						if (m_pPosPrinter.m_RotateSpecialforRotate == Rotation.Normal)
						{
							// The vertical start in the rotated page sets where the bar appears
							// across the receipt. Right alignment starts at RecLineWidth - 1 and
							// backs off the text room when text is below: 576 - 1 - 26 = 549.
							// Centre uses (RecLineWidth + Height) / 2.
							switch (localAlign)
							{
								case -1:
									if (localTextPosition == 3)
									{
										OBIwidthdot = RecLineWidth - 1 - Temp_LineHeightPosi;
									}
									else
									{
										OBIwidthdot = RecLineWidth - 1;
									}
									break;
								case -3:
									OBIwidthdot = (RecLineWidth + Height) / 2;
									break;
								default:
									// Left or absolute alignment starts at Height, plus the text
									// room when the text is above, so the text fits between the
									// bar and the edge.
									if (localTextPosition == 2)
									{
										OBIwidthdot = Height + Temp_LineHeightPosi;
									}
									else
									{
										OBIwidthdot = Height;
									}
									break;
							}
						}
						else
						{
							// In the other rotation mode the same offset is produced by feeding
							// paper with ESC J instead of GS $.
							if (localTextPosition == 2)
							{
								OBIwidthdot = Height + Temp_LineHeightPosi;
							}
							else
							{
								OBIwidthdot = Height;
							}
						}
						ESCyH = (Byte)(OBIwidthdot / 256);
						ESClH = (Byte)(OBIwidthdot % 256);

						if (m_pPosPrinter.m_RotateSpecialforRotate == Rotation.Normal)
						{
							TempBuff[i++] = 0x1b;
							TempBuff[i++] = (byte)'L';
							TempBuff[i++] = 0x1b;
							TempBuff[i++] = (byte)'T';	//印字方向指定
							if (rotation == 3)
							{
								TempBuff[i++] = (byte)'\x03';
							}
							else
							{
								TempBuff[i++] = (byte)'\x01';
							}

							//印字可能領域を設定
							TempBuff[i++] = (byte)0x1b;		//印字可能領域を指定
							TempBuff[i++] = (byte)'W';		//印字可能領域を指定
							TempBuff[i++] = (byte)0x00;		//X
							TempBuff[i++] = (byte)0x00;		//X
							TempBuff[i++] = (byte)0x00;		//Y
							TempBuff[i++] = (byte)0x00;		//Y
							TempBuff[i++] = (byte)(loacltempWidth % 256);	//xL
							TempBuff[i++] = (byte)(loacltempWidth / 256);	//xH
							TempBuff[i++] = (byte)(loacltempHeight % 256);	//yL
							TempBuff[i++] = (byte)(loacltempHeight / 256);	//yH

							TempBuff[i++] = (byte)0x1D;		//縦方向絶対位置指定コマンド
							TempBuff[i++] = (byte)'$';
							TempBuff[i++] = (byte)ESClH;
							TempBuff[i++] = (byte)ESCyH;
						}
						else
						{
							for (TempBuffCount = 0; TempBuffCount < OBIwidthdot / 255; TempBuffCount++)
							{
								TempBuff[i++] = (byte)27;
								TempBuff[i++] = (byte)74;
								TempBuff[i++] = (byte)255;
							}
							TempBuff[i++] = (byte)27;
							TempBuff[i++] = (byte)74;
							TempBuff[i++] = (byte)(OBIwidthdot % 255);
						}
						break;
					case 4:
						TempBuff[i++] = 0x1b;
						TempBuff[i++] = (byte)'{';
						TempBuff[i++] = (byte)'\x01';
						switch (localAlign)
						{
							case -2:
								TempBuff[i++] = 0x1b;
								TempBuff[i++] = (byte)'a';
								TempBuff[i++] = 0x00;
								break;
							case -3:
								TempBuff[i++] = 0x1b;
								TempBuff[i++] = (byte)'a';
								TempBuff[i++] = 0x01;
								break;
							case -1:
								TempBuff[i++] = 0x1b;
								TempBuff[i++] = (byte)'a';
								TempBuff[i++] = 0x02;
								break;
							default:
								TempBuff[i++] = 0x1d;
								TempBuff[i++] = (byte)'L';
								TempBuff[i++] = (Byte)(localAlign % 256);
								TempBuff[i++] = (Byte)(localAlign / 256);
								break;
						}
						break;
				}

				//印字サイズの設定
				TempBuff[i++] = 0x1d;
				// GS h sets the bar height to Height dots. Values above 255 lose their high bits
				// in the byte cast.
				TempBuff[i++] = (byte)'h';
				TempBuff[i++] = (byte)Height;
				TempBuff[i++] = 0x1d;
				TempBuff[i++] = (byte)'H';
				// GS H sets the text position. Input values 1, 2 and 3 map to bytes 0, 1 and 2;
				// any other value sends no byte after 'H'.
				switch (localTextPosition)
				{
					case 1:
						TempBuff[i++] = (byte)0;
						break;
					case 2:
						TempBuff[i++] = (byte)1;
						break;
					case 3:
						TempBuff[i++] = (byte)2;
						break;
				}
				//フォント
				switch (LineHeightPosi)
				{
					// The font byte for GS f comes from LineHeightPosi: 12 selects 0, 10 selects
					// 1, and the 8 set for ITF with module width 1 selects 2.
					case 12:
						textverticalexpand = 0;
						break;
					case 10:
						textverticalexpand = 1;
						break;
					default:
						textverticalexpand = 2;
						break;
				}
				TempBuff[i++] = 0x1d;
				TempBuff[i++] = (byte)'f';
				TempBuff[i++] = textverticalexpand;
				//ラインの細さ
				TempBuff[i++] = 0x1d;
				// GS w sets the module width chosen during sizing.
				TempBuff[i++] = (byte)'w';
				TempBuff[i++] = BarCodeByte;
				//印刷
				TempBuff[i++] = 0x1d;
				TempBuff[i++] = (byte)'k';
				switch (localSymbology)
				{
					// GS k with a type byte and a length. UPC-A and UPC-E send 11 digits and JAN13
					// sends 12, while JAN8 sends 7, so a supplied check digit is never sent.
					case 0:
						TempBuff[i++] = (byte)65;
						TempBuff[i++] = (byte)11;
						for (TempBuffCount = 0; TempBuffCount < 11; TempBuffCount++)
						{
							TempBuff[i++] = (Byte)pData[TempBuffCount];
						}
						break;
					case 1:
						TempBuff[i++] = (byte)66;
						TempBuff[i++] = (byte)11;
						for (TempBuffCount = 0; TempBuffCount < 11; TempBuffCount++)
						{
							TempBuff[i++] = (Byte)pData[TempBuffCount];
						}
						break;
					case 2:
						TempBuff[i++] = (byte)67;
						TempBuff[i++] = (byte)12;
						for (TempBuffCount = 0; TempBuffCount < 12; TempBuffCount++)
						{
							TempBuff[i++] = (Byte)pData[TempBuffCount];
						}
						break;
					case 3:
						TempBuff[i++] = (byte)68;
						TempBuff[i++] = (byte)7;
						for (TempBuffCount = 0; TempBuffCount < 7; TempBuffCount++)
						{
							TempBuff[i++] = (Byte)pData[TempBuffCount];
						}
						break;
					case 4:
					case 5:
					case 6:
					case 7:
					case 8:
						// CODE39 through CODE128 use type 65 + code (69 to 73) and send every
						// input byte, including CODE128's '{' control pairs.
						TempBuff[i++] = (byte)(65 + localSymbology);
						TempBuff[i++] = (byte)DataLen;
						for (TempBuffCount = 0; TempBuffCount < DataLen; TempBuffCount++)
						{
							TempBuff[i++] = (Byte)pData[TempBuffCount];
						}
						break;
					case 12:
					case 13:
					case 14:
					case 15:
						// GS1 DataBar types send scale, height (low then high byte) and segment
						// width, then the data and a terminating 0 byte. Fixed-length types drop
						// the "01" prefix, so 16 bytes become 14.
						if (localSymbology == 12)
						{
							TempBuff[i++] = (byte)19;
							pData = pData.Skip(2).ToArray();
							DataLen -= 2;
						}
						else if (localSymbology == 14)
						{
							TempBuff[i++] = (byte)22;
							pData = pData.Skip(2).ToArray();
							DataLen -= 2;
						}
						else if (localSymbology == 13)
						{
							TempBuff[i++] = (byte)24;
						}
						else
						{
							TempBuff[i++] = (byte)25;
						}
						TempBuff[i++] = BarCodeByte;
						TempBuff[i++] = (byte)(Height % 256);
						TempBuff[i++] = (byte)(Height / 256);
						TempBuff[i++] = (byte)sSymbolSizeX;
						for (TempBuffCount = 0; TempBuffCount < DataLen; TempBuffCount++)
						{
							TempBuff[i++] = (Byte)pData[TempBuffCount];
						}
						TempBuff[i++] = (byte)0;
						break;
				}

				//復帰
				switch (rotation)
				{
					case 1:
						if (m_fRec180TurnPrint)
						{
							TempBuff[i++] = (byte)27;
							TempBuff[i++] = (byte)0x7b;
							TempBuff[i++] = (byte)1;
						}
						break;
					case 2:
					case 3:
						// After a rotated barcode the paper feeds so the total advance reaches
						// LineSpacing. With text below, the text height is fed first and counted
						// towards LineSpacing.
						switch (localTextPosition)
						{
							case 1:
							case 2:
								if (BarCodeHeight < LineSpacing)
								{
									FeedLen = LineSpacing - BarCodeHeight;
									for (TempBuffCount = 0; TempBuffCount < FeedLen / 255; TempBuffCount++)
									{
										TempBuff[i++] = (byte)27;
										TempBuff[i++] = (byte)74;
										TempBuff[i++] = (byte)255;
									}
									TempBuff[i++] = (byte)27;
									TempBuff[i++] = (byte)74;
									TempBuff[i++] = (byte)(FeedLen % 255);
								}
								break;
							case 3:
								if (textlinaheight > 0)
								{
									for (TempBuffCount = 0; TempBuffCount < textlinaheight / 255; TempBuffCount++)
									{
										TempBuff[i++] = (byte)27;
										TempBuff[i++] = (byte)74;
										TempBuff[i++] = (byte)255;
									}
									TempBuff[i++] = (byte)27;
									TempBuff[i++] = (byte)74;
									TempBuff[i++] = (byte)(textlinaheight % 255);
								}
								if (BarCodeHeight + textlinaheight < LineSpacing)
								{
									FeedLen = LineSpacing - (BarCodeHeight + textlinaheight);
									for (TempBuffCount = 0; TempBuffCount < FeedLen / 255; TempBuffCount++)
									{
										TempBuff[i++] = (byte)27;
										TempBuff[i++] = (byte)74;
										TempBuff[i++] = (byte)255;
									}
									TempBuff[i++] = (byte)27;
									TempBuff[i++] = (byte)74;
									TempBuff[i++] = (byte)(FeedLen % 255);
								}
								break;
						}
						// FF ends page mode and prints the rotated page, as in the 2D branch.
						if (m_pPosPrinter.m_RotateSpecialforRotate == Rotation.Normal)
						{
							TempBuff[i++] = (byte)'\x0c';
						}
						break;
					case 4:
						TempBuff[i++] = 0x1b;
						TempBuff[i++] = (byte)'{';
						TempBuff[i++] = (byte)0x00;
						break;
				}
				//水平位置の復帰
				switch (localAlign)
				{
					// Same margin reset as after a 2D symbol, so an absolute offset does not carry
					// over to later lines.
					case -3:
					case -2:
					case -1:
						break;
					default:
						TempBuff[i++] = 0x1d;
						TempBuff[i++] = (byte)'L';
						TempBuff[i++] = 0x00;
						TempBuff[i++] = 0x00;
						break;
				}
			}
			// Copies only the i bytes actually written, so the token carries no unused tail of
			// TempBuff.
			rbuff = new byte[i];
			for (TempBuffCount = 0; TempBuffCount < i; TempBuffCount++)
			{
				rbuff[TempBuffCount] = TempBuff[TempBuffCount];
			}
			rlen = i;

			//バーコード開始
			rSendToken = m_comm.MakeSendToken((PrinterStation)InnerStation, this, new pfuncESCCallBack(ESCCallBack));
			// The token is made for the requested station. The header is added before the barcode
			// bytes, which carry the final symbol width along for the token's use.
			AddHeaderToken(rSendToken);
			BarWidth = BarCodeWidth;
			AddBarCodeToken(rbuff, rlen, rSendToken, BarWidth);
			return rSendToken;
		}
	}
}
