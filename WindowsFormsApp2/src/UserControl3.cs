/*
 * A title, then two comment labels with a link label placed between them.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApp2
{
    public partial class UserControl3 : UserControl
    {
        public UserControl3()
        {
            InitializeComponent();
        }
    }
}
