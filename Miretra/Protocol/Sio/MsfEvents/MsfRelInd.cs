/*
 * Converts a frame with code 0x26, holding a local number and a reason byte, to and from bytes.
 * MakeByteArray builds the body that SioNdu.ToByteArray checksums and stuffs, and the byte-array
 * constructor reads it back.
 */
namespace Miretra.Protocol.Sio.MsfEvents
{
	using System;

	internal class MsfRelInd :SioNdu
	{
		public const byte Code			= 0x26;
		private byte		reason;

		public string LocalNo
		{
			get{ return localNo;}
			set{ localNo = value;}
		}
		public byte Reason
		{
			get{ return reason;}
			set{ reason = value;}
		}

		private string	localNo = string.Empty;

		public MsfRelInd(string localNo, byte reason)
		{
			this.localNo = localNo;
			this.reason = reason;
		}

		public MsfRelInd()
		{
		}

		public MsfRelInd(byte[] data)
		{
			if(data == null || data.Length < 5)
				throw new ArgumentException("Frame is too short.", "data");
			// Assumes the MakeByteArray layout: the number lies between the three header bytes and
			// the final zero and reason bytes, so an 8-byte frame yields 3 number bytes.
			localNo = encoding.GetString(data, 3, data.Length-5);
			reason = data[data.Length-1];
		}


		protected override byte[] MakeByteArray()
		{
			// Uses the instance encoding, so "123" takes 3 bytes and the frame is 8 bytes long.
			byte[] localNoData = encoding.GetBytes(localNo);
			// Layout: group, code, total length, number bytes, a zero ending the number, reason.
			// The length byte counts the whole frame and wraps above 255.
			int len = 5 + localNoData.Length;
     		byte[] data = new byte[len];
			data[0] = (byte) Events.Msf;
			data[1] = Code;
			data[2] = (byte) len;
			int count = 3;

			localNoData.CopyTo(data, count);
			count += localNoData.Length;
			data[count++] = 0;
			data[count++] = reason;

			return data;

		}
	}
}
