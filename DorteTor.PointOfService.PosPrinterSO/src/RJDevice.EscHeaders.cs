/*
 * Turns parsed print tokens into the byte sequences the receipt printer receives, and keeps the
 * current print state in ESC_ATTR. The setter methods (line spacing, font size number, letter
 * quality, character set) only copy TokenParm into attr and send nothing. A later header builder
 * (ESCHeader, ESCTurnPrintHeader or ESCNormal) reads those stored values, together with pIni
 * settings and m_pPosPrinter properties, and writes one multi-byte header, so the setters must run
 * before the header is built. Short command methods (alignment, cut, logo, bold, reverse,
 * character size) each write a few bytes into pToken.pData and pToken.lDataLen. An out-of-range
 * parameter gives null pData with length 0, and every int method returns 0.
 */
using System;
using System.Linq;
using Microsoft.PointOfService;
using System.Drawing.Printing;
using System.Xml.Schema;
using NLog;

namespace DorteTor.PointOfService.PosPrinterSO
{
    public partial class RJDevice
    {
        /// <summary>
        /// デバイスタイプ別ESCヘッダの作成
        /// </summary>
        /// <param name="pToken">TOKEN構造体</param>
        /// <param name="attr">ESC属性</param>
        /// <returns></returns>
        private int ESCHeader(TOKEN pToken, ref ESC_ATTR attr)
        {
            // Every call goes to the FP510 builder, so the header always comes from
            // ESCHeader_FP510 whatever device is attached, and the 0 it returns is passed straight
            // back.
            return ESCHeader_FP510(pToken, ref attr);
        }  // ESCHeader
        //------------------------------------------------------------------------------
        //
        //  関数名：ESCHeader_FP410
        //
        //  機能概要：FP410使用時のESCヘッダの作成
        //
        //  引数　：TOKEN構造体、ESC属性
        //  戻り値：ない
        //
        //------------------------------------------------------------------------------
        private int ESCHeader_FP410(TOKEN pToken, ref ESC_ATTR attr)
        {
            // The 256-byte buffer is much larger than needed: this builder writes 28 bytes, or 36
            // when the LineChars prefix is added. Because the whole array is later handed to
            // pToken, readers must use lDataLen and not pData.Length.
            byte[] szBuf = new byte[256];   // 送信バッファ
            int iLength;                    // バイト数(サイズ)

            // Only the decoration flags and the size rates are reset here. fRotate, FontSizeNo,
            // bLineSpacing, CharacterSet and RecLetterQuality keep whatever earlier tokens stored,
            // so the rotation test below still sees the caller's choice.
            ClearAttribute(attr);

            iLength = 0;
            // The eight-byte prefix is written only when the INI LineChars string is exactly "48".
            // Any other value, null included, goes straight to the 27,123 group, and the output is
            // then 28 bytes long.
            if (pIni.LineChars == "48")
            {
                // The two variants differ in two places. With RecLineChars 42, the pair after
                // 29,76 is 30,0 and the pair after 29,87 is 0,2. Otherwise those pairs are 0,0 and
                // 64,2. Read low byte first, that is 30 against 0, and 512 against 576.
                if (m_pPosPrinter.RecLineChars == 42)
                {
                    szBuf[iLength++] = (byte)29;
                    szBuf[iLength++] = (byte)76;
                    szBuf[iLength++] = (byte)30;
                    szBuf[iLength++] = (byte)0;
                    szBuf[iLength++] = (byte)29;
                    szBuf[iLength++] = (byte)87;
                    szBuf[iLength++] = (byte)0;
                    szBuf[iLength++] = (byte)2;
                }
                else
                {
                    szBuf[iLength++] = (byte)29;
                    szBuf[iLength++] = (byte)76;
                    szBuf[iLength++] = (byte)0;
                    szBuf[iLength++] = (byte)0;
                    szBuf[iLength++] = (byte)29;
                    szBuf[iLength++] = (byte)87;
                    szBuf[iLength++] = (byte)64;
                    szBuf[iLength++] = (byte)2;
                }

            }

            //-----------------------
            // もう一度初期化
            //-----------------------
            szBuf[iLength++] = (byte)27;
            // The third byte of this group is 0 when attr.fRotate is false and 1 when it is true.
            // ClearAttribute does not touch fRotate, so the rotation set before the call reaches
            // the printer.
            szBuf[iLength++] = (byte)123;
            if (!attr.fRotate)
            {
                szBuf[iLength++] = (byte)0;
            }
            else
            {
                szBuf[iLength++] = (byte)1;
            }
            //-------------------------
            // (1)印字属性のクリア
            //----------------------------
            szBuf[iLength++] = (byte)27;
            // Each three-byte group in this block ends in 0. Several match the "off" forms of the
            // single commands further down: 27,69,0 is what ESCBold(false) sends, 29,66,0 is what
            // ESCReverse(false) sends, and 29,33,0 is what ESCWHNormal sends. This keeps the
            // printer in line with the flags ClearAttribute has just cleared.
            szBuf[iLength++] = (byte)69;
            szBuf[iLength++] = (byte)0;

            szBuf[iLength++] = (byte)27;
            szBuf[iLength++] = (byte)45;
            szBuf[iLength++] = (byte)0;

            szBuf[iLength++] = (byte)28;
            szBuf[iLength++] = (byte)45;
            szBuf[iLength++] = (byte)0;

            szBuf[iLength++] = (byte)29;
            szBuf[iLength++] = (byte)66;
            szBuf[iLength++] = (byte)0;

            szBuf[iLength++] = (byte)29;
            szBuf[iLength++] = (byte)33;
            szBuf[iLength++] = (byte)0;

            // Unlike the three-byte groups around it, this group is seven bytes long. It is
            // written every time, with no setting or attribute deciding its content.
            szBuf[iLength++] = (byte)29;
            szBuf[iLength++] = (byte)40;
            szBuf[iLength++] = (byte)78;
            szBuf[iLength++] = (byte)2;
            szBuf[iLength++] = (byte)0;
            szBuf[iLength++] = (byte)48;
            szBuf[iLength++] = (byte)49;
            //-------------------------
            // (12)印字向きの指定
            //----------------------------
            szBuf[iLength++] = (byte)27;
            // 27,97,0 is the same sequence ESCLeft sends (0x1b,0x61,0), so the header always ends
            // with left alignment in force.
            szBuf[iLength++] = (byte)97;
            szBuf[iLength++] = (byte)0;
            //----------------------------
            pToken.pData = szBuf;
            pToken.lDataLen = iLength;

            return 0;

        }  // ESCHeader_FP410

        //------------------------------------------------------------------------------
        //
        //  関数名：ESCHeader_FP510
        //
        //  機能概要：FP510使用時のESCヘッダの作成
        //
        //  引数　：TOKEN構造体、ESC属性
        //  戻り値：ない
        //
        //------------------------------------------------------------------------------
        private int ESCHeader_FP510(TOKEN pToken, ref ESC_ATTR attr)
        {
            // The fixed layout below writes 17 bytes, plus 5 more when pIni.IsAsiaLang() is true,
            // so at most 22 of the 256 bytes are used before the copy at the end.
            byte[] szBuf = new byte[256];   // 送信バッファ
            int iLength;                    // バイト数(サイズ)
            byte bNo;

            iLength = 0;
            // The reset comes first but touches none of the fields this header encodes
            // (FontSizeNo, fRotate, bLineSpacing, CharacterSet, RecLetterQuality). Those still
            // hold whatever the setter methods stored earlier.
            ClearAttribute(attr);
            ///////////////////
            szBuf[iLength++] = (byte)30;
            // bNo starts at zero, so only the bits the code sets with |= end up as 1. Bits 0 to 3
            // of this byte therefore always stay 0.
            bNo = 0;

            ////////
            bNo &= unchecked((byte)~(0x3 << 0));
            bNo &= unchecked((byte)~(0x3 << 2));
            // FontSizeNo fills bits 4-5 here and bits 6-7 in the next switch, with the same
            // two-bit code. Whole-byte results: size 1 gives 0x00; size 2 gives 0x50 (bits 4 and
            // 6); size 3 gives 0x50 when IsAsiaLang() is true and 0xA0 (bits 5 and 7) otherwise;
            // any other value, such as 0 or 4, gives 0xF0.
            switch (attr.FontSizeNo)
            {
                case 1:
                    bNo &= unchecked((byte)~(0x3 << 4));
                    break;
                case 2:
                    bNo |= (0x1 << 4);
                    bNo &= unchecked((byte)~(0x1 << 5));
                    break;
                case 3:
                    // For size 3 the language setting decides the code. Asian-language
                    // configurations reuse the size-2 code 01, and all others get code 10.
                    if (pIni.IsAsiaLang())
                    {
                        bNo |= (0x1 << 4);
                        bNo &= unchecked((byte)~(0x1 << 5));
                    }
                    else
                    {
                        bNo &= unchecked((byte)~(0x1 << 4));
                        bNo |= (0x1 << 5);
                    }
                    break;
                default:
                    bNo |= (0x3 << 4);
                    break;
            }
            ////////
            switch (attr.FontSizeNo)
            {
                case 1:
                    bNo &= unchecked((byte)~(0x3 << 6));
                    break;
                case 2:
                    bNo |= (0x1 << 6);
                    bNo &= unchecked((byte)~(0x1 << 7));
                    break;
                case 3:
                    if (pIni.IsAsiaLang())
                    {
                        bNo |= (0x1 << 6);
                        bNo &= unchecked((byte)~(0x1 << 7));
                    }
                    else
                    {
                        bNo &= unchecked((byte)~(0x1 << 6));
                        bNo |= (0x1 << 7);
                    }
                    break;
                default:
                    bNo |= (0x3 << 6);
                    break;
            }
            // This is the only byte FontSizeNo affects. The setter ESCFontSizeNo stores the value
            // without any range check, so out-of-range numbers arrive here and take the default
            // branch.
            szBuf[iLength++] = bNo;
            //////////////
            bNo = 0;
            bNo &= unchecked((byte)~(0x3 << 0));
            bNo &= unchecked((byte)~(0x1 << 2));
            bNo &= unchecked((byte)~(0x1 << 3));

            // Bit 5 follows attr.fRotate: 0x20 when rotated, nothing when not.
            if (!attr.fRotate)
            {
                bNo &= unchecked((byte)~(1 << 5));
            }
            else
            {
                bNo |= (0x1 << 5);
            }
            bNo &= unchecked((byte)~(1 << 6));

            // Bit 7 is set for any ExtensionFont value other than the string "0", null included.
            // Example: rotated with ExtensionFont "1" gives 0xA0, and unrotated with "0" gives
            // 0x00.
            if (pIni.ExtensionFont == "0")
            {
                bNo &= unchecked((byte)~(1 << 7));
            }
            else
            {
                bNo |= (0x1 << 7);
            }
            // The line-spacing byte that follows is twice attr.bLineSpacing, cast to byte. A
            // stored spacing of 12 is sent as 24, and values above 127 wrap: 130 becomes 260,
            // which is sent as 4.
            szBuf[iLength++] = bNo;  // フォント変換、n0、印字向き、ハイフネーションを指定
            /////////
            szBuf[iLength++] = (byte)(2 * attr.bLineSpacing); //行間
            /////////
            bNo = 0;
            // First character-set byte: 932 gives 0x08 and 949 gives 0x0D. Every other value,
            // listed in the switch or not, gives 0.
            switch (attr.CharacterSet)
            {
                case 932://日本語
                    bNo = (byte)0x8;
                    break;
                case 949: //韓国語
                    bNo = (byte)0xd;
                    break;
                case 874: //タイ語
                    bNo = (byte)0;
                    break;
                case 103:
                    bNo = (byte)0x0;
                    break;
                case 936: //簡体字
                    bNo = (byte)0x0;
                    break;
                case 950: //繁体字
                    bNo = (byte)0x0;
                    break;
                default:
                    bNo = (byte)0x0;
                    break;

            }
            // The two character-set bytes go out one after the other. Both are read from
            // attr.CharacterSet as ESCCharacterSet stored it.
            szBuf[iLength++] = bNo;
            //////////////
            bNo = 0;
            // This switch maps the character set to a second table value. It has no default
            // branch, so an unlisted set leaves bNo at 0, the same byte 437, 936 and 950 produce.
            // 932 and 949 both give 1 here and differ only in the first byte (0x08 against 0x0D).
            switch (attr.CharacterSet)
            {
                case 101:
                    //UNICODE(UTF-8)
                    bNo = (byte)254;
                    break;
                case 437:
                    bNo = (byte)0;
                    break;
                case 850://Multilingual
                    bNo = (byte)2;
                    break;
                case 852://1250 Latin2
                    bNo = (byte)18;
                    break;
                case 858://Euro
                    bNo = (byte)19;
                    break;
                case 860://Portuguese
                    bNo = (byte)3;
                    break;
                case 863://Canadian-French
                    bNo = (byte)4;
                    break;
                case 865://Nordic
                    bNo = (byte)5;
                    break;
                case 866://Cyrillic#2
                    bNo = (byte)17;
                    break;
                case 932:
                    bNo = (byte)1;
                    break;
                case 998:
                    bNo = (byte)255;
                    break;
                case 1252:
                    bNo = (byte)16;
                    break;
                case 857:
                    bNo = (byte)8;
                    break;
                case 103:
                    bNo = (byte)26;
                    break;
                case 864:
                    bNo = (byte)40;
                    break;
                case 851:
                    bNo = (byte)249;
                    break;
                case 869:
                    bNo = (byte)250;
                    break;
                case 102:
                    bNo = (byte)253;
                    break;
                case 28592:
                    bNo = (byte)251;
                    break;
                case 28597:
                    bNo = (byte)252;
                    break;
                case 949:
                    bNo = (byte)1;
                    break;
                case 874:
                    bNo = (byte)248;
                    break;
                case 936:
                    bNo = (byte)0;
                    break;
                case 950:
                    bNo = (byte)0;
                    break;
                case 1258:
                    bNo = (byte)247;
                    break;
            }
            // The table value is written unchanged. Values such as 254 or 247 fit in a byte
            // without wrapping.
            szBuf[iLength++] = bNo;
            //////////////
            bNo = 0;

            // A single zero byte always follows the two character-set bytes in this builder.
            szBuf[iLength++] = bNo;  // 照合文字列

            // Four-byte width field, chosen by device name. If m_SemaphoreDeviceName contains any
            // of the four FP32L names (an ordinal, case-sensitive test), the width comes from
            // RecLineWidth. A null device name would throw before any of the branches below is
            // reached.
            if (m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LSER")
                || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LPAR")
                || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LLAN")
                || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LUSB")
                )
            {
                // Two zero bytes, then RecLineWidth split low byte first. For example, 576 (0x240)
                // is sent as 0x40, 0x02, and any bits above 16 are dropped.
                szBuf[iLength++] = (byte)0x00;
                szBuf[iLength++] = (byte)0x00;
                szBuf[iLength++] = (byte)m_pPosPrinter.RecLineWidth;
                szBuf[iLength++] = (byte)(m_pPosPrinter.RecLineWidth >> 8);
            }
            else
            {
                // Otherwise the INI LineChars string picks fixed bytes in the same low-high
                // layout. "53" gives 0x80,0x02 (640), "48" gives 0x40,0x02 (576), "42" gives
                // 0x00,0x02 (512), "36" gives 180,1 (436), "35" gives 164,1 (420), "30" gives
                // 104,1 (360), and any other value, null included, gives 128,1 (384).
                if (pIni.LineChars == "53")
                {
                    szBuf[iLength++] = (byte)0x00;
                    szBuf[iLength++] = (byte)0x00;
                    szBuf[iLength++] = (byte)0x80;
                    szBuf[iLength++] = (byte)0x02;
                }
                else if (pIni.LineChars == "48")
                {
                    // With LineChars "48" and RecLineChars 42, the first byte becomes 30 and the
                    // last two give 512. These are the same 30 and 0,2 values ESCHeader_FP410
                    // writes for this case.
                    if (m_pPosPrinter.RecLineChars == 42)
                    {
                        szBuf[iLength++] = (byte)(unchecked((byte)30));
                        szBuf[iLength++] = (byte)0x0;
                        szBuf[iLength++] = (byte)0x0;
                        szBuf[iLength++] = (byte)0x2;

                    }
                    else
                    {
                        szBuf[iLength++] = (byte)0x0;
                        szBuf[iLength++] = (byte)0x0;
                        szBuf[iLength++] = (byte)0x40;
                        szBuf[iLength++] = (byte)0x2;
                    }

                }
                else if (pIni.LineChars == "42")   //値を明示的に入力する
                {
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x2;
                }
                //　更に控除し値が大きな製品のためにLC[SPACE]フォーマット追加
                else if (pIni.LineChars == "36")   //値を明示的に入力する  
                {   //276.6mm
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)180;
                    szBuf[iLength++] = (byte)1;
                }
                else if (pIni.LineChars == "35")   //値を明示的に入力する  
                {   //265mm
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)164;
                    szBuf[iLength++] = (byte)1;
                }
                else if (pIni.LineChars == "30")   //値を明示的に入力する  
                {   //230mm
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)104;
                    szBuf[iLength++] = (byte)1;
                }
                else
                {
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)128;
                    szBuf[iLength++] = (byte)1;
                }
            }
            //////////////
            szBuf[iLength++] = (byte)0x1b;
            szBuf[iLength++] = (byte)0x20;
            // int.Parse throws FormatException for non-numeric text and ArgumentNullException for
            // null, so the header is not built. Values above 255 wrap in the byte cast (256 is
            // sent as 0), and a negative value such as -1 is sent as 255.
            szBuf[iLength++] = (byte)int.Parse(pIni.AnkCharsSpacing); //文字間隔
            //////////////
            if (attr.RecLetterQuality) // 縁取り有
            {
                // Smoothing only counts when attr.RecLetterQuality is true. The last byte is 3 for
                // "2", 1 for "1" and 0 for any other string. The three-byte 0x1d,0x62 group is
                // written in every case.
                if (pIni.Smoothing == "2")
                {
                    szBuf[iLength++] = (byte)0x1d;
                    szBuf[iLength++] = (byte)0x62;
                    szBuf[iLength++] = (byte)0x3;
                }
                else if (pIni.Smoothing == "1")
                {
                    szBuf[iLength++] = (byte)0x1d;
                    szBuf[iLength++] = (byte)0x62;
                    szBuf[iLength++] = (byte)0x1;
                }
                else
                {
                    szBuf[iLength++] = (byte)0x1d;
                    szBuf[iLength++] = (byte)0x62;
                    szBuf[iLength++] = (byte)0;
                }
            }
            else
            {
                // Without letter quality the group is still sent, with 0, so the Smoothing setting
                // has no effect.
                szBuf[iLength++] = (byte)0x1d;
                szBuf[iLength++] = (byte)0x62;
                szBuf[iLength++] = (byte)0;
            }
            // This five-byte tail is added only for Asian-language configurations. Without it the
            // header ends at the 0x1d,0x62 group, 17 bytes in all.
            if (pIni.IsAsiaLang())
            {
                // 949 sends 0x1c,0x43,2 then 0x1c,0x2e. 936 and 950 send 0x1c,0x43,2 then
                // 0x1c,0x26. Every other set, 103 and 874 included, sends 0x1c,0x43,0 then
                // 0x1c,0x2e.
                switch (attr.CharacterSet)
                {
                    case 949://韓国語
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x43;
                        szBuf[iLength++] = (byte)0x2;
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x2e;
                        break;
                    case 936://簡体字
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x43;
                        szBuf[iLength++] = (byte)0x2;
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x26;
                        break;
                    case 950://繁体字
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x43;
                        szBuf[iLength++] = (byte)0x2;
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x26;
                        break;
                    case 103:
                    case 874: //タイ語
                    default: //それ以外
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x43;
                        szBuf[iLength++] = (byte)0x00;
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x2e;
                        break;
                }
            }

            // Unlike the other header builders, this one copies only the written bytes into a new
            // array. pData.Length therefore equals lDataLen (17 or 22), and the 256-byte work
            // buffer is not kept.
            pToken.pData = new byte[iLength];
            Array.Copy(szBuf, 0, pToken.pData, 0, iLength);
            pToken.lDataLen = iLength;

            return 0;

        }  // ESCHeader_FP510

        //------------------------------------------------------------------------------
        //
        //  関数名：ClearAttribute
        //
        //  機能概要：文字属性の初期化
        //
        //  引数　：ESC属性
        //  戻り値：ない
        //
        //------------------------------------------------------------------------------
        private void ClearAttribute(ESC_ATTR attr)
        {
            // Sets the per-character decorations to off and both size rates to 1, the values the
            // header builders start from. Station, rotation, font size number, spacing, character
            // set and quality are not changed.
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
        }  // ClearAttribute
        //------------------------------------------------------------------------------
        //
        //  関数名：ESCLineSpacing
        //
        //  機能概要：改行ピッチ設定
        //
        //  引数　：TOKEN構造体、ESC属性
        //  戻り値：ない
        //
        //------------------------------------------------------------------------------
        private int ESCLineSpacing(TOKEN pToken, ref ESC_ATTR attr)
        {
            // Stores only the low byte of TokenParm (300 becomes 44) and sends nothing; pData is
            // left as it is. The header builders read it later: doubled in ESCHeader_FP510, and in
            // ESCNormal unless a turned layout flag is set; unchanged in ESCTurnPrintHeader.
            attr.bLineSpacing = (byte)pToken.TokenParm;

            return 0;
        }  // ESCLineSpacing

        /// <summary>
        /// 右90度回転時限定の行送り
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCTurnLineSpacing(TOKEN pToken, ref ESC_ATTR attr)
        {
            // Writes the same field as ESCLineSpacing. Whether the value is doubled is decided
            // only by the header builder that reads it later.
            attr.bLineSpacing= (byte)pToken.TokenParm;
            return 0;
        } // ESCTurnLineSpacing

        /// <summary>
        /// 指定番号のフォントポインタを保存
        /// </summary>
        /// <param name="pToken">TOKEN</param>
        /// <param name="attr">ESC属性</param>
        /// <returns>0:処理成功</returns>
        private int ESCFontSizeNo(TOKEN pToken, ref ESC_ATTR attr)
        {
            // Stored with no range check. The header builders give 1, 2 and 3 their own codes and
            // turn any other value, including 0 and negatives, into the both-bits-set code.
            attr.FontSizeNo = pToken.TokenParm;
            return 0;
        } // ESCFontSizeNo

        //------------------------------------------------------------------------------
        //
        //  関数名：ESCRecLetterQuality
        //
        //  機能概要：印字文字品質指定
        //
        //  引数　：TOKEN構造体、ESC属性
        //  戻り値：なし
        //
        //------------------------------------------------------------------------------
        private int ESCRecLetterQuality(TOKEN pToken, ref ESC_ATTR attr)
        {
            // Any nonzero TokenParm, negative values included, turns quality on. This flag chooses
            // the smoothing byte in every header and the last two bytes of ESCBitmap.
            attr.RecLetterQuality = (pToken.TokenParm != 0);
            return 0;
        }

        /// <summary>
        /// 文字セット変更
        /// </summary>
        /// <param name="pToken">pToken.TokenParmにitem.command.codeを入れておいたt</param>
        /// <param name="attr">ESC属性</param>
        /// <returns></returns>
        private int ESCCharacterSet(TOKEN pToken, ref ESC_ATTR attr)
        {
            // Stored without checks. An unlisted code page later gives 0 in both character-set
            // bytes and, in Asian-language configurations, the default five-byte tail.
            attr.CharacterSet = pToken.TokenParm;
            return 0;
        }

        /// <summary>
        /// 回転印字時のヘッダを作成する
        /// </summary>
        /// <param name="pToken">TOKEN</param>
        /// <param name="attr">ESC属性</param>
        /// <returns></returns>
        private int ESCTurnPrintHeader(TOKEN pToken, ref ESC_ATTR attr)
        {
            // This header writes between 17 and 31 bytes: 17 fixed, plus 5 for the Asian tail and
            // 9 for the multifont group.
            byte[] szBuf = new byte[256];   // 送信バッファ
            int iLength;                    // バイト数(サイズ)
            byte bNo;

            iLength = 0;
            ClearAttribute(attr);
            ///////////////////
            szBuf[iLength++] = (byte)30;
            bNo = 0;

            ////////
            bNo &= unchecked((byte)~(0x3 << 0));
            bNo &= unchecked((byte)~(0x3 << 2));
            // These two switches must stay the same as those in ESCHeader_FP510 and ESCNormal,
            // since all three encode FontSizeNo the same way (for example, size 2 gives 0x50).
            switch (attr.FontSizeNo)
            {
                case 1:
                    bNo &= unchecked((byte)~(0x3 << 4));
                    break;
                case 2:
                    bNo |= (0x1 << 4);
                    bNo &= unchecked((byte)~(0x1 << 5));
                    break;
                case 3:
                    if (pIni.IsAsiaLang())
                    {
                        bNo |= (0x1 << 4);
                        bNo &= unchecked((byte)~(0x1 << 5));
                    }
                    else // その他の言語はフォントサイズ3と4が逆となっている
                    {
                        bNo &= unchecked((byte)~(0x1 << 4));
                        bNo |= (0x1 << 5);
                    }
                    break;
                default:
                    bNo |= (0x3 << 4);
                    break;
            }
            ////////
            switch (attr.FontSizeNo)
            {
                case 1:
                    bNo &= unchecked((byte)~(0x3 << 6));
                    break;
                case 2:
                    bNo |= (0x1 << 6);
                    bNo &= unchecked((byte)~(0x1 << 7));
                    break;
                case 3:
                    if (pIni.IsAsiaLang())
                    {
                        bNo |= (0x1 << 6);
                        bNo &= unchecked((byte)~(0x1 << 7));
                    }
                    else
                    {
                        bNo &= unchecked((byte)~(0x1 << 6));
                        bNo |= (0x1 << 7);
                    }
                    break;
                default:
                    bNo |= (0x3 << 6);
                    break;
            }
            // The finished font-size byte. Size 3 gives 0x50 or 0xA0 depending on IsAsiaLang().
            szBuf[iLength++] = bNo;
            //////////////
            bNo = 0;
            bNo &= unchecked((byte)~(0x3 << 0));
            bNo &= unchecked((byte)~(0x1 << 2));
            bNo &= unchecked((byte)~(0x1 << 3));

            // Only bit 5 can be set in this byte, so it is 0x20 when rotated and 0x00 otherwise.
            // ExtensionFont is never read here, unlike in ESCHeader_FP510.
            if (!attr.fRotate)
            {
                bNo &= unchecked((byte)~(1 << 5));
            }
            else
            {
                bNo |= (0x1 << 5);
            }
            //Erosion and expansion (should be always OFF)
            bNo &= unchecked((byte)~(1 << 6));
            //ExtensionFontの廃止
            bNo &= unchecked((byte)~(1 << 7));
            // The spacing byte that follows is attr.bLineSpacing as stored, with no doubling: 12
            // is sent as 12.
            szBuf[iLength++] = bNo;  // フォント変換、n0、印字向き、ハイフネーションを指定
            /////////
            szBuf[iLength++] = (byte)(attr.bLineSpacing);
            /////////
            bNo = 0;
            // Same first character-set mapping as ESCHeader_FP510: 932 gives 0x08, 949 gives 0x0D,
            // anything else gives 0.
            switch (attr.CharacterSet)
            {
                case 932: //日本語
                    bNo = (byte)0x8;
                    break;
                case 949: //韓国語
                    bNo = (byte)0xd;
                    break;
                case 874: //タイ語
                    bNo = (byte)0x0;
                    break;
                case 103:
                    bNo = (byte)0x0;
                    break;
                case 936: //簡体字
                    bNo = (byte)0x0;
                    break;
                case 950: //繁体字
                    bNo = (byte)0x0;
                    break;
                default:
                    bNo = (byte)0x0;
                    break;

            }
            szBuf[iLength++] = bNo;
            //////////////
            bNo = 0;
            // This table repeats the ESCHeader_FP510 table value for value, with unlisted sets
            // left at 0. A new code page must be added to all three copies.
            switch (attr.CharacterSet)
            {
                case 101:
                    //UNICODE(UTF-8)
                    bNo = (byte)254;
                    break;
                case 437:
                    bNo = (byte)0;
                    break;
                case 850://Multilingual
                    bNo = (byte)2;
                    break;
                case 852://1250 Latin2
                    bNo = (byte)18;
                    break;
                case 858://Euro
                    bNo = (byte)19;
                    break;
                case 860://Portuguese
                    bNo = (byte)3;
                    break;
                case 863://Canadian-French
                    bNo = (byte)4;
                    break;
                case 865://Nordic
                    bNo = (byte)5;
                    break;
                case 866://Cyrillic#2
                    bNo = (byte)17;
                    break;
                case 932:
                    bNo = (byte)1;
                    break;
                case 998:
                    bNo = (byte)255;
                    break;
                case 1252:
                    bNo = (byte)16;
                    break;
                case 857:
                    bNo = (byte)8;
                    break;
                case 103:
                    bNo = (byte)26;
                    break;
                case 864:
                    bNo = (byte)40;
                    break;
                case 851:
                    bNo = (byte)249;
                    break;
                case 869:
                    bNo = (byte)250;
                    break;
                case 102:
                    bNo = (byte)253;
                    break;
                case 28592:
                    bNo = (byte)251;
                    break;
                case 28597:
                    bNo = (byte)252;
                    break;
                case 949:
                    bNo = (byte)1;
                    break;
                case 874:
                    bNo = (byte)248;
                    break;
                case 936:
                    bNo = (byte)0;
                    break;
                case 950:
                    bNo = (byte)0;
                    break;
                case 1258:
                    bNo = (byte)247;
                    break;
            }
            szBuf[iLength++] = bNo;
            //////////////
            bNo = 0;

            szBuf[iLength++] = bNo;  // 照合文字列

            // Same width rules as ESCHeader_FP510. string.Equals compares the LineChars text the
            // same way == does, so the results are the same, with null falling to the 128,1
            // default.
            if (m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LSER")
                || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LPAR")
                || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LLAN")
                || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LUSB")
                )
            {
                szBuf[iLength++] = (byte)0x00;
                szBuf[iLength++] = (byte)0x00;
                szBuf[iLength++] = (byte)m_pPosPrinter.RecLineWidth;
                szBuf[iLength++] = (byte)(m_pPosPrinter.RecLineWidth >> 8);
            }
            else
            {
                if (string.Equals(pIni.LineChars, "53"))
                {
                    szBuf[iLength++] = (byte)0x00;
                    szBuf[iLength++] = (byte)0x00;
                    szBuf[iLength++] = (byte)0x80;
                    szBuf[iLength++] = (byte)0x02;
                }
                else if (string.Equals(pIni.LineChars, "48"))
                {
                    // The RecLineChars 42 case again puts 30 in the first byte and 0,2 in the last
                    // two.
                    if (m_pPosPrinter.RecLineChars == 42)
                    {
                        szBuf[iLength++] = (byte)(unchecked((byte)30));
                        szBuf[iLength++] = (byte)0x0;
                        szBuf[iLength++] = (byte)0x0;
                        szBuf[iLength++] = (byte)0x2;

                    }
                    else
                    {
                        szBuf[iLength++] = (byte)0x0;
                        szBuf[iLength++] = (byte)0x0;
                        szBuf[iLength++] = (byte)0x40;
                        szBuf[iLength++] = (byte)0x2;
                    }
                }
                else if (string.Equals(pIni.LineChars, "42"))   //値を明示的に入力する
                {
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x2;
                }
                //　更に控除し値が大きな製品のためにLC[SPACE]フォーマット追加
                else if (string.Equals(pIni.LineChars, "36"))   //値を明示的に入力する  
                {   //276.6mm
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)180;
                    szBuf[iLength++] = (byte)1;
                }
                else if ((pIni.LineChars == "35"))   //値を明示的に入力する  
                {   //265mm
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)164;
                    szBuf[iLength++] = (byte)1;
                }
                else if ((pIni.LineChars == "30"))   //値を明示的に入力する  
                {   //230mm
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)104;
                    szBuf[iLength++] = (byte)1;
                }
                else
                {
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)128;
                    szBuf[iLength++] = (byte)1;
                }
            }
            //////////////
            szBuf[iLength++] = (byte)0x1b;
            szBuf[iLength++] = (byte)0x20;
            // The spacing is doubled here: "3" is sent as 6, and values from 128 to 255 wrap in
            // the byte cast (130 becomes 4). Parsing failures throw just as in ESCHeader_FP510.
            szBuf[iLength++] = (byte)(int.Parse(pIni.AnkCharsSpacing) * 2);
            //////////////
            if (pIni.IsAsiaLang())
            {
                // The Asian-language tail uses the same three cases as the other builders. In this
                // header it comes before the multifont and smoothing groups.
                switch (attr.CharacterSet)
                {
                    case 949://韓国語
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x43;
                        szBuf[iLength++] = (byte)0x2;
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x2e;
                        break;
                    case 936://簡体字
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x43;
                        szBuf[iLength++] = (byte)0x2;
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x26;
                        break;
                    case 950://繁体字
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x43;
                        szBuf[iLength++] = (byte)0x2;
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x26;
                        break;
                    case 103:
                    case 874: //タイ語
                    default: //それ以外
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x43;
                        szBuf[iLength++] = (byte)0x00;
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x2e;
                        break;
                }
            }
            // When fFuncMultifont is on, nine more bytes follow. 0x1b,0x34,0 and 0x1b,0x35,0 are
            // followed by 0x1b,0x6b with the class field m_FontNo, so the font number sent is
            // whatever m_FontNo holds when this method runs.
            if (pIni.fFuncMultifont)
            {
                szBuf[iLength++] = 0x1b;
                szBuf[iLength++] = 0x34;
                szBuf[iLength++] = 0;

                szBuf[iLength++] = 0x1b;
                szBuf[iLength++] = 0x35;
                szBuf[iLength++] = 0;

                szBuf[iLength++] = 0x1b;
                szBuf[iLength++] = 0x6b;
                szBuf[iLength++] = m_FontNo;
            }
            // Same smoothing choice as the other builders (3, 1 or 0), written last in this
            // header.
            if (attr.RecLetterQuality) // 縁取り有
            {
                if (pIni.Smoothing == "2")
                {
                    szBuf[iLength++] = 0x1d;
                    szBuf[iLength++] = 0x62;
                    szBuf[iLength++] = 0x3;
                }
                else if (pIni.Smoothing == "1")
                {
                    szBuf[iLength++] = 0x1d;
                    szBuf[iLength++] = 0x62;
                    szBuf[iLength++] = 0x1;
                }
                else
                {
                    szBuf[iLength++] = 0x1d;
                    szBuf[iLength++] = 0x62;
                    szBuf[iLength++] = 0;
                }
            }
            else
            {
                szBuf[iLength++] = 0x1d;
                szBuf[iLength++] = 0x62;
                szBuf[iLength++] = 0;
            }
            // The full 256-byte buffer is handed over, and lDataLen (17 to 31) marks how much of
            // it is valid.
            pToken.pData = szBuf;
            pToken.lDataLen = iLength;

            return 0;
        } // ESCTurnPrintHeader

        /// <summary>
        /// 通常のヘッダ
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCNormal(TOKEN pToken, ref ESC_ATTR attr)
        {
            // Writes between 14 and 25 bytes. There is no character-spacing group, so
            // AnkCharsSpacing is not read and cannot throw here.
            byte[] szBuf = new byte[256];   // 送信バッファ
            int iLength;                    // バイト数(サイズ)
            byte bNo;

            // Resets the same fields ClearAttribute does, but directly through the ref parameter.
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

            iLength = 0;

            ///////////////////
            szBuf[iLength++] = 0x1e;
            // The 0x1e just written is the decimal 30 that the other builders start with, so all
            // three headers share the same lead byte and field order.
            bNo = 0;

            ////////
            bNo &= unchecked((byte)~(0x3 << 0));
            bNo &= unchecked((byte)~(0x3 << 2));
            // The same FontSizeNo encoding as the other headers: size 1 gives 0x00, size 2 gives
            // 0x50, size 3 gives 0x50 or 0xA0, and anything else gives 0xF0.
            switch (attr.FontSizeNo)
            {
                case 1:
                    bNo &= unchecked((byte)~(0x3 << 4));
                    break;
                case 2:
                    bNo |= (0x1 << 4);
                    bNo &= unchecked((byte)~(0x1 << 5));
                    break;
                case 3:
                    if (pIni.IsAsiaLang())
                    {
                        bNo |= (0x1 << 4);
                        bNo &= unchecked((byte)~(0x1 << 5));
                    }
                    else // その他の言語はフォントサイズ3と4が逆となっている
                    {
                        bNo &= unchecked((byte)~(0x1 << 4));
                        bNo |= (0x1 << 5);
                    }
                    break;
                default:
                    bNo |= (0x3 << 4);
                    break;
            }
            ////////
            switch (attr.FontSizeNo)
            {
                case 1:
                    bNo &= unchecked((byte)~(0x3 << 6));
                    break;
                case 2:
                    bNo |= (0x1 << 6);
                    bNo &= unchecked((byte)~(0x1 << 7));
                    break;
                case 3:
                    if (pIni.IsAsiaLang())
                    {
                        bNo |= (0x1 << 6);
                        bNo &= unchecked((byte)~(0x1 << 7));
                    }
                    else
                    {
                        bNo &= unchecked((byte)~(0x1 << 6));
                        bNo |= (0x1 << 7);
                    }
                    break;
                default:
                    bNo |= (0x3 << 6);
                    break;
            }
            szBuf[iLength++] = bNo;
            //////////////
            bNo = 0;
            bNo &= unchecked((byte)~(0x3 << 0));
            bNo &= unchecked((byte)~(0x1 << 2));
            bNo &= unchecked((byte)~(0x1 << 3));

            // Bit 5 for rotation only, with bits 6 and 7 cleared, so this byte is 0x20 or 0x00, as
            // in ESCTurnPrintHeader.
            if (!attr.fRotate)
            {
                bNo &= unchecked((byte)~(1 << 5));
            }
            else
            {
                bNo |= (0x1 << 5);
            }
            bNo &= unchecked((byte)~(1 << 6));

            bNo &= unchecked((byte)~(1 << 7));
            szBuf[iLength++] = bNo;  // フォント変換、n0、印字向き、ハイフネーションを指定
            /////////
            if (attr.isTurnRightOrLeft || attr.isTranAndRotate90)
            {
                // Turned layouts (isTurnRightOrLeft or isTranAndRotate90) send bLineSpacing
                // unchanged, as ESCTurnPrintHeader does.
                szBuf[iLength++] = (byte)(attr.bLineSpacing);
            }
            else
            {
                // All other layouts double it, as ESCHeader_FP510 does: 12 is sent as 24, and
                // values above 127 wrap.
                szBuf[iLength++] = (byte)(2 * attr.bLineSpacing);
            }
            /////////
            bNo = 0;
            switch (attr.CharacterSet)
            {
                case 932: //日本語
                    bNo = (byte)0x8;
                    break;
                case 949: //韓国語
                    bNo = (byte)0xd;
                    break;
                case 874: //タイ語
                    bNo = (byte)0x0;
                    break;
                case 103:
                    bNo = (byte)0x0;
                    break;
                case 936: //簡体字
                    bNo = (byte)0x0;
                    break;
                case 950: //繁体字
                    bNo = (byte)0x0;
                    break;
                default:
                    bNo = (byte)0x0;
                    break;

            }
            szBuf[iLength++] = bNo;
            //////////////
            bNo = 0;
            // The same second character-set table as in the other two builders. Unlisted sets give
            // 0.
            switch (attr.CharacterSet)
            {
                case 101:
                    //UNICODE(UTF-8)
                    bNo = (byte)254;
                    break;
                case 437:
                    bNo = (byte)0;
                    break;
                case 850://Multilingual
                    bNo = (byte)2;
                    break;
                case 852://1250 Latin2
                    bNo = (byte)18;
                    break;
                case 858://Euro
                    bNo = (byte)19;
                    break;
                case 860://Portuguese
                    bNo = (byte)3;
                    break;
                case 863://Canadian-French
                    bNo = (byte)4;
                    break;
                case 865://Nordic
                    bNo = (byte)5;
                    break;
                case 866://Cyrillic#2
                    bNo = (byte)17;
                    break;
                case 932:
                    bNo = (byte)1;
                    break;
                case 998:
                    bNo = (byte)255;
                    break;
                case 1252:
                    bNo = (byte)16;
                    break;
                case 857:
                    bNo = (byte)8;
                    break;
                case 103:
                    bNo = (byte)26;
                    break;
                case 864:
                    bNo = (byte)40;
                    break;
                case 851:
                    bNo = (byte)249;
                    break;
                case 869:
                    bNo = (byte)250;
                    break;
                case 102:
                    bNo = (byte)253;
                    break;
                case 28592:
                    bNo = (byte)251;
                    break;
                case 28597:
                    bNo = (byte)252;
                    break;
                case 949:
                    bNo = (byte)1;
                    break;
                case 874:
                    bNo = (byte)248;
                    break;
                case 936:
                    bNo = (byte)0;
                    break;
                case 950:
                    bNo = (byte)0;
                    break;
                case 1258:
                    bNo = (byte)247;
                    break;
            }
            szBuf[iLength++] = bNo;
            //////////////
            bNo = 0;

            szBuf[iLength++] = bNo;  // 照合文字列

            // The test is the negation of the one in the other builders, so the LineChars table
            // comes first and the RecLineWidth branch is the else. The bytes produced for each
            // case are the same.
            if (!(m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LSER")
                || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LPAR")
                || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LLAN")
                || m_pPosPrinter.m_SemaphoreDeviceName.Contains("FP32LUSB")
                ))

            {
                if (string.Equals(pIni.LineChars, "53"))
                {
                    szBuf[iLength++] = 0x00;
                    szBuf[iLength++] = 0x00;
                    szBuf[iLength++] = 0x80;
                    szBuf[iLength++] = 0x02;
                }
                else if (string.Equals(pIni.LineChars, "48"))
                {
                    // The LineChars "48" case with RecLineChars 42 again writes 30, 0, 0, 2.
                    if (m_pPosPrinter.RecLineChars == 42)
                    {
                        szBuf[iLength++] = (byte)(unchecked((byte)30));
                        szBuf[iLength++] = (byte)0x0;
                        szBuf[iLength++] = (byte)0x0;
                        szBuf[iLength++] = (byte)0x2;

                    }
                    else
                    {
                        szBuf[iLength++] = 0x0;
                        szBuf[iLength++] = 0x0;
                        szBuf[iLength++] = 0x40;
                        szBuf[iLength++] = 0x2;
                    }

                }
                else if(string.Equals(pIni.LineChars, "42"))   //値を明示的に入力する
                {
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x2;
                }
                //　更に控除し値が大きな製品のためにLC[SPACE]フォーマット追加
                else if (string.Equals(pIni.LineChars, "36"))   //値を明示的に入力する  
                {   //276.6mm
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)180;
                    szBuf[iLength++] = (byte)1;
                }
                else if ((pIni.LineChars == "35"))   //値を明示的に入力する  
                {   //265mm
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)164;
                    szBuf[iLength++] = (byte)1;
                }
                else if ((pIni.LineChars == "30"))   //値を明示的に入力する  
                {   //230mm
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)104;
                    szBuf[iLength++] = (byte)1;
                }
                else
                {
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)0x0;
                    szBuf[iLength++] = (byte)128;
                    szBuf[iLength++] = (byte)1;
                }
            }
            else
            {
                // FP32L devices again send two zero bytes, then RecLineWidth low byte and high
                // byte.
                szBuf[iLength++] = 0x00;
                szBuf[iLength++] = 0x00;
                szBuf[iLength++] = (byte)m_pPosPrinter.RecLineWidth;
                szBuf[iLength++] = (byte)(m_pPosPrinter.RecLineWidth >> 8);
            }
            // The multifont group here is only six bytes. It lacks the 0x1b,0x6b pair, so this
            // header never sends m_FontNo.
            if (pIni.fFuncMultifont)
            {
                szBuf[iLength++] = 0x1b;
                szBuf[iLength++] = 0x34;
                szBuf[iLength++] = 0;

                szBuf[iLength++] = 0x1b;
                szBuf[iLength++] = 0x35;
                szBuf[iLength++] = 0;
            }
            //////////////
            if (attr.RecLetterQuality) // 縁取り有
            {
                // Smoothing 3, 1 or 0 as in the other builders. It comes before the Asian tail
                // here, not after it as in ESCTurnPrintHeader.
                if (pIni.Smoothing == "2")
                {
                    szBuf[iLength++] = 0x1d;
                    szBuf[iLength++] = 0x62;
                    szBuf[iLength++] = 0x3;
                }
                else if (pIni.Smoothing == "1")
                {
                    szBuf[iLength++] = 0x1d;
                    szBuf[iLength++] = 0x62;
                    szBuf[iLength++] = 0x1;
                }
                else
                {
                    szBuf[iLength++] = 0x1d;
                    szBuf[iLength++] = 0x62;
                    szBuf[iLength++] = 0;
                }
            }
            else
            {
                szBuf[iLength++] = 0x1d;
                szBuf[iLength++] = 0x62;
                szBuf[iLength++] = 0;
            }
            if (pIni.IsAsiaLang())
            {
                // The five-byte tail for Asian-language configurations, with the same three
                // outcomes as in the other builders.
                switch (attr.CharacterSet)
                {
                    case 949://韓国語
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x43;
                        szBuf[iLength++] = (byte)0x2;
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x2e;
                        break;
                    case 936://簡体字
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x43;
                        szBuf[iLength++] = (byte)0x2;
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x26;
                        break;
                    case 950://繁体字
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x43;
                        szBuf[iLength++] = (byte)0x2;
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x26;
                        break;
                    case 103:
                    case 874: //タイ語
                    default: //それ以外
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x43;
                        szBuf[iLength++] = (byte)0x00;
                        szBuf[iLength++] = (byte)0x1c;
                        szBuf[iLength++] = (byte)0x2e;
                        break;
                }
            }

            // Like ESCTurnPrintHeader, this hands over the whole 256-byte buffer, and lDataLen (14
            // to 25) gives the valid length.
            pToken.pData = szBuf;
            pToken.lDataLen = iLength;

            return 0;
        } // ESCNormal


        /// <summary>
        /// 左寄せ
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCLeft(TOKEN pToken, ref ESC_ATTR attr)
        {
            // The three alignment methods send 0x1b,0x61 plus one byte and differ only in that
            // last byte: 0 here, 1 for ESCCenter, 2 for ESCRight. attr is not read or changed.
            pToken.pData = new byte[3];
            pToken.pData[0] = 0x1b;
            pToken.pData[1] = 0x61;
            pToken.pData[2] = 0;
            pToken.lDataLen = 3;
            return 0;
        }//ESCLeft

        /// <summary>
        /// 右寄せ
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCRight(TOKEN pToken, ref ESC_ATTR attr)
        {
            // Same two-byte prefix as ESCLeft, with 2 as the last byte.
            pToken.pData = new byte[3];
            pToken.pData[0] = 0x1b;
            pToken.pData[1] = 0x61;
            pToken.pData[2] = 2;
            pToken.lDataLen = 3;
            return 0;
        }//ESCRight

        /// <summary>
        /// 中央寄せ
        /// </summary>
        /// <param name="pToken"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private int ESCCenter(TOKEN pToken, ref ESC_ATTR attr)
        {
            // Same two-byte prefix as ESCLeft, with 1 as the last byte.
            pToken.pData = new byte[3];
            pToken.pData[0] = 0x1b;
            pToken.pData[1] = 0x61;
            pToken.pData[2] = 1;
            pToken.lDataLen = 3;
            return 0;
        }//ESCCenter

        //------------------------------------------------------------------------------
        //
        //  関数名：ESCCutPaper
        //
        //  機能概要：ESC-POS 改行執行コマンド
        //
        //  引数　：TOKEN構造体
        //  戻り値：ESC-POS 用送信データ
        //
        //------------------------------------------------------------------------------
        private int ESCCutPaper(TOKEN pToken, ref ESC_ATTR attr)
        {
            //--- レシート以外へは改行コマンドを送信しない
            if (attr.Station != Constants.PTR_S_RECEIPT)
            {
                // Stations other than the receipt get no output. Null pData with length 0 is how
                // every method here reports "send nothing", and the return value stays 0.
                pToken.pData = null;
                pToken.lDataLen = 0;
                return 0;
            }

            //----------
            if (pToken.TokenParm != -1 && (pToken.TokenParm < 1 || pToken.TokenParm > 100))
            {
                // Accepted TokenParm values are -1 and 1 to 100; 0, 101 and -2, for example, end
                // here. Inside that range the number is never written to the output; it only
                // selects one of the two two-byte sequences below.
                pToken.pData = null;
                pToken.lDataLen = 0;
                return 0;
            }

            //
            if ((m_pPosPrinter.CapRecMarkFeed & PrinterMarkFeeds.ToCutter) == PrinterMarkFeeds.ToCutter)
            {
                // カッター位置へのマーク送りに対応している時は、マーク位置合わせをしてから改行する
                pToken.pData = new byte[16];
                // The 16-byte array holds the 7 leading bytes, the 2 middle bytes and the 7
                // trailing bytes. This branch appends from whatever lDataLen already holds, so it
                // expects lDataLen to be 0 on entry; the else branch sets it to 0 itself.
                pToken.pData[pToken.lDataLen++] = 0x1C;
                pToken.pData[pToken.lDataLen++] = 0x28;
                pToken.pData[pToken.lDataLen++] = 0x4C;
                pToken.pData[pToken.lDataLen++] = 0x02;
                pToken.pData[pToken.lDataLen++] = 0x00;
                pToken.pData[pToken.lDataLen++] = 0x42;
                pToken.pData[pToken.lDataLen++] = 0x30;
            }
            else
            {
                // Without mark-feed-to-cutter support the output is exactly the two bytes written
                // next.
                pToken.pData = new byte[2];
                pToken.lDataLen = 0;
            }

            //-- 改行　（ピッチ　mm）のとき
            if (pToken.TokenParm == -1 || pToken.TokenParm == 100)
            {
                // TokenParm -1 and 100 select 0x1B,0x69. Any value from 1 to 99, such as 50,
                // selects 0x1B,0x6D.
                pToken.pData[pToken.lDataLen++] = 0x1B;
                pToken.pData[pToken.lDataLen++] = 0x69;
            }
            else
            {
                pToken.pData[pToken.lDataLen++] = 0x1B;
                pToken.pData[pToken.lDataLen++] = 0x6D;
            }

            // The trailing seven bytes match the leading seven except for the last two (0x43,0x32
            // instead of 0x42,0x30). With both groups lDataLen ends at 16, filling the array
            // exactly.
            if ((m_pPosPrinter.CapRecMarkFeed & PrinterMarkFeeds.ToCutter) == PrinterMarkFeeds.ToCutter)
            {
                pToken.pData[pToken.lDataLen++] = 0x1C;
                pToken.pData[pToken.lDataLen++] = 0x28;
                pToken.pData[pToken.lDataLen++] = 0x4C;
                pToken.pData[pToken.lDataLen++] = 0x02;
                pToken.pData[pToken.lDataLen++] = 0x00;
                pToken.pData[pToken.lDataLen++] = 0x43;
                pToken.pData[pToken.lDataLen++] = 0x32;    // 改行
            }

            return 0;
        } // ESCCutPaper

        //------------------------------------------------------------------------------
        //
        //  関数名：ESCBitmap
        //
        //  機能概要：ロゴマーク印字コマンド(出荷時に登録されている14種類のビットマッ
        //            プ画像のどれかを指定)
        //
        //  引数　：TOKEN構造体
        //  戻り値：ESC-POS 用送信データ
        //
        //------------------------------------------------------------------------------
        private int ESCBitmap(TOKEN pToken, ref ESC_ATTR attr)
        {
            // 有効な範囲か
            if ((pToken.TokenParm < 1 || pToken.TokenParm > 20) && pToken.TokenParm != 21)
            {
                // 無効なら送信なし
                pToken.pData = null;
                // Accepted numbers are 1 to 21. 0, negatives and anything above 21 give no output.
                pToken.lDataLen = 0;
                return 0;
            }

            // FP510のロゴ番号へ
            pToken.pData = new byte[11];
            // The output is always 11 bytes. The first seven bytes are fixed, the next two
            // identify the image, and the last two depend on letter quality.
            pToken.lDataLen = 11;
            pToken.pData[0] = 0x1d;
            pToken.pData[1] = 0x28;
            pToken.pData[2] = 0x4c;
            pToken.pData[3] = 0x06;
            pToken.pData[4] = 0x00;
            pToken.pData[5] = 0x30;
            pToken.pData[6] = 0x45;
            // Number 21 uses the fixed pair 0x4c,0x31. Numbers 1 to 20 use 0x20, then 0x20 plus
            // the number, so 5 gives 0x20,0x25 and 20 gives 0x20,0x34.
            if (pToken.TokenParm == 21)
            {
                pToken.pData[7] = 0x4c;
                pToken.pData[8] = 0x31;
            }
            else
            {
                pToken.pData[7] = 0x20;
                pToken.pData[8] = (byte)(0x20 + (byte)pToken.TokenParm);
            }
            // Quality on, as set by ESCRecLetterQuality, gives 1,1 in the last two bytes. Quality
            // off gives 2,2.
            if (attr.RecLetterQuality)
            {
                // グレースケールを有効にしている場合は倍の解像度で印字
                pToken.pData[9] = 0x01;
                pToken.pData[10] = 0x01;
            }
            else
            {
                pToken.pData[9] = 0x02;
                pToken.pData[10] = 0x02;
            }
            return 0;
        } // ESCBitmap

        //------------------------------------------------------------------------------
        //
        //  関数名：ESCBold
        //
        //  機能概要：強調文字印字コマンド
        //
        //  引数　：TOKEN構造体、ESC属性、有効（強調文字有効フラグ）
        //  戻り値：ESC-POS 用送信データ
        //
        //------------------------------------------------------------------------------
        private int ESCBold(TOKEN pToken, ref ESC_ATTR attr, bool Enable)
        {
            // 設定値を保持
            attr.fBold = Enable;
            //--- 送信バッファへ
            pToken.pData = new byte[3];
            // The flag is stored before the bytes are built. The last byte is 1 for on and 0 for
            // off; the off form is also part of ESCHeader_FP410's reset block.
            pToken.pData[0] = 0x1b;
            pToken.pData[1] = 0x45;
            if (Enable)
            {
                pToken.pData[2] = 0x1;
            }
            else
            {
                pToken.pData[2] = 0x0;
            }
            pToken.lDataLen = 3;

            return 0;
        } // ESCBold

        //------------------------------------------------------------------------------
        //
        //  関数名：ESCReverse
        //
        //  機能概要：反転印字コマンド
        //
        //  引数　：TOKEN構造体、ESC属性、有効（反転文字有効フラグ）
        //  戻り値：ESC-POS 用送信データ
        //
        //------------------------------------------------------------------------------
        private int ESCReverse(TOKEN pToken, ref ESC_ATTR attr, bool Enable)
        {
            // 設定値を保持
            attr.fReverse = Enable;
            //--- 送信バッファへ
            pToken.pData = new byte[3];
            // Same pattern as ESCBold with the 0x1d,0x42 prefix: 1 turns reverse printing on and 0
            // turns it off.
            pToken.pData[0] = 0x1d;
            pToken.pData[1] = 0x42;
            if (Enable)
            {
                pToken.pData[2] = 0x1;
            }
            else
            {
                pToken.pData[2] = 0x0;
            }

            pToken.lDataLen = 3;

            return 0;
        } // ESCReverse

        //
        private int ESCWHNormal(TOKEN pToken, ref ESC_ATTR attr)
        {
            // 設定値を保持
            attr.fWDouble = false;
            // Clears both double flags and sends 0x1d,0x21,0. Wrate and Hrate are not reset, so a
            // later ESCHrate or ESCWrate builds its byte from the rates stored before.
            attr.fHDouble = false;

            //--- 送信バッファへ
            pToken.pData = new byte[3];
            pToken.pData[0] = 0x1d;
            pToken.pData[1] = 0x21;
            pToken.pData[2] = 0x0;

            pToken.lDataLen = 3;

            return 0;
        }
        //
        private int ESCWDouble(TOKEN pToken, ref ESC_ATTR attr)
        {
            // 設定値を保持
            attr.fWDouble = true;
            attr.fHDouble = false;

            //--- 送信バッファへ
            pToken.pData = new byte[3];
            pToken.pData[0] = 0x1d;
            pToken.pData[1] = 0x21;
            // 0x10 puts 1 in the high nibble, which ESCWrate produces for width 2 ((2-1)<<4) with
            // Hrate 1. Wrate itself is not updated.
            pToken.pData[2] = 0x10;

            pToken.lDataLen = 3;

            return 0;
        }
        //
        private int ESCHDouble(TOKEN pToken, ref ESC_ATTR attr)
        {
            // 設定値を保持
            attr.fWDouble = false;
            attr.fHDouble = true;

            //--- 送信バッファへ
            pToken.pData = new byte[3];
            pToken.pData[0] = 0x1d;
            pToken.pData[1] = 0x21;
            // 0x01 puts 1 in the low nibble, which ESCHrate produces for height 2 with Wrate 1.
            // Hrate itself is not updated.
            pToken.pData[2] = 0x1;

            pToken.lDataLen = 3;

            return 0;
        }
        //
        private int ESCWHDouble(TOKEN pToken, ref ESC_ATTR attr)
        {
            // 設定値を保持
            attr.fWDouble = true;
            attr.fHDouble = true;

            //--- 送信バッファへ
            pToken.pData = new byte[3];
            pToken.pData[0] = 0x1d;
            pToken.pData[1] = 0x21;
            // 0x11 combines the two previous cases: width 2 and height 2.
            pToken.pData[2] = 0x11;

            pToken.lDataLen = 3;

            return 0;
        }
        //
        private int ESCHrate(TOKEN pToken, ref ESC_ATTR attr)
        {
            // TokenParm -1 means reset to height 1, and 1 to 8 are stored as the new height.
            // Anything else, 0 or 9 for example, sends nothing and leaves attr unchanged.
            switch (pToken.TokenParm)
            {
                case -1:
                    attr.Hrate = 1;
                    // TokenParm is overwritten with 1 so the byte calculation below uses height 1.
                    // The caller's token therefore keeps 1 after this call.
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

            //--- 送信バッファへ
            pToken.pData = new byte[3];
            pToken.pData[0] = 0x1d;
            pToken.pData[1] = 0x21;
            // The high nibble holds the stored width minus 1 and the low nibble the new height
            // minus 1. Example: Wrate 3 and height 2 give (2<<4)+1 = 0x21. The largest, 8 by 8,
            // gives 0x77.
            int hetuusu = ((byte)(attr.Wrate - 1) << 4) + (byte)(pToken.TokenParm - 1);
            pToken.pData[2] = (byte)hetuusu;

            pToken.lDataLen = 3;

            return 0;
        }
        //
        private int ESCWrate(TOKEN pToken, ref ESC_ATTR attr)
        {
            // Mirrors ESCHrate for width, with the same -1 reset, the same 1 to 8 range and the
            // same rule that an invalid value sends nothing.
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

            //--- 送信バッファへ
            pToken.pData = new byte[3];
            pToken.pData[0] = 0x1d;
            pToken.pData[1] = 0x21;
            // The new width goes in the high nibble and the stored Hrate in the low nibble.
            // Example: width 4 with Hrate 1 gives (3<<4)+0 = 0x30.
            int hetuusu = ((byte)(pToken.TokenParm - 1) << 4) + (byte)(attr.Hrate - 1);
            pToken.pData[2] = (byte)hetuusu;

            pToken.lDataLen = 3;

            return 0;
        }
    }
}
