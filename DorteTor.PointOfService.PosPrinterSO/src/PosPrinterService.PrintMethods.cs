/*
 * Implements the printing and status-checking methods of the printer service object.
 * PrintImmediate and PrintNormal check device state, turn text into bytes with
 * ConvertStringToBinaryData and wrap the bytes in a send token through m_pRj. PrintImmediate sends
 * its token at once, while PrintNormal passes it to PrintHelper, which first offers it to
 * transaction buffering, 90-degree turn collection or page-mode collection. Each send result is
 * mapped by m_rjCol.MakeErrorResultCode into the shared m_ResultCode and m_ResultCodeExtended
 * fields, and any code other than Success becomes a PosControlException. CheckPrinterStatus and
 * ResetCmdWait post requests to AsyncOutputMonitor for the device path, then poll for a response
 * or an m_comm line signal until a time limit runs out. ConvertBinaryStringToBinaryData and
 * ConvertHexStringToBinaryData turn textual byte notations into arrays and report failure through
 * a false result.
 */
using System;
using Microsoft.PointOfService;

namespace DorteTor.PointOfService.PosPrinterSO
{
    public partial class PosPrinterService : PosPrinter
    {
        // メソッド
        bool CheckPrinterStatus(INI_INF pIni)
        {
            // プリンタステータス要求
            Byte[] c_CheckPrinter = new Byte[3];
            // Builds a three-byte status request and queues it on the AsyncOutputMonitor for this
            // device path at OutputDeviceStatusPriority, then polls for the CheckPrinter response;
            // it returns true only when a response arrives within about 1000 ms and its first byte
            // passes both bit tests below.
            int cnt = 0;
            c_CheckPrinter[cnt++] = 0x10;
            c_CheckPrinter[cnt++] = 0x04;
            c_CheckPrinter[cnt++] = 0x01;

            // SendTimeouts is held as text; Int32.Parse throws on a value that is not a whole
            // number, before any request is queued.
            int sendTimeout = Int32.Parse(pIni.SendTimeouts);
            AsyncOutputMonitor.Instance(this.DevicePath).MakeRequest(
                this.DevicePath,
                c_CheckPrinter,
                RequestObject.Request.Priority.OutputDeviceStatusPriority,
                sendTimeout
                );

            int sysTickCount;

            //AsyncOutputMonitorの応答スレッドからDevStat取得
            //1000ms間だけ監視
            sysTickCount = System.Environment.TickCount;
            ResponseObject.Response p_Response;
            // GetResponse is polled with a zero argument in a loop with no sleep, and the 1000 ms
            // limit is checked only on polls that return null.
            while (true)
            {
                p_Response = AsyncOutputMonitor.Instance(this.DevicePath).GetResponse(
                    this.DevicePath, ResponseObject.Response.ResponseApi.CheckPrinter, 0);
                if (p_Response != null)		//応答を受けた場合
                {
                    // A response whose first byte is 0 is dropped and polling continues without
                    // checking the time limit.
                    if (p_Response.ReceiveTelegram.TelegramArray[0] == 0)
                    {
                        continue;
                    }
                    break;
                }
                else
                {
                    if (((System.Environment.TickCount - sysTickCount) > 1000))
                    {
                        return false;
                    }
                }
            }

            Byte[] pBuffer = p_Response.ReceiveTelegram.TelegramArray;
            int bufferLen = pBuffer.Length;
            string AllMsg = "";
            bool fResult = false;
            if (bufferLen > 0)
            {
                // The status byte is accepted only when its bits under mask 0x93 equal 0x12 and
                // bit 0x08 is clear: 0x12 gives 0x12 & 0x93 = 0x12 with 0x08 clear, so true; 0x1A
                // also matches the mask but has 0x08 set, so false; 0x02 fails the mask at once.
                if ((pBuffer[0] & 0x93) != (byte)0x12)
                {
                    pBuffer = null;
                    return false;
                }
                if ((pBuffer[0] & 0x08) == 0)
                {
                    fResult = true;
                }
            }

            // An empty response array leaves fResult false, so it is reported like a failed
            // status.
            if (fResult == false)
            {
                pBuffer = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Waits until the printer is usable again after a reset, choosing the method by connection
        /// type in this order: parallel, serial, LAN, then a fixed sleep for anything else; false
        /// means a timeout and true means the wait ended normally.
        /// </summary>
        bool ResetCmdWait()
        {
            if (inf.fParallel)
            {

                // Parallel: CTS must first go low and then come back high, each within 5000 ms and
                // polled about every millisecond, so CTS already high at the start does not count
                // as the reset being done.
                int sysTick = System.Environment.TickCount;
                while (true)
                {
                    if (!this.m_comm.QueryCTSSignal())
                    {
                        break;
                    }
                    if (System.Environment.TickCount - sysTick > 5000)
                    {
                        return false;
                    }
                    System.Threading.Thread.Sleep(1);
                }

                sysTick = System.Environment.TickCount;
                while (true)
                {
                    if (this.m_comm.QueryCTSSignal())
                    {
                        break;
                    }
                    if (System.Environment.TickCount - sysTick > 5000)
                    {
                        return false;
                    }
                    System.Threading.Thread.Sleep(1);
                }
            }
            else if (inf.fSerial)
            {
                // Serial: after a DSR check request is posted, DSR must read high on more than 10
                // polls in a row (so 11, about 1 ms apart), and any low reading resets the count
                // to 0; the whole wait is capped at 10000 ms.
                long fixValue = 0;
                long startTime = System.Environment.TickCount;
                AsyncOutputMonitor.Instance(this.DevicePath).MakeDSRCheckRequest(this.DevicePath);
                while (true)
                {
                    if (this.m_comm.QueryDSRSignal())
                    {
                        fixValue++;
                    }
                    else
                    {
                        fixValue = 0;
                    }

                    if (fixValue > 10)
                    {
                        // Even after the run of high readings, the method sleeps one more second
                        // before reporting success.
                        System.Threading.Thread.Sleep(1000);
                        break;
                    }

                    if ((System.Environment.TickCount - startTime) > 10000)
                    {
                        return false;
                    }
                    System.Threading.Thread.Sleep(1);
                }
            }
            else if (inf.fLAN)
            {
                // LAN: polls CheckPrinter responses without sleeping for up to 5000 ms, and only a
                // response that passes TurnOnCheck ends the wait with success.
                int resetWaitTime = System.Environment.TickCount;
                while (true)
                {
                    //5秒待っても条件を満たさないとタイムアウト
                    if (System.Environment.TickCount - resetWaitTime > 5000)
                    {
                        LogManager.logger.Error("プリンタ自己リセット待ちで、タイムアウトが発生しました。。");
                        return false;
                    }

                    ResponseObject.Response p_Response = AsyncOutputMonitor.Instance(this.DevicePath).GetResponse(
                        this.DevicePath,
                        ResponseObject.Response.ResponseApi.CheckPrinter,
                        0);
                    if (p_Response != null)		//応答を受けた場合
                    {
                        // A ResetCmd response is only logged, and the loop keeps waiting for the
                        // power-on notice.
                        if (p_Response.Api == ResponseObject.Response.ResponseApi.ResetCmd)
                        {
                            LogManager.logger.Info("リセット成功取得");
                        }
                        else
                        {
                            Byte[] recData = p_Response.ReceiveTelegram.TelegramArray;
                            Byte[] AsReset2 = new Byte[] { 0x3b, 0x33, 0x00 };
                            Boolean fOn = TurnOnCheck(recData);
                            if (fOn)
                            {
                                LogManager.logger.Info("電源オン通知取得");
                                //プリンタリセット完了 ループを抜ける
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                //新型番のみ待ち時間を短くする。
                if (m_SemaphoreDeviceName.Contains("FP2000") || m_SemaphoreDeviceName.Contains("FP2100")
                    || m_SemaphoreDeviceName.Contains("FP2200") || m_SemaphoreDeviceName.Contains("FP2000L"))
                {
                    // Other connections give no signal to watch, so the method sleeps 3000 ms when
                    // the semaphore device name contains one of the listed model strings and 5000
                    // ms otherwise, then reports success.
                    System.Threading.Thread.Sleep(3000);
                }
                else
                {
                    System.Threading.Thread.Sleep(5000);
                }
            }
            return true;
        }

        /// <summary>
        /// The result depends only on whether a 0x00 byte is present: it returns true at the first
        /// one and false otherwise. So {0x3b, 0x33, 0x00} and {0x00} both give true, while {0x3b,
        /// 0x33} and an empty array give false; the 0x3b and 0x33 branches change only local flags.
        /// </summary>
        bool TurnOnCheck(Byte[] bytes)
        {
            bool b1 = false;
            bool b2 = false;
            bool b3 = false;
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 0x3b)
                {
                    b1 = true;
                }
                else if (bytes[i] == 0x33)
                {
                    b1 = true;
                    b2 = true;
                }
                else if (bytes[i] == 0x00)
                {
                    b2 = true;
                    b3 = true;
                    return b3;
                }
            }
            return false;
        }

        /// <summary>
        /// Prints on the receipt station at once, without PrintHelper, so transaction buffering,
        /// 90-degree turn and page-mode collection are bypassed. The checks run in a fixed order
        /// (closed, claimed, enabled, station, busy, error), so a closed device reports Closed even
        /// when the station is also wrong.
        /// </summary>
        public override void PrintImmediate(PrinterStation station, String data)
        {
            string generateSource = "CPOSPrinter::PrintImmediate";
            LogManager.ENTERIN(generateSource);
            LogManager.ENTERIN(String.Format("  Param:   Station is {0}, Data is {1}",
                                                   station, data));
            // For the receipt, InnerStation is set to 2 and later cast back to PrinterStation to
            // build the rotate tokens.
            int InnerStation = 0;
            long byteWrite;
            // This local receives the output ids from OutputDevice, so the m_OutputID field is not
            // changed by this method.
            long m_OutputID = 0;

            // チェック

            // 状態０
            if (this.State == ControlState.Closed)
            {
                throw new PosControlException(generateSource + ":Close Check",
                    SetResultCode(ErrorCode.Closed, generateSource));
            }
            // クレーム状態０
            if (!this.Claimed)
            {
                throw new PosControlException("PrintImmediate:Claim Check Error",
                    SetResultCode(ErrorCode.NotClaimed, generateSource));
            }
            // 使用可能状態０
            if (!this.DeviceEnabled)
            {
                throw new PosControlException("PrintImmediate:DeviceEnabled Check Error",
                    SetResultCode(ErrorCode.Disabled, generateSource));
            }

            // ステーションID写像０
            switch (station)
            {
                case (PrinterStation.Receipt):
                    if (!this.CapRecPresent)
                    {
                        throw new PosControlException(generateSource + ":Parameter validity check error",
                            SetResultCode(ErrorCode.Illegal, generateSource));
                    }
                    InnerStation = 2;
                    break;
                default:	// ステーションＩＤ異常時
                    throw new PosControlException(generateSource + ":An invalid station was set",
                        SetResultCode(ErrorCode.Illegal, generateSource));
            }

            // BUSY状態チェック
            if (this.State == ControlState.Busy)
            {
                throw new PosControlException(generateSource + ":Busy Check", ErrorCode.Busy);
            }

            // エラー状態のとき
            if (this.State == ControlState.Error)
            {
                throw new PosControlException("PrintImmediate:Error Check",
                    ErrorCode.Failure);
            }

            // 印字データの作成
            Byte[] sendData = this.ConvertStringToBinaryData(data, this.m_BinaryConversion);

            // When a receipt transaction is open with 180-degree turn printing, a rotate token
            // made with AddRotateToken(true, ...) is sent before the data and one made with
            // AddRotateToken(false, ...) after it, so the two bracket the immediate text.
            if (this.m_pRj.m_fRecTransaction && this.m_pRj.m_fRec180TurnPrint)
            {
                //プリンタへの出力先をレシートに指定
                SENDTOKEN tokenRot = this.m_comm.MakeSendToken((PrinterStation)InnerStation, this.m_pRj, this.m_pRj.ESCCallBack);
                this.m_pRj.AddRotateToken(true, tokenRot);
                byteWrite = this.m_pRj.OutputDevice(tokenRot, true, 0, ref m_OutputID);				// 送信
                // Each send's return value is mapped into m_ResultCode and m_ResultCodeExtended,
                // and any code other than Success throws at once, so the tokens that follow in
                // this method are not sent.
                this.m_rjCol.MakeErrorResultCode((int)byteWrite,
                        ref this.m_ResultCode, ref this.m_ResultCodeExtended);
                SetResultCode(this.m_ResultCode, generateSource);
                if (this.m_ResultCode != ErrorCode.Success)
                {
                        throw new PosControlException(generateSource + ":Printer Error",
                        this.m_ResultCode, (int)this.m_ResultCodeExtended);
                }
            }

            // 印字
            // 応答用
            SENDTOKEN token = this.m_pRj.ConvertStringToSendToken(station, sendData, this.m_pRj.ESCCallBack, m_pRj, 0, true);

            // The data token is built with language index 0 and a final flag of true, where
            // PrintNormal passes a computed index and false; it is sent with OutputDevice's second
            // argument false, while the leading rotate token used true.
            byteWrite = this.m_pRj.OutputDevice(token, false, 0, ref m_OutputID);				// 送信
            this.m_rjCol.MakeErrorResultCode((int)byteWrite,
                    ref this.m_ResultCode, ref this.m_ResultCodeExtended);
            SetResultCode(this.m_ResultCode, generateSource);
            if (this.m_ResultCode != ErrorCode.Success)
            {
                throw new PosControlException(generateSource + ":Printer Error",
                    this.m_ResultCode, (int)this.m_ResultCodeExtended);
            }

            if (this.m_pRj.m_fRecTransaction && this.m_pRj.m_fRec180TurnPrint)
            {
                //プリンタへの出力先をレシートに指定
                SENDTOKEN tokenRot = this.m_comm.MakeSendToken((PrinterStation)InnerStation, this.m_pRj, this.m_pRj.ESCCallBack);
                this.m_pRj.AddRotateToken(false, tokenRot);
                byteWrite = this.m_pRj.OutputDevice(tokenRot, false, 0, ref m_OutputID);				// 送信
                this.m_rjCol.MakeErrorResultCode((int)byteWrite,
                        ref this.m_ResultCode, ref this.m_ResultCodeExtended);
                SetResultCode(this.m_ResultCode, generateSource);
                if (this.m_ResultCode != ErrorCode.Success)
                {
                        throw new PosControlException(generateSource + ":Printer Error",
                        this.m_ResultCode, (int)this.m_ResultCodeExtended);
                }
            }
            return;
        }

        /// <summary>
        /// Encodes the text according to m_CharacterSet: 998 uses ASCII, 936 uses code page 54936,
        /// and any other value is used directly as a code page number, which makes
        /// Encoding.GetEncoding throw if that code page is not available.
        /// </summary>
        byte[] ConvertStringToBinaryData(String pSrc, G_BC Format)
        {
            if (m_CharacterSet == 998)
            {
                // ASCII encoding turns each character outside 7-bit ASCII into '?' (0x3F).
                return System.Text.Encoding.ASCII.GetBytes(pSrc);
            }
            else if (m_CharacterSet == 936)
            {
                return System.Text.Encoding.GetEncoding(54936).GetBytes(pSrc);
            }
            else
            {
                //=========================================
                //  データを送信データに変換
                int resultLength;
                resultLength = pSrc.Length;
                Byte[] data = System.Text.Encoding.GetEncoding((int)m_CharacterSet).GetBytes(pSrc);

                switch (m_CharacterSet)
                {
                    case 864:	// アラビア語サポートの制御コード 
                    case 869:	// ギリシャ語サポートの制御コード
                    case 28597:	// ギリシャ語サポートの制御コード
                        {
                            char[] pSrcWk;
                            pSrcWk = pSrc.ToCharArray();
                            char duckD0 = (char)0x20AC;

                            uint len;
                            // The same index is used for the char and the byte, which lines up as
                            // long as each char becomes one byte. Only a 0x3F byte that came from
                            // a euro sign U+20AC is replaced, and a literal '?' in the text keeps
                            // 0x3F. For example, with 28597, if "€1" encoded to {0x3F, 0x31}, it
                            // leaves as {0xA4, 0x31}.
                            for (len = 0; len < resultLength; len++)
                            {
                                if (data[len] == 0x3F				// ?
                                        && pSrcWk[len] == duckD0)	// ユーロ
                                {
                                    switch (this.m_CharacterSet)
                                    {
                                        case 864:	// アラビア語サポートの制御コード
                                            data[len] = 0xA7;
                                            break;
                                        case 869:	// ギリシャ語サポートの制御コード
                                            data[len] = 0x87;
                                            break;
                                        case 28597:	// ギリシャ語サポートの制御コード
                                            data[len] = 0xA4;
                                            break;
                                        default:
                                            // 何もしない
                                            break;
                                    }
                                }
                            }
                            return data;
                        }
                    default:
                        {
                            return data;
                        }
                }
            }
        }

        /// <summary>
        /// バイナリ変換とデータ長を取得
        /// </summary>
        /// <param name="pSrc">入力データ</param>
        /// <param name="sendData">出力データ</param>
        /// <param name="dataLen">データサイズ</param>
        /// <returns>True:成功 False:失敗（引数はNull）</returns>
        /// <remarks>
        /// CPOSPrinterから間接的に呼ばれる。
        /// COMのデータ型Bstrの仕様により、ASCII文字と同形式だったらUnicode文字だった、となることを防止する必要がある。
        /// また、データは、0x3Fではじまるデータが、0x1A36）に変換される危険もはらんでいるのでそれも防止する。
        /// </remarks>
        bool ConvertBinaryStringToBinaryData(String pSrc, ref byte[] sendData, ref long dataLen)
        {
            // Scans the text for "&H" followed by two hex digits of either case and emits one byte
            // per match, skipping any other text between matches. For "&H1F&H0a", '1' gives (0x31
            // & 0x0F) << 4 = 0x10, and 'F' adds 0x46 - 0x37 = 0x0F, making 0x1F; then 0x0A
            // follows, so sendData is {0x1F, 0x0A}, dataLen is 2 and the result is true.
            int strLen;
            int convertStep = 0;

            int i;
            int outLen = 0;
            Byte[] source;
            Byte[] convert;
            Byte accumulate = 0;

            //	データのとりだし
            strLen = pSrc.Length;
            if (strLen != 0)
            {
                // Code page 20127 is US-ASCII, so each char gives one byte, and non-ASCII chars
                // become '?', which can neither start nor continue a match.
                source = System.Text.Encoding.GetEncoding(20127).GetBytes(pSrc);

                i = source.Length;
                // Each output byte uses four source bytes, so i / 4 entries are always enough; the
                // array can be longer than dataLen when text is skipped, so only the first dataLen
                // bytes are results.
                convert = new byte[i / 4];

                for (int x = 0; x < i; x++)
                {
                    switch (convertStep)
                    {
                        case 0:
                            //「&」を待つ
                            if (source[x] == 0x26)
                            {
                                convertStep = 1;
                            }
                            else
                            {
                                // A character that breaks a partial match is consumed rather than
                                // re-checked as a new '&', so "&H4&H41" yields no bytes: the
                                // second '&' only resets the state, and the 'H' after it no longer
                                // follows an '&'.
                                accumulate = 0;
                                convertStep = 0;
                            }
                            break;

                        //４８：「H」の場合
                        case 1:
                            if (source[x] == 0x48)
                            {
                                convertStep = 2;
                            }
                            else
                            {
                                accumulate = 0;
                                convertStep = 0;
                            }
                            break;

                        //３０番～３９番もしくは、４１番～４６番、６１番～６６番のいずれかだった場合
                        case 2:
                            if (source[x] >= 0x30 && source[x] <= 0x39)
                            {
                                accumulate = Convert.ToByte(Convert.ToInt32(source[x] & 0x0F) << 4);
                                convertStep = 3;
                            }
                            else if (source[x] >= 0x41 && source[x] <= 0x46)
                            {
                                // Letter digits are mapped by subtracting 0x37 for uppercase or
                                // 0x57 for lowercase, so 'C' (0x43) and 'c' (0x63) both give 12
                                // and a high nibble of 0xC0.
                                accumulate = Convert.ToByte(Convert.ToInt32(source[x] - 0x37 & 0x0F) << 4);
                                convertStep = 3;
                            }
                            else if (source[x] >= 0x61 && source[x] <= 0x66)
                            {
                                accumulate = Convert.ToByte(Convert.ToInt32(source[x] - 0x57 & 0x0F) << 4);
                                convertStep = 3;
                            }
                            else
                            {
                                accumulate = 0;
                                convertStep = 0;
                            }
                            break;

                        //３０番～３９番または、４１番～４６番、６１番～６６番のいずれかだった場合
                        case 3:
                            if (source[x] >= 0x30 && source[x] <= 0x39)
                            {
                                // The low digit is added to the high nibble and the finished byte
                                // is stored, then the state goes back to waiting for '&'.
                                accumulate += (Byte)(source[x] - 0x30);
                                convert[outLen++] = accumulate;
                                convertStep = outLen > convert.Length ? 4 : 0;
                            }
                            else if (source[x] >= 0x41 && source[x] <= 0x46)
                            {
                                accumulate += (Byte)(source[x] - 0x37);
                                convert[outLen++] = accumulate;
                                convertStep = outLen > convert.Length ? 4 : 0;
                            }
                            else if (source[x] >= 0x61 && source[x] <= 0x66)
                            {
                                accumulate += (Byte)(source[x] - 0x57);
                                convert[outLen++] = accumulate;
                                convertStep = outLen > convert.Length ? 4 : 0;
                            }
                            else
                            {
                                accumulate = 0;
                                convertStep = 0;
                            }
                            break;

                        case 4:
                            break;

                        default:
                            accumulate = 0;
                            convertStep = 0;
                            break;
                    }
                    if (convertStep == 4)
                    {
                        break;
                    }
                }
                //出力データを出力
                sendData = convert;
                //出力データサイズを出力
                dataLen = outLen;
                // Input with no complete match returns false but still hands back the zero-filled
                // array of length i / 4 with dataLen 0; only an empty string returns a null array.
                return outLen != 0 ? true : false;
            }
            else
            {
                //出力データを出力
                sendData = null;
                //出力データサイズを出力
                dataLen = 0;
                return false;
            }
        }

        /// <summary>
        /// データを16進数へ変換する
        /// </summary>
        /// <param name="pSrc">入力データ</param>
        /// <param name="sendData">出力データ</param>
        /// <param name="dataLen">データサイズ</param>
        /// <returns>True:成功 False:失敗（引数はNull）</returns>
        /// <remarks>
        /// CPOSPrinterから間接的に呼ばれる。
        /// COMのデータ型Bstrの仕様により、ASCII文字と同形式だったらUnicode文字だった、となることを防止する必要がある。
        /// また、データは、0x3Fではじまるデータが、0x1A36）に変換される危険もはらんでいるのでそれも防止する。
        /// </remarks>
        bool ConvertHexStringToBinaryData(String pSrc, ref byte[] sendData, ref long dataLen)
        {
            // Reads the text as plain pairs of hex digits, high nibble first, so "1Fa0" gives
            // {0x1F, 0xA0} with dataLen 2. An empty or odd-length string, or any non-hex character
            // as in "1G", gives sendData null, dataLen 0 and false, and a bad character found
            // partway through discards the bytes already converted.
            byte[] outdata;
            int strLen = 0;

            //	データのとりだし
            strLen = pSrc.Length;
            //	データサイズが偶数バイトだった場合
            if (strLen != 0 && (strLen % 2 == 0))
            {
                Byte[] convert = System.Text.Encoding.GetEncoding(20127).GetBytes(pSrc);
                int i;       //ワークエリア

                i = convert.Length;
                // The pair count comes from the encoded byte count, which equals the char count
                // under US-ASCII, where non-ASCII chars become '?' and then fail the digit tests.
                strLen = i / 2;
                outdata = new byte[strLen];


                for (int x = 0; x < strLen; x++)
                {
                    Byte regData = 0;
                    if (convert[2 * x] >= 0x30 &&
                            convert[2 * x] <= 0x39)
                    {
                        //	０～９（仕上がり９）
                        regData = Convert.ToByte(Convert.ToInt32(convert[2 * x] - 0x30 & 0x0F) << 4);
                    }
                    else if (convert[2 * x] >= 0x41 &&
                             convert[2 * x] <= 0x46)
                    {
                        //	Ａ～Ｆ（仕上がり１５）
                        regData = Convert.ToByte(Convert.ToInt32(convert[2 * x] - 0x37 & 0x0F) << 4);
                    }
                    else if (convert[2 * x] >= 0x61 &&
                             convert[2 * x] <= 0x66)
                    {
                        //	ａ～ｆ（仕上がり１５）
                        regData = Convert.ToByte(Convert.ToInt32(convert[2 * x] - 0x57 & 0x0F) << 4);
                    }
                    else
                        //	起こりえない場合
                    {
                        outdata = null;
                        strLen = 0;
                        //出力データを出力
                        sendData = outdata;
                        //出力データサイズを出力
                        dataLen = strLen;
                        return false;
                    }
                    if (convert[2 * x + 1] >= 0x30 &&
                            convert[2 * x + 1] <= 0x39)
                    {
                        //	０～９（仕上がり９）
                        regData += Convert.ToByte(Convert.ToInt32(convert[2 * x + 1] - 0x30));
                    }
                    else if (convert[2 * x + 1] >= 0x41 &&
                             convert[2 * x + 1] <= 0x46)
                    {
                        //	Ａ～Ｆ（仕上がり１５）
                        regData += Convert.ToByte(Convert.ToInt32(convert[2 * x + 1] - 0x37));
                    }
                    else if (convert[2 * x + 1] >= 0x61 &&
                             convert[2 * x + 1] <= 0x66)
                    {
                        //	ａ～ｆ（仕上がり１５）
                        regData += Convert.ToByte(Convert.ToInt32(convert[2 * x + 1] - 0x57));
                    }
                    else
                        //	起こりえない場合
                    {
                        outdata = null;
                        strLen = 0;
                        //出力データを出力
                        sendData = outdata;
                        //出力データサイズを出力
                        dataLen = strLen;
                        return false;
                    }
                    outdata[x] = regData;
                }
            }
            else
            {
                outdata = null;
                strLen = 0;
                //出力データを出力
                sendData = outdata;
                //出力データサイズを出力
                dataLen = strLen;
                return false;
            }
            //出力データを出力
            sendData = outdata;
            //出力データサイズを出力
            dataLen = strLen;
            return true;
        }

        /// <summary>
        /// Routes one send token: first to transaction buffering, then to 90-degree turn
        /// collection, then to page-mode collection, and only if none of these takes it, to
        /// OutputDevice. Any path that only stores the token returns 0, and the three Accept flags
        /// let the caller opt out of each collecting mode.
        /// </summary>
        int PrintHelper(PrinterStation station, SENDTOKEN pToken,
                                   bool IsRotateAccept, bool IsTransactionAccept,
                                   bool IsPageModeAccept)
        {
            bool fBuffer;

            //トランザクション一時保存
            if (IsTransactionAccept && !(this.m_pRj.m_fRecTurnPrint && IsRotateAccept))
            {
                // Buffering is skipped while turn printing is on and the caller accepts rotation,
                // so in that case the token goes to the turn collection instead of the
                // transaction.
                fBuffer = BufferingEntryHelper(station, pToken);
                if (fBuffer == true)
                {
                    return 0;
                }
            }
            long iRes;
            if (this.m_pRj.m_fRecTurnPrint && IsRotateAccept)
            {
                this.m_pRj.Entry90TurnPrint(station, pToken);
                iRes = 0;
            }
            else if (this.m_pRj.m_fRecPageModePrint && IsPageModeAccept)
            {
                this.m_pRj.EntryPageModePrint(station, pToken);
                iRes = 0;
            }
            else
            {
                long OutputID = 0;
                // An asynchronous send stores the output id and sets m_State to Busy only when
                // OutputDevice returns 0; a synchronous send keeps the previous m_OutputID when
                // the returned id is -1.
                if (AsyncMode)
                {
                    iRes = m_pRj.OutputDevice(pToken, true, 1, ref OutputID);
                    if (iRes == 0)
                    {
                        m_OutputID = OutputID;
                        this.m_State = ControlState.Busy;
                    }
                }
                else
                {
                    iRes = m_pRj.OutputDevice(pToken, false, 1, ref OutputID);
                    if (OutputID != -1)
                    {
                        m_OutputID = OutputID;
                    }
                }
            }
            // The long result is narrowed to int for the caller's MakeErrorResultCode.
            return (int)iRes;
        }


        /// <summary>
        /// Routes a token like PrintHelper but without opt-out flags: transaction buffering is
        /// tried first even while turn printing is on, and turn or page-mode collection always
        /// takes the token when its mode is active.
        /// </summary>
        int PrintHelper_DirectIO(PrinterStation InnerStation, SENDTOKEN pToken, bool fAsync)
        {
            long byteWrite;
            int ret;

            //トランザクション一時保存
            bool fBuffer = BufferingEntryHelper(InnerStation, pToken);
            if (fBuffer == true)
            {
                return 0;
            }

            //プリンタへの出力
            if (this.m_pRj.m_fRecTurnPrint)
            {
                // 伝票印刷の準備
                this.m_pRj.Entry90TurnPrint(InnerStation, pToken);
                ret = 0;
            }
            else if (this.m_pRj.m_fRecPageModePrint)
            {
                // ページモード印刷の準備
                this.m_pRj.EntryPageModePrint(InnerStation, pToken);
                ret = 0;
            }
            else
            {
                byteWrite = 0;
                // 送信
                if (fAsync)
                {
                    // Here the ref argument byteWrite receives the output id stored in m_OutputID;
                    // on the synchronous path the -1 test is made on the return value, not on the
                    // id as PrintHelper does.
                    ret = (int)this.m_pRj.OutputDevice(pToken, true, 1, ref byteWrite);
                    if (ret == 0)
                    {
                        // 正常
                        m_OutputID = byteWrite;
                        this.m_State = ControlState.Busy;
                    }
                }
                else
                {
                    ret = (int)this.m_pRj.OutputDevice(pToken, false, 1, ref byteWrite);
                    if (ret != -1)
                    {
                        m_OutputID = byteWrite;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Queues the token into the open receipt transaction and returns true, so the caller sends
        /// nothing now; any other station, or a receipt with no transaction open, returns false
        /// with no side effects.
        /// </summary>
        bool BufferingEntryHelper(PrinterStation station, SENDTOKEN pToken)
        {
            bool ret = false;

            if (station == PrinterStation.Receipt)
            {
                if (this.m_pRj.m_fRecTransaction)
                {
                    this.m_pRj.EntryTransaction(station, pToken);
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Checks state and station, converts the text to a send token and passes it to PrintHelper
        /// with all collecting modes accepted; in page mode it first moves the print position
        /// according to the token's layout. Only the receipt station is accepted, and only when
        /// CapRecPresent is true.
        /// </summary>
        public override void PrintNormal(PrinterStation station, string data)
        {
            String generateSource = "CPosPrinter::PrintNormal";
            LogManager.ENTERIN(generateSource);
            LogManager.ENTERIN(String.Format("  Param:   Station is {0}, data is {1}",
                                                           station, data));

            // チェック

            if (this.State == ControlState.Closed)
            {
                throw new PosControlException(generateSource + ":Close Check",
                    SetResultCode(ErrorCode.Closed, generateSource));
            }
            // クレーム状態０
            if (!Claimed)
            {
                throw new PosControlException("PrintNormal:Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            // 使用可能状態０
            if (!this.DeviceEnabled)
            {
                throw new PosControlException("PrintNormal:DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }

            // ステーションID写像０
            switch (station)
            {
                case (PrinterStation.Receipt):
                    if (!this.CapRecPresent)
                    {
                        throw new PosControlException("PrintNormal:Parameter validity check error",
                            ErrorCode.Illegal);
                    }
                    break;
                default:	// ステーションＩＤ異常時
                    throw new PosControlException("PrintNormal:An invalid station was set",
                        ErrorCode.Illegal);
            }

            // BUSY状態チェック
            if (!this.AsyncMode && this.State == ControlState.Busy)
            {
                // Busy blocks only synchronous calls, and not even those while page mode or a
                // transaction is collecting, because such calls store the token rather than send
                // it.
                if (!this.m_pRj.m_fRecPageModePrint && !this.m_pRj.m_fRecTransaction)
                {
                    throw new PosControlException("PrintNormal:Busy Check", ErrorCode.Busy);
                }
            }

            // エラー状態のとき
            if (this.State == ControlState.Error)
            {
                throw new PosControlException("PrintNormal:Error Check",
                    ErrorCode.Failure);
            }

            // The language index is 1 for Asian-language settings; otherwise it is 0 only when
            // CharacterSet is 932 and 1 for any other set.
            byte languageIndex = 0;
            if (inf.IsAsiaLang())
            {
                languageIndex = 1;
            }
            else
            {
                if (this.CharacterSet != 932)
                {
                    languageIndex = 1;
                }
                else
                {
                    languageIndex = 0;
                }
            }

            // 印字データの作成
            Byte[] sendData = this.ConvertStringToBinaryData(data, m_BinaryConversion);
            // 応答用
            SENDTOKEN token = this.m_pRj.ConvertStringToSendToken(station, sendData, this.m_pRj.ESCCallBack, m_pRj, languageIndex, false);

            //pageModeの出力先位置
            if (m_pRj.m_fRecPageModePrint)
            {
                // The new vertical position is the token's own vertical offset added to the
                // current m_PageModeVerticalPosition.
                int verPrintPoint = m_pRj.GetVerticalPositionFromToken(token);
                AdjustPageModeVerticalPosition(verPrintPoint + m_PageModeVerticalPosition);

                int printAreaLeft, printAreaTop, printAreaRight, printAreaBottom;
                this.getPrintAreaPoints(out printAreaLeft, out printAreaTop, out printAreaRight, out printAreaBottom);
                // For the top-to-bottom and bottom-to-top directions, the left and top values and
                // the right and bottom values are swapped, so the horizontal arithmetic below runs
                // along the print direction.
                if (m_PageModePrintDirection == PageModePrintDirection.TopToBottom ||
                    m_PageModePrintDirection == PageModePrintDirection.BottomToTop)
                {		// 幅・高さの論理座標系から物理座標系への表現
                    int w = printAreaLeft;
                    printAreaLeft = printAreaTop;
                    printAreaTop = w;
                    w = printAreaRight;
                    printAreaRight = printAreaBottom;
                    printAreaBottom = w;
                }
                int centerPos;
                int stringLen;
                int hPrintPoint;
                int posFlags;
                // Example with printAreaLeft 0, printAreaRight 512 and a string 200 wide: centring
                // gives 256 - 100 = 156 and right alignment gives 512 - 200 = 312. When the width
                // exceeds printAreaLeft + printAreaRight, both keep m_PageModeHorizontalPosition.
                centerPos = (printAreaLeft + printAreaRight) / 2;
                stringLen = m_pRj.GetDataWidth(token); //文字列長取得
                int calcPos = stringLen / 2;
                hPrintPoint = 0;
                // posFlags 0 keeps the current horizontal position, and any value other than 0, 1
                // or 2 leaves hPrintPoint at 0.
                posFlags = m_pRj.GetCenterOrRightToken(token); //センタリングか右よせかチェック
                if (posFlags == 1)
                {		//	センタリング時の処理
                    if (stringLen > printAreaLeft + printAreaRight)
                    {
                        hPrintPoint = m_PageModeHorizontalPosition;
                    }
                    else
                    {
                        hPrintPoint = centerPos - calcPos;
                    }
                }
                else if (posFlags == 2)
                {
                    if (stringLen > printAreaLeft + printAreaRight)
                    {
                        hPrintPoint = m_PageModeHorizontalPosition;
                    }
                    else
                    {
                        hPrintPoint = printAreaRight - stringLen;
                    }
                }
                else if (posFlags == 0)
                {
                    hPrintPoint = m_PageModeHorizontalPosition;
                }
                AdjustPageModeHorizontalPosition(hPrintPoint);

            }

            int iRes;
            iRes = PrintHelper(station, token, true, true, true);
            m_rjCol.MakeErrorResultCode(iRes, ref m_ResultCode, ref m_ResultCodeExtended);
            SetResultCode(m_ResultCode, generateSource);
            // A mapped result other than Success throws with the extended code. A token that was
            // only buffered or collected counts as result 0 from PrintHelper.
            if (m_ResultCode != ErrorCode.Success)
            {
                throw new PosControlException(generateSource + ":Printer Error",
                        m_ResultCode, (int)m_ResultCodeExtended);
            }
            return;
        }

        /// <summary>
        /// 伝票＋レシート印刷
        /// </summary>
        /// <param name="stations">印字ステーション</param>
        /// <param name="data1">伝票時の印字データ</param>
        /// <param name="data2">レシート時の印字データ</param>
        public override void PrintTwoNormal(PrinterStation stations, String data1, String data2)
        {
            // Prints nothing: after the claim and enable checks, every call ends in an Illegal
            // exception, so callers see NotClaimed, Disabled or Illegal depending on state. There
            // is no Closed check here, unlike the other print methods.
            String generateSource = "CPOSPrinter:PrintTwoNormal";
            LogManager.ENTERIN(generateSource);
            LogManager.ENTERIN(String.Format("  Param:   PrinterStation is {0}, Data1 is {1}, Data2 is {2}",
                            stations, data1, data2));

            if (!Claimed)
            {	// クレーム状態０
                throw new PosControlException(generateSource + ":Claim Check Error",
                    ErrorCode.NotClaimed);
            }
            if (!this.DeviceEnabled)
            {	// 使用可能状態０
                throw new PosControlException(generateSource + ":DeviceEnabled Check Error",
                    ErrorCode.Disabled);
            }

            throw new PosControlException(generateSource + ":Unsupported method",
                        SetResultCode(ErrorCode.Illegal, generateSource));
        }

        /// <summary>
        /// Prints a barcode as the UPOS barcode escape (ESC|#Rs..h..w..a..t..d..e) that PrintNormal
        /// turns into a barcode token (ESCtoBarCodeToken).
        /// </summary>
        public override void PrintBarCode(PrinterStation station, string data, BarCodeSymbology symbology, int height, int width, int alignment, BarCodeTextPosition textPosition)
        {
            // With symbology and text position casting to 101 and 0, height 50, width 2, alignment
            // 0 and data "12", barcode is "s101h50w2a0t0d12e", 17 characters long, so PrintNormal
            // receives ESC followed by "|17R" and that string.
            string barcode = "s" + (int)symbology + "h" + height + "w" + width + "a" + alignment + "t" + (int)textPosition + "d" + data + "e";
            // All state and station checks happen inside PrintNormal, so errors such as an invalid
            // station are reported with PrintNormal's messages.
            PrintNormal(station, "\u001b|" + barcode.Length + "R" + barcode);
        }
    }
}
