/*
 * Exercises a framed message layer. Each message class encodes itself through ToByteArray, which
 * also hands back a checksum, and SioNdu.FromByteArray turns bytes back into the class selected by
 * the second byte. The receiver is tested against a StreamPair: the test writes bytes the way the
 * far end would and checks each answer. Meanwhile the receiver puts decoded messages on a shared
 * queue, which the test reads under its lock. The setup-spec classes are checked bit by bit, from
 * byte to flags and back to byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Miretra.KirkTester;
using Miretra.Protocol.Sio;
using Miretra.Protocol.Sio.MsfEvents;
using Xunit;

namespace Miretra.Tests
{
	/// <summary>
	/// Runs one test at a time with the other tests of the same xUnit collection.
	/// </summary>
	[Collection("CommunicationTrace")]
	public class SioTests
	{
		[Fact]
		public void SetupRequestWithItsSetupSpec2ByteIsEncodedAndDecodedBack()
		{
			var request = new MsfSetupReqFormatII("1234", "Room 12", "555");
			request.SetupSpec2 = new SetupSpec2(0x13);
			byte checksum;
			// ToByteArray returns the stuffed frame and passes the checksum back through the out
			// parameter.
			byte[] stuffed = request.ToByteArray(out checksum);

			var decoded = (MsfSetupReqFormatII) SioNdu.FromByteArray(stuffed);
			Assert.Equal("1234", decoded.LocalNo);
			Assert.Equal("Room 12", decoded.DisplayText);
			Assert.Equal("555", decoded.CallbackNumber);

			// The SetupSpec2 byte follows the three zero-terminated strings.
			var spec2 = new SetupSpec2(stuffed[4 + 5 + 8 + 4]);
			// 0x13 has bits 0, 1 and 4 set; all three flags read as set, and the byte comes back
			// unchanged.
			Assert.True(spec2.SaveInStack);
			Assert.True(spec2.KeyNotification);
			Assert.True(spec2.PartialUnlock);
			Assert.Equal(0x13, spec2.ToByte());
		}
			[Fact]
		public void KirkReceiverAcknowledgesAndQueuesASetupRequestAndAnswersWithItsRelease()
		{
			using (var line = new StreamPair())
			{
				var queue = new Queue<SioNdu>();
				var receiver = new SimpleKirkReceiver(line.Near, queue);
				try
				{
					// Each exchange starts with this two-byte opening, which the receiver answers
					// with 0x06.
					line.Write(0x05, (byte) '2');
					Assert.Equal(new byte[] { 0x06 }, line.Read(1));

					byte checksum;
					byte[] frame = new MsfSetupReqFormatII("1234", "Room 12").ToByteArray(out checksum);
					// A message is sent as a lead byte, the stuffed frame, the end marker 0x10
					// 0x1E and the checksum, and the reply echoes the lead byte followed by 0x06.
					line.Write(new byte[] { 0x07 }.Concat(frame).Concat(new byte[] { 0x10, 0x1E, checksum }).ToArray());
					Assert.Equal(new byte[] { 0x07, 0x06 }, line.Read(2));
					// The queue is read under its lock because the receiver fills it while the
					// test runs.
					lock (queue)
						Assert.Equal("1234", ((MsfSetupReqFormatII) queue.Single()).LocalNo);

					// The end marker's DLE is not handed on, so the last field, here the reason, is read right.
					line.Write(0x05, (byte) '2');
					line.Read(1);
					frame = new MsfRelInd("5678", 0x02).ToByteArray(out checksum);
					line.Write(new byte[] { 0x08 }.Concat(frame).Concat(new byte[] { 0x10, 0x1E, checksum }).ToArray());
					Assert.Equal(new byte[] { 0x08, 0x06 }, line.Read(2));
					lock (queue)
					{
						var received = (MsfRelInd) queue.Last();
						Assert.Equal(new object[] { "5678", (byte) 0x02 }, new object[] { received.LocalNo, received.Reason });
					}

					// The opening with '1' makes the receiver send 0x00 first, then a release
					// frame up to 0x1E, then one checksum byte.
					line.Write(0x05, (byte) '1');
					Assert.Equal(new byte[] { 0x00 }, line.Read(1));
					byte[] release = line.ReadUntil(0x1E);
					byte releaseChecksum = line.Read(1)[0];
					// Dropping the last two bytes removes the 0x10 0x1E end marker, leaving the
					// frame that the checksum covers.
					byte[] releaseFrame = release.Take(release.Length - 2).ToArray();
					Assert.Equal(releaseFrame.Sum(b => b) & 0xFF, releaseChecksum);
					var decoded = (MsfRelInd) SioNdu.FromByteArray(releaseFrame);
					// The release names the number from the setup request queued earlier, with
					// reason 0, and byte 2 holds the frame's own length.
					Assert.Equal("1234", decoded.LocalNo);
					Assert.Equal(0, decoded.Reason);
					Assert.Equal(releaseFrame.Length, releaseFrame[2]);

					// The lead byte and 0x06 from the far end must bring back 0x10 0x17 0x00.
					line.Write(0x07, 0x06);
					Assert.Equal(new byte[] { 0x10, 0x17, 0x00 }, line.Read(3));
				}
				finally
				{
					// Kill runs in finally so the receiver stops even when an assertion fails.
					receiver.Kill();
				}
			}
		}

		[Fact]
		public void DleIsDoubledAndTheChecksumIsTakenBeforeStuffing()
		{
			byte checksum;
			byte[] stuffed = new MsfRelInd("\u0010", 0xF0).ToByteArray(out checksum);
			// The number byte 0x10 is sent twice, but the length byte stays 6, the unstuffed size:
			// three header bytes, the number, its terminator and the reason. The checksum is taken
			// over the unstuffed bytes, giving 333 & 0xFF = 0x4D.
			Assert.Equal(new byte[] { 0x21, 0x26, 6, 0x10, 0x10, 0x00, 0xF0 }, stuffed);
			Assert.Equal((0x21 + 0x26 + 6 + 0x10 + 0xF0) & 0xFF, checksum);
		}

		[Fact]
		public void FromByteArrayDispatchesOnTheMsfCode()
		{
			// Each array starts with 0x21, and its second byte picks the class.
			Assert.IsType<MsfRelInd>(SioNdu.FromByteArray(new byte[] { 0x21, 0x26, 6, 0x31, 0, 2 }));
			Assert.IsType<MsfPpStatusInd>(SioNdu.FromByteArray(new byte[] { 0x21, 0x38, 7, 0x31, 0, 0x0B, 1 }));
			Assert.IsType<MsfOutgMessageInd>(SioNdu.FromByteArray(new byte[] { 0x21, 0x30, 9, 0, 0, 0, 0, 0, 0 }));
			Assert.IsType<MsfSetupReqFormatII>(SioNdu.FromByteArray(new byte[] { 0x21, 0x20, 4, 0 }));
			// A too-short array, an unknown second byte or a first byte other than 0x21 each give
			// null.
			Assert.Null(SioNdu.FromByteArray(new byte[] { 0x21 }));
			Assert.Null(SioNdu.FromByteArray(new byte[] { 0x21, 0x99, 3 }));
			Assert.Null(SioNdu.FromByteArray(new byte[] { 0x22, 0x26, 3 }));
		}

		[Fact]
		public void PpStatusIndicationReadsNumberTypeAndStatusBytes()
		{
			// After the three header bytes come the zero-terminated number, the status type and
			// the status bytes.
			var status = new MsfPpStatusInd(new byte[] { 0x21, 0x38, 7, (byte) '1', (byte) '2', 0, 0x0B, 0x01 });
			Assert.Equal("12", status.LocalNo);
			Assert.Equal(MsfPpStatusInd.PpChargerStatus, status.StatusType);
			Assert.Equal(new byte[] { MsfPpStatusInd.IntoCharger }, status.StatusBytes);
			// A length of 4 with nothing after the number is refused with ArgumentException.
			Assert.Throws<ArgumentException>(() => new MsfPpStatusInd(new byte[] { 0x21, 0x38, 4, (byte) '1', 0 }));
		}

		[Fact]
		public void OutgoingMessageIndicationReadsFourStringsAndAMissingTerminatorEmptiesTheRest()
		{
			// There are nine header bytes, with 0x13 filling SetupSpec2 and 0x0F filling
			// SetupSpec3. The length byte is 0 here and the strings still parse.
			byte[] header = { 0x21, 0x30, 0, 0x13, 0x0F, 4, 1, 2, 3 };
			var full = new MsfOutgMessageInd(header.Concat(Encoding.ASCII.GetBytes("12\0dest\0hello\0555\0")).ToArray());
			Assert.Equal(new[] { "12", "dest", "hello", "555" }, new[] { full.LocalNo, full.DestinationId, full.DisplayText, full.CallbackNumber });
			Assert.True(full.SetupSpec2.SaveInStack && full.SetupSpec2.KeyNotification && full.SetupSpec2.PartialUnlock);
			Assert.Equal(0x0F, full.SetupSpec3.ToByte());

			// The text stops after "dest" with no terminator; that string is still read, and the
			// two after it come out empty.
			var cut = new MsfOutgMessageInd(header.Concat(Encoding.ASCII.GetBytes("12\0dest")).ToArray());
			Assert.Equal(new[] { "12", "dest", "", "" }, new[] { cut.LocalNo, cut.DestinationId, cut.DisplayText, cut.CallbackNumber });
		}

		[Fact]
		public void SetupSpecBytesKeepTheirFlagBits()
		{
			// 0xA5 reads as alert type 5, and setting 9 must give 0xA1, which matches 9 kept in
			// the low three bits (9 & 7 = 1). A default instance is 0x01.
			var spec1 = new SetupSpec1(0xA5);
			Assert.True(spec1.TextCall && spec1.DisplayLeftArrow);
			Assert.False(spec1.DisplayRightArrow || spec1.RightArrowKeyEnable || spec1.LeftArrowKeyEnable);
			Assert.Equal(5, spec1.AlertTypeIndex);
			spec1.AlertTypeIndex = 9;
			Assert.Equal(0xA1, spec1.ToByte());
			Assert.Equal(0x01, new SetupSpec1().ToByte());

			// 0xEC has none of the three flag bits set and its other bits are dropped, so it reads
			// as 0x00, while 0x12 survives unchanged.
			var spec2 = new SetupSpec2(0xEC);
			Assert.False(spec2.SaveInStack || spec2.KeyNotification || spec2.PartialUnlock);
			Assert.Equal(0x00, spec2.ToByte());
			Assert.Equal(0x12, new SetupSpec2(0x12).ToByte());

			// The function takes bits 5 to 7 and leaves the four flag bits alone.
			var spec3 = new SetupSpec3(0xA9);
			// 0xA9 has 101 in bits 5 to 7, which is function 5, and 1001 in the low bits, which
			// set only MsfUp and VibrateTone.
			Assert.True(spec3.MsfUp && spec3.VibrateTone);
			Assert.False(spec3.VibrateAlways || spec3.AlertAlways);
			Assert.Equal(5, spec3.Function);
			Assert.Equal(0xA9, spec3.ToByte());
			// Function 1 with no flags is 1 shifted left by 5, which is 0x20.
			Assert.Equal(0x20, new SetupSpec3(false, false, false, false, 1).ToByte());
		}
	}
}
