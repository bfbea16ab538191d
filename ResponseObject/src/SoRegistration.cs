using System.ServiceModel;
using SharedObject;

namespace SoRegisterObject
{
    /// <summary>
    /// An SO's registration (IsRegister) or unregistration with the controller; the reply sets IsOpened.
    /// </summary>
    public class SoRegistrationRequest
    {
        public SoInformation soInformation { get; set; }
        public bool IsOpened { get; set; }
        public bool IsRegister { get; set; }
    }

    /// <summary>
    /// The controller's registration endpoint, at net.pipe://local/SoRegister/ + DevicePath.
    /// </summary>
    [ServiceContract]
    public interface ISoRegister
    {
        [OperationContract]
        SoRegistrationRequest Register(SoRegistrationRequest data);
    }

    /// <summary>
    /// Hosts ISoRegister in the controller; the OnDataReceive handler returns the reply.
    /// </summary>
    public class SelfHost : ISoRegister
    {
        public delegate SoRegistrationRequest DataReceiveHandler(SoRegistrationRequest data);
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
            return "net.pipe://local/SoRegister/" + DevicePath;
        }

        public void Start(string DevicePath)
        {
            host = new ServiceHost(this);
            host.AddServiceEndpoint(typeof(ISoRegister), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), Address(DevicePath));
            host.Open();
        }

        public void Close()
        {
            if (host != null) host.Close();
            host = null;
        }

        public SoRegistrationRequest Register(SoRegistrationRequest data)
        {
            return OnDataReceive(data);
        }
    }

    /// <summary>
    /// The SO's sender of registrations; the controller's reply goes to OnReply.
    /// </summary>
    public class PipeClient
    {
        public delegate void CallBackEvent(SoRegistrationRequest data);
        public event CallBackEvent OnReply;

        private static PipeClient single = new PipeClient();

        private PipeClient() { }

        public static PipeClient Instance
        {
            get { return single; }
        }

        /// <summary>
        /// Sends the registration and hands the reply on; throws CommunicationException on failure.
        /// </summary>
        public void SendData(SoRegistrationRequest data)
        {
            ChannelFactory<ISoRegister> factory = new ChannelFactory<ISoRegister>(new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), SelfHost.Address(data.soInformation.DeviceIF.DevicePath));
            try
            {
                SoRegistrationRequest reply = factory.CreateChannel().Register(data);
                OnReply?.Invoke(reply);
            }
            finally
            {
                factory.Close();
            }
        }
    }
}
