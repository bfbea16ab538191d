/*
 * Builds the byte sequence of printer setup commands in a byte buffer supplied by the caller,
 * using INI settings and the device name. One method writes an initialize command, a block of
 * switch-style settings, a block of print settings, optional handshake commands when isSerial is
 * set, and a final commit command. Each of these starts with the 0x1D 0x28 0x45 prefix. Each
 * settings block is opened with a placeholder length that is patched once its contents are
 * written, so the write order inside a block matters. The number of bytes written comes back
 * through pLength.
 */
using System;
using System.Linq;
using Microsoft.PointOfService;
using System.Drawing.Imaging;

namespace DorteTor.PointOfService.PosPrinterSO
{
    // Define the service object class.
    public partial class PosPrinterService : PosPrinter
    {
        /// <summary>
        /// Writes into Data from index 0 and reports the byte count through pLength. The array
        /// reference is never replaced, so Data must already be large enough for the longest mix of
        /// options; otherwise an IndexOutOfRangeException stops the build. The only return is true,
        /// so failures show up only as exceptions, for example from int.Parse on PrintSpeed or from
        /// Equals or Contains on a null setting string. Model-specific bytes are chosen by
        /// substring tests on m_SemaphoreDeviceName, and every pIni string comparison is
        /// case-sensitive.
        /// </summary>
        private bool MakePrinterSettingData_FP1000(INI_INF pIni, ref byte[] Data, ref int pLength, bool isSerial)
        {
            int len;
            string str = "";
            // Index of the length byte of the block being built; it is set once per settings block
            // and read back when that block is closed.
            int posReal = 0;

            len = 0;

            // プリンタを初期化
            Data[len++] = 0x1d;
            // Initialization command: a length byte of 3 and a zero byte, matching the three bytes
            // that follow.
            Data[len++] = 0x28;
            Data[len++] = 0x45;
            Data[len++] = 0x03;
            Data[len++] = 0x00;
            Data[len++] = 0x01;
            Data[len++] = 0x49;
            Data[len++] = 0x4e;
            // Prefix of the first settings block; its length is not known yet, so posReal records
            // where it goes.
            Data[len++] = 0x1d;
            Data[len++] = 0x28;
            Data[len++] = 0x45;

            // サーマルヘッド等の設定
            posReal = len;
            // Placeholder only: this byte is overwritten with the real block length after the last
            // setting of the block, so its initial value has no effect.
            Data[len++] = 0x2e;
            Data[len++] = 0x00;
            Data[len++] = 0x03;
            Data[len++] = 0x01;
            Data[len++] = 0x30; // RAM,EEPROMの両方に有効
            Data[len++] = 0x30;
            Data[len++] = 0x32;
            Data[len++] = 0x30;
            Data[len++] = 0x30;
            Data[len++] = 0x31;

            // Name tests are substring matches, and since "FP2000L" and "FP2000LAN" both contain
            // "FP2000", every name in that family takes the first branch.
            if( m_SemaphoreDeviceName.Contains("FP2000")
                || m_SemaphoreDeviceName.Contains("FP2100")
                || m_SemaphoreDeviceName.Contains("FP2200")
                || m_SemaphoreDeviceName.Contains("FP2000L") )
                Data[len++] = 0x32;
            else
                Data[len++] = 0x30;

            // Any value other than exactly "1", an empty string included, writes 0x30.
            if (pIni.PowerOnNotify.Equals("1"))
                Data[len++] = 0x31; // 電源投入を通知
            else
                Data[len++] = 0x30;

            // パターン3(Byte単位で、処理の構成を設定)
            Data[len++] = 0x02;
            // The fixed 0x32 bytes fill positions whose value the code never varies; they keep
            // later positions aligned, so adding or removing one shifts every following byte.
            Data[len++] = 0x32; // byte2
            Data[len++] = 0x32; // byte3
            Data[len++] = 0x32; // byte4
            Data[len++] = 0x32;
            Data[len++] = 0x32;
            Data[len++] = 0x32;
            Data[len++] = 0x32;
            Data[len++] = 0x31;
            Data[len++] = 0x08;
            Data[len++] = 0x30;
            Data[len++] = 0x32;
            // Only FP2200 names get a chosen value at this position: "E" gives 0x31 and anything
            // else gives 0x30. All other models keep the fixed 0x32.
            if (m_SemaphoreDeviceName.Contains("FP2200"))
            {
                if (pIni.BMCheckAtPowerOn.Equals("E"))
                    Data[len++] = 0x31;
                else
                    Data[len++] = 0x30; // 自動でブラックマーク位置を検出しない
            }
            else
                Data[len++] = 0x32;
            Data[len++] = 0x32; // byte17
            Data[len++] = 0x32;
            Data[len++] = 0x32;
            Data[len++] = 0x32;
            Data[len++] = 0x32;
            // This extra nine-byte group is written only for FP2000L names that are not FP2000LAN;
            // the inner test is needed because "FP2000LAN" also contains "FP2000L".
            if (m_SemaphoreDeviceName.Contains("FP2000L"))
            {
                if (!m_SemaphoreDeviceName.Contains("FP2000LAN"))
                {
                    // LE
                    Data[len++] = 0x7a;
                    Data[len++] = 0x32; // byte1
                    Data[len++] = 0x32;
                    Data[len++] = 0x32;
                    Data[len++] = 0x32;
                    Data[len++] = 0x32;
                    Data[len++] = 0x30; // byte6
                    Data[len++] = 0x31; // byte７
                    if (pIni.PaperOutSensor.Equals("D"))
                        Data[len++] = 0x30; // 紙切れ検知機能を無効にする
                    else
                        Data[len++] = 0x31;
                }
            }
            // The nine-byte 0x7c group is added for the whole FP2000 family, so an FP2000L non-LAN
            // device carries both this group and the one above.
            if (m_SemaphoreDeviceName.Contains("FP2000")
                || m_SemaphoreDeviceName.Contains("FP2100")
                || m_SemaphoreDeviceName.Contains("FP2200") 
                || m_SemaphoreDeviceName.Contains("FP2000L") )
            {
                Data[len++] = 0x7c;
                Data[len++] = 0x32; // byte1
                Data[len++] = 0x32;
                Data[len++] = 0x32;
                Data[len++] = 0x32;
                Data[len++] = 0x30; // byte5
                Data[len++] = 0x30;
                Data[len++] = 0x30; // byte7
                Data[len++] = 0x32; // byte8
            }
            // In the 0x7d group only the second value byte varies; the rest are fixed.
            Data[len++] = 0x7d;
            Data[len++] = 0x32; // byte1

            // Three-way setting: an empty BuzzerAfterCut writes 0x32, "D" writes 0x30 and any
            // other non-empty value writes 0x31.
            if (pIni.BuzzerAfterCut.Length > 0)
            {
                if (pIni.BuzzerAfterCut.Equals("D"))
                    Data[len++] = 0x30; // カット後にブザーを鳴らさない
                else
                    Data[len++] = 0x31; 
            }
            else
                Data[len++] = 0x32;
            Data[len++] = 0x32; // byte3
            Data[len++] = 0x32; // byte4
            Data[len++] = 0x32; // byte5
            Data[len++] = 0x32;
            Data[len++] = 0x32;
            Data[len++] = 0x30;
            // The 0x7e group's value bytes are fixed except the last two, which come from PNESense
            // and ErrorRecoveryMode.
            Data[len++] = 0x7e;
            Data[len++] = 0x32;
            Data[len++] = 0x32;
            Data[len++] = 0x31;
            Data[len++] = 0x32;
            Data[len++] = 0x30;
            Data[len++] = 0x30;
            // PNESense is a bool, so unlike the string settings it has no empty case and always
            // writes 0x31 or 0x30.
            if( pIni.PNESense)
                Data[len++] = 0x31; // ON
            else
                Data[len++] = 0x30; // OFF
            // Only the exact value "1" selects 0x30 here and any other value selects 0x31, the
            // reverse of the mapping used for PowerOnNotify.
            if( pIni.ErrorRecoveryMode.Equals("1"))
                Data[len++] = 0x30; // 紙全開モード
            else
                Data[len++] = 0x31; // 通常モード
            Data[len++] = 0x7f;
            // BlackMark is applied only for FP2200 names, and only the exact value "T" writes
            // 0x31.
            if (m_SemaphoreDeviceName.Contains("FP2200"))
            {
                if (pIni.BlackMark.Equals("T"))
                    Data[len++] = 0x31; // ブラックマークを使用
                else
                    Data[len++] = 0x30;
            }
            else
                Data[len++] = 0x32; // byte1

            // An empty AutoAlignment leaves 0x32, "E" writes 0x31 and any other non-empty value
            // writes 0x30.
            if( pIni.AutoAlignment.Length > 0)
            {
                if (pIni.AutoAlignment.Equals("E"))
                    Data[len++] = 0x31;
                else
                    Data[len++] = 0x30;
            }
            else
                Data[len++] = 0x32; // byte2
            Data[len++] = 0x32; // byte3
            // Like the black-mark settings, BMFeedCut affects only FP2200 names; other models get
            // 0x32.
            if (m_SemaphoreDeviceName.Contains("FP2200"))
            {
                if (pIni.BMFeedCut.Equals("E"))
                    Data[len++] = 0x31; // 正式位置でカット
                else
                    Data[len++] = 0x30;
            }
            else
                Data[len++] = 0x32; // byte4

            // FontTypeface must equal "Gothic" exactly to get 0x31; any other non-empty name gives
            // 0x30 and an empty one gives 0x32.
            if (pIni.FontTypeface.Length > 0)
            {
                if (pIni.FontTypeface.Equals("Gothic"))
                    Data[len++] = 0x31; // 太字でゴシック体
                else
                    Data[len++] = 0x30;
            }
            else
                Data[len++] = 0x32; // byte5
            // CutAtCoverClose has no empty case: any value other than "E" writes 0x30.
            if (pIni.CutAtCoverClose.Equals("E"))
                Data[len++] = 0x31;
            else
                Data[len++] = 0x30;
            Data[len++] = 0x31; // byte7
            // Last byte of the first block, and the only place in it where the connection type
            // matters.
            if (isSerial)
                Data[len++] = 0x30; // パターン１
            else
                Data[len++] = 0x32;
            // Closes the first block: the stored length counts the bytes after the length byte and
            // the 0x00 beside it. For a name matching none of the FP2000 family, 57 bytes are
            // written from posReal on, so the value is 57 - 2 = 55. An FP2000 non-L name adds the
            // 9-byte 0x7c group (64), and an FP2000L non-LAN name adds both 9-byte groups (73).
            Data[posReal] = (byte)(len - posReal - 2); // パターン3のサイズ設定(最終パターン設定)

            // 印字関連の設定
            Data[len++] = 0x1d;
            Data[len++] = 0x28;
            Data[len++] = 0x45;
            // posReal is reused for the second block; the first block's length is already patched,
            // so overwriting posReal loses nothing.
            posReal = len;
            // Placeholder, replaced by the real length when this block closes.
            Data[len++] = 0x19;
            Data[len++] = 0x00;
            Data[len++] = 0x05;
            Data[len++] = 0x01;
            Data[len++] = 0x04;
            Data[len++] = 0x00;
            Data[len++] = 0x03;

            // 印字幅選択
            if (pIni.FuncDPI.Equals("E"))
            {
                // With FuncDPI "E" only two values exist: the 30,36 lists give 0x82, and every
                // other list, unknown ones included, gives 0x8e.
                if (pIni.RecLineCharsList.Equals("42,51,64") || pIni.RecLineCharsList.Equals("42,51"))
                    Data[len++] = 0x8e;
                else
                {
                    if (pIni.RecLineCharsList.Equals("30,36,45") || pIni.RecLineCharsList.Equals("30,36"))
                        Data[len++] = 0x82;
                    else
                        Data[len++] = 0x8e;
                }
            }
            else
            {
                // RecLineCharsList is matched exactly, either with its third entry or with only
                // the first two. A list in another order or with spaces falls through to the final
                // default 0x30, the same value as the 48,57 entry.
                if (pIni.RecLineCharsList.Equals("53,64,80") || pIni.RecLineCharsList.Equals("53,64"))
                    Data[len++] = 0x35;
                else
                {
                    if (pIni.RecLineCharsList.Equals("48,57,72") || pIni.RecLineCharsList.Equals("48,57"))
                        Data[len++] = 0x30;
                    else
                    {
                        if (pIni.RecLineCharsList.Equals("42,51,64") || pIni.RecLineCharsList.Equals("42,51"))
                            Data[len++] = 0x2a;
                        else
                        {
                            if (pIni.RecLineCharsList.Equals("36,43,54") || pIni.RecLineCharsList.Equals("36,43"))
                                Data[len++] = 0x24;
                            else
                            {
                                if (pIni.RecLineCharsList.Equals("35,42,52") || pIni.RecLineCharsList.Equals("35,42"))
                                    Data[len++] = 0x23;
                                else
                                {
                                    if (pIni.RecLineCharsList.Equals("32,38,48") || pIni.RecLineCharsList.Equals("32,38"))
                                        Data[len++] = 0x20;
                                    else
                                    {
                                        if (pIni.RecLineCharsList.Equals("30,36,45") || pIni.RecLineCharsList.Equals("30,36"))
                                            Data[len++] = 0x1e;
                                        else
                                            Data[len++] = 0x30; // byte3
                                    }
                                }
                            }
                        }
                    }
                }
            }

            Data[len++] = 0x00; // byte4
            Data[len++] = 0x05;

            str = pIni.PrintLevel; // 印字骨太関連
            // PrintLevel is tested by substring in the listed order, and the first hit chooses the
            // two-byte pair. A value containing none of the numbers, an empty one included, writes
            // 0x00 0x00, the same pair as "100".
            if (str.Contains("70"))
            {
                Data[len++] = 0xfa;
                Data[len++] = 0xff;
            }
            else if (str.Contains("75"))
            {
                Data[len++] = 0xfb;
                Data[len++] = 0xff;
            }
            else if (str.Contains("80"))
            {
                Data[len++] = 0xfc;
                Data[len++] = 0xff;
            }
            else if (str.Contains("85"))
            {
                Data[len++] = 0xfd;
                Data[len++] = 0xff;
            }
            else if (str.Contains("90"))
            {
                Data[len++] = 0xfe;
                Data[len++] = 0xff;
            }
            else if (str.Contains("95"))
            {
                Data[len++] = 0xff;
                Data[len++] = 0xff;
            }
            else if (str.Contains("100"))
            {
                Data[len++] = 0x00;
                Data[len++] = 0x00;
            }
            else if (str.Contains("105"))
            {
                Data[len++] = 0x01;
                Data[len++] = 0x00;
            }
            else if (str.Contains("110"))
            {
                Data[len++] = 0x02;
                Data[len++] = 0x00;
            }
            else if (str.Contains("115"))
            {
                Data[len++] = 0x03;
                Data[len++] = 0x00;
            }
            else if (str.Contains("120"))
            {
                Data[len++] = 0x04;
                Data[len++] = 0x00;
            }
            else if (str.Contains("125"))
            {
                Data[len++] = 0x05;
                Data[len++] = 0x00;
            }
            else if (str.Contains("130"))
            {
                Data[len++] = 0x06;
                Data[len++] = 0x00;
            }
            else
            {
                Data[len++] = 0x00;
                Data[len++] = 0x00;
            }

            Data[len++] = 0x06; // byte5例   05:125%
            str = pIni.PrintSpeed; //印字速度
            // The FP2000 family takes a speed computed from PrintSpeed; other models pick a code
            // from a fixed list of speeds.
            if (m_SemaphoreDeviceName.Contains("FP2000")
                || m_SemaphoreDeviceName.Contains("FP2100")
                || m_SemaphoreDeviceName.Contains("FP2200") 
                || m_SemaphoreDeviceName.Contains("FP2000L") )
            {
                // int.Parse needs PrintSpeed to be a plain integer; text such as "250mm" or an
                // empty string throws FormatException and ends the whole build.
                int speed = int.Parse(str);
                if (speed < 100)
                    speed = 100;

                if (speed > 400)
                    speed = 400;

                // After clamping to 100-400 the speed maps by integer division. For example, 100
                // gives (100-90)/10 = 1, while 250 and 255 both give 16 (0x10), and 400 gives 31.
                // The byte therefore stays between 1 and 31.
                Data[len++] = (byte)((speed - 90) / 10);
            }
            else
            {
                // Substring tests run from 100 upward and stop at the first hit; a speed not in
                // the list, such as 230, gets the default 0x09, the same code as 180.
                if (str.Contains("100"))
                    Data[len++] = 0x01;
                else
                {
                    if (str.Contains("110"))
                        Data[len++] = 0x02;
                    else
                    {
                        if (str.Contains("120"))
                            Data[len++] = 0x03;
                        else
                        {
                            if (str.Contains("130"))
                                Data[len++] = 0x04;
                            else
                            {
                                if (str.Contains("140"))
                                    Data[len++] = 0x05;
                                else
                                {
                                    if (str.Contains("150"))
                                        Data[len++] = 0x06;
                                    else
                                    {
                                        if (str.Contains("160"))
                                            Data[len++] = 0x07;
                                        else
                                        {
                                            if (str.Contains("170"))
                                                Data[len++] = 0x08;
                                            else
                                            {
                                                if (str.Contains("180"))
                                                    Data[len++] = 0x09;
                                                else
                                                {
                                                    if (str.Contains("190"))
                                                        Data[len++] = 0x0a;
                                                    else
                                                    {
                                                        if (str.Contains("200"))
                                                            Data[len++] = 0x0b;
                                                        else
                                                        {
                                                            if (str.Contains("210"))
                                                                Data[len++] = 0x0c;
                                                            else
                                                            {
                                                                if (str.Contains("220"))
                                                                    Data[len++] = 0x0d;
                                                                else
                                                                {
                                                                    if (str.Contains("250"))
                                                                        Data[len++] = 0x0e;
                                                                    else
                                                                    {
                                                                        if (str.Contains("270"))
                                                                            Data[len++] = 0x0f;
                                                                        else
                                                                        {
                                                                            if (str.Contains("300"))
                                                                                Data[len++] = 0x10;
                                                                            else
                                                                                Data[len++] = 0x09; // byte7
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            Data[len++] = 0x00; // byte8 パターン3終了
            // The 0x77 setting is added only for FP2000L names other than FP2000LAN, mirroring the
            // extra group in the first block.
            if (m_SemaphoreDeviceName.Contains("FP2000L"))
            {
                if (!m_SemaphoreDeviceName.Contains("FP2000LAN"))
                {
                    Data[len++] = 0x77;
                    // A value containing N writes 0x01; one containing O but no N writes 0x02; one
                    // containing C writes 0x03; anything else falls back to 0x02, the same as O.
                    str = pIni.PaperOutBuzzer;
                    if (str.Contains("N"))
                        Data[len++] = 0x01;
                    else if (str.Contains("O"))
                        Data[len++] = 0x02;
                    else if (str.Contains("C"))
                        Data[len++] = 0x03;
                    else
                        Data[len++] = 0x02;
                    // Each optional setting in this block is a tag, one value byte and this 0x00;
                    // keeping that three-byte shape matters because the block length is taken from
                    // len.
                    Data[len++] = 0x00;
                }
            }
            str = pIni.FuncLanguageSpec;
            // The language setting is left out entirely when FuncLanguageSpec is exactly "D"; any
            // other value, empty included, adds its three bytes.
            if (!str.Equals("D"))
            {
                Data[len++] = 0x7b;
                str = pIni.LanguageSpec;
                // The first digit 0-5 found in LanguageSpec, checked from 0 upward, decides the
                // value, so a string containing both 0 and 3 yields 0x00; no such digit also
                // yields 0x00.
                if (str.Contains("0"))
                    Data[len++] = 0x00;
                else if (str.Contains("1"))
                    Data[len++] = 0x01;
                else if (str.Contains("2"))
                    Data[len++] = 0x02;
                else if (str.Contains("3"))
                    Data[len++] = 0x03;
                else if (str.Contains("4"))
                    Data[len++] = 0x04;
                else if (str.Contains("5"))
                    Data[len++] = 0x05;
                else
                    Data[len++] = 0x00;
                Data[len++] = 0x00;
            }
            // The error-alert setting is always written; its letter mapping matches PaperOutBuzzer
            // except that the fallback is 0x01, the same as N.
            Data[len++] = 0x7c;
            str = pIni.ErrorAlert; // エラー音設定
            if (str.Contains("N"))
                Data[len++] = 0x01;
            else if (str.Contains("O"))
                Data[len++] = 0x02;
            else if (str.Contains("C"))
                Data[len++] = 0x03;
            else
                Data[len++] = 0x01;
            Data[len++] = 0x00;
            str = pIni.BuzzerRepetition; // ブザー守り関連
            // BuzzerRepetition also acts as the switch: exactly "D" drops both the interval and
            // the repetition settings, six bytes in all.
            if (!str.Equals("D"))
            {
                Data[len++] = 0x7d;

                str = pIni.BuzzerInterval; // 鳴動間隔
                // The first digit 1-5 found in BuzzerInterval decides the value; no such digit
                // gives 0x02.
                if (str.Contains("1"))
                    Data[len++] = 0x01;
                else if (str.Contains("2"))
                    Data[len++] = 0x02;
                else if (str.Contains("3"))
                    Data[len++] = 0x03;
                else if (str.Contains("4"))
                    Data[len++] = 0x04;
                else if (str.Contains("5"))
                    Data[len++] = 0x05;
                else
                    Data[len++] = 0x02;
                Data[len++] = 0x00;

                Data[len++] = 0x7e; ;

                str = pIni.BuzzerRepetition;
                // Digits and English number words are both accepted, checked from zero upward;
                // since "D" never reaches here, any value with no digit or word gets 0x03.
                if (str.Contains("0") || str.Contains("Zero"))
                    Data[len++] = 0x00;
                else if (str.Contains("1") || str.Contains("One"))
                    Data[len++] = 0x01;
                else if (str.Contains("2") || str.Contains("Two"))
                    Data[len++] = 0x02;
                else if (str.Contains("3") || str.Contains("Three"))
                    Data[len++] = 0x03;
                else if (str.Contains("4") || str.Contains("Four"))
                    Data[len++] = 0x04;
                else if (str.Contains("5") || str.Contains("Five"))
                    Data[len++] = 0x05;
                else
                    Data[len++] = 0x03;

                Data[len++] = 0x00;
            }

            // Only the exact value "T" adds the cut setting, and then a CuterMode other than "P"
            // or "F", empty included, still writes the setting with value 0x00.
            if (pIni.DependCutCommand.Equals("T"))
            {
                Data[len++] = 0x7f; // カットコマンドでの動作指示

                if (pIni.CuterMode.Equals("P"))
                    Data[len++] = 0x01; // カット方式　パーシャル
                else if (pIni.CuterMode.Equals("F"))
                    Data[len++] = 0x02; // カット方式　フル
                else
                    Data[len++] = 0x00; // 設定なし
                Data[len++] = 0x00;
            }

            // Closes the second block the same way as the first. Take a name that is not FP2000L,
            // with FuncLanguageSpec "D", BuzzerRepetition "D" and DependCutCommand not "T". Then
            // 18 bytes are written from posReal on, so the length is 16. The language, paper-out
            // and cut settings add 3 each, and the buzzer pair adds 6.
            Data[posReal] = (byte)(len - posReal - 2);

            // Serial connections get four more commands, each a prefix, a length byte, a 0x00 and
            // that many bytes; non-serial builds go straight to the commit command.
            if (isSerial)
            {
                // ハンドシェイクプロトコル設定
                Data[len++] = 0x1d;
                Data[len++] = 0x28;
                Data[len++] = 0x45;

                // Protocol is searched for the listed rates in order, and a string matching none
                // falls into the final branch. Each branch's length byte equals the number of
                // bytes after the 0x00, so a rate with one more digit raises it by one (6, 7, then
                // 8).
                if (pIni.Protocol.Contains("2400"))
                {
                    Data[len++] = 0x06;
                    Data[len++] = 0x00;
                    Data[len++] = 0x0b;
                    Data[len++] = 0x01;
                    Data[len++] = 0x32;
                    Data[len++] = 0x34;
                    Data[len++] = 0x30;
                    Data[len++] = 0x30;
                }
                else if (pIni.Protocol.Contains("4800"))
                {
                    Data[len++] = 0x06;
                    Data[len++] = 0x00;
                    Data[len++] = 0x0b;
                    Data[len++] = 0x01;
                    Data[len++] = 0x34;
                    Data[len++] = 0x38;
                    Data[len++] = 0x30;
                    Data[len++] = 0x30;
                }
                else if (pIni.Protocol.Contains("9600"))
                {
                    Data[len++] = 0x06;
                    Data[len++] = 0x00;
                    Data[len++] = 0x0b;
                    Data[len++] = 0x01;
                    Data[len++] = 0x39;
                    Data[len++] = 0x36;
                    Data[len++] = 0x30;
                    Data[len++] = 0x30;
                }
                else if (pIni.Protocol.Contains("19200"))
                {
                    Data[len++] = 0x07;
                    Data[len++] = 0x00;
                    Data[len++] = 0x0b;
                    Data[len++] = 0x01;
                    Data[len++] = 0x31;
                    Data[len++] = 0x39;
                    Data[len++] = 0x32;
                    Data[len++] = 0x30;
                    Data[len++] = 0x30;
                }
                else if (pIni.Protocol.Contains("38400"))
                {
                    Data[len++] = 0x07;
                    Data[len++] = 0x00;
                    Data[len++] = 0x0b;
                    Data[len++] = 0x01;
                    Data[len++] = 0x33;
                    Data[len++] = 0x38;
                    Data[len++] = 0x34;
                    Data[len++] = 0x30;
                    Data[len++] = 0x30;
                }
                else if (pIni.Protocol.Contains("57600"))
                {
                    Data[len++] = 0x07;
                    Data[len++] = 0x00;
                    Data[len++] = 0x0b;
                    Data[len++] = 0x01;
                    Data[len++] = 0x35;
                    Data[len++] = 0x37;
                    Data[len++] = 0x36;
                    Data[len++] = 0x30;
                    Data[len++] = 0x30;
                }
                else
                {
                    // Default branch, also taken for an empty Protocol; it carries the longest
                    // value, hence length 8.
                    Data[len++] = 0x08;
                    Data[len++] = 0x00;
                    Data[len++] = 0x0b;
                    Data[len++] = 0x01;
                    Data[len++] = 0x31;
                    Data[len++] = 0x31;
                    Data[len++] = 0x35;
                    Data[len++] = 0x32;
                    Data[len++] = 0x30;
                    Data[len++] = 0x30;
                }

                Data[len++] = 0x1d;
                Data[len++] = 0x28;
                Data[len++] = 0x45;
                // OS側から見たデータ構造(ビット)

                Data[len++] = 0x03;
                Data[len++] = 0x00;
                Data[len++] = 0x0b;
                Data[len++] = 0x02;
                // The value byte depends on the first letter of the Protocol group: O forms give
                // 0x31, E forms give 0x32, and anything else, N forms included, gives 0x30. Only
                // the listed forms with 8 or 7 in the second field, 1 in the third and x or p last
                // are recognised.
                if (pIni.Protocol.Contains("O,8,1,x") ||
                  pIni.Protocol.Contains("O,8,1,p") ||
                  pIni.Protocol.Contains("O,7,1,x") ||
                  pIni.Protocol.Contains("O,7,1,p"))
                    Data[len++] = 0x31;
                else if (pIni.Protocol.Contains("E,8,1,x") ||
                  pIni.Protocol.Contains("E,8,1,p") ||
                  pIni.Protocol.Contains("E,7,1,x") ||
                  pIni.Protocol.Contains("E,7,1,p"))
                    Data[len++] = 0x32;
                else
                    Data[len++] = 0x30;

                // This command has no setting-driven byte; its single value byte is fixed.
                Data[len++] = 0x1d;
                Data[len++] = 0x28;
                Data[len++] = 0x45;
                Data[len++] = 0x03;
                Data[len++] = 0x00;
                Data[len++] = 0x0b;
                Data[len++] = 0x03;
                Data[len++] = 0x31; // XONあり
                Data[len++] = 0x1d;
                Data[len++] = 0x28;
                Data[len++] = 0x45;
                Data[len++] = 0x03;
                Data[len++] = 0x00;
                Data[len++] = 0x0b;
                Data[len++] = 0x04;
                // Forms with 8 in the second field, whether O, E or N, write 0x38; every other
                // Protocol, including the 7 forms and unmatched strings, writes 0x37.
                if (pIni.Protocol.Contains("O,8,1,x") ||
                  pIni.Protocol.Contains("O,8,1,p") ||
                  pIni.Protocol.Contains("E,8,1,x") ||
                  pIni.Protocol.Contains("E,8,1,p") ||
                  pIni.Protocol.Contains("N,8,1,x") ||
                  pIni.Protocol.Contains("N,8,1,p"))
                    Data[len++] = 0x38;
                else
                    Data[len++] = 0x37;
            }

            // 最終的に設定されたデータを確定
            Data[len++] = 0x1d;
            // Commit command, written last so that it follows every setting command; its length of
            // 4 matches the four bytes after the 0x00.
            Data[len++] = 0x28;
            Data[len++] = 0x45;
            Data[len++] = 0x04;
            Data[len++] = 0x00;
            Data[len++] = 0x02;
            Data[len++] = 0x4f;
            Data[len++] = 0x55;
            Data[len++] = 0x54;

            // len now counts every byte written, commit command included, and is the only size the
            // caller gets back; bytes of Data past it are left unchanged.
            pLength = len;
            return true;
        }
    }
}
