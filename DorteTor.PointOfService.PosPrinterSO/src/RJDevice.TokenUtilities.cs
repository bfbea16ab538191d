using NLog;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using Microsoft.PointOfService;

namespace DorteTor.PointOfService.PosPrinterSO
{
    public partial class RJDevice
    {
        #region メソッド
        /// <summary>
        /// トークンの検査
        /// </summary>
        /// <param name="station">印字ステーション</param>
        /// <param name="pToken">トークン情報</param>
        /// <returns>チェック結果(0:正常1:トークンのパラメタが不正2:コマンドがサポートされていない</returns>
        private int TokenValidateCheck(PrinterStation station, TOKEN pToken)
        {
            // Result codes are 0 accepted, 1 parameter out of range and 2 not supported. A token
            // number not listed below falls to the default and is accepted. The station matters
            // only for 116, 117 and 118, pIni.fFuncMultifont gates 106, 9106, 118 and 302, and 107
            // depends on what the printer object reports from GetCapRec2Color.
            int ret = 0;

            switch (pToken.Token)
            {
                case 102:
                case 103:
                case 104:
                case 9104:
                    ret = 0;				//正常
                    break;
                case 105:
                    ret = 2;	//コマンド非サポート
                    break;
                case 106:
                case 9106:
                    ret = pIni.fFuncMultifont ? 0 : 2;	//OEMファンクションをサポートする場合のみ正常
                    break;
                case 129:
                case 9129:
                    ret = 0;				//正常
                    break;
                case 107:
                    if (m_pPosPrinter.GetCapRec2Color())				//２色機能サポートをチェックする
                    {
                        ret = 0;			//２色機能サポート
                    }
                    else
                    {
                        ret = 2;	//２色機能非サポート
                    }
                    break;
                case 108:
                case 109:
                case 110:
                case 111:
                case 112:
                case 113:
                case 114:
                case 115:
                case 9108:
                    ret = 0;
                    break;
                case 116:
                    // 116 and 117 follow the same rule. On the receipt station a parameter of -1
                    // or 1 through 100 is accepted and anything else returns 1, for example 0 or
                    // 101. Any other station returns 2 whatever the parameter is.
                    if (station == PrinterStation.Receipt)
                    {
                        if ((pToken.TokenParm != -1) && (pToken.TokenParm < 1 || pToken.TokenParm > 100))
                        {
                            ret = 1;	//パラメタ不正
                        }
                        else
                        {
                            ret = 0;			//コマンド正常
                        }
                    }
                    else
                    {
                        ret = 2;	//レシート以外の場合 コマンド非サポート
                    }
                    break;
                case 117:
                    if (station == PrinterStation.Receipt)
                    {
                        if ((pToken.TokenParm != -1) && (pToken.TokenParm < 1 || pToken.TokenParm > 100))
                        {
                            ret = 1;	//パラメタ不正
                        }
                        else
                        {
                            ret = 0;			//コマンド正常
                        }
                    }
                    else
                    {
                        ret = 2;	//レシート以外の場合 コマンド非サポート
                    }
                    break;
                case 119:
                    ret = 2;	//コマンド非サポート
                    break;
                case 118:
                    // Both conditions must hold, otherwise 2 is returned before the parameter is
                    // looked at. When they hold, 0 through 255 is accepted; unlike 116 and 117, -1
                    // is a parameter error here.
                    if (pIni.fFuncMultifont && station == PrinterStation.Receipt)	//OEMファンクションサポート判断
                    {
                        if ((pToken.TokenParm < 0) || (pToken.TokenParm > 255))
                        {
                            ret = 1;	//パラメタ不正
                        }
                        else
                        {
                            ret = 0;			//コマンド正常
                        }
                    }
                    else
                    {
                        ret = 2;	//コマンド非サポート
                    }
                    break;
                case 120:
                    ret = 2;	//コマンド非サポート
                    break;
                case 121:
                    // Accepts parameters 2 through 21: the first test covers 2 to 20 and the
                    // second adds 21. Values such as -1, 0, 1 or 22 return 2 (not supported)
                    // rather than 1.
                    if ((pToken.TokenParm > 1 && pToken.TokenParm <= 20) || (pToken.TokenParm == 21))
                    {
                        ret = 0;			//コマンド正常
                    }
                    else
                    {
                        ret = 2;	//コマンド非サポート
                    }
                    break;
                case 122:
                case 123:
                    ret = 0;			//常に正常扱い
                    break;
                case 124:
                    // Only -1, 1 or 2 are accepted; any other value, 0 included, is a parameter
                    // error.
                    if ((pToken.TokenParm == -1) || (pToken.TokenParm == 1) || (pToken.TokenParm == 2))
                    {
                        ret = 0;			//コマンド正常
                    }
                    else
                    {
                        ret = 1;	//パラメタ不正
                    }
                    break;
                case 125:
                    ret = 2;	//コマンド非サポート
                    break;
                case 126:
                case 127:
                    // Accepts -1 or 1 through 8, so 0 or 9 returns 1.
                    if ((pToken.TokenParm == -1) || (pToken.TokenParm >= 1 && pToken.TokenParm <= 8))
                    {
                        ret = 0;			//コマンド正常
                    }
                    else
                    {
                        ret = 1;	//パラメタ不正
                    }
                    break;
                case 301:
                    ret = 2;	//コマンド非サポート
                    break;
                case 302:
                    if (pIni.fFuncMultifont)							//OEMファンクションサポート判断
                    {
                        // -1 is rewritten to 0 on pToken before the range test, so an omitted
                        // value passes the check below.
                        if (pToken.TokenParm == -1)
                        {
                            pToken.TokenParm = 0;
                        }

                        // The parameter is read as three decimal groups (millions, thousands and
                        // units), and each must be 0 to 255. 255255255 passes, 256000000 fails on
                        // the first group, 1300 fails on the thousands group, 300 fails on the
                        // units, and any negative value fails.
                        if ((pToken.TokenParm < 0) || ((pToken.TokenParm / 1000000) > 255) ||
                             (((pToken.TokenParm % 1000000) / 1000) > 255) || ((pToken.TokenParm % 1000) > 255))
                        {
                            ret = 1;	//パラメタ不正
                        }
                        else
                        {
                            ret = 0;			//コマンド正常
                        }
                    }
                    else
                    {
                        ret = 2;	//OEMファンクション非サポート
                    }
                    break;
                case 303:
                case 304:
                case 9303:
                case 9304:
                    ret = 2;	//コマンド非サポート
                    break;
                case 152:
                case 305:
                    ret = 0;			//常に正常扱い
                    break;
                // Token numbers not named above are accepted.
                default:
                    ret = 0;
                    break;
            }
            return ret;
        }

        /// <summary>
		/// CRコードチェック
		/// </summary>
		/// <param name="pData">印字データ</param>
		/// <returns>戻り値(常に0)</returns>
		private int ReturnCodeValidateCheck(byte[] pData)
        {
            // The search runs over the converted copy, not pData. The CR of each CR LF pair is
            // already gone there, while a CR inside an ESC | n E run is kept verbatim, so only a
            // lone CR or one inside such a run can stop the loop early.
            byte[] pConvertData = null;
            ConvertCRCode(pData, ref pConvertData);

            //印字データ中にCRが含まれているか
            Int32 index = 0;
            for (index = 0; index < pConvertData.Length; ++index)
            {
                if (pConvertData[index] == 0x0D)
                {
                    break;
                }
            }

            // ret starts at 0 and its only assignment is also 0, so the method returns 0 whether
            // or not a CR was found. index equals the length only when no CR is left.
            int ret = 0;

            //CRコードは印字データに含まれなかった場合
            if (index == pConvertData.Length)
            {
                ret = 0;
            }

            return ret;
        }

        /// <summary>
		/// キューから1行の文字高さを取得する
		/// </summary>
		/// <param name="pQueue">検査対象のキュー</param>
		/// <returns>1行の文字高さ合計Dot値</returns>
        internal int GetVerticalPositionFromToken(SENDTOKEN pQueue)
        {
            // Carries the current character height, descent and magnification while walking the
            // list backwards. It returns the largest height plus descent reached by any 101 token,
            // never less than 24 dots. Because the scan runs from the end, a size or magnification
            // token affects the 101 tokens stored before it in the list.
            TOKEN pTokenBuff;
            Int32 index;

            // This starting value is also the floor of the result. 21 + 3 at magnification 1
            // equals 24, so plain text leaves it unchanged.
            Int32 fontMax = 24;    // 一行の文字高さ合計

            // キューから垂直方向の値を検索
            int recLine = 0;                                  // 現在印字高さ
            int fontHight = 0;                                // 今回印字高さ
            Int64 fontTimesW = 1;                             // 現在高倍角幅
            int fontHightMax = 0;
            int fontHightIndex = 0;
            Int64 charHightAnk = 21L;                         //ANK文字高さ
            Int64 charHightAnkDown = 3L;					  //ANK文字下部の高さ
            Int64 charHightMax = 30L;                         // バーコード高さ
                                            // キュー解析
            Int64 width = m_pPosPrinter.m_RecLineWidth;       // 印字領域内幅で初期化
            // The loop runs down to index 0, so every token in the list is examined; a null entry
            // ends the scan early.
            for (index = pQueue.TokenList.Count - 1; index >= 0; index--)
            {
                pTokenBuff = pQueue.TokenList[index];
                if (pTokenBuff == null)
                {
                    break;
                }

                switch (pTokenBuff.Token)
                {
                    // 垂直方向
                    case 100:
                        // 100 restores the default 21-dot height, 3-dot descent and magnification
                        // 1 for the tokens met after it in the scan.
                        recLine = (int)charHightAnk;
                        fontHight = (int)charHightAnkDown;
                        fontTimesW = 1;
                        break;
                    case 101:	// 印字データ
                        // Height and descent are scaled by the current magnification, and the sum
                        // replaces fontMax only when larger. Magnification 2 gives 42 + 6 = 48.
                        // Size 3 (14 and 2) at magnification 2 gives 28 + 4 = 32, while size 3 at
                        // magnification 1 gives 16 and leaves 24.
                        recLine = (int)(charHightAnk * fontTimesW);
                        fontHight = (int)(charHightAnkDown * fontTimesW);
                        if (fontMax < recLine + fontHight)
                        {
                            fontMax = recLine + fontHight;
                            fontHightMax = recLine;
                            fontHightIndex = fontHight;
                        }
                        break;
                    case 401:	// バーコード高さ
                        charHightMax = pTokenBuff.TokenParm;
                        break;
                    case 403:	// 文字サイズ
                        // Parameter 3 selects the 14/2 height pair; 1, 2 and any other value
                        // select 21/3.
                        switch (pTokenBuff.TokenParm)
                        {
                            case 1:
                                charHightAnk = 21L;
                                charHightAnkDown = 3L;
                                break;
                            case 2:
                                charHightAnk = 21L;
                                charHightAnkDown = 3L;
                                break;
                            case 3:
                                charHightAnk = 14L;
                                charHightAnkDown = 2L;
                                break;
                            default:
                                charHightAnk = 21L;
                                charHightAnkDown = 3L;
                                break;
                        }
                        break;
                    case 402:	// バーコード高さ
                        charHightMax = pTokenBuff.TokenParm;
                        break;
                    case 150:
                    case 152:
                    case 157:
                        break;
                    case 112:
                    case 113:	// 倍角
                        // 112 and 113 set magnification 2, 127 takes it from the parameter, and
                        // 110, 111 and 115 reset it to 1. Each setting holds until another such
                        // token is met in the scan.
                        fontTimesW = 2;
                        break;
                    case 127:	// 倍率指定
                        // The parameter is used as the factor directly. For example, 3 makes the
                        // next 101 token met give 63 + 9 = 72 dots.
                        fontTimesW = pTokenBuff.TokenParm;
                        break;
                    case 110:
                    case 111:
                    case 115:	// 倍角解除
                        fontTimesW = 1;
                        break;
                    case 609:
                        break;
                    default:
                        break;
                }
            }
            return fontMax;
        }

        /// <summary>
		///　中央・右寄せコードチェック
		/// </summary>
		/// <param name="pQueue">検査対象のキュー</param>
		/// <returns>コード取得結果(0:該当なし1:中央2:右)</returns>
		internal int GetCenterOrRightToken(SENDTOKEN pQueue)
        {
            // Every token is checked from last to first until a null entry. Each 114 sets 1 and
            // each 109 sets 2, so the matching token with the lowest index that is examined
            // decides the result. The list [109, 114] returns 2, and 0 means neither token was
            // seen.
            TOKEN pTokenBuff;
            int cq;

            // キュー解析
            int Left = 0;
            for (cq = pQueue.TokenList.Count - 1; cq >= 0; cq--)
            {
                pTokenBuff = pQueue.TokenList[cq];
                if (pTokenBuff == null)
                {
                    break;
                }

                switch (pTokenBuff.Token)
                {
                    case 114:				// センタリング
                        Left = 1;
                        break;
                    case 109:				// 右寄せ
                        Left = 2;
                        break;
                }
            }
            return Left;
        }


        /// <summary>
        /// 回転印字範囲の印字幅を求めてトークンに設定する
        /// </summary>
        /// <param name="pSendToken">印字データキュー</param>
        private void GetRotateWidth(ref SENDTOKEN pSendToken)
        {
            // Measures, in dots, the widest line in each range and writes it into that range's
            // marker tokens. The scan runs from the last token to the first: a 154 or 155 token is
            // remembered and turns measuring on, the tokens met after it add to the running line
            // width strLen, and the next 156 token closes the range by storing the widest line in
            // both markers. Settings and data met while measuring is off are ignored.
            TOKEN pToken = null;
            TOKEN pTokenTmp = null;
            bool t1 = false;  // true = 回転印字範囲の解析中
            bool t2 = false;  // true = 漢字
            int strLen = 0;

            Int32 charWidth = 0;										//最大印字幅（ドット単位）
            // ankCharWidth stays 0 until a 403 token is met while measuring. Characters counted
            // before that add no width, or only the spacing setting on the plain path.
            Int32 ankCharWidth = 0;										//文字の幅（ドット単位）
            Int32 fontTimes = 1;										//フォント倍角の状態を示します（1=１倍,2=２倍）

            Int32 i14 = 0, i15;

            strLen = 0;
            t1 = false;
            t2 = false;
            // Combining state for character set 874, carried from one data token to the next; see
            // the 874 branch below.
            Int32 thai_f = 0;

            //印字データキューの末尾から解析する
            for (i14 = pSendToken.TokenList.Count - 1; ; i14--)
            {
                //次のキュー情報が存在しないと終了する
                if (i14 == -1)
                {
                    return;
                }
                pToken = pSendToken.TokenList[i14];
                if (pToken == null)
                {
                    return;
                }
                switch (pToken.Token)
                {
                    // Example list [156, 101 "ABC", 403 with parameter 1, 155] at fontTimes 1: the
                    // scan opens at 155, sets 12 dots at 403, counts 36 for the data, and 156
                    // stores 36 in both the 155 and the 156 token.
                    case 154:
                    case 155:	// 回転印字開始
                        // Opening a range does not clear charWidth or strLen; both start at 0 and
                        // are cleared when a range closes. ankCharWidth and fontTimes keep their
                        // last values from the previous range.
                        pTokenTmp = pToken;
                        t1 = true;
                        break;
                    case 156:	// 回転印字終了
                        // Set first, so a 156 met while no range is open ends with 0.
                        pToken.TokenParm = 0;
                        // The unfinished last line is folded in before the width is stored. Lines
                        // of 120 and 96 dots give 120 in both marker tokens, and the counters are
                        // then reset for the next range.
                        if (t1 == true)
                        {
                            // DOT単位
                            if (strLen > charWidth)
                            {
                                charWidth = strLen;
                            }
                            strLen = 0;

                            // 開始と終了のトークンに印字幅を設定する
                            pTokenTmp.TokenParm = charWidth;
                            pToken.TokenParm = charWidth;

                            t1 = false;
                            charWidth = 0;
                            strLen = 0;
                        }
                        break;
                    case 403:	// 文字サイズ
                        if (t1 == false)
                        {
                            break;
                        }
                        // Per-character width is 12 dots for 1, 10 for 2 and 8 for 3; any other
                        // value keeps the previous width.
                        switch (pToken.TokenParm)
                        {
                            case 1:
                                ankCharWidth = 12;
                                break;
                            case 2:
                                ankCharWidth = 10;
                                break;
                            case 3:
                                ankCharWidth = 8;
                                break;
                            default:
                                break;
                        }
                        break;
                    case 101:
                    case 501:	// 印字データ
                        if (t1 == false)
                        {
                            break;
                        }
                        i15 = 0;
                        // Walks the data bytes and adds each character's width times fontTimes to
                        // strLen. How many bytes form one character depends on the kanji flag t2
                        // and the printer's character set.
                        while (i15 < pToken.lDataLen)
                        {
                            // 漢字コードか
                            if (pToken.pData[i15] == 0x1C)
                            {
                                // The 0x1C 0x26 and 0x1C 0x2E pairs only switch t2 and take no
                                // width, and t2 carries over to later data tokens. A 0x1C followed
                                // by any other byte is measured as an ordinary byte.
                                if (i15 + 1 < pToken.lDataLen)
                                {
                                    // 漢字ONコード
                                    if (pToken.pData[i15 + 1] == 0x26)
                                    {
                                        t2 = true;
                                        i15++;
                                        i15++;
                                        continue;
                                    }
                                    // 漢字OFFコード
                                    else if (pToken.pData[i15 + 1] == 0x2E)
                                    {
                                        t2 = false;
                                        i15++;
                                        i15++;
                                        continue;
                                    }
                                }
                            }
                            // 改行コード
                            if (pToken.pData[i15] == 0x0D || pToken.pData[i15] == 0x0A)
                            {
                                // 改行したので印字幅を保存する
                                i15++;
                                // A CR or LF takes no width. It closes the current line, which is
                                // folded into charWidth, and counting restarts at 0.
                                if (strLen > charWidth)
                                {
                                    charWidth = strLen;
                                }
                                strLen = 0;
                            }
                            // 中国語（簡体字）
                            else if (m_pPosPrinter.CharacterSet == 936)
                            {
                                // Set 936 rules: bytes 0x20 to 0x7F are one cell. A lead byte 0x81
                                // to 0xFE with a trail of 0x40 to 0x7E or 0x80 to 0xFE is a
                                // two-byte character of two cells. With a trail of 0x30 to 0x39
                                // followed by 0x81 to 0xFE and 0x30 to 0x39, it is a four-byte
                                // character, still two cells. Anything else is one cell per byte.
                                // At 12 dots and fontTimes 1, "A" followed by a two-byte character
                                // adds 12 + 24 = 36.
                                if ((0x20 <= pToken.pData[i15]) && (pToken.pData[i15] <= 0x7F))
                                {
                                    strLen += ankCharWidth * fontTimes;
                                    i15++;
                                }
                                else if ((0x81 <= pToken.pData[i15]) && (pToken.pData[i15] <= 0xFE))
                                {
                                    if (((0x40 <= pToken.pData[i15 + 1]) && (pToken.pData[i15 + 1] <= 0x7E))
                                        || ((0x80 <= pToken.pData[i15 + 1]) && (pToken.pData[i15 + 1] <= 0xFE)))
                                    {
                                        // 2バイト文字
                                        strLen += ankCharWidth * 2 * fontTimes;
                                        i15 += 2;
                                    }
                                    else if ((0x30 <= pToken.pData[i15 + 1]) && (pToken.pData[i15 + 1] <= 0x39))
                                    {
                                        if ((0x81 <= pToken.pData[i15 + 2]) && (pToken.pData[i15 + 2] <= 0xFE)
                                            && (0x30 <= pToken.pData[i15 + 3]) && (pToken.pData[i15 + 3] <= 0x39))
                                        {
                                            // 4バイト文字
                                            strLen += ankCharWidth * 2 * fontTimes;
                                            i15 += 4;
                                        }
                                        else
                                        {
                                            strLen += ankCharWidth * fontTimes;
                                            i15++;
                                        }
                                    }
                                    else
                                    {
                                        strLen += ankCharWidth * fontTimes;
                                        i15++;
                                    }
                                }
                                else
                                {
                                    strLen += ankCharWidth * fontTimes;
                                    i15++;
                                }
                            }
                            // 中国語（繁体字）
                            else if (m_pPosPrinter.CharacterSet == 950)
                            {
                                // 半角
                                if (((0x20 <= pToken.pData[i15]) && (pToken.pData[i15] <= 0xA0)) || (pToken.pData[i15] == 0xFF))
                                {
                                    // Set 950 rules: 0x20 to 0xA0 and 0xFF are one cell for one
                                    // byte. Any other byte is taken as the first of a two-byte
                                    // character and counts two cells, consuming the next byte with
                                    // it.
                                    strLen += ankCharWidth * fontTimes;
                                    i15++;
                                }
                                else
                                {
                                    strLen += ankCharWidth * 2 * fontTimes;
                                    i15++;
                                    i15++;
                                }
                            }
                            else
                            {
                                // Other sets: inside a kanji run every two bytes count as one
                                // double-width character, whatever their values.
                                if (t2 == true)
                                {
                                    // 漢字
                                    strLen += ankCharWidth * 2 * fontTimes;
                                    i15++;
                                    i15++;
                                }
                                // ANK、タイ語
                                else if (pIni.IsAsiaLang())
                                {
                                    // For set 874, combining bytes share the cell of the character
                                    // before them. A group A byte in state 0 takes a cell and
                                    // moves to state 1. In state 1 or 2, a group A byte takes a
                                    // cell and gives state 1, a group B byte takes no width and
                                    // moves 1 to 2 or 2 to 0, and any other byte takes a cell and
                                    // returns to 0. The sequence A, B, B, B counts cells 1, 0, 0,
                                    // 1.
                                    if (m_pPosPrinter.CharacterSet == 874)
                                    {
                                        switch (thai_f)
                                        {
                                            case 0:
                                                if (ThaiCharCheckGroupA(pToken.pData[i15]))
                                                {
                                                    thai_f = 1;
                                                }
                                                strLen += ankCharWidth * fontTimes;
                                                i15++;
                                                break;
                                            case 1:
                                                if (ThaiCharCheckGroupA(pToken.pData[i15]))
                                                {
                                                    strLen += ankCharWidth * fontTimes;
                                                    i15++;
                                                    thai_f = 1;
                                                }
                                                else if (ThaiCharCheckGroupB(pToken.pData[i15]))
                                                {
                                                    i15++;
                                                    thai_f = 2;
                                                }
                                                else
                                                {
                                                    strLen += ankCharWidth * fontTimes;
                                                    i15++;
                                                    thai_f = 0;
                                                }
                                                break;
                                            case 2:
                                                if (ThaiCharCheckGroupA(pToken.pData[i15]))
                                                {
                                                    strLen += ankCharWidth * fontTimes;
                                                    i15++;
                                                    thai_f = 1;
                                                }
                                                else if (ThaiCharCheckGroupB(pToken.pData[i15]))
                                                {
                                                    i15++;
                                                    thai_f = 0;
                                                }
                                                else
                                                {
                                                    strLen += ankCharWidth * fontTimes;
                                                    i15++;
                                                    thai_f = 0;
                                                }
                                                break;
                                            case 3:
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // When pIni.IsAsiaLang() holds but the set is not 874,
                                        // each byte is one cell with no spacing added.
                                        strLen += ankCharWidth * fontTimes;
                                        i15++;
                                    }
                                }
                                else
                                {
                                    // Plain path: each byte adds the character width plus the
                                    // AnkCharsSpacing setting, both scaled, so width 12, spacing 2
                                    // and fontTimes 2 give 28 per byte. int.Parse throws a
                                    // FormatException if the setting is not an integer.
                                    strLen += (ankCharWidth + int.Parse(this.pIni.AnkCharsSpacing)) * fontTimes;
                                    i15++;
                                }
                            }
                        }

                        //続きのデータでない場合はタイ文字の状態を初期化する
                        if (this.pIni.IsAsiaLang())
                        {
                            // Only a 501 token keeps the combining state for the next data token
                            // in scan order; a 101 token clears it.
                            if (pToken.Token != 501)
                            {
                                thai_f = 0;
                            }
                        }
                        // strLen is not closed here. Text split over several data tokens inside a
                        // range counts as one line until a CR, LF, 157, 150/152 or 156 ends it.
                        break;
                    case 157:	// 改行
                        // 157 ends the current line the same way a CR or LF inside the data does.
                        if (t1 == false)
                        {
                            break;
                        }
                        // DOT単位
                        if (strLen > charWidth)
                        {
                            charWidth = strLen;
                        }
                        strLen = 0;
                        break;
                    // 128, 110 and 115 set fontTimes to 1, 113 and 111 set 2, and 126 copies its
                    // parameter. Like the size token, these take effect only while measuring and
                    // affect the characters met later in the scan.
                    case 128:
                        if (t1 == false)
                        {
                            break;
                        }
                        fontTimes = 1;
                        break;
                    case 113:
                        if (t1 == false)
                        {
                            break;
                        }
                        fontTimes = 2;
                        break;
                    case 110:
                        if (t1 == false)
                        {
                            break;
                        }
                        fontTimes = 1;
                        break;
                    case 115:
                        if (t1 == false)
                        {
                            break;
                        }
                        fontTimes = 1;
                        break;
                    case 111:
                        if (t1 == false)
                        {
                            break;
                        }
                        fontTimes = 2;
                        break;
                    case 126:	// 倍率指定
                        if (t1 == false)
                        {
                            break;
                        }
                        fontTimes = pToken.TokenParm;
                        break;
                    case 150:
                    case 152:	// 幅指定（ドット単位）
                        if (t1 == false)
                        {
                            break;
                        }
                        // DOT単位
                        strLen = pToken.TokenParm;
                        if (strLen > charWidth)
                        {
                            charWidth = strLen;
                        }
                        strLen = 0;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
		/// ThaiCharCheckGroupA
		/// </summary>
		/// <param name="ThaiChar">Target data</param>
		/// <returns>
		/// true		A string
		/// false	otherwise
		/// </returns>
		private bool ThaiCharCheckGroupA(byte ThaiChar)
        {
            // True only when the printer's set is 874 and the byte is 0xA0 to 0xD0, 0xD2 to 0xD3,
            // 0xDB to 0xE6 or 0xEF to 0xFF. Together with group B these ranges cover every byte
            // from 0xA0 up without overlap, and bytes below 0xA0 are in neither group.
            switch (m_pPosPrinter.CharacterSet)
            {
                case 874:    // TIS 620
                    if (((160 <= ThaiChar) && (ThaiChar <= 208)) ||	// 0xA0 - 0xD0
                        ((210 <= ThaiChar) && (ThaiChar <= 211)) ||	// 0xD2 - 0xD3
                        ((219 <= ThaiChar) && (ThaiChar <= 230)) ||	// 0xDB - 0xE6
                        ((239 <= ThaiChar) && (ThaiChar <= 255)))		// 0xEF - 0xFF
                    {
                        return (true);
                    }
                    break;
                default:
                    break;
            }
            return (false);
        }

        /// <summary>
		/// ThaiCharCheckGroupB
		/// </summary>
		/// <param name="ThaiChar">Target data</param>
		/// <returns>
		/// true		A string
		/// false	otherwise
		/// </returns>
		private bool ThaiCharCheckGroupB(byte ThaiChar)
        {
            // True only for set 874 and the bytes 0xD1, 0xD4 to 0xDA or 0xE7 to 0xEE. The width
            // scans treat these as taking no cell when they follow a group A byte.
            switch (m_pPosPrinter.CharacterSet)
            {
                case 874:    // TIS 620
                    if ((ThaiChar == 209) ||	// 0xD1
                        ((212 <= ThaiChar) && (ThaiChar <= 218)) ||	// 0xD4 - 0xDA
                        ((231 <= ThaiChar) && (ThaiChar <= 238)))	// 0xE7 - 0xEE
                    {
                        return (true);
                    }
                    break;
                default:
                    break;
            }
            return (false);
        }

		/// <summary>
		/// バーコード印字幅算出
		/// </summary>
		/// <param name="BarCodeType">バーコードのタイプ</param>
		/// <param name="length">桁数</param>
		/// <param name="dotNarrow">ナロー幅</param>
		/// <param name="dotWide">ワイド幅</param>
		/// <param name="Wlen">総数値のうち、Wideバー/スペースでエンコードされるキャラクタの個数</param>
		/// <param name="fRot">回転の区別</param>
		/// <returns>印字幅（ドット）</returns>
		private Int64 GetBarCodeWidthDot(int BarCodeType, int length, int dotNarrow, int dotWide, int Wlen, int fRot)
        {
            // Builds the symbol width in dots from the narrow width n (dotNarrow) and the wide
            // width w (dotWide). A type not listed returns 0.
            Int64 width = 0;

            switch (BarCodeType)
            {
                // Types 0 and 2 are a fixed 95 narrow units, type 1 is 51 and type 3 is 67, so
                // only dotNarrow matters: type 0 at 2 dots gives 190.
                case 2:
                    width = 95 * dotNarrow;
                    break;
                case 0:
                    width = 95 * dotNarrow;
                    break;
                case 1:
                    width = 51 * dotNarrow;
                    break;
                case 3:
                    width = 67 * dotNarrow;
                    break;
                case 4:
                    // Works out to (7n + 3w) × (length + 1) + 6n + 3w. With n 2, w 5 and length 3
                    // this gives 29 × 4 + 27 = 143.
                    width = 6 * dotNarrow + 3 * dotWide + dotNarrow + (6 * dotNarrow + 3 * dotWide + dotNarrow) * length + 6 * dotNarrow + 3 * dotWide;
                    break;
                case 5:
                    // Works out to 6n + w + (3n + 2w) × length. With n 2, w 5 and length 4 this
                    // gives 17 + 64 = 81.
                    width = 4 * dotNarrow + (3 * dotNarrow + 2 * dotWide) * length + 2 * dotNarrow + dotWide;
                    break;
                case 6:
                    // Counts length − Wlen characters at 5n + 2w and Wlen characters at 4n + 3w,
                    // plus length + 1 narrow units. With n 2, w 5, length 4 and Wlen 1 this gives
                    // 60 + 23 + 10 = 93.
                    width = (5 * dotNarrow + 2 * dotWide) * (length - Wlen) + (4 * dotNarrow + 3 * dotWide) * Wlen + dotNarrow * (length + 1);
                    break;
                case 7:
                    // Works out to 37n + 9n × Wlen + 18n × (length − Wlen). With n 2, length 5 and
                    // Wlen 1 this gives 74 + 18 + 144 = 236.
                    width = 9 * dotNarrow + 9 * dotNarrow * Wlen + 9 * dotNarrow * 2 * (length - Wlen) + 18 * dotNarrow + 10 * dotNarrow;
                    break;
                case 8:
                    // Works out to n × (24 + 11 × length). With n 2 and length 10 this gives 268.
                    width = 11 * dotNarrow + 11 * dotNarrow * length + 13 * dotNarrow;
                    break;
                default:
                    break;
            }
            return width;
        }


		/// <summary>
		/// バーコード幅データ作成
		/// </summary>
		/// <param name="BarCodeType">バーコードタイプ</param>
		/// <param name="RotateType">回転タイプ</param>
		/// <param name="length">長さ</param>
		/// <param name="Wlen">Ｗ長さ</param>
		/// <param name="WidthMax">限界幅</param>
		/// <param name="TrueWidth">返却値 実製版時の横幅</param>
		/// <param name="pn1">返却値 幅数</param>
		/// <param name="Text">文字フォントタイプ</param>
		/// <returns>TRUE:成功 FALSE:失敗</returns>
		bool GetBarCodeWidth(int BarCodeType, int RotateType, long length, long Wlen, int WidthMax, ref long TrueWidth, ref byte pn1, int Text)
        {
            // Tries narrow widths 1 to 6 and keeps the widest symbol that fits in WidthMax. The
            // chosen narrow width goes to pn1 and the symbol width to TrueWidth, and the narrow-2
            // result is kept as a fallback. A RotateType other than 1 to 4 returns false before
            // either output is written.
            long tmpdot = 0;
            long tmpTrue = 0;
            long i = 0;
            long j1 = 0;
            long WORK_V_DOT_0 = 0;
            long WORK_V_DOT_1 = 0;
            long WORK2_V_DOT_3 = 0;
            long WORK2_V_DOT_4 = 0;
            long WORK2_V_DOT_5 = 0;
            long defaultN1 = 0;
            long initDefaultDot = 0;
            int WORK_V_DOT_2;

            // RotateType 1 and 4 map to 0, and 2 and 3 map to 1; the value is passed on as fRot.
            switch (RotateType)
            {
                case 1:
                case 4:
                    WORK_V_DOT_2 = 0;
                    break;
                case 2:
                case 3:
                    WORK_V_DOT_2 = 1;
                    break;
                default:
                    return false;
            }

            WORK_V_DOT_0 = 0;
            WORK_V_DOT_1 = 0;
            tmpTrue = 0;
            //ナロー幅の列挙
            for (i = 1; i <= 6; i++)
            {
                // Types 0 to 3, 7 and 8 get one width per narrow value, with wide 0. For type 0
                // with WidthMax 400, narrow 1 to 6 give 95, 190, 285, 380, 475 and 570, so narrow
                // 4 at 380 wins.
                switch (BarCodeType)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 7:
                    case 8:
                        // ピクセル幅を求める
                        tmpdot = GetBarCodeWidthDot(BarCodeType, (int)length, (int)i, 0, (int)Wlen, WORK_V_DOT_2);
                        if (i == 2)
                        {
                            defaultN1 = i;
                            initDefaultDot = tmpdot;
                        }
                        if ((tmpdot <= WidthMax) && (tmpdot > tmpTrue))
                        {
                            WORK_V_DOT_0 = i;
                            tmpTrue = tmpdot;
                        }
                        break;
                    case 4:
                    case 5:
                    case 6:
                        // Types 4 to 6 pair each narrow width with a single wide width, because j1
                        // and the loop limit get the same value. Narrow 1 to 6 use wide 3, 5, 9,
                        // 11, 14 and 18, so the inner loop runs once.
                        switch (i)
                        {
                            case 1:
                                j1 = 3;
                                WORK2_V_DOT_5 = 3;
                                break;
                            case 2:
                                j1 = 5;
                                WORK2_V_DOT_5 = 5;
                                break;
                            case 3:
                                j1 = 9;
                                WORK2_V_DOT_5 = 9;
                                break;
                            case 4:
                                j1 = 11;
                                WORK2_V_DOT_5 = 11;
                                break;
                            case 5:
                                j1 = 14;
                                WORK2_V_DOT_5 = 14;
                                break;
                            case 6:
                                j1 = 18;
                                WORK2_V_DOT_5 = 18;
                                break;
                            default:
                                break;
                        }
                        // ワイド幅
                        for (WORK2_V_DOT_3 = j1; WORK2_V_DOT_3 <= WORK2_V_DOT_5; WORK2_V_DOT_3++)
                        {
                            // ピクセル幅を求める
                            tmpdot = GetBarCodeWidthDot(BarCodeType, (int)length, (int)i, (int)WORK2_V_DOT_3, (int)Wlen, WORK_V_DOT_2);
                            // The narrow-2 attempt (wide 5 for these types) is recorded as the
                            // fallback whether it fits or not.
                            if (i == 2)
                            {
                                defaultN1 = i;
                                WORK2_V_DOT_4 = WORK2_V_DOT_3;
                                initDefaultDot = tmpdot;
                            }
                            if ((tmpdot <= WidthMax) && (tmpdot > tmpTrue))
                            {
                                WORK_V_DOT_0 = i;
                                WORK_V_DOT_1 = WORK2_V_DOT_3;
                                tmpTrue = tmpdot;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            // When nothing fits, narrow 2 and its width are used even though that width is over
            // WidthMax. For a type outside both lists no width was ever computed, so pn1 and
            // TrueWidth become 0 and true is still returned.
            if (WORK_V_DOT_0 == 0)
            {
                // 収まる値が出てこなかったらナロー幅2の値にする
                WORK_V_DOT_0 = defaultN1;
                WORK_V_DOT_1 = WORK2_V_DOT_4;
                tmpTrue = initDefaultDot;
            }
            else
            {
                // For types 0 to 3 and 7, unless Text is 1, a best fit at narrow 1 is replaced by
                // the narrow-2 result. Type 0 with WidthMax 150 fits only narrow 1 (95), so the
                // result becomes narrow 2 at 190. Type 8 keeps narrow 1.
                switch (BarCodeType)
                {
                    // ナロー幅が1になった場合はナロー幅2の値にする
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 7:
                        if (Text != 1)
                        {
                            if (WORK_V_DOT_0 == 1)
                            {
                                WORK_V_DOT_0 = defaultN1;
                                WORK_V_DOT_1 = WORK2_V_DOT_4;
                                tmpTrue = initDefaultDot;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            // pn1 is at most 6 here, so the byte cast keeps its value.
            TrueWidth = tmpTrue;
            pn1 = (byte)(WORK_V_DOT_0);
            return true;
        }


		/// <summary>
		/// QRコードのエラーコレクション指定
		/// </summary>
		/// <param name="iLevel">エラーレベル</param>
		public void SetQRErrorLV(int iLevel)
        {
            // The level is stored as given and returned unchanged by GetQRErrorLV.
            m_QRErrorLV = iLevel;
        }

        /// <summary>
        /// QRコードのエラーコレクション指定取得
        /// </summary>
        /// <returns></returns>
        public int GetQRErrorLV()
        {
            return m_QRErrorLV;
        }

        /// <summary>
        /// マイクロQRコードのエラーコレクション指定
        /// </summary>
        /// <param name="iLevel">エラーレベル</param>
        public void SetMicoQRErrorLV(int iLevel)
        {
            // Kept in its own field, separate from the QR level set above.
            m_MicorQRErrorLV = iLevel;
        }

        /// <summary>
        /// マイクロQRコードのエラーコレクション指定取得
        /// </summary>
        /// <returns></returns>
        public int GetMicoQRErrorLV()
        {
            return m_MicorQRErrorLV;
        }

        /// <summary>
        /// PDF417の誤り検出/訂正レベルの設定
        /// </summary>
        /// <param name="iLevel">エラーレベル</param>
        public void SetPDFErrorLV(int iLevel)
        {
            m_PDFErrorLV = iLevel;
        }

        /// <summary>
        /// PDF417の誤り検出/訂正レベルの設定
        /// </summary>
        /// <returns></returns>
        public int GetPDFErrorLV()
        {
            return m_PDFErrorLV;
        }

        /// <summary>
        /// PDF417のサイズ指定縦
        /// </summary>
        /// <param name="iSize"></param>
        public void SetPDFHVSize(int iSize)
        {
            // The vertical and horizontal PDF417 sizes live in separate fields; each getter reads
            // its field back through an int cast.
            m_PDFHVSize = iSize;
        }

        /// <summary>
        /// PDF417のサイズ指定縦の値を返す
        /// </summary>
        /// <returns></returns>
        public int GetPDFHVSize()
        {
            return (int)m_PDFHVSize;
        }

        /// <summary>
        /// PDF417のサイズ指定横
        /// </summary>
        /// <param name="iSize"></param>
        public void SetPDFSize(int iSize)
        {
            m_PDFSize = iSize;
        }

        /// <summary>
        /// PDF417のサイズ指定横の値を返す
        /// </summary>
        /// <returns></returns>
        public int GetPDFSize()
        {
            return (int)m_PDFSize;
        }

        /// <summary>
        /// PDF417のモード
        /// </summary>
        /// <param name="iMode"></param>
        public void SetPDFMode(int iMode)
        {
            // The mode is stored widened to Int64. GetPDFMode casts it back, so any int passed in
            // comes back unchanged.
            m_PDFMode = (Int64)iMode;
        }

        /// <summary>
        /// PDF417のモードの値を返す
        /// </summary>
        /// <returns></returns>
        public int GetPDFMode()
        {
            return (int)m_PDFMode;
        }

        /// <summary>
        /// Datamatrix用カスタム命令で使う縦サイズ
        /// </summary>
        /// <param name="iSize"></param>
        public void SetDMVHSize(int iSize)
        {
            // Read back by GetDMVHSize through an int cast.
            m_DMVHSize = iSize;
        }

        /// <summary>
        /// Datamatrix用カスタム命令で使う縦サイズ
        /// </summary>
        /// <returns></returns>
        public int GetDMVHSize()
        {
            return (int)m_DMVHSize;
        }

        /// <summary>
		/// CRコードの変換（CR/LFのCRを取り除く）
		/// </summary>
		/// <param name="pSrc">変換対象の印字内容</param>
		/// <param name="pDest">変換後のデータ</param>
		private void ConvertCRCode(byte[] pSrc, ref byte[] pDest)
        {
            // Copies pSrc into a buffer of the same length, which is enough because the output
            // never grows. ESC | digits E runs pass through untouched, and a CR is dropped only
            // when an LF follows it: "A" CR LF "B" becomes "A" LF "B", while a lone CR or LF is
            // kept.
            Int64 pSrcLen = (Int64)(pSrc.Length);//変換対象のデータ長さ
            byte[] ConvertCRdata = null;			//変換後のデータ

            Int64 ConvertedSize = 0;			//変換後のバッファサイズ
            Int64 idx = 0;
            Int32 ConvertCoding = 0;			//コード変換したデータのカウント
                                                // エスケープシーケンスの保存フラグ
            bool f;
            Int64 i, j, k;  //文字列解析用

            // 文字列解析用
            ConvertedSize = (Int64)(pSrc.Length);
            ConvertCRdata = new byte[ConvertedSize];

            idx = 0;
            ConvertCoding = 0;
            while (idx < pSrcLen)
            {
                f = false;
                // This tests the byte at idx, so the ESC | ... E pass-through below runs at each
                // ESC code in the data.
                if (pSrc[idx] == 0x1B)                                //ESCコードは
                {
                    if (idx + 1 < pSrcLen)
                    {
                        // An ESC | run is recognised only when one or more decimal digits end in
                        // "E". The digits give the number of further bytes copied after the E.
                        if (pSrc[idx + 1] == 0x7C)                                 //ESC | x A 1バイト
                        {
                            j = 1;
                            i = 0;
                            while (true)
                            {
                                if (idx + 1 + j < pSrcLen)
                                {
                                    if ((pSrc[idx + 1 + j] >= '0') && (pSrc[idx + 1 + j] <= '9'))
                                    {
                                        i = i * 10 + (pSrc[idx + 1 + j] - '0');
                                        j++;
                                    }
                                    else if ((j >= 2) && (pSrc[idx + 1 + j] == 'E'))
                                    {
                                        j++;
                                        // 見付かったら保存する
                                        f = true;
                                        // Copies ESC, "|", the digits, the E, and then i more
                                        // bytes. For ESC | 2 E x y, i = 2 and j = 3, so 2 + 1 + 1
                                        // + 2 = 6 bytes are copied and idx moves past all of them.
                                        for (k = 0; k < i + 1 + 1 + (j - 1); k++)
                                        {
                                            // If the count runs past the end of the input, copying
                                            // stops there.
                                            if (idx < pSrcLen)
                                            {
                                                ConvertCRdata[ConvertCoding] = pSrc[idx];
                                                ConvertCoding++;
                                                idx++;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        // A byte other than a digit or the closing E, an E with no
                                        // digit before it, or the end of the data abandons the
                                        // run. f stays false and the ESC is then handled as an
                                        // ordinary byte below.
                                        break;
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                            // 文字列を保存した場合はそのまま次へ
                            if (f)
                            {
                                continue;
                            }
                        }
                    }
                }

                // CR/LFのCRは取り除く
                if (!((pSrc[idx] == 0x0D) && (idx + 1 < pSrcLen) && (pSrc[idx + 1] == 0x0A)))
                {
                    // A CR in the last position is kept because no LF can follow it. Only the CR
                    // of a pair is dropped; the LF is copied on the next pass.
                    ConvertCRdata[ConvertCoding] = pSrc[idx];       // ポインタ書き込み
                    ConvertCoding++;            // １バイト加算
                }
                idx++;
            }
            // The output is cut to the number of bytes written. The buffer is sized to the input,
            // so unused tail slots are dropped, while zero bytes inside the real data are kept.
            ConvertCRdata = ConvertCRdata.Take(ConvertCoding).ToArray();
            // The trimmed array holds exactly the bytes written.
            pDest = ConvertCRdata;
        }

        /// <summary>
		/// 漢字コード変換
		/// </summary>
		/// <param name="pSrc">変換対象の印字内容</param>
		/// <param name="pDest">変換後のデータ</param>
		private void ConvertKANJI(byte[] pSrc, ref byte[] pDest)
        {
            // 文字列解析用
            Int64 pSrcLen = (Int64)(pSrc.Length);
            // Rewrites Shift JIS text for the printer. Each run of double-byte characters is
            // wrapped in 0x1C 0x26 … 0x1C 0x2E, and ordinary pairs are converted to JIS through
            // _mbcjmstojis. Pairs in ED40–EDFC, EE40–EEFC, FA40–FAFC, FB40–FBFC or FC40–FC4B are
            // sent as their raw Shift JIS bytes between 0x1C 0x43 0x01 and 0x1C 0x43 0x00.
            Int32 ConvertCoding = 0;

            // Every Insert uses ConvertedSize, which always equals the list's count, so each
            // insert appends at the end.
            List<byte> ConvertKANJIdata = new List<byte>();

            bool KANJIMode = false;			// 漢字モード

            UInt16 SJISKanji = 0;     // SJIS漢字コード
            UInt16 JISKanji = 0;      // JIS漢字コード
            Int32 ConvertedSize = 0;	// 変換後の全体サイズ
            byte[] Convertdata = null;
            bool f;
            Int64 i, j, k;

            KANJIMode = false;	            //漢字モードはオフ状態
            ConvertCoding = 0;
            ConvertedSize = 0;
            {
                while (ConvertCoding < pSrcLen)
                {                         //全データを処理するまで繰り返す
                    f = false;
                    if (pSrc[ConvertCoding] == 0x1b)                           //ESCコードは
                    {
                        // The test is <, so pSrc[ConvertCoding + 1] is read only when it lies
                        // within the data.
                        if (ConvertCoding + 1 < pSrcLen)
                        {
                            // Same ESC | digits E pass-through as in ConvertCRCode. Kanji mode is
                            // neither opened nor closed around the copied run.
                            if (pSrc[ConvertCoding + 1] == 0x7C)                      //ESC | x A 1バイト
                            {
                                j = 1;
                                i = 0;
                                while (true)
                                {
                                    if (ConvertCoding + 1 + j < pSrcLen)
                                    {
                                        if ((pSrc[ConvertCoding + 1 + j] >= '0') && (pSrc[ConvertCoding + 1 + j] <= '9'))    // 10進数
                                        {
                                            i = i * 10 + (pSrc[ConvertCoding + 1 + j] - '0');
                                            j++;
                                        }
                                        else if ((j >= 2) && (pSrc[ConvertCoding + 1 + j] == 'E'))   // 終了
                                        {
                                            j++;
                                            // 見付かったら保存する
                                            f = true;
                                            for (k = 0; k < i + 1 + 1 + (j - 1); k++)
                                            {
                                                if (ConvertCoding < pSrcLen)
                                                {
                                                    ConvertKANJIdata.Insert(ConvertedSize, pSrc[ConvertCoding]);
                                                    ConvertedSize++;
                                                    ConvertCoding++;
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                            break;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                // 文字列を保存した場合は次へ
                                if (f)
                                {
                                    continue;
                                }
                            }
                        }
                    }

                    // Lead bytes are 0x81 to 0x9F and 0xE0 to 0xFC (see _ismbblead). The mode-on
                    // pair is written once per run, before its first lead byte.
                    if (_ismbblead(pSrc[ConvertCoding]))		// 漢字コードかテストする
                    {
                        if (!KANJIMode)				// 漢字印字のモードかテストする
                        {
                            ConvertKANJIdata.Insert(ConvertedSize, (byte)(0x1C));	 // 漢字印字モード設定コードを生成する
                            ConvertedSize++;		// カウントアップ
                            ConvertKANJIdata.Insert(ConvertedSize, (byte)(0x26));
                            ConvertedSize++;		// カウントアップ
                            KANJIMode = true;		// 漢字モードにする
                        }
                        // A lead byte in the last position is copied as it is, still inside kanji
                        // mode, and the closing pair follows it at the end.
                        if (ConvertCoding + 1 < pSrcLen)                                 // 次データがあるか？
                        {
                            // Lead and trail are combined high byte first, so 0x88 0x9F gives
                            // 0x889F.
                            SJISKanji = (UInt16)((pSrc[ConvertCoding] << 8) | pSrc[ConvertCoding + 1]);
                            if (((0xED40 <= SJISKanji) && (SJISKanji <= 0xEDFC))
                                || ((0xEE40 <= SJISKanji) && (SJISKanji <= 0xEEFC))
                                || ((0xFA40 <= SJISKanji) && (SJISKanji <= 0xFAFC))
                                || ((0xFB40 <= SJISKanji) && (SJISKanji <= 0xFBFC))
                                || ((0xFC40 <= SJISKanji) && (SJISKanji <= 0xFC4B)))
                            {
                                // ユーザー定義領域
                                ConvertKANJIdata.Insert(ConvertedSize, (byte)(0x1C)); // 文字描画データコード出力
                                ConvertedSize++;
                                ConvertKANJIdata.Insert(ConvertedSize, (byte)(0x43));
                                ConvertedSize++;
                                ConvertKANJIdata.Insert(ConvertedSize, (byte)(0x01));
                                ConvertedSize++;
                                ConvertKANJIdata.Insert(ConvertedSize, (byte)(SJISKanji >> 8));
                                ConvertedSize++;
                                ConvertKANJIdata.Insert(ConvertedSize, (byte)(SJISKanji & 0xFF));
                                ConvertedSize++;
                                ConvertCoding++;                     // 文字列ポインタ加算
                                ConvertCoding++;                     // 文字列ポインタ加算
                                ConvertKANJIdata.Insert(ConvertedSize, (byte)(0x1C)); // 文字描画データコード出力
                                ConvertedSize++;
                                ConvertKANJIdata.Insert(ConvertedSize, (byte)(0x43));
                                ConvertedSize++;
                                ConvertKANJIdata.Insert(ConvertedSize, (byte)(0x00));
                                ConvertedSize++;
                            }
                            else
                            {
                                // For example, 0x889F becomes 0x3021, and its high byte is written
                                // first.
                                JISKanji = _mbcjmstojis(SJISKanji);	// SJIS漢字をJIS漢字に変換する
                                ConvertKANJIdata.Insert(ConvertedSize, (byte)(JISKanji >> 8)); // ポインタ書き込み
                                ConvertedSize++;			// カウントアップ
                                ConvertKANJIdata.Insert(ConvertedSize, (byte)(JISKanji & 0xFF));	// ポインタ書き込み
                                ConvertedSize++;			// カウントアップ

                                ConvertCoding++;			// 文字列ポインタ加算
                                ConvertCoding++;			// 文字列ポインタ加算
                            }
                        }
                        else
                        {
                            ConvertKANJIdata.Insert(ConvertedSize, pSrc[ConvertCoding]);	   // ポインタ書き込み
                            ConvertedSize++;			// カウントアップ
                            ConvertCoding++;			// 文字列ポインタ加算
                        }
                    }
                    else
                    {
                        // Any non-lead byte closes an open kanji run before it is copied. The
                        // bytes 0x88 0x9F "A" become 0x1C 0x26 0x30 0x21 0x1C 0x2E "A".
                        if (KANJIMode)				// 漢字印字のモードかテストする
                        {
                            ConvertKANJIdata.Insert(ConvertedSize, (byte)(0x1C));	  // 漢字印字モード解除コードを生成する
                            ConvertedSize++;			// カウントアップ
                            ConvertKANJIdata.Insert(ConvertedSize, (byte)(0x2E));
                            ConvertedSize++;			// カウントアップ
                            KANJIMode = false;			// 漢字モード解除
                        }
                        ConvertKANJIdata.Insert(ConvertedSize, pSrc[ConvertCoding]);	// ポインタ書き込み
                        ConvertedSize++;			// カウントアップ
                        ConvertCoding++;			// 文字列ポインタ加算
                    }
                }

                // 漢字モードを解除が漏れないよう最後をチェック
                if (KANJIMode)					// 漢字なのか
                {
                    ConvertKANJIdata.Insert(ConvertedSize, (byte)(0x1C));	   // 漢字印時モード解除コードを生成する
                    ConvertedSize++;			// カウントアップ
                    ConvertKANJIdata.Insert(ConvertedSize, (byte)(0x2E));
                    ConvertedSize++;			// カウントアップ
                }
            }
            // Copied into an array of exactly ConvertedSize bytes for the caller.
            Convertdata = new byte[ConvertedSize];
            for (i = 0; i < ConvertedSize; i++)
            {
                Convertdata[i] = ConvertKANJIdata[(int)i];
            }
            pDest = Convertdata;
        }

        /// <summary>
        /// 漢字をSJISからJISに変換
        /// </summary>
        /// <param name="wSJIS"></param>
        /// <returns></returns>
        private static UInt16 _mbcjmstojis(UInt16 wSJIS)
        {
            // BitConverter works in machine byte order. On a little-endian machine GetBytes puts
            // the low byte first, so reversing gives the high-then-low order that Sjis2Jis reads,
            // and its output is reversed again before ToInt16. 0x889F goes to 0x30 0x21 and comes
            // back as 0x3021.
            byte[] bytes = BitConverter.GetBytes(wSJIS);
            byte[] strJis = Sjis2Jis(bytes.Reverse().ToArray());
            return (UInt16)BitConverter.ToInt16(strJis.Reverse().ToArray(), 0);
        }

        // 以下変換処理している。
        public static byte[] Sjis2Jis(byte[] targetbyte)
        {

            //バイト数が2で割り切れるかを確認
            if (targetbyte.Length % 2 != 0)
            {
                // The input is read as two-byte pairs, so an odd length throws before any output
                // is built.
                throw new Exception("Not divisible by two.");
            }

            List<byte[]> ByteList = new List<byte[]>();
            List<byte> OutputByte = new List<byte>();


            //２バイトずつに分割
            for (int i = 0; i < targetbyte.Length; i += 2)
            {
                ByteList.Add(new byte[] { targetbyte[i], targetbyte[i + 1] });
            }

            //２バイトずつ繰り返し作業
            foreach (byte[] b in ByteList)
            {
                //２バイトの１バイト目が 129～159、224～239 の範囲に入る場合
                if ((b[0] >= 129 && b[0] <= 159) || (b[0] >= 224 && b[0] <= 239))
                {

                    //２バイトの２バイト目が 0 か 255 の場合は変換しない
                    if (b[1] == 0 || b[1] == 255)
                    {
                        // A pair whose lead is in 129–159 or 224–239 but whose trail is 0 or 255
                        // is copied unchanged, as is any pair with another lead byte.
                        OutputByte.AddRange(b);

                    }
                    else //１バイト目のSJISをJISに変換
                    {
                        // The lead maps to two JIS rows: (lead − 129) × 2 + 33 below 193, and
                        // (lead − 193) × 2 + 33 from 193 up, which covers leads 224 to 239. The
                        // second row is used when the trail is 159 or more. For 0x88 0x9F, (136 −
                        // 129) × 2 + 33 = 47, and trail 159 adds 1 to give 48 (0x30); lead 0xE0
                        // starts at 95.
                        int HIGH = b[0];

                        int NEW_HIGH = 0;

                        int HIGH1F = 193;
                        int HIGH1 = 129;
                        int HIGH11 = 33;

                        int HIGH9F = 159;
                        int HIGH9 = 255;
                        int HIGH91 = 1;
                        int HIGH91E = 30;

                        //２バイト目のSJISをJISに変換
                        int LOW = b[1];

                        int NEW_LOW = 0;

                        int LOW1E = 158;
                        int LOW1F = 31;
                        int LOW1F1 = 96;
                        int LOW1F2 = 32;
                        int LOW1F3 = 126;

                        if (HIGH >= HIGH1F)
                        {
                            NEW_HIGH = HIGH - HIGH1F;
                            NEW_HIGH = (NEW_HIGH * 2) + HIGH11;
                        }
                        else
                        {
                            NEW_HIGH = HIGH - HIGH1;
                            NEW_HIGH = (NEW_HIGH * 2) + HIGH11;
                        }

                        //２バイト目が159～255の場合は１バイト目に１を足す
                        if (LOW >= HIGH9F && LOW <= HIGH9)
                        {
                            NEW_HIGH++;
                        }

                        //２バイト目が1～30の場合は１バイト目を255とする
                        if (LOW >= HIGH91 && LOW <= HIGH91E)
                        {
                            NEW_HIGH = HIGH9;
                        }

                        //２バイト目の範囲によって引く数を変える
                        if (LOW <= LOW1E)
                        {
                            // Trails up to 127 lose 31, trails 128 to 158 lose 32, and from 159 up
                            // they lose 126. So 0x40 (64) gives 33, 0x80 (128) gives 96 and 0x9F
                            // (159) gives 33, which makes 0x81 0x40 become 0x21 0x21.
                            if ((LOW - LOW1F) > LOW1F1)
                            {
                                NEW_LOW = LOW - LOW1F2;
                            }
                            else
                            {
                                NEW_LOW = LOW - LOW1F;
                            }
                        }
                        else
                        {
                            NEW_LOW = LOW - LOW1F3;
                        }

                        byte output1 = (byte)NEW_HIGH;
                        byte output2 = (byte)NEW_LOW;

                        //出力バッファに入れる
                        OutputByte.Add(output1);
                        OutputByte.Add(output2);
                    }
                }
                else //１バイト目が範囲外の場合はシフトJISではない。
                {
                    OutputByte.AddRange(b);
                }
            }


            return OutputByte.ToArray();
        }

        /// <summary>
        /// マルチバイトのリードバイトかをチェックする
        /// </summary>
        /// <param name="str">対象の字</param>
        /// <returns>true:次の文字と組になるもの　false:リード文字ではない</returns>
        private bool _ismbblead(byte str)
        {
            // True for 0x81 to 0x9F and 0xE0 to 0xFC, the bytes that ConvertKANJI treats as the
            // first byte of a two-byte pair.
            return (((0x81 <= str) && (str <= 0x9F)) || ((0xE0 <= str) && (str <= 0xFC)));
        }

        /// <summary>
        /// 印字キューからPOSレシート印字の印字幅を取得する
        /// </summary>
        /// <param name="pSendToken"></param>
        /// <returns></returns>
        public int GetDataWidth(SENDTOKEN pSendToken)
        {
            // Returns the widest line in the whole queue in dots, using the same byte rules as
            // GetRotateWidth but counting every token, not just those inside a range. Tokens are
            // read from last to first, so size, magnification and width tokens affect the data
            // stored before them. A null entry returns 0 even if widths were already found.
            TOKEN pToken;
            bool t2 = false;		// 漢字フラグ
            int cq, cw;

            // Stays 0 until a 403 token is met. Text scanned before any size token adds nothing,
            // or only the spacing setting on the plain path.
            Int32 ANKcharX = 0;	// ANK文字幅
            Int32 strLen = 0;		// 1行ごとの印字幅
            int charWidth = 0;  	// 印字幅
            int fontTimes = 1;
            int thai_flag = 0;

            //印字データキューの末尾から解析する
            for (cq = pSendToken.TokenList.Count - 1; cq >= 0; cq--)
            {
                pToken = pSendToken.TokenList[cq];
                if (pToken == null)
                {
                    return (0);
                }

                switch (pToken.Token)
                {
                    // The range markers add no width here.
                    case 154:
                    case 155:
                    case 156:
                        break;
                    case 403:	// 文字サイズ
                        switch (pToken.TokenParm)
                        {
                            case 1:
                                ANKcharX = 12;
                                break;
                            case 2:
                                ANKcharX = 10;
                                break;
                            case 3:
                                ANKcharX = 8;
                                break;
                            default:
                                break;
                        }
                        break;
                    case 101:
                    case 501:	// 印字データ
                        // Bytes are measured as in GetRotateWidth: kanji on/off pairs, CR/LF line
                        // breaks, the 936 and 950 byte ranges, the 874 combining state, and the
                        // plain path with AnkCharsSpacing.
                        cw = 0;
                        while (cw < pToken.lDataLen)
                        {
                            // 漢字コードか
                            if (pToken.pData[cw] == 0x1C)
                            {
                                if (cw + 1 < pToken.lDataLen)
                                {
                                    // 漢字ONコードか
                                    if (pToken.pData[cw + 1] == 0x26)
                                    {
                                        // 漢字ON
                                        t2 = true;
                                        // t2 is not reset between tokens, so a kanji run split
                                        // across data tokens is still counted two bytes per
                                        // character.
                                        cw++;
                                        cw++;
                                        continue;
                                    }
                                    // 漢字OFFコードか
                                    else if (pToken.pData[cw + 1] == 0x2E)
                                    {
                                        // 漢字OFF
                                        t2 = false;
                                        cw++;
                                        cw++;
                                        continue;
                                    }
                                }
                            }

                            // 改行コード
                            if ((pToken.pData[cw] == 0x0D) || (pToken.pData[cw] == 0x0A))
                            {
                                cw++;
                                if (strLen > charWidth)
                                {
                                    charWidth = strLen;
                                }
                                strLen = 0;				// 文字数を初期化
                            }
                            // 中国語（簡体字）
                            else if (m_pPosPrinter.m_CharacterSet == 936)
                            {
                                if ((0x20 <= pToken.pData[cw]) && (pToken.pData[cw] <= 0x7F))
                                {
                                    // With size 3 (8 dots) and fontTimes 2, each single-byte
                                    // character here adds 16.
                                    strLen += ANKcharX * fontTimes;			// 文字カウント(ANK)
                                    cw++;
                                }
                                else if ((0x81 <= pToken.pData[cw]) && (pToken.pData[cw] <= 0xFE))
                                {
                                    if (((0x40 <= pToken.pData[cw + 1]) && (pToken.pData[cw + 1] <= 0x7E))
                                        || ((0x80 <= pToken.pData[cw + 1]) && (pToken.pData[cw + 1] <= 0xFE)))
                                    {
                                        // 2バイト文字
                                        strLen += ANKcharX * 2 * fontTimes;
                                        cw += 2;
                                    }
                                    else if ((0x30 <= pToken.pData[cw + 1]) && (pToken.pData[cw + 1] <= 0x39))
                                    {
                                        if ((0x81 <= pToken.pData[cw + 2]) && (pToken.pData[cw + 2] <= 0xFE)
                                            && (0x30 <= pToken.pData[cw + 3]) && (pToken.pData[cw + 3] <= 0x39))
                                        {
                                            // 4バイト文字
                                            strLen += ANKcharX * 2 * fontTimes;
                                            cw += 4;
                                        }
                                        else
                                        {
                                            strLen += ANKcharX * fontTimes;
                                            cw++;
                                        }
                                    }
                                    else
                                    {
                                        strLen += ANKcharX * fontTimes;
                                        cw++;
                                    }
                                }
                                else
                                {
                                    strLen += ANKcharX * fontTimes;
                                    cw++;
                                }
                            }
                            // 中国語（繁体字）
                            else if (m_pPosPrinter.m_CharacterSet == 950)
                            {
                                if (((0x20 <= pToken.pData[cw]) && (pToken.pData[cw] <= 0xA0)) || (pToken.pData[cw] == 0xFF))
                                {
                                    // 半角
                                    strLen += ANKcharX * fontTimes;			// 文字カウント(ANK)
                                    cw++;
                                }
                                else
                                {
                                    strLen += ANKcharX * 2 * fontTimes;		// 文字カウント(全角)
                                    cw++;
                                    cw++;
                                }
                            }
                            else
                            {
                                if (t2 == true)
                                {
                                    // 漢字
                                    strLen += ANKcharX * 2 * fontTimes;
                                    cw++;
                                    cw++;
                                }
                                // ANK、タイ語
                                else if (pIni.IsAsiaLang())
                                {
                                    if (m_pPosPrinter.m_CharacterSet == 874)
                                    {
                                        // Same combining-state machine as GetRotateWidth: a group
                                        // A byte followed by up to two group B bytes takes one
                                        // cell.
                                        switch (thai_flag)
                                        {
                                            case 0:
                                                if (ThaiCharCheckGroupA(pToken.pData[cw]))
                                                {
                                                    thai_flag = 1;
                                                }
                                                strLen += ANKcharX * fontTimes;			// 文字カウント(ANK)
                                                cw++;
                                                break;
                                            case 1:
                                                if (ThaiCharCheckGroupA(pToken.pData[cw]))
                                                {
                                                    strLen += ANKcharX * fontTimes;		// 文字カウント(ANK)
                                                    cw++;
                                                    thai_flag = 1;
                                                }
                                                else if (ThaiCharCheckGroupB(pToken.pData[cw]))
                                                {
                                                    cw++;
                                                    thai_flag = 2;
                                                }
                                                else
                                                {
                                                    strLen += ANKcharX * fontTimes;	    // 文字カウント(ANK)
                                                    cw++;
                                                    thai_flag = 0;
                                                }
                                                break;
                                            case 2:
                                                if (ThaiCharCheckGroupA(pToken.pData[cw]))
                                                {
                                                    strLen += ANKcharX * fontTimes;		// 文字カウント(ANK)
                                                    cw++;
                                                    thai_flag = 1;
                                                }
                                                else if (ThaiCharCheckGroupB(pToken.pData[cw]))
                                                {
                                                    cw++;
                                                    thai_flag = 0;
                                                }
                                                else
                                                {
                                                    strLen += ANKcharX * fontTimes;	    // 文字カウント(ANK)
                                                    cw++;
                                                    thai_flag = 0;
                                                }
                                                break;
                                            case 3:
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        strLen += ANKcharX * fontTimes;			// 文字カウント(ANK)
                                        cw++;
                                    }
                                }
                                else
                                {
                                    strLen += (ANKcharX + int.Parse(this.pIni.AnkCharsSpacing)) * fontTimes;			// 文字カウント(ANK)
                                    cw++;
                                }
                            }
                        }

                        // 続きのデータでない場合はタイ文字の状態を初期化する
                        if (pIni.IsAsiaLang())
                        {
                            // Only a 501 token keeps thai_flag for the next data token scanned.
                            if (pToken.Token != 501)
                            {
                                thai_flag = 0;
                            }
                        }

                        // Unlike GetRotateWidth, each data token closes its line here. A line
                        // split over two data tokens counts as two lines: "AB" and "CD" in
                        // separate 101 tokens at 12 dots give 24, not 48.
                        if (strLen > charWidth)
                        {
                            charWidth = strLen;
                        }
                        strLen = 0;

                        break;
                    case 157:    // 改行
                        if (strLen > charWidth)
                        {
                            charWidth = strLen;
                        }
                        strLen = 0;
                        break;
                    // These settings apply to every data token met later in the scan, not only
                    // inside a range.
                    case 128:
                        fontTimes = 1;
                        break;
                    case 113:
                        fontTimes = 2;
                        break;
                    case 110:
                        fontTimes = 1;
                        break;
                    case 115:
                        fontTimes = 1;
                        break;
                    case 111:
                        fontTimes = 2;
                        break;
                    case 126:					// 倍率指定
                        fontTimes = pToken.TokenParm;
                        break;
                    case 150:
                    case 152:					// 幅指定（ドット単位）
                        // The parameter is taken as a whole line width and replaces what was
                        // counted since the last break, as in GetRotateWidth.
                        strLen = pToken.TokenParm;
                        if (strLen > charWidth)
                        {
                            charWidth = strLen;
                        }
                        strLen = 0;
                        break;
                }
            }

            return (charWidth);
        }

        /// <summary>
		/// 帳票印字ヘッダへストアされているトークンを全て開放する処理を行います（ターン発行）
		/// </summary>
		private void FlushTurnPrintQueue(int Station)
        {
            // Only station 2 is handled; any other value does nothing.
            if (Station == 2)	// 対象ステーションのみ
            {
                SENDTOKEN pQueue = this.m_pRecTurnQueue;
                // DestroySendToken gets the queue by reference and its result is written back. The
                // field is then set to null regardless, so after a station 2 call it is always
                // null.
                this.m_comm.DestroySendToken(ref pQueue);
                this.m_pRecTurnQueue = pQueue;

                this.m_pRecTurnQueue = null;
            }
        }

        /// <summary>
        /// 帳票印字ヘッダへストアされているトークンを全て開放する処理を行います（帳票モード）
        /// </summary>
        /// <param name="Station"></param>
        private void FlushPagePrintQueue( int Station)
        {
            // Same steps as FlushTurnPrintQueue, applied to m_pRecPageModeQueue, which is also
            // left null.
            if (Station == 2)	// 対象ステーションのみ
            {
                SENDTOKEN pQueue = this.m_pRecPageModeQueue;
                this.m_comm.DestroySendToken(ref pQueue);
                this.m_pRecPageModeQueue = pQueue;

                this.m_pRecPageModeQueue = null;
            }
        }
        #endregion
    }
}
