/*
 * Runs the whole uninstall from the Load handler on the UI thread. It checks the environment,
 * confirms through Install and SetupXml's registry names that an installation is recorded, and
 * reads its folder. It then rolls back, removes registry values and the empty folder, and reports
 * through a label and progress bar. Texts come from UIData by index; without UI the form closes
 * itself, with UI it waits for the button.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WindowsFormsApp2
{
    /// <summary>
    /// Setup.exe /u: removes the installation recorded in the registry, taking away what a failed
    /// install's rollback takes (SilentInstall_Stop with step 3), the ControlAssemblies entries of the
    /// service objects (FPName) and the emptied install folder. With /t it asks first and shows its
    /// progress; otherwise it stays hidden and shows nothing.
    /// </summary>
    public class Uninstall : Form
    {
        private bool UninstallUIFlg;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label_comment;
        private System.Windows.Forms.Button button1;
        UIData ui = new UIData();
        SetupXml setup = new SetupXml();
        SilentInstall sins = new SilentInstall(false);
        Install ins = new Install();

        public Uninstall(bool Flg)
        {
            InitializeComponent();
            UninstallUIFlg = Flg;
        }

        private void Uninstall_Load(object sender, EventArgs e)
        {
            ins.File_Check();
            ins.OS_Check();
            ins.DoubleStart_Check();

            // The form stays hidden through the checks and the question, so a run without UI never
            // shows a window.
            this.Visible = false;
            this.Text = ui.Form[0];
            button1.Text = ui.Button[5];

            // A false result means nothing recorded to remove: a warning appears only with UI,
            // then the form closes.
            if (!ins.AppInstall_Conf(setup.RegistrySubData[0], setup.RegistrySubName[0], setup.RegistryMain[0] + @"\"))
            {
                if (UninstallUIFlg)
                {
                    MessageBox.Show(ui.MessageBox[10], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                Close();
                return;
            }
            // Without UI the && skips the question; any answer other than Yes cancels.
            if (UninstallUIFlg && MessageBox.Show(ui.MessageBox[11], ui.MessageBox[0], MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                Close();
                return;
            }

            // The install folder recorded by Install_Step3, as SilentInstall reads it for a reinstall.
            string InstallPath = ins.RegistryKey_GetValue(setup.RegistrySubName[2], setup.RegistryMain[0] + @"\" + setup.RegistryMain[1]);
            this.Visible = UninstallUIFlg;
            // DoEvents lets the window paint before the blocking steps. The Refresh calls repaint
            // the label and bar because the message loop does not run during those steps.
            Application.DoEvents();
            label_comment.Text = ui.MessageBox[12];
            progressBar1.Value = 0;
            label_comment.Refresh();
            progressBar1.Refresh();
            try
            {
                sins.SilentInstall_Stop(InstallPath, 3);
                progressBar1.Value = 50;
                progressBar1.Refresh();
                Thread.Sleep(500);
                foreach (string key in new string[] { setup.RegistryKey[2], setup.RegistryKey[3] })
                {
                    RegistryKey assemblies = Registry.LocalMachine.OpenSubKey(key, true);
                    // A key that does not exist is skipped.
                    if (assemblies != null)
                    {
                        foreach (string name in setup.FPName)
                        {
                            // Passing false makes an already absent value no error.
                            assemblies.DeleteValue(name, false);
                        }
                        assemblies.Close();
                    }
                }
                // The folder is removed only if it still exists and holds nothing, so any leftover
                // entry keeps it.
                if (Directory.Exists(InstallPath) && !Directory.EnumerateFileSystemEntries(InstallPath).Any())
                {
                    Directory.Delete(InstallPath);
                }
                label_comment.Text = ui.MessageBox[13];
            }
            catch
            {
                // Any exception ends the steps and shows the failure text instead. Work done
                // before it stays done, and the bar still goes to 100.
                label_comment.Text = ui.MessageBox[14];
            }
            progressBar1.Value = 100;
            label_comment.Refresh();
            progressBar1.Refresh();

            // With /t the window stays until Close is clicked; otherwise the form closes itself.
            if (UninstallUIFlg)
            {
                // The button starts disabled and is enabled only here, once all the work is
                // finished.
                button1.Enabled = true;
            }
            else
            {
                Close();
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            // The same icon as SilentInstall's.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SilentInstall));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label_comment = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(30, 50);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(300, 30);
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 0;
            // 
            // label_comment
            // 
            this.label_comment.BackColor = System.Drawing.Color.Transparent;
            this.label_comment.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_comment.Location = new System.Drawing.Point(30, 10);
            this.label_comment.Name = "label_comment";
            this.label_comment.Size = new System.Drawing.Size(300, 30);
            this.label_comment.TabIndex = 1;
            this.label_comment.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // button1
            // 
            this.button1.Enabled = false;
            this.button1.Location = new System.Drawing.Point(250, 90);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(80, 25);
            this.button1.TabIndex = 2;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Uninstall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackgroundImage = global::Setup.Properties.Resources.グラデーション;
            this.ClientSize = new System.Drawing.Size(384, 125);
            this.ControlBox = false;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label_comment);
            this.Controls.Add(this.progressBar1);
            this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Uninstall";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Uninstall";
            this.Load += new System.EventHandler(this.Uninstall_Load);
            this.ResumeLayout(false);
        }
    }
}
