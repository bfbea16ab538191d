/*
 * Event handlers and helpers for the printer settings form, covering a receipt printer entry and a
 * cash drawer entry. Key filters limit what can be typed into the IP-address and logical-name
 * boxes. Combo and check-box handlers write settings into XmlAccess.Edit_List through item_check,
 * where Edit_List[0] holds the printer entries and Edit_List[1] the drawer entries. A
 * BackgroundWorker runs printer_setup when wait_on is 1 and drawer_setup when it is 2, and the
 * completion handler moves to the drawer pass after the printer pass. On success it copies shared
 * entries between Edit_List and XmlAccess.Reg_List, updates the list view and saves
 * Configuration.xml; on failure it restores the file and reloads Reg_List. The fields wait_on,
 * errno and exit_flg are shared state between these handlers and the worker threads.
 */
namespace FPDOTNETSetupTool
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.PointOfService;

    public partial class frmSettingPrinter : Form
    {
        /// <summary>
        /// Rebuilds the extension-font combo from Edit_List[0]. It always clears the items first,
        /// so when the feature is off the disabled combo is left empty.
        /// </summary>
        private void cmbExtensionFont_set()
        {
            this.cmbExtensionFont.Items.Clear();
            // Entry 36 (0x24) is set by cmbLanguageSelection_SelectedIndexChanged to "1" only for
            // language index 0 and the default case, so the combo is enabled only for those
            // languages.
            if (XmlAccess.Edit_List[0][36].Rest.Item1 == "1")
            {
                this.cmbExtensionFont.Items.Add(Program.ui.CmbItem[71]);
                this.cmbExtensionFont.Items.Add(Program.ui.CmbItem[72]);
                // Both fallback branches select index 1. Index 0 is chosen only for the exact
                // triple 37 = "1", 38 = "2", 15 = "34"; for example, 37 = "1", 38 = "0", 15 = "34"
                // still gives index 1.
                if ((XmlAccess.Edit_List[0][37].Rest.Item1 == "1") && (XmlAccess.Edit_List[0][38].Rest.Item1 == "2") && (XmlAccess.Edit_List[0][15].Rest.Item1 == "34"))
                {
                    this.cmbExtensionFont.SelectedIndex = 0;
                }
                else if ((XmlAccess.Edit_List[0][37].Rest.Item1 == "0") && (XmlAccess.Edit_List[0][38].Rest.Item1 == "0") && (XmlAccess.Edit_List[0][15].Rest.Item1 == "30"))
                {
                    this.cmbExtensionFont.SelectedIndex = 1;
                }
                else
                {
                    this.cmbExtensionFont.SelectedIndex = 1;
                }
                this.lblExtensionFont.Enabled = true;
                this.cmbExtensionFont.Enabled = true;
            }
            else
            {
                this.lblExtensionFont.Enabled = false;
                this.cmbExtensionFont.Enabled = false;
            }
        }

        /// <summary>
        /// Writes value into one field of Edit_List[list][no] when it differs from the current
        /// value, and returns 1 if a write happened and 0 otherwise. "HardwarePath" maps to Item5
        /// and "Name" to Item6; any other element is compared against Rest.Item1, the eighth tuple
        /// element. Every caller in this file passes "Value" and ignores the return value.
        /// </summary>
        private int item_check(int list, int no, string element, string value)
        {
            int num = 0;
            string[] strArray = new string[10];
            // Rest is needed because a 10-element value tuple keeps its eighth, ninth and tenth
            // elements in Rest.Item1, Rest.Item2 and Rest.Item3.
            string str = element == "HardwarePath"
                        ? XmlAccess.Edit_List[list][no].Item5
                        : element == "Name"
                        ? XmlAccess.Edit_List[list][no].Item6
                        : XmlAccess.Edit_List[list][no].Rest.Item1;

            // When the value is already equal, nothing is written and the method returns 0. For
            // example, item_check(0, 0x13, "Value", "949") on an entry already holding "949"
            // changes nothing.
            if (str != value)
            {
                // All ten fields are copied so that only the one named by element differs in the
                // rebuilt tuple.
                strArray[0] = XmlAccess.Edit_List[list][no].Item1;
                strArray[1] = XmlAccess.Edit_List[list][no].Item2;
                strArray[2] = XmlAccess.Edit_List[list][no].Item3;
                strArray[3] = XmlAccess.Edit_List[list][no].Item4;
                if (element == "HardwarePath")
                {
                    strArray[4] = value;
                }
                else
                {
                    strArray[4] = XmlAccess.Edit_List[list][no].Item5;
                }
                if (element == "Name")
                {
                    strArray[5] = value;
                }
                else
                {
                    strArray[5] = XmlAccess.Edit_List[list][no].Item6;
                }
                strArray[6] = XmlAccess.Edit_List[list][no].Item7;
                if (element == "Value")
                {
                    strArray[7] = value;
                }
                else
                {
                    strArray[7] = XmlAccess.Edit_List[list][no].Rest.Item1;
                }
                strArray[8] = XmlAccess.Edit_List[list][no].Rest.Item2;
                strArray[9] = XmlAccess.Edit_List[list][no].Rest.Item3;
                // The list indexer returns a copy of the value tuple, so changing a field in place
                // would not reach the list. The whole entry is rebuilt and stored back instead.
                XmlAccess.Edit_List[list][no] = (strArray[0], strArray[1], strArray[2], strArray[3], strArray[4], strArray[5], strArray[6], strArray[7], strArray[8], strArray[9]);
                num = 1;
            }
            return num;
        }

        /// <summary>
        /// All four IP-address octet boxes share the same digit-only filter.
        /// </summary>
        private void txtIPaddress1_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.txtIPaddress_KeyPress_Check(e);
        }

        private void txtIPaddress2_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.txtIPaddress_KeyPress_Check(e);
        }

        private void txtIPaddress3_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.txtIPaddress_KeyPress_Check(e);
        }

        private void txtIPaddress4_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.txtIPaddress_KeyPress_Check(e);
        }

        /// <summary>
        /// Lets only '0'–'9' and backspace through; any other key is marked handled so it never
        /// reaches the box. For example, '.' is dropped and returns true, while '7' and backspace
        /// return false.
        /// </summary>
        private bool txtIPaddress_KeyPress_Check(KeyPressEventArgs e)
        {
            bool flag = false;
            if ((e.KeyChar < '0') || ('9' < e.KeyChar))
            {
                // Backspace is let through so the user can still delete characters.
                if (e.KeyChar != '\b')
                {
                    e.Handled = true;
                    flag = true;
                }
            }
            return flag;
        }

        private void txtPLogicalName_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.txtLogicalName_KeyPress_Check(e);
        }

        private void txtCLogicalName_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.txtLogicalName_KeyPress_Check(e);
        }

        /// <summary>
        /// Filter for the printer and drawer logical-name boxes. Letters, digits and backspace
        /// always pass, and any other character is dropped only if it is one of the eight listed
        /// below.
        /// </summary>
        private void txtLogicalName_KeyPress_Check(KeyPressEventArgs e)
        {
            if ((e.KeyChar < '0') || ('9' < e.KeyChar))
            {
                if ((e.KeyChar < 'a') || ('z' < e.KeyChar))
                {
                    if ((e.KeyChar < 'A') || ('Z' < e.KeyChar))
                    {
                        if (e.KeyChar != '\b')
                        {
                            // Only " % & < = > \ | are blocked here, so characters such as '-',
                            // '_', '.' or a space are still accepted.
                            if ((((e.KeyChar == '"') || (e.KeyChar == '%')) || ((e.KeyChar == '&') || (e.KeyChar == '<'))) || ((((e.KeyChar == '=') || (e.KeyChar == '>')) || (e.KeyChar == '\\')) || (e.KeyChar == '|')))
                            {
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enables the printer group and Register when checked. With Data.acc == 1 the logical-name
        /// box stays locked if the selected list row already shows a printer logical name in column
        /// 3, the column listViewChg fills from the printer entry's Name.
        /// </summary>
        private void chkPosPrinter_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkPosPrinter.Checked)
            {
                this.grpPosPrinter.Enabled = true;
                this.btnRegister.Enabled = true;
                // This branch reads SelectedItems[0], so with Data.acc == 1 a list row must be
                // selected when the box is checked.
                if (Data.acc == 1)
                {
                    if (this.lstPrinter.SelectedItems[0].SubItems[3].Text == "")
                    {
                        this.lblPLogicalName.Enabled = true;
                        this.txtPLogicalName.Enabled = true;
                    }
                    else
                    {
                        this.lblPLogicalName.Enabled = false;
                        this.txtPLogicalName.Enabled = false;
                    }
                }
                else
                {
                    this.lblPLogicalName.Enabled = true;
                    this.txtPLogicalName.Enabled = true;
                }
            }
            else
            {
                // Unchecking disables only the group; btnRegister keeps its current state.
                this.grpPosPrinter.Enabled = false;
            }
        }

        /// <summary>
        /// Same rules as the printer check box, but for the drawer group, using list column 4 (the
        /// drawer logical name) to decide whether the name is locked.
        /// </summary>
        private void chkCashDrawer_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkCashDrawer.Checked)
            {
                this.grpCashDrawer.Enabled = true;
                this.btnRegister.Enabled = true;
                if (Data.acc == 1)
                {
                    if (this.lstPrinter.SelectedItems[0].SubItems[4].Text == "")
                    {
                        this.lblCLogicalName.Enabled = true;
                        this.txtCLogicalName.Enabled = true;
                    }
                    else
                    {
                        this.lblCLogicalName.Enabled = false;
                        this.txtCLogicalName.Enabled = false;
                    }
                }
                else
                {
                    this.lblCLogicalName.Enabled = true;
                    this.txtCLogicalName.Enabled = true;
                }
            }
            else
            {
                this.grpCashDrawer.Enabled = false;
            }
        }

        /// <summary>
        /// Runs on the worker thread and picks the setup step from wait_on; the result code goes to
        /// errno, and 0 means success to the completion handler.
        /// </summary>
        private void bgwSetting_DoWork(object sender, DoWorkEventArgs e)
        {
            // errstr is cleared before every pass so text from an earlier run does not carry over.
            this.errstr = "";
            // Any wait_on value other than 1 or 2 leaves errno as it was.
            switch (this.wait_on)
            {
                case 1:
                    this.errno = this.printer_setup();
                    break;

                case 2:
                    this.errno = this.drawer_setup();
                    break;
            }
        }

        /// <summary>
        /// Runs after each worker pass. It merges the registered entries back into Edit_List,
        /// chains from the printer pass to the drawer pass, and then restores the configuration on
        /// error or saves and closes on success.
        /// </summary>
        private void bgwSetting_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The wait dialog is closed first on every path, including the chained second pass.
            this.waitform.Close();
            switch (this.wait_on)
            {
                case 1:
                    if (this.errno == 0)
                    {
                        if (this.chkPosPrinter.Checked)
                        {
                            // For a USB printer, checks whether the value registered at entry 34
                            // (0x22) already appears in list column 2 of some row, which is the
                            // same entry listViewChg writes into that column.
                            if (XmlAccess.Edit_List[0][4].Rest.Item1 == "USB")
                            {
                                for (int i = 0; i < this.lstPrinter.Items.Count; i++)
                                {
                                    if (this.lstPrinter.Items[i].SubItems[2].Text == XmlAccess.Reg_List[Data.posprinter_regno][34].Rest.Item1)
                                    {
                                        // When adding (acc 2), any matching row counts as a
                                        // duplicate. When acc is 1, only a match in a row other
                                        // than the selected one counts. A duplicate sets errno to
                                        // 2, which sends the flow into the restore branch below.
                                        if ((Data.acc == 2) || ((Data.acc == 1) && !this.lstPrinter.Items[i].Selected))
                                        {
                                            this.errno = 2;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (this.errno == 0)
                            {
                                // Edit_List[0] is replaced by a new List copied from the
                                // registered printer entry, so later edits to Edit_List do not
                                // touch the Reg_List entry through a shared reference.
                                XmlAccess.Edit_List.RemoveAt(0);
                                XmlAccess.Edit_List.Insert(0, new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Reg_List[Data.posprinter_regno]));
                                // Each RemoveAt/Insert pair at the same index replaces one element
                                // and keeps the count and order. The drawer's entries 2, 5 and
                                // 0x12 take the printer's entries 2, 5 and 34, so drawer index
                                // 0x12 lines up with printer index 0x22.
                                XmlAccess.Edit_List[1].RemoveAt(2);
                                XmlAccess.Edit_List[1].Insert(2, XmlAccess.Reg_List[Data.posprinter_regno][2]);
                                XmlAccess.Edit_List[1].RemoveAt(5);
                                XmlAccess.Edit_List[1].Insert(5, XmlAccess.Reg_List[Data.posprinter_regno][5]);
                                XmlAccess.Edit_List[1].RemoveAt(0x12);
                                XmlAccess.Edit_List[1].Insert(0x12, XmlAccess.Reg_List[Data.posprinter_regno][34]);
                            }
                        }
                        if ((this.errno == 0) && this.chkCashDrawer.Checked)
                        {
                            // Writes the drawer's entries 0, 2, 5 and 0x12 back into its registry
                            // entry, so the drawer pass that follows sees the values just taken
                            // from the printer.
                            XmlAccess.Reg_List[Data.cashdrawer_regno].RemoveAt(0);
                            XmlAccess.Reg_List[Data.cashdrawer_regno].Insert(0, XmlAccess.Edit_List[1][0]);
                            XmlAccess.Reg_List[Data.cashdrawer_regno].RemoveAt(2);
                            XmlAccess.Reg_List[Data.cashdrawer_regno].Insert(2, XmlAccess.Edit_List[1][2]);
                            XmlAccess.Reg_List[Data.cashdrawer_regno].RemoveAt(5);
                            XmlAccess.Reg_List[Data.cashdrawer_regno].Insert(5, XmlAccess.Edit_List[1][5]);
                            XmlAccess.Reg_List[Data.cashdrawer_regno].RemoveAt(0x12);
                            XmlAccess.Reg_List[Data.cashdrawer_regno].Insert(0x12, XmlAccess.Edit_List[1][0x12]);
                        }
                    }
                    // When the printer pass succeeded and the drawer is also checked, the drawer
                    // pass starts. wait_on = 2 makes the next DoWork call drawer_setup.
                    if ((this.errno == 0) && this.chkCashDrawer.Checked)
                    {
                        this.wait_on = 2;
                        this.printer_setupAsync();
                        // Returning here skips the error and success handling, so the list view is
                        // not updated and the form does not close until the drawer pass finishes.
                        return;
                    }
                    else
                    {
                        this.wait_on = 0;
                    }
                    break;

                case 2:
                    // Drawer pass: the same duplicate check and merge as the printer pass, with
                    // the printer and drawer roles swapped and the 0x12/0x22 index mapping
                    // reversed.
                    if (this.errno == 0)
                    {
                        if (this.chkCashDrawer.Checked)
                        {
                            if (XmlAccess.Edit_List[1][4].Rest.Item1 == "USB")
                            {
                                for (int i = 0; i < this.lstPrinter.Items.Count; i++)
                                {
                                    if (this.lstPrinter.Items[i].SubItems[2].Text == XmlAccess.Reg_List[Data.cashdrawer_regno][0x12].Rest.Item1)
                                    {
                                        if ((Data.acc == 2) || ((Data.acc == 1) && !this.lstPrinter.Items[i].Selected))
                                        {
                                            this.errno = 2;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (this.errno == 0)
                            {
                                // Edit_List[1] gets a new copy of the registered drawer entry, and
                                // the printer's entries 0, 2, 5 and 0x22 are overwritten from it.
                                XmlAccess.Edit_List.RemoveAt(1);
                                XmlAccess.Edit_List.Insert(1, new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Reg_List[Data.cashdrawer_regno]));
                                XmlAccess.Edit_List[0].RemoveAt(0);
                                XmlAccess.Edit_List[0].Insert(0, XmlAccess.Reg_List[Data.cashdrawer_regno][0]);
                                XmlAccess.Edit_List[0].RemoveAt(2);
                                XmlAccess.Edit_List[0].Insert(2, XmlAccess.Reg_List[Data.cashdrawer_regno][2]);
                                XmlAccess.Edit_List[0].RemoveAt(5);
                                XmlAccess.Edit_List[0].Insert(5, XmlAccess.Reg_List[Data.cashdrawer_regno][5]);
                                XmlAccess.Edit_List[0].RemoveAt(0x22);
                                XmlAccess.Edit_List[0].Insert(0x22, XmlAccess.Reg_List[Data.cashdrawer_regno][0x12]);
                            }
                        }
                        if ((this.errno == 0) && this.chkPosPrinter.Checked)
                        {
                            // The printer registry entry is updated from Edit_List[1], with drawer
                            // index 0x12 written to printer index 0x22, following the same index
                            // mapping as above.
                            XmlAccess.Reg_List[Data.posprinter_regno].RemoveAt(0);
                            XmlAccess.Reg_List[Data.posprinter_regno].Insert(0, XmlAccess.Edit_List[1][0]);
                            XmlAccess.Reg_List[Data.posprinter_regno].RemoveAt(2);
                            XmlAccess.Reg_List[Data.posprinter_regno].Insert(2, XmlAccess.Edit_List[1][2]);
                            XmlAccess.Reg_List[Data.posprinter_regno].RemoveAt(5);
                            XmlAccess.Reg_List[Data.posprinter_regno].Insert(5, XmlAccess.Edit_List[1][5]);
                            XmlAccess.Reg_List[Data.posprinter_regno].RemoveAt(0x22);
                            XmlAccess.Reg_List[Data.posprinter_regno].Insert(0x22, XmlAccess.Edit_List[1][0x12]);
                        }
                    }
                    // wait_on is reset so a later run starts from the printer pass again.
                    this.wait_on = 0;
                    break;
            }
            // errno here may come from printer_setup, drawer_setup, the USB duplicate check (2),
            // or bgwOposCall_DoWork's timeout, since they all share this field.
            if (this.errno != 0)
            {
                // If a copy of Configuration.xml exists in the program folder, it overwrites the
                // POS configuration file and is then deleted. Without a copy, the configuration
                // file is deleted instead.
                if (File.Exists(@Data.exe_dir + @"\Configuration.xml"))
                {
                    File.Copy(@Data.exe_dir + @"\Configuration.xml", @"C:\ProgramData\Microsoft\Point Of Service\Configuration\Configuration.xml", true);
                    File.Delete(@Data.exe_dir + @"\Configuration.xml");
                }
                else if (File.Exists(@"C:\ProgramData\Microsoft\Point Of Service\Configuration\Configuration.xml"))
                {
                    File.Delete(@"C:\ProgramData\Microsoft\Point Of Service\Configuration\Configuration.xml");
                }
                // Reg_List is rebuilt from whatever configuration file is left, so in-memory
                // entries match the disk again.
                XmlAccess.XmlLoad(@"C:\ProgramData\Microsoft\Point Of Service\Configuration\Configuration.xml", XmlAccess.Reg_List);
                XmlAccess.InitCheckNo(XmlAccess.Reg_List);
                MessageBox.Show(Data.msg[0x10, 0], Program.ui.Title[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // The controls are enabled again so the user can correct the input and retry.
                this.grpInterface.Enabled = true;
                this.tabPosPrinter.Enabled = true;
                this.btnRegister.Enabled = true;
                this.btnCancel.Enabled = true;
            }
            else
            {
                // Success path: the list view is updated and the configuration is saved before the
                // buttons are refreshed.
                this.listViewChg();
                if (this.lstPrinter.SelectedItems.Count != 0)
                {
                    if (Data.acc == 2)
                    {
                        // When adding, the row just appended by listViewChg is the last one, so it
                        // becomes the selection.
                        this.lstPrinter.Items[this.lstPrinter.Items.Count - 1].Selected = true;
                    }
                    this.btnDelete.Enabled = true;
                    this.btnChange.Enabled = true;
                }
                else
                {
                    this.btnDelete.Enabled = false;
                    this.btnChange.Enabled = false;
                }
                this.grpInterface.Enabled = true;
                this.tabPosPrinter.Enabled = true;
                this.btnRegister.Enabled = true;
                this.btnCancel.Enabled = true;
                if (Data.acc == 2)
                {
                    // Tells frmAdd that a device was added; this is set only when Data.acc is 2.
                    frmAdd.rtn_result = 1;
                }
                if (this.errno == 0)
                {
                    // Setting exit_flg to 0 also ends the wait loop in bgwOposCall_DoWork, which
                    // breaks when it sees 0.
                    this.exit_flg = 0;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Shows the current Edit_List state in lstPrinter and then saves the configuration. The
        /// columns are: model, printer entry 0 Item5, printer entry 0x22 value, printer Name,
        /// drawer Name.
        /// </summary>
        private void listViewChg()
        {
            string text;
            int count = this.lstPrinter.Items.Count;
            // Maps the model code in entry 3 to display text; any unrecognised code is shown as
            // "FP-2000".
            if (XmlAccess.Edit_List[0][3].Rest.Item1 == "FP2000")
            {
                text = "FP-2000";
            }
            else if (XmlAccess.Edit_List[0][3].Rest.Item1 == "FP2100")
            {
                text = "FP-2100";
            }
            else if (XmlAccess.Edit_List[0][3].Rest.Item1 == "FP2200")
            {
                text = "FP-2200";
            }
            else if (XmlAccess.Edit_List[0][3].Rest.Item1 == "FP2000L")
            {
                text = "FP-2000L";
            }
            else
            {
                text = "FP-2000";
            }
            // When adding, count was read before Add, so it is the index of the new row. Unchecked
            // devices get an empty name column so each row always has five columns.
            if (Data.acc == 2)
            {
                this.lstPrinter.Items.Add(text);
                this.lstPrinter.Items[count].SubItems.Add(XmlAccess.Edit_List[0][0].Item5);
                this.lstPrinter.Items[count].SubItems.Add(XmlAccess.Edit_List[0][0x22].Rest.Item1);
                if (this.chkPosPrinter.Checked)
                {
                    this.lstPrinter.Items[count].SubItems.Add(XmlAccess.Edit_List[0][1].Item6);
                }
                else
                {
                    this.lstPrinter.Items[count].SubItems.Add("");
                }
                if (this.chkCashDrawer.Checked)
                {
                    this.lstPrinter.Items[count].SubItems.Add(XmlAccess.Edit_List[1][1].Item6);
                }
                else
                {
                    this.lstPrinter.Items[count].SubItems.Add("");
                }
            }
            else
            {
                // In change mode the selected row is edited, so a row must be selected here.
                count = this.lstPrinter.SelectedItems[0].Index;
                if (!this.chkPosPrinter.Checked && !this.chkCashDrawer.Checked)
                {
                    // With both devices unchecked, the row is removed rather than left with two
                    // empty name columns.
                    this.lstPrinter.Items.RemoveAt(count);
                }
                else
                {
                    this.lstPrinter.Items[count].SubItems[0].Text = text;
                    this.lstPrinter.Items[count].SubItems[1].Text = XmlAccess.Edit_List[0][0].Item5;
                    this.lstPrinter.Items[count].SubItems[2].Text = XmlAccess.Edit_List[0][0x22].Rest.Item1;
                    if (this.chkPosPrinter.Checked)
                    {
                        this.lstPrinter.Items[count].SubItems[3].Text = XmlAccess.Edit_List[0][1].Item6;
                    }
                    else
                    {
                        this.lstPrinter.Items[count].SubItems[3].Text = "";
                    }
                    if (this.chkCashDrawer.Checked)
                    {
                        this.lstPrinter.Items[count].SubItems[4].Text = XmlAccess.Edit_List[1][1].Item6;
                    }
                    else
                    {
                        this.lstPrinter.Items[count].SubItems[4].Text = "";
                    }
                }
            }
            // XmlSave returning nonzero shows error message 14 and keeps the backup copy in the
            // program folder. The backup is deleted only when the save succeeded and the file
            // exists.
            if (XmlAccess.XmlSave(@"C:\ProgramData\Microsoft\Point Of Service\Configuration\Configuration.xml") != 0)
            {
                MessageBox.Show(Data.msg[14, 0], Program.ui.Title[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else if (File.Exists(@"C:\ProgramData\Microsoft\Point Of Service\Configuration\Configuration.xml"))
            {
                File.Delete(@Data.exe_dir + @"\Configuration.xml");
            }
            this.lstPrinter.Refresh();
        }

        /// <summary>
        /// Applies the settings for the chosen language to Edit_List[0]: language code (0x37),
        /// code-page list (0x12), chosen code page (0x13), entry 0x27 and entry 0x24. The
        /// font-related combos are then rebuilt.
        /// </summary>
        private void cmbLanguageSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The Korean font combo is cleared and disabled first; only case 1 fills and enables
            // it again.
            this.cmbKoreanFont.Items.Clear();
            this.lblKoreanFont.Enabled = false;
            this.cmbKoreanFont.Enabled = false;
            switch (this.cmbLanguageSelection.SelectedIndex)
            {
                // Entry 0x27 is set before RecLine_set because RecLine_set reads it to decide
                // whether the third column choice is allowed.
                case 0:
                    this.item_check(0, 0x37, "Value", "0");
                    this.item_check(0, 0x12, "Value", "437,850,852,857,858,860,863,864,865,866,869,932,998,1252,28592,28597");
                    this.item_check(0, 0x13, "Value", "998");
                    this.item_check(0, 0x27, "Value", "1");
                    this.RecLine_set();
                    this.item_check(0, 0x24, "Value", "1");
                    break;

                case 1:
                    this.item_check(0, 0x37, "Value", "1");
                    this.item_check(0, 0x12, "Value", "437,850,858,860,863,865,932,949,998");
                    this.item_check(0, 0x13, "Value", "949");
                    this.item_check(0, 0x27, "Value", "0");
                    this.RecLine_set();
                    this.item_check(0, 0x24, "Value", "0");
                    // The Korean font choice is offered only when entry 0x39 holds a value.
                    // "Gothic" selects index 1, and "Mincho" or any other value selects index 0.
                    if (XmlAccess.Edit_List[0][0x39].Rest.Item1 != null)
                    {
                        this.cmbKoreanFont.Items.Add(Program.ui.CmbItem[0x40]);
                        this.cmbKoreanFont.Items.Add(Program.ui.CmbItem[0x41]);
                        if (XmlAccess.Edit_List[0][0x39].Rest.Item1 == "Mincho")
                        {
                            this.cmbKoreanFont.SelectedIndex = 0;
                        }
                        else if (XmlAccess.Edit_List[0][0x39].Rest.Item1 == "Gothic")
                        {
                            this.cmbKoreanFont.SelectedIndex = 1;
                        }
                        else
                        {
                            this.cmbKoreanFont.SelectedIndex = 0;
                        }
                        this.lblKoreanFont.Enabled = true;
                        this.cmbKoreanFont.Enabled = true;
                    }
                    break;

                case 2:
                    this.item_check(0, 0x37, "Value", "2");
                    this.item_check(0, 0x12, "Value", "437,850,858,860,863,865,874,932,998");
                    this.item_check(0, 0x13, "Value", "874");
                    this.item_check(0, 0x27, "Value", "0");
                    this.RecLine_set();
                    this.item_check(0, 0x24, "Value", "0");
                    break;

                case 3:
                    this.item_check(0, 0x37, "Value", "3");
                    this.item_check(0, 0x12, "Value", "437,850,858,860,863,865,932,950,998");
                    this.item_check(0, 0x13, "Value", "950");
                    this.item_check(0, 0x27, "Value", "0");
                    this.RecLine_set();
                    this.item_check(0, 0x24, "Value", "0");
                    break;

                case 4:
                    this.item_check(0, 0x37, "Value", "4");
                    this.item_check(0, 0x12, "Value", "437,850,858,860,863,865,932,936,998");
                    this.item_check(0, 0x13, "Value", "936");
                    this.item_check(0, 0x27, "Value", "0");
                    this.RecLine_set();
                    this.item_check(0, 0x24, "Value", "0");
                    break;

                // Differs from case 0 only in the language code ("5" instead of "0") and the
                // chosen code page ("932" instead of "998").
                default:
                    this.item_check(0, 0x37, "Value", "5");
                    this.item_check(0, 0x12, "Value", "437,850,852,857,858,860,863,864,865,866,869,932,998,1252,28592,28597");
                    this.item_check(0, 0x13, "Value", "932");
                    this.item_check(0, 0x27, "Value", "1");
                    this.RecLine_set();
                    this.item_check(0, 0x24, "Value", "1");
                    break;
            }
            // These run after the item_check calls, so they read the updated entries;
            // cmbExtensionFont_set depends on entry 0x24 set above.
            this.cmbPrintColumns_set();
            this.cmbSmoothing_set();
            this.cmbExtensionFont_set();
        }

        /// <summary>
        /// Changing the print-column choice recomputes the receipt line entries.
        /// </summary>
        private void cmbPrintColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.RecLine_set();
        }

        /// <summary>
        /// Matches cmbPrintColumns.Text against six groups of three CmbItem strings and writes
        /// entry 12 (chosen value), entry 13 (allowed values) and entry 0x10 (one fixed number per
        /// group). Text matching none of them leaves the entries unchanged.
        /// </summary>
        private void RecLine_set()
        {
            // For example, with text equal to CmbItem[0x17] and entry 0x27 = "0", entry 12 becomes
            // "48", entry 13 "48,57" and entry 0x10 "576".
            if ((this.cmbPrintColumns.Text == Program.ui.CmbItem[0x15]) || (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x16]) || (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x17]))
            {
                if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x15])
                {
                    this.item_check(0, 12, "Value", "48");
                }
                else if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x16])
                {
                    this.item_check(0, 12, "Value", "57");
                }
                else if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x17])
                {
                    // The third choice of each group needs entry 0x27 = "1"; otherwise it falls
                    // back to the group's first value.
                    if (XmlAccess.Edit_List[0][0x27].Rest.Item1 == "1")
                    {
                        this.item_check(0, 12, "Value", "72");
                    }
                    else
                    {
                        this.item_check(0, 12, "Value", "48");
                    }
                }
                // The allowed-values list includes the third value only when entry 0x27 is "1",
                // which matches the fallback above.
                if (XmlAccess.Edit_List[0][0x27].Rest.Item1 == "1")
                {
                    this.item_check(0, 13, "Value", "48,57,72");
                }
                else
                {
                    this.item_check(0, 13, "Value", "48,57");
                }
                // Every choice in this group writes the same entry 0x10 value.
                this.item_check(0, 0x10, "Value", "576");
            }
            else if ((this.cmbPrintColumns.Text == Program.ui.CmbItem[0x18]) || (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x19]) || (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x1a]))
            {
                if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x18])
                {
                    this.item_check(0, 12, "Value", "42");
                }
                else if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x19])
                {
                    this.item_check(0, 12, "Value", "51");
                }
                else if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x1a])
                {
                    if (XmlAccess.Edit_List[0][0x27].Rest.Item1 == "1")
                    {
                        this.item_check(0, 12, "Value", "64");
                    }
                    else
                    {
                        this.item_check(0, 12, "Value", "42");
                    }
                }
                if (XmlAccess.Edit_List[0][0x27].Rest.Item1 == "1")
                {
                    this.item_check(0, 13, "Value", "42,51,64");
                }
                else
                {
                    this.item_check(0, 13, "Value", "42,51");
                }
                this.item_check(0, 0x10, "Value", "512");
            }
            else if ((this.cmbPrintColumns.Text == Program.ui.CmbItem[0x1b]) || (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x1c]) || (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x1d]))
            {
                if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x1b])
                {
                    this.item_check(0, 12, "Value", "35");
                }
                else if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x1c])
                {
                    this.item_check(0, 12, "Value", "42");
                }
                else if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x1d])
                {
                    if (XmlAccess.Edit_List[0][0x27].Rest.Item1 == "1")
                    {
                        this.item_check(0, 12, "Value", "52");
                    }
                    else
                    {
                        this.item_check(0, 12, "Value", "35");
                    }
                }
                if (XmlAccess.Edit_List[0][0x27].Rest.Item1 == "1")
                {
                    this.item_check(0, 13, "Value", "35,42,52");
                }
                else
                {
                    this.item_check(0, 13, "Value", "35,42");
                }
                this.item_check(0, 0x10, "Value", "420");
            }
            else if ((this.cmbPrintColumns.Text == Program.ui.CmbItem[30]) || (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x1f]) || (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x20]))
            {
                if (this.cmbPrintColumns.Text == Program.ui.CmbItem[30])
                {
                    this.item_check(0, 12, "Value", "32");
                }
                else if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x1f])
                {
                    this.item_check(0, 12, "Value", "38");
                }
                else if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x20])
                {
                    if (XmlAccess.Edit_List[0][0x27].Rest.Item1 == "1")
                    {
                        this.item_check(0, 12, "Value", "48");
                    }
                    else
                    {
                        this.item_check(0, 12, "Value", "32");
                    }
                }
                if (XmlAccess.Edit_List[0][0x27].Rest.Item1 == "1")
                {
                    this.item_check(0, 13, "Value", "32,38,48");
                }
                else
                {
                    this.item_check(0, 13, "Value", "32,38");
                }
                this.item_check(0, 0x10, "Value", "384");
            }
            else if ((this.cmbPrintColumns.Text == Program.ui.CmbItem[0x27]) || (this.cmbPrintColumns.Text == Program.ui.CmbItem[40]) || (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x29]))
            {
                if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x27])
                {
                    this.item_check(0, 12, "Value", "30");
                }
                else if (this.cmbPrintColumns.Text == Program.ui.CmbItem[40])
                {
                    this.item_check(0, 12, "Value", "36");
                }
                else if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x29])
                {
                    if (XmlAccess.Edit_List[0][0x27].Rest.Item1 == "1")
                    {
                        this.item_check(0, 12, "Value", "45");
                    }
                    else
                    {
                        this.item_check(0, 12, "Value", "30");
                    }
                }
                if (XmlAccess.Edit_List[0][0x27].Rest.Item1 == "1")
                {
                    this.item_check(0, 13, "Value", "30,36,45");
                }
                else
                {
                    this.item_check(0, 13, "Value", "30,36");
                }
                this.item_check(0, 0x10, "Value", "360");
            }
            else if ((this.cmbPrintColumns.Text == Program.ui.CmbItem[0x21]) || (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x22]) || (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x23]))
            {
                // This group writes the same numbers as the CmbItem[0x27]–[0x29] group ("30",
                // "36", "45", "360") from different combo texts.
                if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x21])
                {
                    this.item_check(0, 12, "Value", "30");
                }
                else if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x22])
                {
                    this.item_check(0, 12, "Value", "36");
                }
                else if (this.cmbPrintColumns.Text == Program.ui.CmbItem[0x23])
                {
                    if (XmlAccess.Edit_List[0][0x27].Rest.Item1 == "1")
                    {
                        this.item_check(0, 12, "Value", "45");
                    }
                    else
                    {
                        this.item_check(0, 12, "Value", "30");
                    }
                }
                if (XmlAccess.Edit_List[0][0x27].Rest.Item1 == "1")
                {
                    this.item_check(0, 13, "Value", "30,36,45");
                }
                else
                {
                    this.item_check(0, 13, "Value", "30,36");
                }
                this.item_check(0, 0x10, "Value", "360");
            }
        }

        /// <summary>
        /// Worker that waits for a process named "PrintController" and stops it if the form is
        /// still open after the time limit. It reports a timeout through errno = 0xf423f, which the
        /// completion handler treats as an error.
        /// </summary>
        private void bgwOposCall_DoWork(object sender, DoWorkEventArgs e)
        {
            Process process = null;
            bool flag = false;
            // Polls without any pause until the process list is non-empty and its last process has
            // not exited. While no process with that name exists, flag stays false and the loop
            // keeps going.
            do
            {
                foreach (Process process2 in Process.GetProcessesByName("PrintController"))
                {
                    if (!process2.HasExited)
                    {
                        flag = true;
                    }
                    else
                    {
                        flag = false;
                    }
                }
            }
            while (!flag);
            // A fresh snapshot is taken, so a process started after this point is not watched.
            Process[] processesByName = Process.GetProcessesByName("PrintController");
            int num = 0;
            // Each pass sleeps 100 ms per process in the snapshot. With one process, 300 passes
            // add up to about 30 seconds.
            for (; num < 300; num++)
            {
                foreach (Process process3 in processesByName)
                {
                    Thread.Sleep(100);
                    process = process3;
                }
                // exit_flg becomes 0 when the completion handler closes the form after a
                // successful setup, which ends the wait early.
                if (this.exit_flg == 0)
                {
                    break;
                }
            }
            // num reaches 300 only when the loop never broke, meaning the form did not finish in
            // time. The last watched process is then killed if it is still running.
            if ((((num >= 300) && (process != null)) && !process.HasExited))
            {
                process.Kill();
                process.Close();
                process.Dispose();
                this.errno = 0xf423f;
            }
        }

        private void bgwOposCall_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Disposes the designer's component container along with the form when called from
        /// Dispose().
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
