namespace Miretra.ProtocolTester.Protocols
{
	/// <summary>
	/// Command byte (CMD) of a VidiFlex frame. No value may be 0xFD, 0xFE or 0xFF, which are the
	/// escape, STX and ETX bytes of the wire format.
	/// </summary>
	enum VidiFlexCommands : byte
	{
		POLL = 1,
		POLL_RESPONSE = 2,
		REMOTE_CONTROL = 3,
		ACKNOWLEDGE = 4,
		FIRE_EVENT = 5,
		FIRE_ALARM = 6
	}
}
