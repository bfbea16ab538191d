/*
 * Tests controller rules against a fake device that logs each call as text and hands back queued
 * byte arrays as reads. The dispatch test queues one request at a time on a Printer and runs
 * DoRequest over a list holding both SOs, then checks the response and the logged calls. The
 * drawer test puts the Printer in DeviceManager's shared OpenedDevices map so ReadAllDevice
 * reaches it, then takes it out again. The last test feeds status frames straight to an
 * RJCollection.
 */
using System;
using System.Collections.Generic;
using PrintController.Device;
using RequestObject;
using ResponseObject;
using SharedObject;
using Xunit;

namespace Tests.Controller
{
    /// <summary>
    /// Printer.RequestExecuter's dispatch (through DoRequest) and the drawer status parsing of
    /// DeviceManager (through ReadAllDevice), on a recording device.
    /// </summary>
    public class ControllerRulesTests
    {
        /// <summary>
        /// Fake device: both signal checks always pass, and Open, Close, Write and Reset are logged
        /// in call order so tests can check which calls reached the device.
        /// </summary>
        private class RecordingDevice : IDeviceAccessor
        {
            /// <summary>
            /// Write entries show the bytes as BitConverter hex, so a telegram of the single byte
            /// 0x41 is logged as "Write 41".
            /// </summary>
            public List<string> Calls = new List<string>();
            public Queue<byte[]> Incoming = new Queue<byte[]>();
            public DeviceInterface DeviceIF { get; set; }
            public bool CheckCTSSignal() { return true; }
            public bool CheckDSRSignal() { return true; }
            public void Open(SoInformation soInformation) { Calls.Add("Open"); }
            public void Close() { Calls.Add("Close"); }
            public void Write(Telegram requestTelegram) { Calls.Add("Write " + BitConverter.ToString(requestTelegram.TelegramArray)); }
            public void Reset(bool IsDeviceEnabled) { Calls.Add("Reset " + IsDeviceEnabled); }
            /// <summary>
            /// Each read takes the next queued array, and an empty queue gives null.
            /// </summary>
            public Telegram Read() { return Incoming.Count > 0 ? new Telegram(Incoming.Dequeue()) : null; }
            public void Dispose() { }
        }

        private static SoInformation So(string id, SoType type)
        {
            return new SoInformation { SOID = id, DeviceIF = new DeviceInterface { ConnectionIF = ConnectionInterface.Ethernet, SoType = type, PrinterName = "Test" + id } };
        }

        /// <summary>
        /// Queues a request with sequence number 7 and runs it; with no bytes given the telegram is
        /// null, not an empty array.
        /// </summary>
        private static Response Do(Printer printer, List<SoInformation> sos, SoInformation from, Request.RequestApi api, params byte[] telegram)
        {
            printer.EnqueueRequest(new Request { Api = api, IF = from, RequestTelegram = telegram.Length > 0 ? new Telegram(telegram) : null, SequenceNumber = 7 });
            return printer.DoRequest(sos);
        }

        [Fact]
        public void RequestExecuterDispatchesByApiAndSender()
        {
            var device = new RecordingDevice();
            // The device is assigned directly, so the log has no Open entry.
            var printer = new Printer(new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset)) { device = device };
            SoInformation printerSO = So("P", SoType.PRINTER_SO), drawerSO = So("D", SoType.DRAWER_SO);
            var both = new List<SoInformation> { printerSO, drawerSO };

            Response offline = Do(printer, both, printerSO, Request.RequestApi.API_WRITE, 0x41);
            Assert.False(offline.ApiResponse);
            Assert.Equal("InvalidOperationException", offline.DeviceException.ExceptionName);
            // the drawer SO's reset is bypassed while the printer SO shares the printer
            Assert.True(Do(printer, both, drawerSO, Request.RequestApi.API_RESET, 0x01).ApiResponse);
            // Neither the failed write nor the bypassed drawer reset reached the device.
            Assert.Empty(device.Calls);
            Response reset = Do(printer, both, printerSO, Request.RequestApi.API_RESET, 0x01);
            // The reply carries the request's API and sequence number 7.
            Assert.Equal(Response.ResponseApi.API_RESET, reset.Api);
            Assert.Equal(7, reset.SequenceNumber);
            Assert.True(Do(printer, both, printerSO, Request.RequestApi.API_WRITE, 0x41).ApiResponse);
            Assert.Equal(new[] { "Reset True", "Write 41" }, device.Calls);
            Assert.False(Do(printer, both, printerSO, Request.RequestApi.API_DRAWER_OPEN_CHECK).ApiResponse);
            // the controller's own close (no SO) closes the port and answers nobody
            Assert.Null(Do(printer, both, null, Request.RequestApi.API_CLOSE));
            Assert.Equal(new[] { "Reset True", "Write 41", "Close" }, device.Calls);
            // An API value outside the enum throws instead of returning a response.
            Assert.Throws<InvalidOperationException>(() => Do(printer, both, printerSO, (Request.RequestApi)99));
        }

        [Fact]
        public void DrawerStatusIsParsedFromTheFirstCompleteStatusFrame()
        {
            var device = new RecordingDevice { DeviceIF = So("R", SoType.PRINTER_SO).DeviceIF };
            var printer = new Printer(new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset)) { device = device };
            // DeviceManager.Instance is shared by every test, so a unique key is used, and the
            // finally block removes it so later tests don't see this printer.
            DeviceManager.Instance.OpenedDevices["DrawerStatusTest"] = printer;
            try
            {
                // a frame cut in two reads is joined: 10 = drawer open
                device.Incoming.Enqueue(new byte[] { 0x37, 0x22, 0x20, 0x20, 0x20, 0x20, 0x00, 0x10, 0x00 });
                device.Incoming.Enqueue(new byte[] { 0x00, 0x0F });
                // Both pieces are queued before this single ReadAllDevice call.
                DeviceManager.Instance.ReadAllDevice();
                Assert.True(printer.IsDrawerPortOpened);
                // a fourth byte with bit 3 set and not 0x?F is not a status
                device.Incoming.Enqueue(new byte[] { 0x14, 0x00, 0x00, 0x08 });
                DeviceManager.Instance.ReadAllDevice();
                Assert.True(printer.IsDrawerPortOpened);
                // The same frame ending in 0x0F passes as a status and leaves the drawer closed.
                device.Incoming.Enqueue(new byte[] { 0x14, 0x00, 0x00, 0x0F });
                DeviceManager.Instance.ReadAllDevice();
                Assert.False(printer.IsDrawerPortOpened);
            }
            finally
            {
                Printer removed;
                DeviceManager.Instance.OpenedDevices.TryRemove("DrawerStatusTest", out removed);
            }
        }

        [Fact]
        public void RecoveryFromTheCutterFatalErrorIsReported()
        {
            // A new RJCollection; the first frame is not reported as an update, and the next,
            // which differs only in its second byte, is.
            var status = new Printer.RJCollection();
            SoInformation so = So("M", SoType.PosMonitorServer);
            Assert.False(status.CheckStatusUpdate(new byte[] { 0x14, 0x20, 0x00, 0x0F }, so));
            Assert.True(status.CheckStatusUpdate(new byte[] { 0x14, 0x00, 0x00, 0x0F }, so));
        }
    }
}
