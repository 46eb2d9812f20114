/*
 * Packs and unpacks one flags byte: five boolean flags in bits 7 to 3 and a three-bit alert type
 * index in bits 2 to 0. The byte constructor and ToByte undo each other for any byte value. The
 * field constructor and the setters can hold an index above 7, and ToByte then keeps only its low
 * three bits.
 */
namespace Miretra.Protocol.Sio.MsfEvents
{
	class SetupSpec1
	{
		private bool textCall;
		private bool displayRightArrow;
		private bool displayLeftArrow;
		private bool rightArrowKeyEnable;
		private bool leftArrowKeyEnable;
		private byte alertTypeIndex;
		
		/// <summary>
		/// alertTypeIndex is stored unmasked here; masking happens only in ToByte.
		/// </summary>
		public SetupSpec1(bool textCall, bool displayRightArrow, bool displayLeftArrow,
			bool rightArrowKeyEnable, bool leftArrowKeyEnable, byte alertTypeIndex)
		{
			this.textCall = textCall;
			this.displayRightArrow = displayRightArrow;
			this.displayLeftArrow = displayLeftArrow;
			this.rightArrowKeyEnable = rightArrowKeyEnable;
			this.leftArrowKeyEnable = leftArrowKeyEnable;
			this.alertTypeIndex = alertTypeIndex;
		}
		
		public SetupSpec1(byte b)
		{
			textCall = ((b & (1 << 7)) != 0);
			displayRightArrow = ((b & (1 << 6)) != 0);
			displayLeftArrow = ((b & (1 << 5)) != 0);
			rightArrowKeyEnable = ((b & (1 << 4)) != 0);
			leftArrowKeyEnable = ((b & (1 << 3)) != 0);
			// Only the low three bits are kept, so the index is 0..7; for example 0xA5 gives text
			// call and left arrow display set, index 5.
			alertTypeIndex = (byte)(b & 0x7);
		}
		
		/// <summary>
		/// All flags off and index 1, so ToByte returns 0x01.
		/// </summary>
		public SetupSpec1()
		{
			textCall = false;
			displayLeftArrow = false;
			displayRightArrow = false;
			rightArrowKeyEnable = false;
			leftArrowKeyEnable = false;
			alertTypeIndex = 1;
		}
		
		/// <summary>
		/// Any byte is accepted, but only the low three bits survive ToByte, so 9 is written as 1.
		/// </summary>
		public byte AlertTypeIndex
		{
			get { return alertTypeIndex; }
			set { alertTypeIndex = value; }
		}
		
		public bool TextCall
		{
			get { return textCall; }
			set { textCall = value; }
		}
		
		public bool DisplayRightArrow
		{
			get { return displayRightArrow; }
			set { displayRightArrow = value; }
		}
		
		public bool DisplayLeftArrow
		{
			get { return displayLeftArrow; }
			set { displayLeftArrow = value; }
		}
		
		public bool RightArrowKeyEnable
		{
			get { return rightArrowKeyEnable; }
			set { rightArrowKeyEnable = value; }
		}
		
		public bool LeftArrowKeyEnable
		{
			get { return leftArrowKeyEnable; }
			set { leftArrowKeyEnable = value; }
		}
		
		public byte ToByte()
		{
			// The index is masked first and each flag is then ORed into its bit; textCall and
			// rightArrowKeyEnable with index 2 give 0x80 | 0x10 | 0x02 = 0x92.
			byte b = (byte) (alertTypeIndex & 0x7);
			b |= (byte) (textCall ? (1 << 7) : 0);
			b |= (byte) (displayRightArrow ? (1 << 6) : 0);
			b |= (byte) (displayLeftArrow ? (1 << 5) : 0);
			b |= (byte) (rightArrowKeyEnable ? (1 << 4) : 0);
			b |= (byte) (leftArrowKeyEnable ? (1 << 3) : 0);
			return b;
		}
	}
}
