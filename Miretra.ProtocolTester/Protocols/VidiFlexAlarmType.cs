namespace Miretra.ProtocolTester.Protocols
{
	/// <summary>
	/// Type byte of a FIRE_EVENT or FIRE_ALARM frame.
	/// </summary>
	enum VidiFlexAlarmType : byte
	{
		Reset = 0,
		Activate = 1,
		Activate2 = 2
	}
}
