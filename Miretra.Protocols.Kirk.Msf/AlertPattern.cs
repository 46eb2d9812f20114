namespace Miretra.Protocols.Kirk.Msf
{
    /// <summary>
    /// The value goes into the fourth byte of the "ext" attribute.
    /// </summary>
    public enum AlertPattern
    {
        /// <summary>
        /// The two comments here disagree, so it is unclear whether 0 or 1 means "follow the setup
        /// flags".
        /// </summary>
        UseSetupFlags = 0x00,   // According to the extension block part of the specification, this is the way it should be
        ContinousTone = 0x01,   // According to the message flow part of the specification, this is the way it should be
        InternalCall = 0x02,
        ExternalCall = 0x03,
        Alarm = 0x04,
    }
}
