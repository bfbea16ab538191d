/*
 * Shows the registered printers and cash drawers from XmlAccess.Reg_List and starts adding,
 * changing or deleting them. ListLoad pairs each printer device with a drawer device that has the
 * same model and path into one row. FindDevices maps the selected row back to Reg_List indexes.
 * Those indexes drive the Edit_List built for frmSettingPrinter and the removals saved by XmlSave.
 * Every dialog or deletion ends with ListLoad, so the rows and the interface counts follow
 * Reg_List.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FPDOTNETSetupTool
{
    /// <summary>
    /// First form: the registered printers, one row per printer and its drawer on the same path
    /// (columns as frmSettingPrinter.listViewChg fills them), and Add, Change and Delete.
    /// </summary>
    public class frmMain : Form
    {
        /// <summary>
        /// Rows per interface, which frmAdd checks against its limits.
        /// </summary>
        public static int total_usb_cnt;
        public static int total_com_cnt;
        public static int total_lan_cnt;

        private Label lblPrinter;
        public ListView lstPrinter;
        private Button btnAdd;
        public Button btnChange;
        public Button btnDelete;
        private Button btnClose;

        public frmMain()
        {
            lblPrinter = new Label { Location = new Point(12, 12), AutoSize = true, Text = Program.ui.Label[0] };
            lstPrinter = new ListView { Location = new Point(12, 36), Size = new Size(600, 220), View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
            for (int i = 0; i < 5; i++)
            {
                lstPrinter.Columns.Add(Program.ui.ListItem[i], 118);
            }
            btnAdd = new Button { Location = new Point(12, 270), Size = new Size(110, 30), Text = Program.ui.Button[0] };
            btnChange = new Button { Location = new Point(132, 270), Size = new Size(110, 30), Text = Program.ui.Button[1], Enabled = false };
            btnDelete = new Button { Location = new Point(252, 270), Size = new Size(110, 30), Text = Program.ui.Button[2], Enabled = false };
            btnClose = new Button { Location = new Point(502, 270), Size = new Size(110, 30), Text = Program.ui.Button[3] };
            btnAdd.Click += btnAdd_Click;
            btnChange.Click += btnChange_Click;
            btnDelete.Click += btnDelete_Click;
            btnClose.Click += (s, e) => Close();
            // Change and Delete need a selected row, because FindDevices reads SelectedItems[0].
            lstPrinter.SelectedIndexChanged += (s, e) => btnChange.Enabled = btnDelete.Enabled = lstPrinter.SelectedItems.Count != 0;
            Controls.AddRange(new Control[] { lblPrinter, lstPrinter, btnAdd, btnChange, btnDelete, btnClose });
            ClientSize = new Size(624, 312);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = Program.ui.Title[0];
            ListLoad();
        }

        /// <summary>
        /// Fills the list from XmlAccess.Reg_List and counts the rows per interface.
        /// </summary>
        private void ListLoad()
        {
            lstPrinter.Items.Clear();
            total_usb_cnt = total_com_cnt = total_lan_cnt = 0;
            // kind is set by the latest ServiceObject block, so each Device block after it is
            // taken as a printer or a drawer device. It stays -1 under any other service object,
            // and those devices are skipped.
            int kind = -1;
            // Reg_List ends with the terminator block, whose first Item1 is null. The loop runs
            // until it reaches that block.
            for (int i = 0; XmlAccess.Reg_List[i][0].Item1 != null; i++)
            {
                var block = XmlAccess.Reg_List[i];
                if (block[0].Item2 == "ServiceObject")
                {
                    kind = block[0].Item4 == "FPPosPrinter" ? Data.POSPRINTER : block[0].Item4 == "FPCashDrawer" ? Data.CASHDRAWER : -1;
                }
                else if (kind != -1 && block[0].Item3 == "Device" && block[3].Item6 == "PrinterName")
                {
                    // The first two characters of the model name are dropped, so "FP2100" is shown
                    // as "FP-2100".
                    string model = "FP-" + block[3].Rest.Item1.Substring(2);
                    ListViewItem row = null;
                    foreach (ListViewItem item in lstPrinter.Items)
                    {
                        // A device joins an existing row only if the model and path match and the
                        // row's column for its kind is still empty. A second printer on the same
                        // path therefore opens a new row.
                        if (item.SubItems[0].Text == model && item.SubItems[1].Text == block[0].Item5 && item.SubItems[3 + kind].Text == "")
                        {
                            row = item;
                            break;
                        }
                    }
                    if (row == null)
                    {
                        row = lstPrinter.Items.Add(model);
                        row.SubItems.Add(block[0].Item5);
                        // The third column is read from a different block index for each kind: 34
                        // for a printer, 18 for a drawer.
                        row.SubItems.Add(block[kind == Data.POSPRINTER ? 34 : 18].Rest.Item1);
                        row.SubItems.Add("");
                        row.SubItems.Add("");
                        // Rows are counted only when they are created, so a printer and drawer
                        // pair counts once against frmAdd's limits. Any interface other than USB
                        // or SERIAL counts as LAN.
                        if (block[4].Rest.Item1 == "USB") total_usb_cnt++;
                        else if (block[4].Rest.Item1 == "SERIAL") total_com_cnt++;
                        else total_lan_cnt++;
                    }
                    // Column 3 + kind holds the device's logical name from block[1].Item6.
                    row.SubItems[3 + kind].Text = block[1].Item6;
                }
            }
            // Clearing the items drops the selection, so the buttons are switched off to match.
            btnChange.Enabled = btnDelete.Enabled = false;
        }

        /// <summary>
        /// Reg_List index of the selected row's printer ([0]) and drawer ([1]) device, 0 where the
        /// row has none.
        /// </summary>
        private int[] FindDevices()
        {
            ListViewItem row = lstPrinter.SelectedItems[0];
            // The default 0 means "none", because index 0 is the root block and never a device.
            int[] found = new int[2];
            int kind = -1;
            for (int i = 0; XmlAccess.Reg_List[i][0].Item1 != null; i++)
            {
                var block = XmlAccess.Reg_List[i];
                if (block[0].Item2 == "ServiceObject")
                {
                    kind = block[0].Item4 == "FPPosPrinter" ? Data.POSPRINTER : block[0].Item4 == "FPCashDrawer" ? Data.CASHDRAWER : -1;
                }
                else if (kind != -1 && block[0].Item3 == "Device" && block[3].Item6 == "PrinterName"
                    && "FP-" + block[3].Rest.Item1.Substring(2) == row.SubItems[0].Text && block[0].Item5 == row.SubItems[1].Text
                    && block[1].Item6 != "" && block[1].Item6 == row.SubItems[3 + kind].Text)
                {
                    found[kind] = i;
                }
            }
            return found;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            frmAdd frm = new frmAdd();
            // The dialog is given the list and buttons so it can work on the same controls. The
            // ListLoad afterwards rebuilds the rows from Reg_List.
            frm.lstPrinter = lstPrinter;
            frm.btnDelete = btnDelete;
            frm.btnChange = btnChange;
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.ShowDialog(this);
            ListLoad();
        }

        /// <summary>
        /// Edits the selected row: Edit_List holds its printer and drawer device, and for a device
        /// the row lacks the default block of its model and interface with no logical name.
        /// </summary>
        private void btnChange_Click(object sender, EventArgs e)
        {
            int[] found = FindDevices();
            var known = XmlAccess.Reg_List[found[0] != 0 ? found[0] : found[1]];
            XmlAccess.Edit_List.Clear();
            for (int i = 0; Data.Init_List[i][0].Item1 != null; i++)
            {
                // Default blocks are matched by model ([3]) and interface ([4]) only. Printer
                // devices come before drawer devices in Init_List, so the first match fills slot 0
                // (printer) and the second fills slot 1 (drawer).
                if (Data.Init_List[i][0].Item3 == "Device" && Data.Init_List[i][3].Rest.Item1 == known[3].Rest.Item1
                    && Data.Init_List[i][4].Rest.Item1 == known[4].Rest.Item1)
                {
                    // found[Edit_List.Count] selects the printer index for the first block and the
                    // drawer index for the second.
                    var block = new List<(string, string, string, string, string, string, string, string, string, string)>(
                        found[XmlAccess.Edit_List.Count] != 0 ? XmlAccess.Reg_List[found[XmlAccess.Edit_List.Count]] : Data.Init_List[i]);
                    if (found[XmlAccess.Edit_List.Count] == 0)
                    {
                        // The tuple is a value type, so it is copied, changed and stored back. The
                        // cleared name marks the device as not registered.
                        var name = block[1];
                        name.Item6 = "";
                        block[1] = name;
                    }
                    XmlAccess.Edit_List.Add(block);
                    if (XmlAccess.Edit_List.Count > 1)
                        break;
                }
            }
            // Edit_List ends with the terminator copied from Init_List[30], like every other list.
            XmlAccess.Edit_List.Add(new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[30]));
            Data.posprinter_regno = found[0];
            Data.cashdrawer_regno = found[1];

            frmSettingPrinter frm = new frmSettingPrinter();
            frm.lstPrinter = lstPrinter;
            frm.btnDelete = btnDelete;
            frm.btnChange = btnChange;
            frm.StartPosition = FormStartPosition.CenterParent;
            // acc is set before the dialog opens, so frmSettingPrinter starts in change mode.
            Data.acc = Data.DISP_CHANGE;
            frm.ShowDialog(this);
            ListLoad();
        }

        /// <summary>
        /// Removes the selected row's devices and saves; XmlSave drops a section left empty and its
        /// ControlAssemblies value.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Data.msg[0, 0], Program.ui.Title[0], MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            int[] found = FindDevices();
            // After sorting, indexes are removed from the highest down, so the lower index still
            // points at its block. For example, {20, 0} sorts to {0, 20}: block 20 is removed,
            // then the 0 ends the loop.
            Array.Sort(found);
            for (int i = 1; i >= 0 && found[i] != 0; i--)
            {
                XmlAccess.Reg_List.RemoveAt(found[i]);
            }
            // Reg_List has already changed even if saving fails. The list is reloaded either way.
            if (XmlAccess.XmlSave(XmlAccess.ConfigurationFileName) != 0)
            {
                MessageBox.Show(Data.msg[14, 0], Program.ui.Title[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            ListLoad();
        }
    }
}
