using System;
using System.IO;
using Microsoft.PointOfService;
using Xunit;

namespace Tests.PrinterSO
{
    [Collection("WorkingDirectory")]
    public class PrinterJobTests
    {
        internal static PosPrinter Create(string devicePath, string extraProperties = "")
        {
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
                "      <Property Name=\"LogLevel\" Value=\"0\" />\n" + extraProperties +
                "    </Device>\n  </ServiceObject>\n</PointOfServiceConfig>\n");
            Directory.SetCurrentDirectory(dir);
            var explorer = new PosExplorer(null);
            return (PosPrinter)explorer.CreateInstance(explorer.GetDevice(DeviceType.PosPrinter, "Printer1"));
        }

        [Fact]
        public void OpenClaimReleaseClose()
        {
            PosPrinter printer = Create("127.0.0.1");
            printer.Open();
            printer.Claim(1000);
            Assert.True(printer.Claimed);
            printer.Release();
            printer.Close();
            Assert.Equal(ControlState.Closed, printer.State);
        }
    }
}
