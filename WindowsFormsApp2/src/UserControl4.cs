/*
 * Title and comment labels over a path text box and a Browse button that fills it from a folder
 * picker; textBox1 is public, so other classes can read the path.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApp2
{
    public partial class UserControl4 : UserControl
    {
        public UserControl4()
        {
            InitializeComponent();
        }

        // Browse: picks the install folder into textBox1.
        private void button1_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // Seeding the dialog with the current text opens it at the folder already typed.
                dialog.SelectedPath = textBox1.Text;
                // On Cancel the text box keeps its previous value.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBox1.Text = dialog.SelectedPath;
                }
            }
        }
    }
}
