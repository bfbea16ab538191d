/*
 * Opens as a modal dialog that lets the user pick a printer model and an interface for a new
 * device. On load it walks Data.Init_List up to the row with a null first field and fills both
 * drop-down lists from the Device rows it finds. On OK it maps the chosen texts to the model and
 * port keys stored in Init_List and checks the frmMain device counters against limits. It then
 * copies the matching rows, plus row 30, into XmlAccess.Edit_List and shows a frmSettingPrinter
 * dialog. It closes itself only if the static rtn_result is 1 after that dialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace FPDOTNETSetupTool
{
    /// <summary>
    /// Dialog for adding a printer: offers only the models and interfaces found among the Device
    /// rows of Data.Init_List, enforces per-interface device limits, then opens the settings
    /// screen.
    /// </summary>
    public class frmAdd : Form
    {
        /// <summary>
        /// Not created or read here; btnOK_Click only passes this list view and the two buttons
        /// below on to the settings screen.
        /// </summary>
        public ListView lstPrinter;
        public Button btnDelete;
        public Button btnChange;
        /// <summary>
        /// Static and read by btnOK_Click after the settings dialog returns; a value of 1 closes
        /// this form.
        /// </summary>
        public static int rtn_result;
        /// <summary>
        /// Per-interface device limits, parsed from Program.ui.MaxCnt in the constructor.
        /// </summary>
        int usb_max;
        int com_max;
        int lan_max;

        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Label lblPrinter;
        public ComboBox cmbPrinter;
        private Label lblIF;
        public ComboBox cmbIF;
        private Button btnCancel;
        private Button btnOK;

        public frmAdd()
        {
            // Must run first, because the lines after it set text on controls that
            // InitializeComponent creates.
            InitializeComponent();
            // Texts are taken from Program.ui by fixed index, so Title needs index 0, Label index
            // 2, Button index 11 and MaxCnt index 2.
            this.Text = Program.ui.Title[0];
            lblPrinter.Text = Program.ui.Label[1];
            lblIF.Text = Program.ui.Label[2];
            btnOK.Text = Program.ui.Button[10];
            btnCancel.Text = Program.ui.Button[11];
            // int.Parse throws if an entry is not a whole number, so MaxCnt must hold plain
            // integers for USB, COM and LAN in that order.
            usb_max = int.Parse(Program.ui.MaxCnt[0]);
            com_max = int.Parse(Program.ui.MaxCnt[1]);
            lan_max = int.Parse(Program.ui.MaxCnt[2]);
        }

        private void frmAdd_Load(object sender, EventArgs e)
        {
            // Flips the designer value, which is true by default, so the maximize box ends up
            // hidden.
            this.MaximizeBox = !this.MaximizeBox;
            // A fixed single border keeps the user from resizing the dialog.
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            // j is the bitmask of models already added, k the bitmask of interfaces already added,
            // and l the row index.
            int j, k, l;

            j = k = 0;
            l = 0;
            // The scan stops at the first row whose first field is null, so Init_List must end
            // with such a row.
            while (Data.Init_List[l][0].Item1 != null)
            {
                // A row counts only if its category is Device and its fourth field is named
                // PrinterName. The model key is in [3].Rest.Item1 and the interface key in
                // [4].Rest.Item1. For example, rows FP2100/USB, FP2000/USB and FP2100/LAN give the
                // printer list FP-2100 then FP-2000, and the interface list USB then LAN.
                if (Data.Init_List[l][0].Item3 == "Device" && Data.Init_List[l][3].Item6 == "PrinterName")
                {
                    //FP-2000
                    if (Data.Init_List[l][3].Rest.Item1 == "FP2000")
                    {
                        // j keeps one bit per model and k one bit per interface, so each combo
                        // item is added once. Items appear in the order their first row appears in
                        // Init_List.
                        if ((j & 0x01) == 0)
                        {
                            cmbPrinter.Items.Add(Program.ui.CmbItem[0]);
                            j |= 0x01;
                        }
                        //USB
                        if (Data.Init_List[l][4].Rest.Item1 == "USB")
                        {
                            // The interface is tested only inside a known model's branch, so an
                            // interface used only by other models never shows.
                            if ((k & 0x01) == 0)
                            {
                                cmbIF.Items.Add(Program.ui.CmbItem[4]);
                                k |= 0x01;
                            }
                        }
                        //SERIAL
                        else if (Data.Init_List[l][4].Rest.Item1 == "SERIAL")
                        {
                            // Here 0x10 and 0x010 in the other branches are the same bit, so
                            // SERIAL is added once across all models.
                            if ((k & 0x10) == 0)
                            {
                                cmbIF.Items.Add(Program.ui.CmbItem[5]);
                                k |= 0x10;
                            }
                        }
                        //LAN
                        else if (Data.Init_List[l][4].Rest.Item1 == "LAN")
                        {
                            if ((k & 0x100) == 0)
                            {
                                cmbIF.Items.Add(Program.ui.CmbItem[6]);
                                k |= 0x100;
                            }
                        }
                    }
                    //FP-2100
                    else if (Data.Init_List[l][3].Rest.Item1 == "FP2100")
                    {
                        if ((j & 0x10) == 0)
                        {
                            cmbPrinter.Items.Add(Program.ui.CmbItem[1]);
                            j |= 0x10;
                        }
                        //USB
                        if (Data.Init_List[l][4].Rest.Item1 == "USB")
                        {
                            if ((k & 0x01) == 0)
                            {
                                cmbIF.Items.Add(Program.ui.CmbItem[4]);
                                k |= 0x01;
                            }
                        }
                        //SERIAL
                        else if (Data.Init_List[l][4].Rest.Item1 == "SERIAL")
                        {
                            if ((k & 0x010) == 0)
                            {
                                cmbIF.Items.Add(Program.ui.CmbItem[5]);
                                k |= 0x010;
                            }
                        }
                        //LAN
                        else if (Data.Init_List[l][4].Rest.Item1 == "LAN")
                        {
                            if ((k & 0x100) == 0)
                            {
                                cmbIF.Items.Add(Program.ui.CmbItem[6]);
                                k |= 0x100;
                            }
                        }
                    }
                    //FP-2200
                    else if (Data.Init_List[l][3].Rest.Item1 == "FP2200")
                    {
                        if ((j & 0x100) == 0)
                        {
                            cmbPrinter.Items.Add(Program.ui.CmbItem[2]);
                            j |= 0x100;
                        }
                        //USB
                        if (Data.Init_List[l][4].Rest.Item1 == "USB")
                        {
                            if ((k & 0x01) == 0)
                            {
                                cmbIF.Items.Add(Program.ui.CmbItem[4]);
                                k |= 0x01;
                            }
                        }
                        //SERIAL
                        else if (Data.Init_List[l][4].Rest.Item1 == "SERIAL")
                        {
                            if ((k & 0x10) == 0)
                            {
                                cmbIF.Items.Add(Program.ui.CmbItem[5]);
                                k |= 0x10;
                            }
                        }
                        //LAN
                        else if (Data.Init_List[l][4].Rest.Item1 == "LAN")
                        {
                            if ((k & 0x100) == 0)
                            {
                                cmbIF.Items.Add(Program.ui.CmbItem[6]);
                                k |= 0x100;
                            }
                        }
                    }
                    //FP-2000L
                    else if (Data.Init_List[l][3].Rest.Item1 == "FP2000L")
                    {
                        if ((j & 0x1000) == 0)
                        {
                            cmbPrinter.Items.Add(Program.ui.CmbItem[3]);
                            j |= 0x1000;
                        }
                        //USB
                        if (Data.Init_List[l][4].Rest.Item1 == "USB")
                        {
                            if ((k & 0x01) == 0)
                            {
                                cmbIF.Items.Add(Program.ui.CmbItem[4]);
                                k |= 0x01;
                            }
                        }
                        //SERIAL
                        else if (Data.Init_List[l][4].Rest.Item1 == "SERIAL")
                        {
                            if ((k & 0x010) == 0)
                            {
                                cmbIF.Items.Add(Program.ui.CmbItem[5]);
                                k |= 0x010;
                            }
                        }
                        //LAN
                        else if (Data.Init_List[l][4].Rest.Item1 == "LAN")
                        {
                            if ((k & 0x100) == 0)
                            {
                                cmbIF.Items.Add(Program.ui.CmbItem[6]);
                                k |= 0x100;
                            }
                        }
                    }
                }
                // Advances on every row, matched or not, so the scan always moves toward the
                // terminating row.
                l++;
            }

            // Both combos need at least one item here, so Init_List must hold a matching Device
            // row for a known model and interface.
            cmbPrinter.SelectedIndex = 0;
            // Index 0 picks the first item in scan order.
            cmbIF.SelectedIndex = 0;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without touching Edit_List or rtn_result.
            Close();
        }

        /// <summary>
        /// Validates the selection, prepares Edit_List for the chosen model and interface, then
        /// opens the settings screen modally.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            int i, j;
            string type = "";
            string port = "";
            string disp;

            //プリンタ機種取得
            if (cmbPrinter.Text == "FP-2000")
            {
                // Maps display text to the stored key by dropping the hyphen, so CmbItem[0] to [2]
                // must read FP-2000, FP-2100 and FP-2200 exactly.
                type = "FP2000";
            }
            else if (cmbPrinter.Text == "FP-2100")
            {
                type = "FP2100";
            }
            else if (cmbPrinter.Text == "FP-2200")
            {
                type = "FP2200";
            }
            else
            {
                // Any other text, an empty one included, falls through to FP2000L.
                type = "FP2000L";
            }
            //通信方式取得
            if (cmbIF.Text == "COM")
            {
                // The user sees COM, but the rows store SERIAL.
                port = "SERIAL";
            }
            else
            {
                // USB and LAN are used as they stand, so those item texts must equal the stored
                // interface keys or no row will match.
                port = cmbIF.Text;
            }

            // An empty string means no limit was reached.
            disp = "";
            //USB機器数チェック
            if ((frmMain.total_usb_cnt >= usb_max) && (cmbIF.Text == "USB"))
            {
                // For example, with usb_max at 2 and total_usb_cnt at 2, choosing USB is refused.
                disp = "2 USB ";
            }
            //COM機器数チェック
            else if ((frmMain.total_com_cnt >= 2) && (cmbIF.Text == "COM"))
            {
                // COM is refused once two COM devices exist.
                disp = "2 COM ";
            }
            //LAN機器数チェック
            else if ((frmMain.total_lan_cnt >= 255) && (cmbIF.Text == "LAN"))
            {
                // LAN is refused once 255 LAN devices exist.
                disp = "255 LAN ";
            }

            // Returning here leaves Edit_List and the dialog as they were, so the user can pick
            // again.
            if (disp != "")
            {
                // The count and interface text are put in front of message 5 of Data.msg.
                MessageBox.Show(disp + Data.msg[5, 0], Program.ui.Title[0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // i walks the rows and j counts the matches copied so far.
            i = j = 0;
            // Cleared first so the settings screen sees only the rows for this selection.
            XmlAccess.Edit_List.Clear();
            // Copies at most two rows matching both model and port. It stops after the second.
            while (Data.Init_List[i][0].Item1 != null)
            {
                // Unlike the load scan, PrinterName is not checked here; the category, model key
                // and port key must all match.
                if ((Data.Init_List[i][0].Item3 == "Device")
                    && (type == Data.Init_List[i][3].Rest.Item1)
                    && (port == Data.Init_List[i][4].Rest.Item1))
                {
                    // A new list is made for each row, and the tuples are value types, so later
                    // edits to Edit_List leave Init_List unchanged.
                    XmlAccess.Edit_List.Add(new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[i]));
                    j++;
                    // j reaches 2 on the second match, which ends the scan.
                    if (j > 1)
                        break;
                }
                i++;
            }
            // Row 30 is always appended after the matched rows, whatever the selection, so
            // Init_List needs at least 31 rows.
            XmlAccess.Edit_List.Add(new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[30]));

            // A new settings form is made for each OK press.
            frmSettingPrinter frm = new frmSettingPrinter();
            // Hands over the main form's list and buttons, so the settings screen works on those
            // same controls.
            frm.lstPrinter = lstPrinter;
            frm.btnDelete = btnDelete;
            frm.btnChange = btnChange;
            frm.StartPosition = FormStartPosition.CenterParent;
            // Set just before the settings dialog opens.
            Data.acc = 2;
            // ShowDialog blocks until the settings screen closes, so rtn_result below is read only
            // after it is done.
            frm.ShowDialog();
            // Only a result of 1 closes this dialog. Any other value keeps it open for another
            // choice.
            if (rtn_result == 1)
            {
                // Closing here returns control to whatever opened this dialog.
                this.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal: owned components first, then the base form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the six controls, sets their layout, and wires Load and both Click handlers; the
        /// constructor relies on it having run before setting texts.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAdd));
            this.lblPrinter = new Label();
            this.cmbPrinter = new ComboBox();
            this.lblIF = new Label();
            this.cmbIF = new ComboBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            //
            // lblPrinter
            //
            this.lblPrinter.AutoSize = true;
            this.lblPrinter.Font = new Font("MS UI Gothic", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.lblPrinter.Location = new Point(59, 48);
            this.lblPrinter.Margin = new Padding(4, 0, 4, 0);
            this.lblPrinter.Name = "lblPrinter";
            this.lblPrinter.Size = new Size(50, 15);
            this.lblPrinter.TabIndex = 0;
            this.lblPrinter.Text = "Printer";
            //
            // cmbPrinter
            //
            this.cmbPrinter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPrinter.Font = new Font("MS UI Gothic", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.cmbPrinter.FormattingEnabled = true;
            this.cmbPrinter.Location = new Point(122, 45);
            this.cmbPrinter.Margin = new Padding(4);
            this.cmbPrinter.Name = "cmbPrinter";
            this.cmbPrinter.Size = new Size(262, 23);
            this.cmbPrinter.TabIndex = 0;
            //
            // lblIF
            //
            this.lblIF.AutoSize = true;
            this.lblIF.Font = new Font("MS UI Gothic", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.lblIF.Location = new Point(59, 107);
            this.lblIF.Margin = new Padding(4, 0, 4, 0);
            this.lblIF.Name = "lblIF";
            this.lblIF.Size = new Size(27, 15);
            this.lblIF.TabIndex = 2;
            this.lblIF.Text = "I/F";
            //
            // cmbIF
            //
            this.cmbIF.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbIF.Font = new Font("MS UI Gothic", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.cmbIF.FormattingEnabled = true;
            this.cmbIF.Location = new Point(122, 104);
            this.cmbIF.Margin = new Padding(4);
            this.cmbIF.Name = "cmbIF";
            this.cmbIF.Size = new Size(262, 23);
            this.cmbIF.TabIndex = 1;
            //
            // btnOK
            //
            this.btnOK.Font = new Font("MS UI Gothic", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnOK.Location = new Point(39, 169);
            this.btnOK.Margin = new Padding(5);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(133, 36);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.Font = new Font("MS UI Gothic", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.btnCancel.Location = new Point(271, 169);
            this.btnCancel.Margin = new Padding(5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(133, 36);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            //
            // frmAdd
            //
            this.AutoScaleDimensions = new SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(438, 236);
            this.Controls.Add(this.lblPrinter);
            this.Controls.Add(this.cmbPrinter);
            this.Controls.Add(this.lblIF);
            this.Controls.Add(this.cmbIF);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Font = new Font("MS UI Gothic", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(4);
            this.Name = "frmAdd";
            this.Text = "FP POS for .NET Setup Tool";
            this.Load += new EventHandler(this.frmAdd_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
