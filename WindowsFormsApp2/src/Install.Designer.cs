namespace WindowsFormsApp2
{
    partial class Install
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.ServiceProcess.ServiceController serviceController1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button NextButton;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Button BackButton;
        private UserControl4 userControl41;
        private UserControl5 userControl51;
        private UserControl6 userControl61;
        private UserControl7 userControl71;
        private UserControl8 userControl42;
        private UserControl1 userControl11;
        private UserControl2 userControl21;
        private UserControl3 userControl31;
        private UserControl12 userControl72;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;


        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Install));
            this.serviceController1 = new System.ServiceProcess.ServiceController();
            this.listView1 = new System.Windows.Forms.ListView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.NextButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.BackButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.userControl11 = new WindowsFormsApp2.UserControl1();
            this.userControl21 = new WindowsFormsApp2.UserControl2();
            this.userControl31 = new WindowsFormsApp2.UserControl3();
            this.userControl41 = new WindowsFormsApp2.UserControl4();
            this.userControl42 = new WindowsFormsApp2.UserControl8();
            this.userControl51 = new WindowsFormsApp2.UserControl5();
            this.userControl61 = new WindowsFormsApp2.UserControl6();
            this.userControl71 = new WindowsFormsApp2.UserControl7();
            this.userControl72 = new WindowsFormsApp2.UserControl12();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.BackColor = System.Drawing.SystemColors.Control;
            this.listView1.BackgroundImage = global::Setup.Properties.Resources.グラデーション;
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView1.Enabled = false;
            this.listView1.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.listView1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 15);
            this.listView1.Margin = new System.Windows.Forms.Padding(4);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(220, 160);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // panel1
            // 
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.NextButton);
            this.panel1.Controls.Add(this.CancelButton);
            this.panel1.Controls.Add(this.BackButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 335);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(670, 75);
            this.panel1.TabIndex = 2;
            // 
            // NextButton
            // 
            this.NextButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.NextButton.Location = new System.Drawing.Point(536, 25);
            this.NextButton.Margin = new System.Windows.Forms.Padding(4);
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new System.Drawing.Size(100, 25);
            this.NextButton.TabIndex = 0;
            this.NextButton.Text = "次へ";
            this.NextButton.UseVisualStyleBackColor = true;
            this.NextButton.Click += new System.EventHandler(this.NextButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton.Location = new System.Drawing.Point(60, 25);
            this.CancelButton.Margin = new System.Windows.Forms.Padding(4);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(100, 25);
            this.CancelButton.TabIndex = 2;
            this.CancelButton.Text = "キャンセル";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // BackButton
            // 
            this.BackButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BackButton.Location = new System.Drawing.Point(270, 25);
            this.BackButton.Margin = new System.Windows.Forms.Padding(4);
            this.BackButton.Name = "BackButton";
            this.BackButton.Size = new System.Drawing.Size(100, 25);
            this.BackButton.TabIndex = 1;
            this.BackButton.Text = "戻る";
            this.BackButton.UseVisualStyleBackColor = true;
            this.BackButton.Click += new System.EventHandler(this.BackButton_Click);
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.Location = new System.Drawing.Point(220, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(1, 410);
            this.label1.TabIndex = 17;
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label2.Location = new System.Drawing.Point(220, 335);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(458, 1);
            this.label2.TabIndex = 19;
            // 
            // label3
            // 
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label3.Location = new System.Drawing.Point(0, 0);
            this.label3.Margin = new System.Windows.Forms.Padding(0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(678, 1);
            this.label3.TabIndex = 20;
            // 
            // userControl11
            // 
            this.userControl11.BackColor = System.Drawing.Color.White;
            this.userControl11.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.userControl11.Location = new System.Drawing.Point(220, 0);
            this.userControl11.Margin = new System.Windows.Forms.Padding(4);
            this.userControl11.Name = "userControl11";
            this.userControl11.Size = new System.Drawing.Size(451, 335);
            this.userControl11.TabIndex = 13;
            // 
            // userControl21
            // 
            this.userControl21.Location = new System.Drawing.Point(220, 0);
            this.userControl21.Margin = new System.Windows.Forms.Padding(4);
            this.userControl21.Name = "userControl21";
            this.userControl21.Size = new System.Drawing.Size(450, 334);
            this.userControl21.TabIndex = 14;
            // 
            // userControl31
            // 
            this.userControl31.Location = new System.Drawing.Point(220, 0);
            this.userControl31.Margin = new System.Windows.Forms.Padding(4);
            this.userControl31.Name = "userControl31";
            this.userControl31.Size = new System.Drawing.Size(450, 334);
            this.userControl31.TabIndex = 15;
            // 
            // userControl41
            // 
            this.userControl41.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.userControl41.Location = new System.Drawing.Point(220, 0);
            this.userControl41.Margin = new System.Windows.Forms.Padding(4);
            this.userControl41.Name = "userControl41";
            this.userControl41.Size = new System.Drawing.Size(450, 334);
            this.userControl41.TabIndex = 11;
            // 
            // userControl42
            // 
            this.userControl42.Location = new System.Drawing.Point(220, 0);
            this.userControl42.Margin = new System.Windows.Forms.Padding(4);
            this.userControl42.Name = "userControl42";
            this.userControl42.Size = new System.Drawing.Size(450, 334);
            this.userControl42.TabIndex = 12;
            // 
            // userControl51
            // 
            this.userControl51.Location = new System.Drawing.Point(220, 0);
            this.userControl51.Margin = new System.Windows.Forms.Padding(4);
            this.userControl51.Name = "userControl51";
            this.userControl51.Size = new System.Drawing.Size(450, 334);
            this.userControl51.TabIndex = 8;
            // 
            // userControl61
            // 
            this.userControl61.Location = new System.Drawing.Point(220, 0);
            this.userControl61.Margin = new System.Windows.Forms.Padding(4);
            this.userControl61.Name = "userControl61";
            this.userControl61.Size = new System.Drawing.Size(450, 334);
            this.userControl61.TabIndex = 9;
            // 
            // userControl71
            // 
            this.userControl71.Location = new System.Drawing.Point(220, 0);
            this.userControl71.Margin = new System.Windows.Forms.Padding(4);
            this.userControl71.Name = "userControl71";
            this.userControl71.Size = new System.Drawing.Size(450, 334);
            this.userControl71.TabIndex = 10;
            // 
            // userControl72
            // 
            this.userControl72.Location = new System.Drawing.Point(220, 0);
            this.userControl72.Margin = new System.Windows.Forms.Padding(4);
            this.userControl72.Name = "userControl72";
            this.userControl72.Size = new System.Drawing.Size(450, 334);
            this.userControl72.TabIndex = 16;
            // 
            // Install
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::Setup.Properties.Resources.グラデーション;
            this.ClientSize = new System.Drawing.Size(670, 410);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.userControl11);
            this.Controls.Add(this.userControl21);
            this.Controls.Add(this.userControl31);
            this.Controls.Add(this.userControl41);
            this.Controls.Add(this.userControl42);
            this.Controls.Add(this.userControl51);
            this.Controls.Add(this.userControl61);
            this.Controls.Add(this.userControl71);
            this.Controls.Add(this.userControl72);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("MS UI Gothic", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Install";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "OPOS.NET セットアップウィザード";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Install_FormClosing);
            this.Load += new System.EventHandler(this.Install_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
