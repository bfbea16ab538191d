namespace WindowsFormsApp2
{
    partial class UserControl5
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label_title;
        private System.Windows.Forms.Label label_comment1;
        private System.Windows.Forms.Label label_comment2;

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

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.label_title = new System.Windows.Forms.Label();
            this.label_comment1 = new System.Windows.Forms.Label();
            this.label_comment2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_title
            // 
            this.label_title.Font = new System.Drawing.Font("MS UI Gothic", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_title.Location = new System.Drawing.Point(20, 20);
            this.label_title.Name = "label_title";
            this.label_title.Size = new System.Drawing.Size(410, 30);
            this.label_title.TabIndex = 0;
            // 
            // label_comment1
            // 
            this.label_comment1.Location = new System.Drawing.Point(20, 70);
            this.label_comment1.Name = "label_comment1";
            this.label_comment1.Size = new System.Drawing.Size(410, 60);
            this.label_comment1.TabIndex = 1;
            // 
            // label_comment2
            // 
            this.label_comment2.Location = new System.Drawing.Point(20, 140);
            this.label_comment2.Name = "label_comment2";
            this.label_comment2.Size = new System.Drawing.Size(410, 100);
            this.label_comment2.TabIndex = 2;
            // 
            // UserControl5
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_comment2);
            this.Controls.Add(this.label_comment1);
            this.Controls.Add(this.label_title);
            this.Name = "UserControl5";
            this.Size = new System.Drawing.Size(450, 334);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
