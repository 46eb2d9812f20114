/*
 * Base for SIO frames. Each instance is stamped when built and carries a send-attempt count, which
 * HasExpired uses to decide when it should be dropped. Subclasses supply the raw body through
 * MakeByteArray, which ToByteArray checksums and DLE-stuffs. FromByteArray maps received bytes to
 * a subclass by the group byte and the code byte.
 */
namespace Miretra.Protocol.Sio
{
	using System;


	public class SioNdu
	{

		public enum Events
		{
			Protocol		= 0,
			Control			= 0x20,
			Msf				= 0x21,
			UserData		= 0x22,
			IwuData			= 0x23,
			SystemOptions	= 0x24,
			Status			= 0x25,
			IwuCallControl	= 0x26,
			DiagnosticTools	= 0x27,
			RfpManagement	= 0x28,
			PhoneBook       = 0x29,
			NifSystem		= 0x2A,
			NifCallControl	= 0x2B,
			NicManagement	= 0x2C,
			NicUserData		= 0x2D,
			NifUtility		= 0x2E,
		}		

		public System.Text.Encoding Encoding
		{
			get {return encoding;}
			set {encoding = value;}
		}

		/// <summary>
		/// Code page 28591 is ISO-8859-1, one byte per character. Each instance holds its own
		/// encoding, which can be changed through Encoding.
		/// </summary>
		protected System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(28591);

		public const byte DLE = 0x10;

		private const int maxAttempts = 5;

		private int	sendAttempt;

		/// <summary>
		/// The inner datetime for stamping when the ndu is created.
		/// </summary>
		private System.DateTime timeStamp;

		/// <summary>
		/// Read only access to the inner timestamp.
		/// </summary>
		public System.DateTime TimeStamp
		{
			get { return timeStamp; }
		}

		/// <summary>
		/// Has the ndu expired being either too old or to many attempts.
		/// </summary>
		public bool HasExpired
		{
			// Expires once older than 15 minutes, or once SendAttempt reaches 6, since the test is
			// strictly greater than 5.
			get {return System.DateTime.Now - timeStamp > maxAge || sendAttempt > maxAttempts;}
		}

		public int SendAttempt
		{
			get {return sendAttempt;}
			set {sendAttempt = value;}
		}

		public SioNdu()
		{
			timeStamp = System.DateTime.Now;
			sendAttempt = 0;
		}

		public static SioNdu FromByteArray(byte[] data)
		{
			SioNdu sioNdu = null;
			// Returns null for null or short input, and for any group or code not listed; the MSF
			// constructors shown here may throw on a malformed body.
			if(data == null || data.Length < 2)
				return sioNdu;
			switch((Events)data[0])
			{
				case Events.Msf:
					switch(data[1])
					{
						case MsfEvents.MsfRelInd.Code:
							sioNdu = new MsfEvents.MsfRelInd(data);
							break;

						case MsfEvents.MsfPpStatusInd.Code:
							sioNdu = new MsfEvents.MsfPpStatusInd(data);
							break;

						case MsfEvents.MsfOutgMessageInd.Code:
							sioNdu = new MsfEvents.MsfOutgMessageInd(data);
							break;

						case MsfEvents.MsfSetupReqFormatII.Code:
							sioNdu = new MsfEvents.MsfSetupReqFormatII(data);
							break;
					}
					break;

			}
			return sioNdu;
		}

		/// <summary>
		/// A static retention time for sios.
		/// </summary>
		private static TimeSpan maxAge = new TimeSpan(0, 15, 0);

		public virtual byte[] ToByteArray(out byte checksum)
		{
			byte[] data =  MakeByteArray();

			// The checksum is the byte sum modulo 256 of the unstuffed bytes, so doubled DLEs
			// never count; 0x21, 0x26 and 0xE0 sum to 0x127, giving 0x27.
			int cs = 0;
			foreach(byte b in data)
				cs += b;

			checksum = (byte) (cs & 0xFF);

			return Stuff(data);
		}

		protected virtual byte[] MakeByteArray()
		{
			return null;
		}


		private static byte[] Stuff(byte[] data)
		{
			// The first pass sizes the output with one extra slot per DLE. The second pass copies
			// each byte and repeats every DLE, so 0x10 0x05 becomes 0x10 0x10 0x05.
			int count = 0;

			foreach(byte b in data)
			{
				if(b == DLE)
					count ++;
				count ++;
			}

			byte[] tempData = new byte[count];

			count = 0;

			foreach(byte b in data)
			{
				tempData[count++] = b;
				if(b == DLE)
					tempData[count++] = DLE;
			}

			return tempData;
		}

	}
}
