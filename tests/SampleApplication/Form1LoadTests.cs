/*
 * Checks what the sample application's main form lists and enables after Load, once for a
 * configuration with one printer and one cash drawer and once with no configuration file. Load
 * builds a fresh temporary folder holding the configuration folder tree, writes Configuration.xml
 * into it unless given null, and creates and shows the form while that folder is the working
 * directory. The tests then find controls by name and read combo box items and button Enabled
 * states.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.SampleApplication
{
    // The devices come from Configuration.xml under the working directory (MONO_IOMAP=all maps the Windows literal
    // there), so tests that change the working directory share one collection.
    [Collection("WorkingDirectory")]
    public class Form1LoadTests
    {
        /// <summary>
        /// Searches nested controls too; indexing [0] throws when no control has that name, which
        /// fails the test.
        /// </summary>
        static Control Find(Form form, string name) => form.Controls.Find(name, true)[0];

        static Form Load(string configuration)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Where "C:/" is not a rooted path, as under Mono on Unix, Path.Combine nests the
            // Windows-style tree inside dir, starting with a folder named "C:".
            string config = Path.Combine(dir, "C:/ProgramData/Microsoft/Point Of Service/Configuration");
            Directory.CreateDirectory(config);
            // With null the folder stays empty, the case the second test uses.
            if (configuration != null)
            {
                File.WriteAllText(Path.Combine(config, "Configuration.xml"), configuration);
            }
            string previous = Directory.GetCurrentDirectory();
            // The form must be created and shown while dir is current, since Load reads the
            // configuration then; the previous directory is restored before returning.
            Directory.SetCurrentDirectory(dir);
            var form = new global::SampleApplication.Form1();
            form.Show();   // raises Load
            Directory.SetCurrentDirectory(previous);
            return form;
        }

        [Fact]
        public void Load_ListsConfiguredPrinterAndDrawer()
        {
            using (Form form = Load(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<PointOfServiceConfig Version=\"1.0\">\n" +
                "  <ServiceObject Name=\"FPPosPrinter\" Type=\"PosPrinter\">\n    <Device HardwarePath=\"LAN1\" Enabled=\"yes\" PnP=\"no\">\n" +
                "      <LogicalName Name=\"Printer1\" />\n    </Device>\n  </ServiceObject>\n" +
                "  <ServiceObject Name=\"FPCashDrawer\" Type=\"CashDrawer\">\n    <Device HardwarePath=\"LAN1\" Enabled=\"yes\" PnP=\"no\">\n" +
                "      <LogicalName Name=\"Drawer1\" />\n    </Device>\n  </ServiceObject>\n</PointOfServiceConfig>\n"))
            {
                Assert.Equal(new object[] { "Printer1" }, ((ComboBox)Find(form, "comboBox_Pr")).Items.Cast<object>());
                Assert.Equal(new object[] { "Drawer1" }, ((ComboBox)Find(form, "comboBox_Dr")).Items.Cast<object>());
                Assert.True(Find(form, "button_PDeviceOpen").Enabled);
                Assert.True(Find(form, "button_DDeviceOpen").Enabled);
                // Receipt stays disabled while nothing has been opened, even with both devices
                // listed.
                Assert.False(Find(form, "button_Receipt").Enabled);
            }
        }

        [Fact]
        public void Load_WithoutConfiguration_KeepsButtonsDisabled()
        {
            using (Form form = Load(null))
            {
                Assert.Empty(((ComboBox)Find(form, "comboBox_Pr")).Items);
                Assert.False(Find(form, "button_PDeviceOpen").Enabled);
                Assert.False(Find(form, "button_DDeviceOpen").Enabled);
            }
        }
    }
}
