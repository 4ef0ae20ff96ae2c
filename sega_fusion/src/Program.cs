using System;
using System.Windows.Forms;

namespace sega_fusion
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// The form owns the whole romset; the program ends when the form closes.
			Application.Run(new Form1());
		}
	}
}
