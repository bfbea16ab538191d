/*
 * A bold title above two stacked comment labels, the lower one taller.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApp2
{
    public partial class UserControl5 : UserControl
    {
        public UserControl5()
        {
            InitializeComponent();
        }
    }
}
