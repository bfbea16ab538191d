/*
 * Handles the register button of the printer settings form: it checks the selections, writes each
 * control's value into the printer and drawer edit lists through item_check, and merges those
 * lists into XmlAccess.Reg_List. Reg_List is then saved as the POS configuration file. Control
 * moves through confirmation dialogs, duplicate checks against the list view, and per-setting
 * translation of combo text into stored values. pos_check and cas_check collect whether anything
 * changed. The list is then built from scratch, rebuilt from a skeleton, or patched in place using
 * the section bounds (pos_start/pos_end, cas_start/cas_end, oth_start/oth_end) and detail indexes
 * (pos_no, cas_no) held by the form. After a successful save the handler either starts
 * printer_setupAsync or reloads the file and closes the form, depending on cas_flg.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace FPDOTNETSetupTool
{
    /// <summary>
    /// プリンタ設定画面表示クラス
    /// </summary>
    public partial class frmSettingPrinter : Form
    {
        /// <summary>
        /// 登録ボタン押下
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        private void btnRegist_Click(object sender, EventArgs e)
        {
            // Set only by the matching combo text in the serial branches below; the final else of
            // each chain gives it a value on every path that reads it.
            string baudrate; //ボーレート文字列
            // Built in the parity, data bits, stop bits order expected by the stored framing
            // string, not in the order the combo text shows.
            string data; //データフォーマット文字列
            string handshake; //フロー制御文字列
            // Given a value on each of the three connection branches, so the duplicate-path loop
            // can always compare it. Later branches may overwrite it with "USB2" or the joined IP
            // text.
            string hdpath; //通信先
            // i has three jobs in this handler: row index of the duplicate loop, position counter
            // while Reg_List is rebuilt, and finally the integer result of XmlAccess.XmlSave.
            int i;
            // A value of 1 means that after a successful save the file is reloaded and the form
            // closes at once, instead of waiting in printer_setupAsync.
            int cas_flg = 0; //プリンタ追加用フラグ
            // Set to 1 the moment any list row holds the same printer or drawer logical name that
            // is being registered.
            int lnm_flg = 0; //プリンタ名フラグ

            //最低1台はプリンタ登録確認
            if (chkPosPrinter.Checked == false && chkCashDrawer.Checked == false)
            {
                // Reached before any confirmation, so with neither device ticked the user is only
                // warned and nothing in the lists, registry or file is touched.
                MessageBox.Show(Data.msg[8, 0], Program.ui.Title[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            //設定値登録確認
            if (DialogResult.No ==
                MessageBox.Show(Data.msg[6, 0], Program.ui.Title[0], MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
            {
                // Answering No to the first question leaves the buttons and all data as they were;
                // the click simply ends.
                return;
            }

            //設定値登録保存確認
            if (DialogResult.Cancel ==
                MessageBox.Show(Data.msg[7, 0], Program.ui.Title[0], MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk))
            {
                // Second question uses OK/Cancel; only OK goes on to validation and saving.
                return;
            }

            //ネットワーク接続確認
            if (txtIPaddress1.Enabled == true)
            {
                // The four octet boxes are validated by IPadress_Check; a false result ends the
                // click before hdpath is set or anything is written.
                if (IPadress_Check() == false)
                {
                    return;
                }

                hdpath = txtIPaddress1.Text + "." + txtIPaddress2.Text + "." + txtIPaddress3.Text + "." + txtIPaddress4.Text;
            }
            else if (cmbPortName.Enabled == true)
            {
                // For a serial connection the port combo text itself, such as "COM3", is the path
                // compared with the list and later stored.
                hdpath = cmbPortName.Text;
            }
            else
            {
                // When neither the address nor the port can be edited, the path already in the
                // printer edit list is kept. This is the USB case.
                hdpath = XmlAccess.Edit_List[0][0].Item5;
            }

            //ネットワーク、シリアル接続した設定情報が既存情報と同じでないか
            if (lstPrinter.Items.Count > 0)
            {
                // List columns used here: 1 is the connection path, 3 the printer logical name, 4
                // the drawer logical name.
                for (i = 0; i < lstPrinter.Items.Count; i++)
                {
                    //論理デバイス名重複確認
                    if (Data.acc == 2)
                    {
                        // When Data.acc is 2, every row of the list is compared; the printer name
                        // is checked only when the printer box is ticked, the drawer name only
                        // when the drawer box is ticked.
                        if (chkPosPrinter.Checked == true && lstPrinter.Items[i].SubItems[3].Text == txtPLogicalName.Text)
                        {
                            lnm_flg = 1;
                        }
                        // Column 4 of the row holds the drawer logical name compared with
                        // txtCLogicalName.
                        if (chkCashDrawer.Checked == true && lstPrinter.Items[i].SubItems[4].Text == txtCLogicalName.Text)
                        {
                            lnm_flg = 1;
                        }
                    }
                    else
                    {
                        // For other Data.acc values, the printer name is treated as a duplicate
                        // only while Item6 of printer entry 1 is an empty string.
                        if (chkPosPrinter.Checked == true && XmlAccess.Edit_List[0][1].Item6 == "" && lstPrinter.Items[i].SubItems[3].Text == txtPLogicalName.Text)
                        {
                            lnm_flg = 1;
                        }
                        // The drawer name uses the same rule, keyed on Item6 of drawer entry 1.
                        if (chkCashDrawer.Checked == true && XmlAccess.Edit_List[1][1].Item6 == "" && lstPrinter.Items[i].SubItems[4].Text == txtCLogicalName.Text)
                        {
                            lnm_flg = 1;
                        }
                    }
                    // lnm_flg is never cleared, but the handler returns as soon as it is set, so
                    // one duplicate ends the check.
                    if (lnm_flg == 1)
                    {
                        // Message 9 is the duplicate logical-name warning; it is shown once, for
                        // the first row that matches.
                        MessageBox.Show(Data.msg[9, 0], Program.ui.Title[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        // Focus goes to the printer name on tab 0 if the printer name matched,
                        // otherwise to the drawer name on tab 1.
                        if (chkPosPrinter.Checked == true && lstPrinter.Items[i].SubItems[3].Text == txtPLogicalName.Text)
                        {
                            // The printer name box lives on tab 0, so the tab is switched first;
                            // otherwise Focus would act on a control that is not visible.
                            if (tabPosPrinter.SelectedIndex == 1)
                            {
                                tabPosPrinter.SelectedIndex = 0;
                            }
                            // Focus plus SelectAll lets the user retype the duplicate name
                            // directly.
                            txtPLogicalName.Focus();
                            txtPLogicalName.SelectAll();
                        }
                        else
                        {
                            // The drawer name box is on tab 1, so the tab is switched the other
                            // way before focusing it.
                            if (tabPosPrinter.SelectedIndex == 0)
                            {
                                tabPosPrinter.SelectedIndex = 1;
                            }
                            txtCLogicalName.Focus();
                            txtCLogicalName.SelectAll();
                        }
                        // Returning here, before the buttons are disabled further down, leaves
                        // both buttons usable for another attempt.
                        return;
                    }

                    // The duplicate-path check runs only when Data.acc is 2.
                    if (Data.acc == 2)
                    {
                        //通信先確認
                        if (chkCashDrawer.Checked == true || chkPosPrinter.Checked == true)
                        {
                            // Column 1 of the row is the connection path, compared with the hdpath
                            // worked out above.
                            if (lstPrinter.Items[i].SubItems[1].Text == hdpath)
                            {
                                // The connection type is read from Rest.Item1 of printer entry 4;
                                // "USB" and "SERIAL" are handled, and any other value is treated
                                // as a network address.
                                if (XmlAccess.Edit_List[0][4].Rest.Item1 == "USB")
                                {
                                    //同じポートがUSB通信された時に再定義
                                    if (lstPrinter.Items[i].SubItems[1].Text == XmlAccess.Edit_List[0][0].Item5)
                                    {
                                        // Two USB devices on the same path: the new one is renamed
                                        // "USB2" in both edit lists, because the printer and
                                        // drawer share the connection entry.
                                        hdpath = "USB2";
                                        // Edit_List elements are value tuples. Each is copied,
                                        // changed and written back.
                                        var posItem = XmlAccess.Edit_List[0][0];
                                        // Printer entry 0 gets the new path "USB2"; the drawer
                                        // entry below gets the same value so both stay on one
                                        // connection.
                                        posItem.Item5 = hdpath;
                                        XmlAccess.Edit_List[0][0] = posItem;
                                        var casItem = XmlAccess.Edit_List[1][0];
                                        // Drawer entry 0 receives the same "USB2" path so the two
                                        // edit lists agree.
                                        casItem.Item5 = hdpath;
                                        XmlAccess.Edit_List[1][0] = casItem;
                                    }
                                }
                                else if (XmlAccess.Edit_List[0][4].Rest.Item1 == "SERIAL")
                                {
                                    //COMポート指定であった場合、通信先設定チェック
                                    MessageBox.Show(Data.msg[12, 0], Program.ui.Title[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    // A serial path already in the list is refused; focus goes to
                                    // the port combo so another COM port can be picked.
                                    cmbPortName.Focus(); //フォーカス設定
                                    // Nothing has been written yet at this point, so returning
                                    // leaves the edit lists and the file unchanged.
                                    return;
                                }
                                else
                                {
                                    //IP設定チェック
                                    MessageBox.Show(Data.msg[13, 0], Program.ui.Title[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    // Any non-USB, non-serial duplicate is taken to be an IP
                                    // clash; focus and selection go to the first octet box.
                                    txtIPaddress1.Focus();
                                    txtIPaddress1.SelectAll();
                                    // As with the serial case, the click ends before any flag or
                                    // list is changed.
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // With Data.acc 1 both flags become 1 in every branch, so both devices are handled as
            // changed. item_check results are ORed onto these flags below.
            if (Data.acc == 1)
            {
                //Pos設定値反映確認
                if (chkPosPrinter.Checked != posprinter_checked)
                {
                    // The two branches set the same value, so when Data.acc is 1 pos_check is 1
                    // whatever the checkbox did.
                    pos_check = 1;
                }
                else
                {
                    pos_check = 1;
                }

                //CashDrawer設定値反映確認
                if (chkCashDrawer.Checked != cashdrawer_checked)
                {
                    // Same as for the printer: cas_check becomes 1 on either branch.
                    cas_check = 1;
                }
                else
                {
                    cas_check = 1;
                }
            }
            else
            {
                //Pos設定値反映確認
                if (chkPosPrinter.Checked == true)
                {
                    // pos_check and cas_check are fields of the form. When a box is not ticked,
                    // its flag keeps whatever value it already held from earlier code.
                    pos_check = 1;
                }

                //CashDrawer設定値反映確認
                if (chkCashDrawer.Checked == true)
                {
                    // Only a ticked drawer forces cas_check to 1 here; item_check results can
                    // still raise it later.
                    cas_check = 1;
                }
            }

            //POS、キャッシュドロアー反転した場合の設定
            if (posprinter_checked != cashdrawer_checked)
            {
                // The checkbox states were swapped compared with their earlier values (printer to
                // drawer or the reverse), so both devices are marked changed.
                if (posprinter_checked == chkCashDrawer.Checked && cashdrawer_checked == chkPosPrinter.Checked)
                {
                    // Example: the printer was ticked and the drawer was not before, and now only
                    // the drawer is ticked. Both flags become 1 and, since the printer is now
                    // unticked, cas_flg is set.
                    pos_check = 1;
                    cas_check = 1;
                    if (chkPosPrinter.Checked == false)
                    {
                        // cas_flg here marks that only the drawer is left after the swap, so the
                        // save path later reloads and closes instead of waiting.
                        cas_flg = 1;
                    }
                }
            }

            //キャッシュドロアーだけになった場合の設定
            if (Data.acc == 1)
            {
                // Any change that leaves the printer unchecked (drawer only) sets cas_flg, so the
                // save completes without waiting.
                if (posprinter_checked != chkPosPrinter.Checked || cashdrawer_checked != chkCashDrawer.Checked)
                {
                    // Example: printer ticked before and unticked now, drawer still ticked. The
                    // printer state changed, so cas_flg becomes 1.
                    if (chkPosPrinter.Checked == false)
                    {
                        // Ticking the drawer alone while the printer was already off also sets
                        // cas_flg, since the second comparison catches that change.
                        cas_flg = 1;
                    }
                }
            }


            //登録しないように
            btnRegister.Enabled = false;
            // Both buttons stay disabled until the save fails, nothing changed, or the form
            // closes, which prevents a second registration from starting meanwhile.
            btnCancel.Enabled = false;

            //POS
            if (chkPosPrinter.Checked == true)
            {
                // item_check returns a flag that is ORed into pos_check. Any changed entry makes
                // the printer count as changed.
                if (cmbPortName.Enabled == true)
                {
                    //通信先
                    pos_check |= item_check(0, 0, "HardwarePath", cmbPortName.Text);
                    // The port name is stored twice for the printer: as the HardwarePath of entry
                    // 0 and as the Value of entry 2.
                    pos_check |= item_check(0, 2, "Value", cmbPortName.Text);

                    //ボーレート
                    if (cmbBaudRate.Text == "115200 bps")
                    {
                        // Each baud choice is its combo text without the " bps" suffix. Example:
                        // "115200 bps" gives "115200".
                        baudrate = "115200";
                    }
                    else if (cmbBaudRate.Text == "57600 bps")
                    {
                        // Only the seven listed rates are recognised; the text must match the
                        // combo item exactly, including the space before "bps".
                        baudrate = "57600";
                    }
                    else if (cmbBaudRate.Text == "38400 bps")
                    {
                        baudrate = "38400";
                    }
                    else if (cmbBaudRate.Text == "19200 bps")
                    {
                        baudrate = "19200";
                    }
                    else if (cmbBaudRate.Text == "9600 bps")
                    {
                        // Example: "9600 bps" gives "9600".
                        baudrate = "9600";
                    }
                    else if (cmbBaudRate.Text == "4800 bps")
                    {
                        baudrate = "4800";
                    }
                    else if (cmbBaudRate.Text == "2400 bps")
                    {
                        baudrate = "2400";
                    }
                    else
                    {
                        // Unrecognised baud text falls back to 115200.
                        baudrate = "115200";
                    }

                    //データフォーマット
                    if (cmbFormat.Text == "8 None 1")
                    {
                        // Example: "8 None 1" becomes "N,8,1", the parity letter first, then data
                        // bits and stop bits.
                        data = "N,8,1";
                    }
                    else if (cmbFormat.Text == "8 Even 1")
                    {
                        // Example: "8 Even 1" becomes "E,8,1".
                        data = "E,8,1";
                    }
                    else if (cmbFormat.Text == "8 Odd 1")
                    {
                        data = "O,8,1";
                    }
                    else if (cmbFormat.Text == "7 Even 1")
                    {
                        // Seven-bit formats exist only with even or odd parity; "7 Even 1" becomes
                        // "E,7,1".
                        data = "E,7,1";
                    }
                    else if (cmbFormat.Text == "7 Odd 1")
                    {
                        data = "O,7,1";
                    }
                    else
                    {
                        // Unrecognised format text falls back to N,8,1.
                        data = "N,8,1";
                    }

                    //フロー制御方法
                    handshake = baudrate + "," + data + ",x";
                    // Example: "9600 bps" with "8 Even 1" gives "9600,E,8,1,x".
                    pos_check |= item_check(0, 5, "Value", handshake);
                }

                // Not an else of the port check: if both the port combo and the IP boxes were
                // enabled, both sets of values would be written.
                if (txtIPaddress1.Enabled == true)
                {
                    //通信先
                    hdpath = txtIPaddress1.Text + "." + txtIPaddress2.Text + "." + txtIPaddress3.Text + "." + txtIPaddress4.Text;
                    // hdpath is rebuilt from the boxes, so it replaces any "USB2" value set in the
                    // duplicate loop.
                    pos_check |= item_check(0, 0, "HardwarePath", hdpath);
                }

                //全般：論理名
                pos_check |= item_check(0, 1, "Name", txtPLogicalName.Text);
                //全般：180DPIモード
                if (cmb180DPImode.Text == "Enable")
                {
                    // Entry 53 stores "E" or "D"; text other than "Enable" or "Disable" leaves it
                    // untouched.
                    pos_check |= item_check(0, 53, "Value", "E");
                }
                else if (cmb180DPImode.Text == "Disable")
                {
                    pos_check |= item_check(0, 53, "Value", "D");
                }
                // Entry 39 follows the language selection before the column choice reads it.
                if (cmbLanguageSelection.Enabled == true)
                {
                    if (cmbLanguageSelection.Text == "English (Latin)" || cmbLanguageSelection.Text == "Japanese")
                    {
                        // English (Latin) and Japanese give entry 39 the value "1", which unlocks
                        // the third column choice and the three-value column list below.
                        pos_check |= item_check(0, 39, "Value", "1");
                    }
                    else if (cmbLanguageSelection.Text == "Korean" || cmbLanguageSelection.Text == "Thai" || cmbLanguageSelection.Text == "Traditional Chinese" || cmbLanguageSelection.Text == "Simplifired Chinese")
                    {
                        // The comparison string must match the combo item text exactly, including
                        // its spelling, or no value is written for that language.
                        pos_check |= item_check(0, 39, "Value", "0");
                    }
                }

                //全般：印字桁数
                if (cmb180DPImode.Text == "Disable")
                {
                    // Column choices come in groups of three. Entry 12 gets the chosen column
                    // count, entry 13 the group's list, and entry 16 the group's fixed value (576
                    // for this group). The third choice and the three-value list apply only when
                    // entry 39 is "1"; otherwise the first count is used.
                    if (cmbPrintColumns.Text == Program.ui.CmbItem[21] || cmbPrintColumns.Text == Program.ui.CmbItem[22] || cmbPrintColumns.Text == Program.ui.CmbItem[23])
                    {
                        if (cmbPrintColumns.Text == Program.ui.CmbItem[21])
                        {
                            // Example: CmbItem[21] writes "48" to entry 12; entry 13 then gets
                            // "48,57,72" or "48,57" depending on entry 39, and entry 16 gets
                            // "576".
                            pos_check |= item_check(0, 12, "Value", "48");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[22])
                        {
                            // Example: CmbItem[22] writes "57"; with entry 39 "0" the list in
                            // entry 13 is "48,57", which still contains 57.
                            pos_check |= item_check(0, 12, "Value", "57");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[23])
                        {
                            // Entry 39 has already been set above from the language selection
                            // in this same click.
                            if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                            {
                                // Example: CmbItem[23] with entry 39 "1" writes "72", the list
                                // "48,57,72" and "576".
                                pos_check |= item_check(0, 12, "Value", "72");
                            }
                            else
                            {
                                // With entry 39 "0" the third choice is not allowed, so the first
                                // column count of the group, "48", is written instead.
                                pos_check |= item_check(0, 12, "Value", "48");
                            }
                        }
                        if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                        {
                            // The list in entry 13 depends on entry 39 alone, not on which of the
                            // three choices was picked.
                            pos_check |= item_check(0, 13, "Value", "48,57,72");
                        }
                        else
                        {
                            pos_check |= item_check(0, 13, "Value", "48,57");
                        }
                        // Entry 16 is the same for all three choices of the group.
                        pos_check |= item_check(0, 16, "Value", "576");
                    }
                    else if (cmbPrintColumns.Text == Program.ui.CmbItem[24] || cmbPrintColumns.Text == Program.ui.CmbItem[25] || cmbPrintColumns.Text == Program.ui.CmbItem[26])
                    {
                        if (cmbPrintColumns.Text == Program.ui.CmbItem[24])
                        {
                            // Second group: choices CmbItem[24] to [26] map to 42, 51 and 64
                            // columns, with "512" in entry 16.
                            pos_check |= item_check(0, 12, "Value", "42");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[25])
                        {
                            pos_check |= item_check(0, 12, "Value", "51");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[26])
                        {
                            if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                            {
                                // The third choice of this group gives "64" only when entry 39 is
                                // "1"; otherwise "42" is written.
                                pos_check |= item_check(0, 12, "Value", "64");
                            }
                            else
                            {
                                pos_check |= item_check(0, 12, "Value", "42");
                            }
                        }
                        if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                        {
                            pos_check |= item_check(0, 13, "Value", "42,51,64");
                        }
                        else
                        {
                            pos_check |= item_check(0, 13, "Value", "42,51");
                        }
                        // Every choice in this group sets entry 16 to "512", no matter which
                        // column count was chosen.
                        pos_check |= item_check(0, 16, "Value", "512");
                    }
                    else if (cmbPrintColumns.Text == Program.ui.CmbItem[27] || cmbPrintColumns.Text == Program.ui.CmbItem[28] || cmbPrintColumns.Text == Program.ui.CmbItem[29])
                    {
                        if (cmbPrintColumns.Text == Program.ui.CmbItem[27])
                        {
                            // Third group: CmbItem[27] to [29] map to 35, 42 and 52 columns, with
                            // "420" in entry 16.
                            pos_check |= item_check(0, 12, "Value", "35");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[28])
                        {
                            // The value "42" also appears in the second group; the group is chosen
                            // by which CmbItem text matched, not by the number.
                            pos_check |= item_check(0, 12, "Value", "42");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[29])
                        {
                            if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                            {
                                pos_check |= item_check(0, 12, "Value", "52");
                            }
                            else
                            {
                                // With entry 39 "0", CmbItem[29] falls back to "35", the first
                                // count of its group.
                                pos_check |= item_check(0, 12, "Value", "35");
                            }
                        }
                        if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                        {
                            pos_check |= item_check(0, 13, "Value", "35,42,52");
                        }
                        else
                        {
                            pos_check |= item_check(0, 13, "Value", "35,42");
                        }
                        // Fixed value for this group.
                        pos_check |= item_check(0, 16, "Value", "420");
                    }
                    else if (cmbPrintColumns.Text == Program.ui.CmbItem[30] || cmbPrintColumns.Text == Program.ui.CmbItem[31] || cmbPrintColumns.Text == Program.ui.CmbItem[32])
                    {
                        if (cmbPrintColumns.Text == Program.ui.CmbItem[30])
                        {
                            // Fourth group: CmbItem[30] to [32] map to 32, 38 and 48 columns, with
                            // "384" in entry 16.
                            pos_check |= item_check(0, 12, "Value", "32");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[31])
                        {
                            pos_check |= item_check(0, 12, "Value", "38");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[32])
                        {
                            if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                            {
                                pos_check |= item_check(0, 12, "Value", "48");
                            }
                            else
                            {
                                // The fallback for the third choice is "32", the first count of
                                // this group.
                                pos_check |= item_check(0, 12, "Value", "32");
                            }
                        }
                        if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                        {
                            pos_check |= item_check(0, 13, "Value", "32,38,48");
                        }
                        else
                        {
                            pos_check |= item_check(0, 13, "Value", "32,38");
                        }
                        // Fixed value for this group.
                        pos_check |= item_check(0, 16, "Value", "384");
                    }
                    else if (cmbPrintColumns.Text == Program.ui.CmbItem[33] || cmbPrintColumns.Text == Program.ui.CmbItem[34] || cmbPrintColumns.Text == Program.ui.CmbItem[35])
                    {
                        if (cmbPrintColumns.Text == Program.ui.CmbItem[33])
                        {
                            // Fifth group: CmbItem[33] to [35] map to 30, 36 and 45 columns, with
                            // "360" in entry 16.
                            pos_check |= item_check(0, 12, "Value", "30");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[34])
                        {
                            pos_check |= item_check(0, 12, "Value", "36");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[35])
                        {
                            if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                            {
                                pos_check |= item_check(0, 12, "Value", "45");
                            }
                            else
                            {
                                // Third choice without entry 39 "1" falls back to "30".
                                pos_check |= item_check(0, 12, "Value", "30");
                            }
                        }
                        if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                        {
                            pos_check |= item_check(0, 13, "Value", "30,36,45");
                        }
                        else
                        {
                            pos_check |= item_check(0, 13, "Value", "30,36");
                        }
                        // If the combo text matches none of the fifteen items, entries 12, 13 and
                        // 16 are left as they were.
                        pos_check |= item_check(0, 16, "Value", "360");
                    }
                }
                else
                {
                    // With 180DPI mode not "Disable", only two column groups are offered.
                    if (cmbPrintColumns.Text == Program.ui.CmbItem[24] || cmbPrintColumns.Text == Program.ui.CmbItem[25] || cmbPrintColumns.Text == Program.ui.CmbItem[26])
                    {
                        // Same numbers as the Disable branch's CmbItem[24] to [26] group: 42, 51
                        // or 64 columns, list per entry 39, and "512".
                        if (cmbPrintColumns.Text == Program.ui.CmbItem[24])
                        {
                            pos_check |= item_check(0, 12, "Value", "42");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[25])
                        {
                            pos_check |= item_check(0, 12, "Value", "51");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[26])
                        {
                            if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                            {
                                // Only reached when entry 39 is "1"; otherwise "42" is written
                                // below.
                                pos_check |= item_check(0, 12, "Value", "64");
                            }
                            else
                            {
                                pos_check |= item_check(0, 12, "Value", "42");
                            }
                        }
                        if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                        {
                            pos_check |= item_check(0, 13, "Value", "42,51,64");
                        }
                        else
                        {
                            pos_check |= item_check(0, 13, "Value", "42,51");
                        }
                        // Fixed value, as in the matching Disable group.
                        pos_check |= item_check(0, 16, "Value", "512");
                    }
                    else if (cmbPrintColumns.Text == Program.ui.CmbItem[39] || cmbPrintColumns.Text == Program.ui.CmbItem[40] || cmbPrintColumns.Text == Program.ui.CmbItem[41])
                    {
                        // This group uses CmbItem[39] to [41] but writes the same numbers as the
                        // CmbItem[33] to [35] group: 30, 36 or 45 columns and "360".
                        if (cmbPrintColumns.Text == Program.ui.CmbItem[39])
                        {
                            pos_check |= item_check(0, 12, "Value", "30");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[40])
                        {
                            pos_check |= item_check(0, 12, "Value", "36");
                        }
                        else if (cmbPrintColumns.Text == Program.ui.CmbItem[41])
                        {
                            if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                            {
                                // With entry 39 "1" the third choice gives "45"; otherwise the
                                // group falls back to "30".
                                pos_check |= item_check(0, 12, "Value", "45");
                            }
                            else
                            {
                                pos_check |= item_check(0, 12, "Value", "30");
                            }
                        }
                        if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")
                        {
                            pos_check |= item_check(0, 13, "Value", "30,36,45");
                        }
                        else
                        {
                            pos_check |= item_check(0, 13, "Value", "30,36");
                        }
                        // Text outside both groups of this branch writes nothing to entries 12, 13
                        // or 16.
                        pos_check |= item_check(0, 16, "Value", "360");
                    }
                }

                //全般：印字濃度
                if (cmbPrintDensity.Text == "130%")
                {
                    // Density percentages are stored without the "%" sign, in entry 26; example:
                    // "130%" gives "130".
                    pos_check |= item_check(0, 26, "Value", "130");
                }
                else if (cmbPrintDensity.Text == "120%")
                {
                    pos_check |= item_check(0, 26, "Value", "120");
                }
                else if (cmbPrintDensity.Text == "110%")
                {
                    pos_check |= item_check(0, 26, "Value", "110");
                }
                else if (cmbPrintDensity.Text == "100%")
                {
                    pos_check |= item_check(0, 26, "Value", "100");
                }
                else if (cmbPrintDensity.Text == "90%")
                {
                    pos_check |= item_check(0, 26, "Value", "90");
                }
                else if (cmbPrintDensity.Text == "80%")
                {
                    pos_check |= item_check(0, 26, "Value", "80");
                }
                else if (cmbPrintDensity.Text == "70%")
                {
                    // The listed steps run from 70 to 130 percent; any other text leaves entry 26
                    // unchanged.
                    pos_check |= item_check(0, 26, "Value", "70");
                }

                //全般：印字スピード
                if (cmbPrintSpeed.Text == "100mm/s")
                {
                    // Speeds are stored without the "mm/s" unit, in entry 28; example: "230mm/s"
                    // gives "230".
                    pos_check |= item_check(0, 28, "Value", "100");
                }
                else if (cmbPrintSpeed.Text == "120mm/s")
                {
                    pos_check |= item_check(0, 28, "Value", "120");
                }
                else if (cmbPrintSpeed.Text == "150mm/s")
                {
                    pos_check |= item_check(0, 28, "Value", "150");
                }
                else if (cmbPrintSpeed.Text == "180mm/s")
                {
                    pos_check |= item_check(0, 28, "Value", "180");
                }
                else if (cmbPrintSpeed.Text == "230mm/s")
                {
                    pos_check |= item_check(0, 28, "Value", "230");
                }
                else if (cmbPrintSpeed.Text == "260mm/s")
                {
                    pos_check |= item_check(0, 28, "Value", "260");
                }
                else if (cmbPrintSpeed.Text == "300mm/s")
                {
                    pos_check |= item_check(0, 28, "Value", "300");
                }
                else if (cmbPrintSpeed.Text == "350mm/s")
                {
                    pos_check |= item_check(0, 28, "Value", "350");
                }
                else if (cmbPrintSpeed.Text == "400mm/s")
                {
                    // Text outside the nine listed speeds writes nothing to entry 28.
                    pos_check |= item_check(0, 28, "Value", "400");
                }

                //言語選択
                if (cmbLanguageSelection.Enabled == true)
                {
                    if (cmbLanguageSelection.Text == "English (Latin)")
                    {
                        // Entry 55 takes the language position 0 to 5 in the order English
                        // (Latin), Korean, Thai, Traditional Chinese, the Chinese entry below, and
                        // Japanese.
                        pos_check |= item_check(0, 55, "Value", "0");
                        // Each language writes four entries together: 55 the language index, 18
                        // the list, 19 the selected value, and 39 the flag that the column choice
                        // reads.
                        pos_check |= item_check(0, 18, "Value", "437,850,852,857,858,860,863,864,865,866,869,932,998,1252,28592,28597");
                        // The value written to entry 19 is always one of the numbers in the list
                        // written to entry 18 for the same language.
                        pos_check |= item_check(0, 19, "Value", "998");
                        // Entry 39 gets the same value here as in the language block before the
                        // column settings, so the two writes agree.
                        pos_check |= item_check(0, 39, "Value", "1");
                    }
                    else if (cmbLanguageSelection.Text == "Korean")
                    {
                        pos_check |= item_check(0, 55, "Value", "1");
                        // Korean uses a shorter list than English; 949 appears in it and is also
                        // the selected value in entry 19.
                        pos_check |= item_check(0, 18, "Value", "437,850,858,860,863,865,932,949,998");
                        pos_check |= item_check(0, 19, "Value", "949");
                        pos_check |= item_check(0, 39, "Value", "0");
                    }
                    else if (cmbLanguageSelection.Text == "Thai")
                    {
                        pos_check |= item_check(0, 55, "Value", "2");
                        // Thai follows the same four-entry pattern, with 874 both in the list and
                        // selected.
                        pos_check |= item_check(0, 18, "Value", "437,850,858,860,863,865,874,932,998");
                        pos_check |= item_check(0, 19, "Value", "874");
                        pos_check |= item_check(0, 39, "Value", "0");
                    }
                    else if (cmbLanguageSelection.Text == "Traditional Chinese")
                    {
                        pos_check |= item_check(0, 55, "Value", "3");
                        // Traditional Chinese selects 950 from its list.
                        pos_check |= item_check(0, 18, "Value", "437,850,858,860,863,865,932,950,998");
                        pos_check |= item_check(0, 19, "Value", "950");
                        pos_check |= item_check(0, 39, "Value", "0");
                    }
                    else if (cmbLanguageSelection.Text == "Simplifired Chinese")
                    {
                        pos_check |= item_check(0, 55, "Value", "4");
                        // The comparison string must match the combo item exactly; this language
                        // selects 936.
                        pos_check |= item_check(0, 18, "Value", "437,850,858,860,863,865,932,936,998");
                        pos_check |= item_check(0, 19, "Value", "936");
                        pos_check |= item_check(0, 39, "Value", "0");
                    }
                    else if (cmbLanguageSelection.Text == "Japanese")
                    {
                        pos_check |= item_check(0, 55, "Value", "5");
                        // Japanese shares the English list and the entry 39 value "1", but selects
                        // 932 in entry 19.
                        pos_check |= item_check(0, 18, "Value", "437,850,852,857,858,860,863,864,865,866,869,932,998,1252,28592,28597");
                        pos_check |= item_check(0, 19, "Value", "932");
                        pos_check |= item_check(0, 39, "Value", "1");
                    }
                }

                //韓国語フォント
                if (cmbKoreanFont.Enabled == true)
                {
                    // The font name itself is stored in entry 57, so the combo text and the stored
                    // value are identical.
                    if (cmbKoreanFont.Text == "Mincho")
                    {
                        pos_check |= item_check(0, 57, "Value", "Mincho");
                    }
                    else if (cmbKoreanFont.Text == "Gothic")
                    {
                        pos_check |= item_check(0, 57, "Value", "Gothic");
                    }
                }

                //スムージング
                if (cmbSmoothing.Text == "Off")
                {
                    // Smoothing goes to entry 11 as "0", "1" or "2" for Off, Mode1 and Mode2.
                    pos_check |= item_check(0, 11, "Value", "0");
                }
                else if (cmbSmoothing.Text == "Mode1")
                {
                    pos_check |= item_check(0, 11, "Value", "1");
                }
                else if (cmbSmoothing.Text == "Mode2")
                {
                    pos_check |= item_check(0, 11, "Value", "2");
                }

                //PNE検出
                if (cmbPNEDetect.Text == "Enable")
                {
                    // Entry 29 stores "E" or "D"; other text leaves it unchanged.
                    pos_check |= item_check(0, 29, "Value", "E");
                }
                else if (cmbPNEDetect.Text == "Disable")
                {
                    pos_check |= item_check(0, 29, "Value", "D");
                }

                //拡張フォント
                if (cmbExtensionFont.Text == "On")
                {
                    // Turning the extension font on changes three entries together: 37 becomes
                    // "1", 38 becomes "2" and 15 becomes "34".
                    pos_check |= item_check(0, 37, "Value", "1");
                    pos_check |= item_check(0, 38, "Value", "2");
                    pos_check |= item_check(0, 15, "Value", "34");
                }
                else if (cmbExtensionFont.Text == "Off")
                {
                    // Turning it off resets the same three entries to "0", "0" and "30"; text
                    // other than On or Off touches none of them.
                    pos_check |= item_check(0, 37, "Value", "0");
                    pos_check |= item_check(0, 38, "Value", "0");
                    pos_check |= item_check(0, 15, "Value", "30");
                }

                //カッターモード
                if (cmbCutterMode.Enabled == true)
                {
                    // Only while the combo is enabled; the stored value is the first letter of the
                    // mode, here "C" for Command.
                    if (cmbCutterMode.Text == "Command")
                    {
                        pos_check |= item_check(0, 59, "Value", "C");
                    }
                    else if (cmbCutterMode.Text == "Full")
                    {
                        pos_check |= item_check(0, 59, "Value", "F");
                    }
                    else if (cmbCutterMode.Text == "Partial")
                    {
                        pos_check |= item_check(0, 59, "Value", "P");
                    }
                }

                //カバークローズ時カット
                if (cmbCutatCoverClose.Text == "Enable")
                {
                    // Entry 40 stores "E" or "D".
                    pos_check |= item_check(0, 40, "Value", "E");
                }
                else if (cmbCutatCoverClose.Text == "Disable")
                {
                    pos_check |= item_check(0, 40, "Value", "D");
                }

                //全般：エラー時ブザー
                if (cmbErrorAlert.Text == "None")
                {
                    // Entry 41 stores the first letter of the choice: "N", "O" or "C".
                    pos_check |= item_check(0, 41, "Value", "N");
                }
                else if (cmbErrorAlert.Text == "One Time")
                {
                    pos_check |= item_check(0, 41, "Value", "O");
                }
                else if (cmbErrorAlert.Text == "Continuous")
                {
                    pos_check |= item_check(0, 41, "Value", "C");
                }

                //全般：ブザー間隔
                if (cmbBuzzerInterval.Text == "Pattern 1")
                {
                    // Entry 42 stores the pattern number, "1" to "5".
                    pos_check |= item_check(0, 42, "Value", "1");
                }
                else if (cmbBuzzerInterval.Text == "Pattern 2")
                {
                    pos_check |= item_check(0, 42, "Value", "2");
                }
                else if (cmbBuzzerInterval.Text == "Pattern 3")
                {
                    pos_check |= item_check(0, 42, "Value", "3");
                }
                else if (cmbBuzzerInterval.Text == "Pattern 4")
                {
                    pos_check |= item_check(0, 42, "Value", "4");
                }
                else if (cmbBuzzerInterval.Text == "Pattern 5")
                {
                    pos_check |= item_check(0, 42, "Value", "5");
                }

                //全般：ブザー繰り返し
                if (cmbBuzzerRepetition.Text == "Zero")
                {
                    // Entry 43 stores the repetition count as a digit, from "Zero" as "0" to
                    // "Five" as "5".
                    pos_check |= item_check(0, 43, "Value", "0");
                }
                else if (cmbBuzzerRepetition.Text == "One")
                {
                    pos_check |= item_check(0, 43, "Value", "1");
                }
                else if (cmbBuzzerRepetition.Text == "Two")
                {
                    pos_check |= item_check(0, 43, "Value", "2");
                }
                else if (cmbBuzzerRepetition.Text == "Three")
                {
                    pos_check |= item_check(0, 43, "Value", "3");
                }
                else if (cmbBuzzerRepetition.Text == "Four")
                {
                    pos_check |= item_check(0, 43, "Value", "4");
                }
                else if (cmbBuzzerRepetition.Text == "Five")
                {
                    pos_check |= item_check(0, 43, "Value", "5");
                }

                //全般：カット後ブザー
                if (cmbBuzzerafterCut.Text == "Enable")
                {
                    // Entry 44 stores "E" or "D".
                    pos_check |= item_check(0, 44, "Value", "E");
                }
                else if (cmbBuzzerafterCut.Text == "Disable")
                {
                    pos_check |= item_check(0, 44, "Value", "D");
                }

                //用紙切れセンサー
                if (cmbPaperOutSensor.Enabled == true)
                {
                    // Checked only while the combo is enabled; entry 60 stores "E" or "D".
                    if (cmbPaperOutSensor.Text == "Enable")
                    {
                        pos_check |= item_check(0, 60, "Value", "E");
                    }
                    else if (cmbPaperOutSensor.Text == "Disable")
                    {
                        pos_check |= item_check(0, 60, "Value", "D");
                    }
                }

                //用紙切れブザー
                if(cmbPaperOutBuzzer.Enabled == true)
                {
                    // Uses the same letters as the error alert: "N", "O" or "C", here into entry
                    // 61.
                    if (cmbPaperOutBuzzer.Text == "None")
                    {
                        pos_check |= item_check(0, 61, "Value", "N");
                    }
                    else if (cmbPaperOutBuzzer.Text == "One Time")
                    {
                        pos_check |= item_check(0, 61, "Value", "O");
                    }
                    else if (cmbPaperOutBuzzer.Text == "Continuous")
                    {
                        pos_check |= item_check(0, 61, "Value", "C");
                    }
                }

                //全般：ログレベル
                if (cmbPLogLevel.Text == "Disable")
                {
                    // Printer log level goes to entry 22 as "0", "1" or "2".
                    pos_check |= item_check(0, 22, "Value", "0");
                }
                else if (cmbPLogLevel.Text == "Enable(Normal)")
                {
                    pos_check |= item_check(0, 22, "Value", "1");
                }
                else if (cmbPLogLevel.Text == "Enable(Error)")
                {
                    pos_check |= item_check(0, 22, "Value", "2");
                }
                // The log folder and file name are written only while logging is enabled. With
                // logging disabled the old values are kept.
                if (cmbPLogLevel.Text != "Disable")
                {
                    //全般：ログ格納フォルダ
                    pos_check |= item_check(0, 20, "Value", txtPLogFolder.Text);

                    //全般：ログファイル名
                    pos_check |= item_check(0, 21, "Value", txtPLogFileName.Text);
                }
            }

            //キャッシュドロアー
            if (chkCashDrawer.Checked == true)
            {
                // The drawer gets the same port and framing values as the printer, in its own
                // entry numbering.
                if (cmbPortName.Enabled == true)
                {
                    //通信先
                    cas_check |= item_check(1, 0, "HardwarePath", cmbPortName.Text);
                    // Drawer entries 0 and 2 get the port name, the same pair of entries as the
                    // printer.
                    cas_check |= item_check(1, 2, "Value", cmbPortName.Text);

                    //ボーレート
                    if (cmbBaudRate.Text == "115200 bps")
                    {
                        // This baud mapping repeats the printer's; a change to one mapping has to
                        // be made in both places for the two devices to stay in step.
                        baudrate = "115200";
                    }
                    else if (cmbBaudRate.Text == "57600 bps")
                    {
                        baudrate = "57600";
                    }
                    else if (cmbBaudRate.Text == "38400 bps")
                    {
                        baudrate = "38400";
                    }
                    else if (cmbBaudRate.Text == "19200 bps")
                    {
                        baudrate = "19200";
                    }
                    else if (cmbBaudRate.Text == "9600 bps")
                    {
                        baudrate = "9600";
                    }
                    else if (cmbBaudRate.Text == "4800 bps")
                    {
                        baudrate = "4800";
                    }
                    else if (cmbBaudRate.Text == "2400 bps")
                    {
                        baudrate = "2400";
                    }
                    else
                    {
                        // Unknown baud text falls back to "115200", as for the printer.
                        baudrate = "115200";
                    }

                    //データフォーマット
                    if (cmbFormat.Text == "8 None 1")
                    {
                        // Same framing mapping as the printer; "8 None 1" gives "N,8,1".
                        data = "N,8,1";
                    }
                    else if (cmbFormat.Text == "8 Even 1")
                    {
                        data = "E,8,1";
                    }
                    else if (cmbFormat.Text == "8 Odd 1")
                    {
                        data = "O,8,1";
                    }
                    else if (cmbFormat.Text == "7 Even 1")
                    {
                        data = "E,7,1";
                    }
                    else if (cmbFormat.Text == "7 Odd 1")
                    {
                        data = "O,7,1";
                    }
                    else
                    {
                        // Unknown format text falls back to "N,8,1".
                        data = "N,8,1";
                    }

                    //フロー制御方法
                    handshake = baudrate + "," + data + ",x";
                    // Example: "19200 bps" with "7 Odd 1" stores "19200,O,7,1,x" in drawer entry
                    // 5.
                    cas_check |= item_check(1, 5, "Value", handshake);
                }

                // As for the printer, this is separate from the port check, so both connection
                // kinds would be written if both were enabled.
                if (txtIPaddress1.Enabled == true)
                {
                    //通信先
                    hdpath = txtIPaddress1.Text + "." + txtIPaddress2.Text + "." + txtIPaddress3.Text + "." + txtIPaddress4.Text;
                    // hdpath is recomputed from the boxes for the drawer's entry 0.
                    cas_check |= item_check(1, 0, "HardwarePath", hdpath);
                }

                //全般：論理名
                cas_check |= item_check(1, 1, "Name", txtCLogicalName.Text);

                //ドロアーNo
                if (cmbDrawerNo.Text == "1")
                {
                    // Drawer 1 stores "1" in entry 11 and "T" in entry 22; drawer 2 stores "2" and
                    // "F".
                    cas_check |= item_check(1, 11, "Value", "1");
                    // Entry 22 is changed only together with entry 11; other text in the drawer
                    // number combo changes neither.
                    cas_check |= item_check(1, 22, "Value", "T");
                    // Entry 17 is passed its own current value.
                    cas_check |= item_check(1, 17, "Value", XmlAccess.Edit_List[1][17].Rest.Item1);
                }
                else if (cmbDrawerNo.Text == "2")
                {
                    // Drawer 2 mirrors drawer 1 with "2" and "F".
                    cas_check |= item_check(1, 11, "Value", "2");
                    cas_check |= item_check(1, 22, "Value", "F");
                    cas_check |= item_check(1, 17, "Value", XmlAccess.Edit_List[1][17].Rest.Item1);
                }

                //オープン信号設定
                if (cmbDrawerStatus.Text == "Normal")
                {
                    // Entry 23 stores "0" for Normal and "1" for Invert.
                    cas_check |= item_check(1, 23, "Value", "0");
                }
                else if (cmbDrawerStatus.Text == "Invert")
                {
                    cas_check |= item_check(1, 23, "Value", "1");
                }

                //全般：ログレベル
                if (cmbCLogLevel.Text == "Disable")
                {
                    // The drawer keeps its log settings in entries 14, 12 and 13, unlike the
                    // printer's 22, 20 and 21.
                    cas_check |= item_check(1, 14, "Value", "0");
                }
                else if (cmbCLogLevel.Text == "Enable(Normal)")
                {
                    cas_check |= item_check(1, 14, "Value", "1");
                }
                else if (cmbCLogLevel.Text == "Enable(Error)")
                {
                    cas_check |= item_check(1, 14, "Value", "2");
                }
                // As for the printer, the log path is written only while logging is enabled.
                if (cmbCLogLevel.Text != "Disable")
                {
                    //全般：ログ格納フォルダ
                    cas_check |= item_check(1, 12, "Value", txtCLogFolder.Text);

                    //全般：ログファイル名
                    cas_check |= item_check(1, 13, "Value", txtCLogFileName.Text);
                }
            }

            //共通：エミュレーション機能
            regcheck();

            //構成ファイル情報を作り替える
            i = 0;
            // With no configuration file, the list is built from scratch in this order: header,
            // printer section open, printer detail, printer section close, drawer section open,
            // drawer detail, drawer section close, then the two closing entries. i counts
            // positions so each detail's index is recorded.
            if (File.Exists("C:\\ProgramData\\Microsoft\\Point Of Service\\Configuration\\Configuration.xml") == false)
            {
                //構成ファイル作成
                XmlAccess.Reg_List.Clear();

                // The header entry takes index 0, and i moves to 1.
                XmlAccess.Reg_List.Add(Data.Init_List[0]);
                i++;

                // This branch requires pos_check to equal 1, while the skeleton branch below
                // accepts any nonzero value.
                if (pos_check == 1)
                {
                    // Init_List[1] opens the printer section, at index 1.
                    XmlAccess.Reg_List.Add(Data.Init_List[1]);
                    i++;

                    //POSプリンター詳細
                    XmlAccess.Reg_List.Add(new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Edit_List[0]));
                    // The printer detail always lands at index 2 here, after header 0 and section
                    // open 1.
                    Data.posprinter_regno = i;
                    i++;

                    // Init_List[14] closes the printer section, at index 3.
                    XmlAccess.Reg_List.Add(Data.Init_List[14]);
                    i++;
                }
                if (cas_check == 1)
                {
                    // Init_List[15] opens the drawer section; with both devices it lands at index
                    // 4.
                    XmlAccess.Reg_List.Add(Data.Init_List[15]);
                    i++;

                    //キャッシュドロアー詳細
                    XmlAccess.Reg_List.Add(new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Edit_List[1]));
                    // With both devices the drawer detail is at index 5 (0 header, 1–3 printer, 4
                    // drawer open). With the drawer alone it is at index 2.
                    Data.cashdrawer_regno = i;
                    i++;

                    // Init_List[28] closes the drawer section.
                    XmlAccess.Reg_List.Add(Data.Init_List[28]);
                    i++;
                }

                // Example: with both devices the list holds nine entries, with Init_List[29] at
                // index 7 and Init_List[30] at index 8.
                XmlAccess.Reg_List.Add(Data.Init_List[29]);
                i++;

                XmlAccess.Reg_List.Add(Data.Init_List[30]);
            }
            else if (pos_start == 0 && pos_end == 0 && cas_start == 0 && cas_end == 0 && oth_start == 0 && oth_end == 0)
            {
                // All section bounds are zero, so the existing file yielded no device sections.
                // The list is reset to a three-entry skeleton (header, Init_List[29],
                // Init_List[30]), and the device entries are inserted before the closing ones.
                i = 0;
                // Any entries already in Reg_List are dropped before the skeleton is built.
                XmlAccess.Reg_List.Clear();
                XmlAccess.Reg_List.Insert(0, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[0]));
                XmlAccess.Reg_List.Insert(1, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[29]));
                // Each skeleton entry is a new list built from the Init_List entry, so later
                // changes to Reg_List do not reach Init_List through these entries.
                XmlAccess.Reg_List.Insert(2, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[30]));
                // Index 0 already holds Init_List[0], so this insert is skipped on the freshly
                // built skeleton.
                if (XmlAccess.Reg_List[i][0].Item1 != "PointOfServiceConfig")
                {
                    XmlAccess.Reg_List.Insert(i, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[0]));
                }
                // i now points at the Init_List[29] entry of the skeleton, which is where the
                // first device entry gets inserted.
                i++;

                if (pos_check != 0)
                {
                    // An entry is inserted only where the current slot starts with
                    // "PointOfServiceConfig", i.e. the closing entries of the skeleton. Each
                    // Insert pushes them one further down, so i always points just past the last
                    // added entry.
                    if (XmlAccess.Reg_List[i][0].Item1 == "PointOfServiceConfig")
                    {
                        // Example trace with both devices: the skeleton [header, 29, 30] becomes
                        // [header, open, 29, 30] here, and i moves to 2.
                        XmlAccess.Reg_List.Insert(i, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[1]));
                    }
                    i++;

                    //POSプリンター詳細
                    if (XmlAccess.Reg_List[i][0].Item1 == "PointOfServiceConfig")
                    {
                        // posprinter_regno is updated only when the detail was actually inserted
                        // at i.
                        XmlAccess.Reg_List.Insert(i, new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Edit_List[0]));
                        // In the same trace the printer detail lands at 2, so posprinter_regno
                        // becomes 2.
                        Data.posprinter_regno = i;
                    }
                    i++;

                    if (XmlAccess.Reg_List[i][0].Item1 == "PointOfServiceConfig")
                    {
                        // The printer close entry lands at 3, and i moves to 4.
                        XmlAccess.Reg_List.Insert(i, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[14]));
                    }
                    i++;
                }
                if (cas_check != 0)
                {
                    if (XmlAccess.Reg_List[i][0].Item1 == "PointOfServiceConfig")
                    {
                        // The drawer open entry lands at 4.
                        XmlAccess.Reg_List.Insert(i, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[15]));
                    }
                    i++;

                    //キャッシュドロアー詳細
                    if (XmlAccess.Reg_List[i][0].Item1 == "PointOfServiceConfig")
                    {
                        XmlAccess.Reg_List.Insert(i, new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Edit_List[1]));
                        // The drawer detail lands at 5, so cashdrawer_regno becomes 5.
                        Data.cashdrawer_regno = i;
                    }
                    i++;

                    if (XmlAccess.Reg_List[i][0].Item1 == "PointOfServiceConfig")
                    {
                        // The drawer close entry lands at 6, and i moves to 7.
                        XmlAccess.Reg_List.Insert(i, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[28]));
                    }
                    i++;
                }

                // The closing Init_List[29] entry is added only if it is not already at position
                // i.
                if (XmlAccess.Reg_List[i][0].Item1 != "PointOfServiceConfig")
                {
                    // In the trace, index 7 already holds Init_List[29], so nothing is inserted
                    // and the list ends with [29, 30] at 7 and 8.
                    XmlAccess.Reg_List.Insert(i, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[29]));
                }
            }
            else
            {
                //構成ファイル変更
                if (chkPosPrinter.Checked == true)
                {
                    // pos_end not 0 means a printer section already exists in the file.
                    if (pos_end != 0)
                    {
                        // The existing-file branch uses the section bounds worked out earlier;
                        // pos_end is the index before which a new detail is inserted.
                        if (Data.acc == 2)
                        {
                            // When Data.acc is 2, a new detail entry is inserted at the section
                            // end and existing printer details are kept.
                            XmlAccess.Reg_List.Insert(pos_end, new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Edit_List[0]));
                            // pos_end is advanced so that it still marks the end of the printer
                            // section after the list grows by one.
                            Data.posprinter_regno = pos_end;
                            pos_end++;
                        }
                        else if (pos_check != 0)
                        {
                            // pos_no 0 means the section has no printer detail yet. The printer
                            // takes the drawer's entries 0, 2 and 18 (as its 0, 2 and 34) so both
                            // devices share one connection. Each RemoveAt/Insert pair replaces an
                            // element in place.
                            if (pos_no == 0)
                            {
                                //キャッシュドロアの値をコピー
                                XmlAccess.Edit_List[0].RemoveAt(0);
                                // Printer entry 0 now holds the drawer's entry 0; the
                                // RemoveAt/Insert pair keeps the list length and every other index
                                // unchanged.
                                XmlAccess.Edit_List[0].Insert(0, XmlAccess.Edit_List[1][0]);
                                XmlAccess.Edit_List[0].RemoveAt(2);
                                // Entry 2 is replaced in the same way with the drawer's entry 2.
                                XmlAccess.Edit_List[0].Insert(2, XmlAccess.Edit_List[1][2]);
                                // Entry 34 must exist in the printer list, and entry 18 in the
                                // drawer list, for this pair to work.
                                XmlAccess.Edit_List[0].RemoveAt(34);
                                // Printer entry 34 corresponds to drawer entry 18. The two lists
                                // are indexed differently.
                                XmlAccess.Edit_List[0].Insert(34, XmlAccess.Edit_List[1][18]);

                                // The new detail is inserted before pos_end, and posprinter_regno
                                // records its index.
                                XmlAccess.Reg_List.Insert(pos_end, new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Edit_List[0]));
                                Data.posprinter_regno = pos_end;
                                pos_end++;
                            }
                            else
                            {
                                // For a USB printer, entry 2 is reset to "USB000000" and entry 34
                                // to "000000" before the detail is stored.
                                if (XmlAccess.Edit_List[0][4].Rest.Item1 == "USB")
                                {
                                    // The elements are value tuples. The element must be copied,
                                    // changed and assigned back, because assigning a field of the
                                    // indexer result would not change the list.
                                    var pathItem = XmlAccess.Edit_List[0][2];
                                    pathItem.Rest.Item1 = "USB000000";
                                    XmlAccess.Edit_List[0][2] = pathItem;
                                    var lockItem = XmlAccess.Edit_List[0][34];
                                    lockItem.Rest.Item1 = "000000";
                                    XmlAccess.Edit_List[0][34] = lockItem;
                                }
                                //直接書き換え
                                XmlAccess.Reg_List[pos_no] = XmlAccess.Edit_List[0];
                                // A nonzero pos_no points at the existing printer detail, which is
                                // replaced in place with the edit list, so no index shifts.
                                Data.posprinter_regno = pos_no;
                            }
                        }
                    }
                    else
                    {
                        // Chooses where the new printer section goes. After the common section if
                        // it comes last; otherwise at the drawer section start, which places the
                        // printer before the drawer.
                        if ((oth_end > cas_end))
                        {
                            // The common section comes last. If a drawer section exists, the
                            // printer is placed at the drawer's start and pushes the drawer down
                            // by two or more entries.
                            if (cas_end != 0)
                            {
                                // Example: drawer section starting at 4 gives pos_start 4, so the
                                // printer section is inserted in front of it.
                                pos_start = cas_start; //POS挿入箇所調整
                            }
                            else
                            {
                                // Example: common section ending at 7 with no drawer section gives
                                // pos_start 8.
                                pos_start = oth_end + 1;
                            }
                        }
                        else if (oth_end != 0)
                        {
                            // Example: common section ending at 6, drawer section after it, gives
                            // pos_start 7.
                            pos_start = oth_end + 1;
                        }
                        else
                        {
                            // With no common section (oth_end 0), the printer goes where the
                            // drawer section starts.
                            pos_start = cas_start;
                        }

                        //セクション：POSプリンター挿入
                        XmlAccess.Reg_List.Insert(pos_start, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[1]));
                        // The detail goes directly after the section-open entry.
                        pos_no = pos_start + 1;

                        // With a drawer also selected, the printer takes the drawer's entry 0 for
                        // the shared port. A USB connection resets entries 2 and 34; otherwise it
                        // copies drawer entries 2 and 18.
                        if (chkCashDrawer.Checked == true)
                        {
                            //キャッシュドロアーの値をコピー
                            XmlAccess.Edit_List[0].RemoveAt(0);
                            // The drawer's entry 0 is copied first, so the printer and drawer
                            // share the same HardwarePath whatever the connection type.
                            XmlAccess.Edit_List[0].Insert(0, XmlAccess.Edit_List[1][0]);
                            // The type is read from printer entry 4, which is not replaced by the
                            // copy above.
                            if (XmlAccess.Edit_List[0][4].Rest.Item1 == "USB")
                            {
                                var pathItem = XmlAccess.Edit_List[0][2];
                                pathItem.Rest.Item1 = "USB000000";
                                XmlAccess.Edit_List[0][2] = pathItem;
                                var lockItem = XmlAccess.Edit_List[0][34];
                                lockItem.Rest.Item1 = "000000";
                                XmlAccess.Edit_List[0][34] = lockItem;
                            }
                            else
                            {
                                // Non-USB connections take the drawer's entry 2 and its entry 18
                                // (as printer 34), so both share the same settings in those
                                // entries.
                                XmlAccess.Edit_List[0].RemoveAt(2);
                                XmlAccess.Edit_List[0].Insert(2, XmlAccess.Edit_List[1][2]);
                                XmlAccess.Edit_List[0].RemoveAt(34);
                                XmlAccess.Edit_List[0].Insert(34, XmlAccess.Edit_List[1][18]);
                            }
                        }
                        // The detail is inserted at pos_start + 1, right after the open entry
                        // inserted above.
                        XmlAccess.Reg_List.Insert(pos_no, new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Edit_List[0]));
                        // posprinter_regno records where the printer detail now sits, for use
                        // after this click.
                        Data.posprinter_regno = pos_no;

                        // The entry after the new detail is checked. If it begins another block,
                        // or is an active ServiceObject (Item3 not empty), the printer
                        // section-close entry is inserted so the section stays closed.
                        pos_end = pos_no + 1;
                        // This only checks Reg_List[pos_end], so the entry after the new detail
                        // must exist; the closing entries at the end of the list keep that index
                        // in range.
                        if ((XmlAccess.Reg_List[pos_end][0].Item1 == "PointOfServiceConfig" || (XmlAccess.Reg_List[pos_end][0].Item2 == "ServiceObject" && XmlAccess.Reg_List[pos_end][0].Item3 != "")))
                        {
                            //ServiceObjectがアクティブの場合セクションを入れる
                            XmlAccess.Reg_List.Insert(pos_end, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[14]));
                        }
                    }
                }
                else
                {
                    //POSプリンター解除時
                    if (pos_check == 1 && Data.posprinter_regno != 0)
                    {
                        // Printer removal: Edit_List[0] becomes a copy of the registered detail.
                        // The drawer inherits its entries 2 and 34 (as drawer 2 and 18) so the
                        // shared connection survives, and then the printer detail at pos_no is
                        // removed.
                        XmlAccess.Edit_List.RemoveAt(0);
                        // Edit_List[0] is replaced by a new list built from the registered detail
                        // at pos_no, so the lists below copy entries from Reg_List, not from the
                        // form.
                        XmlAccess.Edit_List.Insert(0, new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Reg_List[pos_no]));

                        //POSプリンターの値をコピー
                        XmlAccess.Edit_List[1].RemoveAt(2);
                        // The drawer takes printer entry 2 as its own entry 2.
                        XmlAccess.Edit_List[1].Insert(2, XmlAccess.Reg_List[pos_no][2]);
                        XmlAccess.Edit_List[1].RemoveAt(18);
                        // Printer entry 34 becomes drawer entry 18, the same cross-mapping used
                        // elsewhere in this handler.
                        XmlAccess.Edit_List[1].Insert(18, XmlAccess.Reg_List[pos_no][34]);

                        // Removing the detail shifts every later Reg_List entry down by one,
                        // including any drawer entries after it.
                        XmlAccess.Reg_List.RemoveAt(pos_no);
                    }
                }

                //共通：エミュレーション機能
                regcheck();

                // The drawer is handled after the printer, so the printer's inserts and removals
                // have already shifted the indexes used here.
                if (chkCashDrawer.Checked == true)
                {
                    // cas_end not 0 means a drawer section already exists. The branches mirror the
                    // printer case, with the index roles swapped.
                    if (cas_end != 0)
                    {
                        if (Data.acc == 2)
                        {
                            // With Data.acc 2 a new drawer detail is inserted at cas_end, keeping
                            // the drawer details already registered.
                            XmlAccess.Reg_List.Insert(cas_end, new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Edit_List[1]));
                            // cashdrawer_regno records the inserted detail's index.
                            Data.cashdrawer_regno = cas_end;
                        }
                        else if (cas_check != 0)
                        {
                            // cas_no 0 means the drawer section has no detail yet, so one is built
                            // from the printer's shared entries.
                            if (cas_no == 0)
                            {
                                //POSプリンター詳細の値をコピー
                                XmlAccess.Edit_List[1].RemoveAt(0);
                                // The drawer takes printer entries 0, 2 and 34 (as its 0, 2 and
                                // 18).
                                XmlAccess.Edit_List[1].Insert(0, XmlAccess.Edit_List[0][0]);
                                // Printer entry 2 becomes drawer entry 2.
                                XmlAccess.Edit_List[1].RemoveAt(2);
                                XmlAccess.Edit_List[1].Insert(2, XmlAccess.Edit_List[0][2]);
                                // Printer entry 34 goes into drawer entry 18, the reverse of the
                                // printer-side copy.
                                XmlAccess.Edit_List[1].RemoveAt(18);
                                XmlAccess.Edit_List[1].Insert(18, XmlAccess.Edit_List[0][34]);

                                // The completed drawer detail is inserted at the end of its
                                // section.
                                XmlAccess.Reg_List.Insert(cas_end, new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Edit_List[1]));
                                Data.cashdrawer_regno = cas_end;

                            }
                            else
                            {
                                //直接書き換え
                                XmlAccess.Reg_List[cas_no] = XmlAccess.Edit_List[1];
                                // A nonzero cas_no is the existing drawer detail, overwritten in
                                // place.
                                Data.cashdrawer_regno = cas_no;
                            }
                        }
                    }
                    else
                    {
                        //セクション：共通設定がPOSの後に来る場合
                        if ((oth_end > pos_end))
                        {
                            // The common section comes after the printer. The drawer follows the
                            // printer section when one exists, otherwise the common section.
                            if (pos_end != 0)
                            {
                                // Example: printer section ending at 3 gives cas_start 4.
                                cas_start = pos_end + 1; //キャッシュドロアー挿入箇所調整
                            }
                            else
                            {
                                // Example: no printer section and common section ending at 6 gives
                                // cas_start 7.
                                cas_start = oth_end + 1;
                            }
                        }
                        else
                        {
                            // When the common section does not come later than the printer
                            // section, the drawer goes right after the printer section.
                            cas_start = pos_end + 1; //キャッシュドロアー挿入箇所調整
                        }

                        //セクション：キャッシュドロアー挿入
                        XmlAccess.Reg_List.Insert(cas_start, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[15]));
                        // The drawer detail goes directly after its section-open entry.
                        cas_no = cas_start + 1;

                        if (chkPosPrinter.Checked == true)
                        {
                            //POSプリンター詳細の値をコピー
                            XmlAccess.Edit_List[1].RemoveAt(0);
                            // The drawer takes printer entry 0 so both devices share one
                            // HardwarePath.
                            XmlAccess.Edit_List[1].Insert(0, XmlAccess.Edit_List[0][0]);
                            XmlAccess.Edit_List[1].RemoveAt(2);
                            // Printer entry 2 becomes drawer entry 2.
                            XmlAccess.Edit_List[1].Insert(2, XmlAccess.Edit_List[0][2]);
                            XmlAccess.Edit_List[1].RemoveAt(18);
                            // Printer entry 34 becomes drawer entry 18.
                            XmlAccess.Edit_List[1].Insert(18, XmlAccess.Edit_List[0][34]);
                            // The printer is checked but unchanged, so only the drawer changes.
                            // cas_flg makes the save finish without waiting for setup.
                            if (pos_check == 0)
                            {
                                cas_flg = 1;
                            }
                        }

                        //セクション：CashDrawer挿入
                        XmlAccess.Reg_List.Insert(cas_no, new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Edit_List[1]));
                        // cashdrawer_regno is the new drawer detail's index, right after its open
                        // entry.
                        Data.cashdrawer_regno = cas_no;

                        // Same closing rule as the printer: a section-close entry is added when
                        // the next entry begins a block or an active ServiceObject.
                        cas_end = cas_no + 1;
                        // Reg_List[cas_end] is read without a range check, so an entry must follow
                        // the new detail; the closing entries provide one.
                        if ((XmlAccess.Reg_List[cas_end][0].Item1 == "PointOfServiceConfig" || (XmlAccess.Reg_List[cas_end][0].Item2 == "ServiceObject" && XmlAccess.Reg_List[cas_end][0].Item3 != "")))
                        {
                            //ServiceObjectがアクティブの場合セクションを入れる
                            XmlAccess.Reg_List.Insert(cas_end, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[28]));
                        }
                    }
                }
                else
                {
                    //キャッシュドロアー解除時
                    if (cas_check == 1 && Data.cashdrawer_regno != 0)
                    {
                        // Drawer removal: Edit_List[1] becomes a copy of the registered detail.
                        // The printer inherits its entries 2 and 18 (as printer 2 and 34) before
                        // the drawer detail at cas_no is removed.
                        XmlAccess.Edit_List.RemoveAt(1);
                        // Edit_List[1] is rebuilt from the registered drawer detail at cas_no
                        // before that detail is deleted.
                        XmlAccess.Edit_List.Insert(1, new List<(string, string, string, string, string, string, string, string, string, string)>(XmlAccess.Reg_List[cas_no]));

                        //キャッシュドロアの値をコピー
                        XmlAccess.Edit_List[0].RemoveAt(2);
                        // Drawer entry 2 becomes printer entry 2, keeping the shared connection on
                        // the printer.
                        XmlAccess.Edit_List[0].Insert(2, XmlAccess.Reg_List[cas_no][2]);
                        XmlAccess.Edit_List[0].RemoveAt(34);
                        // Drawer entry 18 goes back into printer entry 34.
                        XmlAccess.Edit_List[0].Insert(34, XmlAccess.Reg_List[cas_no][18]);

                        // Entries after cas_no move up by one once the drawer detail is removed.
                        XmlAccess.Reg_List.RemoveAt(cas_no);
                    }
                }
            }

            //最終的に登録に変更あるか確認
            if ((pos_check | cas_check) != 0)
            {
                // Values under the key are only added, never overwritten. A device that is already
                // listed keeps its existing install directory.
                RegistryKey regkey = Registry.LocalMachine.OpenSubKey(Data.regkey_dir, true);

                //プリンタ一覧に登録されているか
                if (chkPosPrinter.Checked == true && pos_check == 1)
                {
                    // The registry value is created only when the printer counts as changed and no
                    // value of that name exists yet.
                    if (regkey.GetValue("FPPosPrinter") == null)
                    {
                        // The value holds Data.ins_dir. Writing under HKEY_LOCAL_MACHINE needs
                        // write access to that hive.
                        regkey.SetValue("FPPosPrinter", Data.ins_dir);
                    }
                }
                if (chkCashDrawer.Checked == true && cas_check == 1)
                {
                    if (regkey.GetValue("FPCashDrawer") == null)
                    {
                        // Same rule for the drawer: its value is written only if absent.
                        regkey.SetValue("FPCashDrawer", Data.ins_dir);
                    }
                }

                // The key is closed before the slow file work that follows.
                regkey.Close();

                //プリンタ登録に成功したか確認
                if (chkPosPrinter.Checked == true && pos_check == 1)
                {
                    // wait_on is 0 when the printer was registered, and 1 when only the drawer
                    // was. When both are registered it stays 0.
                    wait_on = 0;
                }
                else if (chkCashDrawer.Checked == true && cas_check == 1)
                {
                    // wait_on 1 is reached only when the printer branch above did not apply, which
                    // means the drawer alone was registered in this save.
                    wait_on = 1;
                }

                // The backup in the executable folder is overwritten on every save. Only the
                // configuration from just before this save is kept.
                if (File.Exists("C:\\ProgramData\\Microsoft\\Point Of Service\\Configuration\\Configuration.xml") == true)
                {
                    //バックアップ
                    File.Copy("C:\\ProgramData\\Microsoft\\Point Of Service\\Configuration\\Configuration.xml", Data.exe_dir + "\\Configuration.xml", true);
                }
                // XmlSave's result decides the outcome: 0 counts as success, and any other value
                // shows the failure message and discards the backup.
                i = XmlAccess.XmlSave("C:\\ProgramData\\Microsoft\\Point Of Service\\Configuration\\Configuration.xml");
                // A zero from XmlSave means the file was written. Any other value goes to the
                // failure branch.
                if (i == 0)
                {
                    // cas_flg is set when the drawer is left on its own or when the printer
                    // section is added without printer changes. In that case the file is reloaded
                    // and the screen closes at once instead of waiting for device setup.
                    if (cas_flg == 0)
                    {
                        // The form stays open with both buttons disabled until printer_setupAsync
                        // finishes waiting for the devices to be set up.
                        printer_setupAsync();//プリンタ登録完了待ち要求
                    }
                    else
                    {
                        //バックアップ削除
                        if (File.Exists("C:\\ProgramData\\Microsoft\\Point Of Service\\Configuration\\Configuration.xml") == true)
                        {
                            // The backup is deleted only on this immediate-close path. On the
                            // waiting path it is left in place.
                            File.Delete(Data.exe_dir + "\\Configuration.xml");
                        }

                        //構成ファイル再読み込み
                        XmlAccess.XmlLoad("C:\\ProgramData\\Microsoft\\Point Of Service\\Configuration\\Configuration.xml", XmlAccess.Reg_List);
                        // Reg_List is rebuilt from the saved file so that the section bounds and
                        // detail indexes match what was written.
                        XmlAccess.InitCheckNo(XmlAccess.Reg_List);

                        //一覧リフレッシュ
                        listViewChg();
                        // exit_flg is cleared before closing, so this close is recorded as
                        // following a successful registration.
                        exit_flg = 0;
                        // The form closes right after the list view is refreshed from the reloaded
                        // data.
                        Close();
                    }
                }
                else
                {
                    //メッセージ掲示
                    MessageBox.Show(Data.msg[14, 0], Program.ui.Title[0], MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // On a failed save the backup copy is deleted and both buttons are enabled
                    // again, so the user can retry.
                    if (File.Exists(Data.exe_dir + "\\Configuration.xml") == true)
                    {
                        // Only the copy in Data.exe_dir is deleted; the configuration file itself
                        // is left as XmlSave left it.
                        File.Delete(Data.exe_dir + "\\Configuration.xml");
                    }

                    // Both buttons are enabled again only after a failed save or when nothing
                    // changed.
                    btnRegister.Enabled = true;
                    btnCancel.Enabled = true;
                }
            }
            else
            {
                //登録に戻す
                btnRegister.Enabled = true;
                // Nothing changed, so nothing is saved and the buttons are enabled again.
                btnCancel.Enabled = true;
            }
        }
    }
}
