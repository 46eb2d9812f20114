/*
 * Command-line tester: an MsfHandler logs in to HOST and PORT with USER and PASSWORD, and one
 * BeerTextCall to HANDSET-NUMBER is queued. Raw traffic is printed with its direction, and the
 * handler stops once the call is disposed or Enter is pressed.
 */
using System;
using System.Threading;
using Miretra.Protocols.Kirk.Msf;

namespace Miretra.KirkMsfTester
{
	class Program
	{
		static int Main (string[] args)
		{
			if (args.Length != 5)
			{
				Console.WriteLine ("usage: Miretra.KirkMsfTester HOST PORT USER PASSWORD HANDSET-NUMBER");
				return 1;
			}

			MsfHandler handler = new MsfHandler (args[0], int.Parse (args[1]), args[2], args[3]);
			handler.RawData += (sender, e) => Console.WriteLine ((e.Received ? "<- " : "-> ") + e.Data.Trim ());
			handler.Connected += (sender, e) => Console.WriteLine ("Connected");
			handler.Disconnected += (sender, e) => Console.WriteLine ("Disconnected");

			// Set by whichever comes first, the call's Disposed event or the Enter reader.
			ManualResetEvent done = new ManualResetEvent (false);
			BeerTextCall call = new BeerTextCall (args[4]);
			call.Disposed += (sender, e) => done.Set ();

			handler.Start ();
			handler.EnqueueTextCall (call);

			// Enter stops the tester before the call is over.
			new Thread (() => { if (Console.ReadLine () != null) done.Set (); }) { IsBackground = true }.Start ();
			done.WaitOne ();
			Console.WriteLine ("Call disposed, stopping");
			handler.Stop ();
			return 0;
		}
	}
}
