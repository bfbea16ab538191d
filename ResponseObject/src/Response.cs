/*
 * Carries one message from the controller to an SO: what it answers, the SO concerned, the
 * outcome, any device exception, bytes received from the printer, online state and registered-SO
 * details. It crosses the pipe through ISendData.Send.
 */
using SharedObject;

namespace ResponseObject
{
    /// <summary>
    /// A reply or notice from the controller to an SO.
    /// </summary>
    public class Response
    {
        /// <summary>
        /// The controller's names come first; the SOs' spellings are aliases of the value they mean.
        /// </summary>
        public enum ResponseApi
        {
            /// <summary>
            /// Aliases share values; for example, Status and CheckPrinter are 3 like API_READ, so a
            /// test for either matches the other, and one switch cannot have a case for both.
            /// Inserting a name before Hardware renumbers every member after it.
            /// </summary>
            API_OPEN,
            API_CLOSE,
            API_WRITE,
            API_READ,
            API_RESET,
            API_IS_ONLINE,
            API_IS_POWER,
            API_CONNECTED_PRINTER_OPEN,
            API_DISCONNECT_CONNECTION,
            API_DRAWER_OPEN_CHECK,
            API_CONNECTED_SO,
            Hardware,
            Error,
            DeviceException,
            Read = API_READ,
            ReceiveData = API_READ,
            ReceiveTelegram = API_READ,
            Status = API_READ,
            CheckPrinter = API_READ,
            PrinterSetting = API_READ,
            Reset = API_RESET,
            ResetCmd = API_RESET,
            ResetRepry = API_RESET,
            OpenPort = API_RESET,
            PortClose = API_DISCONNECT_CONNECTION,
            PowerCheck = API_DISCONNECT_CONNECTION,
            Write = API_WRITE,
            Confirm = API_WRITE,
        }

        public ResponseApi Api { get; set; }
        public SoInformation IF { get; set; }
        public bool ApiResponse { get; set; }
        public ExceptionWrapper DeviceException { get; set; }
        public Telegram ReceiveTelegram { get; set; }
        public long SequenceNumber { get; set; }
        public bool IsPrinterOnline { get; set; }
        public ConnectedSO ConnectedSOInfo { get; set; }
    }
}
