/*
 * Drives a printer on a serial port. The constructor configures the port from DeviceIF, Open opens
 * it and starts a background poller that queues incoming bytes, and Read hands them out one
 * telegram at a time. Write runs on the caller's thread, and Reset reopens the port, turning any
 * failure into DeviceDisconnectException.
 */
using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Threading;
using PrintController.Common;
using PrintController.MyException;

namespace PrintController.Device
{
    /// <summary>
    /// シリアル接続のアクセスクラス
    /// The printer on the serial port DeviceIF.Port (e.g. /dev/ttyS0), with the line settings of
    /// DeviceIF.Protocol: baud rate, parity, data bits, stop bits, flow control (x = XON/XOFF,
    /// otherwise RTS/CTS), e.g. "9600,E,8,1,x".
    /// </summary>
    internal class SerialPortAccessor : IDeviceAccessor, IDisposable
    {
        private SerialPort port;
        private Thread ReadThread = null;
        private volatile bool m_KillThread = false;
        /// <summary>
        /// Filled by the poller thread and drained by Read on another thread.
        /// </summary>
        private ConcurrentQueue<SharedObject.Telegram> TelegramBuf = new ConcurrentQueue<SharedObject.Telegram>();

        public SharedObject.DeviceInterface DeviceIF { get; set; }

        public SerialPortAccessor(SharedObject.SoInformation soInformation)
        {
            this.DeviceIF = soInformation.DeviceIF;
            // Only the text before the first comma names the port.
            port = new SerialPort(DeviceIF.Port.Split(',')[0]);
            // A null or short Protocol keeps the SerialPort defaults. For example, "19200,N,7,2,r"
            // gives 19200 baud, no parity, 7 data bits, two stop bits and RTS/CTS. A non-numeric
            // number field makes int.Parse throw.
            string[] protocol = (DeviceIF.Protocol ?? "").Split(',');
            if (protocol.Length >= 5)
            {
                port.BaudRate = int.Parse(protocol[0]);
                port.Parity = protocol[1] == "E" ? Parity.Even : protocol[1] == "O" ? Parity.Odd : Parity.None;
                port.DataBits = int.Parse(protocol[2]);
                port.StopBits = protocol[3] == "2" ? StopBits.Two : StopBits.One;
                port.Handshake = protocol[4] == "x" ? Handshake.XOnXOff : Handshake.RequestToSend;
            }
            port.DtrEnable = true;
            // A write that does not finish within 5000 ms, such as one held back by flow control,
            // throws TimeoutException to Write's caller.
            port.WriteTimeout = 5000;
        }

        public void Open(SharedObject.SoInformation soInformation)
        {
            if (!port.IsOpen)
            {
                port.Open();
            }
            if (this.ReadThread == null)
            {
                // Started only once; Close and Reset leave it running, and it idles while the port
                // is closed.
                this.ReadThread = new Thread(DoReadThread) { IsBackground = true };
                this.ReadThread.Start();
            }
        }

        public void Close()
        {
            if (port.IsOpen)
            {
                port.Close();
            }
        }

        public void Dispose()
        {
            m_KillThread = true;
            Close();
            port.Dispose();
        }

        public bool CheckCTSSignal()
        {
            // IsOpen is tested first because CtsHolding throws on a closed port, so a closed port
            // reads as false.
            return port.IsOpen && port.CtsHolding;
        }

        /// <summary>
        /// DSR is the printer's ready line on a serial connection.
        /// </summary>
        public bool CheckDSRSignal()
        {
            return port.IsOpen && port.DsrHolding;
        }

        public void Write(SharedObject.Telegram requestTelegram)
        {
            port.Write(requestTelegram.TelegramArray, 0, requestTelegram.TelegramArray.Length);
        }

        public SharedObject.Telegram Read()
        {
            SharedObject.Telegram ret;
            // Returns null when nothing has arrived. Each telegram is whatever one poll found, so
            // one printer reply can span several telegrams.
            return TelegramBuf.TryDequeue(out ret) ? ret : null;
        }

        /// <summary>
        /// Reopens the port with empty buffers; the printer must then show DSR.
        /// </summary>
        public void Reset(bool IsDeviceEnabled)
        {
            LogManager.logger.Info("RestorePrinter関数開始");
            try
            {
                Close();
                // Opens the port directly rather than through Open, because the poller already
                // runs; the two discards drop any bytes from before the reset.
                port.Open();
                port.DiscardInBuffer();
                port.DiscardOutBuffer();
            }
            catch (Exception e)
            {
                LogManager.logger.Error(e);
                throw new DeviceDisconnectException("Reset内Openで電断発生");
            }
            if (!port.DsrHolding)
            {
                throw new DeviceDisconnectException("Reset内でDSRがオフ");
            }
        }

        private void DoReadThread()
        {
            while (m_KillThread == false)
            {
                try
                {
                    int length = port.IsOpen ? port.BytesToRead : 0;
                    if (length > 0)
                    {
                        byte[] readTelegram = new byte[length];
                        // Read can return fewer bytes than BytesToRead reported, so only the count
                        // actually read goes into the telegram.
                        length = port.Read(readTelegram, 0, length);
                        TelegramBuf.Enqueue(new SharedObject.Telegram(readTelegram, length));
                    }
                }
                catch (Exception e)
                {
                    LogManager.logger.Error(e);
                }
                Thread.Sleep(1);
            }
        }
    }
}
