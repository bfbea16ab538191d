/*
 * Runs the setup tool's forms end to end: starting it on a prepared configuration, adding,
 * changing and deleting printers and drawers, then checking the list view rows, the message box
 * texts, the saved Configuration.xml and the registry values. The constructor gives each test a
 * fresh working directory, an emptied ControlAssemblies key, UI strings in Program.ui and an
 * install folder for the tool. Start writes an optional configuration and shows frmMain; Drive
 * clicks one of its buttons while a timer hands each dialog that opens to the next step function
 * (Answer, Add, Settings, Cancel or an inline lambda). WithPrinter wraps the tests that need a
 * printer answering on the network.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Linq;
using FPDOTNETSetupTool;
using Microsoft.Win32;
using Xunit;

namespace Tests.SetupTool
{
    // Each test starts the tool as Program.Main does, in a fresh working directory laid out by the POS for .NET
    // stand-in's install step, and answers the dialogs it opens.
    [Collection("WorkingDirectory")]
    public class SetupToolTests : IDisposable
    {
        const string Config = @"C:\ProgramData\Microsoft\Point Of Service\Configuration\Configuration.xml";
        readonly string previous = Directory.GetCurrentDirectory();
        readonly List<string> messages = new List<string>();

        public SetupToolTests()
        {
            // Registry data then goes under this temporary folder, unless the variable was already
            // set.
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "setuptool-registry"));
            }
            // The tool writes a ControlAssemblies value only where none is, so each test starts without any.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\POSfor.NET\ControlAssemblies", false);
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\POSfor.NET\ControlAssemblies").Close();
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "C:/ProgramData/Microsoft/Point Of Service/Configuration"));
            // The relative link target climbs the five folders back to dir and names Config from
            // there, so the file in the Windows-style tree and Config taken relative to dir are
            // one file, and writes through either path reach the other.
            Process.Start("ln", "-s \"../../../../../" + Config + "\" \"" + dir + "/C:/ProgramData/Microsoft/Point Of Service/Configuration/Configuration.xml\"").WaitForExit();
            Directory.SetCurrentDirectory(dir);
            // UIData reads UIData.xml beside the process's exe, here the test host; the tool's file's groups go to the same fields.
            Program.ui = (UIData)FormatterServices.GetUninitializedObject(typeof(UIData));
            foreach (XElement group in XDocument.Load(Path.Combine(ExeDir, "../../../FPDOTNETSetupTool/UIData.xml")).Root.Elements())
            {
                typeof(UIData).GetField("_" + group.Name.LocalName.ToLower(), BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(Program.ui, group.Elements().Select(e => e.Value).ToArray());
            }
            // An install folder as the installer lays it out: the tool in SetupTool, the controller beside it.
            Directory.CreateDirectory(Path.Combine(dir, "app/SetupTool"));
            // The tool finds this init file in its own folder, so it is copied from the test
            // host's folder into SetupTool.
            File.Copy(Path.Combine(ExeDir, XmlAccess.IutputInitXmlFileName), Path.Combine(dir, "app/SetupTool", XmlAccess.IutputInitXmlFileName));
            // The controller is linked beside SetupTool, as the installer places it, so the tool
            // reaches it one folder up.
            Process.Start("ln", "-s \"" + ExeDir + "/PrintController\" \"" + dir + "/app/PrintController\"").WaitForExit();
            ToolDir = Path.Combine(dir, "app/SetupTool");
            Program.Start(ToolDir);
        }

        readonly string ToolDir;
        /// <summary>
        /// The trailing slash is trimmed so that concatenating "/PrintController" yields a single
        /// separator.
        /// </summary>
        static readonly string ExeDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');

        /// <summary>
        /// Only the working directory is restored; the temporary folders are left in place.
        /// </summary>
        public void Dispose() => Directory.SetCurrentDirectory(previous);

        /// <summary>
        /// Reads a public or non-public instance field of the form's runtime type; an unknown name
        /// makes GetField return null and the cast line throw.
        /// </summary>
        static T Get<T>(object form, string field) =>
            (T)form.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(form);

        /// <summary>
        /// before runs at once, for example to capture controls while the form is still open; the
        /// click is only queued with BeginInvoke, so the step returns to the timer before any modal
        /// dialog opened by the button blocks. Returning true lets Click end an &amp;&amp; chain
        /// inside a step.
        /// </summary>
        static bool Click(Form form, string button, Action before = null)
        {
            before?.Invoke();
            form.BeginInvoke((Action)(() => Get<Button>(form, button).PerformClick()));
            return true;
        }

        /// <summary>Runs with the printer stand-in started on a free port of 127.0.0.1, which FTFPCP_PORT gives the LAN library.</summary>
        static void WithPrinter(Action run)
        {
            // A controller left from the test before would still talk to that test's printer port.
            Tests.PrinterSO.EnabledPrinter.WaitForControllers();
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Environment.SetEnvironmentVariable("FTFPCP_PORT", port.ToString());
            Process printer = Process.Start(new ProcessStartInfo(Path.Combine(ExeDir, "PrinterStandIn"), "printed.txt") { UseShellExecute = false });
            // Polls the port up to 50 times, 100 ms apart (about 5 seconds); if it never connects,
            // run goes ahead anyway and fails in its own steps.
            for (int i = 0; i < 50; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            try
            {
                run();
            }
            finally
            {
                printer.Kill();
            }
        }

        /// <summary>Starts the tool and shows its main form.</summary>
        frmMain Start(string configuration = null)
        {
            if (configuration != null)
            {
                // Written through Config, so the file appears in the tree the tool reads; with
                // null, whatever the earlier steps left there stays.
                File.WriteAllText(Config, configuration);
            }
            Program.Start(ToolDir);
            var main = new frmMain();
            main.Show();
            return main;
        }

        /// <summary>Clicks a main-form button, then lets each step handle the topmost form in turn (a step returns false
        /// to wait for another form).</summary>
        static void Drive(Form main, string button, params Func<Form, bool>[] steps)
        {
            // next counts the steps done. PerformClick on main runs synchronously, and while the
            // button's modal dialogs run their own message loops the timer's Tick is still
            // dispatched, so the steps run during the click.
            int next = 0;
            var watch = Stopwatch.StartNew();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Takes the last visible open form that is not a frmWait, so a wait window never
                // reaches a step.
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f is frmWait == false);
                if (next < steps.Length && top != null && steps[next](top))
                {
                    next++;
                }
                // After 90 seconds every modal form is cancelled on each tick, so PerformClick
                // returns and the count assertion below fails instead of the test hanging.
                if (watch.Elapsed.TotalSeconds > 90)
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        f.DialogResult = DialogResult.Cancel;
                    }
                }
            };
            timer.Start();
            Get<Button>(main, button).PerformClick();
            timer.Stop();
            // Every step must have been taken before the clicked button's handler returned.
            Assert.Equal(steps.Length, next);
        }

        /// <summary>Answers a message box and keeps its text.</summary>
        Func<Form, bool> Answer(DialogResult result) => f =>
        {
            // Any form other than a message box leaves this step waiting; the text is read from
            // the box's private msgbox_text field and kept in order in messages.
            if (f.GetType().Name != "MessageBoxForm")
            {
                return false;
            }
            messages.Add(Get<string>(f, "msgbox_text"));
            f.DialogResult = result;
            return true;
        };

        /// <summary>
        /// Picks the model and interface on frmAdd by item text, then clicks OK.
        /// </summary>
        static Func<Form, bool> Add(string model, string face) => f =>
        {
            if (f is frmAdd add)
            {
                add.cmbPrinter.SelectedItem = model;
                add.cmbIF.SelectedItem = face;
                Click(add, "btnOK");
                return true;
            }
            return false;
        };

        /// <summary>
        /// fill sets the form's fields before Register is clicked; other forms leave the step
        /// waiting.
        /// </summary>
        static Func<Form, bool> Settings(Action<frmSettingPrinter> fill) => f =>
        {
            if (f is frmSettingPrinter settings)
            {
                fill(settings);
                Click(settings, "btnRegister");
                return true;
            }
            return false;
        };

        static Func<Form, bool> Cancel<T>() => f =>
        {
            if (f is T)
            {
                Click(f, "btnCancel");
                return true;
            }
            return false;
        };

        /// <summary>
        /// Ticks the printer, sets the drawer box and spreads the four dotted parts over
        /// txtIPaddress1 to txtIPaddress4; an address with fewer than four parts throws on
        /// octets[i].
        /// </summary>
        static void Lan(frmSettingPrinter f, string ip, bool drawer)
        {
            Get<CheckBox>(f, "chkPosPrinter").Checked = true;
            Get<CheckBox>(f, "chkCashDrawer").Checked = drawer;
            string[] octets = ip.Split('.');
            for (int i = 0; i < 4; i++)
            {
                Get<TextBox>(f, "txtIPaddress" + (i + 1)).Text = octets[i];
            }
        }

        /// <summary>
        /// Each row becomes its subitem texts; the assertions read them as model, path, serial
        /// number, printer logical name and drawer logical name.
        /// </summary>
        static string[][] Rows(frmMain main) =>
            main.lstPrinter.Items.Cast<ListViewItem>().Select(r => r.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text).ToArray()).ToArray();

        /// <summary>One device as the tool writes it, from its default block with the given path and logical name.</summary>
        static string Device(int block, string path, string name)
        {
            // Rows 0 and 1 of the block are replaced by the fixed Device and LogicalName lines;
            // from row 2 on, each row whose Item4 is "Property" gives a Property line with name
            // Item6 and value Item8, stopping at the first other row, so the block must contain a
            // row after its properties.
            var rows = Data.Init_List[block];
            var lines = new List<string> { "    <Device HardwarePath=\"" + path + "\">", "      <LogicalName Name=\"" + name + "\" />" };
            for (int i = 2; rows[i].Item4 == "Property"; i++)
            {
                lines.Add("      <Property Name=\"" + rows[i].Item6 + "\" Value=\"" + rows[i].Item8 + "\" />");
            }
            lines.Add("    </Device>");
            return string.Join("\n", lines);
        }

        /// <summary>
        /// An empty string for printers or drawers leaves that ServiceObject section with only a
        /// blank line.
        /// </summary>
        static string Configuration(string printers, string drawers) =>
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<PointOfServiceConfig Version=\"1.0\">\n" +
            "  <ServiceObject Name=\"FPPosPrinter\" Type=\"PosPrinter\">\n" + printers + "\n  </ServiceObject>\n" +
            "  <ServiceObject Name=\"FPCashDrawer\" Type=\"CashDrawer\">\n" + drawers + "\n  </ServiceObject>\n</PointOfServiceConfig>\n";

        [Fact]
        public void Start_ListsNothingWithoutConfiguration_AndPairsPrinterAndDrawerOfOne()
        {
            using (frmMain main = Start())
            {
                Assert.Empty(Rows(main));
            }
            string config = Configuration(Device(4, "127.0.0.1", "Printer1") + "\n" + Device(2, "USB", "Printer2"), Device(18, "127.0.0.1", "Drawer1"));
            using (frmMain main = Start(config))
            {
                Assert.Equal(new[] { new[] { "FP-2000", "127.0.0.1", "", "Printer1", "Drawer1" }, new[] { "FP-2000", "USB", "000000", "Printer2", "" } }, Rows(main));
                // Counted per row: one USB row, no COM row and one LAN row, since the drawer
                // shares the LAN row.
                Assert.Equal((1, 0, 1), (frmMain.total_usb_cnt, frmMain.total_com_cnt, frmMain.total_lan_cnt));
            }
        }

        [Fact]
        public void Delete_RemovesTheRowsDevicesAndTheEmptiedDrawerSection()
        {
            string config = Configuration(Device(4, "127.0.0.1", "Printer1") + "\n" + Device(2, "USB", "Printer2"), Device(18, "127.0.0.1", "Drawer1"));
            using (frmMain main = Start(config))
            {
                main.lstPrinter.Items[0].Selected = true;
                // The first row is deleted after confirming with Yes; its printer and drawer both
                // go, and the drawer section, now empty, is dropped from the saved file.
                Drive(main, "btnDelete", Answer(DialogResult.Yes));
                Assert.Equal(new[] { new[] { "FP-2000", "USB", "000000", "Printer2", "" } }, Rows(main));
            }
            string saved = File.ReadAllText(Config);
            Assert.DoesNotContain("Printer1", saved);
            Assert.DoesNotContain("FPCashDrawer", saved);
            Assert.Contains("Printer2", saved);
        }

        [Fact]
        public void Register_RefusesBadAddressAndDuplicateName()
        {
            using (frmMain main = Start(Configuration(Device(4, "127.0.0.1", "PosPrinter"), "")))
            {
                // Each rejected Register yields three message boxes, the third holding the
                // refusal, which the i % 3 == 2 filter below picks out. The second try changes
                // only the address and keeps the logical name the form offers, which the test
                // expects to clash with the configured PosPrinter.
                Drive(main, "btnAdd", Add("FP-2100", "LAN"),
                    Settings(f => Lan(f, "224.0.0.1", false)), Answer(DialogResult.Yes), Answer(DialogResult.OK), Answer(DialogResult.OK),
                    Settings(f => Lan(f, "127.0.0.2", false)), Answer(DialogResult.Yes), Answer(DialogResult.OK), Answer(DialogResult.OK),
                    Cancel<frmSettingPrinter>(), Cancel<frmAdd>());
                Assert.Equal(new[] { Data.msg[10, 0], Data.msg[9, 0] }, messages.Where((m, i) => i % 3 == 2));
            }
        }

        [Fact]
        public void AddLan_WithDrawer_WritesConfigurationAndRunsBothDevices()
        {
            WithPrinter(() =>
            {
                frmMain main = Start();
                Drive(main, "btnAdd", Add("FP-2000", "LAN"), Settings(f => Lan(f, "127.0.0.1", true)), Answer(DialogResult.Yes), Answer(DialogResult.OK));
                Assert.Equal(new[] { Data.msg[6, 0], Data.msg[7, 0] }, messages);
                // The serial number is the one the printer SO read from the printer and wrote back.
                Assert.Equal(new[] { new[] { "FP-2000", "127.0.0.1", "0000000001", "PosPrinter", "CashDrawer" } }, Rows(main));
                // The tool's form is disposed before the sample application is shown in the same
                // working directory.
                main.Dispose();
                // The sample application, started in the same working directory, lists what the tool registered.
                using (var sample = new global::SampleApplication.Form1())
                {
                    sample.Show();
                    Assert.Equal(new object[] { "PosPrinter" }, ((ComboBox)sample.Controls.Find("comboBox_Pr", true)[0]).Items.Cast<object>());
                    Assert.Equal(new object[] { "CashDrawer" }, ((ComboBox)sample.Controls.Find("comboBox_Dr", true)[0]).Items.Cast<object>());
                }
            });
            string saved = File.ReadAllText(Config);
            Assert.Contains("<LogicalName Name=\"PosPrinter\" />", saved);
            Assert.Contains("<LogicalName Name=\"CashDrawer\" />", saved);
            // Registration stores Data.ins_dir under both service object names.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Data.regkey_dir))
            {
                Assert.Equal(Data.ins_dir, key.GetValue("FPPosPrinter"));
                Assert.Equal(Data.ins_dir, key.GetValue("FPCashDrawer"));
            }
        }

        [Fact]
        public void Search_FillsTheAddressOfThePrinterAnsweringOnThisMachine()
        {
            WithPrinter(() =>
            {
                frmMain main = Start();
                TextBox[] address = null;
                // The search button's before action captures the four address boxes while the form
                // is open; the frmLan step waits until the search list has an entry before
                // clicking OK.
                Drive(main, "btnAdd", Add("FP-2000", "LAN"),
                    f => f is frmSettingPrinter settings && Click(settings, "btnSearch", () => address = Enumerable.Range(1, 4).Select(i => Get<TextBox>(settings, "txtIPaddress" + i)).ToArray()),
                    f => f is frmLan lan && Get<ListView>(lan, "lstSearch").Items.Count > 0 && Click(lan, "btnOK"),
                    Cancel<frmSettingPrinter>(), Cancel<frmAdd>());
                Assert.Equal("127.0.0.1", string.Join(".", address.Select(t => t.Text)));
                main.Dispose();
            });
        }

        [Fact]
        public void Add_RefusesUsbAndSerialPrintersPastTheirLimits()
        {
            // Two USB and two COM printers are configured already, so a third of either kind is
            // refused with the count and interface prefixed to the message.
            string config = Configuration(Device(2, "USB", "P1") + "\n" + Device(2, "USB2", "P2") + "\n" + Device(3, "COM1", "P3") + "\n" + Device(3, "COM2", "P4"), "");
            using (frmMain main = Start(config))
            {
                Drive(main, "btnAdd", Add("FP-2000", "USB"), Answer(DialogResult.OK), Add("FP-2000", "COM"), Answer(DialogResult.OK), Cancel<frmAdd>());
                Assert.Equal(new[] { "2 USB " + Data.msg[5, 0], "2 COM " + Data.msg[5, 0] }, messages);
            }
        }

        [Fact]
        public void AddUsb_WithoutAPrinterOnTheBus_FailsTheSetupAndRestoresThePreviousConfiguration()
        {
            using (frmMain main = Start())
            {
                // With no configuration before, the restore leaves no file at Config, and the
                // failure message is the last one shown.
                Drive(main, "btnAdd", Add("FP-2000", "USB"), Settings(f => Get<CheckBox>(f, "chkPosPrinter").Checked = true),
                    Answer(DialogResult.Yes), Answer(DialogResult.OK), Answer(DialogResult.OK), Cancel<frmSettingPrinter>(), Cancel<frmAdd>());
                Assert.Equal(Data.msg[16, 0], messages.Last());
                Assert.Empty(Rows(main));
            }
            Assert.False(File.Exists(Config));
        }

        [Fact]
        public void Change_RenamedPrinter_IsSavedAndRunsTheDeviceAgain()
        {
            WithPrinter(() =>
            {
                using (frmMain main = Start(Configuration(Device(4, "127.0.0.1", "P1"), "")))
                {
                    main.lstPrinter.Items[0].Selected = true;
                    // Only the logical name is changed; the row keeps its address and now shows
                    // the serial number read on this run.
                    Drive(main, "btnChange", Settings(f => Get<TextBox>(f, "txtPLogicalName").Text = "P9"), Answer(DialogResult.Yes), Answer(DialogResult.OK));
                    // The serial number, empty before, is the one the printer SO read from the printer on this run.
                    Assert.Equal(new[] { new[] { "FP-2000", "127.0.0.1", "0000000001", "P9", "" } }, Rows(main));
                }
            });
            Assert.Contains("<LogicalName Name=\"P9\" />", File.ReadAllText(Config));
        }

        [Fact]
        public void Change_UncheckingThePrinter_RemovesItsDeviceAndSectionAndRewritesTheDrawer()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Data.regkey_dir, true))
            {
                // The printer's value is set in advance, so the test can see the change remove it
                // while the drawer's value is written.
                key.SetValue("FPPosPrinter", Data.ins_dir);
            }
            using (frmMain main = Start(Configuration(Device(4, "127.0.0.1", "P1"), Device(18, "127.0.0.1", "D1"))))
            {
                main.lstPrinter.Items[0].Selected = true;
                Drive(main, "btnChange", Settings(f => Get<CheckBox>(f, "chkPosPrinter").Checked = false), Answer(DialogResult.Yes), Answer(DialogResult.OK));
                // The row remains with an empty printer name while the drawer D1 stays on the
                // address.
                Assert.Equal(new[] { new[] { "FP-2000", "127.0.0.1", "", "", "D1" } }, Rows(main));
            }
            string saved = File.ReadAllText(Config);
            Assert.DoesNotContain("FPPosPrinter", saved);
            Assert.Contains("<LogicalName Name=\"D1\" />", saved);
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Data.regkey_dir))
            {
                Assert.Null(key.GetValue("FPPosPrinter"));
                Assert.Equal(Data.ins_dir, key.GetValue("FPCashDrawer"));
            }
        }

        [Fact]
        public void Register_ChecksEachOctetStripsLeadingZerosAndRefusesAnAddressInUse()
        {
            using (frmMain main = Start(Configuration(Device(4, "127.0.0.1", "P1"), "")))
            {
                TextBox last = null;
                Drive(main, "btnAdd", Add("FP-2000", "LAN"),
                    Settings(f => { Lan(f, "1.1.1.256", false); Get<TextBox>(f, "txtPLogicalName").Text = "P2"; }), Answer(DialogResult.Yes), Answer(DialogResult.OK), Answer(DialogResult.OK),
                    Settings(f => { Lan(f, "127.0.0.001", false); last = Get<TextBox>(f, "txtIPaddress4"); }), Answer(DialogResult.Yes), Answer(DialogResult.OK), Answer(DialogResult.OK),
                    Cancel<frmSettingPrinter>(), Cancel<frmAdd>());
                Assert.Equal(new[] { Data.msg[10, 0], Data.msg[13, 0] }, messages.Where((m, i) => i % 3 == 2));
                Assert.Equal("1", last.Text);
            }
        }

        [Fact]
        public void XmlSave_WritesBackWhatXmlLoadRead()
        {
            string config = Configuration(Device(4, "127.0.0.1", "Printer1"), Device(18, "127.0.0.1", "Drawer1"));
            File.WriteAllText(Config, config);
            // Loading into Reg_List and saving must reproduce the file character for character,
            // which also checks that Device and Configuration match the tool's own output format.
            XmlAccess.XmlLoad(Config, XmlAccess.Reg_List);
            Assert.Equal(0, XmlAccess.XmlSave(Config));
            Assert.Equal(config, File.ReadAllText(Config));
        }

        [Fact]
        public void InitCheckNo_PutsADeviceIntoTheDefaultBlockOfItsModelAndInterface()
        {
            // An FP2100 serial drawer (block 5 + 1 + 14) written with only three of its properties, in another order.
            File.WriteAllText(Config, Configuration("", "    <Device HardwarePath=\"COM2\">\n      <LogicalName Name=\"Drawer2\" />\n" +
                "      <Property Name=\"DrawerNo\" Value=\"2\" />\n      <Property Name=\"PrinterIF\" Value=\"SERIAL\" />\n" +
                "      <Property Name=\"PrinterName\" Value=\"FP2100\" />\n    </Device>"));
            XmlAccess.XmlLoad(Config, XmlAccess.Reg_List);
            XmlAccess.InitCheckNo(XmlAccess.Reg_List);
            // The first block whose row 0 has Item3 "Device" is the drawer just loaded.
            var device = XmlAccess.Reg_List.First(b => b[0].Item3 == "Device");
            Assert.Equal(Data.Init_List[20].Count, device.Count);
            // After InitCheckNo the device has as many rows as block 20; path and name are kept,
            // and DrawerNo and PrinterName sit at rows 11 and 3, whatever their order in the file.
            Assert.Equal(("COM2", "Drawer2", "2", "FP2100"), (device[0].Item5, device[1].Item6, device[11].Item8, device[3].Item8));
            // Row 13, a property absent from the file, is filled from block 20's default.
            Assert.Equal(Data.Init_List[20][13], device[13]);
        }
    }
}
