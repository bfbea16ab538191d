/*
 * Runs a setup wizard in one form. The step index DisplayNum picks which of nine overlaid pages is
 * visible and which of seven side-list rows is bold, and NextButton_Click and BackButton_Click
 * move it, checking registry entries to skip or change pages. Page texts come from the UIData
 * strings and install settings from SetupXml, both created as fields before Install_Load runs its
 * file, OS and single-instance checks. Pressing Next on the confirm page calls Install_All, which
 * runs three steps in order on the UI thread: copy files, create Start-menu shortcuts, then write
 * a registry entry. If a step fails, Install_All rolls back through Install_Stop, passing the step
 * number so cleanup covers that step and the ones before it; its result, 1 or 0, chooses the final
 * page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Management;
using System.Threading;
using System.ServiceProcess;
using Microsoft.Win32;
using Setup.Properties;

namespace WindowsFormsApp2
{
    public partial class Install : Form
    {
        /// <summary>
        /// Indexed string tables for every visible text (Form, Button, License, UserControl,
        /// ListviewItem, MessageBox, ProgressBar); the index reads in this class assume each entry
        /// exists.
        /// </summary>
        private UIData ui = new UIData();
        /// <summary>
        /// Install settings: registry key names and values, shortcut names and targets, and the
        /// lists of files and folders removed on rollback.
        /// </summary>
        private SetupXml setup = new SetupXml();
        /// <summary>
        /// Static, so the named mutex object stays referenced for the life of the process;
        /// DoubleStart_Check assigns it.
        /// </summary>
        static Mutex mutex;
        /// <summary>
        /// Index of the current wizard step, 0 at start. Pages 0 to 4 match it, but after the
        /// install it stays at 5 while page 6 (the result) is shown, so NextButton_Click case 5
        /// handles the finish button.
        /// </summary>
        int DisplayNum;
        /// <summary>
        /// Result of Install_All: 1 after all three steps succeeded, 0 before the install or after
        /// a failed step; usercontrol_Display(6) picks the success or failure page from it.
        /// </summary>
        int InstallComplete;
        /// <summary>
        /// True when page 3 found an existing registry entry for this program; then the
        /// non-empty-folder prompt is skipped and a failed step shows a message instead of deleting
        /// anything.
        /// </summary>
        bool AlreadySaved;
        /// <summary>
        /// Target folder, read from the path text box when leaving page 3; Install_All and the
        /// finish step both use it.
        /// </summary>
        string InstallPath;
        /// <summary>
        /// Lists of named child controls found once in Install_Load; the code reads only element 0
        /// of each, so each named control must exist on its page.
        /// </summary>
        List<Control> userctrl11, userctrl12;
        List<Control> userctrl21, userctrl22, userctrl23, userctrl24;
        List<Control> userctrl31, userctrl32, userctrl33, userctrl34;
        List<Control> userctrl41, userctrl42, userctrl43, userctrl44;
        List<Control> userctrl45, userctrl46;
        List<Control> userctrl51, userctrl52, userctrl53;
        List<Control> userctrl61, userctrl62, userctrl63;
        List<Control> userctrl71, userctrl72, userctrl73;
        List<Control> userctrl74, userctrl75;

        public Install()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The three checks come before any UI setup because each can end the process with
        /// Environment.Exit; a second instance exits at the mutex check without showing anything.
        /// </summary>
        private void Install_Load(object sender, EventArgs e)
        {
            File_Check();
            OS_Check();
            DoubleStart_Check();

            MaximizeBox = false;
            MinimizeBox = false;

            Text = ui.Form[0];

            // One column as wide as the list, then seven blank rows; listview_Display fills their
            // text and indexes rows 0 to 6, so the row count must stay at seven.
            listView1.Columns.Add("項目", 220);
            string item0 = "";
            listView1.Items.Add(item0);
            string item1 = "";
            listView1.Items.Add(item1);
            string item2 = "";
            listView1.Items.Add(item2);
            string item3 = "";
            listView1.Items.Add(item3);
            string item4 = "";
            listView1.Items.Add(item4);
            string item5 = "";
            listView1.Items.Add(item5);
            string item6 = "";
            listView1.Items.Add(item6);
            listview_Display(DisplayNum);

            CancelButton.Text = ui.Button[0];
            BackButton.Text = ui.Button[1];
            NextButton.Text = ui.Button[2];

            // Step 0 has no previous page; ControlLight grays the text to match the disabled
            // state.
            BackButton.Enabled = false;
            BackButton.ForeColor = SystemColors.ControlLight;
            usercontrol_Display(DisplayNum);

            // Controls.Find with false searches only direct children and matches Name exactly; a
            // missing name gives an empty list, and the [0] reads below then throw.
            userctrl11 = new List<Control>(userControl11.Controls.Find("label_title", false));
            userctrl12 = new List<Control>(userControl11.Controls.Find("label_comment", false));

            userctrl21 = new List<Control>(userControl21.Controls.Find("label_title", false));
            userctrl22 = new List<Control>(userControl21.Controls.Find("label_comment", false));
            userctrl23 = new List<Control>(userControl21.Controls.Find("textBox1", false));
            userctrl24 = new List<Control>(userControl21.Controls.Find("checkBox1", false));

            userctrl31 = new List<Control>(userControl31.Controls.Find("label_title", false));
            userctrl32 = new List<Control>(userControl31.Controls.Find("label_comment1", false));
            userctrl33 = new List<Control>(userControl31.Controls.Find("linkLabel", false));
            userctrl34 = new List<Control>(userControl31.Controls.Find("label_comment2", false));

            userctrl41 = new List<Control>(userControl41.Controls.Find("label_title", false));
            userctrl42 = new List<Control>(userControl41.Controls.Find("label_comment", false));
            userctrl43 = new List<Control>(userControl41.Controls.Find("textBox1", false));
            userctrl44 = new List<Control>(userControl41.Controls.Find("button1", false));

            userctrl51 = new List<Control>(userControl51.Controls.Find("label_title", false));
            userctrl52 = new List<Control>(userControl51.Controls.Find("label_comment1", false));
            userctrl53 = new List<Control>(userControl51.Controls.Find("label_comment2", false));

            userctrl61 = new List<Control>(userControl61.Controls.Find("label_title", false));
            userctrl62 = new List<Control>(userControl61.Controls.Find("label_comment", false));
            userctrl63 = new List<Control>(userControl61.Controls.Find("progressBar1", false));

            userctrl71 = new List<Control>(userControl71.Controls.Find("label_title", false));
            userctrl72 = new List<Control>(userControl71.Controls.Find("label_comment", false));
            userctrl73 = new List<Control>(userControl71.Controls.Find("checkBox1", false));

            userctrl45 = new List<Control>(userControl42.Controls.Find("label_title", false));
            userctrl46 = new List<Control>(userControl42.Controls.Find("label_comment", false));

            userctrl74 = new List<Control>(userControl72.Controls.Find("label_title", false));
            userctrl75 = new List<Control>(userControl72.Controls.Find("label_comment", false));

            ((Label)userctrl11[0]).Text = ui.UserControl[0];
            ((Label)userctrl12[0]).Text = ui.UserControl[1];

            ((Label)userctrl21[0]).Text = ui.License[0];
            ((Label)userctrl22[0]).Text = ui.License[1];
            ((TextBox)userctrl23[0]).Text = ui.License[2];
            ((CheckBox)userctrl24[0]).Text = ui.License[3];
            ((CheckBox)userctrl24[0]).CheckedChanged += new EventHandler(UserControl2_CheckBox);

            ((Label)userctrl31[0]).Text = ui.UserControl[2];
            ((Label)userctrl32[0]).Text = ui.UserControl[3];
            ((LinkLabel)userctrl33[0]).Text = ui.UserControl[4];
            ((Label)userctrl34[0]).Text = ui.UserControl[5];

            ((Label)userctrl41[0]).Text = ui.UserControl[6];
            ((Label)userctrl42[0]).Text = ui.UserControl[7];
            ((TextBox)userctrl43[0]).Text = setup.RegistrySubData[2];
            ((Button)userctrl44[0]).Text = ui.Button[6];

            ((Label)userctrl51[0]).Text = ui.UserControl[8];
            ((Label)userctrl52[0]).Text = ui.UserControl[9];
            ((Label)userctrl61[0]).Text = ui.UserControl[11];

            ((Label)userctrl71[0]).Text = ui.UserControl[12];
            ((Label)userctrl72[0]).Text = ui.UserControl[13];
            ((CheckBox)userctrl73[0]).Text = ui.UserControl[14];

            ((Label)userctrl45[0]).Text = ui.UserControl[6];
            ((Label)userctrl46[0]).Text = ui.UserControl[15];

            ((Label)userctrl74[0]).Text = ui.UserControl[16];
            ((Label)userctrl75[0]).Text = ui.UserControl[17];
        }

        /// <summary>
        /// Relabels all seven rows for the given step: the current row takes its text from
        /// ListviewItem[i + 7] in bold, and the others take ListviewItem[i] in regular, so that
        /// table needs at least 14 entries. For step 3, row 3 shows entry 10 in bold, while rows
        /// 0-2 and 4-6 show entries 0-2 and 4-6.
        /// </summary>
        private void listview_Display(int DisplayNum)
        {
            for (int i = 0; i < 7; i++)
            {
                if (DisplayNum == i)
                {
                    listView1.Items[i].Text = ui.ListviewItem[i + 7];
                    listView1.Items[i].Font = new Font(listView1.Items[i].Font, FontStyle.Bold);
                }
                else
                {
                    listView1.Items[i].Text = ui.ListviewItem[i];
                    listView1.Items[i].Font = new Font(listView1.Items[i].Font, FontStyle.Regular);
                }
            }
        }

        /// <summary>
        /// Hides all nine pages, then shows one. The pages share position (220, 0), so exactly one
        /// is visible for steps 0 to 6 and none for any other value; steps 3 and 6 each choose
        /// between two pages.
        /// </summary>
        private void usercontrol_Display(int DisplayNum)
        {
            // Transparent lets the form's background image show through each page.
            userControl11.BackColor = Color.Transparent;
            userControl21.BackColor = Color.Transparent;
            userControl31.BackColor = Color.Transparent;
            userControl41.BackColor = Color.Transparent;
            userControl42.BackColor = Color.Transparent;
            userControl51.BackColor = Color.Transparent;
            userControl61.BackColor = Color.Transparent;
            userControl71.BackColor = Color.Transparent;
            userControl72.BackColor = Color.Transparent;

            userControl11.Visible = false;
            userControl21.Visible = false;
            userControl31.Visible = false;
            userControl41.Visible = false;
            userControl42.Visible = false;
            userControl51.Visible = false;
            userControl61.Visible = false;
            userControl71.Visible = false;
            userControl72.Visible = false;

            switch (DisplayNum)
            {
                case 0:
                    userControl11.Visible = true;
                    break;
                case 1:
                    userControl21.Visible = true;
                    break;
                case 2:
                    userControl31.Visible = true;
                    break;
                case 3:
                    // Tests whether Install_Step3 already ran by looking under RegistryMain[0] for
                    // a subkey whose value RegistrySubName[0] equals RegistrySubData[0], which is
                    // the pair that step writes. The trailing backslash is needed because
                    // AppInstall_Conf appends subkey names directly.
                    if (AppInstall_Conf(setup.RegistrySubData[0], setup.RegistrySubName[0], setup.RegistryMain[0] + "\\"))
                    {
                        userControl42.Visible = true;
                        AlreadySaved = true;
                        // Reopens the entry read-only to prefill the path box with the folder
                        // stored under RegistrySubName[2], which Install_Step3 sets to the install
                        // path.
                        RegistryKey Key = Registry.LocalMachine.OpenSubKey(setup.RegistryMain[0] + "\\" + setup.RegistryMain[1], false);
                        if (Key.GetValue(setup.RegistrySubName[2]) != null)
                        {
                            userControl41.textBox1.Text = Key.GetValue(setup.RegistrySubName[2]).ToString();
                        }
                    }
                    else
                    {
                        userControl41.Visible = true;
                        AlreadySaved = false;
                    }
                    break;
                case 4:
                    userControl51.Visible = true;
                    break;
                case 5:
                    userControl61.Visible = true;
                    break;
                case 6:
                    // Install_All sets this before usercontrol_Display is called with 6.
                    if (InstallComplete == 1)
                    {
                        userControl71.Visible = true;
                    }
                    else
                    {
                        userControl72.Visible = true;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Advances according to the current step. Each branch calls listview_Display and
        /// usercontrol_Display with the target step before storing it in DisplayNum, so the pages
        /// follow the argument, not the field.
        /// </summary>
        private void NextButton_Click(object sender, EventArgs e)
        {
            switch (DisplayNum)
            {
                case 0:
                    listview_Display(DisplayNum + 1);
                    usercontrol_Display(DisplayNum + 1);
                    BackButton.Enabled = true;
                    BackButton.ForeColor = SystemColors.ControlText;
                    // Leaving the welcome page, Next follows the license check box, so it stays
                    // disabled until the box is checked.
                    NextButton.Enabled = ((CheckBox)userctrl24[0]).Checked;
                    DisplayNum = 1;
                    break;
                case 1:
                    // Page 2 is skipped when any subkey under RegistryKey[0] or RegistryKey[1] has
                    // a DisplayName equal to this fixed name; otherwise page 2 is shown.
                    if (AppInstall_Conf("Microsoft POS for .NET 1.14.1", "DisplayName", setup.RegistryKey[0]) || AppInstall_Conf("Microsoft POS for .NET 1.14.1", "DisplayName", setup.RegistryKey[1]))
                    {
                        listview_Display(DisplayNum + 2);
                        usercontrol_Display(DisplayNum + 2);
                        DisplayNum = 3;
                    }
                    else
                    {
                        listview_Display(DisplayNum + 1);
                        usercontrol_Display(DisplayNum + 1);
                        DisplayNum = 2;
                    }
                    break;
                case 2:
                    // Page 2 lets the user go on only once that check passes; until then, Next
                    // shows a warning and stays on page 2.
                    if (AppInstall_Conf("Microsoft POS for .NET 1.14.1", "DisplayName", setup.RegistryKey[0]) || AppInstall_Conf("Microsoft POS for .NET 1.14.1", "DisplayName", setup.RegistryKey[1]))
                    {
                        listview_Display(DisplayNum + 1);
                        usercontrol_Display(DisplayNum + 1);
                        DisplayNum = 3;
                    }
                    else
                    {
                        MessageBox.Show(ui.MessageBox[2], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    break;
                case 3:
                    // The text box contents are taken as they are and checked in this order: UNC
                    // or drive-root path, then '%' characters, then the prompt for a non-empty
                    // folder.
                    InstallPath = userControl41.textBox1.Text;

                    if (!InstallPath_Check(InstallPath))
                    {
                        MessageBox.Show(ui.MessageBox[3], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else if (!FolderName_Check(InstallPath))
                    {
                        MessageBox.Show(ui.MessageBox[4], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else if (InstallPath == setup.RegistrySubData[2] || !Directory.Exists(InstallPath) || !Directory.EnumerateFileSystemEntries(InstallPath).Any() || AlreadySaved || MessageBox.Show(ui.MessageBox[5], ui.MessageBox[0], MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.No)
                    {
                        // Reached without a prompt when the path is the default
                        // RegistrySubData[2], does not exist, is empty, or this is a reinstall.
                        // Only when all of those fail does the Yes/No box appear, and any answer
                        // but No continues. Example: an existing, non-empty D:\Tools on a fresh
                        // install asks first.
                        listview_Display(DisplayNum + 1);
                        ((Label)userctrl53[0]).Text = ui.UserControl[10] + InstallPath;
                        usercontrol_Display(DisplayNum + 1);
                        // On the confirm page, Next becomes the install button (Button[3]).
                        NextButton.Text = ui.Button[3];
                        DisplayNum = 4;
                    }
                    break;
                case 4:
                    // The close box and all buttons are disabled before the install; Install_All
                    // runs on the UI thread and returns only after all three steps or a rollback.
                    ControlBox = false;
                    BackButton.Enabled = false;
                    NextButton.Enabled = false;
                    CancelButton.Enabled = false;
                    listview_Display(DisplayNum + 1);
                    ((Label)userctrl62[0]).Text = ui.ProgressBar[0];
                    usercontrol_Display(DisplayNum + 1);

                    InstallComplete = Install_All();
                    // DisplayNum becomes 5 while the page shown is 6; Cancel stays disabled,
                    // leaving Next (now Button[4]) and the close box as the ways out.
                    DisplayNum = 5;
                    listview_Display(DisplayNum + 1);
                    usercontrol_Display(DisplayNum + 1);

                    ControlBox = true;
                    NextButton.Enabled = true;
                    NextButton.Text = ui.Button[4];
                    break;
                case 5:
                    // Launches SetupTool[1] from the install folder only when the box is checked
                    // and that file exists; the form closes either way.
                    if (((CheckBox)userctrl73[0]).Checked)
                    {
                        string path = InstallPath + "\\" + setup.SetupTool[1];
                        if (File.Exists(path))
                        {
                            Process.Start(
                                new ProcessStartInfo()
                                {
                                    FileName = path,
                                });
                        }
                    }
                    Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Mirrors NextButton_Click for steps 1 to 4; any other step does nothing here.
        /// </summary>
        private void BackButton_Click(object sender, EventArgs e)
        {
            switch (DisplayNum)
            {
                case 1:
                    listview_Display(DisplayNum - 1);
                    usercontrol_Display(DisplayNum - 1);
                    BackButton.Enabled = false;
                    BackButton.ForeColor = SystemColors.ControlLight;
                    NextButton.Enabled = true;
                    DisplayNum = 0;
                    break;
                case 2:
                    listview_Display(DisplayNum - 1);
                    usercontrol_Display(DisplayNum - 1);
                    // Returning to the license page reapplies the check box gate on Next.
                    NextButton.Enabled = ((CheckBox)userctrl24[0]).Checked;
                    DisplayNum = 1;
                    break;
                case 3:
                    // Repeats the registry check so page 2 is skipped going back in the same case
                    // that Next skipped it.
                    if (AppInstall_Conf("Microsoft POS for .NET 1.14.1", "DisplayName", setup.RegistryKey[0]) || AppInstall_Conf("Microsoft POS for .NET 1.14.1", "DisplayName", setup.RegistryKey[1]))
                    {
                        listview_Display(DisplayNum - 2);
                        usercontrol_Display(DisplayNum - 2);
                        DisplayNum = 1;
                    }
                    else
                    {
                        listview_Display(DisplayNum - 1);
                        usercontrol_Display(DisplayNum - 1);
                        DisplayNum = 2;
                    }
                    break;
                case 4:
                    listview_Display(DisplayNum - 1);
                    usercontrol_Display(DisplayNum - 1);
                    // Restores the normal Next label that the confirm page replaced.
                    NextButton.Text = ui.Button[2];
                    DisplayNum = 3;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Close raises FormClosing, whose handler does nothing, so the window closes without
        /// confirmation.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Install_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        /// <summary>
        /// Wired in Install_Load to the license check box's CheckedChanged event.
        /// </summary>
        private void UserControl2_CheckBox(object sendar, EventArgs e)
        {
            NextButton.Enabled = ((CheckBox)userctrl24[0]).Checked;
        }

        /// <summary>
        /// Runs the three install steps in order, moving the progress bar through 0, 25, 50, 75 and
        /// 100 with a status text at each stage. Each step has its own catch: on a reinstall only
        /// Reinstall_Stop runs; otherwise a step-specific message is shown and Install_Stop gets
        /// step 1, 2 or 3. Returns 1 on success and 0 after any failure.
        /// </summary>
        public int Install_All()
        {
            // The UI thread is busy for the whole install, so each change is painted by explicit
            // Refresh calls, and the sleeps keep each stage on screen for a moment.
            listView1.Refresh();
            ((ProgressBar)userctrl63[0]).Value = 0;
            userControl61.Refresh();
            Thread.Sleep(1000);

            listView1.Refresh();
            ((Label)userctrl62[0]).Text = ui.ProgressBar[2];
            ((ProgressBar)userctrl63[0]).Value = 25;
            userControl61.Refresh();
            Thread.Sleep(500);

            try
            {
                Install_Step1(InstallPath);
            }
            catch
            {
                if (AlreadySaved)
                {
                    Reinstall_Stop();
                }
                else
                {
                    MessageBox.Show(ui.MessageBox[6], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Install_Stop(InstallPath, 1);
                }
                return 0;
            }

            listView1.Refresh();
            ((Label)userctrl62[0]).Text = ui.ProgressBar[3];
            ((ProgressBar)userctrl63[0]).Value = 50;
            userControl61.Refresh();
            Thread.Sleep(500);

            try
            {
                Install_Step2(InstallPath);
            }
            catch
            {
                if (AlreadySaved)
                {
                    Reinstall_Stop();
                }
                else
                {
                    MessageBox.Show(ui.MessageBox[7], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Install_Stop(InstallPath, 2);
                }
                return 0;
            }

            listView1.Refresh();
            ((Label)userctrl62[0]).Text = ui.ProgressBar[4];
            ((ProgressBar)userctrl63[0]).Value = 75;
            userControl61.Refresh();
            Thread.Sleep(500);

            try
            {
                Install_Step3(InstallPath);
            }
            catch
            {
                if (AlreadySaved)
                {
                    Reinstall_Stop();
                }
                else
                {
                    MessageBox.Show(ui.MessageBox[8], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Install_Stop(InstallPath, 3);
                }
                return 0;
            }

            listView1.Refresh();
            ((Label)userctrl62[0]).Text = ui.ProgressBar[1];
            ((ProgressBar)userctrl63[0]).Value = 100;
            userControl61.Refresh();
            Thread.Sleep(1000);
            return 1;
        }

        /// <summary>
        /// Copies the setup media recursively into path, overwriting files, then clears read-only
        /// flags. The source is "..\" plus the last folder name of the startup path, resolved
        /// against the current directory: started from C:\media\Setup with that as the working
        /// directory, it names C:\media\Setup itself.
        /// </summary>
        public void Install_Step1(string path)
        {
            string[] pathtype = Application.StartupPath.Split(Path.DirectorySeparatorChar);
            string source = "..\\" + pathtype[pathtype.Length - 1];
            Directory_Copy(source, path, true);
            DirectoryInfo dir = new DirectoryInfo(path);
            // File.Delete and Directory.Delete fail on read-only files, so clearing the flags here
            // lets Install_Stop remove the copies.
            RemoveReadonlyAttribute(dir);
        }

        /// <summary>
        /// Creates one shortcut per ShortcutFile entry in
        /// CommonPrograms\ShortcutRootFolder[0]\ShortcutFolder[0], naming each from ShortcutName at
        /// the same index, so ShortcutName needs at least as many entries. Both folders are created
        /// when missing, and any failure propagates to Install_All.
        /// </summary>
        public void Install_Step2(string path)
        {
            Array files = setup.ShortcutFile;
            string root = CommonPrograms + "\\" + setup.ShortcutRootFolder[0];
            if (!Directory.Exists(root))
            {
                Directory.CreateDirectory(root);
            }
            if (!Directory.Exists(root + "\\" + setup.ShortcutFolder[0]))
            {
                Directory.CreateDirectory(root + "\\" + setup.ShortcutFolder[0]);
            }

            for (int i = 0; i < files.Length; i++)
            {
                string targetFile = path + "\\" + setup.ShortcutFile[i];
                string shortcutFile = root + "\\" + setup.ShortcutFolder[0] + "\\" + setup.ShortcutName[i] + ".lnk";
                // The shell object (COM CLSID 72C24DD5-D70A-438B-8A42-98424B88AFB8 on Windows). If it cannot be
                // created, the exception propagates and Install_All rolls back with step 2.
                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutFile);
                shortcut.TargetPath = targetFile;
                if (i == 1)
                {
                    // Only the second shortcut gets a working directory: the SetupTool folder
                    // inside the install path.
                    shortcut.WorkingDirectory = path + "\\SetupTool";
                }
                // 1 is the normal-window style in the shell shortcut API, and ",0" takes the first
                // icon in the target file.
                shortcut.WindowStyle = 1;
                shortcut.IconLocation = targetFile + ",0";
                shortcut.Save();
                // Both COM objects are released on every pass because a new shell is created per
                // shortcut. The stand-in's objects are no COM objects.
                if (Marshal.IsComObject(shell))
                {
                    Marshal.FinalReleaseComObject(shortcut);
                    Marshal.FinalReleaseComObject(shell);
                }
            }
        }

        /// <summary>
        /// Creates or opens HKLM RegistryMain[0]\RegistryMain[1] and writes one value per
        /// RegistrySubName entry. Indexes 1 and 4 get the install path joined with their data,
        /// index 2 gets the install path alone (read back on page 3 of a later run), and the rest
        /// get their data unchanged. If HKLM cannot be written, the exception reaches Install_All.
        /// </summary>
        public void Install_Step3(string path)
        {
            RegistryKey SubKey = Registry.LocalMachine.CreateSubKey(setup.RegistryMain[0] + "\\" + setup.RegistryMain[1]);
            Array names = setup.RegistrySubName;
            for (int i = 0; i < names.Length; i++)
            {
                if (i == 1 || i == 4)
                {
                    SubKey.SetValue(setup.RegistrySubName[i], path + "\\" + setup.RegistrySubData[i]);
                }
                else if (i == 2)
                {
                    SubKey.SetValue(setup.RegistrySubName[i], path);
                }
                else
                {
                    SubKey.SetValue(setup.RegistrySubName[i], setup.RegistrySubData[i]);
                }
            }
            // DWORD flags set to 1; in a Windows uninstall entry, these names hide the Modify and
            // Repair actions.
            SubKey.SetValue("Nomodify", 1);
            SubKey.SetValue("Norepair", 1);
            SubKey.Close();
        }

        /// <summary>
        /// Rollback after a failed fresh install. It always deletes the listed uninstall files and
        /// folders, plus the three setup files, each only if present. From step 2 it also deletes
        /// the whole shortcut root folder, and from step 3 the registry key tree, where false means
        /// a missing key is not an error. The install folder itself stays.
        /// </summary>
        public void Install_Stop(string path, int step)
        {
            listView1.Refresh();
            ((Label)userctrl62[0]).Text = ui.ProgressBar[5];
            userControl61.Refresh();
            Thread.Sleep(500);

            foreach (string file in setup.UninstallFile)
            {
                string deltarget = path + "\\" + file;
                if (File.Exists(deltarget))
                {
                    File.Delete(deltarget);
                }
            }
            foreach (string folder in setup.UninstallFolder)
            {
                string deltarget = path + "\\" + folder;
                if (Directory.Exists(deltarget))
                {
                    Directory.Delete(deltarget, true);
                }
            }
            // Step 1 copies the whole startup folder, which File_Check requires to hold Setup.xml
            // and UIData.xml, so these files are removed from the target separately.
            if (File.Exists(path + "\\Setup.exe"))
            {
                File.Delete(path + "\\Setup.exe");
            }
            if (File.Exists(path + "\\Setup.xml"))
            {
                File.Delete(path + "\\Setup.xml");
            }
            if (File.Exists(path + "\\UIData.xml"))
            {
                File.Delete(path + "\\UIData.xml");
            }

            if (step >= 2)
            {
                string shortcut = CommonPrograms + "\\" + setup.ShortcutRootFolder[0];
                if (Directory.Exists(shortcut))
                {
                    Directory.Delete(shortcut, true);
                }
            }

            if (step >= 3)
            {
                Registry.LocalMachine.DeleteSubKeyTree(setup.RegistryMain[0] + "\\" + setup.RegistryMain[1], false);
            }

            listView1.Refresh();
            ((Label)userctrl62[0]).Text = ui.ProgressBar[1];
            ((ProgressBar)userctrl63[0]).Value = 100;
            userControl61.Refresh();
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Failure handling on a reinstall: shows a message and completes the progress display but
        /// deletes nothing, so the earlier registry entry stays, and files already overwritten by a
        /// partial copy stay overwritten.
        /// </summary>
        public void Reinstall_Stop()
        {
            MessageBox.Show(ui.MessageBox[9], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            listView1.Refresh();
            ((Label)userctrl62[0]).Text = ui.ProgressBar[5];
            userControl61.Refresh();
            Thread.Sleep(500);
            listView1.Refresh();
            ((Label)userctrl62[0]).Text = ui.ProgressBar[1];
            ((ProgressBar)userctrl63[0]).Value = 100;
            userControl61.Refresh();
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Copies the files of sourceDirName into destDirName, overwriting same-named files, and
        /// with copySubDirs recurses into each subfolder. It throws DirectoryNotFoundException when
        /// the source is missing; the destination is created if needed, and files there with other
        /// names are kept.
        /// </summary>
        public void Directory_Copy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }

            // Subfolders are listed before the target is created, so a target inside the source is
            // not copied into itself.
            DirectoryInfo[] dirs = dir.GetDirectories();

            Directory.CreateDirectory(destDirName);

            foreach (FileInfo file in dir.GetFiles())
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, true);
            }

            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    Directory_Copy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }

        /// <summary>
        /// True when some direct subkey of registryKey under HKLM has a value named Subkey whose
        /// text equals App exactly (ordinal, case-sensitive); stops at the first match. False when
        /// registryKey is absent or nothing matches. registryKey must end in a backslash because
        /// subkey paths are built by plain concatenation: "A\" + "B" gives "A\B".
        /// </summary>
        public bool AppInstall_Conf(string App, string Subkey, string registryKey)
        {
            bool confirm = false;
            RegistryKey installKey = Registry.LocalMachine.OpenSubKey(registryKey, false);

            if (installKey != null)
            {
                foreach (string z in installKey.GetSubKeyNames())
                {
                    RegistryKey tempkey = Registry.LocalMachine.OpenSubKey(registryKey + z, false);
                    if (tempkey.GetValue(Subkey) != null)
                    {
                        if (App == tempkey.GetValue(Subkey).ToString())
                        {
                            confirm = true;
                            break;
                        }
                    }
                }
                installKey.Close();
            }
            return confirm;
        }

        /// <summary>
        /// Returns the named value from an HKLM key as a string, or an empty string when the key or
        /// value is missing; a value that is not a string fails at the cast.
        /// </summary>
        public string RegistryKey_GetValue(string Subkey, string registryKey)
        {
            string RegistryValue = "";
            RegistryKey installKey = Registry.LocalMachine.OpenSubKey(registryKey);

            if (installKey != null)
            {
                if (installKey.GetValue(Subkey) != null)
                {
                    RegistryValue = (string)installKey.GetValue(Subkey);
                }
                installKey.Close();
            }
            return RegistryValue;
        }

        /// <summary>
        /// After a message, ends the process when Environment.OSVersion is below 6.3, unless the
        /// WMI Win32_OperatingSystem Caption contains "7". Example: version 6.1 with "7" in its
        /// caption continues, 6.0 without it exits, and 6.3 or 10.0 pass whatever the caption.
        /// </summary>
        public void OS_Check()
        {
            OperatingSystem OSVersion = Environment.OSVersion;
            string OSCaption = "";
            ManagementClass ComInfo = new ManagementClass("Win32_OperatingSystem");
            ManagementObjectCollection instanceCol = ComInfo.GetInstances();
            foreach (ManagementObject instance in instanceCol)
            {
                // With more than one instance, the last caption read is the one kept.
                OSCaption = instance["Caption"].ToString();
            }
            instanceCol.Dispose();
            ComInfo.Dispose();
            if (OSVersion.Version.Major < 6 || OSVersion.Version.Major == 6 && OSVersion.Version.Minor < 3)
            {
                if (!OSCaption.Contains("7"))
                {
                    MessageBox.Show(ui.MessageBox[1], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Environment.Exit(0);
                }
            }
        }

        /// <summary>
        /// Single-instance guard using a named mutex from the executable name without its
        /// extension, so Setup.exe gives "Setup". WaitOne(0) tries to take it without waiting; if
        /// another running instance holds it, this one exits silently. Nothing here releases the
        /// mutex, so it is held until the process ends.
        /// </summary>
        public void DoubleStart_Check()
        {
            string mutexName = Path.ChangeExtension(Path.GetFileName(Application.ExecutablePath), null);
            mutex = new Mutex(false, mutexName);

            if (!mutex.WaitOne(0, false))
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// The common Programs menu folder. Mono has none (GetFolderPath gives ""), so Windows' own is named,
        /// under the working directory; Mono maps the "\" joins of absolute paths only (MONO_IOMAP=all).
        /// </summary>
        public static string CommonPrograms
        {
            get
            {
                string programs = Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms);
                return programs != "" ? programs : Path.GetFullPath(@"C:\ProgramData\Microsoft\Windows\Start Menu\Programs");
            }
        }

        /// <summary>
        /// Exits before the wizard starts when Setup.xml or UIData.xml is missing from the startup
        /// folder; its messages are literal English text, not ui strings.
        /// </summary>
        public void File_Check()
        {
            string path = Application.StartupPath;

            if (!File.Exists(Path.Combine(path, "Setup.xml")))
            {
                MessageBox.Show("File (Setup.xml) is not found.", "Confirm", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                Environment.Exit(0);
            }
            if (!File.Exists(Path.Combine(path, "UIData.xml")))
            {
                MessageBox.Show("File (UIData.xml) is not found.", "Confirm", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Rejects UNC paths (two leading backslashes) and any path equal to a drive root exactly
        /// as GetLogicalDrives reports it, such as "C:\", using an ordinal, case-sensitive
        /// comparison. Anything else passes here, including an empty string.
        /// </summary>
        public bool InstallPath_Check(string path)
        {
            if (path.StartsWith("\\\\"))
            {
                return false;
            }
            else
            {
                foreach (string logicaldrive in Directory.GetLogicalDrives())
                {
                    if (logicaldrive == path)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// False for any path that contains a '%' character.
        /// </summary>
        public bool FolderName_Check(string path)
        {
            return !path.Contains("%");
        }

        /// <summary>
        /// Walks dirInfo and all its subfolders, and wherever ReadOnly is set, replaces the whole
        /// attribute set with Normal, so Hidden or System flags on those items are cleared too.
        /// Items without ReadOnly keep their attributes.
        /// </summary>
        public void RemoveReadonlyAttribute(DirectoryInfo dirInfo)
        {
            //ディレクトリの属性を削除
            if ((dirInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                dirInfo.Attributes = FileAttributes.Normal;
            }
            //ディレクトリ内のすべてのファイルとサブディレクトリに対し、再帰的に処理
            foreach (FileInfo fileInfo in dirInfo.GetFiles())
            {
                if ((fileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    fileInfo.Attributes = FileAttributes.Normal;
                }
            }
            foreach (DirectoryInfo subDirInfo in dirInfo.GetDirectories())
            {
                //再帰を使用して、サブディレクトリを処理する
                RemoveReadonlyAttribute(subDirInfo);
            }
        }
    }
}
