/*
 * Contract for an alarm protocol: serial line settings, start/stop calls, and sending alarms to a
 * stream.
 */
using System.IO;
using System.IO.Ports;

namespace Miretra.ProtocolTester
{
	interface IProtocol
	{
		void Start();

		void Stop();

		Stream OutputStream { set;}
		void SendAlarm(string id, string type);

		int DataBits { get;}
		int BaudRate { get;}
		Parity Parity { get;}
		StopBits StopBits { get;}
	}
}
