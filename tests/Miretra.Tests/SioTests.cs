using Miretra.Protocol.Sio;
using Miretra.Protocol.Sio.MsfEvents;
using Xunit;

namespace Miretra.Tests
{
	public class SioTests
	{
		[Fact]
		public void SetupRequestWithItsSetupSpec2ByteIsEncodedAndDecodedBack()
		{
			var request = new MsfSetupReqFormatII("1234", "Room 12", "555");
			request.SetupSpec2 = new SetupSpec2(0x13);
			byte checksum;
			byte[] stuffed = request.ToByteArray(out checksum);

			var decoded = (MsfSetupReqFormatII) SioNdu.FromByteArray(stuffed);
			Assert.Equal("1234", decoded.LocalNo);
			Assert.Equal("Room 12", decoded.DisplayText);
			Assert.Equal("555", decoded.CallbackNumber);

			// The SetupSpec2 byte follows the three zero-terminated strings.
			var spec2 = new SetupSpec2(stuffed[4 + 5 + 8 + 4]);
			Assert.True(spec2.SaveInStack);
			Assert.True(spec2.KeyNotification);
			Assert.True(spec2.PartialUnlock);
			Assert.Equal(0x13, spec2.ToByte());
		}
	}
}
