/*
 * Carries a call reference and release reason to call-setup event handlers; both values are fixed
 * at construction.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class CallSetupEventArgs : EventArgs
    {
        public CallSetupEventArgs(string cr, ReleaseReason reason)
        {
            this.Cr = cr;
            this.Reason = reason;
        }

        public string Cr { get; private set; }
        public ReleaseReason Reason { get; private set; }
    }
}
