/*
 * Event data carrying an error text, set once in the constructor and read through Error.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class MsfErrorEventArgs : EventArgs
    {
        private string error;

        public string Error { get => error; private set => error = value; }

        public MsfErrorEventArgs(string error)
        {
            this.Error = error;
        }
    }
}
