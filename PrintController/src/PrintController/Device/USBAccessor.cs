using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using PrintController.Common;
using PrintController.MyException;

namespace PrintController.Device
{
    /// <summary>
    /// USB接続のアクセスクラス
    /// The printer through its USB printer-class device file, named by the first part of
    /// DeviceIF.Port (on Linux e.g. /dev/usb/lp0). The file exists while the printer is connected
    /// and powered.
    /// </summary>
    internal class USBAccessor : IDeviceAccessor, IDisposable
    {
        private FileStream stream;
        private Thread ReadThread = null;
        private volatile bool m_KillThread = false;
        private ConcurrentQueue<SharedObject.Telegram> TelegramBuf = new ConcurrentQueue<SharedObject.Telegram>();

        public SharedObject.DeviceInterface DeviceIF { get; set; }

        private string DeviceFile { get { return DeviceIF.Port.Split(',')[0]; } }

        public USBAccessor(SharedObject.SoInformation soInformation)
        {
            this.DeviceIF = soInformation.DeviceIF;
        }

        public void Open(SharedObject.SoInformation soInformation)
        {
            if (stream == null)
            {
                stream = new FileStream(DeviceFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            }
            if (this.ReadThread == null)
            {
                // Background, as a read on the device file blocks until the printer sends.
                this.ReadThread = new Thread(DoReadThread) { IsBackground = true };
                this.ReadThread.Start();
            }
        }

        public void Close()
        {
            if (stream != null)
            {
                stream.Close();
                stream = null;
            }
        }

        public void Dispose()
        {
            m_KillThread = true;
            Close();
        }

        /// <summary>
        /// The printer is powered while its device file exists.
        /// </summary>
        public bool CheckCTSSignal()
        {
            return File.Exists(DeviceFile);
        }

        public bool CheckDSRSignal()
        {
            return stream != null;
        }

        public void Write(SharedObject.Telegram requestTelegram)
        {
            if (stream == null)
            {
                throw new Exception("Portが不正のため書き込みできませんでした。");
            }
            stream.Write(requestTelegram.TelegramArray, 0, requestTelegram.TelegramArray.Length);
            stream.Flush();
        }

        public SharedObject.Telegram Read()
        {
            SharedObject.Telegram ret;
            return TelegramBuf.TryDequeue(out ret) ? ret : null;
        }

        /// <summary>
        /// Reopens the device file.
        /// </summary>
        public void Reset(bool IsDeviceEnabled)
        {
            LogManager.logger.Info("RestorePrinter関数開始");
            try
            {
                Close();
                Open(null);
            }
            catch (Exception e)
            {
                LogManager.logger.Error(e);
                throw new DeviceDisconnectException("Reset内Openで電断発生");
            }
        }

        private void DoReadThread()
        {
            byte[] readTelegram = new byte[256];
            while (m_KillThread == false)
            {
                try
                {
                    FileStream s = stream;
                    int length = s == null ? 0 : s.Read(readTelegram, 0, readTelegram.Length);
                    if (length > 0)
                    {
                        TelegramBuf.Enqueue(new SharedObject.Telegram(readTelegram, length));
                        continue;
                    }
                }
                catch (Exception)
                {
                    // The file was closed by Reset or Close, or the printer went away.
                }
                Thread.Sleep(1);
            }
        }
    }
}
