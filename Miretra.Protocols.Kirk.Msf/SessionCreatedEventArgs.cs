/*
 * Event data holding the session id; MsfHandler stores it and sends it with every poll message.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class SessionCreatedEventArgs : EventArgs
    {
        private readonly string id;

        public string Id
        {
            get
            {
                return id;
            }
        }

        public SessionCreatedEventArgs(string id)
        {
            this.id = id;
        }
    }
}
