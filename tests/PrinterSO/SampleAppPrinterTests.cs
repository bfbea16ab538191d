/*
 * Runs SampleApplication's Form1 against the same controller and printer processes that
 * EnabledPrinter uses, but without the fixture. It picks a port, writes the configuration, and
 * clicks the open, receipt, rotate and close buttons, checking the form's log text box after each.
 * It then checks the receipt and coupon content in out.txt. The finally block kills the printer,
 * restores the working directory and waits for the controller, so later tests in the collection
 * start clean.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace Tests.PrinterSO
{
    [Collection("WorkingDirectory")]
    public class SampleAppPrinterTests
    {
        [Fact]
        public void SampleApplicationOpensPrintsAndClosesThePrinter()
        {
            // The same free-port steps as EnabledPrinter, set before the form's SO starts the
            // controller.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Environment.SetEnvironmentVariable("FTFPCP_PORT", port.ToString());
            EnabledPrinter.WaitForControllers();
            string bin = AppDomain.CurrentDomain.BaseDirectory, previous = Directory.GetCurrentDirectory();
            PrinterJobTests.WriteConfiguration("localhost",
                "      <Property Name=\"PrinterControllerPath\" Value=\"" + Path.Combine(bin, "PrintController") + "\" />\n" +
                "      <Property Name=\"PrinterSerialNo\" Value=\"0000000001\" />\n");
            // logo.bmp goes into the new working directory, where relative paths now resolve; the
            // receipt check expects an image.
            File.Copy(Path.Combine(bin, "logo.bmp"), "logo.bmp");
            // With no WorkingDirectory given, the process inherits the changed current directory,
            // so out.txt is read below by a relative path.
            Process printer = Process.Start(new ProcessStartInfo(Path.Combine(bin, "PrinterStandIn"), "out.txt") { UseShellExecute = false });
            try
            {
                using (var form = new global::SampleApplication.Form1())
                {
                    form.Show();
                    Control text = form.Controls.Find("textBox1", true)[0];
                    ((Button)form.Controls.Find("button_PDeviceOpen", true)[0]).PerformClick();
                    Assert.True(text.Text.Contains("PP : DeviceEnabled(true) = Success"), text.Text);
                    // Lets queued form messages run between the button clicks.
                    Application.DoEvents();
                    ((Button)form.Controls.Find("button_Receipt", true)[0]).PerformClick();
                    Assert.True(text.Text.Contains("PP : Receipt Print = Success"), text.Text);
                    ((Button)form.Controls.Find("button_RotatePrint", true)[0]).PerformClick();
                    Assert.True(text.Text.Contains("PP : Rotate Print = Success"), text.Text);
                    Application.DoEvents();
                    ((Button)form.Controls.Find("button_PDeviceClose", true)[0]).PerformClick();
                    Assert.True(text.Text.Contains("PP : Close = Success"), text.Text);
                }
                // the receipt: logo, text, ITF barcode; the coupon in page mode turned right
                string printed = File.ReadAllText("out.txt");
                Assert.Contains("<1B>a<01>[image 384x96]", printed);
                Assert.Contains("Sample Supermarket", printed);
                Assert.Contains("[barcode ITF: 1234567890123456]", printed);
                Assert.Contains("<1B>L<1B>T<03>", printed);
                Assert.Contains("Save 3 dollars on Regular coffee at FIT Caffe.", printed);
                Assert.Contains("[barcode ITF: 01234567890123456789]", printed);
            }
            finally
            {
                // Runs even when a check fails, so no printer process or changed working directory
                // outlives the test.
                printer.Kill();
                Directory.SetCurrentDirectory(previous);
                EnabledPrinter.WaitForControllers();
            }
        }
    }
}
