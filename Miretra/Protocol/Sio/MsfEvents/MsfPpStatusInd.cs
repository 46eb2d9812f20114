/*
 * Parses a frame with code 0x38 into a local number, a status type byte and the status bytes that
 * follow, with the byte-array constructor doing all the parsing.
 */
namespace Miretra.Protocol.Sio.MsfEvents
{
	using System;

	internal class MsfPpStatusInd : SioNdu
	{
		public const byte Code			= 0x38;

		public const byte PpAlarm			= 0x0C;
		public const byte PpChargerStatus	= 0x0B;
		public const byte IntoCharger		= 0x01;
		public const byte OutOfCharger		= 0x02;

		private byte statusType;
		private byte[] statusBytes;
		private string localNo = string.Empty;


		public string LocalNo
		{
			get{ return localNo;}
			set{ localNo = value;}
		}
		public byte StatusType
		{
			get {return statusType;}
			set {statusType = value;}
		}
		public byte[] StatusBytes
		{
			get {return statusBytes;}
			set {statusBytes = value;}
		}


		public MsfPpStatusInd()
		{
		}


		public MsfPpStatusInd(byte[] data)
		{
			if(data == null)
				throw new ArgumentNullException("data");

			int endLocation = 3;

			// Finds the zero that ends the number, which starts at index 3; endLocation stays at
			// data.Length if no zero is found.
			for(; endLocation < data.Length; endLocation++)
				if(data[endLocation] == 0)
					break;

			// Also rejects a frame with no zero, or with no type byte after the zero. For 10 bytes
			// with a zero at index 6, the number is bytes 3 to 5, the type is byte 7, and bytes 8
			// and 9 become StatusBytes.
			if(endLocation + 2 > data.Length)
				throw new ArgumentException("Frame is too short.", "data");

			localNo = encoding.GetString(data, 3, endLocation-3);

			statusType = data[endLocation+1];

			statusBytes = new byte[data.Length - endLocation - 2];
			for(int i = 0; i < StatusBytes.Length; i++)
				StatusBytes[i] = data[endLocation+2+i];

		}


	}
}
