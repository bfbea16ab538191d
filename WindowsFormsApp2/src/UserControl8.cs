/*
 * A Windows Forms user control whose constructor only calls InitializeComponent.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApp2
{
    public partial class UserControl8 : UserControl
    {
        public UserControl8()
        {
            InitializeComponent();
        }
    }
}
