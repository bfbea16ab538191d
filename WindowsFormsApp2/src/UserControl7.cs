/*
 * Title and comment labels above a single check box, with no handlers.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApp2
{
    public partial class UserControl7 : UserControl
    {
        public UserControl7()
        {
            InitializeComponent();
        }
    }
}
