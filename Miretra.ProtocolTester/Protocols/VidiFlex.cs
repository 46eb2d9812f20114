using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using Miretra.Tools.CommunicationTraceViewer;

namespace Miretra.ProtocolTester.Protocols
{
	/// <summary>
	/// The protocol is listed under this name. Serial settings are fixed at 19200 baud, 8 data
	/// bits, no parity and one stop bit.
	/// </summary>
	[Protocol("Flexibel Tele VidiFlex")]
	class VidiFlex : IProtocol
	{
		#region Local constants

		private const byte slaveAddress = 0;
		private const byte minPollingAddress = 1;
		private const byte maxPollingAddress = 15;

		#endregion

		private Thread writerThread;
		private Thread readerThread;

		private volatile bool disposed;

		public int DataBits
		{
			get { return 8; }
		}

		public int BaudRate
		{
			get { return 19200; }
		}

		public Parity Parity
		{
			get { return Parity.None; }
		}

		public StopBits StopBits
		{
			get { return StopBits.One; }
		}

		private Stream ioStream;
		/// <summary>
		/// ISO-8859-1 maps chars 0 to 255 one-to-one onto bytes, so frames can be built and
		/// buffered as strings without changing any byte value.
		/// </summary>
		private Encoding binaryEncoding = Encoding.GetEncoding("iso-8859-1");

		/// <summary>
		/// Indexed by unit address. Polled addresses run 1 to 15, so index 0 is never polled.
		/// </summary>
		private bool[] slavesPresent = new bool[16];
		private byte pollingAddress = minPollingAddress;

		private Queue<string> transmitQueue = new Queue<string>();
		private StringBuilder receiveBuffer = new StringBuilder(64);

		private AutoResetEvent newMessage = new AutoResetEvent(false);

		public VidiFlex()
		{
			writerThread = new Thread(WriterThread);
			readerThread = new Thread(ReaderThread);
		}


		private void SendMessage(byte Dst, byte Cmd, byte[] data)
		{
			// XOR checksum over STX, DST, CMD and data. SRC is 0, so it adds nothing. Example: Dst
			// 3, Cmd 1 and no data give 0xfe ^ 3 ^ 1 = 0xfc.
			byte sum = (byte)(0xfe ^ Dst ^ Cmd);
			StringBuilder sb = new StringBuilder(64);

			sb.Append((char)0xfe); // STX
			sb.Append((char)0); // SRC is hard coded
			sb.Append((char)Dst); // DST
			sb.Append((char)Cmd); // CMD

			if (data != null)
			{
				foreach (byte b in data)
				{
					sum ^= b;
					Escape(sb, b); // Data
				}
			}

			Escape(sb, sum); // CS
			sb.Append((char)0xff); // ETX

			lock (transmitQueue)
			{
				transmitQueue.Enqueue(sb.ToString());

			}
			newMessage.Set();
		}

		/// <summary>
		/// A byte of 0xfd or more, which would read as escape, STX or ETX, is sent as 0xfd and its
		/// difference to 0xfd, the way Parse reads it back.
		/// </summary>
		private static void Escape(StringBuilder sb, byte b)
		{
			if (b >= 0xfd)
			{
				sb.Append((char)0xfd);
				sb.Append((char)(b - 0xfd));
			}
			else
			{
				sb.Append((char)b);
			}
		}

		private void WriterThread()
		{
			BinaryWriter bw = new BinaryWriter(ioStream, binaryEncoding);

			try
			{
				while (!disposed)
				{
					// Polls only when nothing was signalled within one second. The poll frame is
					// queued and then written in this same pass.
					if (!newMessage.WaitOne(1000, false))
					{
						// If we don't have any new messages to transmit, poll.
						Poll();
					}

					lock (transmitQueue)
					{
						// At most one frame is written per pass.
						if (transmitQueue.Count > 0)
						{
							string s = transmitQueue.Dequeue();
							bw.Write(binaryEncoding.GetBytes(s)); // Write raw bytes without a length prefix
							bw.Flush();
							CommunicationTrace.FromLocal(binaryEncoding.GetBytes(s));
						}
						// The event holds one signal only, so frames still queued go out on the next
						// pass without a poll in between.
						if (transmitQueue.Count > 0) newMessage.Set();
					}
				}
			}
			catch (ObjectDisposedException)
			{
			}
			catch (TimeoutException)
			{
			}
		}

		/// <summary>
		/// Steps round-robin over addresses 1 to 15. Units already marked present are skipped until
		/// SendAlarm clears their flag.
		/// </summary>
		private void Poll()
		{
			// If we don't have a slave present, send a new polling message.
			if (!slavesPresent[pollingAddress]) SendMessage(pollingAddress, (byte)VidiFlexCommands.POLL, new byte[] { });
			pollingAddress++;
			if (pollingAddress > maxPollingAddress) pollingAddress = minPollingAddress;
		}

		public void TimerTick()
		{
			string s = null;

			lock (transmitQueue)
			{
				if (transmitQueue.Count > 0) s = transmitQueue.Dequeue();
			}
		}

		private void ReaderThread()
		{
			try
			{
				BinaryReader br = new BinaryReader(ioStream, binaryEncoding);
				do
				{
					byte bin = br.ReadByte();
					CommunicationTrace.FromRemote(bin);
					// STX and ETX are never stored. STX drops any partial frame, and ETX hands the
					// bytes in between to Parse.
					if (bin == 0xff) // End TX
					{
						// Parse the received buffer
						Parse(receiveBuffer.ToString());
					}
					else if (bin == 0xfe) // Start TX
					{
						// Empty the buffer
						receiveBuffer = new StringBuilder(64);
					}
					else // In the middle of a message
					{
						receiveBuffer.Append((char)bin);
					}

				} while (!disposed);
			}
			catch (IOException)
			{
				// Probably timed out, just quit the thread.
			}
			// A port closed by Stop throws these from the pending or the next read.
			catch (ObjectDisposedException)
			{
			}
			catch (TimeoutException)
			{
			}
		}

		protected void Parse(string data)
		{
			char[] c = data.ToCharArray();
			byte[] b = new byte[c.Length];
			byte bb;
			int count;
			int bindex = 0;
			bool transp = false;
			for (count = 0; count < c.Length; count++)
			{
				if (transp) // We have to modify this byte slightly.
				{
					// A 253 escape adds 253 to the next byte, so 253 then 0 gives 253, 253 then 1
					// gives 254, and 253 then 2 gives 255.
					bb = (byte)(253 + (byte)c[count]);
				}
				else // Byte is okay.
				{
					bb = (byte)c[count];
				}
				if (bb == 253 && transp == false)
				{
					transp = true;
				}
				else
				{
					b[bindex++] = bb;
					transp = false;
				}
			}

			// b keeps its full length, so each escape leaves a zero byte at the end of the decoded
			// data.
			ProcessString(b);
		}

		private void ProcessString(byte[] data)
		{
			try
			{
				// Frames shorter than three bytes, or remote-control frames shorter than five,
				// throw here and are dropped by the catch.
				byte dest = data[0];
				byte src = data[1];
				byte cmd = data[2];

				// Only frames from address 0 are handled. Poll responses mark the unit present,
				// and everything else is acknowledged.
				if (src == slaveAddress)
				{
					if (cmd == (byte)VidiFlexCommands.POLL_RESPONSE)
					{
						slavesPresent[dest] = true;
					}
					else if (cmd == (byte)VidiFlexCommands.REMOTE_CONTROL)
					{
						// Bit 4 of the fifth byte selects activate or deactivate, and the low four
						// bits give the signal number.
						string msg = (data[4] & 0x10) != 0 ? "ACTIVATE" : "DEACTIVATE";
						msg += " signal " + (data[4] & 0xF);
						CommunicationTrace.FromRemote("Remote Control, Address: " + data[3].ToString("D") + " Type: " + msg);
						SendMessage(dest, (byte)VidiFlexCommands.ACKNOWLEDGE, new byte[] { }); // Send ack
					}
					else
					{
						SendMessage(dest, (byte)VidiFlexCommands.ACKNOWLEDGE, new byte[] { }); // Send ack
					}
				}
			}
			catch (Exception)
			{
				// Bad data. Do nothing
			}
		}

		private byte ConvertType(string t)
		{
			byte type = (byte)VidiFlexAlarmType.Activate2;
			switch (t)
			{
				case "EMERGENCY":
					type = (byte)VidiFlexAlarmType.Activate;
					break;
				case "PANIC":
					type = (byte)VidiFlexAlarmType.Activate2;
					break;
				case "PRESENCE":
					type = (byte)VidiFlexAlarmType.Reset;
					break;
				case "PLANNED_PRESENCE":
					type = (byte)VidiFlexAlarmType.Activate;
					break;
				case "RESET":
					type = (byte)VidiFlexAlarmType.Activate;
					break;
			}
			return type;
		}

		#region IProtocol Members

		public Stream OutputStream
		{
			set { ioStream = value; }
		}

		public void Start()
		{
			writerThread.Start();
			readerThread.Start();
		}

		public void Stop()
		{
			// The flag is set before the stream is closed, so both threads leave their loops once
			// the blocked read or write is interrupted.
			disposed = true;
			ioStream.Close();
			writerThread.Join();
			readerThread.Join();
		}

		public void SendAlarm(string id, string type)
		{
			for (int i = 0; i < slavesPresent.Length; i++)
			{
				if (slavesPresent[i])
				{
					// Parse id to int
					int num;
					// Ids that are not numbers fall back to 123. The (byte) cast keeps only the
					// low 8 bits, so 300 becomes 44.
					if (!Int32.TryParse(id, out num))
					{
						// If we can't parse it, just use some arbitrary one.
						num = 123;
					}

					if (type == "RESET" || type == "PRESENCE" || type == "PLANNED_PRESENCE")
					{
						byte[] data = new byte[5];
						data[1] = (byte)num;
						data[2] = 0; // Use lamp "STATUS".
						data[3] = ConvertType(type);
						data[4] = 0;

						SendMessage((byte)i, (byte)VidiFlexCommands.FIRE_EVENT, data);
					}
					else
					{
						byte[] data = new byte[21];
						data[1] = (byte)num;
						data[2] = 0; // Use lamp "STATUS".
						data[3] = ConvertType(type);
						data[4] = 0;

						// The alarm text is 16 bytes: "RUM " plus the id right-aligned in 4, then
						// space-filled or cut at 16. For example, id "7" gives "RUM    7" and
						// eight spaces.
						string alarmText = "RUM " + id.PadLeft(4);
						for (int k = 0; k < 16; k++)
						{
							char x = ' ';
							if (k < alarmText.Length)
								x = alarmText[k];
							data[5 + k] = (byte)x;
						}
						SendMessage((byte)i, (byte)VidiFlexCommands.FIRE_ALARM, data);
					}
					// Request next status
					slavesPresent[i] = false;
				}
			}
		}

		#endregion
	}
}
