namespace Miretra.Protocol.Sio.MsfEvents
{
	/// <summary>
	/// The first "ext" byte of a setup: bit 0 save in stack, bit 1 key notification, bit 4
	/// partial unlock.
	/// </summary>
	internal class SetupSpec2
	{

		private bool	saveInStack;
		private bool	keyNotification;
		private bool	partialUnlock;

		public bool SaveInStack
		{
			get{ return saveInStack;}
			set{ saveInStack = value;}
		}
		public bool KeyNotification
		{
			get{ return keyNotification;}
			set{ keyNotification = value;}
		}
		public bool PartialUnlock
		{
			get{ return partialUnlock;}
			set{ partialUnlock = value;}
		}

		public SetupSpec2()
		{
		}

		public SetupSpec2(byte b)
		{
			saveInStack = ((b & 0x01) != 0);
			keyNotification = ((b & 0x02) != 0);
			partialUnlock = ((b & 0x10) != 0);
		}

		public byte ToByte()
		{
			byte	temp = (byte)(saveInStack ? 0x01 : 0x00);
			temp |= (byte)(keyNotification ? 0x02 : 0x00);
			temp |= (byte)(partialUnlock ? 0x10 : 0x00);
			return temp;
		}

	}
}
