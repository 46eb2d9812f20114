using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace Miretra.KirkTester
{
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.WriteLine("usage: Miretra.exe SERIAL-PORT");
				return 1;
			}

			// 9600 baud, 8 data bits, no parity, one stop bit, as the other serial protocols of these tools.
			SerialPort port = new SerialPort(args[0], 9600, Parity.None, 8, StopBits.One);
			try
			{
				port.Open();
			}
			catch (Exception ex)
			{
				Console.WriteLine(args[0] + ": " + ex.Message);
				return 1;
			}

			Application.EnableVisualStyles();
			Application.Run(new KirkTesterForm(port));
			// Under Mono the receiver's thread may still wait for a byte after Kill; it must not
			// keep the process alive once the window is closed.
			Environment.Exit(0);
			return 0;
		}
	}
}
