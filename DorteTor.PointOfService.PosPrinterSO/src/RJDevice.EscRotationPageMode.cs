/*
 * These methods turn parsed print tokens into printer command bytes and keep the running print
 * attributes. Each ESC* method receives a TOKEN and a by-ref ESC_ATTR, writes the command into
 * pToken.pData and pToken.lDataLen, and may update attr or class fields; every one of them returns
 * SUCCESS, and unusable parameters usually produce an empty token instead of an error. State is
 * shared across calls: m_FontNo is set by ESCRed and ESCMultiFont and read by ESCStrikeOut, while
 * attr.isTurnRightOrLeft is set by the turn methods, read by the feed methods and cleared by
 * ESCTurnTrailer. The Add* methods build page-mode tokens directly into a SENDTOKEN list and keep
 * its byte total up to date.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using NLog;
using Microsoft.PointOfService;

namespace DorteTor.PointOfService.PosPrinterSO
{
    public partial class RJDevice
    {
        /// <summary>
        /// ブラック／レッド印刷で必要なコードを生成し返す処理を行います。
        /// </summary>
        /// <param name="pToken">変換されるToken。</param>
        /// <param name="attr">ESC属性。</param>
        /// <returns>処理結果。</returns>
        private int ESCRed(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // When the receipt station lacks two-colour capability the token is emptied, so
            // nothing is sent for it. No branch of this method touches attr.
            if (m_pPosPrinter.CapRec2Color == false)
            {
                pToken.pData = null;
                pToken.lDataLen = 0;
                return (int)PosPrinterSO.Result.SUCCESS;
            }
            // With the multi-font option the 15 bytes are three commands: ESC k 1 selecting font
            // 1, ESC C followed by three zero bytes, and the 7-byte GS ( N two-colour command. The
            // count is 3 + 5 + 7 = 15, which is the value i reaches at the end.
            if (pIni.fFuncMultifont)
            {
                long i = 0;
                pToken.pData = new byte[15];
                pToken.pData[i++] = (byte)0x1B;				//"<ESC> 	k		nP"
                pToken.pData[i++] = (byte)0x6B;				//"<ESC> 	k		"
                pToken.pData[i++] = (byte)0x01;				//"<ESC> 	n=1		フォントＡ"
                // ESCStrikeOut chooses its output from m_FontNo, so the font chosen here must be
                // recorded there as well.
                m_FontNo = 1;

                //副記号
                pToken.pData[i++] = (byte)0x1B;				//"<ESC> 	C		nP"
                pToken.pData[i++] = (byte)0x43;				//"<ESC> 	C		"
                pToken.pData[i++] = (byte)0x00;				//"<ESC> 	n=0		"
                pToken.pData[i++] = (byte)0x00;				//"<ESC> 	n1=0	変倍倍率"
                pToken.pData[i++] = (byte)0x00;				//"<ESC> 	n2=0	変倍倍率"

                //２色印字
                pToken.pData[i++] = (byte)0x1D;				//"<GS>  	(		nP"
                pToken.pData[i++] = (byte)0x28;				//"<GS>  	(		"
                pToken.pData[i++] = (byte)0x4E;				//"<GS>  	N		"
                pToken.pData[i++] = (byte)0x02;				//"<GS>  	pL=2	引数の個数(後ろ２つ分を指すため2)"
                pToken.pData[i++] = (byte)0x00;				//"<GS>  	pH=0	引数の個数(上位)"
                pToken.pData[i++] = (byte)0x30;				//"<GS>  	fn=48	基本２色印字"
                pToken.pData[i++] = (byte)0x32;				//"<GS>  	n=2		黒／赤印字 黒＋赤"

                // i is both the write cursor and the final length, so lDataLen can never disagree
                // with the bytes actually written.
                pToken.lDataLen = i;
                return (int)PosPrinterSO.Result.SUCCESS;
            }
            // Without the multi-font option only the GS ( N command is sent. Its pL=2 and pH=0
            // give a parameter count of 2 + 0 × 256 = 2, covering the fn and n bytes that follow.
            pToken.pData = new byte[7];
            pToken.pData[0] = (byte)0x1D;			//"<GS>  	(		nP"
            pToken.pData[1] = (byte)0x28;			//"<GS>  	(		"
            pToken.pData[2] = (byte)0x4E;			//"<GS>  	N		"
            pToken.pData[3] = (byte)0x02;			//"<GS>  	pL=2	引数の個数(後ろ２つ分を指すため2)"
            pToken.pData[4] = (byte)0x00;			//"<GS>  	pH=0	引数の個数(上位)"
            pToken.pData[5] = (byte)0x30;			//"<GS>  	fn=48	基本２色印字"
            pToken.pData[6] = (byte)0x32;			//"<GS>  	n=2		黒／赤印字 黒＋赤"
            pToken.lDataLen = 7;

            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// アンダーライン印刷で必要なコードを生成し返す処理を行います。
        /// </summary>
        /// <param name="pToken">変換されるToken。</param>
        /// <param name="attr">ESC属性。</param>
        /// <returns>処理結果。</returns>
        private int ESCUnderLine(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // TokenParm selects the line thickness, and -1 behaves exactly like 1, so a token
            // without an explicit value gets the 1-dot line. ESC - and FS - are both sent with the
            // same n; the existing comments describe the second as the two-colour variant.
            // attr.UnderLine keeps the chosen thickness.
            switch (pToken.TokenParm)
            {
                case 1:                                     //1ドット厚アンダーライン印刷
                    attr.UnderLine = 1;
                    pToken.pData = new byte[6];
                    pToken.pData[0] = (byte)0x1B;				//"<ESC> 	n		1ドット幅のアンダーライン"
                    pToken.pData[1] = (byte)0x2D;				//"<ESC>	-"
                    pToken.pData[2] = (byte)attr.UnderLine;		//			n (0:アンダーライン印刷無、1：1ドットサイズ, 2：2ドットサイズ、48/49/50：n-48の値を使用)
                    pToken.pData[3] = (byte)0x1C;				//"<FS31>   n		２色印字時 黒１ドット厚のアンダーライン"
                    pToken.pData[4] = (byte)0x2D;				//"<FS31>   -"
                    pToken.pData[5] = (byte)attr.UnderLine;		//			n (0:アンダーライン印刷無、1：1ドットサイズ, 2：2ドットサイズ、48/49/50：n-48の値を使用)
                    pToken.lDataLen = 6;
                    break;
                case 2:                                     //2ドット厚アンダーライン印刷
                    attr.UnderLine = 2;
                    pToken.pData = new byte[6];
                    pToken.pData[0] = (byte)0x1B;				//"<ESC> 	n		2ドット幅のアンダーライン"
                    pToken.pData[1] = (byte)0x2D;				//"<ESC>	-"
                    pToken.pData[2] = (byte)attr.UnderLine;		//			n (0:アンダーライン印刷無、1：1ドットサイズ, 2：2ドットサイズ、48/49/50：n-48の値を使用)
                    pToken.pData[3] = (byte)0x1C;				//"<FS31>   n		２色印字時 黒2ドット厚のアンダーライン"
                    pToken.pData[4] = (byte)0x2D;				//"<FS31>   -"
                    pToken.pData[5] = (byte)attr.UnderLine;		//			n (0:アンダーライン印刷無、1：1ドットサイズ, 2：2ドットサイズ、48/49/50：n-48の値を使用)
                    pToken.lDataLen = 6;
                    break;
                case -1:
                    attr.UnderLine = 1;
                    pToken.pData = new byte[6];
                    pToken.pData[0] = (byte)0x1B;				//"<ESC> 	n		1ドット幅のアンダーライン"
                    pToken.pData[1] = (byte)0x2D;				//"<ESC>	-"
                    pToken.pData[2] = (byte)attr.UnderLine;		//			n (0:アンダーライン印刷無、1：1ドットサイズ, 2：2ドットサイズ、48/49/50：n-48の値を使用)
                    pToken.pData[3] = (byte)0x1C;				//"<FS31>   n		２色印字時 黒１ドット厚のアンダーライン"
                    pToken.pData[4] = (byte)0x2D;				//"<FS31>   -"
                    pToken.pData[5] = (byte)attr.UnderLine;		//			n (0:アンダーライン印刷無、1：1ドットサイズ, 2：2ドットサイズ、48/49/50：n-48の値を使用)
                    pToken.lDataLen = 6;
                    break;
                // Any other value, including 0, produces an empty token and leaves attr.UnderLine
                // unchanged, so no underline-off command is emitted by this method.
                default:
                    pToken.pData = null;
                    pToken.lDataLen = 0;
                    return (int)PosPrinterSO.Result.SUCCESS;
            }
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 印刷紙送りカットで必要なコードを生成し返す処理を行います。
        /// </summary>
        /// <param name="token"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCFeedCut(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // The feed distance comes from GetRecLinesToPaperCut for the current RecLineSpacing.
            // It is doubled in the rotated modes, where attr.isTurnRightOrLeft is set by the turn
            // methods or isTranAndRotate90 is set. The result is capped at 255 because it travels
            // as the single n byte of ESC d: for example, 140 doubled to 280 is sent as 255.
            int i;
            int lPaperCutSize;
            // 回転印字または90度回転印字の場合、印字方向に対して90度異なる
            if (attr.isTurnRightOrLeft || attr.isTranAndRotate90)
            {
                // 回転印字のため、２倍
                i = this.GetRecLinesToPaperCut(m_pPosPrinter.RecLineSpacing) * 2;
            }
            else
            {
                // 紙送り方向と紙切りコマンドによる紙送りの方向が一緒のためそのまま
                i = this.GetRecLinesToPaperCut(m_pPosPrinter.RecLineSpacing);
            }
            // 上記計算により設定サイズが255を超えた場合、255を設定する。
            lPaperCutSize = (i > 0xFF ? 0xFF : i);
            // A negative feed count stops the method with lDataLen 0. pData keeps whatever it held
            // before, so only lDataLen shows that nothing is to be sent.
            if (lPaperCutSize < 0)
            {
                pToken.lDataLen = 0;
                return (int)PosPrinterSO.Result.SUCCESS;
            }

            // Only -1 and 1 to 100 are accepted. Any other value, such as 0, 101 or -5, empties
            // the token and still returns SUCCESS, so neither the feed nor the cut is produced.
            if (!(pToken.TokenParm == -1 || (pToken.TokenParm >= 1 && pToken.TokenParm <= 100)))
            {
                pToken.pData = null;
                pToken.lDataLen = 0;
                return (int)PosPrinterSO.Result.SUCCESS;			//とりあえずpTKが持つ不正値は無視するかたちとする。
            }

            // The buffer size follows the ToCutter bit of CapRecMarkFeed. Without it, 3 bytes of
            // ESC d n plus 2 bytes of cut command make 5. With it, two 7-byte FS ( L commands
            // surround the cut, giving 3 + 7 + 2 + 7 = 19. These sizes must stay in step with the
            // indexed writes below, or the writes run past the array.
            if (((int)m_pPosPrinter.CapRecMarkFeed & (int)PrinterMarkFeeds.ToCutter) == (int)PrinterMarkFeeds.ToCutter)
            {
                pToken.pData = new byte[19];
                pToken.lDataLen = 0;
            }
            else
            {
                pToken.pData = new byte[5];
                pToken.lDataLen = 0;
            }

            pToken.pData[0] = (byte)'\x1B';			//"<ESC>	d		現在位置からcut位置まで"

            pToken.pData[1] = (byte)'\x64';			//"<ESC>	d"

            pToken.pData[2] = (byte)lPaperCutSize;	//"<ESC>	d		計算結果 n"

            // From here on lDataLen is also the write cursor: each store post-increments it, so
            // its final value is the exact number of bytes written.
            pToken.lDataLen = 3;

            if (((int)m_pPosPrinter.CapRecMarkFeed & (int)PrinterMarkFeeds.ToCutter) == (int)PrinterMarkFeeds.ToCutter)
            {
                // The ToCutter test is repeated on both sides of the cut. When the capability is
                // present, the FS ( L fn=66 command always comes before the cut command and the
                // fn=67 command always comes after it.
                pToken.pData[pToken.lDataLen++] = (byte)'\x1C';			//"<fs>		(		nP"
                pToken.pData[pToken.lDataLen++] = (byte)'\x28';			//"<fs>		("
                pToken.pData[pToken.lDataLen++] = (byte)'\x4C';			//"<fs>		L		２色印字の引数領域"
                pToken.pData[pToken.lDataLen++] = (byte)'\x02';			//"<fs>		pL=2	引数の個数(後ろ２つ分を指すため2)"
                pToken.pData[pToken.lDataLen++] = (byte)'\x00';			//"<fs>		pH=0	引数の個数(上位)"
                pToken.pData[pToken.lDataLen++] = (byte)'\x42';			//"<fs>		fn=66	カット位置を黒に設定"
                pToken.pData[pToken.lDataLen++] = (byte)'\x30';			//"<fs>		n=48	カット位置を黒に設定"
            }

            // -1 and 100 select the full cut, ESC i, and every value from 1 to 99 selects the
            // partial cut, ESC m. Apart from this choice, the value of TokenParm is not used
            // anywhere in the bytes.
            if (pToken.TokenParm == -1 || pToken.TokenParm == 100)
            {
                pToken.pData[pToken.lDataLen++] = (byte)'\x1B';			//"<ESC>	i		全面切断"
                pToken.pData[pToken.lDataLen++] = (byte)'\x69';			//"<ESC>	i"
            }
            else
            {
                pToken.pData[pToken.lDataLen++] = (byte)'\x1B';			//"<ESC>	m		部分切断"
                pToken.pData[pToken.lDataLen++] = (byte)'\x6D';			//"<ESC>	m"
            }

            if (((int)m_pPosPrinter.CapRecMarkFeed & (int)PrinterMarkFeeds.ToCutter) == (int)PrinterMarkFeeds.ToCutter)
            {
                pToken.pData[pToken.lDataLen++] = (byte)'\x1C';			//"<fs>		(		nP"
                pToken.pData[pToken.lDataLen++] = (byte)'\x28';			//"<fs>		("
                pToken.pData[pToken.lDataLen++] = (byte)'\x4C';			//"<fs>		L		２色印字の引数領域"
                pToken.pData[pToken.lDataLen++] = (byte)'\x02';			//"<fs>		pL=2	引数の個数(後ろ２つ分を指すため2)"
                pToken.pData[pToken.lDataLen++] = (byte)'\x00';			//"<fs>		pH=0	引数の個数(上位)"
                pToken.pData[pToken.lDataLen++] = (byte)'\x43';			//"<fs>		fn=67"
                pToken.pData[pToken.lDataLen++] = (byte)'\x32';			//"<fs>		n=50"
            }

            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 上ロゴ印刷で必要なコードを生成し返す処理を行います。
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCTopLogo(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // 上ロゴ機能のデータ保持
            if (m_TopLogoDataLength > 0 && m_iLogoSetFlag == 0)
            {
                // The stored logo array itself is assigned, so the token and m_pTopLogoData refer
                // to the same buffer. When no logo is held, or m_iLogoSetFlag is nonzero, pToken
                // is returned exactly as it came in.
                pToken.pData = m_pTopLogoData;
                pToken.lDataLen = m_TopLogoDataLength;
            }
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 下ロゴ印刷で必要なコードを生成し返す処理を行います。
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCBottomLogo(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // 下ロゴ機能のデータ保持
            if (m_BottomLogoDataLength > 0 && m_iLogoSetFlag == 0)
            {
                // Same rule as the top logo: the token shares the m_pBottomLogoData array. If the
                // length is zero or m_iLogoSetFlag is set, the token is left untouched.
                pToken.pData = m_pBottomLogoData;
                pToken.lDataLen = m_BottomLogoDataLength;
            }
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 右９０度回転のコードを生成し返す
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCRotate(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // Any nonzero TokenParm, -1 included, switches the mode on, and only 0 switches it
            // off. attr.fRotate and the n byte of ESC { are derived from the same test, so they
            // always agree.
            attr.fRotate = (pToken.TokenParm == 0) ? false : true;
            pToken.pData = new byte[3];
            pToken.pData[0] = (byte)'\x1B';			//"<ESC>		{		n"
            pToken.pData[1] = (byte)'\x7B';			//"<ESC>		{"
            if (pToken.TokenParm == 0)
            {
                pToken.pData[2] = 0;				//"<ESC>		n=off 正立印刷モード"
            }
            else
            {
                pToken.pData[2] = 1;				//"<ESC>		n=on 倒立印刷モード"
            }
            pToken.lDataLen = 3;
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 左90度回転印字
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCLeftTurnPrint(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // The flag is set before any check, so even a TokenParm of 0, which emits nothing,
            // leaves attr.isTurnRightOrLeft true. ESCFeedCut, ESCUnitFeed and ESCCR read this flag
            // until ESCTurnTrailer clears it.
            attr.isTurnRightOrLeft = true;

            byte nl = 0;
            byte nh = 0;

            long width = m_pPosPrinter.RecLineWidth;
            long lChars = m_pPosPrinter.RecLineChars;
            // For device names that contain one of the four listed substrings, the area width is
            // RecLineWidth split into a low and a high byte. For example, 576 = 0x240 gives nl
            // 0x40 and nh 0x02.
            if (m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LSER") ||
                      m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LPAR") ||
                      m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LLAN") ||
                      m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LUSB"))
            {
                nl = (byte)(m_pPosPrinter.RecLineWidth & 0xFF);
                nh = (byte)((m_pPosPrinter.RecLineWidth >> 8) & 0xFF);
            }
            else
            {
                // Otherwise the width comes from pIni.LineChars through a fixed table. Read as nl
                // + nh × 256, the pairs are 640 for "53", 576 for "48", 512 for "42", 436 for
                // "36", 420 for "35", 360 for "30" and 384 for any other value. String.Equals
                // returns false for a null LineChars, so null also gets 384.
                if (String.Equals(pIni.LineChars, "53"))
                {
                    nl = 0x80;				//"<ESC> 		nl=128"
                    nh = 0x02;				//"<ESC>		nh=2"
                }
                else if (String.Equals(pIni.LineChars, "48"))
                {
                    nl = 0x40;				//"<ESC> 		nl=64"
                    nh = 0x02;				//"<ESC>		nh=2"
                }
                else if (String.Equals(pIni.LineChars, "42"))
                {
                    nl = 0x00;				//"<ESC> 		nl=0"
                    nh = 0x02;				//"<ESC>		nh=2"
                }
                else if (String.Equals(pIni.LineChars, "36"))
                {
                    nl = 0xB4;				//"<ESC> 		nl=180"
                    nh = 0x01;				//"<ESC>		nh=1"
                }
                else if (String.Equals(pIni.LineChars, "35"))
                {
                    nl = 0xA4;				//"<ESC> 		nl=164"
                    nh = 0x01;				//"<ESC>		nh=1"
                }
                else if (String.Equals(pIni.LineChars, "30"))
                {
                    nl = 0x68;				//"<ESC> 		nl=104"
                    nh = 0x01;				//"<ESC>		nh=1"
                }
                else
                {
                    nl = 0x80;				//"<ESC> 		nl=128"
                    nh = 0x01;				//"<ESC>		nh=1"
                }
            }

            // TokenParm is the length of the rotated area. A value of 0 yields an empty token, but
            // the rotation flag set above stays on.
            if (pToken.TokenParm == 0)
            {
                pToken.pData = null;
                pToken.lDataLen = 0;
                return (int)PosPrinterSO.Result.SUCCESS;
            }

            ///////////////////////////////////////////////////非２色・２色////////////////////////////////////////		   			
            if (attr.fRec2Color == true)
            {
                // The length is capped at 831 in two-colour mode and at 1662 otherwise, before it
                // is doubled. The doubled value is therefore at most 3324, which fits the two-byte
                // height field.
                if (pToken.TokenParm > 831)
                {                               // 一行の最大限の長さを超えている場合
                    pToken.TokenParm = 831;
                }
            }
            else
            {
                if (pToken.TokenParm > 1662)
                {                               // 一行の最大限の長さを超えている場合
                    pToken.TokenParm = 1662;
                }
            }
            //////////////////////////////////////////////////////////////////////////////////////////////////////
            int iYCoordinatenFirst = (pToken.TokenParm * 2 % 256); // 縦サイズ　n1（ 0 ≦ n1 ≦ 255 ） を算出
            // The doubled length is split into a low and a high byte. TokenParm 300 gives 600, so
            // DYL = 600 % 256 = 88 and DYH = 600 / 256 = 2. The one-colour cap of 1662 gives 3324,
            // which becomes 252 and 12.
            int iYCoordinatenSecond = (pToken.TokenParm * 2 / 256);// 縦サイズ　n2（ 0 ≦ n2 ≦ 255 ） を算出
            byte ynFirst = (byte)iYCoordinatenFirst;
            byte ynSecond = (byte)iYCoordinatenSecond;
            // The array has room for 24 bytes, but 15 are written. They are ESC L (page mode), ESC
            // T 1, and ESC W with a zero origin, width nl/nh and height DYL/DYH. lDataLen ends at
            // 15 and marks how many of the 24 bytes are valid.
            pToken.pData = new byte[24];
            long lp = 0;
            pToken.pData[lp] = (byte)'\x1B';		//"<ESC>			L"
            lp++;
            pToken.pData[lp] = (byte)'\x4C';		//"<ESC>			L	ページモードを選択"
            lp++;
            pToken.pData[lp] = (byte)'\x1B';		//"<ESC>			T"
            lp++;
            pToken.pData[lp] = (byte)'\x54';		//"<ESC>			T"
            lp++;
            pToken.pData[lp] = (byte)'\x01';		//"<ESC>			n		左90度回転印刷モードを有効に"
            lp++;
            pToken.pData[lp] = (byte)'\x1B';		//"<ESC>			W"
            lp++;
            pToken.pData[lp] = (byte)'\x57';		//"<ESC>			W"
            lp++;
            pToken.pData[lp] = (byte)0;			//"<ESC>			XL			"
            lp++;
            pToken.pData[lp] = (byte)0;			//"<ESC>			XH			"
            lp++;
            pToken.pData[lp] = (byte)0;			//"<ESC>			YL			"
            lp++;
            pToken.pData[lp] = (byte)0;			//"<ESC>			YH			"
            lp++;
            pToken.pData[lp] = nl;						//"<ESC>			DXL			(nl)"
            lp++;
            pToken.pData[lp] = nh;						//"<ESC>			DXH			(nh)"
            lp++;
            pToken.pData[lp] = ynFirst;					//"<ESC>			DYL			(nFirst)"
            lp++;
            pToken.pData[lp] = ynSecond;					//"<ESC>			DYH			(nSecond)"
            lp++;
            pToken.lDataLen = lp;								//"印刷領域設定サイズを算出"
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 右90度回転印字で必要なコードを生成し返す処理を行います。
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCRightTurnPrint(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // As in ESCLeftTurnPrint, the flag is raised before any parameter check, so a
            // zero-length request still leaves the rotated feed rules active.
            attr.isTurnRightOrLeft = true;

            // xnFirst, xnSecond, ynFirst and ynSecond keep their initial 0, so the ESC W origin
            // written below is (0, 0). The *Send copies of the x values only rename them.
            byte nl = 0, nh = 0, xnFirst = 0, xnSecond = 0, ynFirst = 0, ynSecond = 0;
            long width = m_pPosPrinter.RecLineWidth;
            long lChars = m_pPosPrinter.RecLineChars;
            // The width selection is the same as in ESCLeftTurnPrint. Matching device names use
            // the two bytes of RecLineWidth, and all other devices use the LineChars table, with
            // 384 as the fallback.
            if (m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LSER") ||
                      m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LPAR") ||
                      m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LLAN") ||
                      m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LUSB"))
            {
                nl = (byte)(m_pPosPrinter.RecLineWidth & 0xFF);
                nh = (byte)((m_pPosPrinter.RecLineWidth >> 8) & 0xFF);
            }
            else
            {
                if (String.Equals(pIni.LineChars, "53"))
                {
                    nl = 0x80;				//"<ESC> 		nl=128"
                    nh = 0x02;				//"<ESC>		nh=2"
                }
                else if (String.Equals(pIni.LineChars, "48"))
                {
                    nl = 0x40;				//"<ESC> 		nl=64"
                    nh = 0x02;				//"<ESC>		nh=2"
                }
                else if (String.Equals(pIni.LineChars, "42"))
                {
                    nl = 0x00;				//"<ESC> 		nl=0"
                    nh = 0x02;				//"<ESC>		nh=2"
                }
                else if (String.Equals(pIni.LineChars, "36"))
                {
                    nl = 0xB4;				//"<ESC> 		nl=180"
                    nh = 0x01;				//"<ESC>		nh=1"
                }
                else if (String.Equals(pIni.LineChars, "35"))
                {
                    nl = 0xA4;				//"<ESC> 		nl=164"
                    nh = 0x01;				//"<ESC>		nh=1"
                }
                else if (String.Equals(pIni.LineChars, "30"))
                {
                    nl = 0x68;				//"<ESC> 		nl=104"
                    nh = 0x01;				//"<ESC>		nh=1"
                }
                else
                {
                    nl = 0x80;				//"<ESC> 		nl=128"
                    nh = 0x01;				//"<ESC>		nh=1"
                }
            }
            // A TokenParm of 0 empties the token but keeps isTurnRightOrLeft set.
            if (pToken.TokenParm == 0)
            {
                pToken.pData = null; pToken.lDataLen = 0; return (int)PosPrinterSO.Result.SUCCESS;
            }

            ///////////////////////////////////////////////////非２色・２色////////////////////////////////////////		   			
            if (attr.fRec2Color == true)
            {
                // These are the same caps as the left turn: 831 with two colours and 1662 without,
                // so the doubled height stays within two bytes.
                if (pToken.TokenParm > 831)
                {                               // 一行の最大限の長さを超えている場合
                    pToken.TokenParm = 831;
                }
            }
            else
            {
                if (pToken.TokenParm > 1662)
                {                               // 一行の最大限の長さを超えている場合
                    pToken.TokenParm = 1662;
                }
            }
            //////////////////////////////////////////////////////////////////////////////////////////////////////
            int iYCoordinatenFirst = (pToken.TokenParm * 2 % 256); // 縦サイズ　n1（ 0 ≦ n1 ≦ 255 ） を算出
            // This is the same split as the left turn. For example, TokenParm 831 doubles to 1662,
            // which is sent as 126 and 6.
            int iYCoordinatenSecond = (pToken.TokenParm * 2 / 256);// 縦サイズ　n2（ 0 ≦ n2 ≦ 255 ） を算出
            byte ynFirstSend = (byte)iYCoordinatenFirst;
            byte ynSecondSend = (byte)iYCoordinatenSecond;
            byte xnFirstSend = xnFirst;
            byte xnSecondSend = xnSecond;
            // The layout is the same 15 bytes as the left turn, except that ESC T 3 selects the
            // opposite rotation. The zero origin comes from the untouched locals declared at the
            // top.
            pToken.pData = new byte[24];
            long lp = 0;

            pToken.pData[lp] = (byte)0x1B;
            lp++;
            pToken.pData[lp] = 0x4C;
            lp++;
            pToken.pData[lp] = (byte)0x1B;
            lp++;
            pToken.pData[lp] = (byte)0x54;
            lp++;
            pToken.pData[lp] = (byte)0x03;
            lp++;

            pToken.pData[lp] = (byte)0x1B;
            lp++;
            pToken.pData[lp] = 0x57;
            lp++;
            pToken.pData[lp] = xnFirstSend;
            lp++;
            pToken.pData[lp] = xnSecondSend;
            lp++;
            pToken.pData[lp] = ynFirst;
            lp++;
            pToken.pData[lp] = ynSecond;
            lp++;
            pToken.pData[lp] = nl;
            lp++;
            pToken.pData[lp] = nh;
            lp++;
            pToken.pData[lp] = ynFirstSend;
            lp++;
            pToken.pData[lp] = ynSecondSend;
            lp++;

            pToken.lDataLen = lp;
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 90度回転印字モード解除
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCTurnTrailer(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // Clearing isTurnRightOrLeft returns ESCFeedCut, ESCUnitFeed and ESCCR to their
            // unrotated rules. The token is emptied only for TokenParm 0; for other values pToken
            // keeps whatever data it already carried.
            attr.isTurnRightOrLeft = false;
            if (pToken.TokenParm == 0)
            {
                pToken.pData = null;
                pToken.lDataLen = 0;
            }
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 回転印刷用のコードを生成し返す
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCPageModePrint(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // Only attr.fPageTurn changes: 2 and 4 set it, and 1, 3 and every other value clear
            // it. No bytes are produced and pToken is not touched. The page-mode byte sequences in
            // this file are built by AddPageModePrintAreaToken and AddPageRotate instead.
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
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 回転/ 非回転印刷モード解除共通
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCPageTrailer(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            //ページモードの解除はここでは行わない
            //プロパティ印刷領域のドライバの処理で制御する様に実装

            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// ユニットサイズ分改行します
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCUnitFeed(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // -1 means one unit. Any other negative value leaves lDataLen at 0, keeps pData
            // untouched and still returns SUCCESS.
            int i = (pToken.TokenParm == -1) ? 1 : pToken.TokenParm;
            if (i < 0)
            {
                pToken.lDataLen = 0;
                return (int)PosPrinterSO.Result.SUCCESS;
            }

            // ConvertMapModeUnitToDot turns the unit count into dots. Outside the rotated modes
            // the dot count is doubled, which is the reverse of ESCFeedCut, where only the rotated
            // case is doubled.
            int j;

            //回転・90度回転印字の場合はドット数そのまま
            //それ以外は２倍にする
            if (attr.isTurnRightOrLeft || attr.isTranAndRotate90)
                j = m_pPosPrinter.ConvertMapModeUnitToDot(i);
            else
                j = m_pPosPrinter.ConvertMapModeUnitToDot(i) * 2;

            // ESC J takes a single byte, so the dot count is capped at 255. A conversion of 150
            // dots becomes 300 when unrotated and is sent as 255, a shorter feed than requested;
            // unlike ESCCR, no extra ESC J is added for the rest.
            int temp = (j > 255 ? 255 : j);

            pToken.pData = new byte[3];
            pToken.pData[0] = (byte)'\x1B';		//"<ESC>		J		全ての要素をプリンタが保持したまま改行する値（ 0 ≦ n ≦ 255 ）"
            pToken.pData[1] = (byte)'\x4A';		//"<ESC>		J
            pToken.pData[2] = (byte)temp;		//"<ESC>		J		全ての要素をプリンタが保持したまま改行する値（ 0 ≦ n ≦ 255 ）"
            pToken.lDataLen = 3;
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// M行分の紙送りを実施します
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCLineFeed(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // -1 defaults to one line, and other negative values emit nothing while pData keeps
            // its previous contents.
            int i = (pToken.TokenParm == -1) ? 1 : pToken.TokenParm;
            if (i < 0)
            {
                pToken.lDataLen = 0;
                return (int)PosPrinterSO.Result.SUCCESS;
            }
            // Counts above 255 are cut to 255 because ESC d carries one byte, so a request for 300
            // lines feeds 255.
            i = i > 0xFF ? 0xFF : i;
            pToken.pData = new byte[3];

            pToken.pData[0] = (byte)'\x1B';		//"<ESC>		d		n行分の紙送り"
            pToken.pData[1] = (byte)'\x64';		//"<ESC>		d"
            pToken.pData[2] = (byte)i;			//"<ESC>		d		行数"
            pToken.lDataLen = 3;
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 改行の紙送りを実施します
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCCR(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // 回転印字＋改行の場合、下方向にエンドレス用紙が進むイメージ
            // それに伴い横方向への紙送りが必要
            List<Byte> list = new List<Byte>();
            // In a rotated mode with an explicit TokenParm, the feed is split into ESC J chunks of
            // 255 dots followed by the remainder. TokenParm 600 gives 600 / 255 = 2 full chunks
            // and 600 % 255 = 90, so 255 + 255 + 90 = 600. An exact multiple such as 510 ends with
            // ESC J 0. In every other case a single LF byte is sent.
            if (attr.isTurnRightOrLeft && pToken.TokenParm != -1)
            {
                for (int i = 0; i < pToken.TokenParm / 255; i++)
                {
                    list.Add(0x1B);
                    list.Add(0x4A);
                    list.Add(0xFF);
                }
                list.Add(0x1B);
                list.Add(0x4A);
                list.Add((byte)(pToken.TokenParm % 255));
            }
            else
            {
                list.Add(0x0A);
            }
            // lDataLen is taken from the list, so the length always matches the array produced,
            // whatever the number of chunks.
            pToken.pData = list.ToArray();
            pToken.lDataLen = list.Count;
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 斜体印刷で必要なコードを生成し返す処理を行います。
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCItalic(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr, Boolean Enable)
        {
            // attr.fItalic follows Enable, and the n byte of ESC 4 is 1 or 0 to match.
            attr.fItalic = Enable;
            pToken.pData = new byte[3];
            pToken.pData[0] = (byte)'\x1B';		//"<ESC>		4		斜体印刷の状態指定"
            pToken.pData[1] = (byte)'\x34';		//"<ESC>		4		斜体"
            if (Enable == true)
            {
                pToken.pData[2] = 1;			//"<ESC>		n=1		斜体印刷モードを有効にする"
            }
            else
            {
                pToken.pData[2] = 0;			//"<ESC>		n=0		斜体印刷モードを無効にする"
            }
            pToken.lDataLen = 3;
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 太字・フォントＢ印刷で必要なコードを生成し返す処理を行います。
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCMultiFont(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // The typeface list is read first but is only used in the 2 to 255 branch.
            string[] pList = m_pPosPrinter.FontTypefaceList;

            long i;
            long lFieldCount = 0;
            // 0 and 1 both select font 1 with ESC k 1 and set m_FontNo to 1. With two-colour
            // capability, a 7-byte GS ( N prefix with n=49 is written first, making 10 bytes (7 +
            // 3). Without it only the 3-byte ESC k remains, and i starts at index 0.
            if (pToken.TokenParm == 0 ||
                1 == pToken.TokenParm)
            {
                // 0だった場合はデフォルトのフォントをＡのみ設定
                i = 0;
                if (m_pPosPrinter.CapRec2Color == true)
                {
                    pToken.pData = new byte[10];
                    pToken.pData[i] = (byte)'\x1D';		//"<GS>		(		nP"
                    i++;
                    pToken.pData[i] = (byte)'\x28';		//"<GS>		("
                    i++;
                    pToken.pData[i] = (byte)'\x4E';		//"<GS>		N		引数領域"
                    i++;
                    pToken.pData[i] = (byte)'\x02';		//"<GS>		pL=2	引数の個数(後ろ２つ分を指すため2)"
                    i++;
                    pToken.pData[i] = (byte)'\x00';		//"<GS>		pH=0	引数の個数(上位)"
                    i++;
                    pToken.pData[i] = (byte)'\x30';		//"<GS>		fn=48	基本２色印字"
                    i++;
                    pToken.pData[i] = (byte)'\x31';		//"<GS>		n=49	黒／赤印字 黒印字"
                    i++;
                }
                else
                {
                    pToken.pData = new byte[3];
                }
                pToken.pData[i] = (byte)'\x1B';			//"<ESC> 	k		"
                i++;
                pToken.pData[i] = (byte)'\x6B';			//"<ESC> 	k		"
                i++;
                pToken.pData[i] = (byte)'\x01';			//"<ESC> 	n=1		フォントＡ"
                i++;
                m_FontNo = 1;
                pToken.lDataLen = i;
            }
            else if (2 <= pToken.TokenParm && pToken.TokenParm <= 255)
            {
                //フォントＢ設定の登録
                m_FontListFields = pList;
                // m_FontListFields is replaced with the current typeface list before validation,
                // so it changes even when the request is then rejected.
                lFieldCount = pList.Length;

                // A font number is accepted up to the typeface count plus one. With 3 typefaces, 2
                // to 4 pass, and 5 yields an empty token that leaves m_FontNo unchanged.
                if ((lFieldCount + 1) < pToken.TokenParm)
                {
                    pToken.pData = null; pToken.lDataLen = 0; return (int)PosPrinterSO.Result.SUCCESS;
                }
                long i2 = 0;
                // The same black-print GS ( N prefix as in the font 1 branch is used, so the
                // buffer is again 10 bytes with two colours and 3 without.
                if (m_pPosPrinter.CapRec2Color == true)
                {
                    pToken.pData = new byte[10];
                    pToken.pData[i2] = (byte)'\x1D';		//"<GS>		(		nP"
                    i2++;
                    pToken.pData[i2] = (byte)'\x28';		//"<GS>		("
                    i2++;
                    pToken.pData[i2] = (byte)'\x4E';		//"<GS>		N		引数領域"
                    i2++;
                    pToken.pData[i2] = (byte)'\x02';		//"<GS>		pL=2	引数の個数(後ろ２つ分を指すため2)"
                    i2++;
                    pToken.pData[i2] = (byte)'\x00';		//"<GS>		pH=0	引数の個数(上位)"
                    i2++;
                    pToken.pData[i2] = (byte)'\x30';		//"<GS>		fn=48	基本２色印字"
                    i2++;
                    pToken.pData[i2] = (byte)'\x31';		//"<GS>		n=49	黒／赤印字 黒印字"
                    i2++;
                }
                else
                {
                    pToken.pData = new byte[3];
                }
                pToken.pData[i2] = (byte)'\x1B';			//"<ESC>		k		t		任意のフォントを選択"
                i2++;
                pToken.pData[i2] = (byte)'\x6B';			//"<ESC>		k		"
                i2++;
                pToken.pData[i2] = (byte)pToken.TokenParm;	//"<ESC>		k		nで設定したフォントに設定"
                i2++;
                // The font number goes out as the ESC k byte and is also stored in m_FontNo, which
                // ESCStrikeOut compares against 1.
                m_FontNo = (byte)pToken.TokenParm;
                pToken.lDataLen = i2;
            }
            else
            {
                // Negative values, including -1, and values above 255 produce an empty token and
                // leave m_FontNo as it was.
                pToken.pData = null; pToken.lDataLen = 0; return (int)PosPrinterSO.Result.SUCCESS;
            }
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 取消線印刷で必要なコードを生成し返す処理を行います。
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCStrikeOut(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr, Boolean Enable)
        {
            // The command depends on m_FontNo as last set by ESCMultiFont or the multi-font branch
            // of ESCRed. For font 1, the state goes out as ESC - and FS - with n=4 when enabled
            // and n=0 when disabled, 6 bytes in all.
            if (m_FontNo == 1)
            {
                // フォントＡの場合、アンダーラインオプション使用
                pToken.pData = new byte[6];
                pToken.pData[0] = (byte)27;         //"<ESC> 	-	アンダーライン"
                pToken.pData[1] = (byte)45;

                if (Enable == true)
                {
                    pToken.pData[2] = (byte)4;      //"<ESC>	m	アンダーライン印刷のオン/オフ"
                }
                else
                {
                    pToken.pData[2] = (byte)0;      //"<ESC>	m	アンダーライン印刷のオン/オフ"
                }

                pToken.pData[3] = (byte)28;         //"<FS31>   n	２色印字時のアンダーライン"
                pToken.pData[4] = (byte)45;

                if (Enable == true)
                {
                    pToken.pData[5] = (byte)4;      //"<ESC>	m	アンダーライン印刷のオン/オフ"
                }
                else
                {
                    pToken.pData[5] = (byte)0;      //"<ESC>	m	アンダーライン印刷のオン/オフ"
                }
                pToken.lDataLen = 6;
            }
            else
            {
                // フォントＢ(B or n)の場合、文字縦２倍使用
                attr.fBold = Enable;
                // For any other font number, ESC 5 n is sent instead, and attr.fBold records
                // Enable. No field named for strike-out is set in either branch.
                pToken.pData = new byte[3];
                pToken.pData[0] = (byte)'\x1B';			//"<ESC>		5		フォントＢ設定の状態指定"
                pToken.pData[1] = (byte)'\x35';			//"<ESC>		5"
                if (Enable == true)
                {
                    pToken.pData[2] = 1;				//"<ESC>		n=1		フォントＢ設定を有効にする"
                }
                else
                {
                    pToken.pData[2] = 0;				//"<ESC>		n=0		フォントＢ設定を無効にする"
                }
                pToken.lDataLen = 3;
            }
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 回転印刷用フォーマットのセットを行います。
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCPageModePrintArea(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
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
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 回転方向を指定するためのフォーマットのセットを行います。
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCPageRotate(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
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
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// [インターナルメソッド]各回転方向でのVerticalによる位置指定コマンドを作成します
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCPageVertical(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// [インターナルメソッド]各回転方向でのHorizontalによる位置指定コマンドを作成します
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCPageHorizontal(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// 文字色選択で必要なコードを生成し返す処理を行います。
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCColor(TOKEN pToken, ref PosPrinterSO.RJDevice.ESC_ATTR attr)
        {
            // n=-1だった場合はデフォルトとして0を送る。
            if (pToken.TokenParm == -1)
            {
                // -1 is rewritten as 0 on the token itself, so the caller sees TokenParm 0
                // afterwards.
                pToken.TokenParm = 0;
            }
            // TokenParm packs three components as r × 1,000,000 + g × 1,000 + b. For example,
            // 255128064 gives nr = 255, ng = 128 and nb = 64.
            int nr = pToken.TokenParm / 1000000;
            int ng = (pToken.TokenParm - nr * 1000000) / 1000;
            int nb = (pToken.TokenParm - nr * 1000000 - ng * 1000);
            // A negative value, or any component above 255, empties the token. For example,
            // 300000000 gives nr 300, and 1256 gives ng 1 and nb 256; both are rejected.
            if (!(pToken.TokenParm >= 0 && nr <= 255 && ng <= 255 && nb <= 255))
            {
                pToken.pData = null; pToken.lDataLen = 0; return (int)PosPrinterSO.Result.SUCCESS;
            }
            long i = 0;
            // With two-colour capability, the black-print GS ( N prefix is written first, making 7
            // + 5 = 12 bytes. Otherwise only the 5-byte ESC C nr ng nb command is built.
            if (m_pPosPrinter.CapRec2Color == true)
            {
                pToken.pData = new byte[12];
                pToken.pData[i] = (byte)'\x1D';			//"<GS>		(		nP"
                i++;
                pToken.pData[i] = (byte)'\x28';			//"<GS>		("
                i++;
                pToken.pData[i] = (byte)'\x4E';			//"<GS>		N		引数領域"
                i++;
                pToken.pData[i] = (byte)'\x02';			//"<GS>		pL=2	引数の個数(後ろ２つ分を指すため2)"
                i++;
                pToken.pData[i] = (byte)'\x00';			//"<GS>		pH=0	引数の個数(上位)"
                i++;
                pToken.pData[i] = (byte)'\x30';			//"<GS>		fn=48	基本２色印字"
                i++;
                pToken.pData[i] = (byte)'\x31';			//"<GS>		n=49	黒／赤印字 黒印字"
                i++;
            }
            else
            {
                pToken.pData = new byte[5];
            }

            pToken.pData[i] = (byte)'\x1B';	//"<ESC>   C"
            i++;
            pToken.pData[i] = (byte)'\x43';//"<ESC>   C"
            i++;
            pToken.pData[i] = (byte)nr;			//"<ESC>   nr"
            i++;
            pToken.pData[i] = (byte)ng;			//"<ESC>   ng"
            i++;
            pToken.pData[i] = (byte)nb;			//"<ESC>   nb"
            i++;

            pToken.lDataLen = i;
            return (int)PosPrinterSO.Result.SUCCESS;
        }

        /// <summary>
        /// NVRAMのチェック要求時に送信する必要があるコードをリストに追加する処理を行います。
        /// </summary>
        private void AddNVRAMCheckToken(SENDTOKEN pSendData)
        {
            // The token is numbered 408 and carries a 7-byte GS ( L command. Its pL=2 and pH=0
            // count the two bytes m=48 and fn=3.
            TOKEN tNVRAMToken = new TOKEN();

            tNVRAMToken.Token = 408;

            byte[] pTempBuf = new byte[7];
            int iTempBufSize = 0;
            pTempBuf[iTempBufSize++] = (byte)'\x1D';		//"<GS>		(		nP"
            pTempBuf[iTempBufSize++] = (byte)'\x28';		//"<GS>		("
            pTempBuf[iTempBufSize++] = (byte)'\x4C';		//"<GS>		L"
            pTempBuf[iTempBufSize++] = (byte)'\x02';		//"<GS>		pL=2	引数の個数(後ろ２つ分を指すため2)"
            pTempBuf[iTempBufSize++] = (byte)'\x00';		//"<GS>		pH=0	引数の個数(上位)"
            pTempBuf[iTempBufSize++] = (byte)'\x30';		//"<GS>		m=48"
            pTempBuf[iTempBufSize++] = (byte)'\x03';		//"<GS>		fn=3"

            // The token receives an array sized exactly to the bytes written, so lDataLen and
            // pData.Length agree.
            tNVRAMToken.pData = new byte[iTempBufSize];
            System.Array.Copy(pTempBuf, 0, tNVRAMToken.pData, 0, iTempBufSize);      //このやり方でよい
            tNVRAMToken.lDataLen = iTempBufSize;

            // TokenListAllDataSize is increased together with the insertion, so it stays equal to
            // the sum of lDataLen over the list, provided it was before. Insert at index 0 places
            // this command ahead of every token already queued, whereas the page-mode methods
            // below append theirs.
            pSendData.TokenListAllDataSize += tNVRAMToken.lDataLen;
            pSendData.TokenList.Insert(0, tNVRAMToken);
        }

        ///<summary>
        ///印刷領域設定を行うエスケープシーケンスを追加
        /// </summary>
        internal void AddPageModePrintAreaToken(SENDTOKEN pSendData, int StartX, int StartY, int EndX, int EndY, PageModePrintDirection PageRotate, int Vertical, int Horizontal)
        {
            TOKEN tWork;
            tWork = new TOKEN();
            // Token 601 records the direction in TokenParm as the enum's integer value.
            tWork.Token = 601;          //Token順
            tWork.TokenParm = (int)PageRotate;

            //印刷領域の指定
            int sx1 = StartX;				//印刷領域の設定
            // X coordinates pass through unchanged, while Y coordinates are doubled before
            // encoding. StartY 100 becomes 200 and is written as 200, 0; EndY 300 becomes 600 and
            // is written as 88, 2. Every value goes out as the low byte (% 256) followed by the
            // high byte (/ 256).
            int sy1 = StartY * 2;			//印刷領域の設定
            int ex1 = EndX;					//印刷領域の設定
            int ey1 = EndY * 2;				//印刷領域の設定
            ///////////////////////////////////////////////////印刷領域の指定場所/////////////////////////////////////////	
            byte[] pWorkBuff = new byte[30];
            // The 30-byte scratch buffer ends up holding 21 bytes: ESC W with four 2-byte values
            // (10), ESC T n (3), GS $ (4) and ESC $ (4). Only those 21 bytes are copied into the
            // token.
            int iWorkSize = 0;

            //////印刷領域の指定/////
            pWorkBuff[iWorkSize++] = (byte)'\x1B';						//<ESC>	W	印刷領域設定
            pWorkBuff[iWorkSize++] = (byte)'\x57';						//<ESC>	W	印刷領域設定
            // ESC W receives StartX, the doubled StartY, EndX and the doubled EndY in that order,
            // as four low/high byte pairs.
            pWorkBuff[iWorkSize++] = (byte)(sx1 % 256);
            pWorkBuff[iWorkSize++] = (byte)(sx1 / 256);
            pWorkBuff[iWorkSize++] = (byte)(sy1 % 256);
            pWorkBuff[iWorkSize++] = (byte)(sy1 / 256);
            pWorkBuff[iWorkSize++] = (byte)(ex1 % 256);
            pWorkBuff[iWorkSize++] = (byte)(ex1 / 256);
            pWorkBuff[iWorkSize++] = (byte)(ey1 % 256);
            pWorkBuff[iWorkSize++] = (byte)(ey1 / 256); ;

            pWorkBuff[iWorkSize++] = (byte)'\x1B';						//<ESC>	T	印刷方向指定 
            pWorkBuff[iWorkSize++] = (byte)'\x54';						//<ESC>	T	印刷方向指定
            // The enum maps to the n byte of ESC T as LeftToRight 0, BottomToTop 1, RightToLeft 2
            // and TopToBottom 3. Any other value falls back to 0.
            switch (PageRotate)
            {
                case PageModePrintDirection.LeftToRight:					//概要非回転      
                    pWorkBuff[iWorkSize++] = (byte)0;
                    break;
                case PageModePrintDirection.BottomToTop:					//概要左90度回転  
                    pWorkBuff[iWorkSize++] = (byte)1;
                    break;
                case PageModePrintDirection.RightToLeft:					//概要180度回転  
                    pWorkBuff[iWorkSize++] = (byte)2;
                    break;
                case PageModePrintDirection.TopToBottom:					//概要右90度回転   
                    pWorkBuff[iWorkSize++] = (byte)3;
                    break;
                default:												//概要非回転		
                    pWorkBuff[iWorkSize++] = (byte)0;
                    break;
            }

			pWorkBuff[iWorkSize++] = (byte)'\x1D';						//<GS>		$		nL,nH	
            pWorkBuff[iWorkSize++] = (byte)'\x24';						//<GS>		$		
			// GS $ gets Vertical, and ESC $ below gets Horizontal. For LeftToRight, RightToLeft
			// and unknown directions, Vertical is doubled and Horizontal is sent as it is. For the
			// two 90-degree directions it is the other way round. For example, Vertical 50 is sent
			// as 100, 0 unrotated but as 50, 0 for TopToBottom.
			switch (PageRotate)
            {
                case PageModePrintDirection.LeftToRight:									//概要非回転      
                case PageModePrintDirection.RightToLeft:									//概要180度回転  
                    pWorkBuff[iWorkSize++] = (byte)(2 * Vertical % 256);					//現在のY座標位置
                    pWorkBuff[iWorkSize++] = (byte)(2 * Vertical / 256);					//
                    break;
                case PageModePrintDirection.BottomToTop:									//概要左90度回転  
                case PageModePrintDirection.TopToBottom:									//概要右90度回転   
                    pWorkBuff[iWorkSize++] = (byte)(Vertical % 256);						//現在のX座標位置
                    pWorkBuff[iWorkSize++] = (byte)(Vertical / 256);						// 
                    break;
                default:																	//概要非回転
                    pWorkBuff[iWorkSize++] = (byte)(2 * Vertical % 256);					//現在のY座標位置
                    pWorkBuff[iWorkSize++] = (byte)(2 * Vertical / 256);					//
                    break;
            }

            pWorkBuff[iWorkSize++] = (byte)'\x1B';						//<ESC>		$		nL,nH	
            pWorkBuff[iWorkSize++] = (byte)'\x24';						//<ESC>		$
            // This mirrors the switch above. Horizontal 200 is sent as 200, 0 for LeftToRight, but
            // doubled to 400, written as 144, 1, for BottomToTop or TopToBottom.
            switch (PageRotate)
            {
                case PageModePrintDirection.LeftToRight:									//概要非回転      
                case PageModePrintDirection.RightToLeft:									//概要180度回転  
                    pWorkBuff[iWorkSize++] = (byte)(Horizontal % 256);						//現在のX座標位置
                    pWorkBuff[iWorkSize++] = (byte)(Horizontal / 256);						//
                    break;
                case PageModePrintDirection.BottomToTop:									//概要左90度回転  
                case PageModePrintDirection.TopToBottom:									//概要右90度回転   
                    pWorkBuff[iWorkSize++] = (byte)(2 * Horizontal % 256);					//現在のY座標位置
                    pWorkBuff[iWorkSize++] = (byte)(2 * Horizontal / 256);					//
                    break;
                default:
                    pWorkBuff[iWorkSize++] = (byte)(Horizontal % 256);						//現在のX座標位置
                    pWorkBuff[iWorkSize++] = (byte)(Horizontal / 256);						//
                    break;
            }

			tWork.pData = new byte[iWorkSize];
            System.Array.Copy(pWorkBuff, 0, tWork.pData, 0, iWorkSize);      //このやり方でよい
            tWork.lDataLen = iWorkSize;

            // The token is appended at the end of the list, and the running byte total grows by
            // its length, 21.
            pSendData.TokenListAllDataSize += tWork.lDataLen;
            pSendData.TokenList.Add(tWork);
        }

        /// <summary>
        /// 印刷方向を指定するためのエスケープシーケンスを追加
        /// </summary>
        /// <param name="value"></param>
        internal void AddPageRotate(SENDTOKEN pSendData, PageModePrintDirection value, System.Drawing.Rectangle CSPrintArea, int Vertical, int Horizontal)
        {
            TOKEN tWork;
            byte[] pWorkBuff;
            int iWorkSize;

            tWork = new TOKEN();
            // Token 605 carries the direction in TokenParm. The print area comes from CSPrintArea:
            // X and Width pass through, while Y and Height are doubled. For example, Height 400
            // becomes 800, written as 32, 3.
            tWork.Token = 605;          //Token順
            tWork.TokenParm = (int)value;

            //印刷領域の指定

            pWorkBuff = new byte[30];
            iWorkSize = 0;

            //印刷方向指定部
            pWorkBuff[iWorkSize++] = (byte)'\x1B';						//<ESC>		W		
            pWorkBuff[iWorkSize++] = (byte)'\x57';						//<ESC>		W		nL,nH(始点X座標)
            // The rectangle fields fill the four ESC W pairs in the order X, Y × 2, Width, Height
            // × 2, each as a low byte then a high byte.
            pWorkBuff[iWorkSize++] = (byte)(CSPrintArea.X % 256);
            pWorkBuff[iWorkSize++] = (byte)(CSPrintArea.X / 256);
            pWorkBuff[iWorkSize++] = (byte)(CSPrintArea.Y * 2 % 256);
            pWorkBuff[iWorkSize++] = (byte)(CSPrintArea.Y * 2 / 256);
            pWorkBuff[iWorkSize++] = (byte)(CSPrintArea.Width % 256);
            pWorkBuff[iWorkSize++] = (byte)(CSPrintArea.Width / 256);
            pWorkBuff[iWorkSize++] = (byte)(CSPrintArea.Height * 2 % 256);
            pWorkBuff[iWorkSize++] = (byte)(CSPrintArea.Height * 2 / 256);

            pWorkBuff[iWorkSize++] = (byte)'\x1B';						//<ESC>		T		
            pWorkBuff[iWorkSize++] = (byte)'\x54';						//<ESC>		T      

            // This uses the same enum-to-n mapping as AddPageModePrintAreaToken, with unknown
            // values falling back to 0.
            switch (value)
            {
                case PageModePrintDirection.LeftToRight:		//概要非回転      
                    pWorkBuff[iWorkSize++] = (byte)0;
                    break;
                case PageModePrintDirection.BottomToTop:		//概要左90度回転  
                    pWorkBuff[iWorkSize++] = (byte)1;
                    break;
                case PageModePrintDirection.RightToLeft:		//概要180度回転  
                    pWorkBuff[iWorkSize++] = (byte)2;
                    break;
                case PageModePrintDirection.TopToBottom:		//概要右90度回転   
                    pWorkBuff[iWorkSize++] = (byte)3;
                    break;
                default:										//概要非回転
                    pWorkBuff[iWorkSize++] = (byte)0;
                    break;
            }


            //現在のY座標位置を初期化                       
            pWorkBuff[iWorkSize++] = (byte)'\x1D';						//<GS>		$		nL,nH	
            pWorkBuff[iWorkSize++] = (byte)'\x24';						//<GS>		$

            // The position doubling follows the same rule as in AddPageModePrintAreaToken.
            // Vertical is doubled for non-rotated and 180-degree directions, and Horizontal is
            // doubled for the 90-degree ones.
            switch (value)
            {
                case PageModePrintDirection.LeftToRight:		//概要非回転      
                case PageModePrintDirection.RightToLeft:		//概要180度回転  
                    pWorkBuff[iWorkSize++] = (byte)(2 * Vertical % 256);					//現在のY座標位置
                    pWorkBuff[iWorkSize++] = (byte)(2 * Vertical / 256);					//
                    break;
                case PageModePrintDirection.BottomToTop:		//概要左90度回転  
                case PageModePrintDirection.TopToBottom:		//概要右90度回転   
                    pWorkBuff[iWorkSize++] = (byte)(Vertical % 256);						//現在のX座標位置
                    pWorkBuff[iWorkSize++] = (byte)(Vertical / 256);						//			
                    break;
                default:
                    pWorkBuff[iWorkSize++] = (byte)(2 * Vertical % 256);					//現在のY座標位置
                    pWorkBuff[iWorkSize++] = (byte)(2 * Vertical / 256);					//
                    break;
            }

            //現在のX座標位置を初期化
            pWorkBuff[iWorkSize++] = (byte)'\x1B';						//<ESC>		$		nL,nH	
            pWorkBuff[iWorkSize++] = (byte)'\x24';						//<ESC>		$
            switch (value)
            {
                case PageModePrintDirection.LeftToRight:		//概要非回転      
                case PageModePrintDirection.RightToLeft:		//概要180度回転  
                    pWorkBuff[iWorkSize++] = (byte)(Horizontal % 256);						//現在のX座標位置
                    pWorkBuff[iWorkSize++] = (byte)(Horizontal / 256);						//
                    break;
                case PageModePrintDirection.BottomToTop:		//概要左90度回転  
                case PageModePrintDirection.TopToBottom:		//概要右90度回転   
                    pWorkBuff[iWorkSize++] = (byte)(2 * Horizontal % 256);					//現在のY座標位置
                    pWorkBuff[iWorkSize++] = (byte)(2 * Horizontal / 256);					//
                    break;
                default:
                    pWorkBuff[iWorkSize++] = (byte)(Horizontal % 256);						//現在のX座標位置
                    pWorkBuff[iWorkSize++] = (byte)(Horizontal / 256);						//
                    break;
            }


            tWork.pData = new byte[iWorkSize];
            System.Array.Copy(pWorkBuff, 0, tWork.pData, 0, iWorkSize);     //このやり方でよい
            tWork.lDataLen = iWorkSize;

            // The total of 21 bytes is added to TokenListAllDataSize, and the token is appended
            // after those already queued.
            pSendData.TokenListAllDataSize += tWork.lDataLen;
            pSendData.TokenList.Add(tWork);
        }

        /// <summary>
        /// 印刷座標（縦方向）を指定するためのエスケープシーケンスを追加
        /// </summary>
        /// <param name="value"></param>
        internal void AddPageVertical(SENDTOKEN pSendData, int value, PageModePrintDirection PageRotate)
        {
            TOKEN tWork;
            byte[] pWorkBuff;
            int iWorkSize;

            tWork = new TOKEN();
            // Token 606 does not use TokenParm. The 4-byte GS $ command sets the vertical
            // position.
            tWork.Token = 606;       //Token順
            tWork.TokenParm = 0; // 未使用

            pWorkBuff = new byte[4];
            iWorkSize = 0;

            //<GS>		$		nL,nH	縦方向の絶対位置指定
            pWorkBuff[iWorkSize++] = (byte)'\x1D';						//<GS>		$		nL,nH
            pWorkBuff[iWorkSize++] = (byte)'\x24';						//<GS>		$

            // The value is doubled for LeftToRight, RightToLeft and unknown directions, so 150
            // becomes 300 and is written as 44, 1. For the two 90-degree directions it is sent
            // unchanged, as 150, 0.
            switch (PageRotate)
            {
                case PageModePrintDirection.LeftToRight:					//概要非回転           
                case PageModePrintDirection.RightToLeft:					//概要180度回転       
                    pWorkBuff[iWorkSize++] = (byte)(2 * value % 256);		//現在のY座標位置
                    pWorkBuff[iWorkSize++] = (byte)(2 * value / 256);		//
                    break;
                case PageModePrintDirection.BottomToTop:					//概要左90度回転       
                case PageModePrintDirection.TopToBottom:					//概要右90度回転        
                    pWorkBuff[iWorkSize++] = (byte)(value % 256);			//現在のX座標位置
                    pWorkBuff[iWorkSize++] = (byte)(value / 256);			//
                    break;
                default:													//概要非回転
                    pWorkBuff[iWorkSize++] = (byte)(2 * value % 256);		//現在のY座標位置
                    pWorkBuff[iWorkSize++] = (byte)(2 * value / 256);		//
                    break;
            }

            tWork.pData = new byte[iWorkSize];
            System.Array.Copy(pWorkBuff, 0, tWork.pData, 0, iWorkSize);      //このやり方でよい
            tWork.lDataLen = iWorkSize;

            // The token is appended, and the list total grows by 4.
            pSendData.TokenListAllDataSize += tWork.lDataLen;
            pSendData.TokenList.Add(tWork);
        }

        /// <summary>
        /// 印刷座標（横方向）を指定するためのエスケープシーケンスを追加
        /// </summary>
        /// <param name="value"></param>
        internal void AddPageHorizontal(SENDTOKEN pSendData, int value, PageModePrintDirection PageRotate)
        {
            TOKEN tWork = null;
            byte[] pWorkBuff = null;
            int iWorkSize;

            tWork = new TOKEN();
            // Token 607 does not use TokenParm. The 4-byte ESC $ command sets the horizontal
            // position.
            tWork.Token = 607;      //Token順
            tWork.TokenParm = 0; // 未使用

            //<ESC>		$		nL,nH	横方向の絶対位置指定
            pWorkBuff = new byte[4];
            iWorkSize = 0;

            pWorkBuff[iWorkSize++] = (byte)'\x1B';						//<ESC>		$		nL,nH
            pWorkBuff[iWorkSize++] = (byte)'\x24';						//<ESC>		$

            // This is the reverse of AddPageVertical. The value is sent unchanged for unrotated,
            // 180-degree and unknown directions, so 300 is written as 44, 1. For the 90-degree
            // directions it is doubled, so 300 becomes 600 and is written as 88, 2.
            switch (PageRotate)
            {
                case PageModePrintDirection.LeftToRight:					//概要非回転           
                case PageModePrintDirection.RightToLeft:					//概要180度回転       
                    pWorkBuff[iWorkSize++] = (byte)(value % 256);			//現在のX座標位置
                    pWorkBuff[iWorkSize++] = (byte)(value / 256);			//
                    break;
                case PageModePrintDirection.BottomToTop:					//概要左90度回転       
                case PageModePrintDirection.TopToBottom:					//概要右90度回転        
                    pWorkBuff[iWorkSize++] = (byte)(2 * value % 256);		//現在のY座標位置
                    pWorkBuff[iWorkSize++] = (byte)(2 * value / 256);		//
                    break;
                default:                        					    //概要非回転
                    pWorkBuff[iWorkSize++] = (byte)(value % 256);			//現在のX座標位置
                    pWorkBuff[iWorkSize++] = (byte)(value / 256);			//
                    break;
            }

            tWork.pData = new byte[iWorkSize];
            System.Array.Copy(pWorkBuff, 0, tWork.pData, 0, iWorkSize);          //このやり方でよい
            tWork.lDataLen = iWorkSize;

            // The token is appended, and the list total grows by 4, keeping TokenListAllDataSize
            // in step with the list.
            pSendData.TokenListAllDataSize += tWork.lDataLen;
            pSendData.TokenList.Add(tWork);
        }
    }
}
