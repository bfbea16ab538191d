using System;
using System.ServiceModel;

namespace SharedObject
{
    /// <summary>
    /// An SO as the controller knows it: its id and the device it talks to.
    /// </summary>
    public class SoInformation
    {
        public string SOID { get; set; }
        public DeviceInterface DeviceIF { get; set; }
    }

    /// <summary>
    /// How and where the printer is connected, as the SO's configuration gives it.
    /// </summary>
    public class DeviceInterface
    {
        public ConnectionInterface ConnectionIF { get; set; }
        public SoType SoType { get; set; }
        public string Port { get; set; }
        public string DevicePath { get; set; }
        public string Protocol { get; set; }
        public string PrinterName { get; set; }
        public string VID { get; set; }
        public string PID { get; set; }
    }

    /// <summary>
    /// The printer's interface. The parts spell each value differently; the primary names come first
    /// because the controller builds its keys from ToString().
    /// </summary>
    public enum ConnectionInterface
    {
        USB,
        Ethernet,
        Serial,
        IF_USB = USB,
        LAN = Ethernet,
        SERIAL = Serial,
    }

    /// <summary>
    /// The kind of SO that registers; the SOs register as POS, which is the printer SO.
    /// </summary>
    public enum SoType
    {
        PRINTER_SO,
        DRAWER_SO,
        PosMonitorServer,
        POS = PRINTER_SO,
    }

    /// <summary>
    /// Bytes sent to or received from the printer.
    /// </summary>
    public class Telegram
    {
        public byte[] TelegramArray { get; set; }

        public Telegram() { }

        public Telegram(byte[] telegram)
        {
            TelegramArray = telegram;
        }

        /// <summary>Copies the first length bytes of buf.</summary>
        public Telegram(byte[] buf, int length)
        {
            TelegramArray = new byte[length];
            Array.Copy(buf, TelegramArray, length);
        }

        public void AppendTelegram(byte[] telegram)
        {
            byte[] joined = new byte[TelegramArray.Length + telegram.Length];
            TelegramArray.CopyTo(joined, 0);
            telegram.CopyTo(joined, TelegramArray.Length);
            TelegramArray = joined;
        }
    }

    /// <summary>
    /// The SO's receiver of the controller's responses, at net.pipe://local/ + DevicePath + SOID.
    /// </summary>
    [ServiceContract]
    public interface ISendData
    {
        [OperationContract]
        void Send(ResponseObject.Response data, string DevicePath);
    }

    /// <summary>
    /// An exception of the controller's device layer, as the SOs read it.
    /// </summary>
    public class ExceptionWrapper
    {
        public string ExceptionName { get; set; }
        public string ExceptionDetail { get; set; }
    }

    /// <summary>
    /// Which SOs are registered for a printer.
    /// </summary>
    public class ConnectedSO
    {
        public bool IsConnectedPrinterSO { get; set; }
        public bool IsConnectedDrawerSO { get; set; }
    }
}
