using System.ServiceModel;
using SharedObject;

namespace RequestObject
{
    /// <summary>
    /// A request from an SO to the controller.
    /// </summary>
    public class Request
    {
        public enum RequestApi
        {
            API_OPEN,
            API_CLOSE,
            API_WRITE,
            API_DSR,
            API_CTS,
            API_RESET,
            API_DRAWER_OPEN_CHECK,
            API_CONNECTED_SO,
        }

        /// <summary>
        /// The parts spell the levels differently; each spelling is an alias of one level.
        /// </summary>
        public enum Priority
        {
            Low,
            Normal,
            High,
            Immediately,
            PRIORITY_NORMAL = Normal,
            PRIORITY_HIGH = High,
            OutputDeviceStatusPriority = High,
        }

        public RequestApi Api { get; set; }
        public SoInformation IF { get; set; }
        public Telegram RequestTelegram { get; set; }
        public long SequenceNumber { get; set; }
        public Priority RequestPriority { get; set; }
    }

    /// <summary>
    /// The controller's receiver of requests, at net.pipe://local/Request/ + DevicePath.
    /// </summary>
    [ServiceContract]
    public interface IRequestData
    {
        [OperationContract]
        void Send(Request data);
    }

    /// <summary>
    /// Hosts IRequestData in the controller and hands each request to OnDataReceive.
    /// </summary>
    public class SelfHost : IRequestData
    {
        public delegate void DataReceiveHandler(Request data);
        public event DataReceiveHandler OnDataReceive;

        private static SelfHost single = new SelfHost();
        private ServiceHost host;

        private SelfHost() { }

        public static SelfHost Instance
        {
            get { return single; }
        }

        public static string Address(string DevicePath)
        {
            return "net.pipe://local/Request/" + DevicePath;
        }

        public void Start(string DevicePath)
        {
            host = new ServiceHost(this);
            host.AddServiceEndpoint(typeof(IRequestData), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), Address(DevicePath));
            host.Open();
        }

        public void Close()
        {
            if (host != null) host.Close();
            host = null;
        }

        public void Send(Request data)
        {
            OnDataReceive?.Invoke(data);
        }
    }

    /// <summary>
    /// The SO's sender of requests to the controller of the request's device path.
    /// </summary>
    public class RequestClient
    {
        private static RequestClient single = new RequestClient();

        private RequestClient() { }

        public static RequestClient Instance
        {
            get { return single; }
        }

        /// <summary>
        /// Sends the request and waits until the controller has queued it; throws CommunicationException on failure.
        /// </summary>
        public void SendData(Request data)
        {
            ChannelFactory<IRequestData> factory = new ChannelFactory<IRequestData>(new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), SelfHost.Address(data.IF.DeviceIF.DevicePath));
            try
            {
                factory.CreateChannel().Send(data);
            }
            finally
            {
                factory.Close();
            }
        }
    }
}
