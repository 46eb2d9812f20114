using System;
using System.Windows.Forms;

namespace Miretra.ProtocolTester
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
			// Under Mono a stopped protocol's reader thread may still wait for a byte; it must not
			// keep the process alive once the window is closed.
			Environment.Exit(0);
		}
	}
}
