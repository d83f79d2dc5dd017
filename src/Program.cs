/*
 * Starts the Windows Forms application on MainForm, with visual styles enabled.
 */
using System;
using System.Windows.Forms;

namespace LicenceManager.Core5
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new MainForm());
		}
	}
}
