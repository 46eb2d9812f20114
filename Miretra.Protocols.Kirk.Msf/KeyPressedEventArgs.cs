/*
 * Immutable event data pairing a call reference with a key value; MsfHandler uses Cr to find the
 * matching queued call and passes Key to it.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class KeyPressedEventArgs : EventArgs
    {
        private string cr;
        private string key;

        public KeyPressedEventArgs(string cr, string key)
        {
            this.cr = cr;
            this.key = key;
        }

        public string Cr
        {
            get
            {
                return cr;
            }
        }

        public string Key
        {
            get
            {
                return key;
            }
        }
    }
}
