/*
 * Numeric release reasons that ITextCall.OnReleased receives when a text call ends. Values run
 * from 0x00 to 0xFF with gaps. Three blocks of fifteen members (0x61 to 0x6F, 0x81 to 0x8F and
 * 0xF1 to 0xFF) each name a member after the low hex digit of its value.
 */
namespace Miretra.Protocols.Kirk.Msf
{
    /// <summary>
    /// Backed by int, so casting any int gives a value, including an unlisted code such as 0x0A.
    /// That value has no member name, and ToString prints the number instead, so code must not
    /// assume every reason received is named.
    /// </summary>
    public enum ReleaseReason : int
    {
        NormalRelease = 0x00,
        UnexpectedMessage = 0x01,
        UnknownTransactionId = 0x02,
        ManInfoElemMissing = 0x03,
        InvalidInfoElemContents = 0x04,
        IncompatibleService = 0x05,
        ServiceNotImplemented = 0x06,
        NegotiationNotSupported = 0x07,
        InvalidIdentity = 0x08,
        AuthenticationFailed = 0x09,
        /// <summary>
        /// Codes 0x0A to 0x0C have no member; the list resumes here at 0x0d.
        /// </summary>
        TimerExpiry = 0x0d,
        PartialRelease = 0x0e,
        UnknownReleaseReason = 0x0f,
        UserDetached = 0x10,
        UserNotInRange = 0x11,
        UserUnknown = 0x12,
        UserAlreadyActive = 0x13,
        UserBusy = 0x14,
        UserRejection = 0x15,
        ExternalHandoverNotSupported = 0x21,
        NetworkParametersMissing = 0x22,
        ExternalHandoverRelease = 0x23,
        Overload = 0x31,
        InsufficientResources = 0x32,
        InsufficientBearersAvailable = 0x33,
        IwuCongestion = 0x34,
        /// <summary>
        /// The suffix matches the low hex digit of the value: IncompatibleService1 is 0x61,
        /// IncompatibleServiceA is 0x6A and IncompatibleServiceF is 0x6F.
        /// </summary>
        IncompatibleService1 = 0x61,
        IncompatibleService2 = 0x62,
        IncompatibleService3 = 0x63,
        IncompatibleService4 = 0x64,
        IncompatibleService5 = 0x65,
        IncompatibleService6 = 0x66,
        IncompatibleService7 = 0x67,
        IncompatibleService8 = 0x68,
        IncompatibleService9 = 0x69,
        IncompatibleServiceA = 0x6A,
        IncompatibleServiceB = 0x6B,
        IncompatibleServiceC = 0x6C,
        IncompatibleServiceD = 0x6D,
        IncompatibleServiceE = 0x6E,
        IncompatibleServiceF = 0x6F,
        KirkAbnormal = 0x70,
        KirkHandoverSucceeded = 0x71,
        /// <summary>
        /// Same naming as the block above, covering 0x81 to 0x8F; 0x80 itself has no member.
        /// </summary>
        KirkChOvPending1 = 0x81,
        KirkChOvPending2 = 0x82,
        KirkChOvPending3 = 0x83,
        KirkChOvPending4 = 0x84,
        KirkChOvPending5 = 0x85,
        KirkChOvPending6 = 0x86,
        KirkChOvPending7 = 0x87,
        KirkChOvPending8 = 0x88,
        KirkChOvPending9 = 0x89,
        KirkChOvPendingA = 0x8A,
        KirkChOvPendingB = 0x8B,
        KirkChOvPendingC = 0x8C,
        KirkChOvPendingD = 0x8D,
        KirkChOvPendingE = 0x8E,
        KirkChOvPendingF = 0x8F,
        /// <summary>
        /// Not the same as UnknownReleaseReason at 0x0f; these sit at 0xF1 to 0xFF, and 0xF0 has no
        /// member.
        /// </summary>
        UnknownReleaseReason1 = 0xF1,
        UnknownReleaseReason2 = 0xF2,
        UnknownReleaseReason3 = 0xF3,
        UnknownReleaseReason4 = 0xF4,
        UnknownReleaseReason5 = 0xF5,
        UnknownReleaseReason6 = 0xF6,
        UnknownReleaseReason7 = 0xF7,
        UnknownReleaseReason8 = 0xF8,
        UnknownReleaseReason9 = 0xF9,
        UnknownReleaseReasonA = 0xFA,
        UnknownReleaseReasonB = 0xFB,
        UnknownReleaseReasonC = 0xFC,
        UnknownReleaseReasonD = 0xFD,
        UnknownReleaseReasonE = 0xFE,
        UnknownReleaseReasonF = 0xFF,
    }
}
