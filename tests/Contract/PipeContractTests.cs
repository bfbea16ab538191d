/*
 * Tests the named-pipe contracts inside one process. In each test, one end is a WCF ServiceHost or
 * the library's SelfHost, and the other end is the matching library client. The checks run after
 * the client call has returned. Host addresses come from a device path, plus the SOID for
 * responses, so random suffixes keep concurrent runs on separate pipes. The SelfHosts and clients
 * are shared through their Instance properties, so every test closes its host and removes its
 * handlers in finally.
 */
using System;
using System.ServiceModel;
using SharedObject;
using Xunit;

namespace Tests.Contract
{
    /// <summary>
    /// The pipe contract end to end: each client of 007 and the contract reaches the host that serves its address.
    /// </summary>
    public class PipeContractTests
    {
        // Device paths of their own, so that runs side by side do not meet on one pipe.
        private static string NewDevicePath()
        {
            // Eight hex digits of a new GUID give each test its own address.
            return "127.0.0.1-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static SoInformation So(string devicePath)
        {
            // The SOID is random too, and it becomes part of the response pipe address.
            return new SoInformation { SOID = "SO" + Guid.NewGuid().ToString("N").Substring(0, 8), DeviceIF = new DeviceInterface { ConnectionIF = ConnectionInterface.LAN, SoType = SoType.POS, DevicePath = devicePath } };
        }

        /// <summary>
        /// Keeps only the last call. The assertions read these fields after the host has closed.
        /// </summary>
        private class Receiver : ISendData
        {
            public ResponseObject.Response Data;
            public string DevicePath;

            public void Send(ResponseObject.Response data, string DevicePath)
            {
                Data = data;
                this.DevicePath = DevicePath;
            }
        }

        [Fact]
        public void ResponseFromControllerReachesTheSoReceiverOfItsSoid()
        {
            SoInformation so = So(NewDevicePath());
            Receiver receiver = new Receiver();
            ServiceHost host = new ServiceHost(receiver);
            // The address joins device path and SOID with no separator. The client must build the
            // same string from the SoInformation it gets, or the call finds no pipe.
            host.AddServiceEndpoint(typeof(ISendData), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), "net.pipe://local/" + so.DeviceIF.DevicePath + so.SOID);
            host.Open();
            try
            {
                // The request is marked API_READ with a LAN interface. The assertions below show
                // that the client delivers it as ReceiveTelegram with an Ethernet interface.
                ResponseObject.PipeClient.Instance.SendData(new ResponseObject.Response { Api = ResponseObject.Response.ResponseApi.API_READ, IF = so, ApiResponse = true, ReceiveTelegram = new Telegram(new byte[] { 0x10, 0x00, 0x00, 0x0F }) }, so);
            }
            finally
            {
                host.Close();
            }
            Assert.Equal(so.DeviceIF.DevicePath, receiver.DevicePath);
            Assert.Equal(ResponseObject.Response.ResponseApi.ReceiveTelegram, receiver.Data.Api);
            Assert.Equal(ConnectionInterface.Ethernet, receiver.Data.IF.DeviceIF.ConnectionIF);
            Assert.Equal(new byte[] { 0x10, 0x00, 0x00, 0x0F }, receiver.Data.ReceiveTelegram.TelegramArray);
        }

        [Fact]
        public void RequestFromSoReachesTheControllerSelfHost()
        {
            SoInformation so = So(NewDevicePath());
            RequestObject.Request received = null;
            // The lambda stores the delivered request in the local variable, which the assertions
            // read after the host has closed.
            RequestObject.SelfHost.DataReceiveHandler handler = data => received = data;
            RequestObject.SelfHost.Instance.OnDataReceive += handler;
            // The host listens on the device path only. The client finds it through the
            // SoInformation inside the request.
            RequestObject.SelfHost.Instance.Start(so.DeviceIF.DevicePath);
            try
            {
                RequestObject.RequestClient.Instance.SendData(new RequestObject.Request { Api = RequestObject.Request.RequestApi.API_WRITE, IF = so, RequestTelegram = new Telegram(new byte[] { 0x1B, 0x40 }), SequenceNumber = 7, RequestPriority = RequestObject.Request.Priority.OutputDeviceStatusPriority });
            }
            finally
            {
                RequestObject.SelfHost.Instance.Close();
                RequestObject.SelfHost.Instance.OnDataReceive -= handler;
            }
            Assert.Equal(RequestObject.Request.RequestApi.API_WRITE, received.Api);
            Assert.Equal(so.SOID, received.IF.SOID);
            Assert.Equal(7, received.SequenceNumber);
            // The sent priority, OutputDeviceStatusPriority, arrives as High.
            Assert.Equal(RequestObject.Request.Priority.High, received.RequestPriority);
            Assert.Equal(new byte[] { 0x1B, 0x40 }, received.RequestTelegram.TelegramArray);
        }

        [Fact]
        public void RegistrationReplyFromControllerReachesOnReply()
        {
            SoInformation so = So(NewDevicePath());
            SoRegisterObject.SoRegistrationRequest reply = null;
            // The controller-side handler copies IsRegister into IsOpened and returns the request.
            // The returned object comes back to the client through OnReply.
            SoRegisterObject.SelfHost.DataReceiveHandler handler = data => { data.IsOpened = data.IsRegister; return data; };
            SoRegisterObject.PipeClient.CallBackEvent onReply = data => reply = data;
            SoRegisterObject.SelfHost.Instance.OnDataReceive += handler;
            SoRegisterObject.PipeClient.Instance.OnReply += onReply;
            SoRegisterObject.SelfHost.Instance.Start(so.DeviceIF.DevicePath);
            try
            {
                SoRegisterObject.PipeClient.Instance.SendData(new SoRegisterObject.SoRegistrationRequest { soInformation = so, IsRegister = true });
            }
            finally
            {
                SoRegisterObject.SelfHost.Instance.Close();
                SoRegisterObject.SelfHost.Instance.OnDataReceive -= handler;
                SoRegisterObject.PipeClient.Instance.OnReply -= onReply;
            }
            Assert.True(reply.IsOpened);
            Assert.Equal(so.SOID, reply.soInformation.SOID);
        }

        [Fact]
        public void ControllerErrorReachesTheSoAsCommunicationException()
        {
            SoInformation so = So(NewDevicePath());
            // An exception thrown in the host's handler reaches the caller as a
            // CommunicationException that still carries the handler's message text.
            RequestObject.SelfHost.DataReceiveHandler handler = data => throw new InvalidOperationException("Printerが未オープンです");
            RequestObject.SelfHost.Instance.OnDataReceive += handler;
            RequestObject.SelfHost.Instance.Start(so.DeviceIF.DevicePath);
            try
            {
                CommunicationException e = Assert.Throws<CommunicationException>(() => RequestObject.RequestClient.Instance.SendData(new RequestObject.Request { Api = RequestObject.Request.RequestApi.API_OPEN, IF = so }));
                Assert.Contains("Printerが未オープンです", e.Message);
            }
            finally
            {
                RequestObject.SelfHost.Instance.Close();
                RequestObject.SelfHost.Instance.OnDataReceive -= handler;
            }
        }

        [Fact]
        public void SecondControllerOnOneDevicePathCannotStartItsSelfHost()
        {
            string devicePath = NewDevicePath();
            // The first controller, as another process would serve it.
            ServiceHost first = new ServiceHost(SoRegisterObject.SelfHost.Instance);
            // This opens the same address that SelfHost.Start would use for this device path.
            first.AddServiceEndpoint(typeof(SoRegisterObject.ISoRegister), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), SoRegisterObject.SelfHost.Address(devicePath));
            first.Open();
            try
            {
                // ThrowsAny accepts CommunicationException and any subclass of it.
                Assert.ThrowsAny<CommunicationException>(() => SoRegisterObject.SelfHost.Instance.Start(devicePath));
            }
            finally
            {
                // Close runs even though Start failed, so the shared SelfHost is left stopped for
                // the next test.
                SoRegisterObject.SelfHost.Instance.Close();
                first.Close();
            }
        }
    }
}
