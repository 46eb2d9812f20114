/*
 * Runs an alarm protocol over 9600 baud, 8 data bits, no parity and one stop bit. SendAlarm builds
 * an ASCII line from the id and a three-digit type code, writes it to the stream given through
 * OutputStream, and then records it in the communication trace. Start and Stop do nothing.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Miretra.ProtocolTester;
using Miretra.Tools.CommunicationTraceViewer;


namespace Miretra.ProtocolTester.Protocols
{
	[Protocol("CareTech OMNI")]
	class Omni : IProtocol
	{
		private Stream outputStream;

		#region IProtocol Members

		public int DataBits
		{
			get { return 8; }
		}

		public int BaudRate
		{
			get { return 9600; }
		}

		public System.IO.Ports.Parity Parity
		{
			get { return System.IO.Ports.Parity.None; }
		}

		public System.IO.Ports.StopBits StopBits
		{
			get { return System.IO.Ports.StopBits.One; }
		}

		/// <summary>
		/// Maps an alarm type name to its three-digit code. Unknown names, including null, fall
		/// through to "008".
		/// </summary>
		private String ConvertType(String t)
		{
			String retval = "000";
			switch (t)
			{
				case "EMERGENCY":
					retval = "010";
					break;

				case "PANIC":
					retval = "013";
					break;

				case "PRESENCE":
					retval = "060";
					break;

				case "PLANNED_PRESENCE":
					retval = "062";
					break;

				case "RESET":
					retval = "012";
					break;

				default:
					retval = "008";
					break;
			}
			return retval;
		}

		public Stream OutputStream
		{
			set { outputStream = value; }
		}

		public void Start()
		{
		}

		public void Stop()
		{
		}

		/// <summary>
		/// For id "12" and type "PANIC", the line is "00-12-013" followed by "\n\r". OutputStream
		/// must be set before this call.
		/// </summary>
		public void SendAlarm(string id, string type)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("00-");
			sb.Append(id);
			sb.Append("-");
			sb.Append(this.ConvertType(type));
			sb.Append("\n\r");

			byte[] buffer = Encoding.ASCII.GetBytes(sb.ToString());
			outputStream.Write(buffer, 0, buffer.Length);

			CommunicationTrace.FromLocal(sb.ToString());
		}

		#endregion
	}
}
