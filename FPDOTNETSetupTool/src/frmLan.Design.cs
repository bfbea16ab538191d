/*
 * Designer half of the LAN search dialog. It builds a single-selection, full-row details ListView
 * with IP and MAC columns, Search, OK and Cancel buttons, and a BackgroundWorker, then wires their
 * events to handlers in the other half of the class. The constructor there replaces these captions
 * with localized text. Layout is suspended while controls are configured and resumed once at the
 * end.
 */
namespace FPDOTNETSetupTool
{
    partial class frmLan
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLan));
            this.lstSearch = new System.Windows.Forms.ListView();
            this.IPaddress = new System.Windows.Forms.ColumnHeader();
            this.MACaddress = new System.Windows.Forms.ColumnHeader();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.bgwSearch = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // lstSearch
            // 
            this.lstSearch.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.IPaddress,
            this.MACaddress});
            this.lstSearch.FullRowSelect = true;
            this.lstSearch.GridLines = true;
            this.lstSearch.HideSelection = false;
            this.lstSearch.Location = new System.Drawing.Point(39, 49);
            this.lstSearch.MultiSelect = false;
            this.lstSearch.Name = "lstSearch";
            this.lstSearch.Size = new System.Drawing.Size(274, 199);
            this.lstSearch.TabIndex = 0;
            this.lstSearch.UseCompatibleStateImageBehavior = false;
            this.lstSearch.View = System.Windows.Forms.View.Details;
            this.lstSearch.SelectedIndexChanged += new System.EventHandler(this.lstSearch_SelectedIndexChanged);
            this.lstSearch.DoubleClick += new System.EventHandler(this.lstSearch_DoubleClick);
            // 
            // IPaddress
            // 
            this.IPaddress.Text = "IP address";
            this.IPaddress.Width = 130;
            // 
            // MACaddress
            // 
            this.MACaddress.Text = "MAC address";
            this.MACaddress.Width = 140;
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(208, 262);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 27);
            this.btnSearch.TabIndex = 1;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(208, 303);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 27);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(71, 303);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 27);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // bgwSearch
            // 
            this.bgwSearch.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwSearch_DoWork);
            this.bgwSearch.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwSearch_RunWorkerCompleted);
            // 
            // frmLan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(353, 357);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.lstSearch);
            this.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "frmLan";
            this.Text = "FP POS for .NET Setup Tool";
            this.Load += new System.EventHandler(this.frmLan_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView lstSearch;
        private System.Windows.Forms.ColumnHeader IPaddress;
        private System.Windows.Forms.ColumnHeader MACaddress;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.ComponentModel.BackgroundWorker bgwSearch;
    }
}
