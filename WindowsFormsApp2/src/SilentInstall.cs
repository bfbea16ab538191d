/*
 * Runs the installation without user interaction, optionally showing a progress window. On Load it
 * runs the prerequisite checks of an Install instance, confirms that a required component is
 * registered in either registry view, and chooses the target folder: the one recorded in the
 * registry if a previous install is found, otherwise the default from Setup.xml. Once the folder
 * checks pass, SilentInstall_All runs three install steps in order. If a fresh install fails,
 * SilentInstall_Stop undoes the earlier steps. Every outcome ends by closing the form, which ends
 * Application.Run in Program.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace WindowsFormsApp2
{
    public class SilentInstall : Form
    {
        /// <summary>
        /// Set from the /p switch; decides whether the window is visible while the steps run.
        /// </summary>
        private bool ProgressBarFlg;
        /// <summary>
        /// True when Load found an existing install; a failed step then leaves its files in place
        /// instead of rolling back.
        /// </summary>
        private bool AlreadySaved;
        /// <summary>
        /// Target folder chosen in Load and shared with the step and rollback methods.
        /// </summary>
        private string InstallPath;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label_comment;
        /// <summary>
        /// All three are built when the form is constructed, each reading its XML file. The Install
        /// form is not shown here; only its check and step methods are called.
        /// </summary>
        UIData ui = new UIData();
        SetupXml setup = new SetupXml();
        Install ins = new Install();

        public SilentInstall(bool Flg)
        {
            InitializeComponent();
            ProgressBarFlg = Flg;
        }

        /// <summary>
        /// Without /p this hides the window again when it is shown.
        /// </summary>
        private void SilentInstall_Shown(object sender, EventArgs e)
        {
            // With /p, Mono raises Shown inside Load (see Application.DoEvents there); the window stays.
            this.Visible = ProgressBarFlg;
        }

        /// <summary>
        /// Each failed check shows one warning and falls through to Close, so the form never stays
        /// open after Load.
        /// </summary>
        private void SilentInstall_Load(object sender, EventArgs e)
        {
            // ファイル存在確認
            ins.File_Check();

            // OSバージョン確認
            ins.OS_Check();

            // プロセスの二重起動防止
            ins.DoubleStart_Check();

            // UIを表示しないように設定
            this.Visible = false;

            //背景ボタンを消す
            ControlBox = false;

            //タイトルバー文字列読込
            this.Text = ui.Form[0];

            //レジストリ(32bit・64bit)に必要なコンポーネントがインストールされているか確認
            if (!(ins.AppInstall_Conf("Microsoft POS for .NET 1.14.1", "DisplayName", setup.RegistryKey[0]) ||
                  ins.AppInstall_Conf("Microsoft POS for .NET 1.14.1", "DisplayName", setup.RegistryKey[1])))
            {
                MessageBox.Show(ui.MessageBox[15], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                //インストール済みかどうかの判定
                if (ins.AppInstall_Conf(setup.RegistrySubData[0], setup.RegistrySubName[0], setup.RegistryMain[0] + @"\"))
                {
                    //インストール先フォルダ(アンインストール)の取得
                    AlreadySaved = true;
                    // Same argument pattern as the prerequisite check: expected value, value name,
                    // key path. The recorded folder is read from value RegistrySubName[2] under
                    // RegistryMain[0]\RegistryMain[1].
                    InstallPath = ins.RegistryKey_GetValue(setup.RegistrySubName[2], setup.RegistryMain[0] + @"\" + setup.RegistryMain[1]);
                }
                else
                {
                    //既定のインストール先を設定
                    AlreadySaved = false;
                    // RegistrySubData[2] holds the default folder.
                    InstallPath = setup.RegistrySubData[2];
                }

                // Both path checks run before any install step.
                if (!ins.InstallPath_Check(InstallPath))
                {
                    MessageBox.Show(ui.MessageBox[3], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    if (!ins.FolderName_Check(InstallPath))
                    {
                        MessageBox.Show(ui.MessageBox[4], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // Both branches run the same steps; only visibility differs.
                        if (ProgressBarFlg)
                        {
                            this.Visible = true;
                            // Mono shows the window only once its queued messages are handled.
                            Application.DoEvents();
                            SilentInstall_All();
                        }
                        else
                        {
                            SilentInstall_All();
                        }
                    }
                }
            }

            Close();
        }

        /// <summary>
        /// Advances the bar through 0, 25, 50, 75 and 100 around the three steps. Refresh forces
        /// each change to paint at once, because this runs on the UI thread inside Load and no
        /// messages are processed between steps. The sleeps keep each stage on screen.
        /// </summary>
        public void SilentInstall_All()
        {
            label_comment.Text = ui.ProgressBar[0];
            progressBar1.Value = 0;
            label_comment.Refresh();
            progressBar1.Refresh();
            Thread.Sleep(1000);

            label_comment.Text = ui.ProgressBar[2];
            progressBar1.Value = 25;
            label_comment.Refresh();
            progressBar1.Refresh();
            Thread.Sleep(500);

            // インストール1
            try
            {
                ins.Install_Step1(InstallPath);
            }
            catch
            {
                // The bare catch treats any exception as failure. For an existing install only a
                // warning is shown, so its files are left alone; otherwise the step number tells
                // SilentInstall_Stop how much to undo.
                if (AlreadySaved)
                {
                    MessageBox.Show(ui.MessageBox[9], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(ui.MessageBox[6], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    SilentInstall_Stop(InstallPath, 1);
                }

                return;
            }

            label_comment.Text = ui.ProgressBar[3];
            progressBar1.Value = 50;
            label_comment.Refresh();
            progressBar1.Refresh();
            Thread.Sleep(500);

            // インストール2
            try
            {
                ins.Install_Step2(InstallPath);
            }
            catch
            {
                // Same handling as step 1, passing step 2 for the rollback.
                if (AlreadySaved)
                {
                    MessageBox.Show(ui.MessageBox[9], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(ui.MessageBox[7], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    SilentInstall_Stop(InstallPath, 2);
                }

                return;
            }

            label_comment.Text = ui.ProgressBar[4];
            progressBar1.Value = 75;
            label_comment.Refresh();
            progressBar1.Refresh();
            Thread.Sleep(500);

            // インストール3
            try
            {
                ins.Install_Step3(InstallPath);
            }
            catch
            {
                // Same handling again, passing step 3.
                if (AlreadySaved)
                {
                    MessageBox.Show(ui.MessageBox[9], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(ui.MessageBox[8], ui.MessageBox[0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    SilentInstall_Stop(InstallPath, 3);
                }

                return;
            }

            label_comment.Text = ui.ProgressBar[1];
            progressBar1.Value = 100;
            label_comment.Refresh();
            progressBar1.Refresh();
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Undoes work in proportion to step: listed files and folders and the three setup files
        /// always, the shortcut folder from step 2 up, and the registry subtree at step 3. For
        /// example, a failure in step 2 removes files and shortcuts but leaves the registry. The
        /// bar keeps its last value until the final 100.
        /// </summary>
        public void SilentInstall_Stop(string path, int step)
        {
            label_comment.Text = ui.ProgressBar[5];
            label_comment.Refresh();
            progressBar1.Refresh();
            Thread.Sleep(500);

            //ファイル削除
            foreach (string file in setup.UninstallFile)
            {
                string dele_data = path + @"\" + file;
                if (File.Exists(dele_data))
                {
                    File.Delete(dele_data);
                }
            }

            //フォルダ削除
            foreach (string folder in setup.UninstallFolder)
            {
                string dele_data = path + @"\" + folder;
                if (Directory.Exists(dele_data))
                {
                    // Recursive delete, so the folder's contents go too.
                    Directory.Delete(dele_data, true);
                }
            }
            if (File.Exists(path + @"\Setup.exe"))
            {
                File.Delete(path + @"\Setup.exe");
            }
            if (File.Exists(path + @"\Setup.xml"))
            {
                File.Delete(path + @"\Setup.xml");
            }
            if (File.Exists(path + @"\UIData.xml"))
            {
                File.Delete(path + @"\UIData.xml");
            }

            //ショートカット
            if ((step >= 2) && Directory.Exists(Install.CommonPrograms+"\\"+setup.ShortcutRootFolder[0]))
            {
                Directory.Delete(Install.CommonPrograms+"\\"+setup.ShortcutRootFolder[0], true);
            }

            //レジストリ削除
            if (step >= 3)
            {
                // Passing false means a missing subtree is not an error.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(setup.RegistryMain[0] + @"\" + setup.RegistryMain[1], false);
            }

            label_comment.Text = ui.ProgressBar[1];
            progressBar1.Value = 100;
            label_comment.Refresh();
            progressBar1.Refresh();
            Thread.Sleep(1000);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout; the Load and Shown handlers are attached at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SilentInstall));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label_comment = new System.Windows.Forms.Label();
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
            this.label_comment.Text = "\u3000準備中です。";
            this.label_comment.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // SilentInstall
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackgroundImage = global::Setup.Properties.Resources.グラデーション;
            this.ClientSize = new System.Drawing.Size(384, 111);
            this.Controls.Add(this.label_comment);
            this.Controls.Add(this.progressBar1);
            this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SilentInstall";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SilentInstall";
            this.Load += new System.EventHandler(this.SilentInstall_Load);
            this.Shown += new System.EventHandler(this.SilentInstall_Shown);
            this.ResumeLayout(false);
        }
    }
}
