/*
 * Runs a framed binary protocol in both directions over one stream. SendAlarm, Acknowledge and
 * Ping enqueue frames. A writer thread sends the head of the queue once per second until the
 * reader sees an acknowledgement or the frame's resends run out. A reader thread parses incoming
 * frames byte by byte with a state machine. The queue is the shared state, and every access takes
 * its lock. OutputStream must be set before Start. Stop sets disposed, closes the stream and joins
 * both threads, so an instance can run only once.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;
using System.IO.Ports;

using Miretra.Tools.CommunicationTraceViewer;

namespace Miretra.ProtocolTester.Protocols {
    [Protocol("Bosch NurseCall AlmMgmt")]
    public class NurseCall : IProtocol {
        /// <summary>
        /// Each state names the next byte expected in an incoming frame; a wrong header byte drops
        /// back to Idle.
        /// </summary>
        private enum States {
            Idle = 0,
            ProtocolId,
            ProtocolVersion,
            ProtocolFlags,
            ProtocolUnknown,
            MessageSizeLow,
            MessageSizeHigh,
            Receive,
            ReceiveChecksumLow,
            ReceiveChecksumHigh
        }

        /// <summary>
        /// Parser state, written only by the reader thread.
        /// </summary>
        private int receiveIndex = 0;
        private int messageSize = 0;
        private int receivedChecksum = 0;
        /// <summary>
        /// Holds one frame's payload; a payload longer than 2048 bytes is dropped and parsing
        /// restarts at Idle.
        /// </summary>
        private byte[] receiveBuffer = new byte[2048];

        private Thread writerThread;
        private Thread readerThread;
        private Stream ioStream;
        private System.Text.Encoding binaryEncoding = System.Text.Encoding.GetEncoding("iso-8859-1");

        /// <summary>
        /// volatile so both threads see Stop's write without a lock.
        /// </summary>
        private volatile bool disposed = false;
        private Queue<NurseCallMessage> transmitQueue = new Queue<NurseCallMessage>();
        /// <summary>
        /// Counts writer passes; only the writer thread touches it.
        /// </summary>
        private int pingCounter = 0;

        public int DataBits { get { return 8; } }
        public int BaudRate { get { return 9600; } }
        public Parity Parity { get { return Parity.None; } }
        public StopBits StopBits { get { return StopBits.One; } }

        public NurseCall() {
            writerThread = new Thread(WriterThread);
            readerThread = new Thread(ReaderThread);
        }

        /// <summary>
        /// Every type, including unknown ones, maps to 3.
        /// </summary>
        private byte ConvertType(string t) {
            byte result = 0;

            switch (t) {
                case "EMERGENCY": result = 3; break;
                case "PANIC": result = 3; break;
                case "PRESENCE": result = 3; break;
                case "PLANNED_PRESENCE": result = 3; break;
                case "RESET": result = 3; break;
                default: result = 3; break;
            }

            return result;
        }

        public Stream OutputStream { set { ioStream = value; } }
        
        public void Start() {
            writerThread.Start();
            readerThread.Start();
        }

        public void Stop() {
            disposed = true;
            // Closing before joining lets a reader blocked in ReadByte leave with an exception;
            // the writer leaves after its one-second sleep.
            ioStream.Close();
            writerThread.Join();
            readerThread.Join();
        }

        private void WriterThread() {
            BinaryWriter writer = new BinaryWriter(ioStream, binaryEncoding);

            try {
                while (!disposed) {
                    Thread.Sleep(1000);
                    // Post-increment means the test sees 0 through 120, so a ping is queued on
                    // every 121st pass, about two minutes apart.
                    if (pingCounter++ > 119) {
                        Ping();
                        pingCounter = 0;
                    }

                    // The head is written once per pass; with resends 6 it goes out on seven
                    // passes and is dequeued on the eighth, unless the reader dequeued it first.
                    lock (transmitQueue) {
                        if (transmitQueue.Count > 0) {
                            if (transmitQueue.Peek().Resends-- < 0)
                                transmitQueue.Dequeue();

                            // After a drop, the next message is sent in the same pass without
                            // waiting another second.
                            if (transmitQueue.Count > 0)
                                Write(writer, transmitQueue.Peek().Data);
                        }
                    }
                }
            }
            catch (ObjectDisposedException) { }
        }

        private void ReaderThread() {
            try {
                States state = States.Idle;

                BinaryReader reader = new BinaryReader(ioStream, binaryEncoding);
                do {
                    byte incoming = reader.ReadByte();
                    CommunicationTrace.FromRemote(incoming);

                    switch (state) {
                        case States.Idle:
                            if (incoming == 0x18)
                                state = States.ProtocolId;
                            break;
                        case States.ProtocolId:
                            if (incoming == 0x4e)
                                state = States.ProtocolVersion;
                            else
                                state = States.Idle;
                            break;
                        case States.ProtocolVersion:
                            if (incoming == 0x02)
                                state = States.ProtocolFlags;
                            else
                                state = States.Idle;
                            break;
                        // The flags byte and the byte after it are accepted without checks.
                        case States.ProtocolFlags:
                            state = States.ProtocolUnknown;
                            break;
                        case States.ProtocolUnknown:
                            state = States.MessageSizeLow;
                            break;
                        case States.MessageSizeLow:
                            messageSize = incoming;
                            state = States.MessageSizeHigh;
                            break;
                        case States.MessageSizeHigh:
                            messageSize |= incoming << 8;
                            // The length counts six header bytes, so a length of 19 leaves 13
                            // payload bytes before the two checksum bytes; a length of 6 or less
                            // still stores one payload byte.
                            messageSize -= 6;
                            receiveIndex = 0;
                            state = States.Receive;
                            break;
                        case States.Receive:
                            receiveBuffer[receiveIndex++] = incoming;
                            if (receiveIndex >= messageSize)
                                state = States.ReceiveChecksumLow;
                            else if (receiveIndex >= receiveBuffer.Length) {
                                state = States.Idle;
                                receiveIndex = 0;
                            }
                            break;
                        case States.ReceiveChecksumLow:
                            receivedChecksum = incoming;
                            state = States.ReceiveChecksumHigh;
                            break;
                        case States.ReceiveChecksumHigh:
                            receivedChecksum |= incoming << 8;
                            state = States.Idle;
                            
                            byte[] incomingMessage = new byte[receiveIndex];
                            Array.Copy(receiveBuffer, 0, incomingMessage, 0, receiveIndex);
                            
                            // A first payload byte of 11, as in the acknowledgement frame, removes
                            // the queue head; any other frame is answered with an acknowledgement.
                            if (receiveBuffer[0] == 11)
                                lock (transmitQueue) {
                                    if (transmitQueue.Count > 0)
                                        transmitQueue.Dequeue();
                                }
                            else
                                Acknowledge();

                            receiveIndex = 0;
                            break;
                    }
                } while (!disposed);
            }
            catch (IOException) { }
            // A port closed by Stop throws these from the pending or the next read.
            catch (ObjectDisposedException) { }
            catch (TimeoutException) { }
        }

        private void Ping() {
            // Same header as the acknowledgement, with length 7 and payload byte 30.
            byte[] pingData = { 24, 78, 2, 12, 98, 7, 0, 30 };
            lock (transmitQueue) { transmitQueue.Enqueue(new NurseCallMessage(pingData, 6)); }
        }

        /// <summary>
        /// Payload byte 11 is what the reader treats as an acknowledgement, so the same frame from
        /// the other end dequeues our head.
        /// </summary>
        private void Acknowledge() {
            byte[] ackData = { 24, 78, 0x02, 12, 98, 07, 0, 11 };
            lock (transmitQueue) { transmitQueue.Enqueue(new NurseCallMessage(ackData, 6)); }
        }

        /// <summary>
        /// Appends the CRC of the whole frame, header included, low byte first; a TimeoutException
        /// is swallowed, and the frame is still traced as sent.
        /// </summary>
        private void Write(BinaryWriter writer, byte[] data) {
            Crc16Kermit crc = new Crc16Kermit(data, 0, data.Length);

            try {
                writer.Write(data);
                writer.Write((byte)(crc.ToUInt16() & 0xff));
                writer.Write((byte)(crc.ToUInt16() >> 8));
                writer.Flush();
            }
            catch (TimeoutException) { }

            CommunicationTrace.FromLocal(data);
            CommunicationTrace.FromLocal((byte)(crc.ToUInt16() & 0xff));
            CommunicationTrace.FromLocal((byte)(crc.ToUInt16() >> 8));
        }

        public void SendAlarm(string id, string type) {
            byte[] alarmMessage = { 0x18, 0x4e, 0x02, 12, 98, 19, 0, 
                                    20, 1, 1, 1, 3, 
                                    12, 13, 25, 
                                    5, 5, 8, 
                                    3, 0 };

            // int.Parse throws on a non-numeric id. Units go in byte 8, id/1000 in byte 10 and the
            // tens and hundreds left over in byte 9, so id 1234 gives 4, 23, 1.
            int alarmId = int.Parse(id);
            alarmMessage[8] = (byte)(alarmId % 10);
            alarmMessage[10] = (byte)(alarmId / 1000);
            alarmMessage[9] = (byte)((alarmId / 10) - (alarmMessage[10] * 100));

            alarmMessage[11] = ConvertType(type);

            // Local time as hour, minute, second, day, month and year minus 2000, one byte each.
            DateTime t = DateTime.Now;
            alarmMessage[12] = (byte)t.Hour;
            alarmMessage[13] = (byte)t.Minute;
            alarmMessage[14] = (byte)t.Second;
            alarmMessage[15] = (byte)t.Day;
            alarmMessage[16] = (byte)t.Month;
            alarmMessage[17] = (byte)(t.Year - 2000);

            // The writer thread sends it on a later pass, so SendAlarm returns before anything is
            // written.
            lock (transmitQueue) { transmitQueue.Enqueue(new NurseCallMessage(alarmMessage, 6)); }
        }

        /// <summary>
        /// Pairs a frame with the number of further passes the writer may send it; the writer
        /// decrements Resends in place.
        /// </summary>
        private class NurseCallMessage {
            private byte[] data;
            private int resends;

            public NurseCallMessage(byte[] data, int resends) {
                this.data = data;
                this.resends = resends;
            }

            public int Resends { get { return resends; } set { resends = value; } }
            public byte[] Data { get { return data; } }
        }
    }
}
