/*
 * Connects an MsfHandler to the host, port, user and password given as the first four arguments,
 * with COBS1 as its text encoding. It prints the handler's connection and text-message events and
 * the call's setup, release and close events. It then starts the handler, queues one
 * SimpleTextCall to the handset number with the text, and stops when Enter is pressed.
 */
using System;
using Miretra.Protocols.Kirk.Msf;

namespace KirkMsfExample
{
    /// <summary>
    /// Sends a one-way text call to a handset through the KIRK messaging server and prints the
    /// text messages that handsets send, until Enter is pressed.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Exactly six arguments are required; any other count prints the usage and exits with
            // 1, before anything connects.
            if (args.Length != 6)
            {
                Console.WriteLine("usage: KirkMsfExample HOST PORT USER PASSWORD HANDSET-NUMBER TEXT");
                return 1;
            }

            // int.Parse throws FormatException when the port argument is not a whole number, so
            // the program ends before a handler exists.
            MsfHandler handler = new MsfHandler(args[0], int.Parse(args[1]), args[2], args[3]);
            handler.Encoding = CobsEncoding.GetEncoding("COBS1");
            handler.Connected += (sender, e) => Console.WriteLine("Connected");
            handler.Disconnected += (sender, e) => Console.WriteLine("Disconnected");
            handler.TextMessageReceived += (sender, e) =>
                Console.WriteLine("Text message from {0} ({1}): {2}", e.Source, e.SourceName, e.Text);

            SimpleTextCall call = new SimpleTextCall(args[4], args[5]);
            call.Setup += (sender, e) => Console.WriteLine("Call set up, reference {0}", e.Cr);
            call.Released += (sender, e) => Console.WriteLine("Call {0} released: {1}", e.Cr, e.Reason);
            call.Closed += (sender, e) => Console.WriteLine("Call closed");

            // Every handler is attached before Start, so any event raised once the handler runs is
            // printed.
            handler.Start();
            handler.EnqueueTextCall(call);
            Console.ReadLine();
            handler.Stop();
            return 0;
        }
    }
}
