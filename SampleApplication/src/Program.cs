/*
 * Starts the sample's Windows Forms application by running Form1 on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace SampleApplication
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new Form1());
		}
	}
}
