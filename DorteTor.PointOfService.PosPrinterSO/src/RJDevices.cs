/*
 * Builds printer command tokens and queues them on a SENDTOKEN. Each method creates one TOKEN with
 * a TNAME kind and, where needed, integer parameters and a byte payload built from ESC/GS-prefixed
 * sequences. It then either appends the token or inserts it at index 0. Most methods also add the
 * token's lDataLen to TokenListAllDataSize. The payload-less tokens carry only a kind and
 * TokenParm. The bitmap and page-mode builders read quality, line spacing, line width and
 * page-area settings from m_pPosPrinter, copy image bytes from unmanaged memory, and write
 * multi-byte numbers low byte first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;


namespace DorteTor.PointOfService.PosPrinterSO
{
    public partial class RJDevice
    {

#region メソッド

        #region ページ終了トークン
        /// <summary>
        /// Appends a SET_CANCEL token whose whole payload is the single byte 0x18.
        /// </summary>
        internal void AddPageClear(SENDTOKEN pSendData)
        {
            TOKEN LastToken = new TOKEN();
            LastToken.Token = (int)TNAME.SET_CANCEL;
            LastToken.TokenParm = 0;
            byte[] pData = new byte[2];
            int i = 0;
            pData[i++] = 0x18;
            // Only the i bytes actually written are copied into a fresh array, so pData.Length and
            // lDataLen are both 1 even though the scratch buffer held 2.
            LastToken.pData = new byte[i];
            Array.Copy(pData, 0, LastToken.pData, 0, i);
            LastToken.lDataLen = i;
            pSendData.TokenListAllDataSize += LastToken.lDataLen;
            pSendData.TokenList.Add(LastToken);
        }
        #endregion

        #region 行間サイズのトークン
        /// <summary>
        /// The spacing travels only in TokenParm; no bytes are built here, and whatever lDataLen
        /// the new TOKEN has is still added to the running total so the size bookkeeping matches
        /// the other builders.
        /// </summary>
        private void AddLineSpacingToken(SENDTOKEN pSendData, int LineSpacing)
        {
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.SET_LINE_SPACING;
            Token.TokenParm = LineSpacing;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

        #region フォントサイズ、センタリング〜ヘッダー追加部分
        /// <summary>
        /// A payload-less HEADER marker appended at the end of the list; it carries no parameter.
        /// </summary>
        public void AddHeaderToken(SENDTOKEN pSendData)
        {
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.HEADER;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

        #region ターンプリントヘッダー
        private void AddHeaderTurnPrintToken(SENDTOKEN pSendData)
        {
            // Carries only the SET_CLRIMAGEBUF kind, with no payload and no parameter.
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.SET_CLRIMAGEBUF;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

        #region ドット行間トークン動的(long)LineSpacing
        private void AddLineSpacingToken(SENDTOKEN pSendData, long LineSpacing)
        {
            // Overload for a long spacing value: it is cast to int for TokenParm and otherwise
            // builds the same token as the int version.
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.SET_LINE_SPACING;
            Token.TokenParm = (int)LineSpacing;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

        #region キャラクターセットトークン
        private void AddCharacterSetToken(SENDTOKEN pSendData, int CharacterSet)
        {
            // The character set number is passed through unchanged in TokenParm; the token has no
            // bytes of its own.
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.SET_CODEPAGE;
            Token.TokenParm = CharacterSet;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

        #region Lineフォトサイズ(倍角時)トークン
        //　SendTokenの関数
        private void AddTurnLineSpacingToken(SENDTOKEN pSendData, int LineSpacing)
        {
            // Uses its own kind, SET_TURN_LINESPACING, rather than SET_LINE_SPACING; the spacing
            // travels in TokenParm and the token is appended with no payload.
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.SET_TURN_LINESPACING;
            Token.TokenParm = LineSpacing;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

        #region 倍率付行間追加
        //　SendTokenの関数
        private void AddLineFontSizeNoToken(SENDTOKEN pSendData, int RecFontSizeNo)
        {
            // Appended with the font size number in TokenParm; AddDirectIOToken calls this before
            // queuing its raw bytes.
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.SET_LINEFONTSIZENO;
            Token.TokenParm = RecFontSizeNo;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion
        
        #region レター品質トークン
        private void AddRecLetterQualityToken(SENDTOKEN pSendData, bool RecLetterQuality)
        {
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.SET_LETTERQUALITY;
            // Convert.ToInt32 maps true to 1 and false to 0, so TokenParm is a 0/1 flag.
            Token.TokenParm = Convert.ToInt32(RecLetterQuality);
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion   

        #region RAWビットマップPRTトークン
        /// <summary>
        /// RAWビットマップPRTトークン(つなぎ処理追加)プリンタへはまだ転送しない
        /// </summary>
        /// <param name="pSendData"></param>
        private void AddRawBitmapPRTToken(SENDTOKEN pSendData)
        {
            // The seven bytes are 1D 28 4C, a little-endian count 02 00, and then the two bytes it
            // counts (0x30, 0x32); the same sequence closes the payloads built by
            // AddRawBitmapToken2.
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.SET_PRINT;
            byte[] pData = new byte[7];
            int i = 0;
            pData[i++] = 0x1D;
            pData[i++] = 0x28;
            pData[i++] = 0x4C;
            pData[i++] = 0x02;
            pData[i++] = 0;
            pData[i++] = 0x30;/* PRT Function*/
            pData[i++] = 0x32;/* In RAM and Print Function*/
            Token.pData = pData;
            Token.lDataLen = i;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            // Inserted at index 0, so this token sits ahead of every token already queued, unlike
            // the Add-based helpers above.
            pSendData.TokenList.Insert(0, Token);
        }
        #endregion

        #region RawBitmapトークン2
        /// <summary>
        /// Wraps one bitmap held in unmanaged memory into a single SET_PRINT token using the 1D 38
        /// 4C block form, one block per color plane. A rotated path (both m_fBitmapTurnPrint and
        /// fRotateEnable true) surrounds the image with paper-feed groups and fills TokenParm and
        /// TokenParm2; the normal path adds alignment and offset bytes instead. pBitimage.Heights
        /// must be nonzero.
        /// </summary>
        public void AddRawBitmapToken2(ref DLLBITIMAGE pBitimage, SENDTOKEN pSendData, bool fRotateEnable)
        {
            TOKEN					Token;
            List<Byte>              pBuffer = new List<Byte>();
            long                    i;
            long                    w, h,iBitmapLine;

            // Width is recovered from the data rather than from Widths: bytes per row times 8. For
            // example, lDataLen 600 and Heights 100 give 6 bytes per row and w = 48; any remainder
            // of lDataLen / Heights is discarded by the integer division.
            w = (pBitimage.lDataLen / pBitimage.Heights * 8);
            h = pBitimage.Heights;
            
            // Because w is always a multiple of 8 here, (w + 7) / 8 is just the bytes per row, so
            // iBitmapLine = 6 * 100 = 600 in the example and never exceeds lDataLen.
            iBitmapLine = (w + 7) / 8;	            /*　ビットマップは８ビット単位で印刷する*/
            iBitmapLine = iBitmapLine * h;

            Token = new TOKEN();
            Token.Token = (int)TNAME.SET_PRINT;

            // The rotated path runs only when the device-wide turn flag and the per-call
            // fRotateEnable are both set; otherwise the else branch prints without feeds.
            if (m_fBitmapTurnPrint == true && fRotateEnable == true)
            {// 180度回転あり
                long tw, tt,bc, d,words;

                tw = m_pPosPrinter.m_RecLineWidth;              // 幅取得

                bc = w*2;		        /*　ビット数　*/

                // TokenParm holds w in letter quality and 2 * w otherwise, matching the 1 or 2
                // scale bytes written into the block header below.
                if (m_pPosPrinter.m_RecLetterQuality == true)
                    Token.TokenParm = (Int32)w;                 // 回転以外は配置用
                else
                    Token.TokenParm = (Int32)w * 2; 

                // add marks that tt was clamped, and it shortens the later subtraction by one.
                int add = 0;		                /*　１行多く送る　*/
                // tt is the image height, doubled when not in letter quality, and is capped at
                // m_RecLineWidth - 1. For example, h = 100 without letter quality gives tt = 200;
                // with a line width of 150 it becomes 149 and add = 1.
                if (m_pPosPrinter.m_RecLetterQuality == true)
                {
                    tt = h;		        /* その他以外 */
                    if (tt >= m_pPosPrinter.m_RecLineWidth)
                    {
                        tt = m_pPosPrinter.m_RecLineWidth - 1;
                        add = 1;
                    }
                }
                else
                {   /* ＰＯＳ/消費税/MOUTを考慮 */
                    tt = h*2;		        /* その他以外 */
                    if (tt >= m_pPosPrinter.m_RecLineWidth)
                    {
                        tt = m_pPosPrinter.m_RecLineWidth - 1;
                        add = 1;
                    }
                }
                words = tt;
                // Unless m_fBitmap180TurnPrint is set, the leading feed is 21 less than tt, or 20
                // less after clamping. Continuing the example, words = 149 - 20 = 129.
                if (!m_fBitmap180TurnPrint)
                    words -= 21 - add;
                // A 1B 4A group takes a one-byte count, so words is split into full 0xFF groups
                // plus a remainder. For example, 600 gives two 255 groups and a final 90; an exact
                // multiple of 255 ends with a 0 group.
                for (int ii = 0; ii < (words / 255); ii++)
                {
                    pBuffer.Add((Byte)0x1b);
                    pBuffer.Add((Byte)0x4a);
                    pBuffer.Add((Byte)0xff);
                }
                pBuffer.Add((Byte)0x1b);
                pBuffer.Add((Byte)0x4a);
                pBuffer.Add((Byte)(words % 255));

                // TokenParm2 starts at tt and grows below by any trailing feed.
                Token.TokenParm2 = (Int32)tt;
                pBuffer.Add((Byte)0x1D);
                pBuffer.Add((Byte)0x38);
                pBuffer.Add((Byte)0x4C);
                // The block length is iBitmapLine + 10, written low byte first as p1, p3, p4, d; d
                // is the value divided by 2^24. For example, 600 + 10 = 610 gives bytes 98, 2, 0,
                // 0.
                d = (iBitmapLine + 10) / 1048576/16;
                i = ((iBitmapLine + 10) % 16777216);
                long p4, p3, p1;
                p4 = i / 65536;
                i = i % 65536;
                p3 = i / 256;
                p1 = i % 256;
                pBuffer.Add((Byte)p1);
                pBuffer.Add((Byte)p3);
                pBuffer.Add((Byte)p4);
                pBuffer.Add((Byte)d);
                // These ten header bytes (0x30, 0x70, 0x30, two scale bytes, color, width pair and
                // height pair) are exactly what the +10 in the length counts.
                pBuffer.Add((Byte)0x30);      /* PRT Function*/
                pBuffer.Add((Byte)0x70);      /* In RAM and Print Function*/
                pBuffer.Add((Byte)0x30);      /* Page No */
                // Scale is 1x1 in letter quality and 2x2 otherwise, the same doubling used for tt
                // and TokenParm.
                if (m_pPosPrinter.m_RecLetterQuality == true)
                {   /* レター */
                    pBuffer.Add((Byte)0x01);  /* 横 */
                    pBuffer.Add((Byte)0x01);  /* 縦 */
                }
                else
                {   /* 高速 */
                    pBuffer.Add((Byte)0x02);  /* 横 */
                    pBuffer.Add((Byte)0x02);  /* 縦 */
                }
                pBuffer.Add((Byte)0x31);      /* Print Color */
                // Width and height are each sent as two bytes, low then high, so both must stay
                // below 65536.
                pBuffer.Add((Byte)(w % 256));
                pBuffer.Add((Byte)(w / 256));
                pBuffer.Add((Byte)(h % 256));
                pBuffer.Add((Byte)(h / 256));
                /* ビットマップデータ */
                byte[]	pBitData;
                pBitData = new byte[pBitimage.lDataLen];
                // The whole lDataLen buffer is copied from unmanaged memory, but only the first
                // iBitmapLine bytes are emitted, so trailing bytes beyond a whole number of rows
                // are dropped.
                Marshal.Copy(pBitimage.pData, pBitData, 0, pBitimage.lDataLen);
                for (i = 0; i < iBitmapLine; i++)
                {
                    pBuffer.Add(pBitData[i]);
                }
                // A second plane repeats the same header, with identical length bytes and color
                // 0x32 instead of 0x31. It reads lDataLen bytes from pData2Color, so that buffer
                // must be at least as large as the first plane.
                if (pBitimage.pData2Color != (IntPtr)0)
                {	/*　２色目データ有りの場合はそのデータも送る。*/
                    pBuffer.Add((Byte)0x1D);
                    pBuffer.Add((Byte)0x38);
                    pBuffer.Add((Byte)0x4C);
                    pBuffer.Add((Byte)p1);
                    pBuffer.Add((Byte)p3);
                    pBuffer.Add((Byte)p4);
                    pBuffer.Add((Byte)d);
                    pBuffer.Add((Byte)0x30);      /* PRT Function*/
                    pBuffer.Add((Byte)0x70);      /* In RAM and Print Function*/
                    pBuffer.Add((Byte)0x30);      /* Page No */
                    if (m_pPosPrinter.m_RecLetterQuality == true)
                    {   /* レター */
                        pBuffer.Add((Byte)0x01);  /* 横 */
                        pBuffer.Add((Byte)0x01);  /* 縦 */
                    }
                    else
                    {   /* 高速 */
                        pBuffer.Add((Byte)0x02);  /* 横 */
                        pBuffer.Add((Byte)0x02);  /* 縦 */
                    }
                    pBuffer.Add((Byte)0x32);      /* Print Color */
                    pBuffer.Add((Byte)(w % 256));
                    pBuffer.Add((Byte)(w / 256));
                    pBuffer.Add((Byte)(h % 256));
                    pBuffer.Add((Byte)(h / 256));
                    /* ビットマップデータ */
                    byte[] pSend;
                    pSend = new byte[pBitimage.lDataLen];
                    Marshal.Copy(pBitimage.pData2Color, pSend, 0, pBitimage.lDataLen);
                    for (i = 0; i < iBitmapLine; i++)
                    {
                        pBuffer.Add(pSend[i]);
                    }
                }
                // Closes the blocks with the seven-byte 1D 28 4C 02 00 30 32 sequence, inside this
                // same payload.
                pBuffer.Add((Byte)0x1D);
                pBuffer.Add((Byte)0x28);
                pBuffer.Add((Byte)0x4C);
                pBuffer.Add((Byte)0x02);
                pBuffer.Add((Byte)0x00);
                pBuffer.Add((Byte)0x30);/* PRT Function*/
                pBuffer.Add((Byte)0x32);/* In RAM and Print Function*/
                // When the image is shorter than the configured line spacing, the gap is fed too,
                // so TokenParm2 ends equal to the larger of tt and m_RecLineSpacing. For example,
                // spacing 160 and tt 149 give going = 11, one group 1B 4A 0B, and TokenParm2 =
                // 160.
                if (tt < m_pPosPrinter.m_RecLineSpacing)
                {
                    long going;
                    going = m_pPosPrinter.m_RecLineSpacing - tt;

                    for (int ii = 0; ii < (going / 255); ii++)
                    {
                        pBuffer.Add((Byte)0x1b);
                        pBuffer.Add((Byte)0x4a);
                        pBuffer.Add((Byte)0xff);
                    }
                    pBuffer.Add((Byte)0x1b);
                    pBuffer.Add((Byte)0x4a);
                    pBuffer.Add((Byte)(going % 255));

                    Token.TokenParm2 = Token.TokenParm2 + (Int32)going;
                }
            }
            else
            {	/* 通常印字 */
                // Normal path: no feeds, and TokenParm and TokenParm2 keep whatever the new TOKEN
                // held.
                long d;
                pBuffer.Add((Byte)0x1D);
                pBuffer.Add((Byte)0x38);
                pBuffer.Add((Byte)0x4C);
                // Same length encoding as the rotated path: iBitmapLine + 10, split into four
                // low-first bytes.
                d = (iBitmapLine + 10) / 1048576/16;
                i = ((iBitmapLine + 10) % 16777216);
                long p4, p3, p1;
                p4 = i / 65536; 
                i = i % 65536;
                p3 = i / 256;
                p1 = i % 256;
                pBuffer.Add((Byte)p1);
                pBuffer.Add((Byte)p3);
                pBuffer.Add((Byte)p4);
                pBuffer.Add((Byte)d);
                pBuffer.Add((Byte)0x30);      /* PRT Function*/
                pBuffer.Add((Byte)0x70);      /* In RAM and Print Function*/
                pBuffer.Add((Byte)0x30);      /* Page No */
                if (m_pPosPrinter.m_RecLetterQuality == true)
                {   /* レター */
                    pBuffer.Add((Byte)0x01);  /* 横 */
                    pBuffer.Add((Byte)0x01);  /* 縦 */
                }
                else
                {   /* 高速 */
                    pBuffer.Add((Byte)0x02);  /* 横 */
                    pBuffer.Add((Byte)0x02);  /* 縦 */
                }
                pBuffer.Add((Byte)0x31);      /* Print Color */
                pBuffer.Add((Byte)(w % 256));
                pBuffer.Add((Byte)(w / 256));
                pBuffer.Add((Byte)(h % 256));
                pBuffer.Add((Byte)(h / 256));
                /* ビットマップデータ */
                byte[] pBitData;
                pBitData = new byte[pBitimage.lDataLen];
                Marshal.Copy(pBitimage.pData, pBitData, 0, pBitimage.lDataLen);
                for (i = 0; i < iBitmapLine; i++)
                {
                    pBuffer.Add(pBitData[i]);
                }
                if (pBitimage.pData2Color != (IntPtr)0)
                {	/*　２色目データ有りの場合はそのデータも送る。*/
                    pBuffer.Add((Byte)0x1D);
                    pBuffer.Add((Byte)0x38);
                    pBuffer.Add((Byte)0x4C);
                    pBuffer.Add((Byte)p1);
                    pBuffer.Add((Byte)p3);
                    pBuffer.Add((Byte)p4);
                    pBuffer.Add((Byte)d);
                    pBuffer.Add((Byte)0x30);      /* PRT Function*/
                    pBuffer.Add((Byte)0x70);      /* In RAM and Print Function*/
                    pBuffer.Add((Byte)0x30);      /* Page No */
                    if (m_pPosPrinter.m_RecLetterQuality == true)
                    {   /* レター */
                        pBuffer.Add((Byte)0x01);  /* 横 */
                        pBuffer.Add((Byte)0x01);  /* 縦 */
                    }
                    else
                    {   /* 高速 */
                        pBuffer.Add((Byte)0x02);  /* 横 */
                        pBuffer.Add((Byte)0x02);  /* 縦 */
                    }
                    pBuffer.Add((Byte)0x32);      /* Print Color */
                    pBuffer.Add((Byte)(w % 256));
                    pBuffer.Add((Byte)(w / 256));
                    pBuffer.Add((Byte)(h % 256));
                    pBuffer.Add((Byte)(h / 256));
                    /* ビットマップデータ */
                    byte[] pSend;
                    pSend = new byte[pBitimage.lDataLen];
                    Marshal.Copy(pBitimage.pData2Color, pSend, 0, pBitimage.lDataLen);
                    for (i = 0; i < iBitmapLine; i++)
                    {
                        pBuffer.Add(pSend[i]);
                    }
                }
                // After the image blocks comes 1B 61 with one selector byte: BLP_LEFT maps to 2,
                // BLP_CENTER to 1, and any other lOffset to 0.
                pBuffer.Add((Byte)0x1B);
                pBuffer.Add((Byte)0x61);
                switch (pBitimage.lOffset)
                {
                    case (int)POSAC1.BLP_LEFT:
                        {
                            pBuffer.Add((Byte)2);
                            break;
                        }
                    case (int)POSAC1.BLP_CENTER:
                        {
                            pBuffer.Add((Byte)1);
                            break;
                        }
                    default:
                        {
                            pBuffer.Add((Byte)0);
                            break;
                        }
                }
                // Whenever lOffset is positive, the same value is also sent after 1B 5C as a
                // two-byte low-first number, whether or not it matched a case above.
                if (pBitimage.lOffset > 0)
                {
                    pBuffer.Add((Byte)0x1b);
                    pBuffer.Add((Byte)0x5c);
                    pBuffer.Add((Byte)(pBitimage.lOffset % 256));
                    pBuffer.Add((Byte)(pBitimage.lOffset / 256));
                }
     

                pBuffer.Add((Byte)0x1D);
                pBuffer.Add((Byte)0x28);
                pBuffer.Add((Byte)0x4C);
                pBuffer.Add((Byte)0x02);
                pBuffer.Add((Byte)0);
                pBuffer.Add((Byte)0x30);/* PRT Function*/
                pBuffer.Add((Byte)0x32);/* In RAM and Print Function*/
            }
            {
                // The list becomes an array whose length equals lDataLen exactly. The token is
                // inserted at index 0, ahead of anything already queued.
                Token.pData = pBuffer.ToArray();
                Token.lDataLen = pBuffer.Count;
                pSendData.TokenListAllDataSize += Token.lDataLen;
                pSendData.TokenList.Insert(0, Token);
            }
        }
        #endregion

        #region RAWビットマップトークン
        /// <summary>
        /// Sends the bitmap as one SET_PRINT token using the 1D 76 30 raster form. The header gives
        /// the row width in bytes (lDataLen / Heights) and the height, and is followed by every
        /// byte of lDataLen. The rotated path adds leading and trailing feeds; the normal path adds
        /// alignment and offset first. Widths is used only on the rotated path, for TokenParm and
        /// tt.
        /// </summary>
        public void AddRawBitmapToken(ref DLLBITIMAGE pBitimage, SENDTOKEN pSendData, bool fRotateEnable)
        {
            TOKEN					Token;
            List<byte>				pBuffer = new List<byte>();
            long                     i;
            long                    w, h;
            // tt starts at the configured spacing. The trailing-feed block further down therefore
            // does nothing unless the rotated path lowers tt.
            long                    tt = m_pPosPrinter.m_RecLineSpacing;

            w = pBitimage.Widths;
            h = pBitimage.Heights;

            Token = new TOKEN();
            Token.Token = (int)TNAME.SET_PRINT;

            // Same rotation gate, TokenParm choice, tt clamping and leading-feed split as in
            // AddRawBitmapToken2.
            if (m_fBitmapTurnPrint == true && fRotateEnable == true)
            {// 180度回転あり
                long tw, bc, words;
                tw = m_pPosPrinter.m_RecLineWidth;              // 幅取得
                bc = w*2;		        /*　ビット数　*/

                if (m_pPosPrinter.m_RecLetterQuality == true)
                    Token.TokenParm = (Int32)w;                 // 回転以外は配置用
                else
                    Token.TokenParm = (Int32)w * 2; 
          

                int add = 0;		                /*　１行多く送る　*/
                if (m_pPosPrinter.m_RecLetterQuality == true)
                {
                    // Letter quality uses the raw height; otherwise it is doubled. Either way tt
                    // is capped at m_RecLineWidth - 1, and add records the cap.
                    tt = h;		        /* その他以外 */
                    if (tt >= m_pPosPrinter.m_RecLineWidth)
                    {
                        tt = m_pPosPrinter.m_RecLineWidth - 1;
                        add = 1;
                    }
                }
                else
                {   /* ＰＯＳ/消費税/MOUTを考慮 */
                    tt = h*2;		        /* その他以外 */
                    if (tt >= m_pPosPrinter.m_RecLineWidth)
                    {
                        tt = m_pPosPrinter.m_RecLineWidth - 1;
                        add = 1;
                    }
                }
                words = tt;
                // The leading feed is tt minus 21 (or minus 20 when clamped), unless
                // m_fBitmap180TurnPrint is set, and is split into 255-byte groups below.
                if (!m_fBitmap180TurnPrint)
                    words -= 21 - add;
                for (int ii = 0; ii < (words / 255); ii++)
                {
                    pBuffer.Add((Byte)0x1b);
                    pBuffer.Add((Byte)0x4a);
                    pBuffer.Add((Byte)0xff);
                }
                pBuffer.Add((Byte)0x1b);
                pBuffer.Add((Byte)0x4a);
                pBuffer.Add((Byte)(words % 255));

                Token.TokenParm2 = (Int32)tt;
            }
            else
            {   /* 通常印字 */
                // Normal path writes the 1B 61 selector (BLP_LEFT gives 2, BLP_CENTER gives 1,
                // anything else 0), then 1B 5C with lOffset whenever it is positive.
                pBuffer.Add((Byte)0x1b);
                pBuffer.Add((Byte)0x61);
                switch(pBitimage.lOffset)
                {
                case (int)POSAC1.BLP_LEFT:{
                    pBuffer.Add( (Byte)2 );
                    break;}
                case (int)POSAC1.BLP_CENTER:{
                    pBuffer.Add((Byte)1);
                    break;}
                default:{
                    pBuffer.Add((Byte)0);
                    break;}
                }
                if(pBitimage.lOffset > 0)
                {
                    pBuffer.Add((Byte)0x1b);
                    pBuffer.Add((Byte)0x5c);
                    pBuffer.Add((Byte)(pBitimage.lOffset % 256));
                    pBuffer.Add((Byte)(pBitimage.lOffset / 256));
                }
            }
                // Raster header shared by both paths. For lDataLen 600 and Heights 100 it
                // continues 06 00 64 00 after the grade byte.
                pBuffer.Add((Byte)0x1d);
                pBuffer.Add((Byte)0x76);
                pBuffer.Add((Byte)0x30);/* RESERVED  */
            // The grade byte is 0x00 in letter quality and 0x03 otherwise.
            if (m_pPosPrinter.m_RecLetterQuality == true)
                pBuffer.Add((Byte)0x00);/* グレード */
            else
                pBuffer.Add((Byte)0x03);/* グレード */
                pBuffer.Add((Byte)((pBitimage.lDataLen / pBitimage.Heights) % 256));
                pBuffer.Add((Byte)((pBitimage.lDataLen / pBitimage.Heights) / 256));
                pBuffer.Add((Byte)(pBitimage.Heights % 256));
                pBuffer.Add((Byte)(pBitimage.Heights / 256));
                byte[]	pBitData;
                pBitData = new byte[pBitimage.lDataLen];
                // Unlike AddRawBitmapToken2, all lDataLen bytes are emitted, including any partial
                // row left over by the division.
                Marshal.Copy(pBitimage.pData, pBitData, 0, pBitimage.lDataLen);
                for (i = 0; i < pBitimage.lDataLen;i++ )
                {
                    pBuffer.Add((Byte)pBitData[i]);
                }
            // Only the rotated path can make tt smaller than m_RecLineSpacing, so this trailing
            // feed follows rotated images only. For example, spacing 30 and tt 24 give going = 6.
            if (tt < m_pPosPrinter.m_RecLineSpacing) 
            {
                long going;
                going = m_pPosPrinter.m_RecLineSpacing - tt;
                for(int ii = 0; ii < (going / 255); ii++)
                {
                    pBuffer.Add((Byte)0x1b);
                    pBuffer.Add((Byte)0x4a);
                    pBuffer.Add((Byte)0xff);
                }
                pBuffer.Add((Byte)0x1b);
                pBuffer.Add((Byte)0x4a);
                pBuffer.Add((Byte)(going % 255));
                // The repeated condition means TokenParm2 is adjusted only when it was set on the
                // rotated path.
                if (m_fBitmapTurnPrint == true && fRotateEnable == true)
                {
                    Token.TokenParm2 += (Int32)going;
                }
            }
            {
                // The payload is trimmed to its exact length and placed at the front of TokenList.
                Token.pData = pBuffer.ToArray();
                Token.lDataLen = pBuffer.Count;
                pSendData.TokenListAllDataSize += Token.lDataLen;
                pSendData.TokenList.Insert(0, Token);
            }
        }
        #endregion

        #region プリンタ初期化トークン in ハードウェアハーフタイム
        /// <summary>
        /// Appends an INIT token. It always starts with 1B '@', and when pIni.IsAsiaLang() is true
        /// it adds five more bytes (1C 'C' 00 1C '.').
        /// </summary>
        internal void AddInitializeToken(SENDTOKEN pSendData)
        {
            byte[] pData = null;
            int i = 0;
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.INIT;
            {
                 // IsAsiaLang is asked twice, once to size the buffer and once to fill it. Both
                 // answers must agree, or the seven-byte write would overrun the two-byte array.
                 if (pIni.IsAsiaLang())
                {
                    pData = new byte[7];
                }
                else
                {
                    pData = new byte[2];
                }
                i = 0;
                pData[i++] = 0x1b;
                pData[i++] = (byte)'@';
                 if (pIni.IsAsiaLang())
                {
                    pData[i++] = 0x1c;
                    pData[i++] = (byte)'C';
                    pData[i++] = 0;
                    pData[i++] = 0x1c;
                    pData[i++] = (byte)'.';
                }
            }
            // The payload is copied into an array of exactly i bytes, 2 or 7, so lDataLen matches
            // pData.Length.
            Token.pData = new byte[i];
            Array.Copy(pData, 0, Token.pData, 0, i);
            Token.lDataLen = i;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

        #region プリンタ初期化トークン USB
        /// <summary>
        /// USB variant of the INIT token: five bytes (1B '@' 1D 'a' CF) are written into a ten-byte
        /// scratch array and then trimmed. The token is appended, not prepended.
        /// </summary>
        internal void AddInitializeTokenUSB(SENDTOKEN pSendData)
        {
            byte[] pData = null;
            int i = 0;
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.INIT;
            pData = new byte[10];
            i = 0;
            pData[i++] = 0x1b;
            pData[i++] = (byte)'@';
            pData[i++] = 0x1D;
            pData[i++] = (byte)'a';
            pData[i++] = 0xCF;
            Token.pData = new byte[i];
            Array.Copy(pData, 0, Token.pData, 0, i);
            Token.lDataLen = i;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

       
        #region 直接入力ポジション
            #region トークンリストへの追加
            /// <summary>
            /// Queues raw caller bytes as a SET_DIRECT_IO token.
            /// </summary>
            internal void AddDirectIOToken(ref byte[] pData, long lSendDataLen, SENDTOKEN pSendData)
            {
                // The font-size token is appended to the end while the DIRECT_IO token below goes
                // to index 0, so the two land at opposite ends of the list.
                AddLineFontSizeNoToken(pSendData, m_RecFontSizeNo);

                TOKEN Token = new TOKEN();
                Token.Token = (int)TNAME.SET_DIRECT_IO;

                // Only the first lSendDataLen bytes are copied into a new array, so the caller's
                // buffer can be reused afterwards. Array.Copy throws if lSendDataLen is larger
                // than pData.
                byte[] pDataIn = new byte[lSendDataLen];
                Array.Copy(pData, 0, pDataIn, 0, lSendDataLen);
                Token.pData = pDataIn;
                Token.lDataLen = lSendDataLen;
                pSendData.TokenListAllDataSize += Token.lDataLen;
                pSendData.TokenList.Insert(0, Token);
            }
            #endregion
        #endregion

        #region バーコードポジション
        /// <summary>
        /// The bar-code token keeps a reference to the caller's pData array rather than a copy, so
        /// changes the caller makes to that array later are seen through the token. The width is
        /// cast to int for TokenParm.
        /// </summary>
        private void AddBarCodeToken(byte[] pData, long lDataLen, SENDTOKEN pSendData, long lTokenParmWidth)
        {
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.PRINT_BARCODE;
            Token.TokenParm = (int)lTokenParmWidth;
            Token.pData = pData;
            Token.lDataLen = lDataLen;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

        #region 左90度、右270度のローテートトークン
        public void AddRotateToken(bool fRotate, SENDTOKEN pSendData)
        {
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.CLOCKWISE_90DEGREES_PRINT;
            // TokenParm is 1 when fRotate is true and 0 otherwise; there is no payload.
            Token.TokenParm = (fRotate == false) ?  0 : 1;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

        #region ターンプリントヘッダー
        /// <summary>
        /// Appends two payload-less tokens in order: END_EMPLINESET, then a buffer token for the
        /// page station. Neither changes TokenListAllDataSize.
        /// </summary>
        private void AddTurnPrintHeaderToken(int Station, bool fRotateLeft, SENDTOKEN pSendData)
        {
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.END_EMPLINESET;
            pSendData.TokenList.Add(Token);

            Token = new TOKEN();
            // fRotateLeft false selects SET_LT_BUFFER and true selects SET_RT_BUFFER.
            if (fRotateLeft == false)
                Token.Token = (int)TNAME.SET_LT_BUFFER;
            else
                Token.Token = (int)TNAME.SET_RT_BUFFER;

            Token.TokenParm = (int)POSTP.STATION_PAGE;
            pSendData.TokenList.Add(Token);

        }
        #endregion

        #region ページプリントヘッダー
        /// <summary>
        /// Builds the page-mode setup sequence from the printer's page-mode position, direction and
        /// print area, and puts it at the front of the list. TokenParm carries the direction value.
        /// </summary>
        public void AddPagePrintHeaderToken(int Station, SENDTOKEN pSendData)
        {

            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.SET_PAGEMODE;
            long hp, vp, dir;
            hp = m_pPosPrinter.m_PageModeHorizontalPosition;
            vp = m_pPosPrinter.m_PageModeVerticalPosition;
            dir = (int)m_pPosPrinter.m_PageModePrintDirection;
            Token.TokenParm = (Int32)dir;
            /* Check PagePrintArea */
            if (m_pPosPrinter.m_PageModePrintArea.Width > m_pPosPrinter.m_PageModeArea.X)
                m_pPosPrinter.m_PageModePrintArea.Width = m_pPosPrinter.m_PageModeArea.X;
            // Together with the Width cap just above, these steps write back into
            // m_pPosPrinter.m_PageModePrintArea, so the adjusted area persists after this call.
            // Width is capped by m_PageModeArea.X and Height by m_PageModeArea.Y. X or Y is reset
            // to 0 when it is not smaller than the (capped) width or height.
            if (m_pPosPrinter.m_PageModePrintArea.X >= m_pPosPrinter.m_PageModePrintArea.Width)
                m_pPosPrinter.m_PageModePrintArea.X = 0;
            if (m_pPosPrinter.m_PageModePrintArea.Height > m_pPosPrinter.m_PageModeArea.Y)
                m_pPosPrinter.m_PageModePrintArea.Height = m_pPosPrinter.m_PageModeArea.Y;
            if (m_pPosPrinter.m_PageModePrintArea.Y >= m_pPosPrinter.m_PageModePrintArea.Height)
                m_pPosPrinter.m_PageModePrintArea.Y = 0;
            long X, Y, W, H;
            X = m_pPosPrinter.m_PageModePrintArea.X;
            // Vertical values are doubled and horizontal ones are not. For example, Y = 10 and
            // Height = 200 become 20 and 400, sent as 20 00 and 144 01.
            Y = m_pPosPrinter.m_PageModePrintArea.Y * 2;
            W = m_pPosPrinter.m_PageModePrintArea.Width;
            H = m_pPosPrinter.m_PageModePrintArea.Height * 2;
            // The payload uses 23 of the 50 bytes: ESC L (2), ESC W plus eight area bytes (10),
            // ESC T plus one (3), GS $ plus two (4), and ESC $ plus two (4).
            byte[] pData = new byte[50];
            int i = 0; 
            pData[i] = 0x1B; i++; /* ESC */
            pData[i] = (Byte)'L'; i++;
            pData[i] = 0x1B; i++; /* ESC */
            pData[i] = (Byte)'W'; i++;              /* Print Area */
            pData[i] = (byte)((int)(X % 256)); i++;
            pData[i] = (byte)((int)(X / 256)); i++;
            pData[i] = (byte)((int)(Y % 256)); i++;
            pData[i] = (byte)((int)(Y / 256)); i++;
            pData[i] = (byte)((int)(W % 256)); i++;
            pData[i] = (byte)((int)(W / 256)); i++;
            pData[i] = (byte)((int)(H % 256)); i++;
            pData[i] = (byte)((int)(H / 256)); i++;
            pData[i] = 0x1B; i++; /* ESC */
            pData[i] = (Byte)'T'; i++;              /* Clockwise */
            // Direction byte: LEFT_TO_RIGHT 0, BOTTOM_TO_TOP 1, RIGHT_TO_LEFT 2, TOP_TO_BOTTOM 3;
            // any other value falls back to 0.
            switch (dir)
            {
                case (int)PAGEMODEPRINTDIRECTION.PMPD_LEFT_TO_RIGHT:
                    pData[i] = (Byte)(0); i++;
                    break;
                case (int)PAGEMODEPRINTDIRECTION.PMPD_BOTTOM_TO_TOP:
                    pData[i] = (Byte)(1); i++;
                    break;
                case (int)PAGEMODEPRINTDIRECTION.PMPD_RIGHT_TO_LEFT:
                    pData[i] = (Byte)(2); i++;
                    break;
                case (int)PAGEMODEPRINTDIRECTION.PMPD_TOP_TO_BOTTOM:
                    pData[i] = (Byte)(3); i++;
                    break;
                default:
                    pData[i] = (Byte)(0); i++;
                    break;
            }
            pData[i] = 0x1D; i++; /* GS */
            pData[i] = (Byte)'$'; i++;              /* Vertical Position */
            // For the two horizontal directions and the default, the vertical position is doubled.
            // For the two vertical directions it is sent as is.
            switch (dir)
            {
                case (int)PAGEMODEPRINTDIRECTION.PMPD_LEFT_TO_RIGHT:
                case (int)PAGEMODEPRINTDIRECTION.PMPD_RIGHT_TO_LEFT:
                    pData[i] = (byte)((int)((2 * vp) % 256)); i++;
                    pData[i] = (byte)((int)((2 * vp) / 256)); i++;
                    break;
                case (int)PAGEMODEPRINTDIRECTION.PMPD_BOTTOM_TO_TOP:
                case (int)PAGEMODEPRINTDIRECTION.PMPD_TOP_TO_BOTTOM:
                    pData[i] = (byte)((int)(vp % 256)); i++;
                    pData[i] = (byte)((int)(vp / 256)); i++;
                    break;
                default:
                    pData[i] = (byte)((int)((2 * vp) % 256)); i++;
                    pData[i] = (byte)((int)((2 * vp) / 256)); i++;
                    break;
            }
            pData[i] = 0x1b; i++; /* ESC */
            pData[i] = (Byte)'$'; i++;              /* Horizontal Position */
            // The horizontal position follows the opposite rule: it is doubled only for the two
            // vertical directions, so the doubled axis stays the physical one the area doubling
            // used.
            switch (dir)
            {
                case (int)PAGEMODEPRINTDIRECTION.PMPD_LEFT_TO_RIGHT:
                case (int)PAGEMODEPRINTDIRECTION.PMPD_RIGHT_TO_LEFT:
                    pData[i] = (byte)((int)(hp % 256)); i++;
                    pData[i] = (byte)((int)(hp / 256)); i++;
                    break;
                case (int)PAGEMODEPRINTDIRECTION.PMPD_BOTTOM_TO_TOP:
                case (int)PAGEMODEPRINTDIRECTION.PMPD_TOP_TO_BOTTOM:
                    pData[i] = (byte)((int)((2 * hp) % 256)); i++;
                    pData[i] = (byte)((int)((2 * hp) / 256)); i++;
                    break;
                default:
                    pData[i] = (byte)((int)(hp % 256)); i++;
                    pData[i] = (byte)((int)(hp / 256)); i++;
                    break;
            }
            // pData keeps all 50 bytes, so lDataLen (23), not the array length, marks how much is
            // valid.
            Token.pData =  pData;
            Token.lDataLen = i;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Insert(0, Token);
        }
        #endregion

        #region ページプリントトレイラー
        /// <summary>
        /// Puts a PAGE_PRINT_TRAILER token at the front of the list. Its four bytes are 0x0C, then
        /// 1B '3' with twice the configured line spacing.
        /// </summary>
        public void  AddPagePrintTrailerToken(int Station, SENDTOKEN pSendData)
        {
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.PAGE_PRINT_TRAILER;
            Token.TokenParm = 0;
            byte[] pData = new byte[4];
            int i = 0;
            pData[i++] = (byte)0x0C;
            pData[i++] = 0x1B;
            pData[i++] = (byte)'3';
            // The cast keeps only the low eight bits, so spacings up to 127 fit; for example, 30
            // is sent as 60.
            pData[i++] = (byte)((int)(2 * m_pPosPrinter.m_RecLineSpacing));
            Token.pData = pData;
            Token.lDataLen = i;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Insert(0, Token);
        }
        #endregion

        #region 伝票ターンプリントヘッダー
        /// <summary>
        /// Puts one buffer token at index 0, SET_LT_BUFFER when fRotateLeft is false and
        /// SET_RT_BUFFER when it is true. Unlike AddTurnPrintHeaderToken, there is no
        /// END_EMPLINESET token and the list is prepended, not appended. TokenListAllDataSize is
        /// left unchanged.
        /// </summary>
        private void AddTransactionTurnPrintHeaderToken(int Station, bool fRotateLeft, SENDTOKEN pSendData)
        {
            TOKEN Token = new TOKEN();

            if (fRotateLeft == false)
                Token.Token = (int)TNAME.SET_LT_BUFFER;
            else
                Token.Token = (int)TNAME.SET_RT_BUFFER;

            Token.TokenParm = (int)POSTP.STATION_PAGE;
            
            pSendData.TokenList.Insert(0, Token);
        }
        #endregion

        #region トークンリストへの追加:改行返し右寄せ
        private void AddRightToken(SENDTOKEN pSendData)
        {

            // SET_RIGHT is a payload-less marker appended at the end of the list.
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.SET_RIGHT;

            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

        #region トークンリストへの追加:改行付きセンタリング
        private void AddCenterToken(SENDTOKEN pSendData)
        {
            // SET_CENTER is a payload-less marker appended at the end of the list.
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.SET_CENTER;

            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

        #region トークンリストへの追加:改行付きセンタリング取り消し
        private void AddLeftToken(SENDTOKEN pSendData)
        {
            // Appends CANCEL_CENTER, the payload-less token that ends centering; the method name
            // refers to returning to left.
            TOKEN Token = new TOKEN();
            Token.Token = (int)TNAME.CANCEL_CENTER;

            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Add(Token);
        }
        #endregion

#region 伝票ターンプリントトレイラー
        private void AddTurnPrintTrailerToken(int Station, bool fRotateLeft, SENDTOKEN pSendData)
        {
            // Same four bytes as AddPagePrintTrailerToken, but tagged SET_BUFFER_PRINT; it is also
            // inserted at index 0.
            TOKEN Token = new TOKEN();
                Token.Token = (int)TNAME.SET_BUFFER_PRINT;
            byte[] pData = new byte[4];
            int i = 0;
            pData[i++] = (byte)0x0C;
            pData[i++] = 0x1B;
            pData[i++] = (byte)'3';
            pData[i++] = (byte)((int)(2 * m_pPosPrinter.m_RecLineSpacing));
            Token.pData = pData;
            Token.lDataLen = i;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Insert(0, Token);
        }
        #endregion

        #region スタンプダウンロードトークン
        /// <summary>
        /// Builds one SET_DOWNLOADBMP token that stores a bitmap under a two-byte key. It uses a
        /// single 1D 38 4C block holding one or two color planes, and inserts the token at the
        /// front of the list. Width and row bytes are derived from lDataLen and Heights exactly as
        /// in AddRawBitmapToken2.
        /// </summary>
        private void AddStampDownLoadToken(DLLBITIMAGE pBitimage, long StampNo, SENDTOKEN pSendData)
        {
            TOKEN Token;
            byte[] pData = null;            
            long i, j, ii;
            long w, h;
            w = (pBitimage.lDataLen / pBitimage.Heights * 8);
            h = pBitimage.Heights;

            long iBitmapLine;
            iBitmapLine = (w + 7) / 8;	            /*　ビットマップは８ビット単位で印刷する*/
            iBitmapLine = iBitmapLine * h;

            Token = new TOKEN();
            Token.Token = (int)TNAME.SET_DOWNLOADBMP;

            // The buffer size is exact: 18 header bytes plus one plane, or 19 bytes plus two
            // planes when the second plane adds its own 0x32 color byte.
            if (pBitimage.pData2Color == (IntPtr)0)
            {
                pData = new byte[iBitmapLine + 18];
            }
            else
            {
                pData = new byte[iBitmapLine + 18 + iBitmapLine + 1];
            }

            i = 0;
            pData[i++] = 0x1D;
            pData[i++] = 0x38;
            pData[i++] = 0x4C;
            long d;
            // The length counts everything after the four length bytes. For one plane that is 11
            // header bytes plus the data, for two planes 12 plus twice the data. For example,
            // iBitmapLine 600 with one plane gives 611, sent as 99 2 0 0.
            if (pBitimage.pData2Color == (IntPtr)0)
            {
                d = (iBitmapLine + 11) / 1048576 / 16;
                ii = ((iBitmapLine + 11) % 16777216);
            }
            else
            {
                d = (iBitmapLine*2 + 12) / 1048576 / 16;
                ii = ((iBitmapLine*2 + 12) % 16777216);
            }
            j = ii / 65536; 
            ii = ii % 65536;
            long e = ii / 256;
            ii = ii % 256;
            pData[i++] = (Byte)ii;
            pData[i++] = (Byte)e;
            pData[i++] = (Byte)j;
            pData[i++] = (Byte)d;
            pData[i++] = 0x30;   
            pData[i++] = 0x43;   
            pData[i++] = 0x30; /* no */
            // The key is 0x4C 0x31 for STAMPNO.GET. Any other stamp number becomes 0x20 followed
            // by 0x20 plus the number. AddStampDeleteToken builds the same key.
            if (StampNo == (int)STAMPNO.GET)
            {
                pData[i++] = 0x4c;
                pData[i++] = 0x31;
            }
            else
            {
                pData[i++] = 0x20;
                pData[i++] = (byte)(0x20 + (Byte)StampNo);
            }
            // The plane-count byte is 1 or 2, depending on whether a second color buffer is
            // present.
            if (pBitimage.pData2Color == (IntPtr)0)
            {
                pData[i++] = (Byte)0x01;
            }
            else
            {
                pData[i++] = (Byte)0x02;
            }
            pData[i++] = (Byte)(w % 256);
            pData[i++] = (Byte)(w / 256);
            pData[i++] = (Byte)(h % 256);
            pData[i++] = (Byte)(h / 256);

            pData[i++] = 0x31;                      /* Color */
            byte[]	pSend;
            pSend = new byte[pBitimage.lDataLen];
            Marshal.Copy(pBitimage.pData, pSend, 0, pBitimage.lDataLen);
            // As in AddRawBitmapToken2, only iBitmapLine bytes of each copied plane are written,
            // dropping any partial row.
            for (j = 0; j < iBitmapLine; j++)
            {
                pData[i++] = (Byte)pSend[j];
            }
            // The second plane needs its own color byte, 0x32, and iBitmapLine bytes read from
            // pData2Color, which must hold at least lDataLen bytes.
            if (pBitimage.pData2Color != (IntPtr)0)
            {	/*　２色目データ有りの場合はそのデータも送る。*/
                pData[i++] = 0x32;                          /* Color */
                byte[]	pSendColor;
                pSendColor = new byte[pBitimage.lDataLen];
                Marshal.Copy(pBitimage.pData2Color, pSendColor, 0, pBitimage.lDataLen);
                for (j = 0; j < iBitmapLine; j++)
                {
                    pData[i++] = (Byte)pSendColor[j];
                }
            }
            Token.pData = pData;
            Token.lDataLen = i;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Insert(0, Token);
        }
        #endregion

        #region ダウンロード使用ビットマップ消去
        /// <summary>
        /// Builds a nine-byte SET_DELDOWNLOADBMP token and inserts it at the front of the list. In
        /// 1D 28 4C 04 00, the 04 00 counts the four bytes that follow: 0x30, 0x42 and the two-byte
        /// key.
        /// </summary>
        private void AddStampDeleteToken(long StampNo, SENDTOKEN pSendData)
        {
            TOKEN Token;
            byte[] pData = null;
            Token = new TOKEN();
            Token.Token = (int)TNAME.SET_DELDOWNLOADBMP;

            pData = new byte[9];
            long i = 0;
            pData[i++] = 0x1D;
            pData[i++] = 0x28;
            pData[i++] = 0x4C;
            pData[i++] = 0x04;
            pData[i++] = 0x00;
            pData[i++] = 0x30;
            pData[i++] = 0x42;
            if (StampNo == (int)STAMPNO.GET)
            {
                pData[i++] = 0x4c;
                pData[i++] = 0x31;
            }
            else
            {
                pData[i++] = 0x20;
                pData[i++] = (byte)(0x20 + (Byte)StampNo);
            }
            Token.pData = pData;
            Token.lDataLen = i;
            pSendData.TokenListAllDataSize += Token.lDataLen;
            pSendData.TokenList.Insert(0, Token);
        }
        #endregion

        #region ファームウェアのアップデート
        /// <summary>
        /// The firmware file name is stored as its ASCII bytes in a DOWNLOAD_FIRMWARE token at
        /// index 0. Encoding.ASCII turns non-ASCII characters into '?', and a null name throws.
        /// </summary>
        public void AddUpdFirmWToken(string FirmWareFileName, ref SENDTOKEN pSendToken)
        {
            TOKEN tk = new TOKEN();
            tk.Token = (int)TNAME.DOWNLOAD_FIRMWARE;

            tk.pData = Encoding.ASCII.GetBytes(FirmWareFileName);
            tk.lDataLen = tk.pData.Length;
            pSendToken.TokenListAllDataSize = tk.lDataLen;
            pSendToken.TokenList.Insert(0, tk);
        }

        #endregion

#endregion
    }
}
