/*
 * Runs the installer end to end. Each test copies Setup.exe, InstallerDriver.exe and their
 * assemblies into a fresh temporary folder, writes a Setup.xml whose install folder points into
 * that folder, and starts the executables under mono. It then checks the files, shortcuts and
 * file-backed registry values they leave behind. InstallerDriver.exe takes a list of commands
 * (clicks, checks, typed text, queued message-box answers) and prints lines on standard output,
 * which the tests compare with texts looked up in UIData.xml. Every test instance owns its own
 * folder, so tests share no files or registry, and Dispose deletes it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace Tests.Installer
{
    // Setup.exe (and InstallerDriver.exe, which drives its forms) read Setup.xml and UIData.xml beside their exe, so
    // each job runs as a child process the way a user starts it: from host/Media, working directory run (step 1 copies
    // "..\Media" from there: the small media below), MONO_IOMAP=all, a registry of its own.
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// The test output folder, which holds the built executables and the Setup.xml and
        /// UIData.xml templates that each test copies from.
        /// </summary>
        static readonly string Out = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Loaded once for all tests; Text looks up its elements by tag name plus index.
        /// </summary>
        static readonly XElement UI = XDocument.Load(Path.Combine(Out, "UIData.xml")).Root;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own GUID-named folder,
        /// and Dispose removes it with everything the installer wrote.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "installer-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Paths derived in the constructor: the install folder, the shortcut folder, the uninstall
        /// key folder, this installer's own key under it, and the key whose entries the uninstall
        /// trims.
        /// </summary>
        readonly string target, menu, uninstall, app, assemblies;

        public InstallerTests()
        {
            // host/Media is the folder the executables run from; they read Setup.xml and
            // UIData.xml beside themselves.
            string host = Path.Combine(dir, "host", "Media");
            Directory.CreateDirectory(host);
            // The assemblies are copied beside the executables so that mono resolves them from the
            // application folder.
            foreach (string file in new[] { "Setup.exe", "InstallerDriver.exe", "UIData.xml", "WshShellStandIn.dll", "ManagementStandIn.dll", "System.Resources.Extensions.dll",
                "System.Memory.dll", "System.Buffers.dll", "System.Numerics.Vectors.dll", "System.Runtime.CompilerServices.Unsafe.dll" })
            {
                File.Copy(Path.Combine(Out, file), Path.Combine(host, file));
            }
            target = Path.Combine(dir, "Target");
            // The template's install folder is replaced by target. The silent install passes no
            // folder, so it depends on this replacement to land inside the temporary folder.
            File.WriteAllText(Path.Combine(host, "Setup.xml"), File.ReadAllText(Path.Combine(Out, "Setup.xml")).Replace("/opt/OPOS.NET", target));
            string media = Path.Combine(dir, "Media");
            Directory.CreateDirectory(Path.Combine(media, "SetupTool"));
            // Empty files are enough here: the checks only look at whether the copied names exist
            // in target.
            foreach (string file in new[] { "Setup.exe", "Setup.xml", "UIData.xml", "DorteTorPointOfServicePosPrinter.dll", "SetupTool/FPDOTNETSetupTool.exe" })
            {
                File.WriteAllText(Path.Combine(media, file), "");
            }
            // The working directory for every run, so "..\Media" resolves to dir/Media and Windows
            // drive paths land beneath it.
            Directory.CreateDirectory(Path.Combine(dir, "run"));
            // The checks look for the shortcut folder under the working directory, inside a folder
            // named "C:".
            menu = Path.Combine(dir, "run", "C:", "ProgramData", "Microsoft", "Windows", "Start Menu", "Programs", "OPOS.NET");
            // These key folders sit under the registry path that Run hands to mono, and SetValues
            // and Values read and write them directly.
            uninstall = Path.Combine(dir, "reg", "LocalMachine", "software", "microsoft", "windows", "currentversion", "uninstall");
            app = Path.Combine(uninstall, "opos.net");
            assemblies = Path.Combine(dir, "reg", "LocalMachine", "software", "posfor.net", "controlassemblies");
            // Seeds the runtime's uninstall entry so that the wizard's runtime check passes by
            // default. Wizard_StaysOnRuntimePageUntilPosForNetIsFound deletes it.
            SetValues(Path.Combine(uninstall, "posfornet"), "DisplayName", "Microsoft POS for .NET 1.14.1");
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Wizard_InstallsFilesShortcutsAndUninstallKey()
        {
            // Each expected line pairs with one command and names the page showing after it.
            // "next" is missing only right after the first click, before checkBox1 is checked. The
            // extra click on userControl71 closes the wizard.
            Assert.Equal(new[] { "userControl11 next", "userControl21", "userControl21 next", "userControl41 next", "userControl41 next", "userControl51 next", "userControl71 next", "closed" },
                Install(target, "click NextButton"));
            AssertInstalled();
            // The backslash shows the uninstall command is stored as a Windows-style path built on
            // target.
            Assert.Contains(target + @"\Setup.exe /u /t", Values(app));
        }

        [Fact]
        public void Wizard_ReinstallsIntoTheRecordedFolder()
        {
            // The second wizard run types no folder and shows userControl42 where the first run
            // showed userControl41, so the folder comes from the first install's record.
            Install(target);
            Assert.Equal(new[] { "userControl42 next", "userControl51 next", "userControl71 next" },
                Driver("wizard", "click NextButton", "check checkBox1", "click NextButton", "click NextButton", "click NextButton").Skip(3));
            AssertInstalled();
        }

        [Fact]
        public void Wizard_StaysOnRuntimePageUntilPosForNetIsFound()
        {
            // Without any runtime entry, Next on userControl31 keeps the wizard there. The second
            // click shows MessageBox text 2 as well.
            Directory.Delete(Path.Combine(uninstall, "posfornet"), true);
            string[] toRuntime = { "wizard", "click NextButton", "check checkBox1", "click NextButton" };
            Assert.Equal(new[] { "userControl31 next", "userControl31 next | " + Text("MessageBox", 2) },
                Driver(toRuntime.Concat(new[] { "click NextButton" }).ToArray()).Skip(3));
            // The 32-bit registry view counts too.
            SetValues(Path.Combine(dir, "reg", "LocalMachine", "software", "wow6432node", "microsoft", "windows", "currentversion", "uninstall", "pos"),
                "DisplayName", "Microsoft POS for .NET 1.14.1");
            // Adding only the wow6432node entry is enough for the same commands to get past
            // userControl31 to userControl41.
            Assert.Equal("userControl41 next", Driver(toRuntime).Last());
        }

        [Fact]
        public void Wizard_FolderChecksRejectOrAsk()
        {
            // Only lines carrying a message box are kept. Trace: the UNC path and "/" give text 3,
            // target with "%" gives text 4. dir already holds files, so it gives text 5. The
            // queued "No" keeps the wizard on userControl41, and the queued "Yes" moves it on to
            // userControl51.
            Assert.Equal(new[] { "userControl41 next | " + Text("MessageBox", 3), "userControl41 next | " + Text("MessageBox", 3), "userControl41 next | " + Text("MessageBox", 4),
                    "userControl41 next | " + Text("MessageBox", 5), "userControl51 next | " + Text("MessageBox", 5) },
                Driver("wizard", "click NextButton", "check checkBox1", "click NextButton",
                    @"text textBox1 \\server\share", "click NextButton", "text textBox1 /", "click NextButton", "text textBox1 " + target + "%", "click NextButton",
                    "text textBox1 " + dir, "answer No", "click NextButton", "answer Yes", "click NextButton").Where(line => line.Contains("|")));
        }

        [Fact]
        public void Wizard_CancelClosesWithoutInstalling()
        {
            // Cancel on the folder page closes the wizard before any step has run, so neither the
            // folder nor the key exists.
            Assert.Equal("closed", Driver("wizard", "click NextButton", "check checkBox1", "click NextButton", "click CancelButton").Last());
            Assert.False(Directory.Exists(target));
            Assert.Null(Values(app));
        }

        [Fact]
        public void SilentInstall_WithProgressInstallsIntoTheDefaultFolder()
        {
            // /s with no folder installs into the Setup.xml folder, which the constructor pointed
            // at target.
            Run("Setup.exe", "/s", "/p");
            AssertInstalled();
        }

        [Fact]
        public void Uninstall_SilentRemovesTheInstallAndServiceObjectEntries()
        {
            Run("Setup.exe", "/s");
            // SetValues replaces the key's whole values.xml. This leaves two FP-prefixed entries
            // pointing at target and one unrelated entry.
            SetValues(assemblies, "FPPosPrinter", target, "FPCashDrawer", target, "Other", "kept");
            Run("Setup.exe", "/u");
            AssertRemoved();
            // The check runs on the raw XML text, so no name or value containing "FP" may remain,
            // while the unrelated value must survive.
            Assert.DoesNotContain("FP", Values(assemblies));
            Assert.Contains("kept", Values(assemblies));
        }

        [Fact]
        public void Uninstall_WithUiAsksShowsProgressAndCloses()
        {
            Run("Setup.exe", "/s");
            // "answer Yes" queues the reply and prints an empty line. The uninstall line holds two
            // UIData texts joined by " | ", and button1 closes the form.
            Assert.Equal(new[] { "", Text("MessageBox", 13) + " | " + Text("MessageBox", 11), "closed" }, Driver("answer Yes", "uninstall t", "click button1"));
            AssertRemoved();
        }

        [Fact]
        public void Rollback_UndoesTheStepsUpToTheFailedOne()
        {
            // Step 2 fails: a file holds the shortcut folder's name. Step 1 is undone.
            Directory.CreateDirectory(Path.GetDirectoryName(menu));
            File.WriteAllText(menu, "");
            // Each failing step is reached by the last Next of Install, which lands on
            // userControl72 with that step's message text.
            Assert.Equal("userControl72 next | " + Text("MessageBox", 7), Install(target).Last());
            Assert.False(File.Exists(Path.Combine(target, "Setup.exe")));
            Assert.Null(Values(app));
            // Step 3 fails: a file holds the uninstall key's name. Steps 1 and 2 are undone.
            File.Delete(menu);
            // app, the uninstall key's folder, is now a file, so the key cannot be created.
            File.WriteAllText(app, "");
            Assert.Equal("userControl72 next | " + Text("MessageBox", 8), Install(target).Last());
            Assert.False(File.Exists(Path.Combine(target, "DorteTorPointOfServicePosPrinter.dll")));
            Assert.False(Directory.Exists(menu));
            // Step 1 fails: no media.
            Directory.Delete(Path.Combine(dir, "Media"), true);
            // With dir/Media gone, the first step fails before copying anything.
            Assert.Equal("userControl72 next | " + Text("MessageBox", 6), Install(target).Last());
        }

        [Fact]
        public void SetupXmlAndUIData_CarryEveryIndexTheFormsRead()
        {
            // The "data" command prints one space-separated line. Each expected entry must appear
            // exactly as written, so a count change on either side fails the test.
            string[] data = Driver("data")[0].Split(' ');
            foreach (string list in new[] { "RegistryMain=2", "RegistrySubName=5", "RegistrySubData=5", "ShortcutFile=2", "ShortcutName=2", "FPName=2", "SetupTool=2",
                "Form=1", "ListviewItem=14", "License=4", "UserControl=18", "ProgressBar=6", "Button=7", "MessageBox=16" })
            {
                Assert.Contains(list, data);
            }
        }

        /// <summary>
        /// Walks to the folder page, types folder, and clicks Next twice; the second click starts
        /// the install. The extra commands run afterwards, in the same driver process.
        /// </summary>
        string[] Install(string folder, params string[] more)
        {
            return Driver(new[] { "wizard", "click NextButton", "check checkBox1", "click NextButton", "text textBox1 " + folder, "click NextButton", "click NextButton" }
                .Concat(more).ToArray());
        }

        /// <summary>
        /// One file from a subfolder, one shortcut, and target as the whole text of an XML element
        /// in the app key's values.
        /// </summary>
        void AssertInstalled()
        {
            Assert.True(File.Exists(Path.Combine(target, "SetupTool", "FPDOTNETSetupTool.exe")));
            Assert.True(File.Exists(Path.Combine(menu, "Printer", "Printer Setup Tool.lnk")));
            Assert.Contains(">" + target + "<", Values(app));
        }

        void AssertRemoved()
        {
            Assert.False(Directory.Exists(target));
            Assert.False(Directory.Exists(menu));
            Assert.Null(Values(app));
        }

        /// <summary>
        /// Finds the element named tag plus index, e.g. MessageBox3. First throws if UIData.xml
        /// lacks it.
        /// </summary>
        static string Text(string tag, int index)
        {
            return (string)UI.Descendants(tag + index).First();
        }

        // Mono's file-backed registry: a folder per key, its values in values.xml.
        static void SetValues(string key, params string[] nameValue)
        {
            // The file is rewritten in full, so earlier values of the key are lost. Arguments are
            // name, value pairs: six arguments give three values, and an odd last argument is
            // dropped by the integer division.
            Directory.CreateDirectory(key);
            new XElement("values", Enumerable.Range(0, nameValue.Length / 2).Select(i =>
                new XElement("value", new XAttribute("name", nameValue[2 * i]), new XAttribute("type", "string"), nameValue[2 * i + 1]))).Save(Path.Combine(key, "values.xml"));
        }

        static string Values(string key)
        {
            string file = Path.Combine(key, "values.xml");
            // Null means the key folder has no values.xml, which is how the tests tell that a key
            // is gone.
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        string[] Driver(params string[] commands)
        {
            return Run("InstallerDriver.exe", commands);
        }

        string[] Run(string exe, params string[] args)
        {
            // Every argument is quoted and its backslashes doubled, so mono splits the string back
            // into the same words. For example, \\server\share keeps both leading backslashes.
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Join(" ", new[] { Path.Combine(dir, "host", "Media", exe) }.Concat(args).Select(a => "\"" + a.Replace("\\", "\\\\") + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.Combine(dir, "run"),
            };
            // MONO_IOMAP=all lets the Windows-style paths the installer uses resolve on this file
            // system.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Points mono's registry at dir/reg, the tree that SetValues and Values work on.
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(dir, "reg");
            using (Process process = Process.Start(start))
            {
                // Output is read asynchronously before waiting, so a full pipe cannot stall the
                // child.
                Task<string> output = process.StandardOutput.ReadToEndAsync();
                // After 60 seconds the child is killed, and the assert then fails with whatever it
                // printed.
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                }
                Assert.True(process.HasExited && process.ExitCode == 0, exe + " did not end: " + output.Result);
                // Trims the final newline before splitting, so N printed lines give N entries; no
                // output at all gives one empty string.
                return output.Result.TrimEnd('\n').Split('\n');
            }
        }
    }
}
