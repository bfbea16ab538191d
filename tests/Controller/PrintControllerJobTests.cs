using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using RequestObject;
using ResponseObject;
using SharedObject;
using SoRegisterObject;
using Xunit;

namespace Tests.Controller
{
    /// <summary>
    /// The bundled PrintController with the printer and LAN-library stand-ins; the test is the SO.
    /// </summary>
    [Collection("PrintController 127.0.0.1")]
    public class PrintControllerJobTests : ISendData
    {
        private readonly BlockingCollection<Response> responses = new BlockingCollection<Response>();

        /// <summary>
        /// Called by the hosted service on its own threads, which is why the responses go into a
        /// blocking queue.
        /// </summary>
        void ISendData.Send(Response data, string DevicePath) { responses.Add(data); }

        private Response WaitFor(Func<Response, bool> wanted)
        {
            Response r;
            while (responses.TryTake(out r, 10000)) if (wanted(r)) return r;
            throw new TimeoutException();
        }

        private static Process Start(string file, string args, string dir, int port)
        {
            var info = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), args) { UseShellExecute = false, WorkingDirectory = dir };
            info.EnvironmentVariables["FTFPCP_PORT"] = port.ToString();
            // This Mono setting makes path lookups ignore case and accept backslashes for the
            // child process.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(info);
        }

        private static void Send(SoInformation so, Request.RequestApi api, params byte[] bytes)
        {
            RequestClient.Instance.SendData(new Request { Api = api, IF = so, RequestTelegram = new Telegram(bytes) });
        }

        [Fact]
        public void ControllerPrintsAndRelaysToTheRegisteredSO()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pc" + Guid.NewGuid().ToString("N"))).FullName;
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var so = new SoInformation { SOID = "JobTestSO", DeviceIF = new DeviceInterface { ConnectionIF = ConnectionInterface.Ethernet, SoType = SoType.PRINTER_SO, DevicePath = "127.0.0.1", Port = "127.0.0.1", PrinterName = "FP2000", Protocol = "" } };
            var host = new ServiceHost(this);
            // The address is the device path followed by the SOID, the form the controller uses to
            // reach this SO.
            host.AddServiceEndpoint(typeof(ISendData), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), "net.pipe://local/127.0.0.1JobTestSO");
            host.Open();
            Process printer = Start("PrinterStandIn", "out.txt", dir, port), controller = Start("PrintController", "127.0.0.1", dir, port), second = null;
            try
            {
                SoRegistrationRequest reply = null;
                // Filtering on the SOID ignores replies meant for other SOs. The handler is never
                // removed.
                SoRegisterObject.PipeClient.Instance.OnReply += r => { if (r.soInformation.SOID == so.SOID) reply = r; };
                // Registration is repeated until a reply arrives. A CommunicationException while
                // the controller is not yet listening is caught up to 100 times, waiting 100 ms
                // each time. At i = 100 the filter is false, so the exception escapes.
                for (int i = 0; reply == null; i++)
                {
                    try { SoRegisterObject.PipeClient.Instance.SendData(new SoRegistrationRequest { soInformation = so, IsRegister = true }); }
                    catch (CommunicationException) when (i < 100) { Thread.Sleep(100); }
                }
                Assert.True(reply.IsOpened);
                second = Start("PrintController", "127.0.0.1", dir, port);

                Send(so, Request.RequestApi.API_OPEN);
                Assert.True(WaitFor(r => r.Api == Response.ResponseApi.API_OPEN).ApiResponse);
                // text, automatic status on, job trailer: the printer prints, sends 14 00 00 0F and echoes the process ID
                Send(so, Request.RequestApi.API_WRITE, Encoding.ASCII.GetBytes("Hello printer\n").Concat(new byte[] { 0x1D, 0x61, 0xFF, 0x1D, 0x28, 0x48, 6, 0, 0x30, 0x30, 0x20, 0x20, 0x20, 0x20 }).ToArray());
                Assert.True(WaitFor(r => r.Api == Response.ResponseApi.API_WRITE).ApiResponse);
                string read = "";
                // Each READ telegram is added as dashed hex, so an echo split across several
                // telegrams still matches once the joined text contains it.
                WaitFor(r => r.Api == Response.ResponseApi.API_READ && (read += BitConverter.ToString(r.ReceiveTelegram.TelegramArray) + "-").Contains("37-22-20-20-20-20-00"));
                Assert.Contains("14-00-00-0F", read);
                Assert.Contains("Hello printer", File.ReadAllText(Path.Combine(dir, "out.txt")));
                // drawer kick: the printer's status 10 00 00 0F comes back as the drawer opened
                Send(so, Request.RequestApi.API_WRITE, 0x1B, 0x70, 0, 25, 250);
                Assert.True(WaitFor(r => r.Api == Response.ResponseApi.Hardware).ApiResponse);

                // The second controller, started on the same device path, must exit by itself
                // within 10 s.
                Assert.True(second.WaitForExit(10000));
                SoRegisterObject.PipeClient.Instance.SendData(new SoRegistrationRequest { soInformation = so, IsRegister = false });
                var stopwatch = Stopwatch.StartNew();
                Assert.True(controller.WaitForExit(10000));
                // The measured time must fall between 4 s and 10 s after unregistering.
                Assert.InRange(stopwatch.ElapsedMilliseconds, 4000, 10000);
            }
            finally
            {
                host.Close();
                // Any child process still running is killed and awaited before the folder is
                // deleted recursively.
                foreach (Process p in new[] { printer, controller, second })
                    if (p != null && !p.HasExited) { p.Kill(); p.WaitForExit(); }
                Directory.Delete(dir, true);
            }
        }
    }
}
