/*
 * Event data holding a Retry flag that starts false and that a handler of the event can set.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class CallExpiringEventArgs : EventArgs
    {
        private bool retry;

        public bool Retry
        {
          get { return retry; }
          set { retry = value; }
        }

        public CallExpiringEventArgs()
        {
          this.Retry = false;
        }
    }
}
