using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Microsoft.PointOfService;
using Xunit;

namespace Tests.CashDrawer
{
    /// <summary>
    /// The drawer SO from PosExplorer with its PrintController and the LAN printer stand-in, on "localhost" like the
    /// printer SO tests (same collection, one after the other).
    /// </summary>
    [Collection("WorkingDirectory")]
    public class CashDrawerJobTests : IDisposable
    {
        private Process printer;
        /// <summary>
        /// The drawer last made by Create, kept so that Dispose can close it when a test stops
        /// early.
        /// </summary>
        private Microsoft.PointOfService.CashDrawer drawer;
        /// <summary>
        /// The StatusUpdateEvent handler fills this queue. Values no wait has taken stay queued,
        /// which is why a test that expects no status at all can detect a stray one.
        /// </summary>
        private readonly BlockingCollection<int> status = new BlockingCollection<int>();

        public CashDrawerJobTests()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // The SO starts the controller, which inherits the port of the printer stand-in.
            Environment.SetEnvironmentVariable("FTFPCP_PORT", port.ToString());
            // Also called in Dispose, so every test starts and ends with the same wait.
            Tests.PrinterSO.EnabledPrinter.WaitForControllers();
        }

        /// <summary>Writes Configuration.xml with the drawer (and the printer) on path, enters its folder, starts the printer.</summary>
        private void Configure(string path, string capStatus = "T", string invert = "0", string controller = null, string serial = "0000000001")
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // On Unix a drive-letter path is not rooted, so Path.Combine nests it under dir. After
            // SetCurrentDirectory, the tests reach the same file through the same relative string.
            string config = Path.Combine(dir, "C:/ProgramData/Microsoft/Point Of Service/Configuration");
            Directory.CreateDirectory(config);
            // Properties that both devices share. When controller is null, the controller path is
            // PrintController beside the test binaries; a name that does not exist lets a test
            // make the controller start fail.
            string common = "      <Property Name=\"PrinterIF\" Value=\"LAN\" />\n      <Property Name=\"PrinterName\" Value=\"FP2000\" />\n" +
                "      <Property Name=\"Version\" Value=\"1.14.0\" />\n" +
                "      <Property Name=\"PrinterControllerPath\" Value=\"" + (controller ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintController")) + "\" />\n";
            // The printer's serial number is fixed, and only the drawer's comes from serial. A
            // test can pass an empty serial and then find the SO's value in the drawer section.
            File.WriteAllText(Path.Combine(config, "Configuration.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<PointOfServiceConfig Version=\"1.0\">\n" +
                "  <ServiceObject Name=\"FPPosPrinter\" Type=\"PosPrinter\">\n    <Device HardwarePath=\"" + path + "\" Enabled=\"yes\" PnP=\"no\">\n" +
                "      <LogicalName Name=\"Printer1\" />\n" + common + "      <Property Name=\"PrinterSerialNo\" Value=\"0000000001\" />\n    </Device>\n  </ServiceObject>\n" +
                "  <ServiceObject Name=\"FPCashDrawer\" Type=\"CashDrawer\">\n    <Device HardwarePath=\"" + path + "\" Enabled=\"yes\" PnP=\"no\">\n" +
                "      <LogicalName Name=\"CashDrawer1\" />\n" + common +
                "      <Property Name=\"Port\" Value=\"" + path + "\" />\n      <Property Name=\"DrawerNo\" Value=\"1\" />\n" +
                "      <Property Name=\"OnTimer\" Value=\"50\" />\n      <Property Name=\"OffTimer\" Value=\"500\" />\n" +
                "      <Property Name=\"DrawerOpenTimeout\" Value=\"3000\" />\n      <Property Name=\"CapStatus\" Value=\"" + capStatus + "\" />\n" +
                "      <Property Name=\"InvertDrawerStatus\" Value=\"" + invert + "\" />\n      <Property Name=\"PrinterSerialNo\" Value=\"" + serial + "\" />\n" +
                "    </Device>\n  </ServiceObject>\n</PointOfServiceConfig>\n");
            // This changes the current directory for the whole process. That is why these tests
            // share the WorkingDirectory collection and run one after the other.
            Directory.SetCurrentDirectory(dir);
            printer = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrinterStandIn"), "out.txt") { UseShellExecute = false, WorkingDirectory = dir });
            Thread.Sleep(200);
        }

        /// <summary>
        /// The handler is attached before any enable, so the first status after DeviceEnabled is
        /// already queued.
        /// </summary>
        private Microsoft.PointOfService.CashDrawer Create(string path, string capStatus = "T", string invert = "0", string controller = null, string serial = "0000000001")
        {
            Configure(path, capStatus, invert, controller, serial);
            var explorer = new PosExplorer(null);
            drawer = (Microsoft.PointOfService.CashDrawer)explorer.CreateInstance(explorer.GetDevice(DeviceType.CashDrawer, "CashDrawer1"));
            drawer.StatusUpdateEvent += (s, e) => status.Add(e.Status);
            return drawer;
        }

        /// <summary>
        /// Open, then Claim, then enable is the required order. The last test shows that enabling
        /// an unclaimed drawer fails with NotClaimed.
        /// </summary>
        private static Microsoft.PointOfService.CashDrawer Enable(Microsoft.PointOfService.CashDrawer drawer)
        {
            drawer.Open();
            drawer.Claim(1000);
            drawer.DeviceEnabled = true;
            return drawer;
        }

        /// <summary>The person at the till: pushes the drawer shut (the stand-in's operator signal).</summary>
        private void CloseDrawerByHand()
        {
            Process.Start("kill", "-HUP " + printer.Id).WaitForExit(5000);
        }

        private static bool WaitText(Control text, string wanted)
        {
            // At most 200 rounds of 50 ms, about 10 s. DoEvents pumps the message loop so that
            // events marshalled onto the form's thread can run and append text.
            for (int i = 0; i < 200 && !text.Text.Contains(wanted); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return text.Text.Contains(wanted);
        }

        private bool WaitStatus(int wanted)
        {
            int s;
            while (status.TryTake(out s, 10000)) if (s == wanted) return true;
            return false;
        }

        private static void Disable(Microsoft.PointOfService.CashDrawer drawer)
        {
            // The steps run in the reverse of Enable's order. The final assert checks that Close
            // left the drawer closed.
            drawer.DeviceEnabled = false;
            drawer.Release();
            drawer.Close();
            Assert.Equal(ControlState.Closed, drawer.State);
        }

        public void Dispose()
        {
            if (drawer != null && drawer.State != ControlState.Closed) drawer.Close();
            if (printer != null && !printer.HasExited) printer.Kill();
            Tests.PrinterSO.EnabledPrinter.WaitForControllers();
        }

        [Fact]
        public void OpenDrawerOpensItAndTheSensorComesAsStatusUpdates()
        {
            // A first enable reads the printer's serial number and keeps it in the configuration.
            var drawer = Enable(Create("localhost", serial: ""));
            string config = File.ReadAllText("C:/ProgramData/Microsoft/Point Of Service/Configuration/Configuration.xml");
            // The substring starts at the drawer's service object, so the printer entry, which
            // always has this serial, cannot satisfy the check.
            Assert.Contains("\"PrinterSerialNo\" Value=\"0000000001\"", config.Substring(config.IndexOf("FPCashDrawer")));
            Assert.False(drawer.DrawerOpened);
            drawer.OpenDrawer();
            Assert.True(WaitStatus(1));
            Assert.True(drawer.DrawerOpened);
            CloseDrawerByHand();
            Assert.True(WaitStatus(0));
            Assert.False(drawer.DrawerOpened);
            Disable(drawer);
        }

        [Fact]
        public void CheckHealthAndTheMethodsTheDrawerDoesNotHave()
        {
            var drawer = Enable(Create("localhost"));
            Assert.Equal("Internal Hcheck: Successful", drawer.CheckHealth(HealthCheckLevel.Internal));
            // External opens the drawer.
            Assert.Equal("External HCheck : Successful", drawer.CheckHealth(HealthCheckLevel.External));
            Assert.True(WaitStatus(1));
            CloseDrawerByHand();
            Assert.True(WaitStatus(0));
            // The drawer SO refuses each of these three calls with Illegal.
            Assert.Equal(ErrorCode.Illegal, Assert.Throws<PosControlException>(() => drawer.WaitForDrawerClose(1000, 0, 0, 0)).ErrorCode);
            Assert.Equal(ErrorCode.Illegal, Assert.Throws<PosControlException>(() => drawer.DirectIO(0, 0, null)).ErrorCode);
            Assert.Equal(ErrorCode.Illegal, Assert.Throws<PosControlException>(() => drawer.RetrieveStatistics()).ErrorCode);
            Disable(drawer);
        }

        [Fact]
        public void DrawerWorksBesideThePrinterSOInTheSameProcess()
        {
            var drawer = Create("localhost");
            var explorer = new PosExplorer(null);
            var posPrinter = (PosPrinter)explorer.CreateInstance(explorer.GetDevice(DeviceType.PosPrinter, "Printer1"));
            posPrinter.Open();
            posPrinter.Claim(1000);
            posPrinter.DeviceEnabled = true;
            Enable(drawer);
            drawer.OpenDrawer();
            Assert.True(WaitStatus(1));
            CloseDrawerByHand();
            Assert.True(WaitStatus(0));
            posPrinter.PrintNormal(PrinterStation.Receipt, "beside the drawer\n");
            Disable(drawer);
            posPrinter.DeviceEnabled = false;
            posPrinter.Close();
            // out.txt is read only after both devices are closed.
            Assert.Contains("beside the drawer", File.ReadAllText("out.txt"));
        }

        [Fact]
        public void InvertDrawerStatusReadsTheSensorTheOtherWayRound()
        {
            var drawer = Enable(Create("localhost", invert: "1"));
            // The closed drawer reads open, and opening it reads closed.
            Assert.True(WaitStatus(1));
            drawer.OpenDrawer();
            Assert.True(WaitStatus(0));
            Assert.False(drawer.DrawerOpened);
            CloseDrawerByHand();
            Assert.True(WaitStatus(1));
            Disable(drawer);
        }

        [Fact]
        public void WithoutCapStatusTheSensorIsNotRead()
        {
            var drawer = Enable(Create("localhost", capStatus: "F"));
            Assert.False(drawer.CapStatus);
            // OpenDrawer does not wait for the sensor, and its opening and closing come as no StatusUpdate.
            drawer.OpenDrawer();
            // The drawer stays open for 500 ms. Then, for 2 s after the close, any status in the
            // queue fails the test.
            Thread.Sleep(500);
            CloseDrawerByHand();
            int s;
            Assert.False(status.TryTake(out s, 2000));
            Disable(drawer);
        }

        [Fact]
        public void EnableFailsUnclaimedWithoutControllerAndWithThePrinterInError()
        {
            var drawer = Create("localhost", controller: "no-such-controller");
            drawer.Open();
            // The drawer is opened but not claimed, so the enable fails before it tries to start a
            // controller.
            Assert.Equal(ErrorCode.NotClaimed, Assert.Throws<PosControlException>(() => drawer.DeviceEnabled = true).ErrorCode);
            drawer.Claim(1000);
            // A controller that cannot be started fails the enable after one retry.
            Assert.Equal(ErrorCode.Failure, Assert.Throws<PosControlException>(() => drawer.DeviceEnabled = true).ErrorCode);
            drawer.Close();
            printer.Kill();
            // The printer's cover is open (the stand-in's operator signal): its first status fails the enable.
            drawer = Create("localhost");
            // The cover signal is sent before Open, so it is already in effect at the first status
            // the enable reads.
            Process.Start("kill", "-USR1 " + printer.Id).WaitForExit(5000);
            drawer.Open();
            drawer.Claim(1000);
            Assert.Equal(ErrorCode.Failure, Assert.Throws<PosControlException>(() => drawer.DeviceEnabled = true).ErrorCode);
            Assert.False(drawer.DeviceEnabled);
            drawer.Close();
        }

        [Fact]
        public void SampleApplicationDrawerButtons()
        {
            Configure("localhost");
            using (var form = new global::SampleApplication.Form1())
            {
                form.Show();
                Control text = form.Controls.Find("textBox1", true)[0];
                ((Button)form.Controls.Find("button_DDeviceOpen", true)[0]).PerformClick();
                Assert.True(text.Text.Contains("CD : DeviceEnabled(true) = Success"), text.Text);
                // The status events come through the form (SynchronizingObject).
                ((Button)form.Controls.Find("button_OpenDrawer", true)[0]).PerformClick();
                Assert.True(WaitText(text, "CD : StatusUpdateEvent = Draweropen(1)"), text.Text);
                Assert.Contains("CD : Open Drawer = Success", text.Text);
                // A kick leaves an open drawer open: the second Open Drawer succeeds too.
                ((Button)form.Controls.Find("button_OpenDrawer", true)[0]).PerformClick();
                // Splitting on the message gives one piece more than the number of times it
                // occurs, so 2 means exactly two successful opens.
                Assert.Equal(2, text.Text.Split(new[] { "CD : Open Drawer = Success" }, StringSplitOptions.None).Length - 1);
                CloseDrawerByHand();
                Assert.True(WaitText(text, "CD : StatusUpdateEvent = Drawerclosed(0)"), text.Text);
                ((Button)form.Controls.Find("button_DDeviceClose", true)[0]).PerformClick();
                Assert.True(text.Text.Contains("CD : Close = Success"), text.Text);
            }
        }
    }
}
