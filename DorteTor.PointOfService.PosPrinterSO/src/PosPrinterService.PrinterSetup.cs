/*
 * Builds one configuration byte sequence from the settings in pIni, sends it to the printer at
 * DevicePath, and then waits for the device to acknowledge and finish resetting. Device names
 * containing FP1000, FP2000, FP2100 or FP2200 get their bytes from MakePrinterSettingData_FP1000.
 * Every other model gets a sequence built inline from commands that each start 0x1D 0x28 0x45,
 * followed by a two-byte length (count in the first byte, 0 in the second) and that many payload
 * bytes. Which items are written depends on substrings of m_SemaphoreDeviceName, on isSerial and
 * on inf.fLAN. The finished bytes are queued on AsyncOutputMonitor. On non-LAN links the method
 * waits for a PrinterSetting response before calling ResetCmdWait, and if either one fails it
 * returns false.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.PointOfService;

namespace DorteTor.PointOfService.PosPrinterSO
{
    public partial class PosPrinterService : PosPrinter
    {
        #region Private method

        /// <summary>
        /// Returns true only when the request was queued, the non-LAN response check (if it
        /// applies) got a non-null response, and ResetCmdWait succeeded. isSerial decides which of
        /// two slots carries BatchPrint and whether the serial communication commands are added.
        /// Every pIni string read below is compared with Equals or Contains, so a null field throws
        /// NullReferenceException instead of falling into a default branch.
        /// </summary>
        private bool PrinterSetting_SERIAL(INI_INF pIni, bool isSerial)
        {
            // Every write goes through iPrint, so when building ends iPrint is the number of bytes
            // actually used, and only that prefix is logged and sent. Writes index the array
            // directly, so the longest sequence any model and option mix can produce must fit in
            // these 512 bytes.
            byte[] abytWriteCommData = new byte[512];   // 送信用コマンドデータ
            int iPrint;
            bool fRet;
            String strData = "";
            String strRollPaperCutPosition = "";
            int iSendCount = 0;
            bool fOkIgnoreBM = false;
            int iBMNear = 0;
            // Must start at 0 because both the FP1000 builder and the inline builder append from
            // this index.
            iPrint = 0;
            #region FP510K
            // Substring matching means any device name that embeds one of these model strings
            // takes this branch, and all FP510-family and FP32L names fall to the inline builder
            // below.
            if (m_SemaphoreDeviceName.Contains("FP1000") || m_SemaphoreDeviceName.Contains("FP2000") || m_SemaphoreDeviceName.Contains("FP2100") || m_SemaphoreDeviceName.Contains("FP2200") || m_SemaphoreDeviceName.Contains("FP2000L"))
            {
                // The builder fills the shared buffer and advances iPrint by reference, so the
                // logging and sending code after the regions sees its byte count unchanged.
                MakePrinterSettingData_FP1000(pIni, ref abytWriteCommData, ref iPrint, isSerial);
            }
            #endregion
            #region FP510
            else
            {
                // First command: the header bytes, then a length of 3 in the next two bytes, which
                // covers exactly the three payload bytes 1, 0x49 and 0x4E.
                abytWriteCommData[iPrint++] = 0x1D;
                abytWriteCommData[iPrint++] = 0x28; //(
                abytWriteCommData[iPrint++] = 0x45; //E

                // 内蔵プリンタ辞書番号
                abytWriteCommData[iPrint++] = 3;    // 辞書番号0、辞書ファイル番号1
                // With the length convention used by every command here, the 3 and 0 above form
                // the byte count, and this 1 is the first of the three counted payload bytes.
                abytWriteCommData[iPrint++] = 0;
                abytWriteCommData[iPrint++] = 1;
                abytWriteCommData[iPrint++] = 0x49; //I
                abytWriteCommData[iPrint++] = 0x4E; //N

                // トフプリ辞書番号
                abytWriteCommData[iPrint++] = 0x1D;
                abytWriteCommData[iPrint++] = 0x28; //(
                abytWriteCommData[iPrint++] = 0x45; //E
                // Remembers where this command's length byte sits so it can be overwritten once
                // the variable-length payload is complete, because model-specific items change the
                // byte count.
                iBMNear = iPrint;
                // A placeholder that is overwritten later. Without the FP510II items exactly 46
                // payload bytes follow the two length bytes, so the value is already right for
                // those models. With the FP510II items the patch raises it to 55.
                abytWriteCommData[iPrint++] = 46;
                abytWriteCommData[iPrint++] = 0;    // 辞書番号0
                abytWriteCommData[iPrint++] = 3;    // 辞書ファイル番号1
                abytWriteCommData[iPrint++] = 1;
                abytWriteCommData[iPrint++] = 48;   // データ1
                abytWriteCommData[iPrint++] = 48;   // データ2
                abytWriteCommData[iPrint++] = 50;   // データ3
                abytWriteCommData[iPrint++] = 48;   // データ4
                abytWriteCommData[iPrint++] = 48;   // データ5
                abytWriteCommData[iPrint++] = 49;   // データ6
                abytWriteCommData[iPrint++] = 48;   // データ7

                // Values 48, 49 and 50 written throughout these flag slots are the ASCII codes of
                // '0', '1' and '2'. Each setting picks one of them by an exact string comparison,
                // which is case-sensitive.
                if (pIni.PowerOnNotify.Equals("1"))
                {
                    abytWriteCommData[iPrint++] = 49;   // メッセージ通知有効
                }
                else
                {
                    abytWriteCommData[iPrint++] = 48;   // メッセージ通知無効
                }

                abytWriteCommData[iPrint++] = 2;    // 辞書番号1、辞書ファイル番号2
                abytWriteCommData[iPrint++] = 50;   // 辞書番号1
                abytWriteCommData[iPrint++] = 50;
                abytWriteCommData[iPrint++] = 50;   // 辞書ファイル番号2
                abytWriteCommData[iPrint++] = 50;   // データ1
                abytWriteCommData[iPrint++] = 50;   // データ2
                abytWriteCommData[iPrint++] = 50;   // データ3
                abytWriteCommData[iPrint++] = 50;   // データ4
                abytWriteCommData[iPrint++] = 49;   // データ5
                abytWriteCommData[iPrint++] = 8;    // データ6
                abytWriteCommData[iPrint++] = 48;   // データ7
                abytWriteCommData[iPrint++] = 50;   // データ8

                // BM判定機能
                if (pIni.BMCheckAtPowerOn.Equals("E"))
                {
                    abytWriteCommData[iPrint++] = 49;
                }
                else
                {
                    abytWriteCommData[iPrint++] = 48;
                }

                abytWriteCommData[iPrint++] = 50;
                abytWriteCommData[iPrint++] = 50;
                abytWriteCommData[iPrint++] = 50;
                abytWriteCommData[iPrint++] = 50;
                abytWriteCommData[iPrint++] = 50;

                // Only FP510II names add these nine bytes, starting at the 125 marker. The length
                // patch further down accounts for them.
                if (m_SemaphoreDeviceName.Contains("FP510IISER") || m_SemaphoreDeviceName.Contains("FP510IIPAR") || m_SemaphoreDeviceName.Contains("FP510IILAN") || m_SemaphoreDeviceName.Contains("FP510IIUSB"))
                {
                    abytWriteCommData[iPrint++] = 125;  // データ14
                    abytWriteCommData[iPrint++] = 50;
                    abytWriteCommData[iPrint++] = 50;
                    abytWriteCommData[iPrint++] = 50;
                    abytWriteCommData[iPrint++] = 50;

                    // The sense here is the reverse of most flags in this command: "E" writes 48
                    // and any other value writes 49.
                    if (pIni.AutoLogoPrint.Equals("E"))
                    {
                        abytWriteCommData[iPrint++] = 48;
                    }
                    else
                    {
                        abytWriteCommData[iPrint++] = 49;
                    }

                    abytWriteCommData[iPrint++] = 50;
                    abytWriteCommData[iPrint++] = 50;
                    abytWriteCommData[iPrint++] = 50;
                }
                abytWriteCommData[iPrint++] = 126;  // データ15

                // エラー通知機能
                if (m_SemaphoreDeviceName.Contains("FP510KLAN"))
                {
                    if (pIni.ErrorAlert.Equals("E"))
                    {
                        abytWriteCommData[iPrint++] = 49;
                    }
                    else
                    {
                        abytWriteCommData[iPrint++] = 48;
                    }
                }
                else
                {
                    abytWriteCommData[iPrint++] = 50;
                }

                // Any ProcessID other than "S", including an empty string, writes 49.
                if (pIni.ProcessID.Equals("S"))
                {
                    abytWriteCommData[iPrint++] = 48;
                }
                else
                {
                    abytWriteCommData[iPrint++] = 49;
                }

                abytWriteCommData[iPrint++] = 49;

                // The cutter mode goes into this slot only when DependCutCommand is "F". When it
                // is "T", a separate cutter command is appended later, and this slot gets 50.
                if (pIni.DependCutCommand.Equals("F"))
                {
                    if (pIni.CuterMode.Equals("P"))
                    {
                        abytWriteCommData[iPrint++] = 48;
                    }
                    else
                    {
                        abytWriteCommData[iPrint++] = 49;
                    }
                }
                else
                {
                    abytWriteCommData[iPrint++] = 50;
                }

                abytWriteCommData[iPrint++] = 48;
                abytWriteCommData[iPrint++] = 48;

                // ペーパーニアエンド感知機能
                if (pIni.PNESense)
                {
                    abytWriteCommData[iPrint++] = 49;
                }
                else
                {
                    abytWriteCommData[iPrint++] = 48;
                }

                if (pIni.ErrorRecoveryMode.Equals("1"))
                {
                    abytWriteCommData[iPrint++] = 48;
                }
                else
                {
                    abytWriteCommData[iPrint++] = 49;
                }

                abytWriteCommData[iPrint++] = 127;  // データ16
                                                    // BM判定設定
                if (pIni.BlackMark.Equals("T"))
                {
                    abytWriteCommData[iPrint++] = 49;   // ブラックマーク読み取り有効
                }
                else
                {
                    abytWriteCommData[iPrint++] = 48;
                }

                // An empty AutoAlignment writes 50, so an unset value is told apart from a set
                // value that is not "E". FontTypeface below follows the same rule.
                if (pIni.AutoAlignment.Length > 0)
                {
                    if (pIni.AutoAlignment.Equals("E"))
                    {
                        abytWriteCommData[iPrint++] = 49;
                    }
                    else
                    {
                        abytWriteCommData[iPrint++] = 48;
                    }
                }
                else
                {
                    abytWriteCommData[iPrint++] = 50;
                }

                abytWriteCommData[iPrint++] = 48;
                if (pIni.BMFeedCut.Equals("E"))
                {
                    abytWriteCommData[iPrint++] = 49;
                }
                else
                {
                    abytWriteCommData[iPrint++] = 48;
                }

                if (pIni.FontTypeface.Length > 0)
                {
                    if (pIni.FontTypeface.Equals("Gothic"))
                    {
                        abytWriteCommData[iPrint++] = 49;
                    }
                    else
                    {
                        abytWriteCommData[iPrint++] = 48;
                    }
                }
                else
                {
                    abytWriteCommData[iPrint++] = 50;
                }

                abytWriteCommData[iPrint++] = 50;
                abytWriteCommData[iPrint++] = 50;
                // BatchPrint is written in exactly one of two slots. Serial links use this slot,
                // and non-serial links use the matching slot in the next command. Whichever slot
                // goes unused gets 50.
                if (isSerial)
                {
                    if (pIni.BatchPrint.Equals("E"))
                    {
                        abytWriteCommData[iPrint++] = 49;
                    }
                    else
                    {
                        abytWriteCommData[iPrint++] = 48;
                    }
                }
                else
                {
                    abytWriteCommData[iPrint++] = 50;
                }

                // Patches the length: iPrint minus the index of the length byte, minus the two
                // length bytes. Without FP510II the length byte is at 11, the payload runs from 13
                // to 58, iPrint is 59, and 59 - 11 - 2 = 46.
                abytWriteCommData[iBMNear] = (byte)(iPrint - iBMNear - 2);

                abytWriteCommData[iPrint++] = 0x1D;
                abytWriteCommData[iPrint++] = 0x28; //(
                abytWriteCommData[iPrint++] = 0x45; //E

                // Fixed length 10. It counts 3, 125, 50, 50, the RollPaperUnitPE byte, 50, 50, 50,
                // the RollPaperUnit byte and the BatchPrint slot, which every path writes.
                abytWriteCommData[iPrint++] = 10;    // コマンド部のデータサイズ
                abytWriteCommData[iPrint++] = 0;
                abytWriteCommData[iPrint++] = 3;    // 辞書番号0、辞書ファイル番号5
                abytWriteCommData[iPrint++] = 125;
                abytWriteCommData[iPrint++] = 50;   // 辞書番号5
                abytWriteCommData[iPrint++] = 50;
                // Only the exact text "0" selects 48. Any other value, including an empty string,
                // selects 49. RollPaperUnit below behaves the same way.
                if (pIni.RollPaperUnitPE.Equals("0"))
                {
                    abytWriteCommData[iPrint++] = 48;     // phase
                }
                else
                {
                    abytWriteCommData[iPrint++] = 49;     // dot
                }
                abytWriteCommData[iPrint++] = 50;   //50: 装置依存のデフォルトの単位
                abytWriteCommData[iPrint++] = 50;   // データ2
                abytWriteCommData[iPrint++] = 50;   // データ3
                if (pIni.RollPaperUnit.Equals("0"))
                {
                    abytWriteCommData[iPrint++] = 48;
                }
                else
                {
                    abytWriteCommData[iPrint++] = 49;
                }

                // This is the second BatchPrint slot, filled only when not serial, as the
                // counterpart of the isSerial slot in the previous command.
                if (!isSerial)
                {
                    if (pIni.BatchPrint.Equals("E"))
                    {
                        abytWriteCommData[iPrint++] = 49;
                    }
                    else
                    {
                        abytWriteCommData[iPrint++] = 48;
                    }
                }
                else
                {
                    abytWriteCommData[iPrint++] = 50;
                }


                abytWriteCommData[iPrint++] = 0x1D;
                abytWriteCommData[iPrint++] = 0x28; //(
                abytWriteCommData[iPrint++] = 0x45; //E

                // The third command also has a variable length, so its length byte position is
                // saved for a later patch.
                iBMNear = iPrint;
                // The placeholder 25 equals the bytes written before the inf.fLAN check: seven
                // fixed bytes plus six 3-byte items. FP32L models swap line chars for paper width,
                // so the count is the same. When inf.fLAN is true no patch happens and this 25 is
                // what is sent.
                abytWriteCommData[iPrint++] = 25;    // データ部のデータサイズ
                abytWriteCommData[iPrint++] = 0;
                abytWriteCommData[iPrint++] = 5;    // 辞書番号0、辞書ファイル番号2
                abytWriteCommData[iPrint++] = 1;
                abytWriteCommData[iPrint++] = 4;    // 辞書番号4
                abytWriteCommData[iPrint++] = 0;
                abytWriteCommData[iPrint++] = 2;    // 辞書番号0、辞書ファイル番号7
                abytWriteCommData[iPrint++] = 7;
                abytWriteCommData[iPrint++] = 0;    // データ

                // Line characters are written for every model except FP32L. The value is the
                // number itself, so "42" writes 42, and any text not listed falls back to 48.
                if (!m_SemaphoreDeviceName.Contains("FP32LSER") && !m_SemaphoreDeviceName.Contains("FP32LPAR") && !m_SemaphoreDeviceName.Contains("FP32LLAN") && !m_SemaphoreDeviceName.Contains("FP32LUSB"))
                {
                    abytWriteCommData[iPrint++] = 3;
                    if (pIni.LineChars.Equals("53"))
                    {
                        abytWriteCommData[iPrint++] = 53;
                    }
                    else if (pIni.LineChars.Equals("48"))
                    {
                        abytWriteCommData[iPrint++] = 48;
                    }
                    else if (pIni.LineChars.Equals("42"))
                    {
                        abytWriteCommData[iPrint++] = 42;
                    }
                    else if (pIni.LineChars.Equals("36"))
                    {
                        abytWriteCommData[iPrint++] = 36;
                    }
                    else if (pIni.LineChars.Equals("35"))
                    {
                        abytWriteCommData[iPrint++] = 35;
                    }
                    else if (pIni.LineChars.Equals("32"))
                    {
                        abytWriteCommData[iPrint++] = 32;
                    }
                    else
                    {
                        abytWriteCommData[iPrint++] = 48;
                    }
                    abytWriteCommData[iPrint++] = 0;    // データ
                }
                // BM判定レベル
                abytWriteCommData[iPrint++] = 5;
                // Contains is used, so surrounding text still matches, and the first listed value
                // found wins. Each pair reads as a 16-bit two's-complement value, low byte first,
                // equal to (level - 100) / 5. For example "80" gives -4, which is 0xFC 0xFF, and
                // "120" gives 4, which is 0x04 0x00.
                strData = pIni.PrintLevel;
                // Checking starts at "70", so a string holding several of these numbers resolves
                // to the earliest branch that matches, not to the largest or the last number.
                if (strData.Contains("70"))
                {
                    abytWriteCommData[iPrint++] = 0xfa;
                    abytWriteCommData[iPrint++] = 0xFF;
                }
                else if (strData.Contains("75"))
                {
                    abytWriteCommData[iPrint++] = 0xfb;
                    abytWriteCommData[iPrint++] = 0xff;
                }
                else if (strData.Contains("80"))
                {
                    abytWriteCommData[iPrint++] = 0xfc;
                    abytWriteCommData[iPrint++] = 0xff;
                }
                else if (strData.Contains("85"))
                {
                    abytWriteCommData[iPrint++] = 0xfd;
                    abytWriteCommData[iPrint++] = 0xff;
                }
                else if (strData.Contains("90"))
                {
                    abytWriteCommData[iPrint++] = 0xfe;
                    abytWriteCommData[iPrint++] = 0xff;
                }
                else if (strData.Contains("95"))
                {
                    abytWriteCommData[iPrint++] = 0xff;
                    abytWriteCommData[iPrint++] = 0xff;
                }
                else if (strData.Contains("100"))
                {
                    abytWriteCommData[iPrint++] = 0;
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (strData.Contains("105"))
                {
                    abytWriteCommData[iPrint++] = 1;
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (strData.Contains("110"))
                {
                    abytWriteCommData[iPrint++] = 2;
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (strData.Contains("115"))
                {
                    abytWriteCommData[iPrint++] = 3;
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (strData.Contains("120"))
                {
                    abytWriteCommData[iPrint++] = 4;
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (strData.Contains("125"))
                {
                    abytWriteCommData[iPrint++] = 5;
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (strData.Contains("130"))
                {
                    abytWriteCommData[iPrint++] = 6;
                    abytWriteCommData[iPrint++] = 0;
                }
                else
                {
                    // Any PrintLevel that matches none of the listed values falls to 0, 0, the
                    // same pair that "100" produces.
                    abytWriteCommData[iPrint++] = 0;
                    abytWriteCommData[iPrint++] = 0;        // 標準
                }

                // 印字速度
                abytWriteCommData[iPrint++] = 6;
                // Exact matches of "1" through "11" write that number. Anything else, including an
                // empty string, writes 9, the same as "9".
                strData = pIni.PrintSpeed;
                if (strData.Equals("1"))
                {
                    abytWriteCommData[iPrint++] = 1;
                }
                else if (strData.Equals("2"))
                {
                    abytWriteCommData[iPrint++] = 2;
                }
                else if (strData.Equals("3"))
                {
                    abytWriteCommData[iPrint++] = 3;
                }
                else if (strData.Equals("4"))
                {
                    abytWriteCommData[iPrint++] = 4;
                }
                else if (strData.Equals("5"))
                {
                    abytWriteCommData[iPrint++] = 5;
                }
                else if (strData.Equals("6"))
                {
                    abytWriteCommData[iPrint++] = 6;
                }
                else if (strData.Equals("7"))
                {
                    abytWriteCommData[iPrint++] = 7;
                }
                else if (strData.Equals("8"))
                {
                    abytWriteCommData[iPrint++] = 8;
                }
                else if (strData.Equals("9"))
                {
                    abytWriteCommData[iPrint++] = 9;
                }
                else if (strData.Equals("10"))
                {
                    abytWriteCommData[iPrint++] = 10;
                }
                else if (strData.Equals("11"))
                {
                    abytWriteCommData[iPrint++] = 11;
                }
                else
                {
                    abytWriteCommData[iPrint++] = 9;
                }
                abytWriteCommData[iPrint++] = 0;

                // パワーセーブ
                abytWriteCommData[iPrint++] = 97;
                // "S" and any unlisted value both write 0. Only "1" and "2" write a different
                // value.
                if (pIni.PowerSave.Equals("S"))
                {
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (pIni.PowerSave.Equals("1"))
                {
                    abytWriteCommData[iPrint++] = 1;
                }
                else if (pIni.PowerSave.Equals("2"))
                {
                    abytWriteCommData[iPrint++] = 2;
                }
                else
                {
                    abytWriteCommData[iPrint++] = 0;
                }
                abytWriteCommData[iPrint++] = 0;

                // フォント色
                abytWriteCommData[iPrint++] = 116;
                // Both branches write 1 as the first byte. Only the second byte tells "F" (0)
                // apart from every other value (1).
                if (pIni.Color.Equals("F"))
                {
                    abytWriteCommData[iPrint++] = 1; // 青
                    abytWriteCommData[iPrint++] = 0;
                }
                else
                {
                    abytWriteCommData[iPrint++] = 1; // 黒
                    abytWriteCommData[iPrint++] = 1;
                }
                if (m_SemaphoreDeviceName.Contains("FP32LSER") || m_SemaphoreDeviceName.Contains("FP32LPAR") || m_SemaphoreDeviceName.Contains("FP32LLAN") || m_SemaphoreDeviceName.Contains("FP32LUSB"))
                {
                    // ロール紙印刷可能幅
                    abytWriteCommData[iPrint++] = 117;
                    // Scales PaperWidth by 25.4 / 203 and truncates. For example 560 gives 70.07
                    // and writes 70, while 576 gives 72.07, which is outside 26 to 70 and is
                    // neither 80 nor 83, so the fallback 0x46 is written.
                    long ipaperWidth =(long)((((double)pIni.PaperWidth) * 25.4)/203.0f);
                    if ((ipaperWidth >= 26) && (ipaperWidth <= 70))
                    {
                        abytWriteCommData[iPrint++] = (byte)ipaperWidth;
                    }
                    else if ((ipaperWidth == 80)||(ipaperWidth == 83))
                    {
                        abytWriteCommData[iPrint++] = (byte)ipaperWidth;
                    }
                    else
                    {
                        abytWriteCommData[iPrint++] = 0x46;
                    }
                    abytWriteCommData[iPrint++] = 0;
                }

                // 黒濃度レベル
                abytWriteCommData[iPrint++] = 118;
                // BlackLevel uses the same Contains-based mapping as PrintLevel, with the same
                // order and the same fallback of 0, 0.
                strData = pIni.BlackLevel;
                if (strData.Contains("70"))
                {
                    abytWriteCommData[iPrint++] = 0xfa;
                    abytWriteCommData[iPrint++] = 0xFF;
                }
                else if (strData.Contains("75"))
                {
                    abytWriteCommData[iPrint++] = 0xfb;
                    abytWriteCommData[iPrint++] = 0xFF;
                }
                else if (strData.Contains("80"))
                {
                    abytWriteCommData[iPrint++] = 0xfc;
                    abytWriteCommData[iPrint++] = 0xFF;
                }
                else if (strData.Contains("85"))
                {
                    abytWriteCommData[iPrint++] = 0xfd;
                    abytWriteCommData[iPrint++] = 0xFF;
                }
                else if (strData.Contains("90"))
                {
                    abytWriteCommData[iPrint++] = 0xfe;
                    abytWriteCommData[iPrint++] = 0xFF;
                }
                else if (strData.Contains("95"))
                {
                    abytWriteCommData[iPrint++] = 0xff;
                    abytWriteCommData[iPrint++] = 0xFF;
                }
                else if (strData.Contains("100"))
                {
                    abytWriteCommData[iPrint++] = 0;
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (strData.Contains("105"))
                {
                    abytWriteCommData[iPrint++] = 1;
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (strData.Contains("110"))
                {
                    abytWriteCommData[iPrint++] = 2;
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (strData.Contains("115"))
                {
                    abytWriteCommData[iPrint++] = 3;
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (strData.Contains("120"))
                {
                    abytWriteCommData[iPrint++] = 4;
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (strData.Contains("125"))
                {
                    abytWriteCommData[iPrint++] = 5;
                    abytWriteCommData[iPrint++] = 0;
                }
                else if (strData.Contains("130"))
                {
                    abytWriteCommData[iPrint++] = 6;
                    abytWriteCommData[iPrint++] = 0;
                }
                else
                {
                    abytWriteCommData[iPrint++] = 0;
                    abytWriteCommData[iPrint++] = 0;  // 標準
                }

                // Everything in this block, including the length patch at its end, runs only off
                // LAN. This is why the LAN path keeps the 25 placeholder and never sends the
                // cutter or serial commands.
                if (!inf.fLAN)
                {
                    if (m_SemaphoreDeviceName.Contains("FP510IISER") || m_SemaphoreDeviceName.Contains("FP510IIPAR") || m_SemaphoreDeviceName.Contains("FP510IILAN") || m_SemaphoreDeviceName.Contains("FP510IIUSB"))
                    {
                        // トフプリ印字時間
                        abytWriteCommData[iPrint++] = 122;
                        strData = pIni.TofatAutoLogo;
                        // "11.5" must be checked before "1.5" because "11.5" contains "1.5". In
                        // the reverse order an "11.5" setting would write 15. Unmatched text
                        // writes 115, the same as "11.5".
                        if (strData.Contains("11.5"))
                        {
                            abytWriteCommData[iPrint++] = 115;      // 短
                        }
                        else if (strData.Contains("4.5"))
                        {
                            abytWriteCommData[iPrint++] = 45;       // 標準
                        }
                        else if (strData.Contains("1.5"))
                        {
                            abytWriteCommData[iPrint++] = 15;       // 長
                        }
                        else
                        {
                            abytWriteCommData[iPrint++] = 115;      // 短
                        }
                        abytWriteCommData[iPrint++] = 0;
                    }

                    #region FP510K
                    if (m_SemaphoreDeviceName.Contains("FP510KLAN"))
                    {
                        // ブザー鳴動条件
                        abytWriteCommData[iPrint++] = 125;
                        // Exact "1" to "5" write that number, and anything else writes 2.
                        if (pIni.BuzzerInterval.Equals("1"))
                        {
                            abytWriteCommData[iPrint++] = 1;
                        }
                        else if (pIni.BuzzerInterval.Equals("2"))
                        {
                            abytWriteCommData[iPrint++] = 2;
                        }
                        else if (pIni.BuzzerInterval.Equals("3"))
                        {
                            abytWriteCommData[iPrint++] = 3;
                        }
                        else if (pIni.BuzzerInterval.Equals("4"))
                        {
                            abytWriteCommData[iPrint++] = 4;
                        }
                        else if (pIni.BuzzerInterval.Equals("5"))
                        {
                            abytWriteCommData[iPrint++] = 5;
                        }
                        else
                        {
                            abytWriteCommData[iPrint++] = 2;
                        }
                        abytWriteCommData[iPrint++] = 0;

                        // ブザー鳴動回数
                        abytWriteCommData[iPrint++] = 126;
                        // Accepts either the digit or the English word for 0 to 5. Anything else
                        // writes 3.
                        if (pIni.BuzzerRepetition.Equals("0") || pIni.BuzzerRepetition.Equals("Zero"))
                        {
                            abytWriteCommData[iPrint++] = 0;
                        }
                        else if (pIni.BuzzerRepetition.Equals("1") || pIni.BuzzerRepetition.Equals("One"))
                        {
                            abytWriteCommData[iPrint++] = 1;
                        }
                        else if (pIni.BuzzerRepetition.Equals("2") || pIni.BuzzerRepetition.Equals("Two"))
                        {
                            abytWriteCommData[iPrint++] = 2;
                        }
                        else if (pIni.BuzzerRepetition.Equals("3") || pIni.BuzzerRepetition.Equals("Three"))
                        {
                            abytWriteCommData[iPrint++] = 3;
                        }
                        else if (pIni.BuzzerRepetition.Equals("4") || pIni.BuzzerRepetition.Equals("Four"))
                        {
                            abytWriteCommData[iPrint++] = 4;
                        }
                        else if (pIni.BuzzerRepetition.Equals("5") || pIni.BuzzerRepetition.Equals("Five"))
                        {
                            abytWriteCommData[iPrint++] = 5;
                        }
                        else
                        {
                            abytWriteCommData[iPrint++] = 3;
                        }
                        abytWriteCommData[iPrint++] = 0;
                    }
                    #endregion

                    // FP32L models end the item list with 127, 0, 0. After this, the length at
                    // iBMNear is recomputed from iPrint to cover all items appended in this block.
                    if (m_SemaphoreDeviceName.Contains("FP32LSER") || m_SemaphoreDeviceName.Contains("FP32LPAR") || m_SemaphoreDeviceName.Contains("FP32LLAN") || m_SemaphoreDeviceName.Contains("FP32LUSB"))
                    {
                        abytWriteCommData[iPrint++] = 127;
                        abytWriteCommData[iPrint++] = 0;
                        abytWriteCommData[iPrint++] = 0;
                    }

                    // コマンド部長設定
                    abytWriteCommData[iBMNear] = (byte)(iPrint - iBMNear - 2);

                    // This is the counterpart of the "F" case in the second command. Here the
                    // cutter mode is sent as its own 4-byte command. "C" and unlisted values both
                    // write 0, 0.
                    if (pIni.DependCutCommand.Equals("T"))  // コマンド設定カッタオートカット
                    {
                        abytWriteCommData[iPrint++] = 0x1D;
                        abytWriteCommData[iPrint++] = 0x28; //(
                        abytWriteCommData[iPrint++] = 0x45; //E
                        abytWriteCommData[iPrint++] = 4;    // コマンド部のデータサイズ
                        abytWriteCommData[iPrint++] = 0;
                        abytWriteCommData[iPrint++] = 5;    // 辞書番号0、辞書ファイル番号127
                        abytWriteCommData[iPrint++] = 127;
                        if (pIni.CuterMode.Equals("P"))
                        {
                            abytWriteCommData[iPrint++] = 0x01;// 端数切無
                            abytWriteCommData[iPrint++] = 0;
                        }
                        else if (pIni.CuterMode.Equals("F"))
                        {
                            abytWriteCommData[iPrint++] = 0x02;// フルカット
                            abytWriteCommData[iPrint++] = 0;
                        }
                        else if (pIni.CuterMode.Equals("C"))
                        {
                            abytWriteCommData[iPrint++] = 0;    // CSI
                            abytWriteCommData[iPrint++] = 0;
                        }
                        else
                        {
                            abytWriteCommData[iPrint++] = 0;    // CSI
                            abytWriteCommData[iPrint++] = 0;
                        }
                    }

                    // 通信条件
                    if (isSerial)
                    {
                        abytWriteCommData[iPrint++] = 0x1D;
                        abytWriteCommData[iPrint++] = 0x28; //(
                        abytWriteCommData[iPrint++] = 0x45; //E
                        // Contains is checked in this order. Each branch writes a length of 2 plus
                        // the number of digit characters that follow. So the 4-digit rates use 6,
                        // the 5-digit rates use 7, and the fallback writes six digits with a
                        // length of 8.
                        if (pIni.Protocol.Contains("2400"))
                        {
                            abytWriteCommData[iPrint++] = 6;    // コマンド部のデータサイズ
                            abytWriteCommData[iPrint++] = 0;
                            abytWriteCommData[iPrint++] = 11;    // 辞書番号11、辞書ファイル番号01
                            abytWriteCommData[iPrint++] = 1;
                            abytWriteCommData[iPrint++] = 0x32;
                            abytWriteCommData[iPrint++] = 0x34;
                            abytWriteCommData[iPrint++] = 0x30;
                            abytWriteCommData[iPrint++] = 0x30;
                        }
                        else if (pIni.Protocol.Contains("4800"))
                        {
                            abytWriteCommData[iPrint++] = 6;    // コマンド部のデータサイズ
                            abytWriteCommData[iPrint++] = 0;
                            abytWriteCommData[iPrint++] = 11;    // 辞書番号11、辞書ファイル番号01
                            abytWriteCommData[iPrint++] = 1;
                            abytWriteCommData[iPrint++] = 0x34;
                            abytWriteCommData[iPrint++] = 0x38;
                            abytWriteCommData[iPrint++] = 0x30;
                            abytWriteCommData[iPrint++] = 0x30;
                        }
                        else if (pIni.Protocol.Contains("9600"))
                        {
                            abytWriteCommData[iPrint++] = 6;    // コマンド部のデータサイズ
                            abytWriteCommData[iPrint++] = 0;
                            abytWriteCommData[iPrint++] = 11;    // 辞書番号11、辞書ファイル番号01
                            abytWriteCommData[iPrint++] = 1;
                            abytWriteCommData[iPrint++] = 0x39;
                            abytWriteCommData[iPrint++] = 0x36;
                            abytWriteCommData[iPrint++] = 0x30;
                            abytWriteCommData[iPrint++] = 0x30;
                        }
                        else if (pIni.Protocol.Contains("19200"))
                        {
                            abytWriteCommData[iPrint++] = 7;    // コマンド部のデータサイズ
                            abytWriteCommData[iPrint++] = 0;
                            abytWriteCommData[iPrint++] = 11;    // 辞書番号11、辞書ファイル番号01
                            abytWriteCommData[iPrint++] = 1;
                            abytWriteCommData[iPrint++] = 0x31;
                            abytWriteCommData[iPrint++] = 0x39;
                            abytWriteCommData[iPrint++] = 0x32;
                            abytWriteCommData[iPrint++] = 0x30;
                            abytWriteCommData[iPrint++] = 0x30;
                        }
                        else if (pIni.Protocol.Contains("38400"))
                        {
                            abytWriteCommData[iPrint++] = 7;    // コマンド部のデータサイズ
                            abytWriteCommData[iPrint++] = 0;
                            abytWriteCommData[iPrint++] = 11;    // 辞書番号11、辞書ファイル番号01
                            abytWriteCommData[iPrint++] = 1;
                            abytWriteCommData[iPrint++] = 0x33;
                            abytWriteCommData[iPrint++] = 0x38;
                            abytWriteCommData[iPrint++] = 0x34;
                            abytWriteCommData[iPrint++] = 0x30;
                            abytWriteCommData[iPrint++] = 0x30;
                        }
                        else if (pIni.Protocol.Contains("57600"))
                        {
                            abytWriteCommData[iPrint++] = 7;    // コマンド部のデータサイズ
                            abytWriteCommData[iPrint++] = 0;
                            abytWriteCommData[iPrint++] = 11;    // 辞書番号11、辞書ファイル番号01
                            abytWriteCommData[iPrint++] = 1;
                            abytWriteCommData[iPrint++] = 0x35;
                            abytWriteCommData[iPrint++] = 0x37;
                            abytWriteCommData[iPrint++] = 0x36;
                            abytWriteCommData[iPrint++] = 0x30;
                            abytWriteCommData[iPrint++] = 0x30;
                        }
                        else
                        {
                            abytWriteCommData[iPrint++] = 8;    // コマンド部のデータサイズ
                            abytWriteCommData[iPrint++] = 0;
                            abytWriteCommData[iPrint++] = 11;    // 辞書番号11、辞書ファイル番号01
                            abytWriteCommData[iPrint++] = 1;
                            abytWriteCommData[iPrint++] = 0x31;
                            abytWriteCommData[iPrint++] = 0x31;
                            abytWriteCommData[iPrint++] = 0x35;
                            abytWriteCommData[iPrint++] = 0x32;
                            abytWriteCommData[iPrint++] = 0x30;
                            abytWriteCommData[iPrint++] = 0x30;
                        }

                        abytWriteCommData[iPrint++] = 0x1D;
                        abytWriteCommData[iPrint++] = 0x28; //(
                        abytWriteCommData[iPrint++] = 0x45; //E
                        abytWriteCommData[iPrint++] = 3;    // コマンド部のデータサイズ
                        abytWriteCommData[iPrint++] = 0;
                        abytWriteCommData[iPrint++] = 11;    // 辞書番号11、辞書ファイル番号02
                        abytWriteCommData[iPrint++] = 2;

                        // Parity is taken from the parity letter in the matched pattern. Odd
                        // patterns write 0x31, even patterns write 0x32, and anything else,
                        // including the "N" patterns, writes 0x30.
                        if (pIni.Protocol.Contains("O,8,1,x") || pIni.Protocol.Contains("O,8,1,p") || pIni.Protocol.Contains("O,7,1,x") || pIni.Protocol.Contains("O,7,1,p"))
                        {
                            abytWriteCommData[iPrint++] = 0x31;
                        }
                        else if (pIni.Protocol.Contains("E,8,1,x") || pIni.Protocol.Contains("E,8,1,p") || pIni.Protocol.Contains("E,7,1,x") || pIni.Protocol.Contains("E,7,1,p"))
                        {
                            abytWriteCommData[iPrint++] = 0x32;
                        }
                        else
                        {
                            abytWriteCommData[iPrint++] = 0x30;
                        }

                        abytWriteCommData[iPrint++] = 0x1D;
                        abytWriteCommData[iPrint++] = 0x28; //(
                        abytWriteCommData[iPrint++] = 0x45; //E
                        abytWriteCommData[iPrint++] = 3;    // コマンド部のデータサイズ
                        abytWriteCommData[iPrint++] = 0;
                        abytWriteCommData[iPrint++] = 11;    // 辞書番号11、辞書ファイル番号03
                        abytWriteCommData[iPrint++] = 3;
                        // This serial command always carries 0x31, whatever pIni holds.
                        abytWriteCommData[iPrint++] = 0x31;

                        abytWriteCommData[iPrint++] = 0x1D;
                        abytWriteCommData[iPrint++] = 0x28; //(
                        abytWriteCommData[iPrint++] = 0x45; //E
                        abytWriteCommData[iPrint++] = 3;    // コマンド部のデータサイズ
                        abytWriteCommData[iPrint++] = 0;
                        abytWriteCommData[iPrint++] = 11;    // 辞書番号11、辞書ファイル番号04
                        abytWriteCommData[iPrint++] = 4;
                        // Any listed pattern with 8 in the data-bits position writes 0x38. Every
                        // other Protocol value, including unmatched text, writes 0x37.
                        if (pIni.Protocol.Contains("O,8,1,x") || pIni.Protocol.Contains("O,8,1,p") || pIni.Protocol.Contains("E,8,1,x") || pIni.Protocol.Contains("E,8,1,p") || pIni.Protocol.Contains("N,8,1,x") || pIni.Protocol.Contains("N,8,1,p"))
                        {
                            abytWriteCommData[iPrint++] = 0x38;
                        }
                        else
                        {
                            abytWriteCommData[iPrint++] = 0x37;
                        }
                    }
                }

                // The closing 4-byte command is appended on every inline path, LAN or not, after
                // all the conditional commands.
                abytWriteCommData[iPrint++] = 0x1D;
                abytWriteCommData[iPrint++] = 0x28; //(
                abytWriteCommData[iPrint++] = 0x45; //E
                abytWriteCommData[iPrint++] = 4;    // コマンド部のデータサイズ
                abytWriteCommData[iPrint++] = 0;
                abytWriteCommData[iPrint++] = 2;    // 辞書番号1、辞書ファイル番号3
                abytWriteCommData[iPrint++] = 79;
                abytWriteCommData[iPrint++] = 85;   // 辞書番号3(UT)
                abytWriteCommData[iPrint++] = 84;   // 辞書番号3(UT)
            }
            #endregion
            // Logs only the iPrint bytes that were built, not the whole 512-byte buffer.
            LogManager.Dump(NLogManager.Level.INF, abytWriteCommData, iPrint);
            // int.Parse throws if SendTimeouts is null, not numeric, or out of int range, and in
            // that case nothing is sent.
            iSendCount = int.Parse(pIni.SendTimeouts);
            // The request carries the iPrint bytes built, with iSendCount passed as the send
            // timeout.
            AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, abytWriteCommData.Take(iPrint).ToArray(), RequestObject.Request.Priority.Normal, iSendCount);
            // On LAN the method skips the response check and goes straight to ResetCmdWait after
            // queuing. Other links must get a PrinterSetting response back.
            if (!inf.fLAN)
            {
                if (inf.fSerial)
                {
                    // Serial links get an extra one-second pause before the response is read.
                    System.Threading.Thread.Sleep(1000);
                }
                // A null response is treated as failure, and the method returns without calling
                // ResetCmdWait.
                if (AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.PrinterSetting, 0) == null)
                {
                    return false;
                }
            }

            //ResetCmd地味にWait
            if (!ResetCmdWait())
            {
                // A false result from ResetCmdWait makes the whole setup fail, even though the
                // setting bytes were already sent.
                return false;
            }
            //初期化終了
            return true;
        }

        #endregion

    }
}
