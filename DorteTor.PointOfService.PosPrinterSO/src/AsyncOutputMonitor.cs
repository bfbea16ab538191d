using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;

using RequestObject;
using ResponseObject;
using SharedObject;

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// The SO side of the pipes for one device path (used by the printer and the drawer SO).
    /// It sends the SO's requests to the PrintController, hosts the SO's receiver of the
    /// controller's responses, and keeps what arrives: the responses the SO reads by Api, and the
    /// signal, port and drawer states.
    /// </summary>
    internal class AsyncOutputMonitor
    {
        /// <summary>How long a request that answers with a result waits for the controller's reply (ms).</summary>
        private const int ReplyTimeout = 5000;

        private static Dictionary<string, AsyncOutputMonitor> monitors = new Dictionary<string, AsyncOutputMonitor>();

        /// <summary>Responses that the SO reads by Api (GetResponse) or takes in order.</summary>
        public Queue<Response> Responses { get; } = new Queue<Response>();
        /// <summary>Read responses put aside by a reader that waited for something else; read first.</summary>
        public Queue<Response> ReadReponsesCache { get; } = new Queue<Response>();
        /// <summary>Lock of Responses and ReadReponsesCache.</summary>
        public object ResponsesCS { get; } = new object();

        public bool CTSSignal { get; private set; }
        public bool DSRSignal { get; private set; }
        public bool IsPortOpen { get; private set; }
        public bool CheckDrawerOpen { get; private set; }

        private NLogManager LogManager;
        private ServiceHost host;
        private string hostAddress;
        private object hostCS = new object();
        private long sequenceNumber;
        /// <summary>Replies awaited by sequence number (null until it arrives).</summary>
        private Dictionary<long, Response> replies = new Dictionary<long, Response>();

        private AsyncOutputMonitor() { }

        public static AsyncOutputMonitor Instance(string DevicePath)
        {
            lock (monitors)
            {
                if (!monitors.ContainsKey(DevicePath))
                {
                    monitors.Add(DevicePath, new AsyncOutputMonitor());
                }
                return monitors[DevicePath];
            }
        }

        public void SetLogger(NLogManager logger)
        {
            this.LogManager = logger;
        }

        #region requests
        public bool MakeRequest(string DevicePath, byte[] data, Request.Priority priority)
        {
            return Send(NewRequest(DevicePath, Request.RequestApi.API_WRITE, data, priority));
        }

        /// <summary>Writes data and waits up to timeout ms (-1: no limit) for the write result.</summary>
        public bool MakeRequest(string DevicePath, byte[] data, Request.Priority priority, int timeout)
        {
            Response reply = SendAndWait(NewRequest(DevicePath, Request.RequestApi.API_WRITE, data, priority), timeout);
            return reply != null && reply.ApiResponse;
        }

        public bool MakePortOpenRequest(string DevicePath)
        {
            Response reply = SendAndWait(NewRequest(DevicePath, Request.RequestApi.API_OPEN, null, Request.Priority.Normal), ReplyTimeout);
            return reply != null && reply.ApiResponse;
        }

        public bool MakePortCloseRequest(string DevicePath)
        {
            Response reply = SendAndWait(NewRequest(DevicePath, Request.RequestApi.API_CLOSE, null, Request.Priority.Normal), ReplyTimeout);
            return reply != null && reply.ApiResponse;
        }

        public bool MakeCTSCheckRequest(string DevicePath)
        {
            Response reply = SendAndWait(NewRequest(DevicePath, Request.RequestApi.API_CTS, null, Request.Priority.High), ReplyTimeout);
            return reply != null && reply.ApiResponse;
        }

        public bool MakeDSRCheckRequest(string DevicePath)
        {
            Response reply = SendAndWait(NewRequest(DevicePath, Request.RequestApi.API_DSR, null, Request.Priority.High), ReplyTimeout);
            return reply != null && reply.ApiResponse;
        }

        /// <summary>Asks for a printer reset; the result arrives as a Reset response in Responses.</summary>
        public bool MakeResetRequest(string DevicePath, bool enable = false)
        {
            return Send(NewRequest(DevicePath, Request.RequestApi.API_RESET, new byte[] { (byte)(enable ? 0x01 : 0x00) }, Request.Priority.High));
        }

        /// <summary>The controller sends what it reads without being asked, so there is nothing to send.</summary>
        public void MakeReadRequest(string DevicePath)
        {
        }

        public bool IsConnectPrinterSO(string DevicePath)
        {
            Response reply = SendAndWait(NewRequest(DevicePath, Request.RequestApi.API_CONNECTED_SO, null, Request.Priority.Normal), ReplyTimeout);
            return reply != null && reply.ConnectedSOInfo != null && reply.ConnectedSOInfo.IsConnectedPrinterSO;
        }

        private Request NewRequest(string DevicePath, Request.RequestApi api, byte[] data, Request.Priority priority)
        {
            return new Request()
            {
                Api = api,
                IF = ControllerRegister.Instance.GetMySoInformation(DevicePath),
                RequestTelegram = data == null ? null : new Telegram(data),
                SequenceNumber = Interlocked.Increment(ref sequenceNumber),
                RequestPriority = priority,
            };
        }

        /// <summary>Hands the request to the controller; false when it cannot take it.</summary>
        private bool Send(Request request)
        {
            try
            {
                RequestClient.Instance.SendData(request);
                return true;
            }
            catch (Exception e)
            {
                LogManager?.logger.Error("リクエスト送信失敗 " + request.Api + ": " + e.Message);
                return false;
            }
        }

        /// <summary>Sends the request and waits for the controller's reply to it; null on failure or timeout.</summary>
        private Response SendAndWait(Request request, int timeout)
        {
            long key = request.SequenceNumber;
            lock (replies)
            {
                replies.Add(key, null);
            }
            try
            {
                if (!Send(request)) return null;
                int start = Environment.TickCount;
                lock (replies)
                {
                    while (replies[key] == null)
                    {
                        int left = timeout < 0 ? Timeout.Infinite : timeout - (Environment.TickCount - start);
                        if (timeout >= 0 && left <= 0)
                        {
                            LogManager?.logger.Error("応答タイムアウト " + request.Api);
                            return null;
                        }
                        Monitor.Wait(replies, left);
                    }
                    return replies[key];
                }
            }
            finally
            {
                lock (replies)
                {
                    replies.Remove(key);
                }
            }
        }
        #endregion

        #region responses
        /// <summary>
        /// Takes a response that arrived (ResponseServer): updates the states it carries, gives a
        /// reply to the request waiting for it, and queues the kinds the SO reads.
        /// </summary>
        internal void Receive(Response data)
        {
            switch (data.Api)
            {
                case Response.ResponseApi.API_IS_POWER:
                    CTSSignal = data.ApiResponse;
                    break;
                case Response.ResponseApi.API_IS_ONLINE:
                    DSRSignal = data.ApiResponse;
                    break;
                case Response.ResponseApi.API_OPEN:
                case Response.ResponseApi.API_CONNECTED_PRINTER_OPEN:
                    if (data.ApiResponse) IsPortOpen = true;
                    break;
                case Response.ResponseApi.API_CLOSE:
                    if (data.ApiResponse) IsPortOpen = false;
                    break;
                case Response.ResponseApi.Hardware:
                case Response.ResponseApi.API_DRAWER_OPEN_CHECK:
                    CheckDrawerOpen = data.ApiResponse;
                    break;
            }

            lock (replies)
            {
                if (replies.ContainsKey(data.SequenceNumber) && replies[data.SequenceNumber] == null)
                {
                    replies[data.SequenceNumber] = data;
                    Monitor.PulseAll(replies);
                    return;
                }
            }

            switch (data.Api)
            {
                case Response.ResponseApi.API_READ:
                case Response.ResponseApi.API_RESET:
                case Response.ResponseApi.API_WRITE:
                case Response.ResponseApi.API_DISCONNECT_CONNECTION:
                case Response.ResponseApi.Error:
                case Response.ResponseApi.DeviceException:
                    lock (ResponsesCS)
                    {
                        Responses.Enqueue(data);
                    }
                    break;
            }
        }

        /// <summary>
        /// The oldest queued response of the given Api (Read ones put aside first), or null when
        /// none arrives within timeout ms.
        /// </summary>
        public Response GetResponse(string DevicePath, Response.ResponseApi api, ulong timeout = 0)
        {
            int start = Environment.TickCount;
            while (true)
            {
                lock (ResponsesCS)
                {
                    if (api == Response.ResponseApi.Read && ReadReponsesCache.Count != 0)
                    {
                        return ReadReponsesCache.Dequeue();
                    }
                    Response found = null;
                    for (int count = Responses.Count; count > 0; count--)
                    {
                        Response one = Responses.Dequeue();
                        if (found == null && one.Api == api)
                            found = one;
                        else
                            Responses.Enqueue(one);
                    }
                    if (found != null) return found;
                }
                if ((ulong)(Environment.TickCount - start) >= timeout) return null;
                Thread.Sleep(1);
            }
        }

        /// <summary>Drops the queued replies before a new write; what the printer sent (Read) is kept.</summary>
        public void FlushResponses(string DevicePath)
        {
            lock (ResponsesCS)
            {
                for (int count = Responses.Count; count > 0; count--)
                {
                    Response one = Responses.Dequeue();
                    if (one.Api == Response.ResponseApi.Read) Responses.Enqueue(one);
                }
            }
        }
        #endregion

        #region receiver and registration
        /// <summary>Listens at net.pipe://local/ + DevicePath + SOID, on the SO's current SOID.</summary>
        public void StartResponseReceiver(string DevicePath)
        {
            SoInformation so = ControllerRegister.Instance.GetMySoInformation(DevicePath);
            string address = "net.pipe://local/" + so.DeviceIF.DevicePath + so.SOID;
            lock (hostCS)
            {
                if (host != null && hostAddress == address) return;
                StopResponseReceiver(DevicePath);
                host = new ServiceHost(new ResponseServer());
                host.AddServiceEndpoint(typeof(ISendData), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), address);
                host.Open();
                hostAddress = address;
            }
        }

        public void StopResponseReceiver(string DevicePath)
        {
            lock (hostCS)
            {
                if (host == null) return;
                try
                {
                    host.Close();
                }
                catch (Exception e)
                {
                    LogManager?.logger.Error(e);
                }
                host = null;
                hostAddress = null;
            }
        }

        /// <summary>Registers the SO; the controller's reply goes to ControllerRegister.CallBack.</summary>
        public void RegisterSO(string DevicePath)
        {
            // A new SOID follows an unregistration, so the receiver moves to it first.
            StartResponseReceiver(DevicePath);
            WithReplyToControllerRegister(() => ControllerRegister.Instance.RegisterSO(DevicePath));
        }

        public void UnregisterSO(string DevicePath)
        {
            WithReplyToControllerRegister(() => ControllerRegister.Instance.UnregisterSO(DevicePath));
        }

        /// <summary>
        /// The registration client is one for the process while each SO assembly has its own
        /// ControllerRegister, so the reply handler is attached only around this SO's own call.
        /// </summary>
        private static void WithReplyToControllerRegister(Action call)
        {
            SoRegisterObject.PipeClient client = SoRegisterObject.PipeClient.Instance;
            lock (client)
            {
                client.OnReply += ControllerRegister.Instance.CallBack;
                try
                {
                    call();
                }
                finally
                {
                    client.OnReply -= ControllerRegister.Instance.CallBack;
                }
            }
        }
        #endregion
    }
}
