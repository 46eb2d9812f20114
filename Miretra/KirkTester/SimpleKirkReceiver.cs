/*
 * Runs a background thread that plays the receiving side of a byte-level link over a stream. It
 * reads one byte at a time and steps a state machine through enquiry, framed data, acknowledgement
 * and end-of-transmission sequences, writing its replies to the same stream. Each complete frame
 * is decoded with SioNdu.FromByteArray, traced, and put on a queue shared with the caller, so any
 * reader of that queue has to lock the same queue object. A decoded setup request supplies the
 * local number that the next enquiry '1' answers with a release indication. Kill stops the loop
 * and waits for the thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using Miretra.Protocol.Sio;
using Miretra.Protocol.Sio.MsfEvents;

namespace Miretra.KirkTester
{
	class SimpleKirkReceiver
	{
		/// <summary>
		/// Count of bytes stored in receiveBuffer for the current frame; reset to zero on each
		/// enquiry '2'.
		/// </summary>
		private int receiveIndex;
		/// <summary>
		/// Holds one incoming frame: the sequence number at index 0, then the payload, then the DLE
		/// of the end marker.
		/// </summary>
		private byte[] receiveBuffer = new byte[256];
		private Stream ioStream;
		private Encoding binaryEncoding = Encoding.GetEncoding("iso-8859-1");
		private volatile bool disposed;
		private Thread kirkThread;
		/// <summary>
		/// True right after a DLE was stored, so the next byte is read as the second half of a DLE
		/// pair rather than as data.
		/// </summary>
		private bool escape;
		/// <summary>
		/// Owned by the caller and filled only inside lock (messageQueue), so readers must lock the
		/// same object.
		/// </summary>
		private Queue<SioNdu> messageQueue;
		
		/// <summary>
		/// The thread starts at once, so the stream has to be ready for reading before the
		/// constructor is called.
		/// </summary>
		public SimpleKirkReceiver(Stream ioStream, Queue<SioNdu> messageQueue)
		{
			this.ioStream = ioStream;
			this.messageQueue = messageQueue;
			kirkThread = new Thread(Run);
			kirkThread.Start();
		}
		
		/// <summary>
		/// disposed is set before Close, so when the pending read returns the loop does not go
		/// round again; Join then blocks the caller until Run has returned.
		/// </summary>
		public void Kill()
		{
			disposed = true;
			ioStream.Close();
			kirkThread.Join();
		}
		
		public void Run()
		{
			try
			{
				States state = States.Idle;
				bool releasePending = false;
				string localNo = "";
				// Reader and writer wrap the same stream and are never disposed here, so closing
				// the stream is left to Kill.
				BinaryReader r = new BinaryReader(ioStream, binaryEncoding);
				BinaryWriter w = new BinaryWriter(ioStream, binaryEncoding);
				do
				{
					// ReadByte blocks until a byte arrives; at end of stream it throws
					// EndOfStreamException, an IOException, which the catch below turns into a
					// quiet end of the thread.
					byte b = r.ReadByte();
					switch (state)
					{
						case States.Idle:
							switch (b)
							{
								// The trace labels this byte as ENQ; the byte after it selects the
								// kind of enquiry.
								case 0x05:
									state = States.Enquiry;
									break;
								
								case SioNdu.DLE:
									state = States.DLE;
									break;
								
								default:
									Tools.CommunicationTraceViewer.CommunicationTrace.FromRemote(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Error("[" + b.ToString("X2") + "]"));
									break;
							}
							break;
						
						case States.DLE:
							switch (b)
							{
								// Only DLE followed by 0x17 starts the end sequence; any other
								// byte after DLE is traced as an error and dropped.
								case 0x17:
									state = States.EndOfTransmission;
									break;
								
								default:
									Tools.CommunicationTraceViewer.CommunicationTrace.FromRemote(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Error("[DLE][" + b.ToString("X2") + "]"));
									state = States.Idle;
									break;
							}
							break;
						
						// The third byte of the remote's DLE 0x17 sequence is consumed here
						// without its value being used.
						case States.EndOfTransmission:
							Tools.CommunicationTraceViewer.CommunicationTrace.FromRemote(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Control("[DLE][ETB][TRR]"));
							state = States.Idle;
							break;
						
						// After a release indication, the remote's reply is two bytes, traced as
						// sequence number then ACK; the first is skipped here and the second is
						// consumed below, and neither value is compared.
						case States.WaitForSnAck:
							state = States.WaitForAck;
							break;
						
						case States.WaitForAck:
							Tools.CommunicationTraceViewer.CommunicationTrace.FromRemote(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Control("[SN][ACK]"));
							Tools.CommunicationTraceViewer.CommunicationTrace.FromLocal(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Control("[DLE][ETB][TRR]"));
							// The reply DLE 0x17 0x00 has the same three-byte shape that the DLE
							// and EndOfTransmission states accept from the remote.
							w.Write(SioNdu.DLE);
							w.Write((byte) 0x17);
							w.Write((byte) 0x00);
							state = States.Idle;
							break;
						
						case States.Enquiry:
							switch (b)
							{
								case (byte) '1':
									// Enquiry '1' gets a message only if a frame was received
									// since the last release indication; otherwise just the two
									// bytes 0x15 0x03 are sent.
									if (releasePending)
									{
										Tools.CommunicationTraceViewer.CommunicationTrace.FromRemote(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Control("[ENQ]1"));
										// The 3.5 second pause blocks this thread, so no bytes are
										// read while it lasts.
										Thread.Sleep(3500);
										Tools.CommunicationTraceViewer.CommunicationTrace.FromLocal(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Message("[MSFRelInd]"));
										// localNo is the value taken from the last decoded setup
										// request, or empty if none has been decoded.
										MsfRelInd x = new MsfRelInd(localNo, 0x00);
										byte cs;
										byte[] buffer = x.ToByteArray(out cs);
										// Frame sent: sequence number 0x00, the message bytes, the
										// DLE 0x1E end marker, then the checksum that ToByteArray
										// returned.
										w.Write((byte) 0x00);
										w.Write(buffer);
										w.Write(SioNdu.DLE);
										w.Write((byte) 0x1E);
										w.Write(cs);
										state = States.WaitForSnAck;
										releasePending = false;
									}
									else
									{
										w.Write((byte) 0x15);
										w.Write((byte) 0x03);
										state = States.Idle;
									}
									break;
								
								case (byte) '2':
									Tools.CommunicationTraceViewer.CommunicationTrace.FromRemote(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Control("[ENQ]2"));
									Tools.CommunicationTraceViewer.CommunicationTrace.FromLocal(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Control("[ACK]"));
									// Acknowledge with 0x06 and start a fresh frame by clearing
									// the index and the escape flag.
									w.Write((byte) 0x06);
									state = States.Receive;
									receiveIndex = 0;
									escape = false;
									break;
								
								default:
									Tools.CommunicationTraceViewer.CommunicationTrace.FromRemote(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Error("[" + b.ToString("X2") + "]"));
									state = States.Idle;
									break;
							}
							break;
						
						case States.Receive:
							if (!escape)
							{
								receiveBuffer[receiveIndex++] = b;
								// A frame that fills all 256 bytes is given up: the state returns
								// to Idle and later bytes are read as idle traffic.
								if (receiveIndex >= receiveBuffer.Length)
								{
									state = States.Idle;
								}
								if (b == SioNdu.DLE)
								{
									escape = true;
								}
							}
							else
							{
								// After a stored DLE, 0x1E ends the data and the next byte goes to
								// ReceiveChecksum; any other byte is dropped, so DLE DLE 'A' in
								// the stream stores DLE 'A'.
								switch (b)
								{
									case 0x1E:
										state = States.ReceiveChecksum;
										break;
								}
								escape = false;
							}
							break;
						
						case States.ReceiveChecksum:
							// The byte read in this state is consumed without being stored.
							Tools.CommunicationTraceViewer.CommunicationTrace.FromRemote(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Control("[SN=" + receiveBuffer[0].ToString("X2") + "]"));
							// The acknowledgement echoes the frame's sequence number from
							// receiveBuffer[0], followed by 0x06.
							w.Write(receiveBuffer[0]);
							w.Write((byte) 0x06);
							state = States.Idle;
							// releasePending is set even when the frame cannot be decoded below.
							releasePending = true;
							
							// The copy skips the sequence number and the stored DLE of the
							// end marker, so only the message itself is handed on.
							byte[] tmpbuffer = new byte[Math.Max(receiveIndex - 2, 0)];
							Array.Copy(receiveBuffer, 1, tmpbuffer, 0, tmpbuffer.Length);
							// A null result means the frame is only traced and never queued.
							SioNdu ndu = SioNdu.FromByteArray(tmpbuffer);
							if (ndu != null)
							{
								// FormatII is tested before FormatI; for it the payload is traced
								// as hex bytes each followed by a space, for example "0A 20 ".
								if (ndu is MsfSetupReqFormatII)
								{
									StringBuilder ds = new StringBuilder();
									foreach (byte d in tmpbuffer)
									{
										ds.Append(d.ToString("X2"));
										ds.Append(' ');
									}
									Tools.CommunicationTraceViewer.CommunicationTrace.FromRemote(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Message("[MSFSetupReqFormatII=" + ds.ToString() + "]"));
									localNo = ((MsfSetupReqFormatII) ndu).LocalNo;
								}
								else if (ndu is MsfSetupReqFormatI)
								{
									Tools.CommunicationTraceViewer.CommunicationTrace.FromRemote(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Message("[MSFSetupReqFormatI]"));
									localNo = ((MsfSetupReqFormatI) ndu).LocalNo;
								}
								else
								{
									Tools.CommunicationTraceViewer.CommunicationTrace.FromRemote(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Message("[Message]"));
								}
								lock (messageQueue)
								{
									messageQueue.Enqueue(ndu);
								}
							}
							else
							{
								Tools.CommunicationTraceViewer.CommunicationTrace.FromRemote(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Message("[Message]"));
							}
							Tools.CommunicationTraceViewer.CommunicationTrace.FromLocal(Tools.CommunicationTraceViewer.CommunicationTraceViewer.Control("[SN=" + receiveBuffer[0].ToString("X2") + "][ACK]"));
							break;
					}
				}
				while (!disposed);
			}
			catch (IOException)
			{
			}
		}
		
		private enum States
		{
			Idle,
			Enquiry,
			Receive,
			ReceiveChecksum,
			WaitForSnAck,
			WaitForAck,
			DLE,
			EndOfTransmission
		}
	}
}
