/*
 * Validates the four IP address text boxes of the printer settings form, stopping at the first
 * empty or out-of-range octet to warn the user and focus that box. If every box passes, it strips
 * leading zeros from each box's text in place and returns true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
//-----------------------------------------------------------------------------
// プリンター
//-----------------------------------------------------------------------------
namespace FPDOTNETSetupTool
{
    public partial class frmSettingPrinter : Form
    {
        // ********************************************************************
        /// <summary>
        /// IPアドレスの入力チェック
        /// </summary>
        /// <returns>True:OK,False:NG</returns>
        private bool IPadress_Check()
        {
            bool RET = true;
            // Holds the 1-based position of the first failing box, so 0 means every box passed.
            int index = 0;

            // Collects the four boxes in order so they can be checked in one loop.
            txtIPaddress = new TextBox[4];

            txtIPaddress[0] = txtIPaddress1;
            txtIPaddress[1] = txtIPaddress2;
            txtIPaddress[2] = txtIPaddress3;
            txtIPaddress[3] = txtIPaddress4;

            for (int i = 0; i < 4; i++)
            {
                if (txtIPaddress[i].Text == "")
                {
                    index = i + 1;
                    break;
                }
                // The first octet must be 1 to 223 and the others 0 to 255; for example "224" in
                // the first box sets index to 1.
                if (i == 0)
                {
                    if (int.Parse(txtIPaddress[i].Text) < 1 || int.Parse(txtIPaddress[i].Text) > 223)
                    {
                        index = i + 1;
                        break;
                    }
                }
                else
                {
                    if (int.Parse(txtIPaddress[i].Text) < 0 || int.Parse(txtIPaddress[i].Text) > 255)
                    {
                        index = i + 1;
                        break;
                    }
                }
            }
            if (index != 0)
            {
                MessageBox.Show(Data.msg[10, 0], Program.ui.Title[0], MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // index is 1-based, so subtract one to select the failing box and its text for
                // re-entry.
                txtIPaddress[index - 1].Focus();
                txtIPaddress[index - 1].SelectAll();
                RET = false;
                return RET;
            }
            else
            {
                // The two checks drop up to two leading zeros: "007" becomes "07" then "7", "000"
                // becomes "0", and a single "0" is kept.
                for (int i = 0; i < 4; i++)
                {
                    if (txtIPaddress[i].Text.Length == 3 && txtIPaddress[i].Text.StartsWith("0"))
                    {
                        txtIPaddress[i].Text = txtIPaddress[i].Text.Remove(0, 1);
                    }
                    if (txtIPaddress[i].Text.Length == 2 && txtIPaddress[i].Text.StartsWith("0"))
                    {
                        txtIPaddress[i].Text = txtIPaddress[i].Text.Remove(0, 1);
                    }
                }
            }
            txtIPaddress1 = txtIPaddress[0];
            txtIPaddress2 = txtIPaddress[1];
            txtIPaddress3 = txtIPaddress[2];
            txtIPaddress4 = txtIPaddress[3];

            return RET;
        }
    }
}
