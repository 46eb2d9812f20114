/*
 * Converts between one byte and four alert flags plus a three-bit function. The byte constructor
 * and ToByte are inverses, except that bit 4 is ignored on read and always cleared on write.
 */
namespace Miretra.Protocol.Sio.MsfEvents
{
	/// <summary>
	/// Alert options packed into one byte: bit0 msfUp, bit1 vibrateAlways, bit2 alertAlways, bit3
	/// vibrateTone, bits 5-7 the function.
	/// </summary>
	internal class SetupSpec3
	{

		private bool	msfUp;
		private bool	vibrateAlways;
		private bool	alertAlways;
		private bool	vibrateTone;
		private byte	function;

		public bool MsfUp
		{
			get{ return msfUp;}
			set{ msfUp = value;}
		}
		public bool VibrateAlways
		{
			get{ return vibrateAlways;}
			set{ vibrateAlways = value;}
		}
		public bool VibrateTone
		{
			get{ return vibrateTone;}
			set{ vibrateTone = value;}
		}
		public bool AlertAlways
		{
			get{ return alertAlways;}
			set{ alertAlways = value;}
		}
		public byte Function
		{
			get{ return function;}
			set{ function = value;}
		}

		/// <summary>
		/// All flags start false and the function starts at 0, so ToByte returns 0.
		/// </summary>
		public SetupSpec3()
		{
		}

		public SetupSpec3(bool msfUp, bool vibrateAlways, bool alertAlways, bool vibrateTone, byte function)
		{
			this.msfUp = msfUp;
			this.vibrateAlways = vibrateAlways;
			this.alertAlways = alertAlways;
			this.vibrateTone = vibrateTone;
			this.function = function;
		}

		public SetupSpec3(byte b)
		{

			msfUp =   ((b & 0x01) != 0);
			vibrateAlways = ((b & 0x02) != 0);
			alertAlways = ((b & 0x04) != 0);
			vibrateTone = ((b & 0x08) != 0);
			// For example, 0xA5 sets MsfUp and AlertAlways, and the function is 0xA5 >> 5 = 5.
			function = (byte)((b>>5) & 0x07);
		}

		public byte ToByte()
		{
			// The mask keeps the function to three bits, so a function of 9 is stored as 1, giving
			// 0x20.
			byte	temp = (byte)((function & 0x07)<<5);
			temp |= (byte)(vibrateAlways ? 0x02 : 0x00);
			temp |= (byte)(msfUp ? 0x01 : 0x00);
			temp |= (byte)(alertAlways ? 0x04 : 0x00);
			temp |= (byte)(vibrateTone ? 0x08 : 0x00);
			return temp;
		}

	}
}
