/*
 * Drives the PosPrinter service object through PosExplorer against a separate printer process and
 * a PrintController process. EnabledPrinter, an xUnit class fixture shared by every
 * PrinterJobTests test, picks a free port, writes the configuration, starts PrinterStandIn writing
 * to out.txt, and then opens, claims and enables the SO. Tests call SO methods and then read
 * out.txt, where the printer process logs what it received with control bytes as <XX>, or wait for
 * StatusUpdateEvent values queued in Status. WriteConfiguration changes the process working
 * directory, so these classes share the WorkingDirectory collection, whose tests xUnit runs one at
 * a time.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.PointOfService;
using Xunit;

namespace Tests.PrinterSO
{
    /// <summary>
    /// An enabled printer SO from PosExplorer, with its PrintController and the LAN printer stand-in (on
    /// "localhost", so that the controller tests on 127.0.0.1 do not meet it).
    /// </summary>
    public class EnabledPrinter : IDisposable
    {
        /// <summary>
        /// The folder WriteConfiguration created and made current. It is also the printer process's
        /// working directory, where out.txt lands.
        /// </summary>
        public readonly string Dir;
        public readonly int Port;
        public readonly PosPrinter So;
        /// <summary>
        /// Holds every status event in arrival order. WaitStatus consumes entries, so statuses a
        /// test leaves unread stay for later tests.
        /// </summary>
        public readonly BlockingCollection<int> Status = new BlockingCollection<int>();
        /// <summary>
        /// Replaced by StartPrinter, so Dispose kills the latest printer process.
        /// </summary>
        public Process Printer;

        public EnabledPrinter() : this("localhost", "") { }

        protected EnabledPrinter(string devicePath, string extraProperties)
        {
            // Port 0 lets the system choose a free port. The listener is stopped at once so the
            // printer process can bind it.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // The SO starts the controller, which inherits the port of the printer stand-in.
            Environment.SetEnvironmentVariable("FTFPCP_PORT", Port.ToString());
            // Waits first, so no controller left from an earlier fixture takes the registration.
            WaitForControllers();
            So = PrinterJobTests.Create(devicePath,
                "      <Property Name=\"PrinterControllerPath\" Value=\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrintController") + "\" />\n" +
                "      <Property Name=\"PrinterSerialNo\" Value=\"0000000001\" />\n" + extraProperties);
            // Create has just made the new configuration folder current.
            Dir = Directory.GetCurrentDirectory();
            // The printer process must be running before Open and the enable that follows, because
            // enabling initialises it.
            StartPrinter();
            // Subscribed before enabling, so the statuses raised by the enable are queued too.
            So.StatusUpdateEvent += (s, e) => Status.Add(e.Status);
            So.Open();
            So.Claim(1000);
            // Set before DeviceEnabled, since UPOS accepts PowerNotify only while disabled.
            // Without it no power statuses would reach Status.
            So.PowerNotify = PowerNotification.Enabled;
            So.DeviceEnabled = true;
        }

        public void StartPrinter()
        {
            // out.txt is relative to Dir. The 200 ms sleep gives the process time to listen, with
            // no readiness check.
            Printer = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrinterStandIn"), "out.txt") { UseShellExecute = false, WorkingDirectory = Dir });
            Thread.Sleep(200);
        }

        public string Output => File.ReadAllText(Path.Combine(Dir, "out.txt"));

        /// <summary>Waits until the printer stand-in has printed text.</summary>
        public bool Printed(string text)
        {
            // Polls up to 100 times at 50 ms, about five seconds, rereading the whole file each
            // time.
            for (int i = 0; i < 100 && !Output.Contains(text); i++) Thread.Sleep(50);
            return Output.Contains(text);
        }

        public bool WaitStatus(int status)
        {
            int s;
            while (Status.TryTake(out s, 20000)) if (s == status) return true;
            return false;
        }

        public void Dispose()
        {
            // Disable, release and close first, then the printer, then the wait, so the next
            // fixture starts with no controller.
            So.DeviceEnabled = false;
            So.Release();
            So.Close();
            Printer.Kill();
            WaitForControllers();
        }

        /// <summary>A controller ends by itself a few seconds after its last SO unregisters; one still
        /// running would take the next SO's registration with its own printer port.</summary>
        public static void WaitForControllers()
        {
            // Waits up to 15 seconds for each running PrintController process.
            foreach (Process p in Process.GetProcessesByName("PrintController")) p.WaitForExit(15000);
        }
    }

    [Collection("WorkingDirectory")]
    public class PrinterJobTests : IClassFixture<EnabledPrinter>
    {
        private readonly EnabledPrinter p;

        public PrinterJobTests(EnabledPrinter printer) { p = printer; }

        /// <summary>
        /// Device path and extra properties only change the written configuration. The logical name
        /// Printer1 is the one WriteConfiguration gives the device.
        /// </summary>
        internal static PosPrinter Create(string devicePath, string extraProperties = "")
        {
            WriteConfiguration(devicePath, extraProperties);
            var explorer = new PosExplorer(null);
            return (PosPrinter)explorer.CreateInstance(explorer.GetDevice(DeviceType.PosPrinter, "Printer1"));
        }

        /// <summary>Writes Configuration.xml with the printer and makes its folder the working directory.</summary>
        internal static void WriteConfiguration(string devicePath, string extraProperties)
        {
            // A random folder per call, so each SO reads its own Configuration.xml.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string config = Path.Combine(dir, "C:/ProgramData/Microsoft/Point Of Service/Configuration");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, "Configuration.xml"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<PointOfServiceConfig Version=\"1.0\">\n" +
                "  <ServiceObject Name=\"FPPosPrinter\" Type=\"PosPrinter\">\n    <Device HardwarePath=\"" + devicePath + "\" Enabled=\"yes\" PnP=\"no\">\n" +
                "      <LogicalName Name=\"Printer1\" />\n" +
                "      <Property Name=\"PrinterIF\" Value=\"LAN\" />\n" +
                "      <Property Name=\"PrinterName\" Value=\"FP2000\" />\n" +
                "      <Property Name=\"Version\" Value=\"1.14.0\" />\n" +
                extraProperties +
                "    </Device>\n  </ServiceObject>\n</PointOfServiceConfig>\n");
            // This changes the working directory for the whole test process, not just the caller.
            Directory.SetCurrentDirectory(dir);
        }

        [Fact]
        public void EnableStartsTheControllerAndInitialisesThePrinter()
        {
            Assert.True(p.So.DeviceEnabled);
            Assert.Equal(ControlState.Idle, p.So.State);
            Assert.Equal(PowerState.Online, p.So.PowerState);
            // ESC @ (initialise) is the first thing the enable sent.
            Assert.StartsWith("<1B>@", p.Output);
        }

        [Fact]
        public void PrintNormalSendsTextWithItsEscapes()
        {
            p.So.PrintNormal(PrinterStation.Receipt, "\u001b|cA\u001b|bC\u001b|4CTOTAL\u001b|N\u001b|2lFend\n");
            // centre, bold, double width and height, two lines feed
            Assert.Contains("<1B>a<01><1B>E<01><1D>!<11>TOTAL", p.Output);
            Assert.Contains("<1B>d<02>end\n", p.Output);
        }

        [Fact]
        public void PrintImmediateAndCutPaper()
        {
            p.So.PrintImmediate(PrinterStation.Receipt, "immediate\n");
            // Printed waits, because the file is written by another process.
            Assert.True(p.Printed("immediate\n"));
            p.So.CutPaper(100);
            Assert.True(p.Printed("<1B>i"));
        }

        [Fact]
        public void TransactionPrintHoldsThePrintsUntilNormal()
        {
            p.So.TransactionPrint(PrinterStation.Receipt, PrinterTransactionControl.Transaction);
            p.So.PrintNormal(PrinterStation.Receipt, "in transaction\n");
            // Half a second shows the text is held, not just slow, while the transaction is open.
            Thread.Sleep(500);
            Assert.DoesNotContain("in transaction", p.Output);
            p.So.TransactionPrint(PrinterStation.Receipt, PrinterTransactionControl.Normal);
            Assert.True(p.Printed("in transaction\n"));
        }

        [Fact]
        public void PropertiesRecLineCharsAndCharacterSet()
        {
            p.So.RecLineChars = 57;
            Assert.Equal(57, p.So.RecLineChars);
            p.So.CharacterSet = 932;
            p.So.PrintNormal(PrinterStation.Receipt, "\u65e5\u672c\n");
            // Both properties are set back because later tests share this SO.
            p.So.CharacterSet = 998;
            p.So.RecLineChars = 48;
            // Kanji go out in JIS code between FS & and FS .
            Assert.True(p.Printed("<1C>&F|K\\<1C>.\n"));
        }

        [Fact]
        public void CheckHealthInternal()
        {
            p.So.CheckHealth(HealthCheckLevel.Internal);
            Assert.Equal("Internal HCheck : Successful", p.So.CheckHealthText);
        }

        [Fact]
        public void AsyncPrintEndsWithOutputComplete()
        {
            var done = new BlockingCollection<int>();
            OutputCompleteEventHandler handler = (s, e) => done.Add(e.OutputId);
            p.So.OutputCompleteEvent += handler;
            p.So.AsyncMode = true;
            p.So.PrintNormal(PrinterStation.Receipt, "async\n");
            // OutputId is read right after the call, since it belongs to the last asynchronous
            // request.
            int id = p.So.OutputId, completed;
            // AsyncMode goes back off before waiting, so later tests print synchronously even if
            // the wait fails.
            p.So.AsyncMode = false;
            Assert.True(done.TryTake(out completed, 10000));
            // The handler is detached so later tests do not feed a finished collection.
            p.So.OutputCompleteEvent -= handler;
            Assert.Equal(id, completed);
            Assert.True(p.Printed("async\n"));
        }

        [Fact]
        public void CoverAndPaperComeAsStatusUpdates()
        {
            // the printer stand-in's operator: SIGUSR1 cover, SIGUSR2 paper
            Func<string, bool> signal = sig => Process.Start("kill", "-" + sig + " " + p.Printer.Id).WaitForExit(5000);
            signal("USR1");
            Assert.True(p.WaitStatus(11));
            signal("USR1");
            Assert.True(p.WaitStatus(12));
            signal("USR2");
            Assert.True(p.WaitStatus(24));
            signal("USR2");
            Assert.True(p.WaitStatus(26));
        }

        [Fact]
        public void PowerOffAndOnOfThePrinterComeAsStatusUpdates()
        {
            // The restarted process listens on the same port from the environment, and replaces
            // Printer for Dispose.
            p.Printer.Kill();
            Assert.True(p.WaitStatus(2004));
            p.StartPrinter();
            Assert.True(p.WaitStatus(2001));
        }

        [Fact]
        public void ErrorEventRetryPrintsOnceThePrinterIsBack()
        {
            var errors = new BlockingCollection<DeviceErrorEventArgs>();
            // The handler restarts the printer and sleeps three seconds before answering Retry, so
            // the resent output finds the printer listening.
            DeviceErrorEventHandler handler = (s, e) => { errors.Add(e); p.StartPrinter(); Thread.Sleep(3000); e.ErrorResponse = ErrorResponse.Retry; };
            p.So.ErrorEvent += handler;
            p.Printer.Kill();
            // Printing starts only after the status that follows the kill has arrived.
            Assert.True(p.WaitStatus(2004));
            p.So.AsyncMode = true;
            p.So.PrintNormal(PrinterStation.Receipt, "retried\n");
            p.So.AsyncMode = false;
            DeviceErrorEventArgs error;
            Assert.True(errors.TryTake(out error, 20000));
            Assert.Equal(ErrorLocus.Output, error.ErrorLocus);
            Assert.True(p.Printed("retried\n"));
            p.So.ErrorEvent -= handler;
        }
    }
}
