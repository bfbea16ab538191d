/*
 * Shows a small fixed dialog, titled Program.ui.Title[0], with no control box or taskbar entry;
 * its one centred label shows Data.lblmsg.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FPDOTNETSetupTool
{
    /// <summary>
    /// Modeless "please wait" box; shows Data.lblmsg, which the caller sets before Show.
    /// </summary>
    public class frmWait : Form
    {
        private Label lblMsg;

        public frmWait()
        {
            lblMsg = new Label();
            lblMsg.Dock = DockStyle.Fill;
            lblMsg.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(lblMsg);
            ClientSize = new Size(360, 90);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            Text = Program.ui.Title[0];
        }

        protected override void OnLoad(EventArgs e)
        {
            // The label is filled at load rather than in the constructor, so the text that is set
            // just before Show is the one displayed.
            lblMsg.Text = Data.lblmsg;
            base.OnLoad(e);
        }
    }
}
