/*
 * Same two-label layout as UserControl1: a bold title over a comment label.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApp2
{
    public partial class UserControl12 : UserControl
    {
        public UserControl12()
        {
            InitializeComponent();
        }
    }
}
