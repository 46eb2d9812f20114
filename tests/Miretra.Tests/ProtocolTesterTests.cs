/*
 * Drives each alarm protocol built by name from ProtocolFactory and checks the bytes it writes.
 * One-shot cases go through Sent, which wires a protocol to a MemoryStream, sends one alarm
 * between Start and Stop and returns everything written. Two-way cases hand one end of a
 * StreamPair to the protocol and use the other end as the remote device. From there the test
 * checks repeated sends, answers with frames built by the local CRC or XOR-checksum helpers, and
 * expects the protocol's replies. Start comes before SendAlarm, and in those tests Stop runs in a
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Miretra.ProtocolTester;
using Xunit;

namespace Miretra.Tests
{
    /// <summary>
    /// Tests sharing this xUnit collection do not run in parallel with each other.
    /// </summary>
    [Collection("CommunicationTrace")]
    public class ProtocolTesterTests
    {
        static byte[] Sent(string protocolName, string id, string type)
        {
            // The bytes are taken only after Stop, so the result holds everything the protocol
            // wrote between Start and Stop, not just the alarm itself.
            IProtocol protocol = ProtocolFactory.CreateProtocol(protocolName);
            var stream = new MemoryStream();
            protocol.OutputStream = stream;
            protocol.Start();
            protocol.SendAlarm(id, type);
            protocol.Stop();
            return stream.ToArray();
        }

        static string SentText(string protocolName, string id, string type)
        {
            return Encoding.ASCII.GetString(Sent(protocolName, id, type));
        }

        [Fact]
        public void FactoryListsTheSevenProtocolsAndNoUnknownOne()
        {
            // Sorting ordinally makes the check independent of the order in which GetProtocols
            // returns names, and exactly these seven must be listed.
            Assert.Equal(new[] { "Bosch NurseCall AlmMgmt", "CareTech OMNI", "CareTech System 4000", "CareTech System 5000", "ConDigi", "FACI GIGA", "Flexibel Tele VidiFlex" },
                ProtocolFactory.GetProtocols().OrderBy(name => name, StringComparer.Ordinal).ToArray());
            // An unknown name gives null rather than an exception.
            Assert.Null(ProtocolFactory.CreateProtocol("Nope"));
        }

        [Fact]
        public void ConDigiSendsAChecksummedFrame()
        {
            byte[] alarm = Sent("ConDigi", "7", "EMERGENCY");
            // Only the first 15 bytes are fixed here. The byte at index 15 is the checksum tested
            // below, and index 16 must be 0x03.
            Assert.Equal(new byte[] { 0x02, 11, 0xFF, 0x43, (byte)'3', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'7', 0x30, 0x33, 0x02, 0, 0 }, alarm.Take(15).ToArray());
            Assert.Equal(0x03, alarm[16]);
            // Bytes 1 to 15 must add up to a multiple of 256. The fixed bytes 1 to 14 sum to 732,
            // which is 220 mod 256, so the checksum byte must be 36.
            Assert.Equal(0, alarm.Skip(1).Take(15).Sum(b => b) % 256);
            // RESET changes only the type character at index 4, from '3' to '4'.
            Assert.Equal((byte)'4', Sent("ConDigi", "7", "RESET")[4]);
        }

        [Fact]
        public void TextProtocolsSendOneLinePerAlarm()
        {
            Assert.Equal("7=TK\r", SentText("FACI GIGA", "7", "EMERGENCY"));
            Assert.Equal("7=SB\r", SentText("FACI GIGA", "7", "RESET"));
            Assert.Equal("00-7-010\n\r", SentText("CareTech OMNI", "7", "EMERGENCY"));
            Assert.Equal("00-7-012\n\r", SentText("CareTech OMNI", "7", "RESET"));
            // The six digits and the time are matched only by shape, as they are not fixed, while
            // the id and the type code after them are exact.
            Assert.Matches(new Regex(@"^>\d{6} \d\d:\d\d\.\d\d 7 10\n\r$"), SentText("CareTech System 4000", "7", "EMERGENCY"));
            Assert.Matches(new Regex(@"^>\d{6} \d\d:\d\d\.\d\d 7 12\n\r$"), SentText("CareTech System 4000", "7", "RESET"));
            Assert.Matches(new Regex(@"^<\d{6} \d\d:\d\d\.\d\d 7 010\n\r$"), SentText("CareTech System 5000", "7", "EMERGENCY"));
            Assert.Matches(new Regex(@"^<\d{6} \d\d:\d\d\.\d\d 7 012\n\r$"), SentText("CareTech System 5000", "7", "RESET"));
        }

        /// <summary>
        /// Computes CRC-16/KERMIT over the first length bytes, using reflected polynomial 0x8408,
        /// start value zero and no final XOR. Each byte is XORed into the low bits and then shifted
        /// out one bit at a time. For the single byte 0x01 it yields 0x1189.
        /// </summary>
        static ushort Kermit(byte[] data, int length)
        {
            int crc = 0;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0x8408 : crc >> 1;
            }
            return (ushort)crc;
        }

        /// <summary>
        /// Builds an inbound frame from seven header bytes, the payload, and then the CRC over
        /// everything before it, low byte first. The sixth byte is the payload length plus 6, so a
        /// one-byte payload gives a 10-byte frame with 7 there.
        /// </summary>
        static byte[] BoschFrame(params byte[] payload)
        {
            byte[] frame = new byte[] { 0x18, 0x4E, 0x02, 12, 98, (byte)(payload.Length + 6), 0 }.Concat(payload).Concat(new byte[2]).ToArray();
            ushort crc = Kermit(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
            return frame;
        }

        [Fact]
        public void BoschResendsAnAlarmUntilAcknowledgedAndAcknowledgesOtherFrames()
        {
            using (var line = new StreamPair())
            {
                IProtocol protocol = ProtocolFactory.CreateProtocol("Bosch NurseCall AlmMgmt");
                protocol.OutputStream = line.Near;
                protocol.Start();
                try
                {
                    protocol.SendAlarm("1234", "RESET");
                    // The alarm for a four-digit id is 22 bytes with 19 in the length byte, which
                    // is 13 payload bytes plus the 9 bytes of header and CRC.
                    byte[] alarm = line.Read(22);
                    Assert.Equal(new byte[] { 0x18, 0x4E, 0x02, 12, 98, 19, 0, 20 }, alarm.Take(8).ToArray());
                    // Ones, tens and hundreds, thousands, then the type.
                    Assert.Equal(new byte[] { 4, 23, 1, 3 }, alarm.Skip(8).Take(4).ToArray());
                    // Bytes 12 to 17 are only checked to lie within ranges, since their values are
                    // not fixed.
                    Assert.True(alarm[12] < 24 && alarm[13] < 60 && alarm[14] < 60 && alarm[15] >= 1 && alarm[15] <= 31 && alarm[16] >= 1 && alarm[16] <= 12 && alarm[17] < 100);
                    // The last two bytes are the CRC of the first 20, low byte first.
                    ushort crc = Kermit(alarm, 20);
                    Assert.Equal(new[] { (byte)crc, (byte)(crc >> 8) }, alarm.Skip(20).ToArray());

                    // Without any frame from the far end, the same alarm is written again byte for
                    // byte.
                    Assert.Equal(alarm, line.Read(22));
                    // Two single-byte frames follow: payload 11, taken as the acknowledgement, and
                    // payload 30, which the protocol must itself acknowledge.
                    line.Write(BoschFrame(11));
                    line.Write(BoschFrame(30));
                    // The acknowledged alarm is gone, so what comes next is the acknowledgement of
                    // the ping, resent since nothing acknowledges an acknowledgement.
                    Assert.Equal(BoschFrame(11), line.Read(10));
                    Assert.Equal(BoschFrame(11), line.Read(10));
                }
                finally
                {
                    // Stopping in finally ends the resending even when an assertion fails.
                    protocol.Stop();
                }
            }
        }
            /// <summary>
            /// Builds a frame as 0xFE, source, destination, command, the escaped data and checksum,
            /// then 0xFF. The checksum is the XOR of 0xFE, the three header bytes and the data. For
            /// source 0, destination 4, command 1 and no data it is 0xFB, giving FE 00 04 01 FB FF.
            /// Escaping keeps 0xFF out of the body, so a frame ends at its first 0xFF.
            /// </summary>
            static byte[] VidiFlexFrame(byte src, byte dst, byte cmd, params byte[] data)
        {
            byte checksum = (byte)(0xFE ^ src ^ dst ^ cmd);
            foreach (byte b in data)
                checksum ^= b;
            // A byte of 0xFD or more goes as 0xFD and its difference to 0xFD.
            var body = data.Concat(new[] { checksum }).SelectMany(b => b >= 0xFD ? new byte[] { 0xFD, (byte)(b - 0xFD) } : new[] { b });
            return new byte[] { 0xFE, src, dst, cmd }.Concat(body).Concat(new[] { (byte)0xFF }).ToArray();
        }

        /// <summary>Reads frames until one with the given command comes.</summary>
        static byte[] ReadVidiFlex(StreamPair line, byte cmd, byte dst)
        {
            // Frames for other units or other commands, such as repeated polls, are skipped. Index
            // 2 holds the destination and index 3 the command.
            byte[] frame;
            do
                frame = line.ReadUntil(0xFF);
            while (frame[3] != cmd || frame[2] != dst);
            return frame;
        }

        [Fact]
        public void VidiFlexSendsAlarmsToPolledUnitsAndAcknowledgesRemoteControl()
        {
            using (var line = new StreamPair())
            {
                IProtocol protocol = ProtocolFactory.CreateProtocol("Flexibel Tele VidiFlex");
                protocol.OutputStream = line.Near;
                protocol.Start();
                try
                {
                    // Unit 4 is polled from address 0 with command 1 and no data.
                    Assert.Equal(VidiFlexFrame(0, 4, 1), ReadVidiFlex(line, 1, 4));
                    // The answer to the poll and a command-3 frame carrying 1, 0x12 must bring
                    // back a command-4 frame with no data.
                    line.Write(VidiFlexFrame(4, 0, 2));
                    line.Write(VidiFlexFrame(4, 0, 3, 1, 0x12));
                    Assert.Equal(VidiFlexFrame(0, 4, 4), ReadVidiFlex(line, 4, 4));

                    protocol.SendAlarm("7", "EMERGENCY");
                    byte[] alarm = ReadVidiFlex(line, 6, 4);
                    // The alarm data is five bytes with the id in the second, then sixteen text
                    // characters: "RUM", the id right-aligned in five places, and eight spaces.
                    byte[] expectedData = new byte[] { 0, 7, 0, 1, 0 }.Concat(Encoding.ASCII.GetBytes("RUM    7        ")).ToArray();
                    Assert.Equal(VidiFlexFrame(0, 4, 6, expectedData), alarm);
                    // Unit 4 is polled again before it gets another alarm.
                    ReadVidiFlex(line, 1, 4);

                    line.Write(VidiFlexFrame(4, 0, 2));
                    // The pause lets the poll answer arrive before the next alarm is sent.
                    Thread.Sleep(200);
                    protocol.SendAlarm("253", "EMERGENCY");
                    // Id 253 is 0xFD, so in the frame it travels as 0xFD 0x00, and the builder's
                    // escaping must produce the same bytes.
                    expectedData = new byte[] { 0, 253, 0, 1, 0 }.Concat(Encoding.ASCII.GetBytes("RUM  253        ")).ToArray();
                    Assert.Equal(VidiFlexFrame(0, 4, 6, expectedData), ReadVidiFlex(line, 6, 4));
                }
                finally
                {
                    protocol.Stop();
                }
            }
        }
    }
}
